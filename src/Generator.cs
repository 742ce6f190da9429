/*
 * Builds the starting scenario: three bachelor worlds and three characters, each character holding
 * three thematic worlds of three boolean values. GenerateScenario picks a fixed hand-written
 * setup, a balanced one or a fully random one, and falls back to fixed for any other type. The
 * balanced setup builds each character around a distinct bachelor, filling its worlds so that for
 * each property two of the three worlds agree with that bachelor. The random helpers use Unity's
 * integer Random.Range, whose upper bound is exclusive.
 */
using UnityEngine;

public class Generator
{
    // 0-2 (Fanny, Jane, Eliza)
    // 0-2 Bachelors
    // 0-2 props
    // 0-2 themes

    public Generator()
    {

    }

    public Tuple<World[], Character[]> GenerateScenario(GenerationType type)
    {
        switch (type)
        {
            case GenerationType.Fixed:
                return GenerateFixedScenario();                
            case GenerationType.Balanced:
                return GenerateBalancedScenario();
            case GenerationType.Random:
                return GenerateCompletelyRandomScenario();
            default:
                return GenerateFixedScenario();
        }
    }

    /// <summary>
    /// Random.Range(0, 6) yields 0 to 5, one value per permutation of {0, 1, 2}, so each of the six
    /// orderings is equally likely.
    /// </summary>
    private int[] GetRandomOrdering()
    {
        switch (Random.Range(0, 6))
        {
            case 0:
                return new int[] { 0, 1, 2 };
            case 1:
                return new int[] { 0, 2, 1 };
            case 2:
                return new int[] { 1, 2, 0 };
            case 3:
                return new int[] { 1, 0, 2 };
            case 4:
                return new int[] { 2, 1, 0 };
            case 5:
                return new int[] { 2, 0, 1 };
            default:
                return new int[] { 0, 1, 2 };
        }
    }

    /// <summary>
    /// Returns one of the three arrays holding exactly two true values, each equally likely.
    /// </summary>
    private bool[] GetRandomTwoTrueOneFalse()
    {
        switch (Random.Range(0, 3))
        {
            case 0:
                return new bool[] { true, true, false };
            case 1:
                return new bool[] { true, false, true };
            case 2:
                return new bool[] { false, true, true };
            default:
                return new bool[] { true, true, false };
        }
    }

    /// <summary>
    /// Mirrors the helper above: exactly one true value, placed in one of three positions.
    /// </summary>
    private bool[] GetRandomTwoFalseOneTrue()
    {
        switch (Random.Range(0, 3))
        {
            case 0:
                return new bool[] { false, false, true };
            case 1:
                return new bool[] { false, true, false };
            case 2:
                return new bool[] { true, false, false };
            default:
                return new bool[] { false, false, true };
        }
    }

    private bool[] GetRandomMatchingBool(bool value)
    {
        if (value)
        {
            return GetRandomTwoTrueOneFalse();
        }
        else
        {
            return GetRandomTwoFalseOneTrue();
        }
    }

    /// <summary>
    /// Range(0, 2) gives 0 or 1, so true and false are equally likely.
    /// </summary>
    private bool rndBool
    {
        get
        {
            return Random.Range(0, 2) == 1 ? true : false;
        }
    }

    private World GenerateRandomWorld()
    {
        return new World(new bool[] { rndBool, rndBool, rndBool });
    }

    private Character GenerateRandomCharacter(string name)
    {
        // The all-false world is passed to Character first. The three random worlds become the
        // thematic worlds, and no actions are supplied.
        World emptyWorld = new World(new bool[3]);
        World firstWorld = GenerateRandomWorld(), secondWorld = GenerateRandomWorld(), thirdWorld = GenerateRandomWorld();

        World[] _thematicWorlds = new World[] { firstWorld, secondWorld, thirdWorld };
        Action[] _newActions = new Action[] { };

        return new Character(name, emptyWorld, _thematicWorlds, _newActions, null);
    }

    private Character GenerateCharacterForBachelor(string name, bool[] bachelor)
    {
        World emptyWorld = new World(new bool[3]);

        bool[] firstWorld = new bool[3];
        bool[] secondWorld = new bool[3];
        bool[] thirdWorld = new bool[3];
            
        // For each of the three properties, the bachelor's value is spread over the three worlds
        // so that two of them agree with it. Example: a bachelor value of true at a property can
        // give true, false, true across the worlds there.
        for (int alpha = 0; alpha < 3; alpha++)
        {
            bool[] newVals = GetRandomMatchingBool(bachelor[alpha]);

            firstWorld[alpha] = newVals[0];
            secondWorld[alpha] = newVals[1];
            thirdWorld[alpha] = newVals[2];
        }

        World _firstWorld = new World(firstWorld);
        World _secondWorld = new World(secondWorld);
        World _thirdWorld = new World(thirdWorld);

        World[] _thematicWorlds = new World[] { _firstWorld, _secondWorld, _thirdWorld };
        Action[] _newActions = new Action[] { };

        return new Character(name, emptyWorld, _thematicWorlds, _newActions, null);
    }

