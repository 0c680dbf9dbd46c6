/*
 * Runs the first-play tutorial over a fixed board. Setup lays out preset cards, blocks every tile
 * and boost button, and spawns the player's character. StartTutorial then walks through the steps
 * in one coroutine. Each step opens a speech bubble with AnimateSpeech and waits for the shared
 * animating flag to drop. It then waits for either a click or an action on the tiles unblocked for
 * that step only, hides the bubble, and waits for that animation too. At the end the board is
 * unblocked, the level finished, the screen state set to Main and this object destroyed.
 */
using System.Collections;
using UnityEngine;
using Core;

public class TutorialScreen : PopupHelper
{
    #region Variables

    private GameObject Hero;
    private Character HeroCac;

    /// <summary>
    /// Holds one card value per entry of GameManager.allTiles, applied by index, so it must be at
    /// least as long as that list.
    /// </summary>
    [SerializeField] private int[] FixedBoardTiles;

    [SerializeField] private GameObject AnimatorNode;

    [SerializeField] private GameObject CacNest;
    [SerializeField] private GameObject Arrow;
    [SerializeField] private GameObject ArrowSwipe;
    [SerializeField] private GameObject GradientBG;

    [SerializeField] private GameObject SpeechBubble;
    [SerializeField] private UISprite SpeechBubbleBG;
    private Vector3 BubblePos = Vector3.zero;
    /// <summary>
    /// The bubble's hidden starting place, 550 units below BubblePos at the origin.
    /// </summary>
    private Vector3 BubbleOffscreen = new Vector3(0, -550f, 0);

    [SerializeField] private TutorialButton ClickCollider;
    [SerializeField] private Transform MovesPosition;
    [SerializeField] private UISprite Highlighter;
    [SerializeField] private UILabel TutorialLabel;
    /// <summary>
    /// Stays true for the whole run and is cleared just before _FinishLevel at the end of
    /// StartTutorial.
    /// </summary>
    [HideInInspector] public bool TutorialOnProgress = true;

    /// <summary>
    /// True while a bubble animates in or out, including the wait after an intro. StartTutorial
    /// polls it before it accepts a click or starts the next bubble.
    /// </summary>
    private bool animating;
    private Transform _t;
    #endregion

    #region Editor Methods


    public static TutorialScreen Instance { get; private set; }

    void Start()
    {
        Instance = this;
        Setup();
        // Both coroutines start in the same frame; StartTutorial waits two frames before it
        // changes the screen state.
        StartCoroutine(AnimatePopUp(true, AnimatorNode, null, true));
        StartCoroutine(StartTutorial());
    }

    #endregion

    #region Setup

    /// <summary>
    /// The bubble is parked at BubbleOffscreen here so the first intro animation starts from that
    /// position.
    /// </summary>
    void Setup()
    {
        SetupFixedBoard();
        GameManager.Instance.BadLuckIntensifier = 100;
        CreateTutorialCharacter();
        _t = SpeechBubble.transform;
        _t.localPosition = BubbleOffscreen;
    }

    /// <summary>
    /// A profile character of "random" uses MainScreen's current hero ID. If the prefab named by
    /// the character database can't be loaded, a fixed fallback prefab is used instead. The
    /// instance is parented to CacNest at unit scale and local origin.
    /// </summary>
    private void CreateTutorialCharacter()
    {
        string character = GameHub.Instance.UserProfile.Character;
        if (character == "random")
        {
            character = MainScreen.Instance._heroID;
        }
        string mainPrefab = GameHub.Instance.CharacterDB.GetCharacter(character).MainPrefab;
        GameObject prefab = Resources.Load<GameObject>("Prefabs/CACs/" + mainPrefab);
        if (prefab == null)
        {
            prefab = Resources.Load<GameObject>("Prefabs/CACs/CAC_001_GroomBoy");
        }
        Hero = Instantiate(prefab);
        Hero.transform.parent = CacNest.transform;
        Hero.transform.localScale = Vector3.one;
        Hero.transform.localPosition = Vector3.zero;
        HeroCac = Hero.GetComponent<Character>();
        HeroCac.SwitchEyeBrows(false);
        HeroCac.OpenMouth(true);
        HeroCac.OpenEyes(true);
        HeroCac.WaveLeftArm(false);
    }

    #endregion

    #region Speech animations

