/*
 * Represents one character's beliefs as boolean worlds: a perceived copy of the actual world plus
 * one desired world per theme, compared through World.Similarity. Modality and satisfaction
 * methods score propositions or worlds against those theme worlds, averaging all of them when
 * activeTheme is -1 or using only the active one. Harmony, conflict, friendship and animosity
 * combine such scores between characters. An action turn perceives, rates actions, applies the
 * best one to actionTarget and records the outcome in perceptionTarget. Methods that read the
 * actual world or theme names need the engine set first.
 */
using UnityEngine;

public class Character
{
    /// <summary>
    /// The owning engine; null until passed to the constructor or SetEngine, and needed by
    /// GetTheme, Accuracy, IntrapersonalActualSatisfaction and ActualAnimosity.
    /// </summary>
    private Tineola engine;
    private string id;
    /// <summary>
    /// The character's belief about the actual world; Perceive overwrites its values in place from
    /// perceptionTarget.
    /// </summary>
    private World perceivedActual;
    /// <summary>
    /// One desired world per theme, indexed by theme number; interpersonal methods index another
    /// character's array with this character's theme numbers, so both are expected to hold the same
    /// count.
    /// </summary>
    private World[] thematicWorlds;
    private ActionData[] actions;
    /// <summary>
    /// Proposition count taken from perceivedActual; it sizes the arrays returned by GetModalityAll
    /// and GetNumericalModalityAll.
    /// </summary>
    private int length;
    private float lengthF;
    /// <summary>
    /// Index into thematicWorlds, or -1 meaning every theme is averaged; it starts at -1 and is
    /// changed only by SwitchTheme.
    /// </summary>
    private int activeTheme;
    /// <summary>
    /// World read by Perceive and UpdateAvailableActions and written by OnActionSuccess and
    /// OnActionFailed.
    /// </summary>
    private World perceptionTarget;
    /// <summary>
    /// World that TakeAction tests and changes; null when built without an engine until SetEngine
    /// or SetPerceivedActual assigns one.
    /// </summary>
    private World actionTarget;
    // Constructor
    public Character(string _id, World _perceivedActual, World[] _thematicWorlds, Action[] _actions, Tineola _engine = null)
    {
        id = _id;
        perceivedActual = _perceivedActual;
        thematicWorlds = _thematicWorlds;
        engine = _engine;
        length = _perceivedActual.Length;
        lengthF = (float)_perceivedActual.Length;
        activeTheme = -1;
        // Starts as the same object as perceivedActual, so Perceive copies that world onto itself
        // and changes nothing until the target is switched.
        perceptionTarget = _perceivedActual;
        if (_engine != null)
        {
            actionTarget = _engine.worldActual;
        }
        // The action list must exist before UpdateActionData fills it; that update reads only
        // perceptionTarget and perceivedActual, so it works without an engine.
        MakeActionList(_actions);
        UpdateActionData();
    }

    // Accessors
    public string ID { get { return id; } }
    public World PerceivedActual { get { return perceivedActual; } }
    public World[] ThematicWorlds { get { return thematicWorlds; } }
    public ActionData[] Actions { get { return actions; } }
    public int ActiveTheme { get { return activeTheme; } }
    public World PerceptionTarget { get { return perceptionTarget; } }
    public World ActionTarget { get { return actionTarget; } }

    /// <summary>
    /// Points actionTarget at the engine's actual world, replacing any earlier target such as one
    /// set by SetPerceivedActual.
    /// </summary>
    public void SetEngine(Tineola _engine)
    {
        engine = _engine;
        actionTarget = _engine.worldActual;
    }

    // Get alpha value for a given proposition from the perceived actual world
    public bool GetPerceivedAlpha(int prop)
    {
        return perceivedActual.GetAlpha(prop);
    }

    // Get alpha value for a given proposition and theme
    public bool GetAlpha(int theme, int prop)
    {
        // theme must be a valid index; -1 is not accepted here.
        return thematicWorlds[theme].GetAlpha(prop);
    }

