/*
 * Plays the gift reveal: a gift drops in, the next tap in the lower part of the screen opens it,
 * and the character chosen during Setup appears. LoadCharacter rolls whether the gift is a new
 * unlock or a repeat and spends one gift either way, except when a new roll lands on the stock
 * male. A new character offers Select, which makes it the profile's character; a repeat is dimmed,
 * pays a coin reward straight into the profile and offers Collect. Every exit fades Blackout in
 * and reloads the current scene.
 */
using System;
using Core;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Debug = Core.Debug;

public class CollectionPopup : PopupHelper
{
	#region Editor variables
	#pragma warning disable 0649
	[SerializeField]
	GameObject Gift;
	[SerializeField]
	GameObject NewCharacter;
	[SerializeField]
	GameObject Shadow;
	[SerializeField]
	GameObject GodStuff;
	[SerializeField]
	GameObject TapLabel;
	[SerializeField]
	GameObject OpenedGift;
	[SerializeField]
	GameObject NewContent;
	[SerializeField]
	GameObject Blackout;
	[SerializeField]
	UIButton SelectButton;
	[SerializeField]
	UIButton CollectButton;
	[SerializeField]
	UIButton BackButton;
	[SerializeField]
	UILabel[] CacName;
	[SerializeField]
	UILabel[] UnlockedLabel;
	[SerializeField]
    UILabel[] CoinsLabel;
	[SerializeField]
	ParticleSystem[] OpenParticles;
	#pragma warning restore 0649
	#endregion

	#region Other_variables
	/// <summary>
	/// Covers the lower 80% of the screen in pixels; Input.mousePosition measures from the
	/// bottom-left, so taps in the top fifth do not open the gift.
	/// </summary>
	Rect clickableArea;
	/// <summary>
	/// Opening gate: set to true 0.8 s after the drop ends and cleared by OpenGift, so the gift
	/// opens only once.
	/// </summary>
	bool click;
	/// <summary>
	/// Set by LoadCharacter on the repeat branch, and it chooses the reward path in
	/// AnimateOpenGift.
	/// </summary>
	bool repeatedCharacter;
	CharacterData _cacData;
	bool clicked;
	#endregion

	void Start()
	{
		Setup();
		StartCoroutine(AnimateGiftIn());

	}

	void Update()
	{
		// Gift taps are ignored while the screen state is Ads.
		if (click && Input.GetMouseButtonDown(0) && clickableArea.Contains(Input.mousePosition) && ScreenState.Instance.Current != ScreenState.CurrentScreen.Ads)
		{
			OpenGift();
		}
	}

	#region Setters
	protected void Setup()
	{
		clickableArea = new Rect(0,0,Screen.width, Screen.height * 0.8f);

		EventDelegate.Set(BackButton.onClick, QuitPopup);
		// Back stays hidden until the gift opens.
		BackButton.gameObject.SetActive(false);
		EventDelegate.Set(SelectButton.onClick, SelectNewCharacter);
		EventDelegate.Set(CollectButton.onClick, CollectCoins);

		// The character is chosen and built here, before the drop starts, so _cacData and
		// NewCharacter are ready for AnimateOpenGift.
		LoadCharacter();
	}	

	#endregion
	#region Animation
	IEnumerator AnimateGiftIn()
	{
		// t advances by deltaTime divided by the duration, so the drop lasts about one second; the
		// last pass evaluates t slightly above 1.
		float seconds = 1.0f, t = 0f;
		Vector3 giftSavedPos = Gift.transform.localPosition;
		// Starts at local y 750 directly above the resting spot and moves down along the Drop
		// curve while the shadow fades in with it.
		Vector3 offscreen = new Vector3(giftSavedPos.x, 750f, 0);
		UISprite shadow = Shadow.GetComponent<UISprite>();
		float shadowalpha = shadow.alpha;
		while (t <= 1)
		{
			t += Time.deltaTime / seconds;
			shadow.alpha = Mathf.Lerp(0, shadowalpha, AnimationCurvesList.Instance.Drop.Evaluate(t));
			Gift.transform.localPosition = Vector3.Lerp(offscreen, giftSavedPos, AnimationCurvesList.Instance.Drop.Evaluate(t));
			Gift.transform.localScale = Vector3.Lerp(Vector3x.SquishyY, Vector3x.SquishyX, AnimationCurvesList.Instance.SquishyScale.Evaluate(t));
			yield return null;
		}

		yield return new WaitForSeconds(0.8f);
		click = true;
	}

