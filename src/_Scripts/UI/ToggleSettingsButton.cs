/*
 * A single settings switch whose buttonType picks what it controls. That is either music or
 * sound-effect availability in SoundManager, or the stored "suggest" and "colorblind" preferences.
 * A press flips the setting at its source. UpdateSwitchState then reads the value back and shows
 * the child named On or Off to match.
 */
using UnityEngine;
using Core;

public class ToggleSettingsButton : MonoBehaviour
{
    public enum SoundType
    {
        Music,
        SFX,
        Suggest,
        ColorBlind
    }
    #region Variables

    /// <summary>
    /// Mirrors the current setting. Every UpdateSwitchState call rewrites it from its source, so
    /// setting it from outside has no lasting effect.
    /// </summary>
    public bool state;
    GameObject IsOnContent;
    GameObject IsOffContent;

    #endregion

    #region PROPERTIES

    public SoundType buttonType;

    #endregion

    #region EDITOR METHODS

    void Awake()
    {
        Setup();
    }

    #endregion

    #region SETUP

    void Setup()
    {
        IsOnContent = Utils.FindObject(gameObject, "On");
        IsOffContent = Utils.FindObject(gameObject, "Off");
        UpdateSwitchState();
    }

    #endregion

    #region COMMMANDS

    /// <summary>
    /// Acts on press down rather than release, through NGUI's OnPress message; releases are
    /// ignored.
    /// </summary>
    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal);
            switch(buttonType)
            {
                case SoundType.Music:
                case SoundType.SFX:
                    ToggleSound();
                    break;
                case SoundType.Suggest:
                    ToggleSuggestion();
                    break;
                case SoundType.ColorBlind:
                    ToggleColorBlind();
                    break;
            }
        }
    }

    void ToggleSound()
    {
        if (buttonType == SoundType.Music)
        {
            SoundManager.Instance.SetMusicAvailability(!SoundManager.Instance.IsMusicAvailable);
        }
        else
        {
            SoundManager.Instance.SetSfxAvailability(!SoundManager.Instance.IsSfxAvailable);
        }
        UpdateSwitchState();
    }

    void UpdateSwitchState()
    {
        switch(buttonType)
        {
            case SoundType.Music:
            case SoundType.SFX:
                state = buttonType == SoundType.Music ? SoundManager.Instance.IsMusicAvailable : SoundManager.Instance.IsSfxAvailable;
                break;
            case SoundType.Suggest:
                // Missing keys fall back to suggestions on and color-blind mode off.
                state = PlayerPrefsX.GetBool("suggest", true);
                break;
            case SoundType.ColorBlind:
                state = PlayerPrefsX.GetBool("colorblind", false);
                break;
        }
        IsOnContent.SetActive(state);
        IsOffContent.SetActive(!state);
    }

    /// <summary>
    /// Writes the inverse of state and then re-reads it, so afterwards state holds the new value.
    /// Turning suggestions off also clears SuggestionIsAvailable; turning them on leaves it
    /// unchanged.
    /// </summary>
    void ToggleSuggestion()
    {
        PlayerPrefsX.SetBool("suggest", !state);
        UpdateSwitchState();
        if (!state)
            GameManager.Instance.SuggestionIsAvailable = false;
    }

    void ToggleColorBlind()
    {
        PlayerPrefsX.SetBool("colorblind", !state);
        UpdateSwitchState();
        // state has already been refreshed at this point, so the tiles receive the new setting.
        GameManager.Instance.SwitchTilesToColorBlind(state);
    }

    #endregion
}
