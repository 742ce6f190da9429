/*
 * Stores a world state as a boolean array and compares, changes or simulates it. Similarity is the
 * share of positions where two worlds agree, Simulate predicts the result of Beta values without
 * changing the world, and precondition checks and postcondition writes go through Condition
 * values.
 */
using System.Collections.Generic;
using UnityEngine;

public class World
{
    // Representation of an arbitrary world state
    private bool[] alpha;

    // Other properties
    private int length;
    private float lengthF;

    // Constructor
    public World(bool[] _alpha)
    {
        // The array is kept by reference, so outside changes to it show up in this world.
        alpha = _alpha;

        // Assign Other Properties
        length = alpha.Length;
        // Float length cached as Similarity's divisor; the setters never change the array size, so
        // it stays valid.
        lengthF = (float)alpha.Length;
    }

    // Accessor methods
    public bool[] Alpha { get { return alpha; } }
    public int Length { get { return length; } }

    public bool GetAlpha(int pos)
    {
        return alpha[pos];
    }

    // Setter sets a single value in the world
    public void SetAlpha(int pos, bool val)
    {
        alpha[pos] = val;
    }

    public void SetAlpha(int pos, Beta val)
    {
        // DontCare leaves the position unchanged.
        if (val != Beta.DontCare)
        {
            alpha[pos] = (val == Beta.True);
        }
    }

    public void SetAlpha(bool[] newVals)
    {
        // Writes into the existing array position by position, so newVals may be shorter than the
        // world but not longer.
        for (int i = 0; i < newVals.Length; i++)
        {
            SetAlpha(i, newVals[i]);
        }
    }

    public void SetAlpha(Beta[] newVals)
    {
        for (int i = 0; i < newVals.Length; i++)
        {
            SetAlpha(i, newVals[i]);
        }
    }

    public Beta AlphaToBeta(bool alpha)
    {
        return alpha ? Beta.True : Beta.False;
    }

    public bool Match(bool alpha1, bool alpha2)
    {
        return alpha1 == alpha2;
    }

    public bool Match(bool alpha, Beta beta)
    {
        if (beta == Beta.DontCare)
        {
            return true;
        }
        return (AlphaToBeta(alpha) == beta);
    }

    // Eval an alpha comparison
    public float Eval(bool alpha1, bool alpha2)
    {
        return (Match(alpha1, alpha2)) ? 1.0f : 0.0f;
    }

    // Eval a sub-world alpha comparison
    public float Eval(bool[] alpha1, bool[] alpha2)
    {
        float score = 0.0f;
        // Counts matching positions over alpha1's length; alpha2 must be at least as long.
        for (int i = 0; i < alpha1.Length; i++)
        {
            score += Eval(alpha1[i], alpha2[i]);
        }
        return score;
    }

    // Simulate a new world state
    public bool[] Simulate(Beta[] newVals)
    {
        // Returns a new array: DontCare keeps the current value and True or False overrides it, so
        // [T, F] with [DontCare, True] gives [T, T].
        bool[] simAlphas = new bool[length];
        for (int i = 0; i < length; i++)
        {
            if (newVals[i] == Beta.DontCare)
            {
                simAlphas[i] = alpha[i];
            }
            else
            {
                simAlphas[i] = (newVals[i] == Beta.True);
            }
        }
        return simAlphas;
    }

    // Simulate a new world state
    public bool[] Simulate(Condition postcondition)
    {
        return Simulate(postcondition.Values);
    }

    public float Similarity(World other)
    {
        // Divides by this world's length: [T, F, T] against [T, T, T] gives 2 / 3 ≈ 0.667.
        return (Eval(alpha, other.Alpha) / lengthF);
    }

    public float Similarity(bool[] otherAlpha)
    {
        return (Eval(alpha, otherAlpha) / lengthF);
    }

    public float Difference(World other)
    {
        return 1 - Similarity(other);
    }

    public float Difference(bool[] otherAlpha)
    {
        return 1 - Similarity(otherAlpha);
    }

    public override string ToString()
    {
        string str = "[";
        for (int i = 0; i < alpha.Length; i++)
        {
            str += alpha[i].ToString() + ", ";
        }
        // Assumes a non-empty world, since the trailing separator is removed.
        return str.Remove(str.Length - 2) + "]";
    }

    public bool CheckPreconditions(Condition pre)
    {
        return pre.Eval(this);
    }

    public void ApplyPostconditions(Condition post)
    {
        SetAlpha(post.Values);
    }
} // World
