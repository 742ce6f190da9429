/*
 * Shows one Character's data in UI texts and turns its events into status messages on the shared
 * TineolaUnity controller. The controller sets id, character, engine and ui before calling any
 * display method. Matching a bachelor, switching theme or asking about a proposition updates the
 * panel and reports through ui.UpdateStatus. Messages sent without the free flag spend one unit of
 * the controller's remaining tea.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterPanel : MonoBehaviour
{
    public Character character;
    public Tineola engine;
    public TineolaUnity ui;

    [SerializeField] Text characterName;
    [SerializeField] Text worldInfo;
    [SerializeField] Text satisfaction;
    [SerializeField] Text thematicWorldText;

    private bool loaded;    
    private bool isBachelorAssigned;
    private int activeBachelor;

    public bool IsBachelorAssigned { get { return isBachelorAssigned; } }
    public int ActiveBachelor { get { return activeBachelor; } }

    /// <summary>
    /// Phrase tables built in Awake. themeSwitchText and propQuestionPrep are indexed by theme, and
    /// the True and False tables are indexed by proposition.
    /// </summary>
    private string[] themeSwitchText;
    private string[] propQuestionPrep;
    private string[] propQuestionTrue;
    private string[] propQuestionFalse;

    public int id;

    void Awake()
    {
        loaded = false;
        isBachelorAssigned = false;

        themeSwitchText = new string[]{ "herself", "her parents", "society's expectations" };
        propQuestionPrep = new string[] { "I", "My parents", "I feel society" };
        propQuestionTrue = new string[] { "stable", "righteous", "impressive" };
        propQuestionFalse = new string[] { "greedy", "over-zealous", "ill-tempered" };

        loaded = true;
    }

    /// <summary>
    /// Each thematic world is labelled with the theme name at the same index in engine.themes.
    /// </summary>
    public void UpdateDisplayStatic()
    {
        characterName.text = "Character Name: " + character.ID;
        string thematicWorlds = string.Empty;
        for (int i = 0; i < character.ThematicWorlds.Length; i++)
        {
            thematicWorlds += engine.themes[i] + ": " + character.ThematicWorlds[i].ToString() + "\n";
        }
        thematicWorldText.text = thematicWorlds;
    }

    public void UpdateDisplayDynamic()
    {
        if (isBachelorAssigned)
        {
            worldInfo.text = "Bachelor: " + ui.bachelorNames[activeBachelor];
            satisfaction.text = "Perceived Satisfaction: " + character.IntrapersonalSatisfaction().ToString("N") + "\nActive Theme: " + character.GetTheme() + "\n";
        }
        else
        {
            worldInfo.text = "No one is assigned!";
            satisfaction.text = string.Empty;
        }
        character.UpdateActionData();
    }

    /// <summary>
    /// The act's message is a non-free status update, so each click spends one unit of tea before
    /// all panels refresh.
    /// </summary>
    public void OnActClicked() {
        ui.UpdateStatus(character.NoisyAct());
        ui.UpdateDisplayDynamic(true);
    }

    public void SetTheme(int theme)
    {
        character.SwitchTheme(theme);
        OnThemeChange();
    }

    /// <summary>
    /// The satisfaction message is sent first. CheckAndRemoveBachelors then takes this bachelor
    /// away from any other panel, and those removal messages are free.
    /// </summary>
    public void AssignBachelor(int bachelor)
    {
        isBachelorAssigned = true;
        activeBachelor = bachelor;
        character.SetPerceivedActual(ui.bachelors[bachelor], true, true);

        ui.UpdateStatus(character.ID + " seems " + SatisfactionToString() + " about being matched with " + ui.bachelorNames[activeBachelor] + ".");

        OnBachelorChange();
        ui.CheckAndRemoveBachelors(id, bachelor);
    }

    /// <summary>
    /// The message is built while activeBachelor still names the bachelor being removed. Only the
    /// assigned flag is cleared.
    /// </summary>
    public void RemoveBachelor()
    {
        ui.UpdateStatus(character.ID + " seems " + DisatisfactionToString() + " about being unmatched with " + ui.bachelorNames[activeBachelor] + ".", true);
        isBachelorAssigned = false;
        OnBachelorChange();
    }

    public void OnBachelorChange()
    {
        UpdateDisplayDynamic();
    }

    /// <summary>
    /// Reports satisfaction only when a theme is active and a bachelor is assigned. At startup no
    /// bachelor is set, so ChangeTheme(0) produces no message.
    /// </summary>
    public void OnThemeChange()
    {
        UpdateDisplayDynamic();

        if (character.ActiveTheme > -1 && isBachelorAssigned)
        {
            ui.UpdateStatus("Thinking about " + themeSwitchText[character.ActiveTheme] + ", " + character.ID + " seems " + SatisfactionToString() + " with her match.");
        }
    }

    /// <summary>
    /// Builds the phrase from the theme's prefix and the proposition's true or false word. For
    /// example, Jane with theme 1, proposition 0 and a true value gives "Jane: 'My parents would
    /// find a man like that stable.'"
    /// </summary>
    public void PropToString(int prop)
    {
        if (character.ActiveTheme > -1)
        {
            string statement = character.ID + ": '";
            statement += propQuestionPrep[character.ActiveTheme] + " would find a man like that ";
            if (character.ThematicWorlds[character.ActiveTheme].Alpha[prop])
            {
                statement += propQuestionTrue[prop];
            }
            else
            {
                statement += propQuestionFalse[prop];
            }
            statement += ".'";

            ui.UpdateStatus(statement);
        }
    }

    /// <summary>
    /// The bands use strict comparisons. A satisfaction of 0.6 is "slightly pleased", while exactly
    /// 0.25 falls through to "significantly displeased".
    /// </summary>
    public string SatisfactionToString()
    {
        float satisfaction = character.IntrapersonalSatisfaction();
        if (satisfaction > 0.75f) { return "significantly pleased"; }
        else if (satisfaction > 0.5f) { return "slightly pleased"; }
        else if (satisfaction > 0.25f) { return "slightly displeased"; }
        return "significantly displeased";
    }

    /// <summary>
    /// Inverts satisfaction before applying the same bands. For example, a satisfaction of 0.1
    /// becomes 0.9 and maps to "significantly pleased".
    /// </summary>
    public string DisatisfactionToString()
    {
        float satisfaction = 1f - character.IntrapersonalSatisfaction();
        if (satisfaction > 0.75f) { return "significantly pleased"; }
        else if (satisfaction > 0.5f) { return "slightly pleased"; }
        else if (satisfaction > 0.25f) { return "slightly displeased"; }
        return "significantly displeased";
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