	void OpenGift()
	{
		if (click)
		{
			SoundManager.Instance.PlaySfx(SoundManager.Clips.Explosion, false, SoundManager.Sources.SFX);
			SoundManager.Instance.PlaySfx(SoundManager.Clips.Complete, false, SoundManager.Sources.SFX);
			SoundManager.Instance.PlaySfx(SoundManager.Clips.Woohoo, false, SoundManager.Sources.SFX);
			StartCoroutine(AnimateOpenGift());
			BackButton.gameObject.SetActive(true);
		}
		click = false;
	}

	IEnumerator AnimateOpenGift()
	{
		TweenAlpha.Begin(TapLabel, 0.5f, 0, 0);
		OpenedGift.SetActive(true);
		GodStuff.SetActive(true);
		OpenParticles[0].Emit(50);
		OpenParticles[1].Emit(120);
        TweenAlpha.Begin(Gift, 0.2f, 0, 0);
        TweenScale.Begin(Shadow, 0.3f, (Vector3.one * 0.5f));
        TweenAlpha.Begin(Shadow, 0.3f, 0.4f, 0);


        Character NewCac = NewCharacter.GetComponent<Character>();
		NewCac.OpenEyes(true);
		NewCac.SwitchEyeBrows(false);
		NewCac.OpenMouth(true);
		NewCac.WaveArms();
		// Props whose name lacks "Show" are hidden during the reveal.
		if (!NewCac.Prop.name.Contains("Show"))
			NewCac.Prop.SetActive(false);

		Utils.RenameLabelArray(CacName, _cacData.FriendlyName.ToUpper());
		

		// New characters get the Select button after 2 s; repeats go through the dim, reward and
		// Collect sequence.
		if (!repeatedCharacter)
        {
			yield return new WaitForSeconds(2.0f);
			SelectButton.gameObject.SetActive(true);
        }
        else
        {
			yield return new WaitForSeconds(0.5f);
			Character character = NewCharacter.GetComponent<Character>();

			Color color = new Color(80 / 255f, 60 / 255f, 60 / 255f);
			StartCoroutine(character.TintCharacter(color, 1f, AnimationCurvesList.Instance.Sinerp));

			yield return new WaitForSeconds(2.0f);
			TweenAlpha.Begin(character.transform.parent.gameObject, 0.5f, 0.2f);
			TweenColor.Begin(UnlockedLabel[0].gameObject, 2.0f, new Color(255f/255f,54f/255f,89f/255f));
			int reward = CoinReward();
			Utils.RenameLabelArray(CoinsLabel, reward.ToString());
			CoinsLabel[0].gameObject.SetActive(true);
			SoundManager.Instance.PlaySfx(SoundManager.Clips.Laser, false, SoundManager.Sources.SFX);

			// Gold is credited here during the animation, so Collect only closes the screen.
			GameHub.Instance.UserProfile.Gold += reward;
			yield return new WaitForSeconds(1.0f);
			CollectButton.gameObject.SetActive(true);
        }
		
	}

	void UnlockNewCharacter()
	{
		// A new roll that returns the stock male adds no unlock and spends no gift.
		if(_cacData.ID != "stockMale")
		{
			GameHub.Instance.UnlocksManager.AddUnlock(_cacData.ID);
			GameHub.Instance.UserProfile.Gifts--;
		}
		else
		{
			Debug.LogWarning("No character unlocked");
		}
	}

