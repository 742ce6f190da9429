using UnityEngine;

/// <summary>
/// A pair of values, read as First and Second.
/// </summary>
public class Tuple<T1, T2>
{
    public T1 First;
    public T2 Second;

    public Tuple(T1 _first, T2 _second)
    {
        First = _first;
        Second = _second;
    }
}
