/*
 * Runs the home screen of the game. Start wires the buttons, spawns the hero, villain and enemy
 * figures, and parks the four trigger buttons below the screen. A first run opens character
 * selection; otherwise the intro animation slides the buttons back. Menu buttons go through
 * LoadScreen, which blocks input, darkens Blackout, slides the bottom buttons out and then loads a
 * popup; ReturnToMainScreen undoes that. Play runs AnimateHomeScreenAway, which clears the menu,
 * starts the game, pans the background and destroys HomeScreen. BlockMainButtons is shared by all
 * of these paths, and SaveButtonPositions must run before the fancy button animation reads
 * ButtonsPos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mathfxx;
using UnityEngine;

public class MainScreen : PopupHelper
{
	/// <summary>
	/// Assigned in Awake, so it is already set when this object's Start runs.
	/// </summary>
	public static MainScreen Instance { get; private set; }

	/// <summary>
	/// Set true by ToggleMainScreen(true) and by OnPlayReleased. It gates the play, characters,
	/// store, upgrades and settings handlers; the leaderboard, pause and help handlers ignore it.
	/// </summary>
	[HideInInspector] private bool BlockMainButtons;

	[SerializeField] private GameObject BG;
	[SerializeField] private GameObject Logo;
	[SerializeField] private GameObject TopButtons;
	[SerializeField] private GameObject BottomButtons;
	[SerializeField] private GameObject GodParticles;
	[SerializeField] private GameObject Shadow;
	/// <summary>
	/// Index order is fixed by SetupButtons: 0 characters, 1 upgrades, 2 store, 3 play.
	/// UpdateStoreButtonVisuals also relies on index 2.
	/// </summary>
	[SerializeField] private GameObject[] Triggers = new GameObject[4];
	[SerializeField] private GameObject storeNotification;
	[SerializeField] private GameObject HowToPlayButton;
	[SerializeField] private UISprite MultiplierStamp;
	[SerializeField] private UITexture MainBG;
	[SerializeField] private ParticleSystem HeroNinjaParticles;
	[SerializeField] private GameObject HeroScaler,VillainScaler,EnemyScaler;
	[SerializeField] private UIButton SettingsButton, LeaderboardButton, PauseButton;
	[SerializeField] private GameObject[] Exclamations;
	[SerializeField] private AnimationCurve ScaleCurve, LightsOffCurve, ElasticCurve;
	[SerializeField] private float buttonDuration = 0.4f;
	[SerializeField] private float buttonTimeGap = 0.2f;
	[SerializeField] private float buttonDelay = 1.0f;
	/// <summary>
	/// Holds each trigger's layout position, with the same index as Triggers. Its length is four,
	/// so Triggers must not have more than four entries.
	/// </summary>
	private Vector3[] ButtonsPos = new Vector3[4]; 
	public GameObject HomeScreen, Gameplay;
	public Transform PopupNest;
	public GameObject Blackout, HighScorePanel;
	public UIButton HelpButton;
	public GameObject CharacterNest;
	public GameObject Hero { get; set; }
	public GameObject Villain { get; set; }
	public GameObject Enemy { get; set; }
	/// <summary>
	/// Filled only when the profile's Character is "random"; otherwise these keep their previous
	/// values.
	/// </summary>
	[HideInInspector] public String _heroID,_villainID;
	private Character HeroCac, VillainCac, EnemyCac;

	void Awake()
	{	
		Instance = this;
	}
	
	void Start()
	{
		SetupButtons();
		CreateCharacters();
		SaveButtonPositions();
		UpdateMultiplierStamp();
		StartCoroutine(SoundManager.Instance.StartSceneSounds());
		// Both flags default so that a fresh install shows the how-to button and the selection
		// popup.
		if (PlayerPrefsX.GetBool("knowhow",false)) HowToPlayButton.SetActive(false);
		// On a first run the intro is not played here; StartAnimationsCoroutine is the public way
		// to start it later.
		if (PlayerPrefsX.GetBool("firsttime",true)) LoadPrefab("CharacterSelectionPopup",PopupNest);
		else StartCoroutine(StartAnimations());
		GodParticles.SetActive(false);	
	}
	
	public IEnumerator StartAnimations()
	{
		// The screen is held fully covered for two frames before the sounds and the TweenAlpha
		// fade start.
		Blackout.GetComponent<UISprite>().alpha = 1;
		yield return null;
		yield return null;
		SoundManager.Instance.PlaySfx(SoundManager.Clips.Goofy, false);
		SoundManager.Instance.PlaySfx(SoundManager.Clips.Selected, false);
		Blackout.GetComponent<TweenAlpha>().enabled = true;
		GodParticles.SetActive(true);	
		Logo.SetActive(true);
		// With fancy set, each trigger pops up from its parked position to its saved one in a
		// staggered order.
		StartCoroutine(AnimateAllButtons(true,true));
		StartCoroutine(AnimateBGStart());
	}
	
	public void StartAnimationsCoroutine()
	{
		StartCoroutine(StartAnimations());
	}
		
	protected void SetupButtons()
	{
		UIEventTrigger charactersTrigger = Triggers[0].GetComponent<UIEventTrigger>();
		EventDelegate.Set(charactersTrigger.onClick, OnCharactersClicked);
		
		UIEventTrigger upgradesTrigger = Triggers[1].GetComponent<UIEventTrigger>();
		EventDelegate.Set(upgradesTrigger.onClick, OnUpgradesClicked);
		
		UIEventTrigger storeTrigger = Triggers[2].GetComponent<UIEventTrigger>();
		EventDelegate.Set(storeTrigger.onClick, OnStoreClicked);		
		
		UIEventTrigger playTrigger = Triggers[3].GetComponent<UIEventTrigger>();
		// Play fires on release; the other triggers fire on click.
		EventDelegate.Set(playTrigger.onRelease, OnPlayReleased);

		EventDelegate.Set(LeaderboardButton.onClick, OnLeaderboardClicked);	
		EventDelegate.Set(SettingsButton.onClick, OnSettingsClicked);		
		EventDelegate.Set(PauseButton.onClick, OnPauseClicked);	
		EventDelegate.Set(HelpButton.onClick, OnHelpClicked);
	}

	private void OnPlayReleased()
	{
		if (!BlockMainButtons)
		{
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true);
			AnimateButtonClick(Triggers[3],2);
			// The counter advances only once it is above zero. A profile at 0 stays at 0 here.
			if (GameHub.Instance.UserProfile.TimesPlayed > 0) GameHub.Instance.UserProfile.TimesPlayed++;
			Core.Debug.Log("TimesPlayed: " + GameHub.Instance.UserProfile.TimesPlayed);
			// Blocking before the transition starts keeps a second release from launching
			// AnimateHomeScreenAway again.
			BlockMainButtons = true;
			TweenAlpha.Begin(Shadow,.5f,0,0);
			StartCoroutine(AnimateHomeScreenAway());
		}
	}
	
	private void OnCharactersClicked()
	{
		if (!BlockMainButtons)
		{
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true);
			AnimateButtonClick(Triggers[0],4);
			// CharacterNest hides after 0.9 s, while the popup loads after 0.35 s.
			StartCoroutine(ToggleCharacters(false));
			StartCoroutine(LoadScreen("CharacterPopup", 0.35f));
		}
	}

	private void OnStoreClicked()
	{
		if (!BlockMainButtons)
		{
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true);
			AnimateButtonClick(Triggers[2],4);
			StartCoroutine(LoadScreen("StorePopup", 0.25f));
			PlayerPrefsX.SetBool ("storeCliked", true);
			storeNotification.SetActive (false);
		}
	}
	
	private void OnUpgradesClicked()
	{
		if (!BlockMainButtons)
		{
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true);
			AnimateButtonClick(Triggers[1],4);
			StartCoroutine(LoadScreen("UpgradesPopup", 0.25f));
		}
	}

	private void OnSettingsClicked()
	{
		if (!BlockMainButtons)
		{
			AnimateButtonClick(SettingsButton.gameObject,2);
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true);
			StartCoroutine(LoadScreen("SettingsPopup", 0.25f));
		}
	
	}
	
	private void OnLeaderboardClicked()
	{
		SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true);
		AnimateButtonClick(LeaderboardButton.gameObject,2);
		Prime31Manager.Instance.OpenLeaderboards();
	}
	
	private void OnPauseClicked()
	{
		// Pause opens only once the game has started, selection is not blocked, the game is not
		// already paused and no tutorial exists.
		if (GameManager.Instance.GameHasStarted && !SelectionManager.Instance.SelectionIsBlocked && ScreenState.Instance.Current != ScreenState.CurrentScreen.Pause && TutorialScreen.Instance == null)
		{
			AnimateButtonClick(PauseButton.gameObject,2);
			SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true);
			LoadPrefab("PausePopup",PopupNest);
		}
	}
	
	private void OnHelpClicked()
	{
		AnimateButtonClick(HelpButton.gameObject,2);
		// Setting the state to Pause before the popup loads also makes OnPauseClicked ignore
		// clicks while help is open.
		ScreenState.Instance.Current = ScreenState.CurrentScreen.Pause;
		SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true);
		LoadPrefab("HelpPopup",PopupNest);
	}

	/// <summary>
	/// The default intro=true enters popup mode by blocking buttons and hiding gameplay, top
	/// buttons and particles; false reverses each of those.
	/// </summary>
	private void ToggleMainScreen(Boolean intro=true)
	{
		BlockMainButtons = intro;
		Gameplay.SetActive(!intro);
		TopButtons.SetActive(!intro);
		GodParticles.SetActive(!intro);
	}
	
	/// <summary>
	/// Reverses LoadScreen: it unblocks the buttons, fades Blackout to 0 over 1 s and slides the
	/// bottom buttons back without the staggered pop.
	/// </summary>
	public void ReturnToMainScreen()
	{
		ScreenState.Instance.Current = ScreenState.CurrentScreen.Main;
		ToggleMainScreen(false);
		TweenAlpha.Begin(Blackout,1.0f,0.00f);
		StartCoroutine(AnimateAllButtons(true, false));
	}

	private IEnumerator LoadScreen(String popup, float delay)
	{
		ToggleMainScreen();
		TweenAlpha.Begin(Blackout,.1f,.95f);
		StartCoroutine(AnimateAllButtons(false, false));
		yield return new WaitForSeconds(delay);
		LoadPrefab(popup,PopupNest);
	}

	/// <summary>
	/// Hiding waits 0.9 s so the button animation can play first; showing happens at once.
	/// </summary>
	public IEnumerator ToggleCharacters(Boolean state)
	{
		if (!state)
		{
			yield return new WaitForSeconds(.9f);
		}
		CharacterNest.SetActive(state);
	}

	public void UpdateMultiplierStamp()
	{
		// Only 2 and 4 set and show the stamp. Any other value leaves the stamp as it already was.
		switch (GameHub.Instance.UserProfile.GoldMultiplier)
		{
			case 2:
				MultiplierStamp.spriteName = "2x";
				MultiplierStamp.gameObject.SetActive(true);
				break;
			case 4:
				MultiplierStamp.spriteName = "4x";
				MultiplierStamp.gameObject.SetActive(true);
				break;
			default:
				break;
		}
	}

	public void CreateCharacters(Boolean updateCacs=false)
	{
		String HeroID = GameHub.Instance.UserProfile.Character;
		String VillID = GameHub.Instance.UserProfile.Partner;
		if (HeroID == "random")
		{
			_heroID = GameHub.Instance.UnlocksManager.GetRandomCharacter(true,true, true);
			HeroID = _heroID;
			_villainID = GameHub.Instance.UnlocksManager.GetRandomCharacter(true,true, true);
			Boolean HeroSex = GameHub.Instance.CharacterDB.GetCharacter(_heroID).IsMale;
			// Rerolls the villain while it matches the hero, for up to 20 draws, or while it has
			// the same sex, for only the first 6 draws. Example: if the draws at x = 6 still match
			// in sex but differ in id, the loop stops with a same-sex villain. After 20 draws,
			// even a matching id is kept.
			for (int x = 0; (x < 20 && _heroID == _villainID) || (x < 6 && HeroSex == GameHub.Instance.CharacterDB.GetCharacter(_villainID).IsMale); x++)
			{
				_villainID = GameHub.Instance.UnlocksManager.GetRandomCharacter(true,true, true);
			}
			VillID = _villainID;
		}
		
		String HeroPrefab = GameHub.Instance.CharacterDB.GetCharacter(HeroID).MainPrefab;
		GameObject HeroPre = Resources.Load<GameObject>("Prefabs/CACs/"+HeroPrefab);
		// Falls back to a fixed prefab when the profile's MainPrefab is not found under Resources.
		if (HeroPre == null) HeroPre = Resources.Load<GameObject>("Prefabs/CACs/CAC_001_GroomBoy");
		Hero = Instantiate(HeroPre);
		Hero.transform.parent = HeroScaler.transform;
		Hero.transform.localScale = Vector3.one;
		Hero.transform.localPosition = Vector3.zero;
		
		String VillainPrefab = GameHub.Instance.CharacterDB.GetCharacter(VillID).MainPrefab;
		GameObject VillainPre = Resources.Load<GameObject>("Prefabs/CACs/"+VillainPrefab);
		if (VillainPre == null) VillainPre = Resources.Load<GameObject>("Prefabs/CACs/CAC_002_BrideLady");
		Villain = Instantiate(VillainPre);
		Villain.transform.parent = VillainScaler.transform;
		Villain.transform.localScale = Vector3.one;
		Villain.transform.localPosition = Vector3.zero;
	
		HeroCac = Hero.GetComponent<Character>(); 
		VillainCac = Villain.GetComponent<Character>();
		HeroCac.GetMad(false);
		VillainCac.GetMad(true);
		
		// With updateCacs true, only the hero and villain are spawned again; the enemy and
		// EnemyCac are kept.
		if (!updateCacs)
		{
			// The enemy uses the NPC prefab of the first entry in LevelsArray.
			Enemy = Instantiate(LevelManager.Instance.LevelsArray[0].NPCprefab);
			Enemy.transform.parent = EnemyScaler.transform;
			Enemy.transform.localScale = Vector3.one;
			Enemy.transform.localPosition = Vector3.zero;
			EnemyCac = Enemy.GetComponent<Character>();
			EnemyCac.Hail(false);
			EnemyCac.OpenEyes(false);
			EnemyCac.OpenMouth(true);
			EnemyCac.SwitchEyeBrows(false);
		}	
	}
	
	private void SaveButtonPositions()
	{
		// Records each button's layout position, then moves it to y = -650 with the same x. The
		// logo is parked at y = 760.
		for (int i = 0; i<Triggers.Length; i++)
		{
			ButtonsPos[i] = Triggers[i].transform.localPosition;
			Vector3 newPos = new Vector3(ButtonsPos[i].x, -650f, 0);
			Triggers[i].transform.localPosition = newPos;
		}
		Logo.transform.localPosition = new Vector3(0,760,0);
	}

	/// <summary>
	/// Default values: the fancy path waits 1.0 s, then starts four 0.6 s pops spaced 0.1 s apart,
	/// so the last one starts at 1.3 s. The plain path lerps BottomButtons to zero over 0.3 s, and
	/// the out path lerps it to y = -400 over 0.35 s.
	/// </summary>
	private IEnumerator AnimateAllButtons(Boolean In, Boolean fancy)
	{
		if (In)
		{
			if (fancy)
			{	
				yield return new WaitForSeconds(buttonDelay);
				SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, true);
				for( int i = 0 ; i < Triggers.Length ; ++ i )
				{
					StartCoroutine(AnimateButton(Triggers[i], ButtonsPos[i], (buttonDuration + buttonTimeGap)));
					yield return new WaitForSeconds(buttonTimeGap/2);
				}
			}
			else
			{
				SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, true);
				float duration = 0.3f;
				float t = 0;
				var savedPosition = BottomButtons.transform.localPosition;
				while (t <= 1.0f)
				{
					t += Time.deltaTime  / duration;
					BottomButtons.transform.localPosition = Vector3.Lerp(savedPosition,Vector3.zero, Easing.EaseInOut(t, EasingType.Quartic));
					yield return null;
				}
				// t ends just past 1 on the last frame, so the final position is snapped exactly
				// afterwards.
				BottomButtons.transform.localPosition = Vector3.zero;
			}
		}
		else
		{
			SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, true);
			float duration = 0.35f;
			float t = 0;
			var offPos = new Vector3(0,-400f,0);
			var savedPosition = BottomButtons.transform.localPosition;
			while (t <= 1.0f)
			{
				t += Time.deltaTime  / duration;
				BottomButtons.transform.localPosition = Vector3.Lerp(savedPosition, offPos, Easing.EaseIn(t, EasingType.Quartic));
				yield return null;
			}
			BottomButtons.transform.localPosition = offPos;
		}
	}
	
	private IEnumerator AnimateButton( GameObject go, Vector3 to, float duration )
	{
		Vector3 savedPosition = go.transform.localPosition;
		// The lerp aims half the travel distance beyond `to`, so a factor of 0.66667 lands exactly
		// on `to`. Example: a button parked at y = -650 and saved at -150 has d = 500, aims at
		// 100, and two thirds of 750 brings it to -150.
		float distance = Vector3.Distance(savedPosition, to);
		Vector3 DeltaPos = Vector3.up * distance*.5f;
		float t = 0;
		while( t <= 1.0f )
		{
			t += Time.deltaTime  / duration;
			go.transform.localPosition = Vector3.Lerp(savedPosition,to + new Vector3(DeltaPos.x, DeltaPos.y, 0) , Mathfx.Berp(0, 0.66667f, t));
			// Squashes the button between SquishyX and SquishyY along ScaleCurve; after the loop
			// the scale is reset to one.
			go.transform.localScale = Vector3.Lerp(Vector3x.SquishyX, Vector3x.SquishyY, ScaleCurve.Evaluate(t));
			yield return null;
		}
		go.transform.localPosition = to;
		go.transform.localScale = Vector3.one;
	}		
	
	private IEnumerator AnimateBGStart()
	{
		float duration = 5;
		float t = 0;
		// Waits one frame before reading BG's position, then drifts it 60 units left over 5 s with
		// a cubic ease-out.
		yield return null;
		Vector3 savedPosition = BG.transform.localPosition;
		var newPos = savedPosition - Vector3.right*60;
		while (t <= 1.0f)
		{
			t += Time.deltaTime  / duration;
			BG.transform.localPosition = Vector3.Lerp(savedPosition, newPos, Easing.EaseOut(t, EasingType.Cubic));
			yield return null;
		}
		BG.transform.localPosition = newPos;
	}

	private IEnumerator AnimateHomeScreenAway()
	{
		StartCoroutine(SoundManager.Instance.StartGameplaySounds());
		VillainCac.Invoke("StopTalking",0.1f);
		EnemyCac.Invoke("StopTalking",0.1f);
		EnemyCac.Invoke("StopArms",0.3f);
		// Sends the logo up and the bottom buttons down over 0.3 s.
		Vector3 logoOffScreen = new Vector3(0,1000,0);
		Logo.gameObject.GetComponent<TweenPosition>().delay = 0;
		TweenPosition logotween = TweenPosition.Begin(Logo.gameObject, 0.3f, logoOffScreen);
		logotween.animationCurve = AnimationCurvesList.Instance.Coserp;
		float t = 0;
		float duration = 0.3f;
		var offPos = new Vector3(0,-1000,0);
		var savedPosition = BottomButtons.transform.localPosition;
		while (t <= 1.0f)
		{
			t += Time.deltaTime  / duration;
			BottomButtons.transform.localPosition = Vector3.Lerp(savedPosition, offPos, Easing.EaseIn(t, EasingType.Quartic));
			yield return null;
		}
		BottomButtons.transform.localPosition = offPos;
		TopButtons.SetActive(false);
		// These Invoke delays are computed while duration is still 0.3: particles at 0.18 s, hero
		// disappears at 0.15 s, prop drops at 2.4 s.
		Invoke ("EmitNinjaParticles", duration * 0.6f);
		Invoke ("DropProp", duration * 8);
		HeroCac.Invoke("Disappear",duration / 2);
		t = 0;
		duration = 1.3f;
		// The enemy, the villain and MainBG all fade to black along LightsOffCurve over 1.3 s.
		StartCoroutine(EnemyCac.TintCharacter(Color.black, duration, LightsOffCurve));
		StartCoroutine(VillainCac.TintCharacter(Color.black, duration, LightsOffCurve));
		while (t <= 1.0f)
		{
			t += Time.deltaTime  / duration;
			MainBG.color = Color.Lerp(Color.white, Color.black	 , LightsOffCurve.Evaluate(t));
			yield return null;
		}
		yield return new WaitForSeconds(0.2f);
		for (int i=0; i < Exclamations.Length; i++)
		{
			StartCoroutine(AnimateExclamationMarks(Exclamations[i]));
			yield return new WaitForSeconds(0.1f);
		}

		float startdelay = 1.4f;
		// If progress is saved, the restore popup opens, and the start waits until something sets
		// ScreenState back to Main. The game then starts after 0.3 s instead of 1.4 s.
		if (GameHub.Instance.GameSaver.IsGameProgressSaved())
		{
			yield return new WaitForSeconds(1.2f);
			TweenAlpha.Begin(Blackout,.5f,.85f);
			yield return new WaitForSeconds(0.3f);
			LoadPrefab("RestoreProgressPopup",PopupNest);
			yield return null;
			while (ScreenState.Instance.Current != ScreenState.CurrentScreen.Main) yield return null;
			startdelay = 0.3f;
		}		
		
		// StartTheGame gets the same delay this coroutine waits before panning the background.
		GameManager.Instance.StartTheGame(startdelay);
		yield return new WaitForSeconds(startdelay);
		SoundManager.Instance.PlaySfx(SoundManager.Clips.Yolo, false);
		Vector3 savedMainBGPos = MainBG.transform.localPosition;
		// Pans MainBG 2900 units left over 1.8 s. HomeScreen is destroyed 0.5 s after that.
		Vector3 savedMainBGPosFinal = MainBG.transform.localPosition + -Vector3.right * 2900;
		Gameplay.SetActive(true);
		t = 0;
		duration = 1.8f;
		while (t <= 1.0f)
		{
			t += Time.deltaTime  / duration;
			MainBG.transform.localPosition = Vector3.Lerp(savedMainBGPos, savedMainBGPosFinal, Easing.EaseInOut(t, EasingType.Quadratic));
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		Destroy(HomeScreen.gameObject);
	}
	
	private void EmitNinjaParticles()
	{
		HeroNinjaParticles.Emit(40);
	}	
	
	private void DropProp()
	{
		HeroCac.DropProp();
		SoundManager.Instance.PlaySfx(SoundManager.Clips.Drop, false);
	}
	
	/// <summary>
	/// The mark pops in to twice its size over 0.3 s along ElasticCurve. It then runs four 0.5 s
	/// squash cycles and keeps the last ScaleCurve value, with no reset.
	/// </summary>
	private IEnumerator AnimateExclamationMarks(GameObject go)
	{
		go.SetActive(true);
		float t = 0;
		float duration = 0.3f;
		while (t <= 1.0f)
		{
			t += Time.deltaTime  / duration;
			go.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one*2, ElasticCurve.Evaluate(t));
			yield return null;
		}
		duration = 0.5f;
		for (int i=0; i < 4; i++)
		{
			t = 0; 
			while (t <= 1.0f)
			{
				t += Time.deltaTime  / duration;
				go.transform.localScale = Vector3.Lerp(Vector3x.SquishyX, Vector3x.SquishyY, ScaleCurve.Evaluate(t));
				yield return null;
			}
		}
	}
	
	public void UpdateStoreButtonVisuals()
	{
		Triggers[2].GetComponent<StoreButton>().UpdateButtonVisuals();
	}

}
