using System.Collections.Generic;
using System.IO;

/// <summary>
/// Plays a scene by the host's commands and keeps what the screen showed and what was logged.
/// </summary>
public class Play
{
    public Scene scene;
    public List<string> seen = new List<string>();
    public StringWriter log = new StringWriter();

    public Play(Scene _scene)
    {
        scene = _scene;
        scene.Changes();
        System.Console.SetOut(log);
    }

    /// <summary>
    /// Runs the commands, a long wait second by second, so no line on screen is missed.
    /// </summary>
    public bool Do(params string[] commands)
    {
        bool running = true;
        foreach (string command in commands)
        {
            int seconds = command.StartsWith("wait ") ? int.Parse(command.Substring(5)) : 1;
            for (int i = 0; i < seconds && running; i++)
            {
                running = scene.Do(command.StartsWith("wait ") ? "wait 1" : command);
                seen.AddRange(scene.Changes());
            }
        }
        return running;
    }

    public bool Saw(string start)
    {
        return seen.Exists(line => line.StartsWith(start));
    }
}