    // Get a string description the active theme
    public string GetTheme()
    {
        if (activeTheme < 0)
        {
            return "All";
        }
        else
        {
            // Needs the engine; the theme number indexes engine.themes.
            return engine.themes[activeTheme];
        }
    }

    // Setter sets the perceived actual world for the character
    public void SetPerceivedActual(World _perceivedActual, bool isPerceptionTarget, bool isActionTarget)
    {
        perceivedActual = _perceivedActual;
        if(isPerceptionTarget)
        {
            // The target becomes the same object, so later Perceive calls copy the world onto
            // itself and OnActionSuccess or OnActionFailed edit the belief directly.
            perceptionTarget = perceivedActual;
        }
        if(isActionTarget)
        {
            actionTarget = perceivedActual;
        }
    }

    // Modalities
    // Get the modality of a proposition over all thematic worlds
    public Modality GetModality(int prop)
    {
        // Compares every theme world's value with the first one's: any disagreement means
        // possible, otherwise the shared value decides; values true, true, false give possible.
        // Needs at least one theme world.
        bool first = thematicWorlds[0].GetAlpha(prop);
        for (int i = 0; i < thematicWorlds.Length; i++)
        {
            if (first != thematicWorlds[i].GetAlpha(prop))
            {
                return Modality.possible;
            }
        }
        return first ? Modality.necessarilyTrue : Modality.necessarilyFalse;
    }

    // Get the modality of a proposition over a subset of thematic worlds
    public Modality GetModality(int prop, int[] themes)
    {
        // Same test limited to the listed theme indices; themes must be non-empty and each index
        // valid.
        bool first = thematicWorlds[themes[0]].GetAlpha(prop);
        for (int i = 0; i < themes.Length; i++)
        {
            if (first != thematicWorlds[themes[i]].GetAlpha(prop))
            {
                return Modality.possible;
            }
        }
        return first ? Modality.necessarilyTrue : Modality.necessarilyFalse;
    }

    // Get the modality of each proposition across all possible worlds
    public Modality[] GetModalityAll()
    {
        // One entry per proposition index, sized by the proposition count.
        Modality[] modalityResults = new Modality[length];
        for (int i = 0; i < modalityResults.Length; i++)
        {
            modalityResults[i] = GetModality(i);
        }
        return modalityResults;
    }

    public Modality[] GetModalityAll(int[] themes)
    {
        Modality[] modalityResults = new Modality[length];
        for (int i = 0; i < modalityResults.Length; i++)
        {
            modalityResults[i] = GetModality(i, themes);
        }
        return modalityResults;
    }

    // Get the numerical modality for a given value of a proposition for all themes
    public float GetNumericalModality(bool value, int prop)
    {
        float score = 0.0f; // Num samples with value
        for (int i = 0; i < thematicWorlds.Length; i++)
        {
            if (thematicWorlds[i].GetAlpha(prop) == value)
            {
                score++;
            }
        }
        // Fraction of theme worlds holding value: with three themes of which two match, 2 / 3 ≈
        // 0.667; with no themes the float division gives NaN.
        return score / thematicWorlds.Length;
    }

    // Get the numerical modality for a given value of each proposition for all themes
    public float[] GetNumericalModalityAll(bool value)
    {
        float[] numMods = new float[length];
        for(int i = 0; i < length; i++)
        {
            numMods[i] = GetNumericalModality(value, i);
        }
        return numMods;
    }


    // Counterfactuals
    // Basic counterfactual accuracy
    public float Accuracy()
    {
        // Share of propositions on which the belief agrees with the engine's actual world, from 0
        // to 1; needs the engine.
        return perceivedActual.Similarity(engine.worldActual);
    }

    public float Inaccuracy()
    {
        return 1 - Accuracy();
    }

    // Intrapersonal satisfaction w/r the perceived actual world
    public float IntrapersonalWorldSatisfaction(World actual, bool[] world)
    {
        // Divides the matching count by actual's length, so world must be at least as long as
        // actual.
        return actual.Similarity(world);
    }

    // Actual world comparison
    public float IntrapersonalWorldSatisfaction(World actual, World world)
    {
        return actual.Similarity(world);
    }

