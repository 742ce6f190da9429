// Stand-in for the engine's player, not Unity: the faces scene, built in code.
using UnityEngine;

public partial class Scene
{
    private const int BARS = 8;

    public static Scene Faces()
    {
        Scene scene = new Scene();
        scene.Make("Camera").AddComponent<Camera>().orthographicSize = 1f;
        UIManager ui = scene.Controls();
        EmotionInterface[] faces = new EmotionInterface[9];
        for (int i = 0; i < faces.Length; i++)
        {
            faces[i] = scene.Face("Face " + i, null, ui);
            // Only the middle face is in view at first; Scene1 places the others.
            faces[i].transform.localPosition = new Vector3(-6f, i == 4 ? 2.29f : -10f, 0.6999f);
        }
        GameObject title = scene.Make("Title");
        GameObject bars = scene.Make("Bars");
        title.SetActive(false);
        bars.SetActive(false);
        Transform[] barTransforms = new Transform[BARS];
        for (int i = 0; i < BARS; i++)
        {
            barTransforms[i] = scene.Make("Bar " + i, bars).transform;
        }
        AudioSource music = scene.Source("Music", 120);
        AudioSource drums = scene.Source("Drums", 120);
        drums.Play();
        WavelengthConverter converter = Add<WavelengthConverter>(scene.Make("Wavelength converter"), "aSource", music, "bars", barTransforms);
        converter.enabled = false;
        GameObject demo = scene.Make("Demo");
        scene.Source("Demo", 1);
        Add<Scene1>(demo, "EyeTarget", scene.Make("Eye target").transform, "faces", faces, "wConverter", converter, "aSource", music,
            "drums", drums, "title", title.transform, "bars", bars.transform);
        return scene;
    }

    /// <summary>
    /// An audio source on the named object, made when there is none; the music is missing, so its
    /// clip is a blank (silent) placeholder of that many seconds.
    /// </summary>
    private AudioSource Source(string name, int seconds)
    {
        GameObject o = objects.Find(x => x.name == name) ?? Make(name);
        AudioSource source = o.AddComponent<AudioSource>();
        source.clip = AudioClip.Create(name, seconds * 1000, 1, 1000, false);
        return source;
    }
}
