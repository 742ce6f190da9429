/*
 * Exercises one character's bachelor bookkeeping and emotions. A started game supplies Fanny's
 * interface, and a helper feeds in her per-bachelor outcomes of conflict or cooperation. The tests
 * then read back the kept history, the status it yields, her satisfaction symbol, and whether she
 * claims or drops a bachelor. They also check which emotion an Emotion object picks for
 * statements, matches, another's match and the ambient mood.
 */
using Xunit;

public class LadyTests
{
    private CharacterInterface fanny;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from a freshly started game
    /// with no history.
    /// </summary>
    public LadyTests()
    {
        Play play = new Play(Scene.Game());
        play.Do("wait 1", "click Start");
        fanny = play.scene.Get<Blackboard>("Game").fanny;
    }

    private void History(int bachelor, bool conflict, int times)
    {
        for (int i = 0; i < times; i++)
        {
            fanny.AddConflictHistory(bachelor, conflict);
        }
    }

    [Fact]
    public void TheHistoryKeepsTheLatestSixOutcomes()
    {
        // One conflict followed by six cooperations leaves zero conflicts, so only the latest six
        // outcomes are kept.
        History(1, true, 1);
        History(1, false, 6);
        Assert.Equal(0, fanny.GetNumberOfHistoricalConflicts(1));
        Assert.Equal(6, fanny.GetNumberOfHitoricalCooperations(1));
    }

    [Fact]
    public void ThreeOutcomesSetTheStatusAndCooperationWins()
    {
        // Two outcomes leave the status Neutral. The third conflict makes it Conflicting, and
        // three later cooperations turn it Harmonious even though three conflicts are still among
        // the six kept.
        History(1, true, 2);
        Assert.Equal(BachelorStatus.Neutral, fanny.GetBachelorStatus(1));
        History(1, true, 1);
        Assert.Equal(BachelorStatus.Conflicting, fanny.GetBachelorStatus(1));
        History(1, false, 3);
        Assert.Equal(BachelorStatus.Harmonious, fanny.GetBachelorStatus(1));
    }

    [Theory]
    [InlineData(0, 0, "PleasedMajor")]
    [InlineData(0, 2, "PleasedMinor")]
    [InlineData(0, 1, "DispleasedMinor")]
    [InlineData(2, 2, "DispleasedMajor")]
    public void SatisfactionFallsInFourBands(int bachelor, int theme, string symbol)
    {
        fanny.AddBachelor(bachelor);
        Assert.Equal(symbol, fanny.SatisfactionToSymbol(theme));
    }

    [Fact]
    public void SheClaimsAnAgreeableBachelorAndDropsAConflictingOne()
    {
        // With no history she wants nothing; three cooperations with bachelor 0 make her claim
        // him.
        Assert.False(fanny.ProcessBachelorWants());
        History(0, false, 3);
        Assert.True(fanny.ProcessBachelorWants());
        Assert.True(fanny.HasBachelor(0));

        // Three conflicts after those cooperations make her give him up, leaving no bachelor
        // assigned.
        History(0, true, 3);
        Assert.True(fanny.ProcessBachelorWants());
        Assert.False(fanny.IsBachelorAssigned);
    }

    [Theory]
    [InlineData(true, 0, EmotionType.pride)]
    [InlineData(false, 0, EmotionType.shame)]
    [InlineData(true, 1, EmotionType.admiration)]
    [InlineData(false, 1, EmotionType.reproach)]
    public void AStatementIsApprovedWhenItMatchesHerView(bool statement, int speaker, EmotionType felt)
    {
        // For the same statement, her own speech (speaker 0) yields pride or shame, and another
        // speaker's yields admiration or reproach.
        Emotion emotion = new Emotion(0, fanny);
        emotion.OnStatement(statement, speaker, 0);
        Assert.Equal(felt, emotion.ActiveEmotion);
    }

    [Theory]
    [InlineData(0, true, 0.8f, EmotionType.satisfaction)]
    [InlineData(0, true, 0.5f, EmotionType.fearsConfirmed)]
    [InlineData(0, false, 0.8f, EmotionType.disappointment)]
    [InlineData(0, false, 0.2f, EmotionType.relief)]
    [InlineData(1, true, 0.8f, EmotionType.happyFor)]
    [InlineData(1, true, 0.5f, EmotionType.pity)]
    public void AMatchIsFeltByHerAndByTheOthers(int character, bool matched, float satisfaction, EmotionType felt)
    {
        // For herself (character 0), a match at 0.8 gives satisfaction and one at 0.5 gives fears
        // confirmed; with another character the result is happy-for or pity.
        Emotion emotion = new Emotion(0, fanny);
        emotion.OnMatch(0, character, matched, satisfaction);
        Assert.Equal(felt, emotion.ActiveEmotion);
    }

    [Theory]
    [InlineData(4, 1, true, EmotionType.happyFor)]
    [InlineData(4, 1, false, EmotionType.pity)]
    [InlineData(2, 1, false, EmotionType.pity)]
    [InlineData(1, 4, true, EmotionType.pity)]
    [InlineData(1, 4, false, EmotionType.happyFor)]
    [InlineData(1, 2, true, EmotionType.pity)]
    public void AnothersMatchIsWelcomeWhenItSuitsHerHistory(int conflicts, int coops, bool removed, EmotionType felt)
    {
        // The arguments are conflicts, cooperations and whether the bachelor was removed. A
        // removal after mostly conflict, such as 4 to 1, and keeping him after mostly cooperation,
        // such as 1 to 4, give happy-for; the other rows give pity.
        Emotion emotion = new Emotion(0, fanny);
        emotion.OnOtherMatch(conflicts, coops, removed);
        Assert.Equal(felt, emotion.ActiveEmotion);
    }

    [Fact]
    public void TheAmbientMoodFollowsTheHistoryWithHerMatch()
    {
        Emotion emotion = new Emotion(0, fanny);
        emotion.UpdateAmbientEmotion();
        Assert.Equal(AmbientEmotion.neutral, emotion.ActiveAmbientEmotion);

        fanny.AddBachelor(0);
        emotion.UpdateAmbientEmotion();
        // With a match but no history, the ambient value is 0, which reads as satisfied.
        Assert.Equal(0f, emotion.ActiveAmbient);
        Assert.Equal(AmbientEmotion.satisfied, emotion.ActiveAmbientEmotion);

        History(0, true, 1);
        History(0, false, 3);
        emotion.UpdateAmbientEmotion();
        // One conflict and three cooperations give 0.5, which agrees with (3 − 1) / 4. One more
        // cooperation gives (4 − 1) / 5 = 0.6, which reads as very satisfied.
        Assert.Equal(0.5f, emotion.ActiveAmbient);
        History(0, false, 1);
        emotion.UpdateAmbientEmotion();
        Assert.Equal(AmbientEmotion.verySatsified, emotion.ActiveAmbientEmotion);

        fanny.AddBachelor(1);
        History(1, true, 4);
        emotion.UpdateAmbientEmotion();
        // After bachelor 1 is added, the value −1 agrees with his four conflicts and no
        // cooperations: (0 − 4) / 4.
        Assert.Equal(-1f, emotion.ActiveAmbient);
        Assert.Equal(AmbientEmotion.veryDissatisfied, emotion.ActiveAmbientEmotion);
    }
}
