/*
 * Runs the side-scrolling chase scene: a hero and an enemy character bob under vertical
 * TweenPosition animators, slide left and right under horizontal animators, and run over a
 * background that is tinted, zoomed and scrolled through BGscroller. Start caches the two tweens
 * and parks both characters off screen to the left, and StartTheGameScroller then plays the intro,
 * which also imports the characters from MainScreen; until that import runs, Hero, Enemy and their
 * Character components are null. The other public coroutines (speed changes, game over, revive,
 * level transition) all share HeroInitialPos, OffScreenPos, initialMoves and the tweens. Each one
 * drives its animation by adding Time.deltaTime/seconds to t until t passes 1.
 */
using UnityEngine;
using System.Collections;

public class CharactersManager : MonoBehaviour {
	
	 /// <summary>
	 /// Assigned in Awake, so it is null before this component wakes, and a second instance would
	 /// replace the first.
	 /// </summary>
	 static public CharactersManager Instance { get; private set; }
	
	/// <summary>
	/// Its color goes between BgLightColor and BgDarkColor and its alpha starts at 0. Its texture
	/// is swapped per level by UpdateBackground.
	/// </summary>
	[SerializeField] UITexture BG;
	/// <summary>
	/// Zoom target whose localScale moves between Vector3.one and bgStuffedScale.
	/// </summary>
	[SerializeField] Transform bgScaler;
	/// <summary>
	/// The horizontal animators carry each character's screen x position. The vertical ones hold
	/// the TweenPosition that makes the character bob, and the characters are parented under them.
	/// </summary>
	[SerializeField] Transform HeroHorizontalAnimator;
	[SerializeField] Transform HeroVerticalAnimator;
	[SerializeField] Transform EnemyHorizontalAnimator;
	[SerializeField] Transform EnemyVerticalAnimator;
	[SerializeField] UILabel NextLevelLabel;
	[SerializeField] UILabel NextLevelLabelShadow;
	[SerializeField] UILabel NextSubLevelLabel;

	[SerializeField] Color BgLightColor;
	[SerializeField] Color BgDarkColor;
	/// <summary>
	/// Shapes the color and scroll-speed blend in UpdateEnemyPos.
	/// </summary>
	[SerializeField] AnimationCurve DoplerCurve;
	

	Vector3 bgStuffedScale = Vector3.one * 1.18f;
	Vector3 HeroInitialPos; //the hero initial position is the position the enemy reaches when your bananas reach 0!
	/// <summary>
	/// Left of the screen at HeroInitialPos.y, set in SavePositionsAndColors. Its x negated gives
	/// the matching right-side exit point.
	/// </summary>
	Vector3 OffScreenPos ;
	/// <summary>
	/// Moves left when Start ran, used by EnemyNewPosition as the full-distance reference.
	/// </summary>
	int initialMoves;
	
	GameObject Hero, Enemy;
	Character HeroCac;
	Character EnemyCac;
	TweenPosition HeroTween, EnemyTween;
	
	[SerializeField] GameObject brawler;
	[SerializeField] GameObject StampedeRopes;
	[HideInInspector] public bool FinishedGameIsOver;

	/// <summary>
	/// Sets the enemy's gap from the screen centre in EnemyNewPosition, and twice its value is
	/// taken off the half-screen width.
	/// </summary>
	int PlayerDistanceOffset = 85; 
	/// <summary>
	/// Durations for the bobbing tweens: 0.31 s per cycle at normal speed and 12 s in slow motion,
	/// so a larger value means slower bobbing.
	/// </summary>
	float cacVerticalNormal = 0.31f;
	float cacVerticalSlow = 12f;
	Vector3 CacNewSize = new Vector3(0.85f, 0.85f, 1f);
	/// <summary>
	/// Lets SetupBrawler run only once, because it replaces the brawler prefab reference with the
	/// spawned instance.
	/// </summary>
	bool firsttime = true;
	
	/// <summary>
	/// Filled by SetupBrawler and null before it runs. ReviveHero and the emission helpers use
	/// them, so a game-over sequence must come first.
	/// </summary>
	ParticleSystem  brawlerParticles;
	ParticleSystem  brawlerParticlesSub;
	GameObject  dropParticles;
	
