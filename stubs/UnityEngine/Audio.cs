// Stand-in for the Unity engine, not the engine: a clip is an array of samples and a source plays
// it as the frames' time passes. Nothing is heard.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float[] data;

        public int frequency { get; private set; }
        public int samples { get { return data.Length; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.data = new float[lengthSamples * channels];
            clip.frequency = frequency;
            return clip;
        }

        public bool SetData(float[] _data, int offsetSamples)
        {
            Array.Copy(_data, 0, data, offsetSamples, Math.Min(_data.Length, data.Length - offsetSamples));
            return true;
        }

        internal float Sample(int index)
        {
            return index >= 0 && index < data.Length ? data[index] : 0f;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        private bool playing;
        private float startTime;

        private int position { get { return (int)((Time.time - startTime) * clip.frequency); } }

        /// <summary>
        /// True from Play until Stop or the end of the clip.
        /// </summary>
        public bool isPlaying { get { return playing && clip != null && position < clip.samples; } }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>
        /// The samples that have just played, the latest last; silence while nothing plays.
        /// </summary>
        public void GetOutputData(float[] samples, int channel)
        {
            for (int i = 0; i < samples.Length; i++)
            {
                samples[i] = isPlaying ? clip.Sample(position - samples.Length + i) : 0f;
            }
        }
    }
}
