/*
 * Routes a character's text to two animated panels and a debug label. Say writes to the dialogue
 * panel, passes the unlock flag through and can carry a DialogueAct, while Utter writes asides to
 * the utterance panel. AssignBlackboard hands the shared blackboard to both panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterUI : MonoBehaviour
{
    [SerializeField]
    private AnimatedText dialogue;

    [SerializeField]
    private AnimatedText utterance;

    [SerializeField]
    private Text debug;

    string activePrefix;
    string activeText;
    string activePostfix;

    public void AssignBlackboard(Blackboard _blackboard)
    {
        this.dialogue.blackboard = _blackboard;
        this.utterance.blackboard = _blackboard;
    }

    public void Reset(bool resetDialogue = true, bool resetUtterance = true)
    {
        if (resetDialogue)
        {
            dialogue.Reset();
        }
        if (resetUtterance)
        {
            utterance.Reset();
        }
    }

    public void FadeOut()
    {
        this.dialogue.FadeOut();
        this.utterance.FadeOut();
    }

    public void FadeIn()
    {
        dialogue.FadeIn();
        utterance.FadeIn();
    }

    public void Utter(string speech)
    {
        // Always passes false for the unlock flag, so asides are never asked to release the
        // dialogue.
        utterance.Say(speech, false);
    }

    public void Say(string speech, bool unlockDialogueAfter = true)
    {
        dialogue.Say(speech, unlockDialogueAfter);
    }

    public void Say(string speech, bool unlockDialogueAfter, DialogueAct act)
    {
        dialogue.Say(speech, unlockDialogueAfter, act);
    }

    public void UpdateDebug(string state)
    {
        debug.text = state;
    }
}
