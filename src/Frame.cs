/*
 * Pairs a dialogue axis with a position on it.
 */
using UnityEngine;
public struct Frame
{
    public DialogueAxis axis;
    public int position;

    public Frame(DialogueAxis _axis, int _position)
    {
        axis = _axis;
        position = _position;
    }
}
