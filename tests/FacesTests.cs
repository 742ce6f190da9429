/*
 * Checks the faces two ways: through Play, running the Faces demo or the game scene and reading
 * what it recorded or the components it holds; and on bare GameObjects built after Frames.Reset,
 * where FaceMesh, CharacterImageManager and EmotionAnimator are driven by hand. Seeding Random
 * first makes the demo's choices repeat between runs.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FacesTests
{
    [Fact]
    public void TheDemoPlaysBeatByBeatUntilTheTitleAndTheMusic()
    {
        UnityEngine.Random.InitState(1);
        Play play = new Play(Scene.Faces());
        play.Do("wait 47");

        // The camera zooms out in four steps, in this order, within the 47 seconds.
        Assert.Equal(new string[] { "Camera size 1.3", "Camera size 2.2", "Camera size 3", "Camera size 4" }, play.seen.FindAll(line => line.StartsWith("Camera size")));
        Assert.True(play.Saw("Face 3 position (-4.50, 2.29, 0.70)"));
        Assert.True(play.Saw("Face 8 position (-12.00, 2.29, 0.70)"));
        Assert.True(play.seen.FindAll(line => line.StartsWith("Face 0 background colour")).Count > 3);
        Assert.True(play.seen.FindAll(line => line.StartsWith("Eye target position")).Count > 10);
        foreach (string change in new string[] { "Title shown", "Bars shown", "Music playing", "Drums stopped" })
        {
            Assert.Contains(change, play.seen);
        }
    }

    [Fact]
    public void OverTheBeatsEveryEmotionIsShown()
    {
        UnityEngine.Random.InitState(1);
        Play play = new Play(Scene.Faces());
        System.Collections.Generic.HashSet<EmotionType> shown = new System.Collections.Generic.HashSet<EmotionType>();
        for (int second = 0; second < 45; second++)
        {
            play.Do("wait 1");
            for (int face = 0; face < 9; face++)
            {
                shown.Add(play.scene.Get<EmotionInterface>("Face " + face).emotion);
            }
        }

        // Faces are sampled once a second; Superset passes when the sampled set holds every
        // emotion in the demo's list, so an emotion shown only between samples counts as missing.
        Assert.Superset(new System.Collections.Generic.HashSet<EmotionType>(play.scene.Get<Scene1>("Demo").emotions), shown);
    }

    [Fact]
    public void AnEmotionMovesTheFaceAndItSettlesBack()
    {
        Play play = new Play(Scene.Game());
        Mesh mesh = play.scene.Get<MeshFilter>("Fanny face").mesh;
        // The getter hands a copy, so rest keeps the pose from before any emotion.
        Vector3[] rest = mesh.vertices;
        play.Do("wait 1");
        EmotionInterface face = play.scene.Get<EmotionInterface>("Fanny face");

        face.SetEmotion(EmotionType.happyFor);
        face.PlayEmotion(2f);
        play.Do("wait 2");
        // Two seconds in, the largest vertex shift is between 0.05 and 0.2; twenty seconds later
        // it is back within 0.001 of rest.
        Assert.InRange(Moved(rest, mesh.vertices), 0.05f, 0.2f);

        play.Do("wait 20");
        Assert.InRange(Moved(rest, mesh.vertices), 0f, 0.001f);
    }

    [Fact]
    public void TheBarsFollowTheMusic()
    {
        Play play = new Play(Scene.Faces());
        // 120000 mono samples at 1000 Hz make a 120-second clip; the sine's period is about 1885
        // samples, close to 1.9 s, so the level keeps changing.
        float[] song = new float[120000];
        for (int i = 0; i < song.Length; i++)
        {
            song[i] = (float)Math.Sin(i / 300.0);
        }
        AudioSource music = play.scene.Get<AudioSource>("Music");
        music.clip = AudioClip.Create("Song", song.Length, 1, 1000, false);
        music.clip.SetData(song, 0);
        Transform bar = play.scene.Get<Transform>("Bar 0");

        // At 46 and 47 seconds the first bar must have a sensible height and must differ, showing
        // it tracks the clip.
        play.Do("wait 46");
        float before = bar.localScale.y;
        play.Do("wait 1");

        Assert.InRange(before, 0.01f, 10f);
        Assert.NotEqual(before, bar.localScale.y);
    }

    private static float Moved(Vector3[] rest, Vector3[] now)
    {
        // Largest distance any vertex moved; now must be at least as long as rest.
        float most = 0f;
        for (int i = 0; i < rest.Length; i++)
        {
            most = Math.Max(most, (now[i] - rest[i]).magnitude);
        }
        return most;
    }
}

public class FaceRulesTests
{
    [Fact]
    public void AnEmotionSustainsThenDecaysThenReleases()
    {
        EmotionAnimator animator = new EmotionAnimator();
        animator.Set();
        // Update is called directly, with no frames: 240 steps hold the intensity at full, 60 more
        // bring it partway down, 200 more bring it to zero.
        Steps(animator, 240);
        Assert.Equal(1f, animator.Intensity);
        Steps(animator, 60);
        Assert.InRange(animator.Intensity, 0.5f, 0.9f);
        Steps(animator, 200);
        Assert.Equal(0f, animator.Intensity);
    }

    [Fact]
    public void DuplicateVerticesAreWeldedAndOnlyMappedActionUnitsMove()
    {
        Frames.Reset();
        GameObject o = new GameObject("Face");
        MeshFilter filter = o.AddComponent<MeshFilter>();
        filter.mesh = new Mesh();
        // Vertices 1 and 3 share (1,0,0), so welding should give them one index; the Smile shape
        // moves only vertex 2.
        filter.mesh.vertices = new Vector3[] { new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(0f, 1f, 0f), new Vector3(1f, 0f, 0f), new Vector3(1f, 1f, 0f) };
        filter.mesh.triangles = new int[] { 0, 1, 2, 3, 2, 0, 1, 4, 2 };
        filter.mesh.AddBlendShapeFrame("Smile", 1f, new Vector3[] { Vector3.zero, Vector3.zero, new Vector3(0f, 0.5f, 0f), Vector3.zero, Vector3.zero }, null, null);
        UIManager ui = o.AddComponent<UIManager>();
        ui.dropDown = o.AddComponent<Dropdown>();
        // Frames starts and updates only enabled behaviours, so disabling the UIManager keeps its
        // Start and Update from running, while its Awake still runs.
        ui.enabled = false;
        FaceMesh face = o.AddComponent<FaceMesh>();
        face.ui = ui;
        face.mesh = filter;
        face.AUMap = new int[] { 12 };
        // Run(0f) still runs one frame, as Run takes at least one.
        Frames.Run(0f);

        Assert.Equal(face.vIndex(1), face.vIndex(3));
        Assert.NotEqual(face.vIndex(0), face.vIndex(1));
        // (1,1,0) lies 0.01 away; the next nearest, (0,1,0), lies about 1 away.
        Assert.Equal(new Vector3(1f, 1f, 0f), face.GetNearestVertex(new Vector3(1f, 0.99f, 0f)).x0);
        // AU 4 is not in AUMap {12}, so it has no local index and setting it leaves the weight at
        // 0; AU 12 is local 0, so W[0] follows it.
        Assert.Equal(-1, face.GetAULocal(4));
        face.SetImmediateAU(4, 1f);
        Frames.Run(0f);
        Assert.Equal(0f, face.W[0]);
        face.SetImmediateAU(12, 1f);
        Frames.Run(0f);
        Assert.Equal(1f, face.W[0]);
    }

    [Fact]
    public void TheSpriteFaceReactsThenReturnsToItsMood()
    {
        Frames.Reset();
        GameObject o = new GameObject("Face");
        CharacterImageManager face = o.AddComponent<CharacterImageManager>();
        // Fills each private Sprite field with a sprite named after the field and each Image field
        // with a new Image, so Shown can report the parts by sprite name.
        foreach (FieldInfo field in typeof(CharacterImageManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (field.FieldType == typeof(Sprite))
            {
                field.SetValue(face, new Sprite { name = field.Name });
            }
            else if (field.FieldType == typeof(Image))
            {
                field.SetValue(face, o.AddComponent<Image>());
            }
        }
        face.ResetAnimation();
        face.ToggleAnimation(true);
        face.SetAmbientEmotion(AmbientEmotion.verySatsified, false);

        face.SetEmotion(EmotionType.reproach);
        face.PlayEmotion(1f);
        // 0.5 s is 15 frames, within the one-second reproach; one more second lets it end, so the
        // very satisfied mood shows again.
        Frames.Run(0.5f);
        Assert.Equal("MouthSad LeftEyebrowDown RightEyebrowDown", Shown(face));

        Frames.Run(1f);
        Assert.Equal("MouthHappy LeftEyebrowUp RightEyebrowUp", Shown(face));
    }

    private static string Shown(CharacterImageManager face)
    {
        string shown = string.Empty;
        foreach (string part in new string[] { "Mouth", "LeftEyebrow", "RightEyebrow" })
        {
            shown += ((Image)typeof(CharacterImageManager).GetField(part, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(face)).sprite.name + " ";
        }
        return shown.Trim();
    }

    private static void Steps(EmotionAnimator animator, int steps)
    {
        for (int i = 0; i < steps; i++)
        {
            animator.Update();
        }
    }
}
