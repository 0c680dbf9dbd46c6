/*
 * Runs the character browser popup: on start it wires up the buttons, points the scroll panel at
 * the profile's current character and sets the price label. While open it tracks a selected index
 * that the arrow handlers move and that the Select and Buy handlers read back through the scroll
 * panel. A single clicked flag blocks further input once an action starts: quitting, buying and a
 * started ad set it, while a failed transaction or a cancelled ad clear it again. The free gift
 * path plays an ad, waits in a coroutine for the shared static waitingForAds flag to drop, then
 * opens the collection popup.
 */
using System;
using Core;
using UnityEngine;
using System.Collections;
using System.Linq;
using Debug = Core.Debug;

public class CharacterPopup : PopupHelper
{
	#region Editor variables
	[SerializeField]
	GameObject Blackout;
	[SerializeField]
	GameObject CollectionBG;
	[SerializeField]
	UIButton FreeGiftButton;
	[SerializeField]
	UIButton BackButton;
	[SerializeField]
	UIButton SelectButton;
	[SerializeField]
	UIButton BuyButton;
	[SerializeField]
	UILabel[] PriceLabel;
	#endregion

	#region Other variables
	public float AnimSpeed = 0.1f;
	/// <summary>
	/// Tint for an arrow that cannot move further; its alpha of 0.1 leaves the sprite barely
	/// visible.
	/// </summary>
	private Color disabledColor = new Color(1, 1, 1, 0.1f);

	UISprite rightButton;
	UISprite leftButton;

	CharacterScrollPanel _characterScrollPanel;
	/// <summary>
	/// Index into the array from CharacterDB.GetAllCharacters, kept in step with the scroll panel
	/// by the arrow handlers; UpdateButtons compares it against the ends of that array.
	/// </summary>
	int _selectedCharacterIndex;

	/// <summary>
	/// Once true, every handler does nothing until TransactionFailedCoroutine or a cancelled ad
	/// resets it.
	/// </summary>
	bool clicked;
	/// <summary>
	/// Static so that code outside this instance can signal the end of an ad. DeliverFreeCac spins
	/// while it is true and sets it back to true when done, and nothing in this class sets it to
	/// false.
	/// </summary>
	public static bool waitingForAds = true;
	#endregion
	/// <summary>
	/// Character count cached in Setup for the end checks in UpdateButtons.
	/// </summary>
	int totalCacs;
	BoxCollider buttonColliderLeft;
	BoxCollider buttonColliderRight;

	#region Start and setters
	void Start ()
	{
		// Setup runs before the open animation and the price update, so the arrows, button
		// handlers and scroll panel exist when they are first used.
		Setup();
		StartCoroutine(AnimatePopUp(true, gameObject, BackButton.transform.parent.gameObject, true));
		UpdatePriceLabel();

		ScreenState.Instance.Current = ScreenState.CurrentScreen.Characters;
	}

	void OnDisable()
	{
		ScreenState.Instance.Current = ScreenState.CurrentScreen.Main;
	}
	
	protected void Setup()
	{
		GameObject buttonHolder = Utils.FindObject(gameObject, "Buttons");
		leftButton = Utils.FindComponentUnder<UISprite>(buttonHolder, "LeftArrow");
		buttonColliderLeft = leftButton.gameObject.GetComponent<BoxCollider>();
		rightButton = Utils.FindComponentUnder<UISprite>(buttonHolder, "RightArrow");
		buttonColliderRight = rightButton.gameObject.GetComponent<BoxCollider>();

		EventDelegate.Set(BackButton.onClick, QuitScreen);
		EventDelegate.Set(SelectButton.onClick, SelectCharacter);
		EventDelegate.Set(BuyButton.onClick, BuyCharacter);
		EventDelegate.Set(FreeGiftButton.onClick, GetGift);		

		// Without a scroll panel the index stays at its default of 0, but totalCacs and the arrows
		// are still set up.
		_characterScrollPanel = Utils.FindComponentUnder<CharacterScrollPanel>(gameObject, "CharacterScrollPanel");
		if (_characterScrollPanel != null)
		{
			CharacterData[] characters = GameHub.Instance.CharacterDB.GetAllCharacters();
			// FindIndex gives -1 when the profile's character ID is not in the database, and the
			// Max below turns that into 0; for example, an unknown ID opens the browser on the
			// first character.
			_selectedCharacterIndex = Array.FindIndex(characters, datum => datum.ID == GameHub.Instance.UserProfile.Character);
			_selectedCharacterIndex = Mathf.Max(_selectedCharacterIndex, 0);
			_characterScrollPanel.Init(characters, _selectedCharacterIndex);
		}
		totalCacs = GameHub.Instance.CharacterDB.GetAllCharacters().Length;
		UpdateButtons();

		// The gift button is shown only if IsFreeGiftAvailable passes at the moment the popup
		// opens.
		FreeGiftButton.gameObject.SetActive(IsFreeGiftAvailable());
	}

