using UnityEngine;

/// <summary>
/// One action as a character sees it: whether it is available and how satisfied it would leave her.
/// </summary>
public struct ActionData
{
    public Action action;
    public bool available;
    public float satisfaction;

    public ActionData(Action _action, bool _available, float _satisfaction)
    {
        action = _action;
        available = _available;
        satisfaction = _satisfaction;
    }
}
