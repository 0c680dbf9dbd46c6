/*
 * Runs the pause menu. Start sets the screen state to Pause, wires four buttons, animates in,
 * fades in the high-score panel and blackout, blocks selection and hides card labels. Resume
 * animates out and unblocks selection. Quitting takes two presses: the first swaps in
 * ReallyQuitButton, and the second clears saved progress, fades to black and reloads the scene
 * after 0.3 s. How to play opens HelpPopup, which resets clicked when it closes.
 */
using UnityEngine;
using Core;

public class PausePopup : PopupHelper
{
    /// <summary>
    /// Public so HelpPopup.OnDisable can set it back to false.
    /// </summary>
    public bool clicked;

    [SerializeField]
    UIButton ResumeButton, QuitButon, ReallyQuitButton, HowToPlayButton;

    [SerializeField]
    GameObject Blackout;

    void Start()
    {
        Setup();
        PauseGame();
    }

    void Setup()
    {
        ScreenState.Instance.Current = ScreenState.CurrentScreen.Pause;
        EventDelegate.Set(ResumeButton.onClick, OnResumeClick);
        EventDelegate.Set(QuitButon.onClick, OnQuitClick);
        EventDelegate.Set(ReallyQuitButton.onClick, OnReallyQuitClick);
        EventDelegate.Set(HowToPlayButton.onClick, OnHowToPlayButton);
        StartCoroutine(AnimatePopUp(true, gameObject));
        TweenAlpha.Begin(MainScreen.Instance.HighScorePanel, 0.3f, 1f);
    }


    /// <summary>
    /// Restores the main state and card labels whenever the popup is disabled, including when it is
    /// destroyed by the scene reload.
    /// </summary>
    void OnDisable()
    {
        ScreenState.Instance.Current = ScreenState.CurrentScreen.Main;
        TweenAlpha.Begin(MainScreen.Instance.HighScorePanel, 0.3f, 0f);
        GameManager.Instance.ShowCardLabelsAndSuperParticles(true);
    }

    public void OnResumeClick()
    {
        if(clicked) return;
        AnimateButtonClick(ResumeButton.gameObject);
        SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true, SoundManager.Sources.SFX);
        clicked = true;
        StartCoroutine(AnimatePopUp(false, gameObject));
        TweenAlpha.Begin(MainScreen.Instance.Blackout, 0.3f, 0f);
        SelectionManager.Instance.SelectionIsBlocked = false;
    }

    /// <summary>
    /// Has no clicked guard, because it only swaps which quit button is visible.
    /// </summary>
    void OnQuitClick()
    {
        SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true, SoundManager.Sources.SFX);
        QuitButon.gameObject.SetActive(false);
        ReallyQuitButton.gameObject.SetActive(true);
    }

    void OnReallyQuitClick()
    {
        if(clicked) return;
        GameHub.Instance.GameSaver.ClearSavedProgress();
        clicked = true;
        SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true, SoundManager.Sources.SFX);
        GameHub.Instance.UserProfile.TimesPlayed--;
        TweenAlpha.Begin(Blackout, 0.3f, 1f);
        // Invoke calls the method by its string name; the 0.3 s delay matches the blackout fade.
        Invoke("CallTheQuitsForReals", 0.3f);
    }

    void OnHowToPlayButton()
    {
        if(clicked) return;
        AnimateButtonClick(HowToPlayButton.gameObject);
        SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true, SoundManager.Sources.SFX);
        clicked = true;
        // clicked stays true while help is open and is cleared by HelpPopup on disable.
        LoadPrefab("HelpPopup", MainScreen.Instance.PopupNest, true);
    }

    void PauseGame()
    {
        // The blackout goes to 0.95 alpha, not fully opaque, so the board stays faintly visible.
        TweenAlpha.Begin(MainScreen.Instance.Blackout, 0.3f, 0.95f);
        SelectionManager.Instance.SelectionIsBlocked = true;
        GameManager.Instance.ShowCardLabelsAndSuperParticles(false);
    }

    void CallTheQuitsForReals()
    {
        UndestroyableList.Instance.ReloadCurrentScene(true);
    }
}