	void Awake() {
		Instance = this;
	}
	
	
	// Use this for initialization
	void Start () {
		
		// AnimationCurvesList.Instance must already exist here, because its curve is read in
		// Start.
		HeroTween = HeroVerticalAnimator.GetComponent<TweenPosition>();
		
		HeroTween.animationCurve = AnimationCurvesList.Instance.VertMovement;
		HeroTween.duration = cacVerticalNormal;
		
		
		EnemyTween = EnemyVerticalAnimator.GetComponent<TweenPosition>();
		EnemyTween.duration = cacVerticalNormal;
		EnemyTween.animationCurve =  AnimationCurvesList.Instance.VertMovement;
		
		
		// Must run before anything else moves the hero, since it records the hero's editor-placed
		// position as HeroInitialPos before sending it off screen.
		SavePositionsAndColors();
		initialMoves = ScoreBoard.Instance.MovesLeft;
		// Kept hidden until AnimateStart shows it.
		BG.gameObject.SetActive(false);
		
		
	}
	
	
	public void StartTheGameScroller() {
		StartCoroutine(AnimateStart());
	}
	
	
	/// <summary>
	/// Slides the enemy to the x position given by the moves left, over `seconds`, while flashing
	/// the background light and speeding the scroll along DoplerCurve. The bobbing tweens go from
	/// slow to normal along DoplerFX. It finishes by forcing the dark, slow-motion state.
	/// </summary>
	public IEnumerator UpdateEnemyPos(float seconds) {
		
		
		float t = 0f;
		Vector3 savedPos = EnemyHorizontalAnimator.localPosition;
		Vector3 finalPos = EnemyNewPosition();			
	
		HeroCac.ChangeSpeed(false, true, seconds);
		EnemyCac.ChangeSpeed(false, true, seconds);
		
		
		float scrollCurrentSpeed = BGscroller.ScrollSpeed;
		float _scrollSlow = BGscroller.SpeedSlowMo;
		float _scrollNormal = BGscroller.SpeedNormal;
		
		
		Color currentBGcolor = BG.color;
		
		// Exact comparisons: any color or speed left partway by another running transition
		// triggers the 0.2 s catch-up to dark and slow motion first.
		if (BG.color != BgDarkColor || BGscroller.ScrollSpeed != BGscroller.SpeedSlowMo ) {
			
			Core.Debug.Log("EARLY TRANSITION! FTFY");
			float savedsecs = seconds;
			seconds = 0.2f;
		
			
			// At 60 fps each frame adds about 0.083 to t, so this catch-up takes about 13 frames.
			while( t <=1) {
				t += Time.deltaTime/seconds;
				BG.color = Color.Lerp(currentBGcolor, BgDarkColor, Mathfx.Sinerp(0f, 1f, t));
				BGscroller.ScrollSpeed = Mathf.Lerp(scrollCurrentSpeed, _scrollSlow, Mathfx.Sinerp(0f, 1f, t));
				yield return null;
			}
			// Resets t, restores the caller's duration and restarts the blends from the dark, slow
			// values that were just reached.
			t = 0;
			seconds = savedsecs;
			currentBGcolor = BgDarkColor;
			scrollCurrentSpeed = _scrollSlow;
		}
		
		while( t <=1) {
			t += Time.deltaTime/seconds;
			
			EnemyHorizontalAnimator.transform.localPosition = Vector3.Lerp(savedPos, finalPos, Mathfxx.Easing.EaseInOut(t, Mathfxx.EasingType.Quadratic));
			BG.color = Color.Lerp(currentBGcolor, BgLightColor, DoplerCurve.Evaluate(t));
			BGscroller.ScrollSpeed = Mathf.Lerp(scrollCurrentSpeed, _scrollNormal, DoplerCurve.Evaluate(t));
			HeroTween.duration =  Mathfx.Lerp(cacVerticalSlow, cacVerticalNormal, AnimationCurvesList.Instance.DoplerFX.Evaluate(t));
			EnemyTween.duration = Mathfx.Lerp(cacVerticalSlow, cacVerticalNormal, AnimationCurvesList.Instance.DoplerFX.Evaluate(t));
			yield return null;
		}
		// Whatever value DoplerCurve ends on, the scene is snapped back to dark and slow motion
		// here.
		BG.color = BgDarkColor;
		BGscroller.ScrollSpeed = BGscroller.SpeedSlowMo;
		
	}

	void SavePositionsAndColors() {
		HeroInitialPos = HeroHorizontalAnimator.transform.localPosition;
		// Screen.width/2 is integer division, so 1025 gives 512. With TempScaler 1 and width 1024,
		// x is -512 - 80 = -592.
		OffScreenPos = new Vector3(-Screen.width/2*RetinaScaler.TempScaler-80, HeroInitialPos.y, 0f);
		BG.color = BgLightColor;
		// Fully transparent until AnimateStart fades it in.
		BG.alpha = 0f;
		bgScaler.localScale = bgStuffedScale;

		HeroHorizontalAnimator.localPosition = OffScreenPos;
		EnemyHorizontalAnimator.localPosition = OffScreenPos;
	}
	