	void LoadCharacter()
	{
		bool isnew = isCharacternew();
		NewContent.SetActive(isnew);

		if (isnew)
		{
			// The two branches pass different flag sets to GetRandomCharacter.
			string randomLockedCharacter = GameHub.Instance.UnlocksManager.GetRandomCharacter(false, true, false);
			_cacData = GameHub.Instance.CharacterDB.GetCharacter(randomLockedCharacter);
			UnlockNewCharacter();
		}

		else 
		{
			string randomUnlocked = GameHub.Instance.UnlocksManager.GetRandomCharacter(true, false, false);
			Debug.Log("randomUnlocked IS: " + randomUnlocked);
			_cacData = GameHub.Instance.CharacterDB.GetCharacter(randomUnlocked);

			// Every UnlockedLabel is relabelled as already owned.
			for (int i = 0; i < UnlockedLabel.Length; i++)
			{
				Utils.LocalizeLabel(UnlockedLabel[i], "alreadyowned", "ALREADY OWNED");
			}
			repeatedCharacter = true;
			GameHub.Instance.UserProfile.Gifts--;
		}	

		string mainCAC = GameHub.Instance.CharacterDB.GetCharacter(_cacData.ID).MainPrefab;
		// The scene's placeholder is replaced, and its parent is kept as the nest for the
		// instantiated prefab.
		Transform CACnest = NewCharacter.transform.parent;
		NewCharacter = Instantiate(Resources.Load<GameObject>("Prefabs/CACs/" + mainCAC));
		if (NewCharacter != null)
		{
			NewCharacter.transform.parent = CACnest;
			NewCharacter.transform.localScale = Vector3.one;
			NewCharacter.transform.localPosition = Vector3.zero;
		}
		else
		{
			Debug.LogError("Character " + mainCAC + " not found!!");
		}
	}

	void SelectNewCharacter()
	{
		if(!clicked)
		{
			AnimateButtonClick(SelectButton.gameObject, 2);
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, false, SoundManager.Sources.SFX);
			clicked = true;
			GameHub.Instance.UserProfile.Character = _cacData.ID;
			GameHub.Instance.UserProfile.Partner = _cacData.PartnersID;
			TweenAlpha.Begin(SelectButton.gameObject, 0.2f, 0);

			StartCoroutine(CloseScreen());
		}
	}

	void CollectCoins()
	{
		if(!clicked)
		{
			AnimateButtonClick(CollectButton.gameObject, 2);
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, false, SoundManager.Sources.SFX);
			clicked = true;
			TweenAlpha.Begin(CollectButton.gameObject, 0.2f, 0);
            StartCoroutine(CloseScreen());
        }
	}

	void QuitPopup()
	{
		AnimateButtonClick(BackButton.gameObject, 2);
		SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, false, SoundManager.Sources.SFX);
		StartCoroutine(CloseScreen());
	}
	/// <summary>
	/// Waits 0.15 s past the 0.4 s fade so the screen is fully black before the reload.
	/// </summary>
	IEnumerator CloseScreen()
	{
		float seconds = 0.4f;
		TweenAlpha.Begin(Blackout, seconds, 1.0f, 0);
		yield return new WaitForSeconds(seconds + 0.15f);
		UndestroyableList.Instance.ReloadCurrentScene(true);
	}

	#endregion
	#region Logics

	bool isCharacternew()
	{
		// Compares Random.value against winningChance; for example, 47 unlocks gives 0.8, so about
		// four in five gifts are new.
		int total = GameHub.Instance.UnlocksManager.totalUnlocks;
		float random = UnityEngine.Random.value;
		float winConditions = winningChance(total);
		return random < winConditions;
	}

	/// <summary>
	/// Returns 0 once all characters are completed. Otherwise it returns 1 below 40 unlocks, then
	/// steps down to 0.9, 0.8, 0.7 and 0.6 at 40, 45, 50 and 60 unlocks, and 0.5 from 70 up.
	/// </summary>
	float winningChance(int total)
	{
		if (GameHub.Instance.UnlocksManager.IsCharactersCompleted())
			return 0f;
		else if (total < 40)
			return 1f;
		else if (total < 45)
			return 0.9f;
		else if (total < 50)
			return 0.8f;
		else if (total < 60)
			return 0.7f;
		else if (total < 70)
			return 0.6f;
		else
			return 0.5f;
	}

	/// <summary>
	/// coin stays 10 after the clamp, so the reward is the larger of 100 and (int)(gold × 0.01) ×
	/// 10. For example, 5000 gold gives 500, 3000 gives 300 and 500 gives 100.
	/// </summary>
	int CoinReward()
	{
		int coin = 10;
		coin = Mathf.Clamp(coin, 10, 30);
		int medium = (int)(GameHub.Instance.UserProfile.Gold * 0.01f);
		return Mathf.Max(coin * 10, medium * 10);
	}
	#endregion
}