    // Compute the normalized satisfaction over all worlds in the character
    public float IntrapersonalAllSatisfaction(World actual)
    {
        float satisfaction = 0.0f;
        for (int i = 0; i < thematicWorlds.Length; i++)
        {
            satisfaction += IntrapersonalWorldSatisfaction(actual, thematicWorlds[i]);
        }
        // Mean similarity over theme worlds: similarities 1.0 and 0.5 give 0.75; with no themes
        // the result is NaN.
        return satisfaction / (float)thematicWorlds.Length;
    }

    /// <summary>
    /// Scores the belief against the active theme world, or against the mean over all themes when
    /// activeTheme is -1.
    /// </summary>
    public float IntrapersonalSatisfaction()
    {
        if (activeTheme == -1)
        {
            return IntrapersonalAllSatisfaction(perceivedActual);
        }
        else
        {
            return IntrapersonalWorldSatisfaction(perceivedActual, thematicWorlds[activeTheme]);
        }
    }

    /// <summary>
    /// Same as the parameterless overload but with an explicit theme, where -1 selects the average.
    /// </summary>
    public float IntrapersonalSatisfaction(int theme)
    {
        if (theme == -1)
        {
            return IntrapersonalAllSatisfaction(perceivedActual);
        }
        else
        {
            return IntrapersonalWorldSatisfaction(perceivedActual, thematicWorlds[theme]);
        }
    }

    /// <summary>
    /// Uses the engine's actual world instead of the belief, so it needs the engine.
    /// </summary>
    public float IntrapersonalActualSatisfaction()
    {
        if (activeTheme == -1)
        {
            return IntrapersonalAllSatisfaction(engine.worldActual);
        }
        else
        {
            return IntrapersonalWorldSatisfaction(engine.worldActual, thematicWorlds[activeTheme]);
        }
    }

    public float IntrapersonalSimulatedSatisfaction(bool[] simWorld)
    {
        // Wraps the array without copying it, so the simulated values are scored exactly as given.
        World temp = new World(simWorld);
        return IntrapersonalSimulatedSatisfaction(temp);
    }

    public float IntrapersonalSimulatedSatisfaction(World simWorld)
    {
        if (activeTheme == -1)
        {
            return IntrapersonalAllSatisfaction(simWorld);
        }
        else
        {
            return IntrapersonalWorldSatisfaction(simWorld, thematicWorlds[activeTheme]);
        }
    }

    // Interpersonal satisfaction or similarity between a character and another
    public float InterpersonalWorldSatisfaction(Character other, World actual, bool[] world)
    {
        return actual.Similarity(world);
    }

    public float InterpersonalWorldSatisfaction(Character other, World actual, World world)
    {
        return actual.Similarity(world);
    }

    /// <summary>
    /// Compares actual with each of the other character's theme worlds and averages, so this
    /// measures how well the given world suits the other character, not this one.
    /// </summary>
    public float InterpersonalAllSatisfaction(Character other, World actual)
    {
        float satisfaction = 0.0f;
        for (int i = 0; i < other.thematicWorlds.Length; i++)
        {
            satisfaction += InterpersonalWorldSatisfaction(other, actual, other.thematicWorlds[i]);
        }
        return satisfaction / other.thematicWorlds.Length;
    }

    public float InterpersonalSatisfaction(Character other)
    {
        if (activeTheme == -1)
        {
            return InterpersonalAllSatisfaction(other, perceivedActual);
        }
        else
        {
            // This character's active theme picks the other character's theme world.
            return InterpersonalWorldSatisfaction(other, perceivedActual, other.thematicWorlds[activeTheme]);
        }
    }

    public float InterpersonalSimulatedSatisfaction(Character other, bool[] simWorld)
    {
        World temp = new World(simWorld);
        return InterpersonalSimulatedSatisfaction(other, temp);
    }

    public float InterpersonalSimulatedSatisfaction(Character other, World simWorld)
    {
        if (activeTheme == -1)
        {
            return InterpersonalAllSatisfaction(other, simWorld);
        }
        else
        {
            return InterpersonalWorldSatisfaction(other, simWorld, other.thematicWorlds[activeTheme]);
        }
    }