	/// <summary>
	/// Takes the hero and enemy objects from MainScreen and reparents them under the vertical
	/// animators at the local origin and at 0.85 scale. The hero stays inactive until AnimateStart
	/// shows it, and the enemy stays active.
	/// </summary>
	void ImportCharactersFromHomeScreen() {
		
		Hero = MainScreen.Instance.Hero;
		Hero.transform.parent = HeroVerticalAnimator;
		HeroTween.enabled = true;
		Hero.transform.localScale =  CacNewSize;
		Hero.transform.localPosition = Vector3.zero;
		Hero.SetActive(false);
		HeroCac = Hero.GetComponent<Character>();
		
		Enemy = MainScreen.Instance.Enemy;
		Enemy.transform.parent = EnemyVerticalAnimator;
		EnemyTween.enabled = true;
		Enemy.transform.localScale =  CacNewSize;
		Enemy.transform.localPosition = Vector3.zero;
		EnemyCac = Enemy.GetComponent<Character>();
		
		
		// With saved progress, the home-screen enemy is swapped for the one chosen by UpdateEnemy.
		if(GameHub.Instance.GameSaver.IsGameProgressSaved()) {
			UpdateEnemy();	
		}
	}
	
	/// <summary>
	/// Replaces the enemy with a new instance under the same parent. It uses the current level's
	/// NPC prefab when one is set and its name is not part of the hero's name. Otherwise it loads
	/// the character from the user profile's partner, or MainScreen's _villainID when the profile
	/// character is "random".
	/// </summary>
	public void UpdateEnemy() {
		
		
		// Saved before Destroy so the replacement lands under the same vertical animator and keeps
		// bobbing with EnemyTween.
		Transform parent = Enemy.transform.parent;
		GameObject LevelCacPrefab = LevelManager.Instance.LevelsArray[LevelManager.Instance.CurrentLevel].NPCprefab;
		string playerName = Hero.name;
		
		Destroy(Enemy.gameObject);
		
		//check if this level assigns an npc, if so instantiate that npc, otherwise, instantiate npc from chars db
		if(LevelManager.Instance.CurrentLevel < LevelManager.Instance.LevelsArray.Length && LevelCacPrefab != null && !(playerName.Contains(LevelCacPrefab.name)) ) {
			Enemy = Instantiate(LevelCacPrefab);
		}
		else {
			
			// pick a random villain
			string playerPartner = GameHub.Instance.UserProfile.Partner;
			if(GameHub.Instance.UserProfile.Character == "random") {
				playerPartner = MainScreen.Instance._villainID; // get the one that already has been assigned in mainscreen
			}
			
			
			string enemyMainPrefab = GameHub.Instance.CharacterDB.GetCharacter(playerPartner).MainPrefab;
			
			// Loads from the Resources folder at Prefabs/CACs/<MainPrefab>.
			Enemy = Instantiate(Resources.Load<GameObject>("Prefabs/CACs/"+enemyMainPrefab));
			
		}
		
		Enemy.transform.parent = parent;
		Enemy.transform.localScale =  CacNewSize;
		Enemy.transform.localPosition = Vector3.zero;
	
		// Refreshed so that later ChangeSpeed, Hail and RunLikeCrazy calls reach the new enemy,
		// not the destroyed one.
		EnemyCac = Enemy.GetComponent<Character>();
		

	}
	
	/// <summary>
	/// Loads Background_NN from Textures/ScrollerBGs, where NN is the current level clamped to the
	/// last LevelsArray index and padded to two digits. Level 3 gives "03". Level 12 with 10 levels
	/// gives min(12, 9) = "09". If no such texture exists it falls back to Background_00.
	/// </summary>
	public void UpdateBackground() {
		int backgroundsCount = LevelManager.Instance.LevelsArray.Length-1;
		string levelnumber = Mathf.Min(LevelManager.Instance.CurrentLevel, backgroundsCount).ToString("00");		
		
		Texture newBackground = Resources.Load<Texture>("Textures/ScrollerBGs/Background_"+levelnumber);		


		if (newBackground == null) newBackground = Resources.Load<Texture>("Textures/ScrollerBGs/Background_00");

		BG.mainTexture = newBackground;
		Core.Debug.Log("levelnumber is: "+ levelnumber);
		
		
	}
	
