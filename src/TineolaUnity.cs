/*
 * Runs a standalone matchmaking session on a fixed scenario of three bachelors and three
 * characters, each shown in a CharacterPanel. Start builds the engine, wires each panel to it and
 * to this controller, then does a full display refresh and sets theme 0. Panels report through
 * UpdateStatus, which keeps a five-line log. Every non-free message spends one unit of remaining
 * tea, and once the tea runs out the next non-free message triggers OnGameOver, which reports each
 * character's decision.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TineolaUnity : MonoBehaviour
{
    private Tineola tineola;

    [SerializeField] Text actualWorld;

    [SerializeField] CharacterPanel character1;
    [SerializeField] CharacterPanel character2;
    [SerializeField] CharacterPanel character3;
    private CharacterPanel[] characterPanels;

    [SerializeField] Text statusText;
    private List<string> status;

    private bool loaded;

    private bool gameOver;

    public World[] bachelors;

    public string[] bachelorNames;

    public int remaining;

    // Start is called before the first frame update
    void Start()
    {
        loaded = false;
        gameOver = false;
		// Start's own "No actions taken" message is not free, so play begins with 50.
		remaining = 51;

        string[] themes = new string[] { "Wealthy", "Devout", "Driven" };
        string[] propositions = new string[] { "Personal", "Family", "Societal" };

        // Each World holds one boolean per proposition, in the order Personal, Family, Societal.
        // Each character's worlds are listed by theme in the order of themes.
        World actualWorld = new World(new bool[] { false, false, false });

        World William = new World(new bool[] { true, true, false });
        World Frederick = new World(new bool[] { true, false, true });
        World Charles = new World(new bool[] { false, true, true });
        bachelors = new World[] {William,Frederick,Charles};
        bachelorNames = new string[]{ "William", "Frederick", "Charles" };

        World Fanny_w = new World(new bool[] { true, true, false });
        World Fanny_p = new World(new bool[] { false, true, true });
        World Fanny_d = new World(new bool[] { true, false, false });
        World[] Fanny_ThematicWorlds = new World[] { Fanny_w, Fanny_p, Fanny_d };
        Action[] Fanny_Actions = new Util(null).GenerateActions(propositions.Length);
        Character Fanny = new Character("Fanny",actualWorld, Fanny_ThematicWorlds, Fanny_Actions);

        World Jane_w = new World(new bool[] { false, false, true });
        World Jane_p = new World(new bool[] { true, false, true });
        World Jane_d = new World(new bool[] { true, true, false });
        World[] Jane_ThematicWorlds = new World[] { Jane_w, Jane_p, Jane_d };
        Action[] Jane_Actions = new Util(null).GenerateActions(propositions.Length);
        Character Jane = new Character("Jane", actualWorld, Jane_ThematicWorlds, Jane_Actions);

        World Liz_w = new World(new bool[] { true, false, true });
        World Liz_p = new World(new bool[] { false, true, false });
        World Liz_d = new World(new bool[] { false, true, true });
        World[] Liz_ThematicWorlds = new World[] { Liz_w, Liz_p, Liz_d };
        Action[] Liz_Actions = new Util(null).GenerateActions(propositions.Length);
        Character Liz = new Character("Elizabeth", actualWorld, Liz_ThematicWorlds, Liz_Actions);

        Character[] characters = new Character[] { Fanny, Jane, Liz };

        tineola = new Tineola("Matchmaker", propositions, themes, actualWorld, characters);

        characterPanels = new CharacterPanel[] { character1, character2, character3 };
        // Panels are matched to engine characters by index and given their id, engine and this
        // controller before any display update reads them.
        for (int i = 0; i < tineola.characters.Length; i++)
        {
            characterPanels[i].id = i;
            characterPanels[i].character = tineola.characters[i];
            characterPanels[i].engine = tineola;
            characterPanels[i].ui = this;
        }
		
		// The status list must exist before the first UpdateStatus call, which also refreshes the
		// info text from tineola and bachelors.
		status = new List<string>();
		UpdateStatus("No actions taken");

        UpdateDisplayFull();
        // loaded is set only after the first full display, so OnActualWorldValueChanged ignores
        // events raised during setup.
        loaded = true;

        ChangeTheme(0);
    }

    public void UpdateDisplayFull()
    {
        UpdateDisplayDynamic();
        UpdateDisplayStatic();
    }

    public void UpdateInfoText()
    {
        string info = string.Empty;
        info += "Propositions: [";
        for (int i = 0; i < tineola.propositions.Length; i++)
        {
            info += tineola.propositions[i] + ",";
        }
        info += "]\n\n";

        for (int i = 0; i < bachelors.Length; i++)
        {
            info += bachelorNames[i] + ": " + bachelors[i].ToString() + "\n";
        }

        info += "\n Tea Remaining: " + remaining.ToString() + "\n";

        actualWorld.text = info;
    }

    public void UpdateDisplayDynamic(bool updateToggles = false)
    {
        for (int i = 0; i < tineola.characters.Length; i++)
        {
            characterPanels[i].UpdateDisplayDynamic();
        }
    }

    public void UpdateDisplayStatic()
    {
        UpdateInfoText();

        for (int i = 0; i < tineola.characters.Length; i++)
        {
            characterPanels[i].UpdateDisplayStatic();
        }
    }

    public void OnActualWorldValueChanged(int prop)
    {
        if (loaded)
        {
            UpdateDisplayDynamic();
        }
    }

    public void ChangeTheme(int newTheme)
    {
        for(int i = 0; i < characterPanels.Length; i++)
        {
            characterPanels[i].SetTheme(newTheme);
        }
    }

    /// <summary>
    /// Skips the panel that just took the bachelor, so only other panels holding it lose it.
    /// </summary>
    public void CheckAndRemoveBachelors(int from, int bachelor)
    {
        for(int i = 0; i < characterPanels.Length; i++)
        {
            if(i != from && characterPanels[i].IsBachelorAssigned && characterPanels[i].ActiveBachelor == bachelor)
            {
                characterPanels[i].RemoveBachelor();
            }
        }
    }

    public void AskAbout(int prop)
    {
        for (int i = 0; i < characterPanels.Length; i++)
        {
            characterPanels[i].PropToString(prop);
        }
    }

    /// <summary>
    /// gameOver is set before the first message so that UpdateStatus cannot call OnGameOver again.
    /// A panel accepts only when its bachelor index equals its own position, and any other
    /// assignment is refused.
    /// </summary>
    public void OnGameOver()
    {
        gameOver = true;
        UpdateStatus("You finish your tea, and ask everyone their decisions.");
		
        for(int i = 0; i < characterPanels.Length; i++)
        {
            if (!characterPanels[i].IsBachelorAssigned)
            {
                UpdateStatus(characterPanels[i].character.ID + ": Was not matched to anyone...",true);
            }
            else if (characterPanels[i].ActiveBachelor == i)
            {
                UpdateStatus(characterPanels[i].character.ID + " decides to accept their match!",true);
            }
            else
            {
                UpdateStatus(characterPanels[i].character.ID + " refuses the match.",true);
            }
        }
    }

    /// <summary>
    /// Shows the last five messages. Before game over, each non-free update spends one unit of
    /// remaining. When remaining is 0, the next non-free update ends the game instead, so starting
    /// from 50 after Start, the fifty-first later non-free update ends it.
    /// </summary>
    public void UpdateStatus(string update,bool freeUpdate = false) {
        
		status.Add(update);
        if (status.Count > 5)
        {
            status.RemoveAt(0);
        }

        string fullUpdate = string.Empty;

        for (int i = 0; i < status.Count; i++)
        {
            fullUpdate += status[i] + "\n";
        }

        statusText.text = fullUpdate;

		if (!freeUpdate && !gameOver)
        {
            if (remaining > 0)
            {
                remaining--;

                UpdateInfoText();
            }
            else
            {
                OnGameOver();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
