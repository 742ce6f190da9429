/*
 * Types a line of dialogue into a UI Text one character at a time and fades the box out once it is
 * idle. Say sets up the line and Update adds one character each time the timer, reduced by
 * textSpeed times the per-line speed each second, reaches zero. When the whole line is shown,
 * OnComplete can release the active dialogue or hand a stored DialogueAct to the blackboard's
 * active dialogue. After typing ends, alpha falls by fadeOutSpeed per second while fade-out is
 * allowed. FadeOut and FadeIn pause and resume all of this, dimming the box and then restoring its
 * alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimatedText : MonoBehaviour
{
    /// <summary>
    /// FadeOut only lowers alpha to this value when it is higher, so a box that is already fainter
    /// keeps its alpha.
    /// </summary>
    private const float FADE_OUT_ALPHA = 0.1f;

    [SerializeField] Text outputText;

    [SerializeField] float fadeOutSpeed;
    [SerializeField] float textSpeed;

    [SerializeField] CanvasGroup canvasGroup;

    public Blackboard blackboard;

    private bool speaking;
    private string dialogue;
    private int position;
    private float timer;

    private float textSpeedMod = 1f;

    private bool freeDialogueAfter;
    private bool processDialogueActAfter;
    private DialogueAct after;

    private bool allowFadeOut = true;
    private bool paused;
    private float prevAlpha;

    public void FadeOut()
    {
        // Setting paused makes Update skip both typing and fading until FadeIn is called. The
        // alpha saved here is the one FadeIn restores.
        paused = true;
        prevAlpha = canvasGroup.alpha;
        if (canvasGroup.alpha > FADE_OUT_ALPHA)
        {
            canvasGroup.alpha = FADE_OUT_ALPHA;
        }
    }
    public void FadeIn()
    {
        if (paused)
        {
            canvasGroup.alpha = prevAlpha;
            paused = false;
        }
    }

    public void ToggleFadeOut(bool isOn)
    {
        allowFadeOut = isOn;
    }

    public void FadeOutImmediately()
    {
        canvasGroup.alpha = 0f;
    }

    /// <summary>
    /// Clears the text and all typing state and hides the box. Because speaking is false, Update
    /// never reads the -1 position.
    /// </summary>
    public void Reset()
    {
        outputText.text = string.Empty;
        speaking = false;
        dialogue = string.Empty;
        position = -1;
        timer = 0f;

        allowFadeOut = true;

        canvasGroup.alpha = 0f;

        textSpeedMod = 1f;
    }

    public void Say(string _dialogue, bool _freeDialogueAfter, DialogueAct _after, float speed = 1f)
    {
        outputText.text = string.Empty;
        speaking = true;
        dialogue = _dialogue;
        // Starts at 0, so the first tick shows one character. A timer of 1 unit per character
        // means each one takes 1/(textSpeed*speed) seconds; for example, 20 and 1 give 0.05 s.
        position = 0;
        timer = 1;

        freeDialogueAfter = _freeDialogueAfter;
        processDialogueActAfter = true;
        after = _after;

        canvasGroup.alpha = 1f;

        textSpeedMod = speed;
    }

    /// <summary>
    /// Same setup as the other overload, but nothing is processed after the line. Any act kept from
    /// an earlier call stays stored and is ignored.
    /// </summary>
    public void Say(string _dialogue, bool _freeDialogueAfter, float speed = 1f)
    {
        outputText.text = string.Empty;
        speaking = true;
        dialogue = _dialogue;
        position = 0;
        timer = 1;

        freeDialogueAfter = _freeDialogueAfter;
        processDialogueActAfter = false;

        canvasGroup.alpha = 1f;

        textSpeedMod = speed;
    }

    /// <summary>
    /// Leaves speaking as it is. If nothing is being typed, the text starts fading on the next
    /// frame unless fade-out has been turned off.
    /// </summary>
    public void SayImmediately(string _say)
    {
        outputText.text = _say;
        canvasGroup.alpha = 1f;
    }

    /// <summary>
    /// Runs once per line, because clearing speaking stops Update from calling it again. The
    /// dialogue is released before the act is processed.
    /// </summary>
    private void OnComplete()
    {
        speaking = false;
        if (freeDialogueAfter)
        {
            blackboard.activeDialogue.ReleaseDialogue(true, true);
        }
        if (processDialogueActAfter)
        {
            blackboard.activeDialogue.ProcessDialogueAct(after);
        }
    }

    public string GetSubstring(string dialogue, int position)
    {
        return dialogue.Substring(0, position);
    }

    void Update()
    {
        if (!paused)
        {
            if (speaking)
            {
                // Empty dialogue completes on the first frame and shows no text.
                if (position >= dialogue.Length)
                {
                    OnComplete();
                }
                else
                {
                    timer -= textSpeed * textSpeedMod * Time.deltaTime;
                    if (timer <= 0)
                    {
                        // The timer is reset to 1 and any overshoot is dropped, so at most one
                        // character appears per frame. At 60 fps, any speed above 60 characters a
                        // second still types 60.
                        position++;
                        timer = 1;
                        outputText.text = dialogue.Substring(0, position);
                    }
                }
            }
            else if (allowFadeOut && canvasGroup.alpha > 0f)
            {
                canvasGroup.alpha -= fadeOutSpeed * Time.deltaTime;
            }
        }
    }
}