    public Tuple<World[], Character[]> GenerateBalancedScenario()
    {
        World emptyWorld = new World(new bool[3]);

        // I am going to populate all of the themes with random characteristics for each bachelor, and then create a character around each bachelor
        // this will give the characters random initial preferences, but a bachelor designed to suit their needs.

        World firstWorld = GenerateRandomWorld(), secondWorld = GenerateRandomWorld(), thirdWorld = GenerateRandomWorld();
            
        // The bachelors are random. GetRandomOrdering then maps character i to bachelor values[i],
        // so each bachelor is the basis for exactly one character. With ordering {2, 0, 1}, the
        // first character is built around the third bachelor.
        World[] bachelors = new World[] {firstWorld, secondWorld, thirdWorld};
        int[] values = GetRandomOrdering();

        // Logs the ordering, which records which bachelor each character was built around.
        Debug.Log(values[0] + " " + values[1] + " " + values[2]);

        Character _firstChar = GenerateCharacterForBachelor("Fanny", bachelors[values[0]].Alpha);
        Character _secondChar = GenerateCharacterForBachelor("Jane", bachelors[values[1]].Alpha);
        Character _thirdChar = GenerateCharacterForBachelor("Elizabeth", bachelors[values[2]].Alpha);

        Character[] characters = new Character[] { _firstChar, _secondChar, _thirdChar };

        // The bachelors keep their generated order; only the character-to-bachelor mapping is
        // shuffled.
        return new Tuple<World[], Character[]>(bachelors, characters);
    }

    private Tuple<World[], Character[]> GenerateCompletelyRandomScenario()
    {
        World emptyWorld = new World(new bool[3]);

        World firstWorld = GenerateRandomWorld(), secondWorld = GenerateRandomWorld(), thirdWorld = GenerateRandomWorld();
        World[] bachelors = new World[] { firstWorld, secondWorld, thirdWorld };

        Character thirdChar = GenerateRandomCharacter("Fanny");

        Character firstChar = GenerateRandomCharacter("Jane");

        Character secondChar = GenerateRandomCharacter("Elizabeth");

        // The array order follows the first, second and third names generated above. Bachelors and
        // characters are generated independently here, so no character is built around any
        // bachelor.
        Character[] characters = new Character[] { thirdChar, firstChar, secondChar };

        return new Tuple<World[], Character[]>(bachelors, characters);
    }

    private Tuple<World[], Character[]> GenerateFixedScenario()
    {
        World emptyWorld = new World(new bool[] { false, false, false });

        // Any character that thinks About a theme will like Bachelor 1
        World firstWorld = new World(new bool[] { true, true, false });

        // Any character that thinks About a theme will like Bachelor 2
        World secondWorld = new World(new bool[] { true, false, true });

        // Any character that thinks About a theme will like Bachelor 3
        World thirdWorld = new World(new bool[] { false, true, true });

        // Bachelor index 0, 1, 2 pairs with character index 0, 1, 2 in the characters array below.
        World[] bachelors = new World[] { firstWorld, secondWorld, thirdWorld };

        // Fanny always likes the first bachelor
        World firstCharFirstWorld = new World(new bool[] { true, true, false });
        // Taking the majority value per property across these three worlds gives {true, true,
        // false}, the same vector as the first bachelor. The other two characters follow the same
        // rule for their bachelors.
        World firstCharSecondWorld = new World(new bool[] { false, true, true });
        World firstCharThirdWorld = new World(new bool[] { true, false, false });
        World[] fannysThematicWorlds = new World[] { firstCharFirstWorld, firstCharSecondWorld, firstCharThirdWorld };

        // Define actions
        Action[] nilActions = new Action[] { };

        Character thirdChar = new Character("Fanny", emptyWorld, fannysThematicWorlds, nilActions, null);

        // Jane also likes the second bachelor
        World secondCharFirstWorld = new World(new bool[] { false, false, true });
        World secondCharSecondWorld = new World(new bool[] { true, false, true });
        World secondCharThirdWorld = new World(new bool[] { true, true, false });

        Character firstChar = new Character("Jane", emptyWorld, new World[] { secondCharFirstWorld, secondCharSecondWorld, secondCharThirdWorld }, nilActions, null);

        // Elizabeth likes the third bachelor
        World thirdCharFirstWorld = new World(new bool[] { true, false, true });
        World thirdCharSecondWorld = new World(new bool[] { false, true, false });
        World thirdCharThirdWorld = new World(new bool[] { false, true, true });

        Character secondChar = new Character("Elizabeth", emptyWorld, new World[] { thirdCharFirstWorld, thirdCharSecondWorld, thirdCharThirdWorld }, nilActions, null);

        // All characters have a different theme for their preference.
        // The -only one- characters theme that matches each bachelor is emergent in nature
        Character[] characters = new Character[] { thirdChar, firstChar, secondChar };

        return new Tuple<World[], Character[]>(bachelors, characters);
    }
}
