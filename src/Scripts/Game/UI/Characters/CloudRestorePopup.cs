/*
 * Offers to continue from cloud save data or start fresh, reading the profile and unlocks JSON
 * from static fields that this class only reads. Continue writes both into local storage and
 * reloads the scene. New Game needs a second tap on the revealed confirmation button, which turns
 * the cloud switch off and closes the popup. Meanwhile a coroutine waits for the profile data so
 * it can show the saved level title.
 */
using Core;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class CloudRestorePopup : PopupHelper
{
	#region Editor variables
	[SerializeField]
	GameObject animatorNode;
	[SerializeField]
	UIButton ContinueButton;
	[SerializeField]
	UIButton NewGameButton;
	[SerializeField]
	UIButton ConfirmationButton;
	[SerializeField]
	UILabel levelLabel;
	#endregion

	#region Other variables
	bool clicked;
	public static string ProfileData;
	public static string UnlocksData;
	#endregion

	void Start()
	{
		Setup();
		StartCoroutine(AnimatePopUp(true, animatorNode, null, true));
	}

	void Setup()
	{	
		// Screen state is Pause while the popup is up and goes back to Main in OnDisable.
		ScreenState.Instance.Current = ScreenState.CurrentScreen.Pause;
		ConfirmationButton.gameObject.SetActive(false);
		StartCoroutine(LoadCloudLevelDisplay());

		EventDelegate.Set(ContinueButton.onClick, OnContinueClicked);
		EventDelegate.Set(NewGameButton.onClick, OnNewGameClicked);
		EventDelegate.Set(ConfirmationButton.onClick, OnConfirmedClicked);

	}

	void OnContinueClicked()
	{
		// Continue does nothing until both payloads are present, and it does not set clicked, so
		// it still works once the data arrives.
		if (string.IsNullOrEmpty(ProfileData) || string.IsNullOrEmpty(UnlocksData))
		{
			return;
		}

		if (!clicked)
		{
			AnimateButtonClick(ContinueButton.gameObject, 2);
			clicked = true;
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true, SoundManager.Sources.SFX);
			LoadCloudProgress();
		}
	}

	void OnNewGameClicked()
	{
		if (!clicked)
		{
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true, SoundManager.Sources.SFX);
			// Swaps New Game for the confirmation button, making a fresh start a two-tap action.
			ConfirmationButton.gameObject.SetActive(true);
			NewGameButton.gameObject.SetActive(false);
		}
	}

	void OnConfirmedClicked()
	{
		if (!clicked)
		{
			clicked = true;
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true, SoundManager.Sources.SFX);
			CloudSaver.Instance.SwitchCloud(false);
			ClosePopup();
		}
	}

	void ClosePopup()
	{
		SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true, SoundManager.Sources.SFX);
		StartCoroutine(AnimatePopUp(false, animatorNode, null, true));
	}

	void OnDisable()
	{
		ScreenState.Instance.Current = ScreenState.CurrentScreen.Main;
	}

	void LoadCloudProgress()
	{
		// Both saves are written before the scene reload.
		GameHub.Instance.UserProfile.ForceSave(ProfileData);
		GameHub.Instance.UnlocksManager.ForceSave(UnlocksData);

		UndestroyableList.Instance.ReloadCurrentScene(false);
	}

	IEnumerator LoadCloudLevelDisplay()
	{
		// Waits at most 200 frames for ProfileData; if it is still empty, the level label is left
		// unchanged.
		int safety = 0;
		while (safety < 200)
		{
			if (!string.IsNullOrEmpty(ProfileData))
				break;

			safety++;
			yield return null;
		}		

		if (string.IsNullOrEmpty(ProfileData)) // cancel if ProfileData is invalid
			yield break;		

		// calculate actual level
		int level = JSON.Parse(ProfileData)["timesPlayed"].AsInt;
		// Clamps timesPlayed to the last level index. For example, timesPlayed 3 shows level index
		// 3 with the key "level4", and any value past the end shows the last level.
		level = Mathf.Min(LevelManager.Instance.LevelsArray.Length-1, level);
		string title = LevelManager.Instance.LevelsArray[level].LevelTitle;
		string titlekey = "level" + (level + 1).ToString();
		Utils.LocalizeLabel(levelLabel, titlekey, title.ToString());
	}
}
