// Stand-in for the Unity engine, not the engine: the UI widgets this project calls hold their
// values; a host shows and clicks them.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Dropdown : MonoBehaviour
    {
        public List<string> options = new List<string>();

        public void AddOptions(List<string> _options)
        {
            options.AddRange(_options);
        }
    }
}
