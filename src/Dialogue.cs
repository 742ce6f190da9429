/*
 * Holds one conversation's shared state: a position made of character, proposition, theme and
 * bachelor indices, a lock that lets one speaker talk at a time, and a table of position
 * combinations already stated. RequestDialogue takes the lock, ProcessDialogueAct routes each act
 * to a move, request, statement, match or end-game handler, and ReleaseDialogue frees the lock.
 * Lock changes are broadcast through the blackboard to the player and the characters. The Move
 * methods keep the active fields and dialogueLocation in step, and the lookups read that position.
 */
using System.Collections.Generic;

public class Dialogue
{
    // CHARACTERS ARE 0, 1, 2
    // THEY ARE INT
    private Blackboard blackboard;

    // DIALOGUE ORDER IS: CHARACTER, PROPOSITION, THEME; BACHELOR



    // object of topics
    /* **How specified topic information is passed:**
       - Use an integer instead of objects in the list for characters, propositions, etc.
       - The integers are specified by their order that they will appear in the array
       */





    /*
     * *Actives is what the current dialogue in is:*
     * For example: [Fanny, man, good, Darcy] would represent Fanny saying that she prefers a good man in relation to Darcy
     */

    private List<Frame> activeFrames;

    private int activeSpeaker;
    private int activeBachelor;

    private int activeCharacter;
    private int activeProp;
    private int activeTheme;

    /// <summary>
    /// Holds the same four indices as the active fields, in dialogue order: 0 character, 1
    /// proposition, 2 theme, 3 bachelor. Each Move method writes both the field and its slot here.
    /// </summary>
    private int[] dialogueLocation;


    /* Each value represents if a topic is known already.
     * topics are each possible combination.
     * Character: 3, Prop: 4, Theme: 3, Bachelor: 3
     * So number of topics = 4 * 3 * 3 * 3
     */
    public bool[,,,] knownTopics;

    /// <summary>
    /// RequestDialogue refuses new speakers while this is true.
    /// </summary>
    bool isLocked;




    /*
     * Constructor methods fills knownTopics with all values of false.
     */
    public Dialogue(int numChars, int numProps, int numThemes, int numBachs, Blackboard _blackboard)
    {
        blackboard = _blackboard;
        isLocked = false;
        // -1 means no selection on an axis. The label methods print it as "All", and CanAssign and
        // Assign do nothing with it.
        activeBachelor = -1;
        activeSpeaker = -1;
        activeCharacter = -1;
        activeProp = -1;
        activeTheme = -1;

        // number of keys for each array
        knownTopics = new bool[numChars, numProps, numThemes, numBachs];

        for (int a = 0; a < knownTopics.GetLength(0); a++)
        {
            for (int b = 0; b < knownTopics.GetLength(1); b++)
            {
                for (int c = 0; c < knownTopics.GetLength(2); c++)
                {
                    for (int d = 0; d < knownTopics.GetLength(3); d++)
                    {
                        knownTopics[a, b, c, d] = false;
                    }
                }
            }
        }

        // Filled after the -1 assignments, so every slot starts unset.
        dialogueLocation = new int[4] { activeCharacter, activeProp, activeTheme, activeBachelor };
    }

    public List<Frame> ActiveFrames
    {
        get
        {
            return activeFrames;
        }
    }
    
    public int ActiveSpeaker
    {
        get
        {
            return activeSpeaker;
        }
    }

    public int ActiveBachelor
    {
        get
        {
            return activeBachelor;
        }
    }

    public int ActiveCharacter
    {
        get
        {
            return activeCharacter;
        }
    }

    public int ActiveProp
    {
        get
        {
            return activeProp;
        }
    }

    public int ActiveTheme
    {
        get
        {
            return activeTheme;
        }
    }

    /// <summary>
    /// Returns the live array, not a copy. A caller that writes to it changes what TopicKnown and
    /// the labels read, but not the active fields.
    /// </summary>
    public int[] DialogueLocation
    {
        get
        {
            return dialogueLocation;
        }
    }

    public bool IsLocked
    {
        get
        {
            return isLocked;
        }
    }