    // Return the similarity of the character to another
    public float InterpersonalSimilarity(Character other)
    {
        float diff = 0.0f;
        for (int i = 0; i < thematicWorlds.Length; i++)
        {
            // Pairs theme i of this character with theme i of the other, so the other needs at
            // least as many themes.
            diff += thematicWorlds[i].Similarity(other.thematicWorlds[i]);
        }
        return diff / thematicWorlds.Length;
    }

    public float InterpersonalDifference(Character other)
    {
        return 1 - InterpersonalSimilarity(other);
    }

    // Harmony and Conflict
    public float IntrapersonalHarmony()
    {
        float sum = 0.0f; // thematicWorldsSum
        float count = 0.0f; // thematicWorldsLength
        for (int i = 0; i < thematicWorlds.Length; i++)
        {
            for (int j = 0; j < thematicWorlds.Length; j++)
            {
                // Skipping i == j leaves n·(n−1) ordered pairs, each unordered pair counted twice;
                // with one theme count stays 0 and 0f/0f gives NaN.
                if (i == j) continue;
                count++;
                sum += IntrapersonalThematicHarmony(i, j);
            }
        }
        return sum / count;
    }

    public float IntrapersonalThematicHarmony(int theme1, int theme2)
    {
        return thematicWorlds[theme1].Similarity(thematicWorlds[theme2]);
    }

    // Get the interpersonal harmony
    public float InterpersonalHarmony(Character other)
    {
        float sum = 0.0f; // thematicWorldsSum
        float count = 0.0f; // thematicWorldsLength
        for (int i = 0; i < thematicWorlds.Length; i++)
        {
            for (int j = 0; j < thematicWorlds.Length; j++)
            {
                // Every ordered pair including same-index pairs is counted, n·n in all; the other
                // character needs at least as many themes.
                count++;
                sum += InterpersonalThematicHarmony(other, i, j);
            }
        }
        return sum / count;
    }

    public float InterpersonalPerceivedHarmony(Character other)
    {
        if (activeTheme == -1)
        {
            return InterpersonalHarmony(other);
        }
        else
        {
            // With a theme active, only the two characters' worlds for that theme are compared.
            return InterpersonalThematicHarmony(other, activeTheme);
        }
    }

    public float InterpersonalThematicHarmony(Character other, int theme)
    {
        return InterpersonalThematicHarmony(other, theme, theme);
    }

    public float InterpersonalThematicHarmony(Character other, int theme1, int theme2)
    {
        return thematicWorlds[theme1].Similarity(other.thematicWorlds[theme2]);
    }

    // Get whether the character is in conflict
    public float IntrapersonalConflict()
    {
        return 1 - IntrapersonalHarmony();
    }

    public float IntrapersonalThematicConflict(int theme1, int theme2)
    {
        return 1 - IntrapersonalThematicHarmony(theme1, theme2);
    }

    public float InterpersonalConflict(Character other)
    {
        return 1 - InterpersonalHarmony(other);
    }

    public float InterpersonalPerceivedConflict(Character other)
    {
        return 1 - InterpersonalPerceivedHarmony(other);
    }

    public float InterpersonalThematicConflict(Character other, int theme)
    {
        return 1 - InterpersonalThematicHarmony(other, theme);
    }

    public float InterpersonalThematicConflict(Character other, int theme1, int theme2)
    {
        return 1 - InterpersonalThematicHarmony(other, theme1, theme2);
    }

    // Get the friendship towards another character
    public float ActualFriendship(Character other)
    {
        // Friendship is 1 minus the matching animosity; animosity 0.6 gives friendship 0.4.
        return 1 - ActualAnimosity(other);
    }

    public float PerceivedFriendship(Character other)
    {
        return 1 - PerceivedAnimosity(other);
    }

    public float Friendship(Character other)
    {
        return 1 - Animosity(other);
    }

    // Get the friendship towards another character for a given theme
    public float ThematicFriendship(Character other, int theme)
    {
        return 1 - ThematicAnimosity(other, theme);
    }

