using UnityEngine;

/// <summary>
/// An action a character can take: it needs the preconditions to hold and makes the postconditions
/// true.
/// </summary>
public class Action
{
    private Condition preconditions;
    private Condition postconditions;

    public Action(Condition _preconditions, Condition _postconditions, string _name)
    {
        preconditions = _preconditions;
        postconditions = _postconditions;
    }

    public Condition Preconditions { get { return preconditions; } }
    public Condition Postconditions { get { return postconditions; } }
}
