/*
 * Declares shared enumerations. Beta is the three-valued entry of a Condition, where DontCare
 * matches either truth value, and Modality is the result of Character.GetModality; the others list
 * emotions, characters, dialogue options, generation modes and display settings.
 */
using UnityEngine;

public enum AmbientEmotion
{
    veryDissatisfied,
    dissatisfied,
    neutral,
    satisfied,
    verySatsified
}

public enum Bachelor
{
    William,
    Frederick,
    Charles,
    None
}

public enum BachelorStatus
{
    Conflicting,
    Harmonious,
    Neutral
}

public enum Beta
{
    True,
    False,
    DontCare
}

public enum Characters
{
    None,
    Player,
    Fanny,
    Jane,
    Elizabeth,
}

public enum DialogueActions
{
    None,
    Match,
    Statement,
    Request,
    Move,
    EndGame
}

public enum DialogueAxis
{
    Character,
    Proposition,
    Theme,
    Bachelor
}

public enum DialogueMove
{
    RemoveBachelor,
    ClaimBachelor,
    AssignBachelor,
    SwapBachelor,
    RequestBachelor
}

public enum EmotionType
{
    neutral,
    happyFor,
    resentment,
    gloating,
    pity,
    satisfaction,
    fearsConfirmed,
    relief,
    disappointment,
    pride,
    shame,
    admiration,
    reproach
};

public enum GenerationType
{
    Fixed,
    Balanced,
    Random
}

public enum Looking
{
    ahead,
    left,
    right,
}

public enum Modality
{
    /// <summary>
    /// necessarilyTrue and necessarilyFalse mean every compared theme world agrees; possible means
    /// they differ.
    /// </summary>
    necessarilyTrue,
    necessarilyFalse,
    possible
}

// Defines the emotion states of each expression parameter
public enum emState
{
    sustain,
    decay,
    release
};

public enum TextColour
{
    blue,
    orange,
    purple
};
