using System;
using UnityEngine;
using Xunit;

public class FacesTests
{
    [Fact]
    public void TheDemoPlaysBeatByBeatUntilTheTitleAndTheMusic()
    {
        UnityEngine.Random.InitState(1);
        Play play = new Play(Scene.Faces());
        play.Do("wait 47");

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
    public void AnEmotionMovesTheFaceAndItSettlesBack()
    {
        Play play = new Play(Scene.Game());
        Mesh mesh = play.scene.Get<MeshFilter>("Fanny face").mesh;
        Vector3[] rest = mesh.vertices;
        play.Do("wait 1");
        EmotionInterface face = play.scene.Get<EmotionInterface>("Fanny face");

        face.SetEmotion(EmotionType.happyFor);
        face.PlayEmotion(2f);
        play.Do("wait 2");
        Assert.InRange(Moved(rest, mesh.vertices), 0.05f, 0.2f);

        play.Do("wait 20");
        Assert.InRange(Moved(rest, mesh.vertices), 0f, 0.001f);
    }

    [Fact]
    public void TheBarsFollowTheMusic()
    {
        Play play = new Play(Scene.Faces());
        float[] song = new float[120000];
        for (int i = 0; i < song.Length; i++)
        {
            song[i] = (float)Math.Sin(i / 300.0);
        }
        AudioSource music = play.scene.Get<AudioSource>("Music");
        music.clip = AudioClip.Create("Song", song.Length, 1, 1000, false);
        music.clip.SetData(song, 0);
        Transform bar = play.scene.Get<Transform>("Bar 0");

        play.Do("wait 46");
        float before = bar.localScale.y;
        play.Do("wait 1");

        Assert.InRange(before, 0.01f, 10f);
        Assert.NotEqual(before, bar.localScale.y);
    }

    private static float Moved(Vector3[] rest, Vector3[] now)
    {
        float most = 0f;
        for (int i = 0; i < rest.Length; i++)
        {
            most = Math.Max(most, (now[i] - rest[i]).magnitude);
        }
        return most;
    }
}
