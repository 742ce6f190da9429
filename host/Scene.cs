// Stand-in for the engine's player, not Unity: what the engine does for a scene. It builds the
// scene's objects in code and sets their serialized fields as the scene loader would, runs the
// frames, clicks what shows a label, and tells what changed on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public partial class Scene
{
    private class Clickable
    {
        public MonoBehaviour widget;
        public Text label;
        public System.Action onClick;
        public string group;
    }

    private List<GameObject> objects = new List<GameObject>();
    private List<Clickable> clickables = new List<Clickable>();
    private Dictionary<string, string> shown = new Dictionary<string, string>();

    private Scene()
    {
        Frames.Reset();
    }

    public T Get<T>(string name)
    {
        return objects.Find(o => o.name == name).GetComponent<T>();
    }

    /// <summary>
    /// Runs one command; false once the program should end.
    /// </summary>
    public bool Do(string command)
    {
        string[] words = command.Split(' ', 2);
        string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "wait":
                return Frames.Run(float.Parse(argument, CultureInfo.InvariantCulture));
            case "click":
                Press(argument, false);
                break;
            case "toggle":
                Press(argument, true);
                break;
            case "rightclick":
                Frames.Press(1);
                break;
            default:
                Console.WriteLine("Unknown command: " + command);
                break;
        }
        return Frames.Run(0f);
    }

    /// <summary>
    /// Every change on screen since the last call, one line each.
    /// </summary>
    public List<string> Changes()
    {
        List<string> changes = new List<string>();
        foreach (GameObject o in objects)
        {
            Note(changes, o.name, o.activeSelf ? o.name + " shown" : o.name + " hidden");
            Text text = o.GetComponent<Text>();
            if (text != null)
            {
                Note(changes, o.name + " text", o.name + ": " + string.Join(" / ", text.text.Split('\n', StringSplitOptions.RemoveEmptyEntries)));
            }
            MeshRenderer renderer = o.GetComponent<MeshRenderer>();
            if (renderer != null)
            {
                Note(changes, o.name + " colour", o.name + " colour " + renderer.material.color);
            }
            Camera camera = o.GetComponent<Camera>();
            if (camera != null)
            {
                Note(changes, o.name + " size", o.name + " size " + camera.orthographicSize);
            }
            AudioSource audio = o.GetComponent<AudioSource>();
            if (audio != null)
            {
                Note(changes, o.name + " audio", o.name + (audio.isPlaying ? " playing" : " stopped"));
            }
            Note(changes, o.name + " position", o.name + " position " + o.transform.position);
            Note(changes, o.name + " scale", o.name + " scale " + o.transform.localScale);
        }
        return changes;
    }

    private void Note(List<string> changes, string key, string line)
    {
        string before;
        if (shown.TryGetValue(key, out before) && before != line)
        {
            changes.Add(line);
        }
        shown[key] = line;
    }

    /// <summary>
    /// Clicks the button, or turns on the toggle and off the others of its group, that shows the
    /// label or has that name, if it is shown and can be clicked.
    /// </summary>
    private void Press(string label, bool toggle)
    {
        Clickable found = clickables.Find(c => (c.label.text == label || c.widget.name == label) && (c.widget is Toggle) == toggle
            && c.widget.gameObject.activeInHierarchy && (toggle || ((Button)c.widget).interactable));
        if (found == null)
        {
            Console.WriteLine("Nothing clickable by the name " + label);
            return;
        }
        if (toggle)
        {
            foreach (Clickable c in clickables)
            {
                if (c.group != null && c.group == found.group)
                {
                    ((Toggle)c.widget).isOn = false;
                }
            }
            ((Toggle)found.widget).isOn = true;
        }
        found.onClick();
    }

    private GameObject Make(string name, GameObject parent = null)
    {
        GameObject o = new GameObject(name);
        if (parent != null)
        {
            o.transform.SetParent(parent.transform);
        }
        objects.Add(o);
        return o;
    }

    /// <summary>
    /// Adds the component with its serialized fields set.
    /// </summary>
    private static T Add<T>(GameObject o, params object[] fields) where T : Component, new()
    {
        T component = o.AddComponent<T>();
        Set(component, fields);
        return component;
    }

    /// <summary>
    /// Sets serialized fields, given as name and value in turn, as the scene loader does.
    /// </summary>
    public static void Set(object target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
        }
    }

    private Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private Button Button(string name, string label, GameObject parent, System.Action onClick, bool interactable = true)
    {
        GameObject o = Make(name, parent);
        Button button = o.AddComponent<Button>();
        button.interactable = interactable;
        clickables.Add(new Clickable { widget = button, label = Label(name + " label", o, label), onClick = onClick });
        return button;
    }

    private Toggle Toggle(string name, string label, GameObject parent, string group, System.Action onChange, bool isOn = false)
    {
        GameObject o = Make(name, parent);
        Toggle toggle = o.AddComponent<Toggle>();
        toggle.isOn = isOn;
        clickables.Add(new Clickable { widget = toggle, label = Label(name + " label", o, label), onClick = onChange, group = group });
        return toggle;
    }
}