    // Get the friendship towards another character for a given pair of themes
    public float ThematicFriendship(Character other, int theme1, int theme2)
    {
        return 1 - ThematicAnimosity(other, theme1, theme2);
    }

    // Get the animosity against another character
    public float ActualAnimosity(Character other)
    {
        // All-pairs conflict weighted by how satisfied the other is with the real world under the
        // other's own active theme; conflict 0.75 and satisfaction 0.8 give 0.6. Needs the engine.
        return InterpersonalConflict(other) * other.IntrapersonalActualSatisfaction();
    }

    public float PerceivedAnimosity(Character other)
    {
        // Both factors follow this character's active theme and its perceived world.
        return InterpersonalPerceivedConflict(other) * InterpersonalSatisfaction(other);
    }

    public float Animosity(Character other)
    {
        // Ignores the active theme: all-pairs conflict times the other's average satisfaction with
        // this character's belief.
        return InterpersonalConflict(other) * InterpersonalAllSatisfaction(other, perceivedActual);
    }

    // Get the animosity against another character for a given theme
    public float ThematicAnimosity(Character other, int theme)
    {
        // theme indexes both characters' theme arrays.
        return InterpersonalThematicConflict(other, theme) * InterpersonalWorldSatisfaction(other, perceivedActual, other.thematicWorlds[theme]);
    }

    // Get the animosity against another character for a given theme
    public float ThematicAnimosity(Character other, int theme1, int theme2)
    {
        // Conflict compares her theme1 world with the other character's theme2 world, and
        // satisfaction uses the other character's theme2.
        return InterpersonalThematicConflict(other, theme1, theme2) * InterpersonalWorldSatisfaction(other, perceivedActual, other.thematicWorlds[theme2]);
    }

    //
    // Actions
    //
    public void SwitchPerceptionTarget(World target)
    {
        // Only the reference changes; no values are copied until Perceive runs.
        perceptionTarget = target;
    }

    public void SwitchActionTarget(World target)
    {
        actionTarget = target;
    }

    public void SwitchTheme(int theme)
    {
        activeTheme = theme;
    }

    public void Perceive()
    {
        // Copies values element by element into perceivedActual's own array rather than sharing
        // the target's, so later edits to the target need another Perceive to show up.
        perceivedActual.SetAlpha(perceptionTarget.Alpha);
    }

    public void MakeActionList(Action[] _actions)
    {
        actions = new ActionData[_actions.Length];
        for (int i = 0; i < _actions.Length; i++)
        {
            // Each Action is wrapped with false and 0 until UpdateActionData overwrites
            // availability and satisfaction.
            actions[i] = new ActionData(_actions[i], false, 0.0f);
        }
    }

    // Get the actions available to the character and how satisfactory they would be
    public void UpdateActionData()
    {
        UpdateAvailableActions();
        // Satisfaction is computed for every action, whether available or not.
        UpdateAvailableActionSatisfaction();
    }

    // Choose an action to take
    public void Act()
    {
        // Only refreshes availability and satisfaction; no action is chosen or applied here.
        UpdateActionData();
    }

    public string NoisyAct()
    {
        // Perceiving first makes the prediction use the target's current values.
        Perceive();
        UpdateActionData();
        // If no action is available this is index 0 even though that action is unavailable;
        // TakeAction still tests it against actionTarget.
        int actionIndex = GetTopActionIndex();
        Action top = actions[actionIndex].action;
        string actionText = "Actor " + id + " is taking action " + actionIndex;
        // Success and failure are both fed back into perceptionTarget so the next choice reflects
        // the outcome.
        if (TakeAction(top))
        {
            actionText += ", Action Successful!";
            OnActionSuccess(top);
        }
        else
        {
            actionText += ", Action Failed!";
            OnActionFailed(top);
        }
        // The second Perceive copies the updated perceptionTarget into perceivedActual before the
        // action data is rebuilt.
        Perceive();
        UpdateActionData();
        return actionText;
    }

