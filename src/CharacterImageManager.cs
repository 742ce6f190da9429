/*
 * Drives a UI face built from separate Image parts by swapping sprites: a lasting ambient mood
 * sets the mouth and eyebrows, a timed emotion or question expression overrides them for a while,
 * and the eye sprites change separately to set gaze direction. Callers store an emotion with
 * SetEmotion, then PlayEmotion or PlayQuestion starts a countdown. Update lowers that countdown
 * each frame only while animation is enabled, and restores the ambient mood when it reaches zero.
 * The ambient mood, the stored emotion, the timer and the playingEmotion flag are shared state,
 * which StopPlayEmotion and ResetAnimation also clear.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterImageManager : MonoBehaviour
{
    [SerializeField]
    private Image Face;

    [SerializeField]
    private Image LeftEye;

    [SerializeField]
    private Image RightEye;

    [SerializeField]
    private Image LeftEyebrow;

    [SerializeField]
    private Image RightEyebrow;

    [SerializeField]
    private Image Mouth;

    [SerializeField]
    private Sprite LeftEyeForward;

    [SerializeField]
    private Sprite LeftEyeLeft;

    [SerializeField]
    private Sprite LeftEyeRight;

    [SerializeField]
    private Sprite LeftEyebrowUp;

    [SerializeField]
    private Sprite LeftEyebrowDown;

    [SerializeField]
    private Sprite LeftEyebrowNeutral;

    [SerializeField]
    private Sprite RightEyeForward;

    [SerializeField]
    private Sprite RightEyeLeft;

    [SerializeField]
    private Sprite RightEyeRight;

    [SerializeField]
    private Sprite RightEyebrowUp;

    [SerializeField]
    private Sprite RightEyebrowDown;

    [SerializeField]
    private Sprite RightEyebrowNeutral;

    [SerializeField]
    private Sprite MouthNeutral;

    [SerializeField]
    private Sprite MouthHappy;

    [SerializeField]
    private Sprite MouthSad;

    [SerializeField]
    private float BreathRange;

    [SerializeField]
    private float BreathSpeed;
    
    #region Breathing
    private float breathPosition;
    #endregion

    #region Expressing Emotions
    /// <summary>
    /// Seconds left on the current timed expression; it only matters while playingEmotion is true.
    /// </summary>
    private float timer;
    /// <summary>
    /// True while a timed expression is on screen; Update counts the timer down only when both this
    /// flag and animate are set.
    /// </summary>
    private bool playingEmotion;
    /// <summary>
    /// Gate for Update: while it is false the countdown pauses, so a playing expression stays until
    /// animation resumes or StopPlayEmotion runs.
    /// </summary>
    private bool animate;
    private Looking lookDirection;
    /// <summary>
    /// Stored by SetEmotion and read only when PlayEmotion runs, so changing it later does not
    /// alter an expression already showing.
    /// </summary>
    private EmotionType emotion;
    /// <summary>
    /// Starts neutral, so GoToAmbientEmotion before any SetAmbientEmotion call shows the neutral
    /// mouth and eyebrows.
    /// </summary>
    private AmbientEmotion ambientEmotion = AmbientEmotion.neutral;
    #endregion

    /// <summary>
    /// Resets animation controller to reset animation
    /// </summary>
    public void ResetAnimation()
    {
        // Animation is turned off first, so after a reset nothing counts down until
        // ToggleAnimation(true) is called.
        animate = false;
        ChangeLooking(Looking.ahead);
        timer = 0.0f;
        playingEmotion = false;
        ambientEmotion = AmbientEmotion.neutral;
        emotion = EmotionType.neutral;
        // Applies the neutral mood just set and replaces any timed expression's mouth and
        // eyebrows; the eyes were already set to look ahead above.
        GoToAmbientEmotion();
        breathPosition = 0.0f;
    }

    /// <summary>
    /// Choose to stop or start animation
    /// </summary>
    /// <param name="isAnimating">Is animating?</param>
    public void ToggleAnimation(bool isAnimating)
    {
        animate = isAnimating;
    }

    /// <summary>
    /// Sets or changes ambient emotion appropriately 
    /// </summary>
    /// <param name="newAmbientEmotion">New ambient emotion</param>
    /// <param name="goToEmotionAfter">Should image change to ambient emotion after trigger emotion runs its course? </param>
    public void SetAmbientEmotion(AmbientEmotion newAmbientEmotion, bool goToEmotionAfter)
    {
        ambientEmotion = newAmbientEmotion;
        // With false only the stored mood changes, and it shows when a timed expression expires,
        // when StopPlayEmotion runs or when GoToAmbientEmotion is called. With true it shows at
        // once, even over a playing expression whose timer keeps running.
        if(goToEmotionAfter)
        {
            GoToAmbientEmotion();
        }
    }

    /// <summary>
    /// Changes image to ambient emotion
    /// </summary>
    public void GoToAmbientEmotion()
    {
        // Only the mouth and eyebrows are set, so the eyes keep their gaze; a mood with no case
        // leaves the sprites as they are.
        switch (ambientEmotion)
        {
            case AmbientEmotion.veryDissatisfied:
                SadMouth();
                AngryEyebrows();
                break;
            case AmbientEmotion.dissatisfied:
                NeutralMouth();
                AngryEyebrows();
                break;
            case AmbientEmotion.neutral:
                NeutralMouth();
                NeutralEyebrows();
                break;
            case AmbientEmotion.satisfied:
                NeutralMouth();
                HappyEyebrows();
                break;
            case AmbientEmotion.verySatsified:
                HappyMouth();
                HappyEyebrows();
                break;
        }
    }

    private void HappyMouth()
    {
        Mouth.sprite = MouthHappy;
    }
    private void SadMouth()
    {
        Mouth.sprite = MouthSad;
    }
    private void NeutralMouth()
    {
        Mouth.sprite = MouthNeutral;
    }

    private void AngryEyebrows()
    {
        LeftEyebrow.sprite = LeftEyebrowDown;
        RightEyebrow.sprite = RightEyebrowDown;
    }
    private void HappyEyebrows()
    {
        LeftEyebrow.sprite = LeftEyebrowUp;
        RightEyebrow.sprite = RightEyebrowUp;
    }
    private void NeutralEyebrows()
    {
        LeftEyebrow.sprite = LeftEyebrowNeutral;
        RightEyebrow.sprite = RightEyebrowNeutral;
    }
    /// <summary>
    /// Asymmetric brows, left neutral and right lowered; no case in PlayEmotion uses this mix.
    /// </summary>
    private void QuestioningEyebrows()
    {
        LeftEyebrow.sprite = LeftEyebrowNeutral;
        RightEyebrow.sprite = RightEyebrowDown;
    }

    /// <summary>
    /// Shares the emotion timer, so it ends the same way PlayEmotion does: Update restores the
    /// ambient mood when the time runs out.
    /// </summary>
    public void PlayQuestion(float time)
    {
        playingEmotion = true;
        timer = time;
        QuestioningEyebrows();
        NeutralMouth();
    }
    
    /// <summary>
    /// Set image to expression of set emotion for a set time
    /// </summary>
    /// <param name="time">Time to play emotion for</param>
    public void PlayEmotion(float time)
    {
        playingEmotion = true;
        // Restarting replaces the countdown rather than adding to it; for example, PlayEmotion(2)
        // called 1.5 s into an earlier 3 s expression leaves 2 s, not 3.5 s.
        timer = time;

        // Several emotions share one face; for example, admiration, happyFor and relief all use
        // raised brows and the happy mouth. An emotion with no case keeps the current sprites but
        // still starts the timer.
        switch (emotion)
        {
            case EmotionType.admiration:
                HappyEyebrows();
                HappyMouth();
                break;
            case EmotionType.disappointment:
                AngryEyebrows();
                SadMouth();
                break;
            case EmotionType.fearsConfirmed:
                HappyEyebrows();
                SadMouth();
                break;
            case EmotionType.gloating:
                AngryEyebrows();
                HappyMouth();
                break;
            case EmotionType.happyFor:
                HappyEyebrows();
                HappyMouth();
                break;
            case EmotionType.neutral:
                NeutralEyebrows();
                NeutralMouth();
                break;
            case EmotionType.pity:
                HappyEyebrows();
                NeutralMouth();
                break;
            case EmotionType.pride:
                NeutralEyebrows();
                HappyMouth();
                break;
            case EmotionType.relief:
                HappyEyebrows();
                HappyMouth();
                break;
            case EmotionType.reproach:
                AngryEyebrows();
                SadMouth();
                break;
            case EmotionType.resentment:
                AngryEyebrows();
                NeutralMouth();
                break;
            case EmotionType.satisfaction:
                NeutralEyebrows();
                HappyMouth();
                break;
            case EmotionType.shame:
                HappyEyebrows();
                SadMouth();
                break;
        }
    }

    /// <summary>
    /// Stops this emotion and goes back to unchanged  ambient emotion
    /// </summary>
    public void StopPlayEmotion()
    {
        // Clearing playingEmotion stops the old timer, so Update does not go to the ambient mood
        // again when it would have run out.
        playingEmotion = false;
        GoToAmbientEmotion();
    }

    /// <summary>
    /// Sets emotion to be displayed
    /// </summary>
    /// <param name="newEmotion">Emotion to be displayed</param>
    public void SetEmotion(EmotionType newEmotion)
    {
        emotion = newEmotion;
    }

    /// <summary>
    /// Chooses direction character should look
    /// </summary>
    /// <param name="newDir">New direction character should look</param>
    public void ChangeLooking(Looking newDir)
    {
        //Change directions eyes are facing
        switch (newDir)
        {
            // Only the eye sprites change, so the current mouth and eyebrows stay; a direction
            // with no case leaves both eyes unchanged.
            case Looking.ahead:
                LeftEye.sprite = LeftEyeForward;
                RightEye.sprite = RightEyeForward;
                break;
            case Looking.left:
                LeftEye.sprite = LeftEyeLeft;
                RightEye.sprite = RightEyeLeft;
                break;
            case Looking.right:
                LeftEye.sprite = LeftEyeRight;
                RightEye.sprite = RightEyeRight;
                break;
        }
    }

    private void Update()
    {
        if(animate )
        {
            if(playingEmotion)
            {
                // Frame time is subtracted on each animated frame; a 2 s expression at 60 fps
                // reaches zero after about 120 frames.
                timer -= Time.deltaTime;
                // Because the test is <= rather than <, a time of zero or less reverts on the
                // first animated frame after the call.
                if (timer <= 0)
                {
                    playingEmotion = false;
                    GoToAmbientEmotion();
                }
            }
        }
    }
}
