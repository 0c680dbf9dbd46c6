/*
 * Popup offering to continue a saved game or start over. On Start it marks the screen as paused,
 * labels the saved level, wires both buttons and slides in. A button acts through the game saver,
 * then slides the popup out, and the base outro destroys it. OnDisable then fades out the main
 * screen blackout and returns the screen state to Main.
 */
using Core;
using Mathfxx;
using UnityEngine;

public class RestoreProgressPopup : PopupHelper
{
    [SerializeField] private GameObject animatorNode;
    [SerializeField] private UIButton ContinueButton;
    [SerializeField] private UIButton NewGameButton;
    [SerializeField] private UILabel levelLabel;
    /// <summary>
    /// Shared by both buttons, so only the first click on either one takes effect.
    /// </summary>
    private bool clicked = false;

    private void Start()
    {
        Setup();
        StartCoroutine(AnimatePopUp(true, animatorNode));
    }

    private void Setup()
    {
        ScreenState.Instance.Current = ScreenState.CurrentScreen.Pause;

        // The saved level is zero-based: it indexes LevelsArray directly and is shown plus one, so
        // level 0 uses the key "level1".
        int availableLevel = GameHub.Instance.GameSaver.Level();
        string levelTitle = LevelManager.Instance.LevelsArray[availableLevel].LevelTitle;
        string title = "level" + (availableLevel + 1).ToString();
        Utils.LocalizeLabel(levelLabel, title, levelTitle);

        EventDelegate.Set(ContinueButton.onClick, OnContinueClicked);
        EventDelegate.Set(NewGameButton.onClick, OnNewGameClicked);

    }

    private void OnContinueClicked()
    {
        if (!clicked)
        {
            AnimateButtonClick(ContinueButton.gameObject);
            clicked = true;
            SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal);
            // The saved game is loaded before the outro animation starts.
            GameHub.Instance.GameSaver.LoadGame();
            ClosePopup();
        }
    }

    private void OnNewGameClicked()
    {
        if (!clicked)
        {
            clicked = true;
            AnimateButtonClick(NewGameButton.gameObject);
            SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal);
            // Starting over wipes the saved progress before the popup closes.
            GameHub.Instance.GameSaver.ClearSavedProgress();
            ClosePopup();
        }
    }

    private void ClosePopup()
    {
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh);
        StartCoroutine(AnimatePopUp(false, animatorNode));
    }

    private void OnDisable()
    {
        TweenAlpha.Begin(MainScreen.Instance.Blackout, 0.5f, 0f, 0f);
        ScreenState.Instance.Current = ScreenState.CurrentScreen.Main;
    }
}