	void UpdatePriceLabel()
	{
		CharacterData[] characters = GameHub.Instance.CharacterDB.GetAllCharacters();
		if (characters != null && characters.Length > 0)
		{
			// The price comes from one fixed entry of the character list, so every PriceLabel
			// shows the same price.
			string itunesID = characters[10].itunesID;
			string priceString = Prime31Manager.Purchaser.CharacterPrice(itunesID);
			// If the purchaser answers "BUY", that counts as no price being available, so the
			// label falls back to the localized buy text, the same as when the list is empty.
			if (priceString != "BUY")
			{
				Utils.RenameLabelArray(PriceLabel, priceString);
			}
			else
			{
				UpdatePriceLabelLocalized();
			}
		}
		else
		{
			UpdatePriceLabelLocalized();
		}
	}
	void UpdatePriceLabelLocalized()
	{
		for (int i = 0; i < PriceLabel.Length; i++)
		{
			Utils.LocalizeLabel(PriceLabel[i], "buy", "BUY");
		}
	}
	#endregion

	#region Input methods
	public void OnLeftClicked()
	{
		if(!clicked)
		{
			// IsInRange guards the step, so at the first character the index stays put and no
			// sound or scroll happens; UpdateButtons still runs to refresh the arrows.
			if (_characterScrollPanel.IsInRange(_selectedCharacterIndex - 1))
			{
				SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonTiny, false, SoundManager.Sources.SFX);
				_selectedCharacterIndex--;
				_characterScrollPanel.UpdateItemsSlots(_selectedCharacterIndex, AnimSpeed);
			}
			
			UpdateButtons();
		}
	}

	/// <summary>
	/// Mirror of OnLeftClicked, moving one step toward the end of the list.
	/// </summary>
	public void OnRightClicked()
	{		
		if(!clicked)
		{
			if (_characterScrollPanel.IsInRange(_selectedCharacterIndex + 1))
			{
				SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonTiny, false, SoundManager.Sources.SFX);
				_selectedCharacterIndex ++;
				_characterScrollPanel.UpdateItemsSlots(_selectedCharacterIndex, AnimSpeed);
			}

			UpdateButtons();
		}
	}

	/// <summary>
	/// Sets clicked before starting the return to the main screen and the closing animation, so a
	/// second tap during the animation is ignored.
	/// </summary>
	public void QuitScreen()
	{
		if(!clicked)
		{
			AnimateButtonClick(BackButton.gameObject, 2);
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true, SoundManager.Sources.SFX);
			clicked = true;

			StartCoroutine(MainScreen.Instance.ToggleCharacters(true));
			MainScreen.Instance.ReturnToMainScreen();
			StartCoroutine(AnimatePopUp(false, gameObject, BackButton.transform.parent.gameObject, true));
		}
	}
	#endregion

	#region Popup methods
	/// <summary>
	/// Writes the chosen character and its partner ID to the profile, then destroys the main
	/// screen's hero and villain and asks MainScreen to create them again. clicked is not set here;
	/// QuitScreen, called last, sets it.
	/// </summary>
	void SelectCharacter()
	{
		if(!clicked)
		{
			AnimateButtonClick(SelectButton.gameObject, 2);
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true, SoundManager.Sources.SFX);

			string selectedCharacterID = _characterScrollPanel.GetIdBySelectedIndex(_selectedCharacterIndex);
			GameHub.Instance.UserProfile.Character = selectedCharacterID;
			GameHub.Instance.UserProfile.Partner = GameHub.Instance.CharacterDB.GetCharacter(selectedCharacterID).PartnersID;

			Destroy(MainScreen.Instance.Hero);
			Destroy(MainScreen.Instance.Villain);
			MainScreen.Instance.CreateCharacters(true);

			QuitScreen();
		}
	}

	void BuyCharacter()
	{
		if(!clicked)
		{
			AnimateButtonClick(BuyButton.gameObject, 2);
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true, SoundManager.Sources.SFX);

            // clicked stays true until TransactionFailed resets it or the screen is destroyed
            // after LoadConfirmationPopup, and the Blackout fade to opaque covers the screen in
            // the meantime.
            clicked = true;
            TweenAlpha.Begin(Blackout, 0.3f, 1f, 0f);
			string selectedCharacterID = _characterScrollPanel.GetIdBySelectedIndex(_selectedCharacterIndex);
			Prime31Manager.Purchaser.PurchaseCharacter(selectedCharacterID);
		}
	}

	void GetGift()
	{
		if (!clicked)
		{
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true, SoundManager.Sources.SFX);

			// Ad availability is checked again at tap time; if no ad is ready, the button is
			// hidden and a prompt is shown instead.
			if (Prime31Manager.Instance.IsAdAvailable())
			{
				clicked = true;
				Debug.Log("INITIATING AD VIDEO... " + "IsAdAvailable? " + Prime31Manager.Instance.IsAdAvailable());
				Prime31Manager.Instance.PlayAd();
				StartCoroutine(DeliverFreeCac());
			}
			else
			{
				FreeGiftButton.gameObject.SetActive(false);
				PromptMsg.Instance.ShowPromptMessage(true, string.Empty, string.Empty, 2);
			}
		}
	}
	
	/// <summary>
	/// Polls once per frame until waitingForAds turns false, then branches on whether the ad was
	/// cancelled. A cancel re-enables input and hides the gift button; otherwise the collection
	/// popup opens. Setting waitingForAds back to true at the end arms it for the next ad.
	/// </summary>
	IEnumerator DeliverFreeCac()
	{
		while (waitingForAds)
		{
            yield return null;
		}

		if(Prime31Manager.Instance.IsAdsCanceled())
		{
			clicked = false;
			FreeGiftButton.gameObject.SetActive(false);
		}
		else
		{
			LoadCollectionScreen();
		}

		waitingForAds = true;
	}

	/// <summary>
	/// Entry point for a failed purchase: waitfor delays the unfade. For example, waitfor 1 fades
	/// Blackout out at 1 s and re-enables input at 1.3 s.
	/// </summary>
	public void TransactionFailed(float waitfor = 0)
	{
		StartCoroutine(TransactionFailedCoroutine(waitfor));
	}

	IEnumerator TransactionFailedCoroutine(float waitfor)
	{
		yield return new WaitForSeconds(waitfor);
		TweenAlpha.Begin(Blackout, 0.3f, 0f, 0f);
        // Waits for the 0.3 s fade to finish before unlocking input.
        yield return new WaitForSeconds(0.3f);
        clicked = false;
	}

	/// <summary>
	/// Hands the selected character ID to a new ConfirmationPopup under the same parent, then
	/// destroys this popup half a second later.
	/// </summary>
	public void LoadConfirmationPopup()
	{
		GameObject confirmationObject = LoadPopupPrefabAndReturnIt("ConfirmationPopup", transform.parent, true);
		ConfirmationPopup confirmationPopup = confirmationObject.GetComponent<ConfirmationPopup>();
		confirmationPopup.ConfirmationType = StoreItemTypes.Character;
		confirmationPopup.PurchasedCharacterID = _characterScrollPanel.GetIdBySelectedIndex(_selectedCharacterIndex);
        // Invoke looks the method up by its name string, so renaming DestroyScreen stops the
        // teardown without a compile error.
        Invoke("DestroyScreen", 0.5f);
	}

    void DestroyScreen()
    {
        Destroy(this.gameObject);
    }

	/// <summary>
	/// Fades CollectionBG in and hides the scroll panel before loading CollectionPopup alongside
	/// this popup.
	/// </summary>
	void LoadCollectionScreen()
	{
		TweenAlpha.Begin(CollectionBG,0.3f, 1f, 0);
		_characterScrollPanel.gameObject.SetActive(false);
		LoadPrefab("CollectionPopup", transform.parent, true);
	}

	bool IsFreeGiftAvailable()
	{
		// The gift is offered only while the unlock count minus one is below 40 and an ad is
		// ready; for example, 41 unlocks gives 40, which hides the gift.
		int total = GameHub.Instance.UnlocksManager.totalUnlocks - 1;
		bool isCharactersCompleted = total >= 40;
		return !isCharactersCompleted && Prime31Manager.Instance.IsAdAvailable();
	}
	#endregion

	#region UpdateButtons
	/// <summary>
	/// Only the four boundary indices change the arrow state; at any other index the arrows keep
	/// their last state. With 6 characters, index 0 disables left, 1 enables left, 4 enables right
	/// and 5 disables right.
	/// </summary>
	void UpdateButtons()
	{
		if (_selectedCharacterIndex == 0)
		{
			ToggleButton(true, false);
		}
		else if (_selectedCharacterIndex == 1)
		{
			ToggleButton(true, true);
		}
		else if (_selectedCharacterIndex == totalCacs - 2)
		{
			ToggleButton(false, true);
		}
		else if (_selectedCharacterIndex == totalCacs - 1)
		{
			ToggleButton(false, false);
		}
	}

	/// <summary>
	/// left picks which arrow to change; state both tints the sprite and toggles its collider, so a
	/// dimmed arrow also stops receiving taps.
	/// </summary>
	void ToggleButton(bool left, bool state)
	{
		UISprite button = left ? leftButton : rightButton;
		BoxCollider buttonCollider = left ? buttonColliderLeft : buttonColliderRight;

		button.color = state ? Color.white : disabledColor;
		buttonCollider.enabled = state;
	}

	#endregion




}
