/*
 * Turns a chosen emotion into facial action units on a FaceMesh and tints a background renderer.
 * PlayEmotion maps the current emotion field to one or two named rows of the mesh's emotion table.
 * For each row it fires that action unit with the row's probability through SetImmediateAU.
 * SetAmbientEmotion does the same through SetAmbientAU, letting the sign pick Sad or Happy. Update
 * only counts down a timer that clears playingEmotion, and only while animation is toggled on.
 */
using UnityEngine;

public class EmotionInterface : MonoBehaviour
{
    public string name;
    public FaceMesh mesh;
    private float timer;
    private bool playingEmotion;
    private bool animate;
    private Looking lookDirection;

    private AmbientEmotion ambientEmotion = AmbientEmotion.neutral;

    // Use this for initialization
    void Start()
    {
        emotion = EmotionType.happyFor;
    }

    // Use this part to call events on the face
    public EmotionType emotion;
	public MeshRenderer emotionBack;

    /// <summary>
    /// Clears only this component's flags and emotion choice. Weights already stored on the mesh
    /// and the background color stay as they are.
    /// </summary>
    public void ResetAnimation()
    {
        animate = false;
        ChangeLooking(Looking.ahead);
        timer = 0.0f;
        playingEmotion = false;

        ambientEmotion = AmbientEmotion.neutral;

        emotion = EmotionType.neutral;
    }

    public void ToggleAnimation(bool isAnimating)
    {
        animate = isAnimating;
    }

    /// <summary>
    /// The sign picks the table and the magnitude is the strength: -0.4 drives Sad at 0.4. Zero
    /// goes to Happy at 0.
    /// </summary>
    public void SetAmbientEmotion(float ambient)
    {
        if (ambient < 0f)
        {
            SetAmbient("Sad", -ambient);
        }
        else
        {
            SetAmbient("Happy", ambient);
        }
    }

    public void PlayQuestion(float time)
    {
    }

    /// <summary>
    /// Draws a float in [0, 1] and compares it to possibility, so 0.3 passes about 30% of the time.
    /// A possibility of 0 or less never passes.
    /// </summary>
    public bool CoinFlip(float possibility)
    {
        return Random.Range(0.0f, 1.0f) < possibility ? true : false;
    }

    /// <summary>
    /// Each table row is {action unit number, firing probability}. The number is stored as a float
    /// and cast back to int. A key missing from EmotionMap throws KeyNotFoundException.
    /// </summary>
    public void SetEmotion(string emotion, float scale)
    {
        scale *= 3f;
        for (int i = 0; i < mesh.EmotionMap[emotion].GetLength(0); i++)
        {
            if (CoinFlip(mesh.EmotionMap[emotion][i, 1]))
            {
                mesh.SetImmediateAU((int)mesh.EmotionMap[emotion][i,0], scale);
            }
        }
    }

    /// <summary>
    /// SetAmbientAU adds to the stored ambient weight rather than replacing it. Two calls at 0.5
    /// that both fire the same unit leave 1.0 on it.
    /// </summary>
    public void SetAmbient(string emotion, float scale)
    {
        for (int i = 0; i < mesh.EmotionMap[emotion].GetLength(0); i++)
        {
            if (CoinFlip(mesh.EmotionMap[emotion][i, 1]))
            {
                mesh.SetAmbientAU((int)mesh.EmotionMap[emotion][i, 0], scale);
            }
        }
    }

        
    /// <summary>
    /// The time argument only sets the countdown. How long the face moves is set by FaceMesh's
    /// per-unit animators. An emotion with no case here, such as neutral, changes neither the face
    /// nor the color, yet still marks playingEmotion.
    /// </summary>
    public void PlayEmotion (float time)
    {
        playingEmotion = true;
        timer = time;
        switch(emotion)
        {
		case EmotionType.admiration:
			SetEmotion("Happy", 1f);
			emotionBack.material.color = Color.yellow;
			break;
		case EmotionType.disappointment:
			SetEmotion("Disgusted", 1f);
			emotionBack.material.color = Color.green;
                break;
		case EmotionType.fearsConfirmed:
			SetEmotion("Fearful", 1f);
			emotionBack.material.color = Color.magenta;
			break;
		case EmotionType.gloating:
			SetEmotion ("Happy", 1.0f);
			emotionBack.material.color = Color.yellow;
                break;
		case EmotionType.happyFor:
			SetEmotion ("Happy", 1.0f);
			emotionBack.material.color = Color.yellow;
			break;
		case EmotionType.pity:
			SetEmotion ("Sad", 1.0f);
			emotionBack.material.color = Color.blue;
			break;
		case EmotionType.pride:
			SetEmotion ("Happy", 1.0f);
			emotionBack.material.color = Color.yellow;
			break;
		case EmotionType.relief:
			SetEmotion ("Happy", 1.0f);
			// Happy and Surprised share unit 25. Firing it twice just restarts the same envelope;
			// it does not double the weight.
			SetEmotion ("Surprised", 1.0f);
			emotionBack.material.color = Color.cyan;
			break;
		case EmotionType.reproach:
			SetEmotion("Hatred", 1f);
			emotionBack.material.color = Color.red;

			break;
		case EmotionType.resentment: // combo of Angry and Disgust
			SetEmotion("Angry", 1f);
			SetEmotion("Disgusted", 1f);
			emotionBack.material.color = Color.red;
			break;
		case EmotionType.satisfaction:
			SetEmotion ("Happy", 1.0f);
			emotionBack.material.color = Color.green;
		
			break;
		case EmotionType.shame: // combo of Sadness and Disgust
			SetEmotion ("Disgusted", 1.0f);
			SetEmotion ("Sad", 1.0f);
			emotionBack.material.color = Color.blue;
		
			break;
        }
    }

    public void SetEmotion(EmotionType newEmotion)
    {
        emotion = newEmotion;
    }

    public void ChangeLooking(Looking newDir)
    {
        switch (newDir)
        {
            case Looking.ahead:
                break;
            case Looking.left:
                break;
            case Looking.right:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The timer advances only while animate is true. With animation off, a played emotion keeps
    /// playingEmotion set indefinitely.
    /// </summary>
    void Update()
    {
        if (animate)
        {
            if (playingEmotion)
            {
                timer -= Time.deltaTime;
                if (timer <= 0.0f)
                {
                    playingEmotion = false;
                }
            }
        }
    }
}
