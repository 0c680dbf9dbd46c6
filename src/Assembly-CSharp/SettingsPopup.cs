/*
 * Settings popup that wires its buttons in Setup, animates itself open on Start and marks the
 * screen state as Settings, restoring Main when disabled. The back, restore, review, translation
 * and external-link buttons each get one handler. The clicked flag is armed for the first half
 * second and gates only Quit. Toggling translation flips the stored preference, reapplies the
 * language and reloads the current scene.
 */
using UnityEngine;

public class SettingsPopup : PopupHelper
{
	[SerializeField]
	private GameObject AnimatorNode;

	[SerializeField]
	private GameObject TwitterClickerFX;

	[SerializeField]
	private UIButton BackButton;

	[SerializeField]
	private UIButton RestoreButton;

	[SerializeField]
	private UIButton ReviewButton;

	[SerializeField]
	private UIButton TranslationButton;

	[SerializeField]
	private UIButton TwitterButton;

	[SerializeField]
	private UILabel[] TranslationButtonLabels;

	public UILabel RestoreFeedback;

	private BoxCollider BackButtonCollider;

	private bool clicked;

	/// <summary>
	/// Assigned in Start, so it refers to the most recently started popup.
	/// </summary>
	public static SettingsPopup Instance { get; private set; }

	private void Start()
	{
		Instance = this;
		Setup();
		StartCoroutine(AnimatePopUp(true, AnimatorNode, BackButton.transform.parent.gameObject));
		ScreenState.Instance.Current = ScreenState.CurrentScreen.Settings;
	}

	private void OnDisable()
	{
		ScreenState.Instance.Current = ScreenState.CurrentScreen.Main;
	}

	private void Setup()
	{
		RefreshTranslationButton();
		EventDelegate.Set(BackButton.onClick, Quit);
		EventDelegate.Set(RestoreButton.onClick, OnRestoreClick);
		EventDelegate.Set(ReviewButton.onClick, ReviewApp);
		EventDelegate.Set(TranslationButton.onClick, ToggleTranslations);
		EventDelegate.Set(TwitterButton.onClick, OpenTwitter);
		// Blocks Quit until AllowClick runs 0.5 s later, so a tap during the opening animation is
		// ignored.
		clicked = true;
		Invoke("AllowClick", 0.5f);
	}

	public void Quit()
	{
		if (!clicked)
		{
			AnimateButtonClick(BackButton.gameObject);
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true);
			// Prevents a second Quit while the closing animation runs.
			clicked = true;
			MainScreen.Instance.ReturnToMainScreen();
			StartCoroutine(AnimatePopUp(false, AnimatorNode, BackButton.transform.parent.gameObject));
		}
	}

	private void OnRestoreClick()
	{
		AnimateButtonClick(RestoreButton.gameObject);
		SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true);
		// The restore button is hidden after one press and the feedback label is shown in its
		// place.
		RestoreButton.gameObject.SetActive(false);
		Prime31Manager.Purchaser.RestorePurchases();
		RestoreFeedback.gameObject.SetActive(true);
	}

	private void AllowClick()
	{
		clicked = false;
	}

	private void ReviewApp()
	{
		AnimateButtonClick(ReviewButton.gameObject);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.BrideZo.Wedding");
	}

	private void ToggleTranslations()
	{
		// Blocks Quit while the scene reload is pending.
		clicked = true;
		LocationManager.Instance.IsTranslationAllowed = !LocationManager.Instance.IsTranslationAllowed;
		LocationManager.Instance.SetLanguage();
		// Cleared before the reload so the reloaded scene sees localization as not yet set.
		Localization.localizationHasBeenSet = false;
		UndestroyableList.Instance.ReloadCurrentScene(true);
	}

	private void RefreshTranslationButton()
	{
		// Shown only when LocationManager reports the game as localized; the caption names the
		// action opposite to the current setting.
		TranslationButton.gameObject.SetActive(LocationManager.Instance.IsLocalized);
		string caption = ((!LocationManager.Instance.IsTranslationAllowed) ? "ENABLE TRANSLATION" : "DISABLE TRANSLATION");
		Core.Utils.RenameLabelArray(TranslationButtonLabels, caption);
	}

	private void OpenTwitter()
	{
		Application.OpenURL("https://twitter.com/peltabex");
		// Opens a fixed external page and shows a click effect.
		TwitterClickerFX.SetActive(true);
	}
}
