/*
 * Drives one on-screen character in a matchmaking conversation. A per-frame timer in Update asks
 * the shared blackboard for the floor, and once it is granted the character answers a pending
 * request, claims or drops a bachelor, or picks a new dialogue move. Dialogue positions are
 * four-index arrays (character, proposition, theme, bachelor) read from the blackboard's active
 * dialogue, and moves are chosen by whether conflicts exist at neighbouring positions. Text comes
 * from a grammar: a symbol name is assembled from lookup tables, expanded, and then its
 * placeholders are filled from a location. Match events feed an emotion model and a rolling
 * per-bachelor conflict history, and that history decides claiming and leaving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterInterface : MonoBehaviour
{
    /// <summary>
    /// Seconds to wait before retrying after the blackboard refuses the floor; also the starting
    /// delay set in Initialize.
    /// </summary>
    private const float TIME_TO_TALK = 6f;
    /// <summary>
    /// Multiplier on frame time in UpdateTalkTimer; at 1 the countdown runs in real seconds.
    /// </summary>
    private const float TALK_SPEED = 1f;

    /// <summary>
    /// Delay that Request sets so a question is answered soon: 2 seconds instead of the usual 6.
    /// </summary>
    private const float TIME_TO_RESPOND = 2f;
    /// <summary>
    /// Wait assigned after this character has taken the floor and acted.
    /// </summary>
    private const float TIME_AFTER_TALK = 14f;
    /// <summary>
    /// Added rather than assigned, so each unlock after someone else spoke lengthens the current
    /// wait.
    /// </summary>
    private const float TIME_AFTER_LISTEN = 3f;

    /// <summary>
    /// AddConflictHistory trims only when a list already holds more than this, so up to 6 entries
    /// are kept per bachelor.
    /// </summary>
    private const int BACHELOR_HISTORY_TO_STORE = 5;
    /// <summary>
    /// Number of conflicts, or of cooperations, in a bachelor's history at which leaving or
    /// claiming is triggered.
    /// </summary>
    private const int BACHELOR_CHANGE_AT = 3;

    private Blackboard blackboard;

    // is there a bachelor
    private bool isBachelorAssigned;

    private Character character;
    [SerializeField]
    private CharacterUI characterUI;
    [SerializeField]
    private EmotionInterface characterImage;
    /// <summary>
    /// Index into blackboard.bachelors; -1 whenever isBachelorAssigned is false.
    /// </summary>
    private int activeBachelor;
    /// <summary>
    /// This character's index, compared with loc[0] and with the speaker and target indices.
    /// </summary>
    private int selfId;
    private int activeTheme;

    private Emotion emotion;

    public int BachelorChangeAt
    {
        get
        {
            return BACHELOR_CHANGE_AT;
        }
    }

    public bool IsBachelorAssigned
    {
        get
        {
            return isBachelorAssigned;
        }
    }
    public Character Character
    {
        get
        {
            return character;
        }
    }

    public string CharacterName
    {
        get
        {
            return character.ID;
        }
    }

    public int ActiveBachelor
    {
        get
        {
            return activeBachelor;
        }
    }

    public int SelfID
    {
        get
        {
            return selfId;
        }
    }

    // string arrays
    private string[] bachelors = new string[] {"William", "Frederick", "Charles" };
    private string[] theme = new string[] {"Myself", "My parents", "Society" };
    private string[] theme2 = new string[] {"I", "my parents", "society" };
    private string[] themeAbs = new string[] {"I", "My parents", "I think society" };
    private string[] themeAbs2 = new string[] {"I", "They", "I think it" };
    private string[] prop = new string[] {"His wealth", "His faith", "His ambition" };
    private string[] propPosPos = new string[] {"successful", "righteous", "driven" };
    private string[] propPosNeg = new string[] {"greedy", "overzealous", "ill-tempered" };
    private string[] propNegPos = new string[] {"wanting", "amoral", "lazy" };
    private string[] propNegNeg = new string[] {"content", "rational", "relaxed" };

    private string[] willBeVerb = new string[] { "am", "will be", "will be" };

    private string[] propForQuestions = new string[] { "wealth", "religious convictions", "ambition" };
    private string[] themeForQuestions = new string[] { "do you think personally", "would your parents think", "would society think" };

    // symbols
    private string[] symProps = new string[] { "Wealth", "Faith", "Ambition" };
    private string[] symThemes = new string[] { "Personal", "Family", "Society" };

    private string[] symBach = new string[] { "William", "Frederick", "Charles" };
    private string[] symChar = new string[] { "Fanny", "Jane", "Elizabeth" };

    /// <summary>
    /// Two-way fragments picked by a bool or a comparison: index 0 for the first case, 1 for the
    /// second.
    /// </summary>
    private string[] symBachChange = new string[] { "Claimed", "Removed" };
    private string[] symConflict = new string[] { "Harmony", "Conflict" };
    private string[] symSatisfaction = new string[] { "Pleased", "Displeased" };
    private string[] symStrength = new string[] { "Major", "Minor" };
    private string[] symPosNeg = new string[] { "Pos", "Neg" };

    // This is very not MVC but it works
    public string[] personalFeelings = new string[] {
      "completely without redeeming qualities",
      "rather rude and unbecoming",
      "polite and kind",
      "handsome and well-mannered"
    };

    public string[] parentalFeelings = new string[] {
      "a man entirely unsuited for their daughter",
      "underserving of their daughter's hand",
      "a rather fine choice for their daughter",
      "a perfect suitor for their daughter"
    };

    public string[] societalFeelings = new string[] {
      "was one of harsh judgement",
      "was one of slight displeasure",
      "was one of noticeable excitement",
      "was met with earnest praise and joy"
    };

    public string[] overallFeelings = new string[] {
      "they parted amicably but with no apparent interest",
      "they parted with a clear and evident interest"
    };

    /// <summary>
    /// Rolling record per bachelor index, true for a conflict and false for a cooperation; the
    /// counts drive GetBachelorStatus and ProcessBachelorWants.
    /// </summary>
    public Dictionary<int, List<bool>> bachelorHistory;

    /// <summary>
    /// Countdown in seconds to the next CheckTalk; every attempt resets it to one of the TIME_
    /// constants.
    /// </summary>
    private float currentTime;

    private bool hasActiveRequest;
    /// <summary>
    /// Axis and position of a pending question; only read while hasActiveRequest is true.
    /// </summary>
    private Tuple<DialogueAxis, int> activeRequest;

    [SerializeField]
    private TextAsset characterGrammar;

    private CFG grammar;

    /// <summary>
    /// Returns 0.5 as the neutral midpoint when no bachelor is assigned, so Talk and
    /// GetAnimosityTowardsCharacter still have a value before any match.
    /// </summary>
    public float Satisfaction
    {
        get
        {
            if (isBachelorAssigned)
            {
                return character.IntrapersonalSatisfaction();
            }
            else
            {
                return 0.5f;
            }
        }
    }

    public bool HasActiveRequest
    {
        get
        {
            return hasActiveRequest;
        }

    }

    public CFG Grammar
    {
        get
        {
            return grammar;
        }
    }

    /// <summary>
    /// Set as the last step of Initialize; Update does nothing until it is true, so the blackboard
    /// and grammar exist before the timer runs.
    /// </summary>
    public bool loaded;

    /// <summary>
    /// Must run before Update can act. It resets the UI, the animation, and the bachelor and
    /// request state, creates an empty history list for each bachelor index from 0 to
    /// numberOfBachelors - 1, and builds the grammar from the serialized text asset under the
    /// character's ID.
    /// </summary>
    public void Initialize(Character _character, Blackboard _blackboard, int _selfId)
    {
        hasActiveRequest = false;
        activeRequest = new Tuple<DialogueAxis, int>(DialogueAxis.Bachelor, 0);

        currentTime = TIME_TO_TALK;
        selfId = _selfId;
        character = _character;

        blackboard = _blackboard;

        characterUI.AssignBlackboard(blackboard);
        characterUI.Reset();

        characterImage.ResetAnimation();
        characterImage.ToggleAnimation(true);

        activeBachelor = -1;
        activeTheme = 0;
        isBachelorAssigned = false;

        emotion = new Emotion(0, this);
        bachelorHistory = new Dictionary<int, List<bool>>();
        for (int i = 0; i < blackboard.numberOfBachelors; i++)
        {
            bachelorHistory[i] = new List<bool>();
        }

        grammar = new CFG(CharacterName, characterGrammar.text);
        loaded = true;
    }

    public void FadeOut()
    {
        characterUI.FadeOut();

    }

    public void FadeIn()
    {
        characterUI.FadeIn();
    }

    public bool HasBachelor(int bachelor)
    {
        return isBachelorAssigned && activeBachelor == bachelor;
    }

    /// <summary>
    /// Records the bachelor locally only; ClaimBachelor is the path that also announces it on the
    /// blackboard.
    /// </summary>
    public void AddBachelor(int bachelor)
    {
        activeBachelor = bachelor;
        isBachelorAssigned = true;
        character.SetPerceivedActual(blackboard.bachelors[bachelor], true, true);
    }

    /// <summary>
    /// Clears local state only; RemoveOwnBachelor speaks and broadcasts before calling this.
    /// </summary>
    public void RemoveBachelor()
    {
        activeBachelor = -1;
        isBachelorAssigned = false;
    }

    /// <summary>
    /// Picks an adjective from one of four tables using two booleans: the bachelor's value for the
    /// proposition, and this character's view of that proposition under the theme. For proposition
    /// 0, bachelor true and view true gives "successful", while bachelor true and view false gives
    /// "greedy".
    /// </summary>
    public string GetSentiment(int bachelor, int prop, int theme)
    {
        bool bVal = blackboard.bachelors[bachelor].Alpha[prop];
        bool tVal = character.ThematicWorlds[theme].Alpha[prop];
        if (bVal)
        {
            return tVal ? this.propPosPos[prop] : this.propPosNeg[prop];
        } else
        {
            return tVal ? this.propNegPos[prop] : this.propNegNeg[prop];
        }
    }

    /// <summary>
    /// Answers a pending question with a connector line for the asked axis and position, followed
    /// by a statement about the current location. The reply is sent as a Statement act whose
    /// position is 1 if this character holds the proposition true under that theme, else 0.
    /// Clearing the request returns CheckTalk to normal talking.
    /// </summary>
    public void ProcessRequest(DialogueAxis axis, int val)
    {
        string connector = GenerateGrammarSymbolForStatementConnector(axis, val);

        string statement = GenerateGrammarSymbolForStatement();

        string statementString = GenerateLine(connector) + ' ' + GenerateLine(statement);

        int[] loc = blackboard.activeDialogue.DialogueLocation;
        int p = loc[1];
        int t = loc[2];
        bool value = character.ThematicWorlds[t].Alpha[p];
        characterUI.Say(statementString, true, new DialogueAct(DialogueActions.Statement, DialogueAxis.Bachelor, value ? 1 : 0));
        hasActiveRequest = false;
    }

    /// <summary>
    /// Uses the bands above 0.75, above 0.5, above 0.25, and the rest; 0.6 gives "slightly
    /// pleased", and exactly 0.5 gives "slightly displeased".
    /// </summary>
    public string SatisfactionToString()
    {
        float val = character.IntrapersonalSatisfaction();
        if (val > 0.75)
        {
            return "significantly pleased";
        }
        else if (val > 0.5)
        {
            return "slightly pleased";
        }
        else if (val > 0.25)
        {
            return "slightly displeased";
        }
        else
        {
            return "significantly displeased";
        }
    }

    /// <summary>
    /// Applies the same bands to 1 minus satisfaction, so a satisfaction of 0.2 becomes 0.8 and
    /// returns "significantly pleased".
    /// </summary>
    public string DisatisfactionToString()
    {
        float val = 1.0f - character.IntrapersonalSatisfaction();
        if (val > 0.75)
        {
            return "significantly pleased";
        }
        else if (val > 0.5)
        {
            return "slightly pleased";
        }
        else if (val > 0.25)
        {
            return "slightly displeased";
        }
        else
        {
            return "significantly displeased";
        }
    }

    /// <summary>
    /// Speaks an aside on the utterance panel for emotions that have a grammar symbol;
    /// disappointment, gloating, relief, resentment and any unlisted type produce nothing.
    /// </summary>
    public void Utterance()
    {
        switch (emotion.ActiveEmotion)
        {
            case EmotionType.admiration:
                characterUI.Utter(GenerateLine("admirationUtterance"));
                break;

            case EmotionType.disappointment:
                break;

            case EmotionType.fearsConfirmed:
                characterUI.Utter(GenerateLine("fearsConfirmedUtterance"));
                break;

            case EmotionType.gloating:
                break;

            case EmotionType.happyFor:
                characterUI.Utter(GenerateLine("happyForUtterance"));
                break;

            case EmotionType.pity:
                characterUI.Utter(GenerateLine("pityUtterance"));
                break;

            case EmotionType.pride:
                characterUI.Utter(GenerateLine("prideUtterance"));
                break;

            case EmotionType.relief:
                break;
            case EmotionType.reproach:
                characterUI.Utter(GenerateLine("reproachUtterance"));
                break;
            case EmotionType.resentment:
                break;
            case EmotionType.satisfaction:
                characterUI.Utter(GenerateLine("satisfactionUtterance"));
                break;
            case EmotionType.shame:
                characterUI.Utter(GenerateLine("shameUtterance"));
                break;

        }
    }



    /// <summary>
    /// The parameter hides the activeTheme field, which stays unchanged; after the switch, the
    /// ambient emotion is recomputed and shown.
    /// </summary>
    public void UpdateTheme(int activeTheme)
    {
        character.SwitchTheme(activeTheme);
        emotion.UpdateAmbientEmotion();
        characterImage.SetAmbientEmotion(emotion.ActiveAmbient);
        UpdateDebug();
    }

    public float PredictSatisfactionWithBachelor(int id)
    {

        return character.IntrapersonalSimulatedSatisfaction(this.blackboard.bachelors[id]);
    }

    /// <summary>
    /// Called for each broadcast match change, and the int parameter named character hides the
    /// field. If this character made the change, it may comment aloud and feeds the emotion model;
    /// otherwise it reacts with removed set to !matched. In both cases the face then shows the new
    /// ambient and active emotion.
    /// </summary>
    public void OnMatch(int bachelor, int character, bool matched, float characterSatisfaction)
    {
        if (character == selfId)
        {
            RespondToMatch(bachelor);
            emotion.OnMatch(bachelor, character, matched, characterSatisfaction);
        }
        else
        {

            ProcessMatchChange(character, bachelor, !matched);
        }
        emotion.UpdateAmbientEmotion();
        characterImage.SetAmbientEmotion(emotion.ActiveAmbient);
        characterImage.SetEmotion(emotion.ActiveEmotion);
        characterImage.PlayEmotion(2.0f);
        UpdateDebug();

    }

    /// <summary>
    /// Speaks only if the blackboard grants the floor; the line is chosen from this character's own
    /// conflict and cooperation counts with that bachelor.
    /// </summary>
    public void RespondToMatch(int bach)
    {
        int activeTheme = blackboard.activeDialogue.ActiveTheme;
        if (blackboard.activeDialogue.RequestDialogue(selfId))
        {
            int confl = GetNumberOfHistoricalConflicts(bach);
            int coops = GetNumberOfHitoricalCooperations(bach);
            string matchString = GenerateGrammarSymbolForMatchChange(coops, confl);
            string matchLine = GenerateLine(matchString);
            characterUI.Say(matchLine);
        }
    }

    /// <summary>
    /// The emotion updates first, so the face and the utterance both use the new ActiveEmotion.
    /// </summary>
    public void OnStatement(bool statement, int speaker, int prop)
    {
        emotion.OnStatement(statement, speaker, prop);
        characterImage.SetEmotion(emotion.ActiveEmotion);
        characterImage.PlayEmotion(2.0f);
        Utterance();
        UpdateDebug();

    }

    /// <summary>
    /// Runs every frame from Update. Before writing the emotion, ambient, bachelor name and timer
    /// to the debug text, it also turns the face toward the current speaker or target.
    /// </summary>
    public void UpdateDebug()
    {
        this.OnChangeDialogue(blackboard.activeDialogue.ActiveSpeaker, blackboard.activeDialogue.ActiveCharacter);
        string debugString = string.Empty;
        debugString += "Emotion: " + emotion.ActiveEmotion.ToString() + '\n';
        debugString += "Satisfaction: " + emotion.ActiveAmbientEmotion.ToString() + '\n';
        if (IsBachelorAssigned) {
            debugString += "Active Bachelor: " + blackboard.bachelorNames[activeBachelor] + '\n';
        }
        debugString += "Time until talk" + currentTime.ToString("N") + '\n';
        characterUI.UpdateDebug(debugString);
    }

    /// <summary>
    /// Product of the other character's satisfaction and this character's perceived conflict with
    /// them; for example 0.8 × 0.7 = 0.56, which Talk treats as hostile because it is at least 0.5.
    /// </summary>
    public float GetAnimosityTowardsCharacter(int charID)
    {
        float satisfaction = blackboard.characters[charID].Satisfaction;
        float challengingness = character.InterpersonalPerceivedConflict(blackboard.characters[charID].character);
        return satisfaction * challengingness;
    }

    /// <summary>
    /// Index 3 always looks ahead. Otherwise the direction comes from comparing the index with
    /// selfId: higher looks right, equal looks ahead, lower looks left, so with selfId 1, index 2
    /// looks right and index 0 looks left.
    /// </summary>
    public void LookAt(int who)
    {
        if (who == 3)
        {
            characterImage.ChangeLooking(Looking.ahead);
            return;
        }
        if (who > this.selfId) {
            characterImage.ChangeLooking(Looking.right);
        }
        else if (who == this.selfId)
        {
            characterImage.ChangeLooking(Looking.ahead);
        }
        else
        {
            characterImage.ChangeLooking(Looking.left);
        }

    }

    /// <summary>
    /// The speaker looks at its target; everyone else, the target included, looks at the speaker.
    /// </summary>
    public void OnChangeDialogue(int activeSpeaker, int activeTarget)
    {
        if (activeSpeaker == selfId)
        {
            this.LookAt(activeTarget);
        }
        else if (activeTarget == selfId)
        {
            this.LookAt(activeSpeaker);
        }
        else
        {
            this.LookAt(activeSpeaker);
        }
    }

    public bool GetSelfValueOnCurrentDialogueLocation()
    {
        int[] loc = this.blackboard.activeDialogue.DialogueLocation;
        return character.ThematicWorlds[loc[2]].GetAlpha(loc[1]);
    }

    /// <summary>
    /// Decides whether the next move seeks conflict. A character that already holds the bachelor at
    /// loc[3] always seeks agreement. Otherwise it seeks conflict when that bachelor would satisfy
    /// it more than its current state, or, failing that, when it feels hostile toward the character
    /// at loc[0].
    /// </summary>
    public void Talk()
    {
        int[] loc = this.blackboard.activeDialogue.DialogueLocation;
        bool selfSpeaking = (loc[0] == this.selfId);
        bool hostile = this.GetAnimosityTowardsCharacter(loc[0]) >= 0.5f;
        float currentSatisfaction = Satisfaction;
        // Simulated satisfaction if the bachelor under discussion were this character's; 0.7
        // against a current 0.5 makes otherIsBetter true.
        float otherSatisfaction = character.IntrapersonalSimulatedSatisfaction(this.blackboard.bachelors[loc[3]]);
        bool hasCurrentBachelor = isBachelorAssigned && activeBachelor == loc[3];
        bool otherIsBetter = otherSatisfaction > currentSatisfaction;
        if (otherIsBetter)
        {
            if (hasCurrentBachelor)
            {
                MakeNewStatement(false);
            }
            else
            {
                this.MakeNewStatement(true);
            }
        }
        else
        {
            if (hasCurrentBachelor)
            {
                MakeNewStatement(false);
            }
            else if (hostile)
            {
                this.MakeNewStatement(true);
            }
            else
            {
                this.MakeNewStatement(false);
            }
        }

    }

    /// <summary>
    /// Builds candidate moves that each change exactly one of the four location indices and whose
    /// GetConflictExists result equals the conflicting flag. Unexplored positions are preferred and
    /// explored ones are kept as a fallback. With no candidates at all, the dialogue is released.
    /// </summary>
    public void MakeNewStatement(bool conflicting)
    {
        int[] loc = this.blackboard.activeDialogue.DialogueLocation;

        List<DialogueAct> moveCandidates = new List<DialogueAct>();
        List<DialogueAct> fallbackCandidates = new List<DialogueAct>();

        // for all positions on the current values which we have not been
        // explored
        // for all our conflicts,
        for (int c = 0; c < blackboard.numberOfCharacters; c++)
        {
            // Skips the current speaker index, so a character-axis move always names a different
            // character, and that character may be this one.
            if (c != loc[0])
            {
                if (blackboard.GetConflictExists(c, loc[2], loc[1], loc[3]) == conflicting)
                {
                    if (blackboard.GetPositionExplored(c, loc[2], loc[1], loc[3]))
                    {
                        fallbackCandidates.Add(new DialogueAct(DialogueActions.Move, DialogueAxis.Character, c));
                    }
                    else
                    {
                        moveCandidates.Add(new DialogueAct(DialogueActions.Move, DialogueAxis.Character, c));
                    }
                }
            }
        }
        for (int p = 0; p < blackboard.numberOfPropositions; p++)
        {
            if (p != loc[1])
            {
                if (blackboard.GetConflictExists(loc[0], loc[2], p, loc[3]) == conflicting)
                {
                    if (blackboard.GetPositionExplored(loc[0], loc[2], p, loc[3]))
                    {
                        fallbackCandidates.Add(new DialogueAct(DialogueActions.Move, DialogueAxis.Proposition, p));
                    }
                    else
                    {
                        moveCandidates.Add(new DialogueAct(DialogueActions.Move, DialogueAxis.Proposition, p));
                    }
                }
            }
        }
        for (int t = 0; t < blackboard.numberOfThemes; t++)
        {
            if (t != loc[2])
            {
                if (blackboard.GetConflictExists(loc[0], t, loc[1], loc[3]) == conflicting)
                {
                    if (blackboard.GetPositionExplored(loc[0], t, loc[1], loc[3]))
                    {
                        fallbackCandidates.Add(new DialogueAct(DialogueActions.Move, DialogueAxis.Theme, t));
                    }
                    else
                    {
                        moveCandidates.Add(new DialogueAct(DialogueActions.Move, DialogueAxis.Theme, t));
                    }
                }
            }
        }
        for (int b = 0; b < blackboard.numberOfBachelors; b++)
        {
            if (b != loc[3])
            {
                if (blackboard.GetConflictExists(loc[0], loc[2], loc[1], b) == conflicting)
                {
                    if (blackboard.GetPositionExplored(loc[0], loc[2], loc[1], b))
                    {
                        fallbackCandidates.Add(new DialogueAct(DialogueActions.Move, DialogueAxis.Bachelor, b));
                    }
                    else
                    {
                        moveCandidates.Add(new DialogueAct(DialogueActions.Move, DialogueAxis.Bachelor, b));
                    }
                }
            }
        }

        // Random.Range with ints excludes the maximum, so the index always falls within the list.
        if (moveCandidates.Count > 0)
        {
            SayDialogue(moveCandidates[UnityEngine.Random.Range(0, moveCandidates.Count)]);
        }
        // if non-empty use any with no previous movetaken
        // if empty use any with previous move
        else if (fallbackCandidates.Count > 0)
        {
            SayDialogue(fallbackCandidates[UnityEngine.Random.Range(0, fallbackCandidates.Count)]);
        }
        else
        {
            blackboard.activeDialogue.ReleaseDialogue(true, false);
        }
    }

    /// <summary>
    /// Writes the move into the location array, then branches on who is at loc[0]. If it is this
    /// character, the move is registered on the blackboard and the act becomes a Statement of its
    /// own value. Otherwise the act becomes a Request, a question built for that axis and position.
    /// </summary>
    public void SayDialogue(DialogueAct act)
    {
        int[] loc = this.blackboard.activeDialogue.DialogueLocation;
        string finalStatement = string.Empty;
        switch (act.axis)
        {
            case DialogueAxis.Bachelor:
                // Index mapping is the same one FillValues uses: 0 character, 1 proposition, 2
                // theme, 3 bachelor.
                loc[3] = act.position;
                break;
            case DialogueAxis.Character:
                loc[0] = act.position;
                break;
            case DialogueAxis.Proposition:
                loc[1] = act.position;
                break;
            case DialogueAxis.Theme:
                loc[2] = act.position;
                break;

        }

        string sentiment = this.GetSentiment(loc[3], loc[1], loc[2]);
        if (loc[0] == this.selfId)
        {
            blackboard.activeDialogue.ProcessMove(act.axis, act.position);
            string symbol = GenerateGrammarSymbolForStatement();
            finalStatement = GenerateLine(symbol, loc);
            act.action = DialogueActions.Statement;
            // For Statement acts, position carries the stated truth value, 1 or 0, not an axis
            // position.
            act.position = (character.ThematicWorlds[loc[2]].Alpha[loc[1]]) ? 1 : 0;
        }
        else
        {
            act.action = DialogueActions.Request;
            string symbol = GenerateGrammarSymbolForRequest(act.axis, act.position);
            finalStatement = GenerateLine(symbol, loc);
        }

        this.LookAt(loc[0]);
        characterUI.Say(finalStatement, true, act);
        characterImage.PlayQuestion(2.0f);
    }

    /// <summary>
    /// Trims before adding and only when Count exceeds 5, so a full list holds 6: at 6 entries the
    /// oldest is removed and the new value brings it back to 6.
    /// </summary>
    public void AddConflictHistory(int bachelor, bool value)
    {
        if (bachelorHistory[bachelor].Count > BACHELOR_HISTORY_TO_STORE)
        {
            bachelorHistory[bachelor].RemoveAt(0);
        }
        bachelorHistory[bachelor].Add(value);
    }

    public int GetNumberOfHistoricalConflicts(int bachelor)
    {
        int count = 0;
        for (int i = 0; i < bachelorHistory[bachelor].Count; i++)
        {
            count += bachelorHistory[bachelor][i] ? 1 : 0;
        }

        return count;
    }

    public int GetNumberOfHitoricalCooperations(int bachelor)
    {
        int count = 0;
        for (int i = 0; i < bachelorHistory[bachelor].Count; i++)
        {
            count += bachelorHistory[bachelor][i] ? 0 : 1;
        }

        return count;
    }

    /// <summary>
    /// With up to 6 entries, 3 conflicts and 3 cooperations can both reach this threshold at once.
    /// </summary>
    public bool HasConflict(int bachelor)
    {
        return this.GetNumberOfHistoricalConflicts(bachelor) >= BACHELOR_CHANGE_AT;
    }

    public bool HasCooperation(int bachelor)
    {
        return this.GetNumberOfHitoricalCooperations(bachelor) >= BACHELOR_CHANGE_AT;
    }

    /// <summary>
    /// Cooperation is checked first, so a history of 3 conflicts and 3 cooperations reports
    /// Harmonious.
    /// </summary>
    public BachelorStatus GetBachelorStatus(int bachelor)
    {
        if (this.HasCooperation(bachelor))
        {
            return BachelorStatus.Harmonious;
        }
        else if (this.HasConflict(bachelor))
        {
            return BachelorStatus.Conflicting;
        }
        else
        {
            return BachelorStatus.Neutral;
        }
    }

    /// <summary>
    /// Returns conflict counts indexed by bachelor.
    /// </summary>
    public int[] GetBachelorConflicts()
    {
        int[] coops = new int[this.blackboard.numberOfBachelors];
        for (int b = 0; b < blackboard.numberOfBachelors; b++)
        {
            coops[b] = this.GetNumberOfHistoricalConflicts(b);
        }

        return coops;
    }

    /// <summary>
    /// Returns cooperation counts indexed by bachelor, the mirror of GetBachelorConflicts.
    /// </summary>
    public int[] GetBachelorCoops()
    {
        int[] conflicts = new int[this.blackboard.numberOfBachelors];
        for (int b = 0; b < blackboard.numberOfBachelors; b++)
        {
            conflicts[b] = this.GetNumberOfHitoricalCooperations(b);
        }

        return conflicts;
    }

    public BachelorStatus[] GetBachelorStatus()
    {
        BachelorStatus[] status = new BachelorStatus[this.blackboard.numberOfBachelors];
        for (int b = 0; b < blackboard.numberOfBachelors; b++)
        {
            status[b] = this.GetBachelorStatus(b);
        }

        return status;
    }

    // Returns true if Speaker chose something
    public bool ProcessBachelorWants()
    {
        // Only the bachelor under discussion is considered, and leaving is checked before
        // claiming. A character that holds a bachelor never claims here, because claiming requires
        // that none is assigned.
        int bachId = blackboard.activeDialogue.ActiveBachelor;

        if (isBachelorAssigned && (activeBachelor == bachId) && HasConflict(activeBachelor))
        {
            this.RemoveOwnBachelor();
            return true;
        }

        if (!IsBachelorAssigned && blackboard.BachelorAvailable(bachId) && HasCooperation(bachId))
        {
            ClaimBachelor(bachId);
            return true;
        }

        return false;
    }

    /// <summary>
    /// AddBachelor runs before the line is generated, so the &lt;Match&gt; placeholder fills with
    /// the new name; the broadcast passes false for removal.
    /// </summary>
    public void ClaimBachelor(int bach)
    {
        this.AddBachelor(bach);

        string claimLine = GenerateLine("claimBachelor");
        characterUI.Say(claimLine);
        blackboard.BroadcastBachelorChange(this.selfId, bach, false, this.Satisfaction);
    }

    /// <summary>
    /// Speaks and broadcasts before RemoveBachelor, because the &lt;Match&gt; fill and the
    /// broadcast both need activeBachelor still set.
    /// </summary>
    public void RemoveOwnBachelor()
    {
        string removeLine = GenerateLine("removeBachelor");
        characterUI.Say(removeLine);

        blackboard.BroadcastBachelorChange(this.selfId, activeBachelor, true, this.Satisfaction);

        this.RemoveBachelor();

    }

    /// <summary>
    /// Reacts to another character's claim or removal using this character's own history with that
    /// bachelor, and shows the result as an aside rather than a dialogue line.
    /// </summary>
    public void ProcessMatchChange(int chr, int bach, bool removed)
    {
        int confl = GetNumberOfHistoricalConflicts(bach);
        int coops = GetNumberOfHitoricalCooperations(bach);
        emotion.OnOtherMatch(confl, coops, removed);
        string matchString = GenerateGrammarSymbolForMatchChangeUtterance(coops, confl, removed);
        string matchLine = GenerateLine(matchString);
        characterUI.Utter(matchLine);

    }

    /// <summary>
    /// Only unlocks that follow another speaker extend the wait, by 3 seconds each time.
    /// </summary>
    public void ReceiveDialogueStateChange(bool isLocked, int activeSpeaker)
    {
        if (!isLocked && activeSpeaker != this.selfId)
        {
            this.currentTime += TIME_AFTER_LISTEN;
        }
    }

    /// <summary>
    /// Queues a question for the next CheckTalk, which comes after 2 seconds of unlocked dialogue.
    /// </summary>
    public void Request(DialogueAxis axis, int position)
    {
        activeRequest = new Tuple<DialogueAxis, int>(axis, position);
        hasActiveRequest = true;
        currentTime = TIME_TO_RESPOND;
    }

    /// <summary>
    /// Counts down only while Update sees the dialogue unlocked. Once the timer reaches zero or
    /// below, CheckTalk always reassigns it, so it fires once per countdown.
    /// </summary>
    public void UpdateTalkTimer()
    {
        currentTime -= Time.deltaTime * TALK_SPEED;
        if (currentTime <= 0)
        {
            OnTalkTimerEnd();
        }
    }

    public void OnTalkTimerEnd()
    {
        this.CheckTalk();
    }

    /// <summary>
    /// If the floor is granted, a pending request is answered first, then bachelor wants are
    /// handled, else Talk runs, and the next wait is 14 seconds. If the floor is refused, the
    /// character retries in 6 seconds.
    /// </summary>
    public void CheckTalk()
    {
        if (this.blackboard.activeDialogue.RequestDialogue(this.selfId))
        {
            if (hasActiveRequest)
            {
                this.ProcessRequest(activeRequest.First, activeRequest.Second);
            }
            else if (!ProcessBachelorWants())
            {
                this.Talk();
            }
            currentTime = TIME_AFTER_TALK;
        }
        else
        {
            currentTime = TIME_TO_TALK;
        }
    }

    /// <summary>
    /// Gives Pleased above 0.5, else Displeased, plus Major when more than 0.25 away from 0.5; 0.8
    /// gives "PleasedMajor" and 0.4 gives "DispleasedMinor".
    /// </summary>
    public string SatisfactionToSymbol(int theme)
    {
        float satisfaction = character.IntrapersonalSatisfaction(theme);
        string finalString = symSatisfaction[satisfaction > 0.5f ? 0 : 1];
        finalString += symStrength[Mathf.Abs(0.5f - satisfaction) > 0.25f ? 0 : 1];
        return finalString;
    }

    /// <summary>
    /// Works on 1 minus satisfaction with the pleased and displeased indices swapped, so a
    /// satisfaction of 0.2 (dissatisfaction 0.8) gives "DispleasedMajor".
    /// </summary>
    public string DisatisfactionToSymbol()
    {
        float dissatisfaction = 1.0f - character.IntrapersonalSatisfaction();
        string finalString = symSatisfaction[dissatisfaction > 0.5f ? 1 : 0];
        finalString += symStrength[Mathf.Abs(0.5f - dissatisfaction) > 0.25f ? 0 : 1];
        return finalString;
    }



    private string GenerateGrammarSymbolForRequest(DialogueAxis axis, int value)
    {
        return "question" + ConvertAxisPosToSymbol(axis, value);
    }

    /// <summary>
    /// Gives Harmony unless conflicts outnumber cooperations, so ties count as harmony, and Major
    /// when the winning count exceeds 3. Coops 4 and conflicts 1 give "matchHarmonyMajor"; 2 and 2
    /// give "matchHarmonyMinor".
    /// </summary>
    private string GenerateGrammarSymbolForMatchChange(int coops, int conflicts)
    {
        string symbol = "match";
        symbol += symConflict[conflicts > coops ? 1 : 0];
        if (conflicts > coops)
        {
            symbol += symStrength[conflicts > 3 ? 0 : 1];
        }
        else
        {
            symbol += symStrength[coops > 3 ? 0 : 1];
        }

        return symbol;

    }

    /// <summary>
    /// Same scheme with Claimed or Removed inserted: removed true, coops 1 and conflicts 2 give
    /// "matchUtteranceRemovedConflictMinor".
    /// </summary>
    private string GenerateGrammarSymbolForMatchChangeUtterance(int coops, int conflicts, bool removed)
    {
        string symbol = "matchUtterance";
        symbol += symBachChange[removed ? 1 : 0];
        symbol += symConflict[conflicts > coops ? 1 : 0];
        if (conflicts > coops)
        {
            symbol += symStrength[conflicts > 3 ? 0 : 1];
        }
        else
        {
            symbol += symStrength[coops > 3 ? 0 : 1];
        }

        return symbol;

    }

    /// <summary>
    /// value indexes a three-entry table, so anything outside 0 to 2 throws
    /// IndexOutOfRangeException.
    /// </summary>
    private string ConvertAxisPosToSymbol(DialogueAxis axis, int value)
    {
        switch (axis)
        {
            case DialogueAxis.Bachelor:
                return symBach[value];
            case DialogueAxis.Character:
                return symChar[value];
            case DialogueAxis.Proposition:
                return symProps[value];
            case DialogueAxis.Theme:
                return symThemes[value];
            default:
                return string.Empty;
        }
    }

    private string GenerateGrammarSymbolForStatementConnector(DialogueAxis axis, int value)
    {
        string symbol = "connector";
        return symbol + ConvertAxisPosToSymbol(axis, value);
    }

    /// <summary>
    /// Appends theme, proposition, then the bachelor's value and this character's view as Pos or
    /// Neg: theme 1, proposition 0, bachelor true and view false give "requestFamilyWealthPosNeg".
    /// </summary>
    private string GenerateGrammarSymbolForStatement()
    {
        string symbol = "request";
        int[] loc = blackboard.activeDialogue.DialogueLocation;
        int p = loc[1];
        int t = loc[2];
        int b = loc[3];
        symbol += symThemes[t];
        symbol += symProps[p];
        bool bVal = blackboard.bachelors[b].Alpha[p];
        bool tVal = character.ThematicWorlds[t].Alpha[p];
        symbol += symPosNeg[bVal ? 0 : 1];
        symbol += symPosNeg[tVal ? 0 : 1];

        return symbol;
    }

    /// <summary>
    /// Expands without filling placeholders; FillValues uses it for the ref symbols.
    /// </summary>
    private string GenerateLineNoFill(string symbol)
    {
        return grammar.Expand(symbol);
    }

    /// <summary>
    /// When location is null, placeholders are filled from the active dialogue's current location.
    /// </summary>
    private string GenerateLine(string symbol, int[] location = null)
    {
        string baseString = grammar.Expand(symbol);
        if (location == null)
        {
            baseString = FillValues(baseString, blackboard.activeDialogue.DialogueLocation);
        }
        else
        {
            baseString = FillValues(baseString, location);
        }

        return baseString;
    }
    /// <summary>
    /// Each placeholder is replaced by expanding a ref symbol for the indexed table entry, and
    /// &lt;Self&gt; takes the character ID. When no bachelor is assigned, &lt;Match&gt; stays in
    /// the text.
    /// </summary>
    private string FillValues(string expansion, int[] location)
    {
        expansion = expansion.Replace("<Bachelor>", GenerateLineNoFill("ref" + symBach[location[3]]));
        expansion = expansion.Replace("<Character>", GenerateLineNoFill("ref" + symChar[location[0]]));
        expansion = expansion.Replace("<Theme>", GenerateLineNoFill("ref" + symThemes[location[2]]));
        expansion = expansion.Replace("<Prop>", GenerateLineNoFill("ref" + symProps[location[1]]));
        expansion = expansion.Replace("<Self>", this.CharacterName);
        if (isBachelorAssigned)
        {
            expansion = expansion.Replace("<Match>", blackboard.bachelorNames[activeBachelor]);
        }


        return expansion;
    }

    /// <summary>
    /// With a bachelor, it joins the intro, the three per-theme lines and the overall line, each
    /// followed by a space, then adds two newlines; otherwise it returns a single no-match line.
    /// </summary>
    public string GetResultText()
    {
        if (this.isBachelorAssigned)
        {
            string finalString = GenerateLine("resultIntro") + ' ';
            finalString += GetPersonalResult() + ' ';
            finalString += GetParentalResult() + ' ';
            finalString += GetSocietalResult() + ' ';
            finalString += GetOverallResult() + ' ';
            finalString += "\n\n";
            return finalString;
        }
        else
        {
            return GenerateLine("resultNoMatch") + "\n\n";
        }
    }

    public string GetPersonalResult()
    {
        string symbol = "resultPersonal" + SatisfactionToSymbol(0);
        return GenerateLine(symbol);
    }

    public string GetParentalResult()
    {
        string symbol = "resultFamily" + SatisfactionToSymbol(1);
        return GenerateLine(symbol);
    }

    public string GetSocietalResult()
    {
        string symbol = "resultSociety" + SatisfactionToSymbol(2);
        return GenerateLine(symbol);
    }

    public string GetOverallResult()
    {
        // Passes -1 as the theme, unlike the 0, 1 and 2 used by the other result lines.
        string symbol = "resultOverall" + SatisfactionToSymbol(-1);
        return GenerateLine(symbol);
    }

    public void OnGameEnd()
    {
        characterImage.ToggleAnimation(false);
        characterImage.ResetAnimation();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // While running, the debug text refreshes every frame, but the talk timer advances only
        // while the dialogue is unlocked.
        if (loaded && blackboard.IsRunning)
        {
            UpdateDebug();
            if (!blackboard.activeDialogue.IsLocked)
            {
                UpdateTalkTimer();
            }
        }
    }
}
