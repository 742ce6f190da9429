/*
 * Keeps one character's current emotion and its ambient mood toward its assigned bachelor. The
 * handlers for statements, for its own matches and for other characters' matches each overwrite
 * activeEmotion with a single outcome. UpdateAmbientEmotion recomputes the mood from the
 * character's conflict and cooperation counts. Statement approval is judged against the
 * character's own view in one theme, chosen at construction.
 */
using UnityEngine;

public class Emotion
{
    /// <summary>
    /// Index into the character's thematic worlds. GetPersonalApproval reads the proposition's
    /// value from that world.
    /// </summary>
    private int approvingDisapprovingTheme;

    private EmotionType activeEmotion;
    private AmbientEmotion activeAmbientEmotion;
    private float activeAmbient;

    private CharacterInterface character;

    public Emotion(int _theme, CharacterInterface _character)
    {
        approvingDisapprovingTheme = _theme;
        character = _character;

        activeEmotion = EmotionType.neutral;
    }

    public EmotionType ActiveEmotion
    {
        get
        {
            return activeEmotion;
        }
    }   

    public AmbientEmotion ActiveAmbientEmotion
    {
        get
        {
            return activeAmbientEmotion;
        }
    }
    
    public float ActiveAmbient
    {
        get
        {
            return activeAmbient;
        }
    }

    public void UpdateAmbientEmotion()
    {
        if (character.IsBachelorAssigned)
        {
            int conflicts = character.GetNumberOfHistoricalConflicts(character.ActiveBachelor);
            int coops = character.GetNumberOfHitoricalCooperations(character.ActiveBachelor);

            // From -1 (all conflicts) to 1 (all cooperations), and 0 with no history yet.
            activeAmbient = conflicts + coops == 0 ? 0f : (float)(coops - conflicts) / (conflicts + coops);

            // Ties fall to the satisfied side. Example with BachelorChangeAt 2: 3 conflicts and 1
            // cooperation give ambient -0.5 and veryDissatisfied, while 1 and 1 give ambient 0 and
            // satisfied.
            if (conflicts > coops)
            {
                if (conflicts > character.BachelorChangeAt)
                {
                    activeAmbientEmotion = AmbientEmotion.veryDissatisfied;
                }
                else
                {
                    activeAmbientEmotion = AmbientEmotion.dissatisfied;
                }
            }
            else
            {
                if (coops > character.BachelorChangeAt)
                {
                    activeAmbientEmotion = AmbientEmotion.verySatsified;
                }
                else
                {
                    activeAmbientEmotion = AmbientEmotion.satisfied;
                }
            }
        }
        else
        {
            activeAmbientEmotion = AmbientEmotion.neutral;
        }
    }

    public void OnOtherMatch(int conflicts, int coops, bool removed)
    {
        // Net result: when conflicts outnumber cooperations, removal gives happyFor and keeping
        // gives pity. Otherwise the reverse holds: removal gives pity and keeping gives happyFor.
        if (conflicts > coops)
        {
            if (conflicts > character.BachelorChangeAt)
            {
                if (removed)
                {
                    activeEmotion = EmotionType.happyFor;
                }
                else
                {
                    activeEmotion = EmotionType.pity;
                }
            }
            else if (removed)
            {
                activeEmotion = EmotionType.happyFor;
            }
            else
            {
                activeEmotion = EmotionType.pity;
            }
        }
        else if (coops > character.BachelorChangeAt)
        {
            if (removed)
            {
                activeEmotion = EmotionType.pity;
            }
            else
            {
                activeEmotion = EmotionType.happyFor;
            }
        }
        else if (removed)
        {
            activeEmotion = EmotionType.pity;
        }
        else
        {
            activeEmotion = EmotionType.happyFor;
        }
    }

    public void OnMatch(int _bachelor, int _character, bool _matched, float charSatisfaction)
    {
        // The test is strictly above 0.5, so a satisfaction of exactly 0.5 counts as unsatisfied.
        bool charSatisfied = charSatisfaction > 0.5f;

        // For the character's own match, the outcome depends on both whether it matched and the
        // satisfaction. For another character's match, only the satisfaction counts.
        if (_character == character.SelfID)
        {
            if (_matched)
            {
                if (charSatisfied)
                {
                    activeEmotion = EmotionType.satisfaction;
                }
                else
                {
                    activeEmotion = EmotionType.fearsConfirmed;
                }
            }
            else
            {
                if (charSatisfied)
                {
                    activeEmotion = EmotionType.disappointment;
                }
                else
                {
                    activeEmotion = EmotionType.relief;
                }
            }
        }
        else
        {
            if (charSatisfied)
            {
                activeEmotion = EmotionType.happyFor;
            }
            else
            {
                activeEmotion = EmotionType.pity;
            }
        }
    }

    public bool GetPersonalApproval(int prop)
    {
        return character.Character.ThematicWorlds[approvingDisapprovingTheme].GetAlpha(prop);
    }

    public void OnStatement(bool _statement, int _speaker, int _prop)
    {
        // Approval means the spoken truth value equals the character's own value for that
        // proposition. For example, stating false about a proposition this character holds false
        // counts as approval.
        bool approve = _statement == GetPersonalApproval(_prop);

        // The character's own statements give pride or shame, and others' statements give
        // admiration or reproach.
        if (_speaker == character.SelfID)
        {                       
            if (approve)
            {                
                
                activeEmotion = EmotionType.pride;
            }
            else
            {                 
                activeEmotion = EmotionType.shame;
            }
        }
        else
        {            
            if (approve)
            {
                activeEmotion = EmotionType.admiration;
            }
            else
            {
                activeEmotion = EmotionType.reproach;
            }
        }
    }
}
