/*
 * Shows a first-run choice between the stock male character on the right and the stock female on
 * the left, loading both prefabs into their nests and keeping one highlighted through
 * groomIsSelected. The side buttons flip that flag and call UpdateButtons, which restyles the
 * buttons and then the characters. The Select button only plays the closing animation; the choice
 * takes effect in OnDisable. Picking the bride rewrites the profile and reloads the scene, while
 * keeping the groom just restarts the main screen animations.
 */
using Core;
using UnityEngine;
using SimpleJSON;

public class CharacterSelectionPopup : PopupHelper
{
	#region Editor variables
	public bool clicked;

	[SerializeField]
	UIButton RightButton;
	[SerializeField]
	UISprite RightButtonBG;
	[SerializeField]
	UISprite RightButtonBorder;
	[SerializeField]
	UILabel RightCACLabel;
	[SerializeField]
	Transform RightCACnest;

	[SerializeField]
	UIButton LeftButton;
	[SerializeField]
	UISprite LeftButtonBG;
	[SerializeField]
	UISprite LeftButtonBorder;
	[SerializeField]
	UILabel LeftCACLabel;
	[SerializeField]
	Transform LeftCACnest;

	[SerializeField]
	UIButton SelectButton;

	[SerializeField]
	GameObject AnimatorNest;
	#endregion
	GameObject Groom;
	Character GroomCac;
	GameObject Bride;
	Character BrideCac;
	/// <summary>
	/// Starts true, so the right side is highlighted when the popup opens.
	/// </summary>
	bool groomIsSelected = true;

	void Start()
	{
		// The first-run flag is cleared as soon as the popup starts, before any choice is made.
		PlayerPrefsX.SetBool("firsttime", false);
		StartCoroutine(AnimatePopUp(true, AnimatorNest, null, true));
		Setup();
	}

	void Setup()
	{	
		CreateCharacters();

		UpdateButtons();

		EventDelegate.Set(RightButton.onClick, OnRightClicked);
		EventDelegate.Set(LeftButton.onClick, OnLeftClicked);		
		EventDelegate.Set(SelectButton.onClick, OnSelectClicked);

		MainScreen.Instance.Blackout.GetComponent<UISprite>().alpha = 1;
	}

	void CreateCharacters()
	{		
		// Each prefab name comes from the character database; if loading that name returns null, a
		// fixed prefab path is used instead.
		string gromMAC = GameHub.Instance.CharacterDB.GetCharacter("stockMale").MainPrefab;
		GameObject gromCAC = Resources.Load<GameObject>("Prefabs/CACs/" + gromMAC);

		if (gromCAC == null) gromCAC = Resources.Load<GameObject>("Prefabs/CACs/CAC_001_GroomBoy");	
		// Parented to its nest with unit scale and zero local position, so it sits wherever the
		// nest is placed.
		Groom = Instantiate(gromCAC);
		Groom.transform.parent = RightCACnest;
		Groom.transform.localScale = Vector3.one;
		Groom.transform.localPosition = Vector3.zero;
		GroomCac = Groom.GetComponent<Character>();
		RightCACLabel.text = GameHub.Instance.CharacterDB.GetCharacter("stockMale").FriendlyName;

		string bridMAC = GameHub.Instance.CharacterDB.GetCharacter("stockFemale").MainPrefab;
		GameObject bridCAC = Resources.Load<GameObject>("Prefabs/CACs/" + bridMAC);

		if (bridCAC == null) bridCAC = Resources.Load<GameObject>("Prefabs/CACs/CAC_002_BrideLady");
		Bride = Instantiate(bridCAC);
		Bride.transform.parent = LeftCACnest;
		Bride.transform.localScale = Vector3.one;
		Bride.transform.localPosition = Vector3.zero;
		BrideCac = Bride.GetComponent<Character>();
		LeftCACLabel.text = GameHub.Instance.CharacterDB.GetCharacter("stockFemale").FriendlyName;
	}

	/// <summary>
	/// The highlighted side gets a white background and a visible border; the other side gets a
	/// dark grey background and no border.
	/// </summary>
	void UpdateButtons()
	{
		Color disabledColor = new Color(64f/255f, 56f/255f, 63f/255f);
		RightButtonBG.color = groomIsSelected ? Color.white : disabledColor;
		RightButtonBorder.gameObject.SetActive(groomIsSelected);

		LeftButtonBG.color = !groomIsSelected ? Color.white : disabledColor;
		LeftButtonBorder.gameObject.SetActive(!groomIsSelected);

		UpdateCharacters();
	}

	void UpdateCharacters()
	{
		// selected and deselected are read from the same flag, so they always hold opposite
		// characters.
		Character selected = groomIsSelected ? GroomCac : BrideCac;
		Character deselected = !groomIsSelected ? GroomCac : BrideCac;

		selected.OpenMouth(false);
		selected.SwitchEyeBrows(false);
		selected.OpenEyes(true);

		deselected.OpenMouth(true);
		deselected.StopTalking();
		deselected.SwitchEyeBrows(true);
		deselected.OpenEyes(false);

		// A tint duration of 0 applies the white and dimmed tints at once.
		StartCoroutine(selected.TintCharacter(Color.white, 0, AnimationCurvesList.Instance.Sinerp));
		StartCoroutine(deselected.TintCharacter(ColorList.Instance.ColorBucket[2], 0, AnimationCurvesList.Instance.Sinerp));
	}

	void OnRightClicked()
	{
		// Taps on the side that is already selected are ignored, so the sound and restyle do not
		// repeat.
		if (!groomIsSelected)
		{
			AnimateButtonClick(RightButton.transform.parent.gameObject, 2);
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true, SoundManager.Sources.SFX);
			groomIsSelected = true;
			UpdateButtons();
		}
	}

	void OnLeftClicked()
	{
		if (groomIsSelected)
		{
			AnimateButtonClick(LeftButton.transform.parent.gameObject, 2);
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true, SoundManager.Sources.SFX);
			groomIsSelected = false;
			UpdateButtons();
		}
	}

	void OnSelectClicked()
	{
		// clicked blocks repeat taps while the closing animation plays.
		if (!clicked)
		{
			AnimateButtonClick(SelectButton.gameObject, 2);
			clicked = true;
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true, SoundManager.Sources.SFX);
			StartCoroutine(AnimatePopUp(false, AnimatorNest, null, true));
		}
	}

	/// <summary>
	/// Runs whenever the component is disabled, including when the popup is destroyed after
	/// closing, so this is where the choice is committed.
	/// </summary>
	void OnDisable()
	{
		if(!groomIsSelected)
		{
			GameHub.Instance.UserProfile.Character = "stockFemale";
			GameHub.Instance.UserProfile.Partner = "stockMale";
			UndestroyableList.Instance.ReloadCurrentScene(false);
		}
		else
		{
			MainScreen.Instance.StartAnimationsCoroutine();
		}
	}
}
