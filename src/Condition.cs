/*
 * Holds a pattern of Beta values, one per proposition, that a World either satisfies or not;
 * DontCare positions always match, and worlds use it to check action preconditions and to write
 * postconditions.
 */
using System.Collections.Generic;
using UnityEngine;

public class Condition
{
    private Beta[] values;
    private float length;

    public Condition(Beta[] _values)
    {
        values = _values;
        length = (float)_values.Length;
    }

    public Beta[] Values
    {
        get { return values; }
    }

    public Beta AlphaToBeta(bool alpha)
    {
        return alpha ? Beta.True : Beta.False;
    }

    public bool Eval(bool alpha, Beta beta)
    {
        if (beta == Beta.DontCare)
        {
            return true;
        }
        return AlphaToBeta(alpha) == beta;
    }

    public bool Eval(World world)
    {
        // Stops at the first mismatch; the world must have at least as many propositions as the
        // pattern.
        for (int i = 0; i < length; i++)
        {
            if (!Eval(world.Alpha[i], values[i]))
            {
                return false;
            }
        }
        return true;
    }

    public string BetaToString(Beta val)
    {
        switch (val)
        {
            case Beta.DontCare:
                return "X";
            case Beta.False:
                return "F";
            case Beta.True:
                return "T";
            default:
                return "?";
        }
    }

    public override string ToString()
    {
        string str = "[";
        for (int i = 0; i < values.Length; i++)
        {
            str += BetaToString(values[i]) + ", ";
        }

        // Removing the last two characters drops the trailing separator, which assumes at least
        // one value.
        return str.Remove(str.Length - 2) + "]";
    }
}