    public bool TakeAction(Action action)
    {
        // Preconditions are checked on actionTarget, which may differ from the world the
        // availability check used.
        if (!actionTarget.CheckPreconditions(action.Preconditions))
        {
            return false;
        }
        else
        {
            // DontCare positions stay unchanged; the others are set to the condition's value.
            actionTarget.ApplyPostconditions(action.Postconditions);
            return true;
        }
    }

    // Return the first available action index in the action list that is available
    public int GetFirstAvailableAction()
    {
        for (int i = 0; i < actions.Length; i++)
        {
            if (actions[i].available)
            {
                return i;
            }
        }
        // Falls back to 0 when nothing is available, and also for an empty list.
        return 0;
    }

    // Get the index in the action list of the action with the highest predicted satisfaction
    public int GetTopActionIndex()
    {
        int bestActIndex = GetFirstAvailableAction();
        for (int i = 0; i < actions.Length; i++)
        {
            // Strict comparison keeps the earliest action on ties and unavailable actions never
            // win: satisfactions 0.5, 0.8, 0.8, all available, select index 1.
            if (actions[i].available && actions[i].satisfaction > actions[bestActIndex].satisfaction)
            {
                bestActIndex = i;
            }
        }
        return bestActIndex;
    }

    public Action GetTopAction()
    {
        // Starts at index 0 and does not check availability, so it can return an action whose
        // preconditions fail.
        int bestActIndex = 0;
        for (int i = 0; i < actions.Length; i++)
        {
            if (actions[i].satisfaction > actions[bestActIndex].satisfaction)
            {
                bestActIndex = i;
            }
        }
        return actions[bestActIndex].action;
    }

    // Update the action satisfaction values to predict how satisfactory each action will be after performed
    public void UpdateAvailableActionSatisfaction()
    {
        for (int i = 0; i < actions.Length; i++)
        {
            // Each action's postconditions are applied to a copy of perceivedActual and scored
            // under the active theme; perceivedActual itself is not changed.
            actions[i].satisfaction = IntrapersonalSimulatedSatisfaction(perceivedActual.Simulate(actions[i].action.Postconditions));
        }
    }

    public void UpdateAvailableActions()
    {
        for (int i = 0; i < actions.Length; i++)
        {
            // Availability is judged on perceptionTarget, not on actionTarget where the action
            // would be applied.
            actions[i].available = perceptionTarget.CheckPreconditions(actions[i].action.Preconditions);
        }
    }

    public void OnActionFailed(Action action)
    {
        for (int i = 0; i < perceptionTarget.Length; i++)
        {
            // A failed action is taken as evidence that each required value was wrong, so every
            // True precondition is set false in perceptionTarget and every False one true, while
            // DontCare is left alone; the condition must be at least as long as the target.
            switch (action.Preconditions.Values[i])
            {
                case Beta.False:
                    perceptionTarget.SetAlpha(i, true);
                    break;
                case Beta.True:
                    perceptionTarget.SetAlpha(i, false);
                    break;
            }
        }
    }

    public void OnActionSuccess(Action action)
    {
        for (int i = 0; i < perceptionTarget.Length; i++)
        {
            // Records the postconditions, matching what ApplyPostconditions wrote to actionTarget.
            switch (action.Postconditions.Values[i])
            {
                case Beta.False:
                    perceptionTarget.SetAlpha(i, false);
                    break;
                case Beta.True:
                    perceptionTarget.SetAlpha(i, true);
                    break;
            }
        }
    }

    /// <summary>
    /// Perceive then Act; unlike NoisyAct, this neither chooses nor applies an action.
    /// </summary>
    public void TakeTurn()
    {
        Perceive();
        Act();
    }

    public string DumpCurrentState()
    {
        string str = "Character: " + ID + "\n";
        str += "Perceived Actual World: " + perceivedActual.ToString() + "\n";
        for(int i = 0; i < thematicWorlds.Length; i++)
        {
            str += "Theme " + i + ": " + thematicWorlds[i].ToString() + "\n";
        }
        return str;
    }

    public string DumpAdvanced(World actual, Character[] characters)
    {
        string str = DumpCurrentState();
        // No newline follows the similarity value.
        str += "Perceived Actual Similarity to Actual: " + perceivedActual.Similarity(actual);
        return str;
    }
}