    /// <summary>
    /// Only a free conversation can be taken. The lock is set before the broadcast, so the player
    /// and characters see it locked with the new speaker. A request while locked returns false and
    /// changes nothing.
    /// </summary>
    public bool RequestDialogue(int id)
    {
        if (!isLocked)
        {
            isLocked = true;
            activeSpeaker = id;

            PingNewDialogueState(true, true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Clears the lock without resetting activeSpeaker, so listeners get false together with the
    /// last speaker. The flags pick which listeners are told.
    /// </summary>
    public void ReleaseDialogue(bool pingPlayer, bool pingCharacters)
    {
        isLocked = false;
        PingNewDialogueState(pingPlayer, pingCharacters);
    }

    /// <summary>
    /// For Statement, position 1 means true and any other value means false. Action values not
    /// listed here are ignored.
    /// </summary>
    public void ProcessDialogueAct(DialogueAct act)
    {
        switch (act.action)
        {
            case DialogueActions.Match:
                Assign();
                break;
            case DialogueActions.Statement:
                StatementMade(act.position == 1 ? true : false);
                break;
            case DialogueActions.Request:
                ProcessRequest(act.axis, act.position);
                break;
            case DialogueActions.Move:
                ProcessMove(act.axis, act.position);
                break;
                
            case DialogueActions.EndGame:
                blackboard.FadeIn(true);
                break;
        }
    }

    /// <summary>
    /// The player is pinged after the move, and for themes after the blackboard update, so it sees
    /// the new position.
    /// </summary>
    public void ProcessMove(DialogueAxis axis, int position)
    {
        switch (axis)
        {
            case DialogueAxis.Bachelor:
                MoveBachelor(position);
                break;
            case DialogueAxis.Character:
                MoveCharacter(position);
                break;
            case DialogueAxis.Proposition:
                MoveProposition(position);
                break;
            case DialogueAxis.Theme:
                MoveTheme(position);
                break;
        }

        PingDialogueMove(axis, position);
    }

    /// <summary>
    /// A negative position skips the move and only forwards the request. Otherwise the move comes
    /// first, so the asked character sees it. That character is chosen by activeCharacter, which
    /// must be a valid index into blackboard.characters.
    /// </summary>
    public void ProcessRequest(DialogueAxis axis, int position)
    {
        if (position > -1)
        {
            ProcessMove(axis, position);
        }

        blackboard.characters[activeCharacter].Request(axis, position);
    }

    public void SetAsKnown(int chr, int prop, int theme, int bach)
    {
        knownTopics[chr, prop, theme, bach] = true;
    }

    /// <summary>
    /// Marks the current position as known before reporting. All four active indices must be in
    /// range, since they index knownTopics directly.
    /// </summary>
    public void StatementMade(bool value)
    {
        knownTopics[activeCharacter, activeProp, activeTheme, activeBachelor] = true;
        blackboard.StatementMade(activeProp, activeSpeaker, value);
    }

    public void MoveCharacter(int newChar)
    {
        activeCharacter = newChar;
        dialogueLocation[0] = newChar;
    }

    public void MoveProposition(int newProp)
    {
        activeProp = newProp;
        dialogueLocation[1] = newProp;
    }

    public void MoveTheme(int newTheme)
    {
        activeTheme = newTheme;
        dialogueLocation[2] = newTheme;
        blackboard.UpdateTheme(newTheme);
    }

    public void MoveBachelor(int newBachelor)
    {
        activeBachelor = newBachelor;
        dialogueLocation[3] = newBachelor;
    }





    public bool IsDialogueFull()
    {
        return false;
    }


    //
    //>>>> THESE METHODS RETURN THE INDEX OF THE FIRST UNKNOWN TOPIC ON A GIVEN AXIS
    //

    public int GetUnknownCharacter()
    {
        // Returns the first character index, other than the active one, whose cell at the current
        // proposition, theme and bachelor is false. Example: with character 0 active and character
        // 1 known, the result is 2. The result is -1 when every other character is known.
        for (int chars = 0; chars < knownTopics.GetLength(0); chars++)
        {
            if (chars != activeCharacter && !knownTopics[chars, activeProp, activeTheme, activeBachelor])
            {
                return chars;
            }
        }

        return -1;
    }

    public int GetUnknownProposition()
    {
        // Runs the same scan on the proposition axis. The theme and bachelor versions below follow
        // the same pattern.
        for (int prop = 0; prop < knownTopics.GetLength(1); prop++)
        {
            if (prop != activeProp && !knownTopics[activeCharacter, prop, activeTheme, activeBachelor])
            {
                return prop;
            }
        }

        return -1;
    }

    public int GetUnknownTheme()
    {
        for (int theme = 0; theme < knownTopics.GetLength(2); theme++)
        {
            if (theme != activeTheme && !knownTopics[activeCharacter, activeProp, theme, activeBachelor])
            {
                return theme;
            }
        }

        return -1;
    }

    public int GetUnknownBachelor()
    {
        for (int bach = 0; bach < knownTopics.GetLength(3); bach++)
        {
            if (bach != activeBachelor && !knownTopics[activeCharacter, activeProp, activeTheme, bach])
            {
                return bach;
            }
        }

        return -1;
    }

    public int[] GetNewTopicVector()
    {
        // Each entry is searched with the other three axes held at the current position. The
        // entries are therefore separate single-axis options, not one combined unknown topic, and
        // any of them can be -1.
        int[] vector = new int[4] { GetUnknownCharacter(), GetUnknownProposition(), GetUnknownTheme(), GetUnknownBachelor() };
        return vector;
    }



    //
    // >>>> TALKING-STATE EXCHANGE METHODS
    //

    private void PingDialogueMove(DialogueAxis axis, int pos)
    {
        blackboard.player.ReceiveDialogueMove(axis, pos);
    }

    private void PingNewDialogueState(bool pingPlayer, bool pingCharacters)
    {
        if (pingPlayer) { blackboard.player.ReceiveDialogueStateChange(isLocked, activeSpeaker); }

        if (pingCharacters)
        {
            for (int chr = 0; chr < blackboard.characters.Length; chr++)
            {
                blackboard.characters[chr].ReceiveDialogueStateChange(isLocked, activeSpeaker);
            }
        }
    }

    


    //
    //>>>> BOOLEAN CHECKING METHODS
    //

    /*
     * Determines if the concurrent / current topic has been spoken about before or not
     */
    public bool TopicKnown()
    {
        return knownTopics[dialogueLocation[0], dialogueLocation[1], dialogueLocation[2], dialogueLocation[3]];
    }

    /*
     * Determines if a topic on a given axis has been spoken about before or not
     */
    public bool TopicKnown(DialogueAxis axis, int pos)
    {
        // Copies the position so one axis can be probed without moving the conversation. For
        // example, probing Theme 2 from [0, 1, 0, 1] reads cell [0, 1, 2, 1].
        int[] vector = new int[4] { dialogueLocation[0], dialogueLocation[1], dialogueLocation[2], dialogueLocation[3] };

        switch (axis)
        {
            case DialogueAxis.Character:
                vector[0] = pos;
                break;
            case DialogueAxis.Proposition:
                vector[1] = pos;
                break;
            case DialogueAxis.Theme:
                vector[2] = pos;
                break;
            case DialogueAxis.Bachelor:
                vector[3] = pos;
                break;
        }

        return knownTopics[vector[0], vector[1], vector[2], vector[3]];
    }


    /*
     * Determines if the active bachelor can be assigned to the active character
     */
    public bool CanAssign()
    {
        // The -1 tests come first, so the character lookup is skipped when either axis is unset.
        return activeCharacter > -1 && activeBachelor > -1 && !blackboard.characters[activeCharacter].HasBachelor(activeBachelor);
    }

    /*
     * Assign
     */
    public void Assign()
    {
        if (activeCharacter != -1 && activeBachelor != -1)
        {
            blackboard.AssignBachelor(activeCharacter, activeBachelor);
        }            
    }




    public string GetActiveChar()
    {
        // Other values index the engine's character list. The bachelor label instead reads its
        // names from the blackboard.
        if (dialogueLocation[0] == -1)
        {
            return "All";
        }

        return blackboard.engine.characters[dialogueLocation[0]].ID;
    }

    public string GetActiveProp()
    {
        if (dialogueLocation[1] == -1)
        {
            return "All";
        }


        return blackboard.engine.propositions[dialogueLocation[1]];
    }

    public string GetActiveTheme()
    {
        if (dialogueLocation[2] == -1)
        {
            return "All";
        }

        return blackboard.engine.themes[dialogueLocation[2]];
    }

    public string GetActiveBachelor()
    {
        if (dialogueLocation[3] == -1)
        {
            return "All";
        }

        return blackboard.bachelorNames[dialogueLocation[3]];
    }

    public override string ToString()
    {
        // Produces the position in dialogue order, for example [id, proposition, theme, All] when
        // no bachelor is selected.
        return "[" + GetActiveChar() + ", " + GetActiveProp() + ", " + GetActiveTheme() + ", " + GetActiveBachelor() + "]";
    }
}
