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

        string report = character.NoisyAct();

        Assert.Equal("Actor 1 is taking action " + index + ", Action Successful!", report);
        Assert.True(engine.worldActual.CheckPreconditions(top.Postconditions));
        Assert.Contains("Actual World: " + engine.worldActual, engine.DumpCurrentState());
    }
}
