// Stand-in for the engine's player, not Unity: runs one scene (game, faces or tea) by the commands
// typed on standard input, one a line: wait SECONDS, click LABEL, toggle LABEL, rightclick.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        string which = args.Length > 0 ? args[0] : "game";
        Scene scene = which == "faces" ? Scene.Faces() : which == "tea" ? Scene.Tea() : Scene.Game();
        scene.Changes();
        bool running = scene.Do("wait 0");
        Print(scene);
        string line;
        while (running && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            running = scene.Do(line);
            Print(scene);
        }
        return 0;
    }

    private static void Print(Scene scene)
    {
        foreach (string change in scene.Changes())
        {
            Console.WriteLine(change);
        }
    }
}
