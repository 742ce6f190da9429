/*
 * Drives one blend-shape weight through a set, hold and fade envelope. Set jumps the intensity to
 * 1 and starts a hold counter. Each Update call first counts the hold down, then counts the
 * intensity down, and finally returns to the release state. The switch has no release case, so
 * Update does nothing there. FaceMesh keeps one animator per blend shape and advances all of them
 * once per FixedUpdate.
 */
using UnityEngine;

public class EmotionAnimator
{
    static float DECAY = 0.008f;
    static float SUSTAIN = 2f;
    static float INTENSITY = 1.0f;
    static float eps = 0.0001f;
    private float intensity;
    private emState state;
    private float sustain;

    public EmotionAnimator ()
    {
        intensity = 0.0f;
        state = emState.release;
        sustain = 0.0f;
    }

    public float Intensity
    {
        get
        {
            return intensity;
        }
    }

    public void Set()
    {
        intensity = INTENSITY;
        state = emState.sustain;
        sustain = SUSTAIN;
    }

    public void Reset()
    {
        state = emState.release;
        intensity = 0.0f;
        sustain = 0.0f;
    }

        

    public void Update()
    {
        switch (state)
        {
            case emState.decay:
                if (intensity < eps)
                {
                    Reset();
                }
                else
                {
                    // The clamp keeps intensity from going below zero, so the next call sees it
                    // under eps and resets. Starting from 1 at 0.008 per call, the fade takes 125
                    // calls.
                    intensity = Mathf.Clamp(intensity - DECAY, 0.0f, INTENSITY);
                }
                break;
            case emState.sustain:
                if (sustain < eps)
                {
                    state = emState.decay;
                }
                else
                {
                    // The hold counts down at the same 0.008 rate as the fade. From 2 this takes
                    // about 250 calls, and one more call switches the state to decay.
                    sustain = Mathf.Clamp(sustain - DECAY, 0.0f, SUSTAIN);
                }
                break;
        }
    }
}