	/// <summary>
	/// Maps the moves left to an x position. With width 1024, horizontalOffset is 512 - 170 = 342.
	/// With initialMoves 30 and 15 moves left, the fraction is 0.5 and x is (int)(-171 - 85) =
	/// -256. All 30 moves gives -427, and 0 moves gives -85, nearest the centre. y always matches
	/// the hero.
	/// </summary>
	Vector3 EnemyNewPosition() {
		
		int premoves = ScoreBoard.Instance.MovesLeft;
		
		//if the enemy is about to appear become the current movesleft of the next level!
		if(LevelManager.Instance.TargetPanel.TargetCompleted && GameManager.Instance.GameHasStarted) {
			int nextLevel = Mathf.Min(LevelManager.Instance.CurrentLevel+1, LevelManager.Instance.LevelsArray.Length-1);
			premoves = LevelManager.Instance.LevelsArray[nextLevel].Moves;
		}
		
		int horizontalOffset = Screen.width/2 - PlayerDistanceOffset*2;
		int adjustedmoves = initialMoves;
		
		// Taking the larger count keeps the fraction at 1 or below, so the enemy never goes
		// further left than the full offset.
		if(initialMoves < premoves) {
			adjustedmoves = premoves;
		}
		
		float percentageOffset = (float)premoves/adjustedmoves;
		int xpos = (int)(-horizontalOffset*percentageOffset - PlayerDistanceOffset);

		Vector3 newpos = new Vector3(xpos, HeroInitialPos.y, 0f);
		
		return newpos;
	}
	
	/// <summary>
	/// Over 0.7 s it ramps the scroll to normal speed and shortens the bob durations from slow to
	/// normal. There is no final snap, so the last frame's eased value stands.
	/// </summary>
	public IEnumerator ChangeToNormalSpeed() {
		float t =0;
		float seconds = 0.7f;
		
		HeroCac.ChangeSpeed(false, false, seconds);
		EnemyCac.ChangeSpeed(false, false, seconds);		
		
		
		float scrollCurrentSpeed = BGscroller.ScrollSpeed;
		float scrollNormal = BGscroller.SpeedNormal;
		
		while(t <= 1) {
			t += Time.deltaTime/seconds;
			
			BGscroller.ScrollSpeed = Mathf.Lerp(scrollCurrentSpeed, scrollNormal, Mathfxx.Easing.EaseOut(t, Mathfxx.EasingType.Quintic));
			HeroTween.duration = Mathfx.Lerp(cacVerticalSlow, cacVerticalNormal, Mathfxx.Easing.EaseOut(t, Mathfxx.EasingType.Quartic));
			EnemyTween.duration = Mathfx.Lerp(cacVerticalSlow, cacVerticalNormal, Mathfxx.Easing.EaseOut(t, Mathfxx.EasingType.Quartic));
			
			
			yield return null;
		}
		
	}
	
