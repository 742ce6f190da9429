/*
 * Runs the full-screen menu as a small state machine. SwitchMenuState resets every button to
 * visible and hides the options panel and title image, then each state sets its texts and hides
 * what it does not use. The three click handlers move between states according to the current one.
 * Show pauses the game through the blackboard before opening a state, and OnBegin closes the menu
 * and starts play. Entering Start always resets the scene through NewGame, whether it is reached
 * from the main menu or from Retry.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
	[SerializeField]
	private GameObject menu;
    
	private Blackboard blackboard;

	private MenuState state;

	[SerializeField]
	private Button leftButton;
	[SerializeField]
	private Button centerButton;
	[SerializeField]
	private Button rightButton;
    
	[SerializeField]
	private Text leftButtonText;
	[SerializeField]
	private Text centerButtonText;
	[SerializeField]
	private Text rightButtonText;
    
	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Text displayText;

    [SerializeField]
    private GameObject options;

    [SerializeField]
    private OptionsMenu optionsMenu;    // child of options

    public OptionsMenu OptionsMenu
    {
        get
        {
            return optionsMenu;
        }
    }

    [SerializeField]
    private GameObject titleImage;
    
	public void AssignBlackboard(Blackboard _blackboard)
	{
		blackboard = _blackboard;
	}

	public void SwitchMenuState(MenuState newState)
	{
		state = newState;

        // The reset comes first so each case only has to hide buttons. Without it, buttons hidden
        // by a previous state would stay hidden.
        leftButton.gameObject.SetActive(true);
        centerButton.gameObject.SetActive(true);
        rightButton.gameObject.SetActive(true);

        options.SetActive(false);
        titleImage.SetActive(false);

        switch (state)
		{
			case MenuState.MainMenu:
                titleText.text = "COMP 559: Final Project";
				displayText.text = string.Empty;
				leftButtonText.text = "Options";
				centerButtonText.text = "Start";
				rightButtonText.text = "Credits";

                titleImage.SetActive(true);
                break;
            case MenuState.Options:
                titleText.text = "Options";
                displayText.text = string.Empty;
                
                leftButton.gameObject.SetActive(false);
                rightButton.gameObject.SetActive(false);

                options.SetActive(true);

                centerButtonText.text = "Back";
                break;
            case MenuState.Credits:
				titleText.text = "Credits";
				displayText.text = "\n\n<i>Design, Implementation</i>\nAlex Doe, Student No.: 000000000\n\n<i>Font</i>\n\"Orkney\" by Sam Rivera\n\n<i>Face Mesh</i>\nJordan Lee\n\n<i>Special Thanks</i>\nPat Morgan, Chris Taylor, Robin Ellis\n\nMade with Unity\n\n";
                
				leftButton.gameObject.SetActive(false);
				rightButton.gameObject.SetActive(false);

				centerButtonText.text = "Back";
				break;
			case MenuState.Start:
				blackboard.NewGame();    // reset the scene

                titleText.text = "Introduction";
				displayText.text = "In <i>Subject and Subjectivity</i>, your goal is to match your three friends with one of three possible bachelors.\n\n<b>Talk</b> with your friends to figure out their ideal bachelor, this is done by <b>steering</b> the conversation.\nIf no-one is talking, <b>right-click</b> to <b>think</b> about new lines of dialogue. When thinking, each of the buttons represent a different <b>direction</b> the conversation could go. Click to guide the conversation in that direction.\n\nClicking the <b>match</b> button while thinking allows you to <b>match</b> the character with a bachelor. Characters will also match themselves if a bachelor seems a good fit, or can even reject their current bachelor!\n\nExperiment and explore the conversation to see if you can find the best bachelor for each character! When you are finished click the <b>end</b> button to head off to the ball and see how everyone's evening went!";

				leftButton.gameObject.SetActive(false);
				rightButton.gameObject.SetActive(false);
				                
				centerButtonText.text = "Begin";
				break;
			// Only the title and button labels are set here. The result text comes from the Show
			// overload that takes a string, which writes it after this switch.
			case MenuState.End:
				titleText.text = "Results";

				leftButtonText.text = "Menu";
				centerButtonText.text = "Retry";
				rightButtonText.text = "Quit";
				break;
		}
	}

	public void Show(MenuState _menuState, string _displayText)
	{
		// pause the game
		blackboard.SwitchState(GameState.Paused);

		SwitchMenuState(_menuState);

		// Written after SwitchMenuState, so the supplied text replaces whatever the state set,
		// including the Start introduction.
		displayText.text = _displayText;
		menu.SetActive(true);
	}

	public void Show(MenuState _menuState)
	{
		// pause the game
		blackboard.SwitchState(GameState.Paused);

		SwitchMenuState(_menuState);

		menu.SetActive(true);
	}

	public void OnCenterButtonClicked()
	{
		// Credits and Options return to the main menu, while End (Retry) and MainMenu go to Start,
		// which resets the scene. A second press while in Start begins play.
		switch (state)
		{
			case MenuState.Credits:
				SwitchMenuState(MenuState.MainMenu);
				break;            
            case MenuState.Options:
                SwitchMenuState(MenuState.MainMenu);
                break;
            case MenuState.End:
				SwitchMenuState(MenuState.Start);
				break;
			case MenuState.MainMenu:
				SwitchMenuState(MenuState.Start);
				break;
			case MenuState.Start:
				OnBegin();
				break;
		}
	}

	public void OnClickLeftButton()
	{
		// The left and right buttons only act in MainMenu and End, the two states where those
		// buttons stay visible.
		switch (state)
		{
			case MenuState.End:
				SwitchMenuState(MenuState.MainMenu);
				break;
			case MenuState.MainMenu:
				SwitchMenuState(MenuState.Options);
				break;
		}
	}

	public void OnClickRightButton()
	{
		switch (state)
		{
			case MenuState.End:
				// Application.Quit has no effect inside the Unity editor; in a built player it
				// closes the application.
				Application.Quit();
				break;
			case MenuState.MainMenu:
				SwitchMenuState(MenuState.Credits);
				break;
		}
	}

	public void OnBegin()
	{
		// hide menu
		// unpause the game
		menu.SetActive(false);
		blackboard.StartGame();
	}
}
