/*
 * Turns a right mouse press into the player's talk action while the game runs. AssignBlackboard
 * must be called before the first frame's Update.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {

    private Blackboard blackboard;

    public void AssignBlackboard(Blackboard _blackboard)
    {
        blackboard = _blackboard;
    }

    // Update is called once per frame
    void Update () {
                
        if (blackboard.IsRunning && Input.GetMouseButtonDown(1))
        {
            blackboard.player.OnClickTalk();            
        }

    }
}