	public void SetupBrawler(){
		
		// Overwrites the serialized prefab reference with the spawned instance, placed 50 units
		// above the hero inside the hero's vertical animator.
		brawler = Instantiate(brawler);
		brawler.transform.parent = Hero.transform.parent;
		brawler.transform.localPosition = Vector3.up*50f;
		brawler.transform.localScale = Vector3.one;
		
		brawlerParticles =  brawler.GetComponent<ParticleSystem>();
		// GameObject.Find returns only active objects, so "DebrisParticles" and "DropsParticles"
		// must be active in the scene when this runs.
		brawlerParticlesSub =  GameObject.Find("DebrisParticles").GetComponentInChildren<ParticleSystem>();
		
		dropParticles =  GameObject.Find("DropsParticles");
		
		brawler.SetActive(false);
		dropParticles.SetActive(false);
		firsttime = false;
	}
	
	
	/// <summary>
	/// Game-over sequence. Over 0.7 s the enemy catches up to HeroInitialPos while the background
	/// lightens, and then the ropes appear. After 1.6 s the particles stop, and over 1 s the scroll
	/// halts while the enemy exits right. A 2 s zoom finishes it. FinishedGameIsOver turns true 0.5
	/// s after the target panel leaves.
	/// </summary>
	public IEnumerator AnimateCharactersGameOver() {
		
		if(firsttime)
			SetupBrawler();
		
		
		EnableBrawlerParticles();
		
		// Shows the brawler at 0.3 s, then toggles it off and on at 0.4 s.
		StartCoroutine(SetMeActive(brawler, 0.3f, true));
		// Invoke calls the method by its string name, so renaming TurnOnBrawlerParticles,
		// TurnOffEmission or FinishGameIsOverBool breaks these calls without a compile error.
		Invoke("TurnOnBrawlerParticles", 0.4f);
		
		float t = 0f;
		
		Vector3 EnemysavedPos = EnemyHorizontalAnimator.localPosition;
		Color currentBGcolor = BG.color;
		Vector3 OffScreenPosRight = new Vector3(-OffScreenPos.x, OffScreenPos.y, 0f);
		
		float seconds = 0.7f;
		while(t<=1f) {
			t+= Time.deltaTime / seconds;
			
			BG.color = Color.Lerp(currentBGcolor, BgLightColor, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Cubic));
			EnemyHorizontalAnimator.localPosition = Vector3.Lerp(EnemysavedPos, HeroInitialPos, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Quintic));
			
			
			yield return null;
		}
		
		StampedeRopes.SetActive(true); // ropes
		HeroCac.ResetToPosition(); 
		HeroCac.StopTalking();
		HeroCac.OpenEyes(false);
			
		
		yield return new WaitForSeconds(1.60f);
		
		Invoke("TurnOffEmission", 0.15f); // stop emitting particles
		
		// Started on this component, so the panel's animation stops if this object is disabled or
		// destroyed.
		StartCoroutine(LevelManager.Instance.TargetPanel.AnimateTargetOut());
		
		float scrollNormal = BGscroller.SpeedNormal;
		
		Invoke("FinishGameIsOverBool", 0.5f);
		
		t = 0f;
		seconds = 1f;
		while(t<= 1) {
			t += Time.deltaTime/seconds;
			
			BGscroller.ScrollSpeed = Mathf.Lerp(scrollNormal, 0f, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Quadratic));
			EnemyHorizontalAnimator.localPosition = Vector3.Lerp(HeroInitialPos, OffScreenPosRight, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Quartic));
			// Feeds t/2 to the ease, covering only the first half of the curve. The next loop
			// continues from 0.5 + t/2, so the zoom has no jump between the two loops.
			bgScaler.localScale = Vector3.Lerp(Vector3.one, bgStuffedScale, Mathfxx.Easing.EaseIn(t/2f, Mathfxx.EasingType.Cubic));
			
			yield return null;
		}
		
		t=0f;
		seconds = 2f;
		
		
		while(t<= 1) {
			t += Time.deltaTime/seconds;
			bgScaler.localScale = Vector3.Lerp(Vector3.one, bgStuffedScale, Mathfxx.Easing.EaseIn(0.5f+t/2, Mathfxx.EasingType.Cubic));
			
			yield return null;
		}
		
		
		// The drops were shown by TurnOffEmission and are hidden again once the zoom finishes.
		dropParticles.SetActive(false);
	}
	
	void FinishGameIsOverBool() {
		FinishedGameIsOver = true;
	}
	
	void TurnOffEmission(){
		// EmissionModule is a struct, but setting enabled on the local copy still applies to the
		// particle system.
		ParticleSystem.EmissionModule em = brawlerParticles.emission; 
		ParticleSystem.EmissionModule emSub = brawlerParticlesSub.emission;
			
		em.enabled = false;
		emSub.enabled = false;	
		
		dropParticles.SetActive(true);
	}
	
	void TurnOnBrawlerParticles() {
		// Turning the object off and on in one call re-runs its enable logic.
		brawler.SetActive(false);
		brawler.SetActive(true);
	}
	
	void EnableBrawlerParticles() {
		ParticleSystem.EmissionModule em = brawlerParticles.emission; 
		ParticleSystem.EmissionModule emSub = brawlerParticlesSub.emission;
	
		em.enabled = true;
		emSub.enabled = true;
	}
	
	IEnumerator SetMeActive(GameObject go, float delay, bool state) {
		yield return new WaitForSeconds(delay);
		go.SetActive(state);
	}
	
	/// <summary>
	/// True from the start of ReviveHero until the run-in finishes, so other code can poll it.
	/// </summary>
	public bool reviving = false;
	
	/// <summary>
	/// Revive sequence. The ropes pulse to 1.2x over 0.3 s and burst apart with particles. The
	/// enemy re-enters from the left to its move-based spot over 2 s while the scene goes from
	/// stopped and zoomed back to normal. After 1 s it eases into slow motion. It relies on the
	/// brawler particles created during the game-over sequence.
	/// </summary>
	public IEnumerator ReviveHero() {
		
		reviving = true;
		
		FinishedGameIsOver = false;
		
		SoundManager.Instance.PlaySfx(SoundManager.Clips.Woohoo, false, SoundManager.Sources.SFX);
		yield return new WaitForSeconds(0.2f);
		
		Vector3 ropeScale = StampedeRopes.transform.localScale;
		
		SoundManager.Instance.PlaySfx(SoundManager.Clips.Explosion, false, SoundManager.Sources.SFX);
		float seconds = 0.3f;
		float t = 0f;
		while(t <=1) {
			t += Time.deltaTime/seconds;
			StampedeRopes.transform.localScale = Vector3.Lerp(ropeScale, ropeScale*1.2f, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Quadratic));
			yield return null;
		}
		StampedeRopes.transform.localScale = ropeScale;
		
		// Debris is emitted larger (0.04) for this burst and set back to 0.02 after 0.1 s.
		brawlerParticlesSub.Emit(200);
		brawlerParticlesSub.startSize = 0.04f;
		brawlerParticles.Emit(40);
		
		StampedeRopes.SetActive(false);
		yield return new WaitForSeconds(0.1f);
		brawlerParticlesSub.startSize = 0.02f;
		HeroCac.RunLikeCrazy(false);
		HeroCac.StopLegs(true);
		
		EnemyHorizontalAnimator.transform.localPosition = OffScreenPos;
		
		Vector3 finalPos = EnemyNewPosition();
		Color currentBGcolor = BG.color;
		
		EnemyHorizontalAnimator.transform.localPosition = OffScreenPos;
		
		SoundManager.Instance.PlaySfx(SoundManager.Clips.Steps, false, SoundManager.Sources.SFX);
		
		seconds = 2f;
		t = 0f;
		while(t <=1) {
			t += Time.deltaTime/seconds;
			BG.color = Color.Lerp(currentBGcolor, BgLightColor, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Cubic)); 
			EnemyHorizontalAnimator.transform.localPosition = Vector3.Lerp(OffScreenPos, finalPos, Mathfxx.Easing.EaseInOut(t, Mathfxx.EasingType.Quintic));
			
			// Starts the bob at a 1 s cycle, not the slow 12 s value, before easing toward normal.
			HeroTween.duration =  Mathfx.Lerp(1f, cacVerticalNormal, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Sine));
			EnemyTween.duration = Mathfx.Lerp(1f, cacVerticalNormal, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Sine));
		
			BGscroller.ScrollSpeed = Mathfx.Lerp(0f, BGscroller.SpeedNormal, Mathfxx.Easing.EaseOut(t, Mathfxx.EasingType.Quintic));
			bgScaler.localScale = Vector3.Lerp(bgStuffedScale, Vector3.one, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Quintic));
			
			yield return null;
		}
		BGscroller.ScrollSpeed = BGscroller.SpeedNormal;
		bgScaler.localScale = Vector3.one;
		reviving = false;
		
		yield return new WaitForSeconds(1f);
		
		t =0;
		seconds = 0.7f; 
		// Same slow-motion entry as the end of AnimateStart: the characters change speed first,
		// and the tweens lengthen after a 0.155 s pause.
		HeroCac.ChangeSpeed(true, false, 2f);
		EnemyCac.ChangeSpeed(true, false, 2f);
		yield return new WaitForSeconds(0.155f);
		while(t <= 1) {
			t += Time.deltaTime/seconds;
			
			HeroTween.duration = Mathfx.Lerp(cacVerticalNormal, cacVerticalSlow, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Sine));
			EnemyTween.duration = Mathfx.Lerp(cacVerticalNormal, cacVerticalSlow, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Sine));
			BGscroller.ScrollSpeed = Mathfx.Lerp(BGscroller.SpeedNormal, BGscroller.SpeedSlowMo, Mathfxx.Easing.EaseOut(t, Mathfxx.EasingType.Quintic));
			BG.color = Color.Lerp(BgLightColor, BgDarkColor, Mathfxx.Easing.EaseOut(t, Mathfxx.EasingType.Quadratic));
			
			yield return null;
		}
		BGscroller.ScrollSpeed = BGscroller.SpeedSlowMo;
		BG.color = BgDarkColor;
		
	}
	
	/// <summary>
	/// Destroys both horizontal animator objects along with any children, and later animations that
	/// touch them will fail.
	/// </summary>
	public void DestroyCharacters() {
		Destroy(EnemyHorizontalAnimator.gameObject);
		Destroy(HeroHorizontalAnimator.gameObject);
	}
	
	
	
