/*
 * Runs a paged how-to-play popup. Start wires the buttons, animates in, fades in its own blackout
 * and saves "knowhow" to PlayerPrefs. Every page change goes through AnimateUpdateContent, which
 * fades the text out, swaps the thumbnail, body and title from ContentPages, fades it back in and
 * only then clears clicked. Opened from the pause screen it starts on page 0; otherwise it starts
 * on page 1, sets the screen state to Pause and blocks selection. OnDisable either returns to the
 * main screen or re-arms the open PausePopup.
 */
using System.Collections;
using Core;
using Mathfxx;
using UnityEngine;

public class HelpPopup : PopupHelper
{
    [SerializeField]
    ContentPage[] ContentPages;

    [SerializeField]
    UIButton nextButton, previousButton, quitButton;

    [SerializeField]
    UITexture thumbnail;

    [SerializeField]
    UILabel ContentLabel, TitleLabel;

    [SerializeField]
    GameObject PersonalBlackout;

    /// <summary>
    /// Index into ContentPages. clicked stays true for the whole page transition or quit animation.
    /// </summary>
    int currentpage;
    bool clicked;

    void Start()
    {
        Setup();
        StartCoroutine(AnimatePopUp(true, gameObject));
        TweenAlpha.Begin(PersonalBlackout, 0.3f, 1f);
        PlayerPrefsX.SetBool("knowhow", true);
    }

    void Setup()
    {
        currentpage = 0;

        EventDelegate.Set(quitButton.onClick, QuitPopup);
        EventDelegate.Set(nextButton.onClick, ShowNext);
        EventDelegate.Set(previousButton.onClick, ShowPrevious);

        GameManager.Instance.ShowCardLabelsAndSuperParticles(false);

        // The page index depends on where the popup was opened from: 0 when opened from pause, 1
        // otherwise.
        if(ScreenState.Instance.Current == ScreenState.CurrentScreen.Pause)
            StartCoroutine(AnimateUpdateContent(0));
        else
        {
            StartCoroutine(AnimateUpdateContent(1));
            ScreenState.Instance.Current = ScreenState.CurrentScreen.Pause;
            SelectionManager.Instance.SelectionIsBlocked = true;
        }
    }

    void OnDisable()
    {
        // GameObject.Find only finds active objects by name. If PausePopup is still open, its
        // clicked flag is reset so its buttons respond again.
        var go = GameObject.Find("PausePopup");

        if(go == null)
        {
            ScreenState.Instance.Current = ScreenState.CurrentScreen.Main;
            GameManager.Instance.ShowCardLabelsAndSuperParticles(true);
        }
        else
            go.GetComponent<PausePopup>().clicked = false;
    }

    IEnumerator AnimateUpdateContent(int page)
    {
        currentpage = page;
        // Buttons are updated for the new page at once, before the fade finishes.
        UpdateButtons();

        var t = 0f;
        var seconds = 0.1f;

        while(t <= 1f)
        {
            t += Time.deltaTime / seconds;
            // Fades out over 0.1 s. The content is swapped only while the label is hidden.
            ContentLabel.alpha = 1 - t;
            yield return null;
        }

        thumbnail.mainTexture = ContentPages[page]._thumbnail;

        Utils.LocalizeLabel(ContentLabel,
            ContentPages[page]._contentKey, ContentPages[page]._content);

        Utils.LocalizeLabel(TitleLabel,
            ContentPages[page]._titleKey, ContentPages[page]._title);


        t = 0f;
        seconds = 0.3f;

        while(t <= 1f)
        {
            t += Time.deltaTime / seconds;
            ContentLabel.alpha = Easing.EaseOut(t, EasingType.Quadratic);
            yield return null;
        }

        ContentLabel.alpha = 1f;
        // Cleared only after the 0.3 s fade-in, so Next and Previous are ignored until the
        // transition ends.
        clicked = false;
    }

    void UpdateButtons()
    {
        // Page 0 is checked first, so on the first page Previous is off and Next is on; the last
        // page is the reverse.
        if(currentpage < 1)
        {
            ToggleButton(previousButton, false);
            ToggleButton(nextButton, true);
        }
        else if(currentpage == ContentPages.Length - 1)
        {
            ToggleButton(nextButton, false);
            ToggleButton(previousButton, true);
        }
        else
        {
            ToggleButton(nextButton, true);
            ToggleButton(previousButton, true);
        }
    }

    void ToggleButton(UIButton button, bool state)
    {
        // A disabled button is dimmed to 0.3 alpha on its parent sprite and loses its collider, so
        // it cannot be clicked.
        var alpha = state ? 1f : 0.3f;
        button.transform.parent.gameObject.GetComponent<UISprite>().alpha =
            alpha;
        button.gameObject.GetComponent<BoxCollider>().enabled = state;
    }


    void ShowNext()
    {
        if(clicked) return;
        AnimateButtonClick(nextButton.gameObject);
        clicked = true;
        StartCoroutine(AnimateUpdateContent(currentpage + 1));
        PlayButtonSound();
    }

    void ShowPrevious()
    {
        if(clicked) return;
        AnimateButtonClick(previousButton.gameObject);
        clicked = true;
        StartCoroutine(AnimateUpdateContent(currentpage - 1));
        PlayButtonSound();
    }

    void QuitPopup()
    {
        if(clicked) return;
        AnimateButtonClick(quitButton.gameObject);

        MainScreen.Instance.HelpButton.gameObject.SetActive(false);
        SelectionManager.Instance.SelectionIsBlocked = false;
        // clicked is never cleared after quitting, so the popup accepts no further input while it
        // animates out.
        clicked = true;
        PlayButtonSound();
        TweenAlpha.Begin(PersonalBlackout, 0.2f, 0f);
        StartCoroutine(AnimatePopUp(false, gameObject));
    }

    void PlayButtonSound()
    {
        SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true,
            SoundManager.Sources.SFX);
    }

    [System.Serializable]
    class ContentPage
    {
        public Texture _thumbnail;
        public string _content, _title, _contentKey, _titleKey;
    }
}