    /// <summary>
    /// delay is remapped rather than passed through: values above 1 become 0.5 s and all others 0.
    /// So 3.0 and 2 give 0.5 s, while 1.0, 0.5 and 0.2 give no extra wait. The text is wrapped in
    /// an NGUI colour tag before use.
    /// </summary>
    void AnimateSpeech(string text = null, bool intro = true, float delay = 0.5f, string key = "")
    {
        delay = delay > 1 ? 0.5f : 0;
        text = "[6b586f]" + text + "[-]";
        StartCoroutine(AnimateSpeechCoroutine(text, intro, delay, key));
    }

    /// <summary>
    /// Intro: sets the label, restarts the bubble, then over about 0.6 s moves it up from
    /// BubbleOffscreen while fading its background in, and holds for delay. Outro: fades the
    /// background out over about 0.1 s without moving it. animating covers the whole run, delay
    /// included.
    /// </summary>
    IEnumerator AnimateSpeechCoroutine(string text, bool intro, float delay, string key)
    {
        animating = true;
        if (intro)
        {
            if (text != null)
            {
                Utils.LocalizeLabel(TutorialLabel, key, text);
            }

            // Turning the bubble off and on again makes Unity run its OnDisable and OnEnable once
            // more; for key "tutorial1" this is repeated a frame later.
            SpeechBubble.SetActive(false);
            SpeechBubble.SetActive(true);
        }
        Vector3 startPos = BubbleOffscreen;
        Vector3 endPos = text != null ? BubblePos : BubbleOffscreen;
        float distance = Vector3.Distance(startPos, endPos);
        // Worked numbers: from (0,-550) to BubblePos (0,0) the distance is 550, so DeltaPos is
        // (0,275) and the lerp target is (0,275). At factor 0.66667 the position is -550 + 825 ×
        // 2/3 = 0, which is BubblePos.
        Vector3 DeltaPos = Vector3.up * (distance * 0.5f);
        float t = 0;
        float seconds = 0.6f;
        if (intro)
        {
            SpeechBubbleBG.alpha = 0f;
            _t.localPosition = BubbleOffscreen;
            if (key == "tutorial1")
            {
                yield return null;
                SpeechBubble.SetActive(false);
                SpeechBubble.SetActive(true);
            }
            while (t <= 1.0f)
            {
                // t can pass 1 on the last frame, which is why alpha is set to exactly 1 after the
                // loop.
                t += Time.deltaTime / seconds;

                _t.localPosition = Vector3.Lerp(startPos, (endPos + DeltaPos), Mathfx.Berp(0f, 0.66667f, t));

                SpeechBubbleBG.alpha = t;
                yield return null;
            }
            SpeechBubbleBG.alpha = 1f;
        }
        else
        {
            seconds = 0.1f;
            while (t <= 1.0f)
            {
                t += Time.deltaTime / seconds;
                SpeechBubbleBG.alpha = 1f - t;
                yield return null;
            }
            SpeechBubbleBG.alpha = 0;
        }
        if (intro)
        {
            yield return new WaitForSeconds(delay);
        }
        animating = false;
    }
    #endregion

    #region Fixed Board Initialization

