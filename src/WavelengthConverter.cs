using UnityEngine;

/// <summary>
/// Turns the music into bars: each frame while enabled, every bar's height follows the loudness of
/// its share of the samples just played.
/// </summary>
public class WavelengthConverter : MonoBehaviour
{
    private const float HEIGHT = 10f;

    public AudioSource aSource;
    public Transform[] bars;

    private float[] samples = new float[64];

    void Update()
    {
        aSource.GetOutputData(samples, 0);
        int share = samples.Length / bars.Length;
        for (int b = 0; b < bars.Length; b++)
        {
            float loudness = 0f;
            for (int i = b * share; i < (b + 1) * share; i++)
            {
                loudness += Mathf.Abs(samples[i]) / share;
            }
            Vector3 scale = bars[b].localScale;
            bars[b].localScale = new Vector3(scale.x, loudness * HEIGHT, scale.z);
        }
    }
}
