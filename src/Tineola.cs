/*
 * Holds a narrative's themes, propositions, actual world and characters, and can describe them all
 * as text. One constructor takes ready-made characters and wires each to the engine through
 * SetEngine; the other builds everything randomly from a seed through Util, creating the actual
 * world before the characters so each one's action target is that world. All generated characters
 * receive the same Action objects.
 */
using UnityEngine;

public class Tineola
{
    public string ID;
    public string[] themes;
    public string[] propositions;
    public World worldActual;
    public Character[] characters;
    public Util utility;
    public int numTurns;
    public int currentTurn;

    public Tineola(string _ID, string[] _themes, string[] _propositions, World _actual, Character[] _characters)
    {
        ID = _ID;
        themes = _themes;
        propositions = _propositions;
        worldActual = _actual;
        characters = _characters;

        utility = new Util(this);

        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].SetEngine(this);
        }
    }

    public Tineola(string _ID, string[] _themes, string[] _propositions, int numChars, int seed)
    {
        ID = _ID;
        themes = _themes;
        propositions = _propositions;

        int propLength = _propositions.Length;
        int themesLength = _themes.Length;

        // The engine is passed while only partly built; Util keeps the reference for
        // GenerateCharacter.
        utility = new Util(this, seed);
        // Generate data for each narrative source
        worldActual = utility.GenerateWorld(propLength);
        characters = new Character[numChars];
        Action[] actions = utility.GenerateActions(propLength);
        for (int i = 0; i < numChars; i++)
        {
            characters[i] = utility.GenerateCharacter(propLength, themesLength, actions);
        }
    }

    // Returns the current state of the Tineola engine
    public string DumpCurrentState()
    {
        string state = "Narrative Constellation: " + ID + "\n\n";
        state += "Actual World: " + worldActual.ToString() + "\n\n";
        for (int i = 0; i < characters.Length; i++)
        {
            state += characters[i].DumpCurrentState() + "\n\n";
        }
        return state;
    }

    // Returns the current state of the Tineola engine and the calculations of its characters
    public string DumpCurrentStateAndCalculations()
    {
        string state = "Narrative Constellation: " + ID + "\n\n";
        state += "Actual World: " + worldActual.ToString() + "\n\n";
        for (int i = 0; i < characters.Length; i++)
        {
            state += characters[i].DumpAdvanced(worldActual, characters) + "\n\n";
        }
        return state;
    }
} // Tineola
