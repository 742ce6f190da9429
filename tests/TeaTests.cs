/*
 * Drives the tea-table scene through clicks and toggles and checks the text components it shows:
 * each lady's match, the status log, her satisfaction under the active theme, and the tea count.
 * The count starts at 50 and drops as paid commands run. Once it reaches 0, the next paid command
 * ends the game by printing everyone's decision.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class TeaTests
{
    private static Play Table(params string[] commands)
    {
        // The scene gets one second to settle before the test's own commands run.
        Play play = new Play(Scene.Tea());
        play.Do("wait 1");
        play.Do(commands);
        return play;
    }

    private static string Shown(Play play, string name)
    {
        return play.scene.Get<Text>(name).text;
    }

    [Fact]
    public void AssigningABachelorShowsHimLogsHerFeelingAndSpendsATea()
    {
        Play play = Table("click Fanny William");
        Assert.Equal("Bachelor: William", Shown(play, "Fanny match"));
        Assert.EndsWith("Fanny seems significantly pleased about being matched with William.\n", Shown(play, "Status"));
        Assert.EndsWith("Tea Remaining: 49\n", Shown(play, "Actual world"));

        // A bachelor goes to one lady at a time, so giving William to Jane unmatches Fanny, and
        // both reactions are logged.
        play.Do("click Jane William");
        Assert.Equal("No one is assigned!", Shown(play, "Fanny match"));
        Assert.Equal("Bachelor: William", Shown(play, "Jane match"));
        Assert.EndsWith("Jane seems significantly displeased about being matched with William.\nFanny seems significantly displeased about being unmatched with William.\n", Shown(play, "Status"));
        Assert.EndsWith("Tea Remaining: 48\n", Shown(play, "Actual world"));
    }

    [Fact]
    public void ThemeChangesSatisfactionAndQuestionsAnswerUnderTheTheme()
    {
        Play play = Table("click Fanny William", "toggle Family");
        Assert.Equal("Perceived Satisfaction: 0.33\nActive Theme: Family\n", Shown(play, "Fanny satisfaction"));
        Assert.EndsWith("Thinking about her parents, Fanny seems slightly displeased with her match.\n", Shown(play, "Status"));

        play.Do("click Ask Devout");
        Assert.EndsWith("Fanny: 'My parents would find a man like that righteous.'\nJane: 'My parents would find a man like that over-zealous.'\nElizabeth: 'My parents would find a man like that righteous.'\n", Shown(play, "Status"));
        // The assignment, theme toggle and question together spend five teas, taking the count
        // from 50 down to 45.
        Assert.EndsWith("Tea Remaining: 45\n", Shown(play, "Actual world"));
    }

    [Fact]
    public void ActLogsTheActionAndSpendsATea()
    {
        Play play = Table("click Fanny Act");
        Assert.EndsWith("Actor Fanny is taking action 1, Action Successful!\n", Shown(play, "Status"));
        Assert.EndsWith("Tea Remaining: 49\n", Shown(play, "Actual world"));
    }

    [Fact]
    public void WhenTheTeaRunsOutTheNextPaidLineEndsTheGame()
    {
        // Two assignments and 48 actions spend exactly the 50 teas.
        Play play = Table(new string[] { "click Fanny William", "click Jane Charles" }.Concat(Enumerable.Repeat("click Elizabeth Act", 48)).ToArray());
        Assert.EndsWith("Tea Remaining: 0\n", Shown(play, "Actual world"));

        // The first paid command with no tea left prints the decisions instead of its own line.
        play.Do("click Elizabeth Act");
        Assert.EndsWith("You finish your tea, and ask everyone their decisions.\nFanny decides to accept their match!\nJane refuses the match.\nElizabeth: Was not matched to anyone...\n", Shown(play, "Status"));

        play.Do("click Fanny Act");
        // After the ending an action is still logged, but its number and outcome vary, so a
        // pattern is matched; the tea count stays at 0.
        Assert.Matches("Elizabeth: Was not matched to anyone...\nActor Fanny is taking action [0-5], Action (Successful|Failed)!\n$", Shown(play, "Status"));
        Assert.EndsWith("Tea Remaining: 0\n", Shown(play, "Actual world"));
    }
}
