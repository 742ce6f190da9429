/*
 * Produces random worlds, characters and conditions and a fixed action set for the engine's
 * generated constellation. A seeded System.Random makes the sequence repeatable, and characters
 * take sequential identifiers from a counter.
 */
using UnityEngine;

public class Util
{
    private System.Random random;
    private int currentGeneration;
    private Tineola engine;

    public Util(Tineola _engine)
    {
        engine = _engine;
        random = new System.Random();
        currentGeneration = 0;
    }

    public Util(Tineola _engine, int seed)
    {
        engine = _engine;
        random = new System.Random(seed);
        currentGeneration = 0;
    }

    // Generators
    public bool[] GenerateBoolArray(int size)
    {
        bool[] array = new bool[size];
        for (int i = 0; i < size; i++)
        {
            // Next(0, 2) returns 0 or 1, so each value is true about half the time.
            array[i] = random.Next(0, 2) < 1;
        }
        return array;
    }

    public World GenerateWorld(int size)
    {
        return new World(GenerateBoolArray(size));
    }

    public Character GenerateCharacter(int propSize, int themeSize, Action[] actions)
    {
        // Incrementing first makes the first identifier "1".
        currentGeneration++;
        World perceivedActual = GenerateWorld(propSize);
        World[] thematicWorlds = new World[themeSize];
        for (int i = 0; i < thematicWorlds.Length; i++)
        {
            thematicWorlds[i] = GenerateWorld(propSize);
        }
        return new Character(currentGeneration.ToString(), perceivedActual, thematicWorlds, actions, engine);
    }

    public Action[] GenerateActions(int propSize)
    {
        // Two actions per proposition, each built from two single-position conditions: index 2i
        // with True then False at position i, index 2i+1 with False then True; two propositions
        // give four actions.
        Action[] actions = new Action[2 * propSize];
        for (int i = 0; i < propSize; i++)
        {
            Condition withTrue = GenerateCondition(Beta.True, i, propSize);
            Condition withFalse = GenerateCondition(Beta.False, i, propSize);
            actions[i * 2] = new Action(withTrue, withFalse, null);


            Condition pre = GenerateCondition(Beta.False, i, propSize);
            Condition post = GenerateCondition(Beta.True, i, propSize);
            actions[(i * 2) + 1] = new Action(pre, post, null);
        }
        return actions;
    }

    public Condition GenerateCondition(Beta val, int position, int size)
    {
        // Only position is constrained; every other proposition is DontCare.
        Beta[] newVals = new Beta[size];
        for (int j = 0; j < size; j++)
        {
            if (j == position)
            {
                newVals[j] = val;
            }
            else
            {
                newVals[j] = Beta.DontCare;
            }
        }
        return new Condition(newVals);
    }
}
