/*
 * Drives a row of three buttons that pick a value on one dialogue axis. Initialize must run first,
 * because it builds the button and canvas arrays and sets loaded. Until then,
 * ToggleInteractability and UpdateAlpha do nothing. A click reports the axis and index to the
 * player and makes that index the active one.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogueButton : MonoBehaviour {

    private const float FADED_ALPHA = 0.5f;

    private bool interactable;
    private bool loaded;

    private int activeValue;

    [SerializeField]
    private PlayerInterface player;

    [SerializeField]
    private DialogueAxis axis;

    [SerializeField]
    private Button leftButton, centerButton, rightButton;

    [SerializeField]
    private CanvasGroup leftButtonCanvas, centerButtonCanvas, rightButtonCanvas;

    private Button[] buttons;
    private CanvasGroup[] canvases;
    private Text[] buttonText;

    private void Start()
    {
        
    }

    public void Initialize()
    {
        buttons = new Button[] { leftButton, centerButton, rightButton };
        canvases = new CanvasGroup[] { leftButtonCanvas, centerButtonCanvas, rightButtonCanvas };

        SetActiveValue(0);

        loaded = true;
        ToggleInteractability(false);


        UpdateAlpha();
    }

    public void SetActiveValue(int value)
    {
        activeValue = value;

        UpdateAlpha();
    }

    public void ToggleInteractability(bool isInteractable)
    {
        if (loaded)
        {
            interactable = isInteractable;

            for (int a = 0; a < buttons.Length; a++)
            {
                // The active choice stays disabled even when the row is enabled, so the current
                // value cannot be picked again.
                if (a != activeValue)
                {
                    buttons[a].interactable = isInteractable;
                }
                else
                {
                    buttons[a].interactable = false;
                }
            }
        }

        UpdateAlpha();
    }

    /// <summary>
    /// The active button always shows the opposite of the others. While interactable, the others
    /// are opaque and the active one is faded to 0.5. While not interactable, the active one is
    /// opaque and the others are faded.
    /// </summary>
    public void UpdateAlpha()
    {
        if (loaded)
        {
            for (int a = 0; a < canvases.Length; a++)
            {
                if (a != activeValue)
                {
                    canvases[a].alpha = interactable ? 1f : FADED_ALPHA;
                }
                else
                {
                    canvases[a].alpha = interactable ? FADED_ALPHA : 1f;
                }
            }
        }
    }

    public void OnButtonClicked(int button)
    {
        player.ReceiveDialogue(axis, button);
        SetActiveValue(button);
    }
}
