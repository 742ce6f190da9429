/*
 * Unit tests of the model under the game, run without a scene: World vectors of truths, Condition
 * patterns of Beta values, Character measures over her thematic worlds and actions, and the
 * Generator's scenarios. The assembly attribute turns off parallel runs, since Frames keeps its
 * objects, coroutines and clock in static fields that every scene-based test shares.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EngineTests
{
    [Fact]
    public void NoisyActTakesTheBestAvailableActionOnTheActualWorld()
    {
        Tineola engine = new Tineola("Matchmaker", new string[] { "Personal", "Family", "Society" }, new string[] { "Wealthy", "Devout", "Driven" }, 3, 7);
        Character character = engine.characters[0];
        int index = character.GetTopActionIndex();
        Action top = character.Actions[index].action;

        // NoisyAct acts on the engine's actual world; the report names the index GetTopActionIndex
        // chose, and that action's postconditions must then hold there.
        string report = character.NoisyAct();

        Assert.Equal("Actor 1 is taking action " + index + ", Action Successful!", report);
        Assert.True(engine.worldActual.CheckPreconditions(top.Postconditions));
        Assert.Contains("Actual World: " + engine.worldActual, engine.DumpCurrentState());
    }

    [Fact]
    public void AfterASuccessfulActSheBelievesItsPostconditions()
    {
        // raise needs proposition 0 true and makes proposition 1 true; the actual world
        // {true,false} meets that, so the act succeeds.
        Action raise = new Action(new Condition(new Beta[] { Beta.True, Beta.DontCare }), new Condition(new Beta[] { Beta.DontCare, Beta.True }), null);
        Character lady = new Character("Fanny", new World(new bool[] { true, false }), new World[] { new World(new bool[] { true, true }) }, new Action[] { raise });
        new Tineola("Matchmaker", new string[] { "Personal" }, new string[] { "Wealthy", "Devout" }, new World(new bool[] { true, false }), new Character[] { lady });

        Assert.EndsWith("Action Successful!", lady.NoisyAct());
        // Success makes her believed world take the postcondition: {true,false} becomes
        // {true,true}.
        Assert.Equal(new bool[] { true, true }, lady.PerceivedActual.Alpha);
    }

    [Fact]
    public void ThematicFriendshipOverAPairComparesHerFirstThemeWithTheOthersSecond()
    {
        World perceived = new World(new bool[] { false, true, false });
        Character lady = new Character("Fanny", perceived, new World[] { perceived, new World(new bool[3]) }, new Action[0]);
        Character other = new Character("Jane", perceived, new World[] { new World(new bool[] { true, false, true }), perceived }, new Action[0]);

        // Her theme 0 and Jane's theme 1 are both {false,true,false}, so they agree fully; Jane's
        // theme 0, {true,false,true}, would share no value with it.
        Assert.Equal(1f, lady.ThematicFriendship(other, 0, 1));
    }
}

public class WorldTests
{
    [Fact]
    public void SimilarityIsTheShareOfMatchingPropositions()
    {
        World world = new World(new bool[] { true, true, false, false });
        // Three of four values match, giving 0.75; Difference counts the other way, and
        // {false,false,true,false} differs in three of four places, also 0.75.
        Assert.Equal(0.75f, world.Similarity(new World(new bool[] { true, false, false, false })));
        Assert.Equal(0.75f, world.Difference(new bool[] { false, false, true, false }));
    }

    [Fact]
    public void DontCareLeavesAValueAsItIs()
    {
        World world = new World(new bool[] { true, false, true });
        // Simulate returns a new array: False sets the first value, DontCare keeps false, True
        // sets the third; Alpha stays as it was.
        bool[] simulated = world.Simulate(new Beta[] { Beta.False, Beta.DontCare, Beta.True });
        Assert.Equal(new bool[] { false, false, true }, simulated);
        Assert.Equal(new bool[] { true, false, true }, world.Alpha);

        world.SetAlpha(new Beta[] { Beta.DontCare, Beta.True, Beta.False });
        Assert.Equal(new bool[] { true, true, false }, world.Alpha);
    }

    [Theory]
    [InlineData(true, true)]
    [InlineData(false, false)]
    public void ConditionHoldsWhenEveryFixedValueMatches(bool first, bool holds)
    {
        Condition condition = new Condition(new Beta[] { Beta.True, Beta.DontCare });
        // The second value is always the opposite of the first, so only the fixed first value
        // decides.
        Assert.Equal(holds, condition.Eval(new World(new bool[] { first, !first })));
    }
}

public class CharacterTests
{
    // Wishes per theme: wealth is necessarily true, faith possible, ambition necessarily false.
    private static Character Lady()
    {
        World[] themes = new World[] { new World(new bool[] { true, true, false }), new World(new bool[] { true, false, false }), new World(new bool[] { true, true, false }) };
        return new Character("Fanny", new World(new bool[] { false, true, false }), themes, new Util(null).GenerateActions(3));
    }

    [Fact]
    public void SatisfactionAveragesTheThemesUnlessOneIsActive()
    {
        Character lady = Lady();
        // Each theme's satisfaction is its share of values matching the perceived
        // {false,true,false}: 2/3, 1/3 and 2/3; with theme 1 active only its 1/3 counts.
        Assert.Equal((2f / 3f + 1f / 3f + 2f / 3f) / 3f, lady.IntrapersonalSatisfaction(), 4);
        lady.SwitchTheme(1);
        Assert.Equal(1f / 3f, lady.IntrapersonalSatisfaction(), 4);
    }

    [Fact]
    public void ModalityTellsWhatEveryThemeAgreesOn()
    {
        Assert.Equal(new Modality[] { Modality.necessarilyTrue, Modality.possible, Modality.necessarilyFalse }, Lady().GetModalityAll());
    }

    [Fact]
    public void HarmonyComparesThemeWorlds()
    {
        Character lady = Lady();
        Character other = new Character("Jane", new World(new bool[3]), new World[] { new World(new bool[] { true, true, true }), new World(new bool[3]), new World(new bool[3]) }, new Action[0]);

        // Her own three theme pairs have similarities 2/3, 1 and 2/3, averaging 7/9. Against Jane
        // all nine pairs count: rows (2/3,1/3,1/3), (1/3,2/3,2/3) and (2/3,1/3,1/3) sum to 13/3,
        // and 13/3 over 9 is 13/27; matching indices alone would give 5/9.
        Assert.Equal(7f / 9f, lady.IntrapersonalHarmony(), 4);
        Assert.Equal(13f / 27f, lady.InterpersonalHarmony(other), 4);
        Assert.Equal(lady.InterpersonalConflict(other) * lady.InterpersonalAllSatisfaction(other, lady.PerceivedActual), lady.Animosity(other), 4);
    }

    [Fact]
    public void TheTopActionIsTheBestAvailableOne()
    {
        Character lady = Lady();
        lady.SwitchTheme(0);
        // UpdateActionData follows the switch so that the action data the top index reads belong
        // to theme 0.
        lady.UpdateActionData();

        // Action 1 makes wealth true and fulfils her wish; action 2 would too, but needs faith false.
        Assert.Equal(1, lady.GetTopActionIndex());
        Assert.False(lady.Actions[0].available);
    }

    [Fact]
    public void AFailedActionFlipsWhatItsPreconditionFixed()
    {
        Character lady = Lady();
        lady.OnActionFailed(lady.Actions[2].action);
        // Of her believed {false,true,false}, only faith is flipped, so the target becomes all
        // false.
        Assert.Equal(new bool[] { false, false, false }, lady.PerceptionTarget.Alpha);
    }
}

public class GeneratorTests
{
    [Fact]
    public void TheFixedScenarioHasItsOwnWorlds()
    {
        // Fixed needs no seed; First holds the bachelors' worlds and Second the ladies.
        Tuple<World[], Character[]> scenario = new Generator().GenerateScenario(GenerationType.Fixed);
        Assert.Equal(new bool[] { false, true, true }, scenario.First[2].Alpha);
        Assert.Equal("Jane", scenario.Second[1].ID);
        Assert.Equal(new bool[] { false, true, false }, scenario.Second[2].ThematicWorlds[1].Alpha);
    }

    [Fact]
    public void InBalancedEachLadyAgreesWithHerOwnBachelorTwoToOne()
    {
        UnityEngine.Random.InitState(3);
        Tuple<World[], Character[]> scenario = new Generator().GenerateBalancedScenario();
        System.Collections.Generic.List<int> matched = new System.Collections.Generic.List<int>();
        foreach (Character lady in scenario.Second)
        {
            // Greedy first fit: each lady takes the first unclaimed bachelor she agrees with two
            // to one, and the test fails when none is left for her.
            int bachelor = System.Array.FindIndex(scenario.First, b => !matched.Contains(System.Array.IndexOf(scenario.First, b)) && AgreesTwoToOne(lady, b));
            Assert.NotEqual(-1, bachelor);
            matched.Add(bachelor);
        }
    }

    private static bool AgreesTwoToOne(Character lady, World bachelor)
    {
        for (int prop = 0; prop < 3; prop++)
        {
            // 2/3 is compared exactly; the test reads it as two of her three themes holding the
            // bachelor's value.
            if (lady.GetNumericalModality(bachelor.GetAlpha(prop), prop) != 2f / 3f)
            {
                return false;
            }
        }
        return true;
    }
}
