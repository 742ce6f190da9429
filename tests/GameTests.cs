/*
 * Plays the whole game through Play, scripted with commands such as "wait 12", "click Match",
 * "toggle Balanced" and "rightclick", then checks the lines it saw, its log or the scene's
 * components. Begin seeds Random and clicks through the menu to the introduction, so later lines
 * repeat for a seed; Think waits for the dialogue to unlock and right-clicks, and the steering
 * buttons are read at that point.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    private static Play Begin(int seed)
    {
        Random.InitState(seed);
        Play play = new Play(Scene.Game());
        play.Do("wait 1", "click Start", "click Begin");
        return play;
    }

    /// <summary>
    /// Runs frame by frame until no-one talks, then right-clicks to think.
    /// </summary>
    private static Dialogue Think(Play play)
    {
        Dialogue dialogue = play.scene.Get<Blackboard>("Game").activeDialogue;
        // The loop ends only once the dialogue unlocks.
        while (dialogue.IsLocked)
        {
            play.scene.Do("wait 0");
        }
        play.Do("rightclick");
        return dialogue;
    }

    [Fact]
    public void MenuOptionsAndCreditsEachGoBack()
    {
        Play play = new Play(Scene.Game());
        play.Do("wait 1", "click Options");
        // activeInHierarchy checks the toggle is really shown, its parents included.
        Assert.True(play.scene.Get<Toggle>("Balanced").gameObject.activeInHierarchy);
        Assert.True(play.Saw("Title: Options"));

        play.Do("click Back", "click Credits");
        Assert.True(play.Saw("Options hidden"));
        Assert.True(play.Saw("Display: <i>Design, Implementation</i>"));

        play.Do("click Back");
        // FindLast is used because seen keeps every earlier line; the last title and label show
        // the main menu is back.
        Assert.Equal("Title: COMP 559: Final Project", play.seen.FindLast(line => line.StartsWith("Title:")));
        Assert.Equal("Center label: Start", play.seen.FindLast(line => line.StartsWith("Center label:")));
    }

    [Theory]
    [InlineData("Balanced")]
    [InlineData("Random")]
    public void OptionsChooseTheScenarioOfTheNextGame(string scenario)
    {
        Play play = new Play(Scene.Game());
        play.Do("wait 1", "click Options", "toggle " + scenario, "click Back", "click Start");

        Assert.Contains("Setting up a new game with " + scenario + " scenario.", play.log.ToString());
        // Only the balanced setup logs a line of three digits from 0 to 2; the test expects none
        // with Random.
        Assert.Equal(scenario == "Balanced", System.Text.RegularExpressions.Regex.IsMatch(play.log.ToString(), "\n[0-2] [0-2] [0-2]\n"));
    }

    [Fact]
    public void BeginFadesInAndFannyAnswersThePlayersQuestion()
    {
        Play play = Begin(1);
        Assert.True(play.Saw("Title: Introduction"));
        Assert.True(play.Saw("Menu hidden"));

        play.Do("wait 2");
        // Precision 1 compares after rounding to one decimal, so alpha must round to 0.3 two
        // seconds in; ten seconds later it has reached 0 or below.
        Assert.Equal(1f / 3f, play.scene.Get<CanvasGroup>("Fade").alpha, 1);
        play.Do("wait 10");

        Assert.True(play.scene.Get<CanvasGroup>("Fade").alpha <= 0f);
        Assert.True(play.scene.Get<Blackboard>("Game").IsRunning);
        Assert.True(play.Saw("Player dialogue: Fanny, what do you think of Mr. William?"));
        string answer = play.seen.FindLast(line => line.StartsWith("Fanny dialogue:"));
        Assert.Matches("^Fanny dialogue: Mr. William\\? I find Mr. William (successful|greedy|wanting|content).$", answer);
    }

    [Fact]
    public void TheLadiesTalkOnTheirOwn()
    {
        Play play = Begin(1);
        // Sixty seconds with seed 1 and no player input.
        play.Do("wait 60");

        Assert.True(play.Saw("Fanny debug: Emotion: neutral / Satisfaction: neutral / Time until talk5.00"));
        Assert.Matches("(Fanny|Jane|Elizabeth) dialogue: (Fanny|Jane|Elizabeth), what (do you make|of Mr.)", string.Join("\n", play.seen));
        foreach (string lady in new string[] { "Fanny", "Jane", "Elizabeth" })
        {
            Assert.Contains(play.seen, line => line.StartsWith(lady + " dialogue: ") && line.Contains("I find Mr."));
            Assert.True(play.Saw(lady + " utterance: I stand by that."));
            Assert.True(play.Saw(lady + " debug: Emotion: pride"));
        }
    }

    [Fact]
    public void SteeringAsksTheChosenLadyAndTheHighlightFollows()
    {
        Play play = Begin(1);
        play.Do("wait 12");
        Dialogue dialogue = Think(play);
        Assert.True(play.scene.Get<Button>("Ask Jane").interactable);
        // The active lady's own Ask button is disabled while Jane's is enabled, so with seed 1 she
        // is not Jane.
        Assert.False(play.scene.Get<Button>("Ask " + new string[] { "Fanny", "Jane", "Elizabeth" }[dialogue.ActiveCharacter]).interactable);

        play.Do("click Ask Jane");
        // Waits frame by frame until Jane herself holds the lock, then right-clicks while she
        // speaks.
        while (!dialogue.IsLocked || dialogue.ActiveSpeaker != 1)
        {
            play.scene.Do("wait 0");
        }
        play.Do("rightclick");
        Assert.False(play.scene.Get<Button>("Ask Fanny").interactable);

        Think(play);
        Assert.True(play.Saw("Player dialogue: Jane, what do you think of Mr. William?"));
        Assert.True(play.Saw("Jane dialogue: Since you ask me, I find Mr. William "));
        // After Jane answers she becomes the active lady, so the disabled Ask button moves to her.
        Assert.True(play.scene.Get<Button>("Ask Fanny").interactable);
        Assert.False(play.scene.Get<Button>("Ask Jane").interactable);
    }

    [Fact]
    public void MatchGivesTheActiveLadyTheActiveBachelor()
    {
        Play play = Begin(1);
        play.Do("wait 12");
        Dialogue dialogue = Think(play);
        int lady = dialogue.ActiveCharacter;
        int bachelor = dialogue.ActiveBachelor;
        Blackboard blackboard = play.scene.Get<Blackboard>("Game");
        string[] names = new string[] { "Fanny", "Jane", "Elizabeth" };

        play.Do("click Match", "wait 6");

        Assert.True(blackboard.IsMatched(lady, bachelor));
        Assert.True(play.Saw(names[lady] + " dialogue: Mr. " + blackboard.bachelorNames[bachelor] + "? "));
        // (lady+1)%3 and (lady+2)%3 are the two other ladies; each is expected to remark on the
        // match.
        Assert.True(play.Saw(names[(lady + 1) % 3] + " utterance: "));
        Assert.True(play.Saw(names[(lady + 2) % 3] + " utterance: "));
    }

    [Fact]
    public void ALadyClaimsABachelorAndDropsHimOnHerOwn()
    {
        Play play = Begin(2);
        play.Do("wait 120");

        int claimed = play.seen.IndexOf("Elizabeth dialogue: I believe Mr. William is the man for me.");
        int dropped = play.seen.IndexOf("Elizabeth dialogue: I no longer think Mr. William is right for me.");
        // InRange needs claimed between 0 and dropped, so both lines must appear, the claim first.
        Assert.InRange(claimed, 0, dropped);
        // Her own drop leaves lady 2 unmatched with bachelor 0.
        Assert.False(play.scene.Get<Blackboard>("Game").IsMatched(2, 0));
        Assert.True(play.Saw("Fanny utterance: Mr. William? I have my doubts."));
        Assert.True(play.Saw("Jane utterance: Mr. William may suit her well enough."));
        Assert.True(play.Saw("Jane utterance: A pity about Mr. William."));
    }

    [Fact]
    public void EndShowsTheResultsThenRetryMenuAndQuit()
    {
        Play play = Begin(1);
        play.Do("wait 12");
        Think(play);
        play.Do("click End", "wait 6");
        Assert.Matches("Display: And so everyone departed for the ball. / Fanny went to the ball .* / Jane went to the ball .* / Elizabeth went to the ball ", play.seen.FindLast(line => line.StartsWith("Display:")));

        play.Do("click Retry");
        // Retry returns to the introduction rather than the main menu.
        Assert.Equal("Title: Introduction", play.seen.FindLast(line => line.StartsWith("Title:")));
        play.Do("click Begin", "wait 4");
        Think(play);
        play.Do("click End", "wait 6", "click Menu");
        Assert.Equal("Title: COMP 559: Final Project", play.seen.FindLast(line => line.StartsWith("Title:")));

        play.Do("click Start", "click Begin", "wait 4");
        Think(play);
        // Quit is expected to make Do return false, as Frames.Run does once Application.Quit was
        // called.
        Assert.False(play.Do("click End", "wait 6", "click Quit"));
    }
}
