using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's side of the conversation. If no-one is talking, right-click to think; while thinking
/// each direction button asks about that direction, the match button matches the active lady with
/// the active bachelor and the end button heads off to the ball.
/// </summary>
public class PlayerInterface : MonoBehaviour
{
    [SerializeField]
    private CharacterUI playerUI;

    /// <summary>
    /// One per DialogueAxis, in its order: Character, Proposition, Theme, Bachelor.
    /// </summary>
    [SerializeField]
    private DialogueButton[] dialogueButtons;

    [SerializeField]
    private Button matchButton, endButton;

    private Blackboard blackboard;
    private int id;
    private PlayerState state;

    public void Initialize(Blackboard _blackboard, int _id)
    {
        blackboard = _blackboard;
        id = _id;
        state = PlayerState.talk;

        playerUI.AssignBlackboard(blackboard);
        playerUI.Reset();

        for (int i = 0; i < dialogueButtons.Length; i++)
        {
            dialogueButtons[i].Initialize();
        }
        ToggleThinking(false);
    }

    /// <summary>
    /// Holds the dialogue while the line types; the text widget frees it when done.
    /// </summary>
    public void Say(string speech)
    {
        blackboard.activeDialogue.RequestDialogue(id);
        playerUI.Say(speech);
    }

    public void OnClickTalk()
    {
        if (state == PlayerState.talk && blackboard.activeDialogue.RequestDialogue(id))
        {
            ToggleThinking(true);
        }
    }

    /// <summary>
    /// Asks the lady at the new position, or the active lady about the new direction, in one line.
    /// </summary>
    public void ReceiveDialogue(DialogueAxis axis, int position)
    {
        ToggleThinking(false);

        // Location layout: [0] character, [1] proposition, [2] theme, [3] bachelor, as the axes.
        int[] loc = (int[])blackboard.activeDialogue.DialogueLocation.Clone();
        loc[(int)axis] = position;
        string speech = blackboard.characters[loc[0]].CharacterName + ", ";
        if (axis == DialogueAxis.Character || axis == DialogueAxis.Bachelor)
        {
            speech += "what do you think of Mr. " + blackboard.bachelorNames[loc[3]] + "?";
        }
        else
        {
            speech += "is Mr. " + blackboard.bachelorNames[loc[3]] + " " + blackboard.engine.propositions[loc[1]].ToLower() + " enough, in " + blackboard.engine.themes[loc[2]].ToLower() + " terms?";
        }
        playerUI.Say(speech, true, new DialogueAct(DialogueActions.Request, axis, position));
    }

    public void OnClickMatch()
    {
        ToggleThinking(false);

        Dialogue dialogue = blackboard.activeDialogue;
        string speech = blackboard.characters[dialogue.ActiveCharacter].CharacterName + ", I think you and Mr. " + blackboard.bachelorNames[dialogue.ActiveBachelor] + " would make a fine match.";
        playerUI.Say(speech, true, new DialogueAct(DialogueActions.Match, DialogueAxis.Bachelor, dialogue.ActiveBachelor));
    }

    public void OnClickEnd()
    {
        ToggleThinking(false);

        playerUI.Say("Well, ladies, it is time we left for the ball.", true, new DialogueAct(DialogueActions.EndGame, DialogueAxis.Character, 0));
    }

    public void ReceiveDialogueMove(DialogueAxis axis, int pos)
    {
        dialogueButtons[(int)axis].SetActiveValue(pos);
    }

    public void ReceiveDialogueStateChange(bool isLocked, int activeSpeaker)
    {
        if (!isLocked)
        {
            state = PlayerState.talk;
        }
        else if (activeSpeaker == id)
        {
            state = PlayerState.Dialogue;
        }
        else
        {
            state = PlayerState.noTalk;
        }
    }

    /// <summary>
    /// While thinking the ladies' lines fade out and the buttons can be clicked; the match button
    /// only when the active lady can take the active bachelor.
    /// </summary>
    private void ToggleThinking(bool thinking)
    {
        if (thinking)
        {
            blackboard.FadeOutDialogue();
        }
        else
        {
            blackboard.FadeInDialogue();
        }
        for (int i = 0; i < dialogueButtons.Length; i++)
        {
            dialogueButtons[i].ToggleInteractability(thinking);
        }
        matchButton.interactable = thinking && blackboard.activeDialogue.CanAssign();
        endButton.interactable = thinking;
    }
}
