/*
 * Exercises the Dialogue held by the game scene's Blackboard: the speaking lock, which topics are
 * still unknown, when a bachelor may be assigned, and what each dialogue act changes. xUnit builds
 * a new instance per test, so each test has its own Play and calls the dialogue directly rather
 * than by clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogueTests
{
    private Play play = new Play(Scene.Game());
    private Blackboard blackboard;
    private Dialogue dialogue;

    public DialogueTests()
    {
        // Waiting first lets the opening frames run Awake and Start before Start is clicked, after
        // which the Blackboard is expected to hold an active dialogue.
        play.Do("wait 1", "click Start");
        blackboard = play.scene.Get<Blackboard>("Game");
        dialogue = blackboard.activeDialogue;
    }

    [Fact]
    public void TheLockHoldsOneSpeakerAndItsReleaseTellsEveryone()
    {
        Assert.True(dialogue.RequestDialogue(0));
        // The lock is first come, first served: lady 1 is refused while lady 0 holds it.
        Assert.False(dialogue.RequestDialogue(1));
        Assert.Equal(0, dialogue.ActiveSpeaker);
        blackboard.player.OnClickTalk();
        Assert.False(play.scene.Get<Button>("End").interactable);

        // The release is expected to restart the talk timers, which Jane's debug text shows as
        // 9.00 once UpdateDebug refreshes it.
        dialogue.ReleaseDialogue(true, true);
        blackboard.jane.UpdateDebug();
        Assert.EndsWith("Time until talk9.00\n", play.scene.Get<Text>("Jane debug").text);
        blackboard.player.OnClickTalk();
        Assert.True(play.scene.Get<Button>("End").interactable);
        // With the lock free, the player's click takes it as speaker 3 and End becomes clickable.
        Assert.Equal(3, dialogue.ActiveSpeaker);
    }

    [Fact]
    public void UnknownTopicsSkipTheActiveAndTheKnownOnes()
    {
        dialogue.SetAsKnown(1, 0, 0, 0);
        dialogue.SetAsKnown(0, 0, 0, 1);
        dialogue.SetAsKnown(0, 0, 0, 2);

        // Traced per axis from location {0,0,0,0}: axis 0 skips 0 and the known 1, giving 2; axes
        // 1 and 2 give 1; on axis 3, values 0, 1 and 2 are all taken, giving -1.
        Assert.Equal(new int[] { 2, 1, 1, -1 }, dialogue.GetNewTopicVector());
        Assert.True(dialogue.TopicKnown(DialogueAxis.Bachelor, 2));
        Assert.False(dialogue.TopicKnown());
        Assert.Equal(new int[] { 0, 0, 0, 0 }, dialogue.DialogueLocation);
    }

    [Fact]
    public void ABachelorCanBeAssignedOnlyToALadyWithoutHim()
    {
        Assert.True(dialogue.CanAssign());
        blackboard.AssignBachelor(0, 0);
        Assert.False(dialogue.CanAssign());
        Assert.True(blackboard.IsMatched(0, 0));
    }

    [Fact]
    public void ConflictAtTheDialogueLocationIsDisagreementWithTheBachelor()
    {
        Assert.Equal(blackboard.GetConflictExists(0, 0, 0, 0), blackboard.IsConflictAtDialogueLocation());
    }

    [Fact]
    public void EachDialogueActDoesItsPart()
    {
        dialogue.ProcessDialogueAct(new DialogueAct(DialogueActions.Move, DialogueAxis.Theme, 2));
        Assert.Equal(new int[] { 0, 0, 2, 0 }, dialogue.DialogueLocation);
        // Theme is axis 2 of the location, and moving on it also switches Fanny's active theme.
        Assert.Equal(2, blackboard.fanny.Character.ActiveTheme);

        dialogue.ProcessDialogueAct(new DialogueAct(DialogueActions.Request, DialogueAxis.Character, 1));
        Assert.Equal(1, dialogue.ActiveCharacter);
        Assert.True(blackboard.jane.HasActiveRequest);

        dialogue.RequestDialogue(1);
        dialogue.ProcessDialogueAct(new DialogueAct(DialogueActions.Statement, DialogueAxis.Bachelor, 1));
        Assert.True(dialogue.TopicKnown());
        Assert.Single(blackboard.fanny.bachelorHistory[0]);

        dialogue.ProcessDialogueAct(new DialogueAct(DialogueActions.Match, DialogueAxis.Bachelor, 0));
        Assert.True(blackboard.IsMatched(1, 0));

        dialogue.ProcessDialogueAct(new DialogueAct(DialogueActions.EndGame, DialogueAxis.Bachelor, 0));
        play.Do("wait 4");
        Assert.Equal("Results", play.scene.Get<Text>("Title").text);
    }
}