/// <summary>
/// Level transition. The scene speeds up and zooms in while the background fades to black, the
/// characters leave on opposite sides, and the title fades in over 2 s as a new enemy is spawned.
/// Then the background texture changes, both characters run back in from the left, and the scene
/// returns to slow motion. The title, the enemy and the background all read the same CurrentLevel.
/// </summary>
public IEnumerator AnimateLevelTransition() {
		
		
		float t = 0f;
		Vector3 EnemysavedPos = EnemyHorizontalAnimator.localPosition;
		
		float scrollCurrentSpeed = BGscroller.ScrollSpeed;
		float scrollSlow = BGscroller.SpeedSlowMo;
		float scrollNormal = BGscroller.SpeedNormal;
		
		
		Vector3 OffScreenPosRight = new Vector3(-OffScreenPos.x, OffScreenPos.y, 0f);
		
		
		string title = LevelManager.Instance.LevelsArray[LevelManager.Instance.CurrentLevel].LevelTitle;
		string subtitle = LevelManager.Instance.LevelsArray[LevelManager.Instance.CurrentLevel].LevelSubTitle;
		
			
		// Keys are one-based: CurrentLevel 4 gives "level5" and "levelsubtitle5".
		string titlekey = "level"+(LevelManager.Instance.CurrentLevel+1).ToString();
		string subtitlekey = "levelsubtitle"+(LevelManager.Instance.CurrentLevel+1).ToString();
		
		Core.Utils.LocalizeLabel(NextLevelLabel, titlekey, title);
		Core.Utils.LocalizeLabel(NextLevelLabelShadow, titlekey, title);
		Core.Utils.LocalizeLabel(NextSubLevelLabel, subtitlekey, subtitle);
		
		// With moves left, this adds 2 s: the black fade then takes 8 s and the first phase 4.5 s.
		int msgDelay = ScoreBoard.Instance.MovesLeft > 0 ?  2 : 0;
		
		// fade out the background
		TweenColor tc = TweenColor.Begin(BG.gameObject, 6+msgDelay, Color.black);
		tc.animationCurve = AnimationCurvesList.Instance.Coserp;
		float seconds = 2.5f + msgDelay;
		
		HeroCac.ChangeSpeed(false, false, seconds);
		EnemyCac.ChangeSpeed(false, false, seconds);
		
		
		while(t <= 1) {
			t += Time.deltaTime/seconds;
			
			BGscroller.ScrollSpeed = Mathf.Lerp(scrollCurrentSpeed, scrollNormal, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Quintic));
			
			HeroTween.duration = Mathfx.Lerp(cacVerticalSlow, cacVerticalNormal, Mathfxx.Easing.EaseOut(t, Mathfxx.EasingType.Quartic));
			EnemyTween.duration = Mathfx.Lerp(cacVerticalSlow, cacVerticalNormal, Mathfxx.Easing.EaseOut(t, Mathfxx.EasingType.Quartic));
			
			bgScaler.localScale = Vector3.Lerp(Vector3.one, bgStuffedScale, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Quintic));
			
			yield return null;
		}
		
		SoundManager.Instance.PlaySfx(SoundManager.Clips.Steps, false, SoundManager.Sources.SFX);
		t = 0f;
		seconds = 2f;
		
		while(t <=1) {
			t += Time.deltaTime/seconds;
			HeroHorizontalAnimator.localPosition = Vector3.Lerp(HeroInitialPos, OffScreenPosRight, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Quartic));
			EnemyHorizontalAnimator.localPosition = Vector3.Lerp(EnemysavedPos, OffScreenPos, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Quartic));
			
			yield return null;
		}
		
		
		NextLevelLabel.alpha = 0f;
		NextLevelLabel.gameObject.SetActive(true);
		
		// Runs while both characters are off screen, so the enemy swap is not visible.
		UpdateEnemy();		
	
		EnemyCac.RunLikeCrazy(true);	
		EnemyCac.Hail(true);
		EnemyCac.OpenEyes(true);
		
		SoundManager.Instance.PlaySfx(SoundManager.Clips.SlowCeleb, false, SoundManager.Sources.SFX);
		t = 0f;
		seconds = 2f;
		while( t <= 1) {
			t+= Time.deltaTime/seconds;
			
			NextLevelLabel.alpha = AnimationCurvesList.Instance.DoplerFX.Evaluate(t);
			
			yield return null;
		}
		
		
		UpdateBackground();
		TweenColor.Begin(BG.gameObject, 2f, BgLightColor);
		NextLevelLabel.alpha = 0f;
		NextLevelLabel.gameObject.SetActive(false);
		
		
		SoundManager.Instance.PlaySfx(SoundManager.Clips.BigWoosh, false, SoundManager.Sources.SFX);
		
		SoundManager.Instance.PlaySfx(SoundManager.Clips.Steps, false, SoundManager.Sources.SFX);
		
		StartCoroutine(SoundManager.Instance.FadeMusic(false, 1f));
		
		// Computed after UpdateEnemy, from the moves left at this point.
		Vector3 EnemyfinalPos = EnemyNewPosition();
		
		t = 0f;
		seconds = 2f;
		while(t<=1) {
			t+= Time.deltaTime/seconds;
			
			EnemyHorizontalAnimator.localPosition = Vector3.Lerp(OffScreenPos, EnemyfinalPos, Mathfxx.Easing.EaseInOut(t, Mathfxx.EasingType.Quintic));
			HeroHorizontalAnimator.localPosition = Vector3.Lerp(OffScreenPos, HeroInitialPos, Mathfxx.Easing.EaseOut(t, Mathfxx.EasingType.Quartic));
			bgScaler.localScale = Vector3.Lerp(bgStuffedScale, Vector3.one, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Cubic));

			yield return null;
		}
		
		// Released once both characters are back in place, before the final slow-motion ramp.
		LevelManager.Instance.waitforlevelanimations = false;
		
		t =0;
		seconds = 0.5f;
		
		HeroCac.ChangeSpeed(true, false, seconds);
		EnemyCac.ChangeSpeed(true, false, seconds);
		
		while(t <= 1) {
			t += Time.deltaTime/seconds;
			
			HeroTween.duration = Mathfx.Lerp(cacVerticalNormal, cacVerticalSlow, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Sine));
			EnemyTween.duration = Mathfx.Lerp(cacVerticalNormal, cacVerticalSlow, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Sine));
			BGscroller.ScrollSpeed = Mathfx.Lerp(scrollNormal, scrollSlow, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Cubic));
			BG.color = Color.Lerp(BgLightColor, BgDarkColor, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Cubic));
			
			yield return null;
		}
		
		BGscroller.ScrollSpeed = BGscroller.SpeedSlowMo;
		bgScaler.localScale = Vector3.one;
		HeroHorizontalAnimator.localPosition = HeroInitialPos;
	
	}
	
	
	/// <summary>
	/// Intro. It shows the background at normal scroll, waits 1 s, then imports the characters,
	/// replacing the enemy past level 0. The hero slides in over 1.5 s as the background fades in,
	/// and then the enemy runs in over 0.7 s while everything eases into dark slow motion.
	/// </summary>
	IEnumerator AnimateStart() {
		
		BG.gameObject.SetActive(true);
		BGscroller.ScrollSpeed = BGscroller.SpeedNormal;
		// Taken before the import, from the moves left when the intro begins.
		Vector3 EnemyfinalPos = EnemyNewPosition();
		
		
		yield return new WaitForSeconds(1f);
		ImportCharactersFromHomeScreen();
		// Waits one frame after the import before the enemy may be replaced.
		yield return null;
		if(LevelManager.Instance.CurrentLevel >0)
			UpdateEnemy();
		
		Hero.SetActive(true);
		
		HeroCac.RunLikeCrazy(false);
		HeroCac.EnlargeMouth();
		EnemyCac.RunLikeCrazy(true);	
		EnemyCac.Hail(true);
		
		float t = 0f;
		float seconds = 1.5f;
		while(t <=1) {
			t += Time.deltaTime/seconds;
			BG.alpha = Mathf.Lerp(0f, 1f, Mathfxx.Easing.EaseOut(t, Mathfxx.EasingType.Quadratic));
			
			HeroHorizontalAnimator.localPosition = Vector3.Lerp(OffScreenPos, HeroInitialPos, Mathfxx.Easing.EaseOut(t, Mathfxx.EasingType.Quartic));
			yield return null;
		}
		
		
		t =0;
		seconds = 0.7f; 
		HeroCac.ChangeSpeed(true, false, 2f);
		EnemyCac.ChangeSpeed(true, false, 2f);
		yield return new WaitForSeconds(0.155f); // dumb delay to let the posing happen
		while(t <= 1) {
			t += Time.deltaTime/seconds;
			
			
			EnemyHorizontalAnimator.localPosition = Vector3.Lerp(OffScreenPos, EnemyfinalPos, Mathfxx.Easing.EaseOut(t, Mathfxx.EasingType.Quintic));
			HeroTween.duration = Mathfx.Lerp(cacVerticalNormal, cacVerticalSlow, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Sine));
			EnemyTween.duration = Mathfx.Lerp(cacVerticalNormal, cacVerticalSlow, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Sine));
			BGscroller.ScrollSpeed = Mathfx.Lerp(BGscroller.SpeedNormal, BGscroller.SpeedSlowMo, Mathfxx.Easing.EaseOut(t, Mathfxx.EasingType.Quintic));
			BG.color = Color.Lerp(BgLightColor, BgDarkColor, Mathfxx.Easing.EaseOut(t, Mathfxx.EasingType.Quadratic));
			bgScaler.localScale = Vector3.Lerp(bgStuffedScale, Vector3.one, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Quintic));
			
			
			yield return null;
		}
		BGscroller.ScrollSpeed = BGscroller.SpeedSlowMo;
		bgScaler.localScale = Vector3.one;		
		BG.color = BgDarkColor;
		
		// Snapped so that small easing errors in the earlier loop leave no offset from the
		// recorded start position.
		HeroHorizontalAnimator.localPosition = HeroInitialPos;
	}
	
	
}
