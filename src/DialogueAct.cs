/*
 * Value type for one dialogue move: the action taken, its axis, and the position on that axis.
 */
using UnityEngine;

public struct DialogueAct
{
    public DialogueActions action;
    public DialogueAxis axis;
    public int position;

    public DialogueAct(DialogueActions _action, DialogueAxis _axis, int _position)
    {
        action = _action;
        axis = _axis;
        position = _position;
    }
}