    /// <summary>
    /// With end false, this loads the preset cards, blocks every tile and disables the boost button
    /// colliders. With end true, it keeps the cards as they are, unblocks the tiles and re-enables
    /// the colliders.
    /// </summary>
    void SetupFixedBoard(bool end = false)
    {
        System.Collections.Generic.List<Tile> tiles = GameManager.Instance.allTiles;
        for (int i = 0; i < tiles.Count; i++)
        {
            if (!end)
                tiles[i].Card.SwitchCard(FixedBoardTiles[i]);
            tiles[i].BlockTile(!end);
        }
        UpgradeButton[] buttons = ScoreBoard.Instance.BoostsArray;
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].GetComponent<BoxCollider>().enabled = end;
        }
    }

    /// <summary>
    /// Searches from index 12 onward for a tile whose card already has a super power. If none has
    /// one, tile 26 gets super power 1 and multiplier 2, so the boost steps always have a target.
    /// The board needs at least 27 tiles.
    /// </summary>
    Tile FindOneSuper()
    {
        System.Collections.Generic.List<Tile> tiles = GameManager.Instance.allTiles;
        for (int i = 12; i < tiles.Count; i++)
        {
            if (tiles[i].Card.SuperPower > 0)
            {
                return tiles[i];
            }
        }
        tiles[26].Card.SetSuperPower(SPvalue: 1);
        tiles[26].Card.SetMultiplier(multiplier: 2);
        return tiles[26];
    }

    #endregion

    #region Tutorial Steps

    IEnumerator StartTutorial()
    {
        // The tutorial runs with CurrentLevel set to -1; two empty frames pass before the screen
        // state is switched to Tutorial.
        LevelManager.Instance.CurrentLevel = -1;
        yield return null;
        yield return null;
        ScreenState.Instance.Current = ScreenState.CurrentScreen.Tutorial;

        string text = "Hey! Please help me to get out of this madness.";
        AnimateSpeech(text, true, 0.2f, "tutorial1");
        yield return null;
        // Continues only on a frame where the bubble has finished and a new left click goes down.
        // A click made while the bubble is still moving is ignored, and the player must click
        // again.
        while (animating || !Input.GetMouseButtonDown(0)) { yield return null; }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
        HeroCac.StopArms();
        HeroCac.ResetToPosition();
        AnimateSpeech(null, false);
        yield return null;
        while (animating) { yield return null; }

        text = "Notice how the board contains only COINS and DIAMONDS.";
        GameManager.Instance.StartEntranceCoroutine("In");
        AnimateSpeech(text, true, 0.3f, "tutorial2");
        yield return null;
        while (animating || !Input.GetMouseButtonDown(0)) { yield return null; }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
        AnimateSpeech(null, false);
        yield return null;
        while (animating) { yield return null; }

        text = "To match tiles you need to tap on tiles to SWAP THEIR COLOR.";
        AnimateSpeech(text, true, 1.0f, "tutorial3");
        yield return null;
        while (animating || !Input.GetMouseButtonDown(0)) { yield return null; }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
        AnimateSpeech(null, false);
        yield return null;
        while (animating) { yield return null; }

        text = "For example, if you tap on a GOLDEN coin, it will flip into a SILVER coin. And vice-versa.";
        AnimateSpeech(text, true, 3.0f, "tutorial4");
        yield return null;
        while (animating || !Input.GetMouseButtonDown(0)) { yield return null; }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
        AnimateSpeech(null, false);
        yield return null;
        while (animating) { yield return null; }

        // Only tile 34 is unblocked, with the arrow on its card. The step ends once that tile's
        // Activated flag reads false, and then the tile is blocked again.
        Tile _tile = GameManager.Instance.allTiles[34];
        Arrow.transform.position = _tile.Card.gameObject.transform.position;
        text = "Let's see. Tap on that [A0A0A0]SILVER COIN[-] to swap its color to [BB9100]GOLD[-]!";
        AnimateSpeech(text, true, 0f, "tutorial5");
        yield return null;
        while (animating) { yield return null; }
        Arrow.SetActive(true); /////ARROW/////
        _tile.BlockTile(false);
        yield return null;
        while (_tile.Activated) { yield return null; }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
        _tile.BlockTile(true);
        Arrow.SetActive(false); /////ARROW/////
        AnimateSpeech(null, false);
        yield return null;
        while (animating) { yield return null; }

        text = "Awesome! Same applies to DIAMONDS as well. PURPLE will swap to BLUE and vice-versa.";
        AnimateSpeech(text, true, 2f, "tutorial6");
        yield return null;
        while (animating || !Input.GetMouseButtonDown(0)) { yield return null; }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
        AnimateSpeech(null, false);
        yield return null;
        while (animating) { yield return null; }

        // Same pattern as the previous tap step, this time with tile 31 alone unblocked.
        _tile = GameManager.Instance.allTiles[31];
        Arrow.transform.position = _tile.Card.gameObject.transform.position;
        text = "Flip that [259eeb]BLUE DIAMOND[-] to swap its color to [8e53d7]PURPLE[-]!";
        AnimateSpeech(text, true, 0f, "tutorial7");
        yield return null;
        while (animating) { yield return null; }
        Arrow.SetActive(true); //////ARROW//////
        _tile.BlockTile(false);
        yield return null;
        while (_tile.Activated) { yield return null; }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
        _tile.BlockTile(true);
        Arrow.SetActive(false); /////ARROW/////
        AnimateSpeech(null, false);
        yield return null;
        while (animating) { yield return null; }

        text = "Fantastic! I can taste the freedom already!";
        AnimateSpeech(text, true, 0.5f, "tutorial8");
        yield return null;
        while (animating || !Input.GetMouseButtonDown(0)) { yield return null; }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
        AnimateSpeech(null, false);
        yield return null;
        while (animating) { yield return null; }

        Highlighter.transform.position = LevelManager.Instance.TargetPanel.gameObject.transform.position;
        // Card labels and super particles are hidden while the highlighter covers the target
        // panel, and shown again once it has faded.
        GameManager.Instance.ShowCardLabelsAndSuperParticles(activeState: false);
        TweenAlpha.Begin(Highlighter.gameObject, 0.4f, 1f);

        text = "Here is our objective. We must match this many tiles to complete the level.";
        AnimateSpeech(text, true, 0.5f, "tutorial9");
        yield return null;
        while (animating || !Input.GetMouseButtonDown(0)) { yield return null; }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
        TweenAlpha.Begin(Highlighter.gameObject, 0.3f, 0f);
        AnimateSpeech(null, false);
        yield return null;
        while (animating) { yield return null; }

        GameManager.Instance.ShowCardLabelsAndSuperParticles(activeState: true);
        Highlighter.transform.position = MovesPosition.position;
        GameManager.Instance.ShowCardLabelsAndSuperParticles(activeState: false);
        TweenAlpha.Begin(Highlighter.gameObject, 0.4f, 1f);

        text = "Here is our move limit. If this reaches zero our chance at freedom is gone!";
        AnimateSpeech(text, true, 0.5f, "tutorial10");
        yield return null;
        while (animating || !Input.GetMouseButtonDown(0)) { yield return null; }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
        TweenAlpha.Begin(Highlighter.gameObject, 0.3f, 0f);
        AnimateSpeech(null, false);
        yield return null;
        while (animating) { yield return null; }
        GameManager.Instance.ShowCardLabelsAndSuperParticles(activeState: true);

        text = "You can also select multiple adjacent tiles at once!";
        AnimateSpeech(text, true, 0.5f, "tutorial11");
        yield return null;
        while (animating || !Input.GetMouseButtonDown(0)) { yield return null; }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
        AnimateSpeech(null, false);
        yield return null;
        while (animating) { yield return null; }

        // Drag step: the state is set to TutorialDoubleSelection and tiles 26 and 25 are both
        // unblocked, with the swipe arrow on 26. The wait watches only tile 26's Activated flag.
        ScreenState.Instance.Current = ScreenState.CurrentScreen.TutorialDoubleSelection;
        _tile = GameManager.Instance.allTiles[26];
        ArrowSwipe.transform.position = _tile.Card.gameObject.transform.position;

        text = "DRAG ACROSS to flip multiple tiles at once.";
        AnimateSpeech(text, true, 0f, "tutorial12");
        yield return null;
        while (animating) { yield return null; }
        ArrowSwipe.SetActive(true); /////ARROW/////
        _tile.BlockTile(false);
        GameManager.Instance.allTiles[25].BlockTile(false);
        yield return null;
        while (_tile.Activated) { yield return null; }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
        _tile.BlockTile(true);
        GameManager.Instance.allTiles[25].BlockTile(true);
        ArrowSwipe.SetActive(false); /////ARROW/////
        AnimateSpeech(null, false);
        yield return null;
        while (animating) { yield return null; }

        // After the drag, suggestions are switched off and the state goes back to Tutorial. The
        // gradient is halved in height only once SelectionManager stops blocking selection.
        GameManager.Instance.SuggestionIsAvailable = false;

        ScreenState.Instance.Current = ScreenState.CurrentScreen.Tutorial;
        yield return null;

        while (SelectionManager.Instance.SelectionIsBlocked) { yield return null; }
        GradientBG.transform.localScale = new Vector3(1f, 0.5f, 1f);

        // The tile highlighted here is also the one the boost is used on later.
        _tile = FindOneSuper();

        Highlighter.transform.position = _tile.Card.gameObject.transform.position;
        TweenAlpha.Begin(Highlighter.gameObject, 0.4f, 1f);

        text = "Sweet! Matches of 4 or more tiles will create a SPECIAL TILE";
        AnimateSpeech(text, true, 0.5f, "tutorial13");
        yield return null;
        while (animating || !Input.GetMouseButtonDown(0)) { yield return null; }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
        TweenAlpha.Begin(Highlighter.gameObject, 0.3f, 0f);
        AnimateSpeech(null, false);
        yield return null;
        while (animating) { yield return null; }

        Arrow.transform.position = ScoreBoard.Instance.BoostsArray[1].gameObject.transform.position;
        Arrow.SetActive(true);
        ScoreBoard.Instance.UpdateScoreAndBoosts(1, 20);
        // ClickCollider is laid over boost button 1 because SetupFixedBoard left that button's own
        // collider disabled. The tutorial calls SelectPowerUp itself after the tap.
        ClickCollider.transform.position = ScoreBoard.Instance.BoostsArray[1].transform.position;
        ClickCollider.gameObject.SetActive(true);

        text = "Hey, Look! We have a BOOST available now. Let’s use it!";
        AnimateSpeech(text, true, 0.5f, "tutorial14");
        yield return null;
        while (animating) { yield return null; }

        Arrow.SetActive(true);
        yield return null;
        while (!ClickCollider.clicked) { yield return null; }
        ClickCollider.gameObject.SetActive(false);
        Arrow.SetActive(false);
        ScoreBoard.Instance.BoostsArray[1].SelectPowerUp();

        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
        AnimateSpeech(null, false);
        yield return null;
        while (animating) { yield return null; }

        text = "Notice how you can only use your boosts on Special Tiles.";
        AnimateSpeech(text, true, 0.5f);
        yield return null;
        while (animating || !Input.GetMouseButtonDown(0)) { yield return null; }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
        AnimateSpeech(null, false);
        yield return null;
        while (animating) { yield return null; }

        Arrow.transform.position = _tile.Card.gameObject.transform.position;
        text = "Tap on the special tile to activate the Boost";
        AnimateSpeech(text, true, 0.5f, "tutorial15");
        yield return null;
        while (animating) { yield return null; }
        Arrow.SetActive(true); //////ARROW//////
        _tile.BlockTile(false);
        yield return null;
        // Waits for boost 1 to leave the InUse stage before blocking the special tile again.
        while (ScoreBoard.Instance.BoostsArray[1].PowerUpState == UpgradeButton.PowerUpStages.InUse) { yield return null; }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
        _tile.BlockTile(true);
        Arrow.SetActive(false); /////ARROW/////
        AnimateSpeech(null, false);
        yield return null;
        while (animating) { yield return null; }

        yield return null;
        // Restores the gradient to full size only once SelectionManager no longer blocks
        // selection.
        while (SelectionManager.Instance.SelectionIsBlocked) { yield return null; }
        GradientBG.transform.localScale = Vector3.one;

        text = "Awesome! But be careful. Using a Boost will still count as a move.";
        AnimateSpeech(text, true, 0.5f, "tutorial17");
        yield return null;
        while (animating || !Input.GetMouseButtonDown(0)) { yield return null; }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
        AnimateSpeech(null, false);
        yield return null;
        while (animating) { yield return null; }

        text = "OK, you seem ready now! Let’s get out of here!!!";

        AnimateSpeech(text, true, 0.5f, "tutorial18");
        yield return null;
        while (animating || !Input.GetMouseButtonDown(0)) { yield return null; }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
        AnimateSpeech(null, false);
        yield return null;
        while (animating) { yield return null; }

        // Board tiles and boost colliders are unblocked and TutorialOnProgress is cleared before
        // _FinishLevel. The panel then slides to BubbleOffscreen over 0.3 s. The matching 0.3 s
        // wait lets the slide finish before the state returns to Main and the object is destroyed.
        SetupFixedBoard(true);
        TutorialOnProgress = false;
        LevelManager.Instance._FinishLevel();
        TweenPosition.Begin(AnimatorNode, 0.3f, BubbleOffscreen);
        ScoreBoard.Instance.ResetBoosts();
        ScoreBoard.Instance.UpdateBoostsAvaiability();
        GameHub.Instance.UserProfile.TimesPlayed++;
        yield return new WaitForSeconds(0.3f);
        ScreenState.Instance.Current = ScreenState.CurrentScreen.Main;
        Destroy(this.gameObject);
    }
    #endregion


}
