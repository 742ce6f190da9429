/*
 * Holds the game's shared state and passes events between the player, the three characters, the
 * menu and the Tineola engine. Start builds the characters array and shows the main menu. NewGame
 * then creates the dialogue, builds the engine from a generated scenario and initializes each
 * character against it. Screen fades run in Update, which pauses the game until the fade ends and
 * then either resumes it or ends it. The action, query and opinion methods loop over the
 * characters array by index, so each method's int arguments are indexes into characters,
 * bachelors, themes and propositions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Blackboard : MonoBehaviour
{
    private const float TIME_TO_FADE = 3f;

    public PlayerInterface player;
    public CharacterInterface elizabeth;
    public CharacterInterface jane;
    public CharacterInterface fanny;

    public Menu menu;
    public Text debugText;

    private List<string> status;

    [SerializeField] InputManager inputManager;
    
    private Generator gameGeneration;

    /// <summary>
    /// Filled in Start in the order fanny, jane, elizabeth. Index i here must match
    /// engine.characters[i] and the id passed to Initialize in NewGame.
    /// </summary>
    [HideInInspector] public CharacterInterface[] characters;
    [HideInInspector] public World[] bachelors;
    [HideInInspector] public string[] bachelorNames;

    [HideInInspector] public GameState gameState;
    [HideInInspector] public Tineola engine;
    [HideInInspector] public Dialogue activeDialogue;

    public int numberOfCharacters { get { return characters.Length; } }
    public int numberOfBachelors { get { return bachelors.Length; } }

    public bool IsRunning { get { return gameState == GameState.Running; } }
    public int numberOfThemes { get { return engine.themes.Length; } }
    public int numberOfPropositions { get { return engine.propositions.Length; } }

    [SerializeField] CanvasGroup fadeOutScreen;
    /// <summary>
    /// Update reads this fade state. timer moves in fadeDirection, measured in seconds between 0
    /// and TIME_TO_FADE, and the overlay alpha is 1 - timer/TIME_TO_FADE.
    /// </summary>
    bool endAfterFade;
    bool startFade;
    bool isFading;
    float fadeDirection;
    float timer;

    /// <summary>
    /// Creates the characters array that NewGame and every query rely on, so NewGame must not run
    /// before Start.
    /// </summary>
    void Start()
    {
        menu.AssignBlackboard(this);
        gameGeneration = new Generator();
		inputManager.AssignBlackboard(this);

        characters = new CharacterInterface[] { fanny, jane, elizabeth };

        menu.Show(MenuState.MainMenu);
    }

    public void NewGame()
    {
        Debug.Log("Setting up a new game with " + menu.OptionsMenu.ActiveType + " scenario.");
		
		status = new List<string>();

        gameState = GameState.Start;
        activeDialogue = new Dialogue(3, 3, 3, 3, this);

        // The engine must exist before the characters are initialized, because each one takes its
        // Character from engine.characters.
        InitializeEngine(menu.OptionsMenu.ActiveType);
        player.Initialize(this, 3);
        fanny.Initialize(engine.characters[0], this, 0);
        jane.Initialize(engine.characters[1], this, 1);
        elizabeth.Initialize(engine.characters[2], this, 2);

        // Sets every dialogue axis to index 0. This matches the bachelor request below and the
        // opening line spoken during the start fade.
        activeDialogue.MoveCharacter(0);
        activeDialogue.MoveBachelor(0);
        activeDialogue.MoveProposition(0);
        activeDialogue.MoveTheme(0);

        characters[0].Request(DialogueAxis.Bachelor, 0);
    }

    /// <summary>
    /// For each character's grammar, logs every symbol that one of the other two grammars lacks.
    /// List.Contains makes each check linear in the number of symbols.
    /// </summary>
    public void TestGrammars(){

		CFG g1 = fanny.Grammar;
		CFG g2 = jane.Grammar;
		CFG g3 = elizabeth.Grammar;
		
		List<string> grammarSymbols1 = new List<string>();
		List<string> grammarSymbols2 = new List<string>();
		List<string> grammarSymbols3 = new List<string>();
		
		foreach(string s in g1.grammar.SymbolDict.Keys){
			grammarSymbols1.Add(s);
		}
		
		foreach(string s in g2.grammar.SymbolDict.Keys){
			grammarSymbols2.Add(s);
		}
				
		foreach(string s in g3.grammar.SymbolDict.Keys){
			grammarSymbols3.Add(s);
		}
		
		for (int i = 0; i < grammarSymbols1.Count; i++) {
            if (!grammarSymbols2.Contains(grammarSymbols1[i]))
            {
                Debug.Log("Fanny symbol " + grammarSymbols1[i] + " is not in Jane's grammar");
            }
            if (!grammarSymbols3.Contains(grammarSymbols1[i]))
            {
                Debug.Log("Fanny symbol " + grammarSymbols1[i] + " is not in Liz's grammar");
            }
        }
		
		for (int i = 0; i < grammarSymbols2.Count; i++) {
            if (!grammarSymbols1.Contains(grammarSymbols2[i]))
            {
                Debug.Log("Jane symbol " + grammarSymbols2[i] + " is not in Fanny's grammar");
            }
            if (!grammarSymbols3.Contains(grammarSymbols2[i]))
            {
                Debug.Log("Jane symbol " + grammarSymbols2[i] + " is not in Liz's grammar");
            }
        }
		
		for (int i = 0; i < grammarSymbols3.Count; i++) {
            if (!grammarSymbols2.Contains(grammarSymbols3[i]))
            {
                Debug.Log("Liz symbol " + grammarSymbols3[i] + " is not in Jane's grammar");
            }
            if (!grammarSymbols1.Contains(grammarSymbols3[i]))
            {
                Debug.Log("Liz symbol " + grammarSymbols3[i] + " is not in Fanny's grammar");
            }
        }
    }

    public void SwitchState(GameState newState)
    {
        gameState = newState;
    }

    #region Engine
    /// <summary>
    /// The all-false blankWorld becomes the engine's actual world. The bachelor worlds and the
    /// characters both come from the scenario generated for the chosen type.
    /// </summary>
    private void InitializeEngine(GenerationType type)
    {
        string[] themes = new string[] { "Wealthy", "Devout", "Driven" };
        string[] propositions = new string[] { "Personal", "Family", "Societal" };

        bachelorNames = new string[]{ "William", "Frederick", "Charles" };

        World blankWorld = new World(new bool[] { false, false, false });
        Tuple<World[], Character[]> scenario = gameGeneration.GenerateScenario(type);

        bachelors = scenario.First;
        engine = new Tineola("Matchmaker", propositions, themes, blankWorld, scenario.Second);
    }

    public void StartGame()
    {
        FadeOut(true);
    }

    /// <summary>
    /// The overlay starts transparent with timer at TIME_TO_FADE and counts down. After 1.5 s,
    /// timer is 1.5 and alpha is 0.5. At timer 0 the overlay is opaque and the fade ends, ending
    /// the game if endGameAfter was set.
    /// </summary>
    public void FadeIn(bool endGameAfter = false)
    {
        fadeOutScreen.alpha = 0f;
        isFading = true;
        fadeDirection = -1f;
        timer = TIME_TO_FADE;
        SwitchState(GameState.Paused);
        endAfterFade = endGameAfter;
        startFade = false;
    }

    /// <summary>
    /// The overlay starts opaque and clears over TIME_TO_FADE seconds. The game stays Paused until
    /// Update sees that timer has reached TIME_TO_FADE.
    /// </summary>
    public void FadeOut(bool startOfGame)
    {
        fadeOutScreen.alpha = 1f;
        isFading = true;
        fadeDirection = 1f;
        timer = 0f;
        startFade = startOfGame;
        endAfterFade = false;
        SwitchState(GameState.Paused);
    }
    #endregion

    void Update()
    {
        if (isFading)
        {
            timer += fadeDirection * Time.deltaTime;
            fadeOutScreen.alpha = 1f - timer/TIME_TO_FADE;
            // Fires once, halfway through a start fade (1.5 of 3 seconds). Clearing startFade
            // stops it from repeating, and FadeIn also clears the flag.
            if (startFade && timer >= 1.5)
            {
                player.Say(
                    "Fanny, what do you think of Mr. William?");
                startFade = false;
            }
            // Either bound ends the fade, because FadeOut counts up from 0 and FadeIn counts down
            // from TIME_TO_FADE. The state becomes Running unless the game is set to end.
            if (timer >= TIME_TO_FADE || timer <= 0f)
            {
                if (endAfterFade)
                {
                    GameOver();
                }
                else
                {
                    SwitchState(GameState.Running);
                }
                isFading = false;
            }
        }
    }

    /// <summary>
    /// Wraps the text in bold and colour rich-text tags for display in a UI Text.
    /// </summary>
    public string ColourText(string text, TextColour colour)
    {
        string col = "<b><color=#";
        switch (colour)
        {
            case TextColour.blue:
                col += "aad5e0ff";
                break;
            case TextColour.orange:
                col += "e0c2aaff";
                break;
            case TextColour.purple:
                col += "cfb4e0ff";
                break;
        }
        col += ">" + text + "</color></b>";
        return col;
    }

    #region Actions
    /// <summary>
    /// Does nothing if the character already holds this bachelor. Otherwise the bachelor is first
    /// taken from whoever holds it, so each bachelor has at most one holder. Then every character,
    /// including the new holder, is told of the match along with the holder's satisfaction.
    /// </summary>
    public void AssignBachelor(int character, int bachelor)
    {
        if (!characters[character].HasBachelor(bachelor))
        {
            UnassignBachelorAll(bachelor);
            characters[character].AddBachelor(bachelor);

            for (int i = 0; i < characters.Length; i++)
            {
                characters[i].OnMatch(bachelor, character, true, characters[character].Satisfaction);
            }
        }
    }

    public void UnassignBachelorAll(int bachelor)
    {
        for (int i = 0; i < characters.Length; i++)
        {
            if (characters[i].HasBachelor(bachelor))
            {
                characters[i].RemoveBachelor();
            }
        }
    }

    /// <summary>
    /// Unlike AssignBachelor, this skips the changed character itself and reports a removal as a
    /// non-match by negating removed.
    /// </summary>
    public void BroadcastBachelorChange(int chr, int bach, bool removed, float satisfaction)
    {
        for (int i = 0; i < characters.Length; i++)
        {
            if (i != chr)
            {
                characters[i].OnMatch(bach, chr, !removed, satisfaction);
            }
        }
    }

    /// <summary>
    /// True only when no character holds the bachelor.
    /// </summary>
    public bool BachelorAvailable(int bachelor)
    {
        for (int i = 0; i < characters.Length; i++)
        {
            if (characters[i].HasBachelor(bachelor))
            {
                return false;
            }
        }
        return true;
    }

    public void FadeOutDialogue()
    {
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].FadeOut();
        }
    }

    public void FadeInDialogue()
    {
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].FadeIn();
        }
    }
    #endregion

    #region Queries

    public bool IsActiveCharacterAndBachelorMatched()
    {
        return IsMatched(activeDialogue.ActiveCharacter, activeDialogue.ActiveBachelor);
    }

    public bool IsMatched(int character, int bachelor)
    {
        return characters[character].HasBachelor(bachelor);
    }

    public bool ExistOpenRequests()
    {
        for (int i = 0; i < characters.Length; i++)
        {
            if (characters[i].HasActiveRequest)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Proposition values are booleans. A character and a bachelor cooperate on a proposition when
    /// the character's value under the theme equals the bachelor's value.
    /// </summary>
    public bool GetBachelorValue(int bachelor, int prop)
    {
        return bachelors[bachelor].GetAlpha(prop);
    }

    public bool GetCharacterValue(int character, int theme, int prop)
    {
        return characters[character].Character.ThematicWorlds[theme].GetAlpha(prop);
    }

    /// <summary>
    /// For example, a character whose value for a proposition under a theme is true conflicts with
    /// a bachelor whose value for it is false.
    /// </summary>
    public bool GetConflictExists(int character, int theme, int prop, int bachelor)
    {
        return !GetCooperationExists(character, theme, prop, bachelor);
    }

    /// <summary>
    /// The array is indexed in the order character, proposition, theme, bachelor, which differs
    /// from the parameter order.
    /// </summary>
    public bool GetPositionExplored(int character, int theme, int prop, int bachelor)
    {
        return activeDialogue.knownTopics[character, prop, theme, bachelor];
    }

    public bool GetCooperationExists(int character, int theme, int prop, int bachelor)
    {
        return GetCharacterValue(character, theme, prop) == GetBachelorValue(bachelor, prop);
    }

    /// <summary>
    /// DialogueLocation is read as [character, proposition, theme, bachelor], the same layout the
    /// next two methods use.
    /// </summary>
    public bool GetPropValueAtDialogueLocation()
    {
        int[] location = activeDialogue.DialogueLocation;
        return characters[location[0]].Character.ThematicWorlds[location[2]].GetAlpha(location[1]);
    }

    public bool GetBachelorPropAtDialogueLocation()
    {
        int[] location = activeDialogue.DialogueLocation;
        return bachelors[location[3]].GetAlpha(location[1]);
    }
    
    public bool IsConflictAtDialogueLocation()
    {
        int[] location = activeDialogue.DialogueLocation;
        return (GetPropValueAtDialogueLocation() != GetBachelorPropAtDialogueLocation());
    }

    #endregion

    #region Opinion Updates
    /// <summary>
    /// Records, for every character, whether it conflicts at the current location. Each entry is
    /// keyed by the active bachelor, so all characters judge the same statement.
    /// </summary>
    public void LogOpinionOnStatement()
    {
        int[] location = activeDialogue.DialogueLocation;
        for (int i = 0; i < numberOfCharacters; i++)
        {
            characters[i].AddConflictHistory(activeDialogue.ActiveBachelor, GetConflictExists(i, location[2], location[1], location[3]));
        }
    }

    /// <summary>
    /// All characters hear the statement before the conflict history is updated.
    /// </summary>
    public void StatementMade(int prop, int character, bool value)
    {
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].OnStatement(value, character, prop);
        }
        LogOpinionOnStatement();
    }

    public void UpdateTheme(int theme)
    {
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].UpdateTheme(theme);
        }
    }
    #endregion Opinion Updates

    #region Debug

    public void DumpDialogueState()
    {
        UpdateStatus(activeDialogue.ToString());
    }
	
	/// <summary>
	/// Keeps only the 20 most recent lines, dropping the oldest, and rebuilds the debug text from
	/// all of them on each call. The status list is created in NewGame, so this must not be called
	/// before it.
	/// </summary>
	public void UpdateStatus(string update){
		
		status.Add(update);
		if(status.Count > 20){
			status.RemoveAt(0);
		}

        string fullUpdate = string.Empty;
		
		for(int i = 0; i < status.Count; i++){
			fullUpdate += status[i] + "\n";
		}

        debugText.text = fullUpdate;
	}
	
	#endregion Debug

    /// <summary>
    /// Adds each character's result text, in characters order, after the fixed opening line.
    /// </summary>
    public string GenerateEndGameText()
    {
        string endGameText = "And so everyone departed for the ball.\n\n";
        for (int i = 0; i < characters.Length; i++)
        {
            endGameText += characters[i].GetResultText();
        }
        return endGameText;
    }

    /// <summary>
    /// Update calls this when a fade started with endGameAfter finishes. The state is set to End
    /// before the end menu is shown.
    /// </summary>
    public void GameOver()
    {
        SwitchState(GameState.End);
        menu.Show(MenuState.End, GenerateEndGameText());
    }
}
