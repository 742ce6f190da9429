using UnityEngine;

// Changes to the game state.
public enum GameState {
    Start,
    Running,
    Paused,
    End
};

// Changes to menu state
public enum MenuState {
    MainMenu,
    Options,
    Credits,
    Start,
    End,
    Closed,
}

// Player states.
public enum PlayerState {
    talk,
    noTalk,
    Dialogue
}
