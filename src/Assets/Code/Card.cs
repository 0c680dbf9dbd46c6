/*
 * Drives the look of one board card: its symbol and colors, selection frame, multiplier badge and
 * super-power highlight, plus coroutine animations for flipping, collecting, falling, shuffling,
 * graying out and hinting. Value picks the symbol and color set: 0/1 and 2/3 are flip pairs, and 4
 * is a special symbol that skips the flip and the collection glow. Most coroutines advance t by
 * Time.deltaTime / seconds until it passes 1. They then snap to a final state and decrement a
 * shared GameManager counter that tracks running animations. Start caches the parent Tile, the
 * Scaler scale and the world position that later animations return to. SwitchCard keeps the Tile's
 * CardValue in step with Value.
 */
using System.Collections;
using UnityEngine;

public class Card : MonoBehaviour {

    [SerializeField]
    private Color[] TileColors = new Color[4];
    [SerializeField]
    private AnimationCurve FlippingCurve = new AnimationCurve();
    [SerializeField]
    private AnimationCurve FadeScalingCurve = new AnimationCurve();
    [SerializeField]
    private AnimationCurve DisappearingCurve = new AnimationCurve();
    [SerializeField]
    private AnimationCurve FallingCurve = new AnimationCurve();
    [SerializeField]
    private AnimationCurve HighlightScaleCurve = new AnimationCurve();
    [SerializeField]
    private AnimationCurve PulseCurve = new AnimationCurve();
    [SerializeField]
    private AnimationCurve BulletCurve = new AnimationCurve();
    [SerializeField]
    private AnimationCurve SuggestionCurve = new AnimationCurve();

    // Editor injected controller/child references
    public UISprite TileAlpha;
    public GameObject ExplodingGlow;
    [SerializeField]
    private UISprite SelectableFrame;
    [SerializeField]
    private UISprite SelectableFrameBorder;
    [SerializeField]
    private UISprite CardSymbol;
    public  UISprite MultiplierSprite;
    [SerializeField]
    private UISprite MultiplierGlow;
    [SerializeField]
    private UISprite MultiplierBullet;
    [SerializeField]
    private UILabel MultiplierLabel;
    [SerializeField]
    private UILabel MultiplierLabelSingle;
    [SerializeField]
    private UISprite glow;
    /// <summary>
    /// Child transform that all scale and rotation animations act on, so the card's own transform
    /// is left to position moves.
    /// </summary>
    [SerializeField]
    private Transform Scaler;

    // Super Power feature
    [SerializeField]
    private UISprite SuperPowerHighlight;
    [SerializeField]
    private ParticleSystem SuperPowerParticles;

    private ParticleSystem MultiplierParticles;
    private Transform _t;  // Cached transform of this GameObject
    public int Value;
    /// <summary>
    /// The badge labels show Multiplier - 1, so the default of 1 shows nothing.
    /// </summary>
    public int Multiplier = 1;
    private Tile myRespectiveTile;
    /// <summary>
    /// Label color restored for value-4 cards, whose badge uses MultiplierLabel rather than the
    /// per-value tint.
    /// </summary>
    private Color SavedMultiLabelColorForSP4 = new Color(162f/255f, 46f/255f, 69f/255f);

    /// <summary>
    /// True between PlayPreExplosionAnimation and PlayExplosionAnimation.
    /// </summary>
    public bool exploding;
    /// <summary>
    /// 0 for a normal card. Any value above 0 moves the badge text onto the pin sprite with
    /// MultiplierLabel instead of MultiplierLabelSingle.
    /// </summary>
    public int SuperPower;
    /// <summary>
    /// World position captured in Start; AnimateShufflingInOut returns the card here.
    /// </summary>
    private Vector3 SavedLocation;
    /// <summary>
    /// Scaler scale captured in Start. It is the rest pose that the highlight, removal, pulse and
    /// suggestion animations scale from and back to.
    /// </summary>
    private Vector3 ScalerSavedScale;
    /// <summary>
    /// Chooses the glow strength in AnimateCollectionGlow; only 0 lets a plain card shrink and fade
    /// out.
    /// </summary>
    public int CollectionIntensity;
    public int ProvisoryBigMatchGroup;


    private void Start ()
    {
        // Looks up one scene object by name, so every card shares the same particle system.
        MultiplierParticles = GameObject.Find("MultiplierParticles").GetComponent<ParticleSystem>();
        _t = transform;
        // The card must sit under a Tile; later code writes Tile.CardValue and Tile.Activated
        // through this reference.
        myRespectiveTile = _t.parent.GetComponent<Tile>();
        // When GameBoard.SetupBoard creates a card, Init runs right after Instantiate and before
        // Start, so this saved scale already includes the resize that Init applied.
        ScalerSavedScale = Scaler.transform.localScale;
        SavedLocation = gameObject.transform.position;
    }

    public void Init(int value) {
          // Example: GridSize 6 gives 3 / 6 = 0.5, so the Scaler is halved on a 6x6 board and left
          // at full size on a 3x3 board.
          float resizeScale = 3f / GameBoard.GridSize;
          Scaler.transform.localScale = new Vector3(resizeScale, resizeScale, 1f);
          SwitchCard (value);
          ResetMultiplier();
    }

    public void OnReturnedToNormal() {
        SelectableFrame.alpha = 0f;
    }

    public void OnSelected() {
        SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonTiny, SelectionManager.Instance.SelectionPitch());
        // Assigning a whole color also sets alpha to 1, so a hidden frame becomes visible again in
        // the selected tint.
        SelectableFrame.color = new Color(0.8745098f, 0.06666667f, 0.4588235f);
    }

    public void OnBecameSelectable() {
        // Color.white carries alpha 1, which shows a frame that OnReturnedToNormal or
        // OnBecameUnselectable had hidden.
        SelectableFrame.color = Color.white;
    }

    public void OnBecameUnselectable()
    {
        SelectableFrame.alpha = 0f;
    }

    public void SwitchCard(int value)
    {
        // A negative value means flip: the current Value is replaced by its pair, 0 with 1 and 2
        // with 3, while 4 maps to itself. Example: Value 2 with SwitchCard(-1) becomes 3.
        if (value < 0) {
            value = Value;
            switch (value) {  // Opposite of each value
                case 0:
                    value = 1;
                    break;
                case 1:
                    value = 0;
                    break;
                case 2:
                    value = 3;
                    break;
                case 3:
                    value = 2;
                    break;
                default:
                    break;
            }
        }
        Value = value;
        // Null while Init runs before Start, so the Tile is not updated on that first call.
        if (myRespectiveTile != null) { myRespectiveTile.CardValue = value; }
        Color color = TileColors[value];
        SuperPowerHighlight.color = color;
        // Dividing a Color by 6 scales all four channels, alpha included; the next line sets alpha
        // again.
        MultiplierLabel.color = color / 6f;
        // With a super power the badge text lives in MultiplierLabel, otherwise in
        // MultiplierLabelSingle, so only one of the two is made visible.
        MultiplierLabel.alpha = (SuperPower > 0) ? 1 : 0;
        MultiplierLabelSingle.color = color;
        MultiplierLabelSingle.alpha = (SuperPower > 0) ? 0 : 0.8f;
        // The bullet and the glow start hidden; RemoveMultiplier and the collection animations
        // raise them.
        MultiplierBullet.color = color;
        MultiplierBullet.alpha = 0f;
        SelectableFrameBorder.color = ColorList.Instance.TargetColorsLight[value];
        SelectableFrameBorder.alpha = 0.5f;
        glow.color = color;
        glow.alpha = 0f;
        SuperPowerParticles.startColor = new Color(color.r, color.g, color.b, 0.5f);
        // Values 0 and 1 share the circle frame and highlight, and 2 and 3 share the square frame
        // and diamond highlight. Value 4 gets no selectable frame and keeps whatever highlight
        // sprite it had.
        switch (value) {  // Sets corresponding symbol
            case 0:
                CardSymbol.spriteName = "Tile01";
                MultiplierSprite.spriteName = "Tile01Pin";
                SuperPowerHighlight.spriteName = "CircleTileHighlight";
                SelectableFrame.spriteName = "SelectableFrameCircle";
                break;
            case 1:
                CardSymbol.spriteName = "Tile02";
                MultiplierSprite.spriteName = "Tile02Pin";
                SuperPowerHighlight.spriteName = "CircleTileHighlight";
                SelectableFrame.spriteName = "SelectableFrameCircle";
                break;
            case 2:
                // Reads the color-blind preference on every switch; SwitchTileToColorBlind applies
                // the same choice to a card that is already showing.
                bool CB = PlayerPrefsX.GetBool("colorblind", false);

                CardSymbol.spriteName = (!CB) ? "Tile03" : "Tile03_ColorBlind";
                SuperPowerHighlight.spriteName = (!CB) ? "DiamondTileHighlight" : "DiamondTileHighlight_CB";
                MultiplierSprite.spriteName = "Tile03Pin";
                SelectableFrame.spriteName = "SelectableFrameSquare";
                break;
            case 3:
                CardSymbol.spriteName = "Tile04";
                MultiplierSprite.spriteName = "Tile04Pin";
                SuperPowerHighlight.spriteName = "DiamondTileHighlight";
                SelectableFrame.spriteName = "SelectableFrameSquare";
                break;
            case 4:
                CardSymbol.spriteName = "Tile05";
                MultiplierSprite.spriteName = "Tile05Pin";
                SelectableFrame.spriteName = string.Empty;
                // Overrides the tint-based label color set above.
                MultiplierLabel.color = SavedMultiLabelColorForSP4;
                break;
            default:
                break;
        }
        // The frame is hidden after every switch; a selection callback has to show it again.
        SelectableFrame.alpha = 0f;
    }
    public IEnumerator SwitchCardAnimating()
    {
        // Value 4 has no pair, so it skips the animation but still decrements FlippingCardCounter.
        if (Value != 4)
        {
            float t = 0;
            float seconds = 0.15f;
            Vector3 SavedScaler = Scaler.localScale;
            // Squished pose: a tenth of the width and 1.15x the height, so the card looks edge-on
            // when the value is swapped.
            Vector3 SquishedScaler = new Vector3(Scaler.localScale.x / 10f, Scaler.localScale.y * 1.15f, 1f);
            // At 0.15 seconds and 60 frames per second, t grows by about 0.11 a frame, so each
            // half lasts roughly nine frames and its last step overshoots 1.
            while (t <= 1f)
            {
                t += Time.deltaTime / seconds;
                Scaler.localScale = Vector3.Lerp(SavedScaler, SquishedScaler, FlippingCurve.Evaluate(t));
                yield return null;
            }

            // The value is swapped at the squished midpoint, where the change of symbol and color
            // is hidden.
            switch (Value)
            {  // Opposite of current value
                case 0:
                    SwitchCard(1);
                    break;
                case 1:
                    SwitchCard(0);
                    break;
                case 2:
                    SwitchCard(3);
                    break;
                case 3:
                    SwitchCard(2);
                    break;
                default:
                    break;
            }

            t = 0;
            while (t <= 1f)
            {
                t += Time.deltaTime / seconds;
                // SmoothStep(0, 2, t) reaches 1 at t = 0.5, and Vector3.Lerp clamps anything above
                // 1. The card therefore regains full width in the first half of this phase and
                // holds it.
                Scaler.localScale = Vector3.Lerp(SquishedScaler, SavedScaler, Mathf.SmoothStep(0f, 2f, t));
                yield return null;
            }
            // Snaps away the overshoot of the last frame.
            Scaler.localScale = SavedScaler;
        }
        GameManager.Instance.FlippingCardCounter--;
    }

    public void SetSuperPower(int SPvalue) {
        // Values other than 0, 1 and 2 leave both the highlight and SuperPower unchanged.
        switch (SPvalue) {
            case 0:
                SuperPowerHighlight.gameObject.SetActive(false);
                SuperPower = 0;
                break;
            case 1:
                SuperPowerHighlight.gameObject.SetActive(true);
                SuperPower = 1;
                break;
            case 2:
                SuperPowerHighlight.gameObject.SetActive(true);
                SuperPower = 2;
                Core.Debug.LogWarning("CASE 2??????");
                break;
            default:
                break;
        }
    }


    public IEnumerator AnimateCollectionGlow () {
        // Value-4 cards get no glow; they wait 0.3 seconds and still decrement
        // ClaimingMatchesCounter.
        if (Value > 3) { 
            yield return new WaitForSeconds(0.3f);
            GameManager.Instance.ClaimingMatchesCounter--;
            yield break;
        }
        // Cleared before the loop. If other code sets Activated again while this runs, the card
        // switches from fading out to pulsing on the next frame.
        myRespectiveTile.Activated = false;
        if (GameManager.Instance.GameHasStarted) {
            // Within a combo the glow starts 0.1 seconds late.
            if (GameManager.Instance.ComboCounter > 1) { yield return new WaitForSeconds(0.1f); }
            // Intensity 0 gives 0.8 and intensities 1 and 2 give full alpha; any other value keeps
            // the current glow alpha as the starting point of the fade.
            switch (CollectionIntensity) {
                case 0:
                    glow.alpha = 0.8f;
                    break;
                case 1:
                    glow.alpha = 1f;
                    break;
                case 2:
                    glow.alpha = 1f;
                    break;
                default:
                    break;
            }
            float seconds = 0.41f;
            float t = 0f;
            float glowStart = glow.alpha;
            Vector3 halfScale = new Vector3(0.5f, 0.5f, 1f);
            Vector3 savedScale = Scaler.localScale;
            Vector3 stuffedScale = savedScale * 1.2f;
            while (t <= 1)
            {
                t += Time.deltaTime / seconds;
                glow.alpha = Mathf.SmoothStep(glowStart, 0f, t);
                glow.transform.localScale = Vector3.Lerp(Vector3.one, halfScale, Mathf.SmoothStep(0f, 1f, t));
                // Only a plain collected card (intensity 0, no super power, still deactivated)
                // fades and shrinks from 1.2x to 0.5x of its scale. Every other card pulses
                // between 1x and 1.2x and stays visible.
                if (CollectionIntensity == 0 && SuperPower == 0 && !myRespectiveTile.Activated) {
                    TileAlpha.alpha = DisappearingCurve.Evaluate(t);
                    Scaler.transform.localScale = Vector3.Lerp(stuffedScale, savedScale * 0.5f, FadeScalingCurve.Evaluate(t));
                }
                else {Scaler.transform.localScale = Vector3.Lerp(savedScale, stuffedScale, PulseCurve.Evaluate(t));}
                yield return null;
            }
            // Scale is restored even for a faded card, which stays unseen because TileAlpha keeps
            // DisappearingCurve's last sample.
            Scaler.localScale = savedScale;
            glow.alpha = 0f;
            // One more frame passes before the counter drops.
            yield return null;
            GameManager.Instance.ClaimingMatchesCounter--;
        }
    }


    public IEnumerator AnimateFallingTile (Vector3 from, float seconds) {
        if (GameManager.Instance.GameHasStarted) {
            // The position held at call time is treated as the landing spot; the card jumps to
            // from and eases back to it.
            Vector3 finalPosition = _t.position;
            _t.position = from;

            float t = 0f;
            while (t <= 1)
            {
                t += Time.deltaTime / seconds;
                _t.position = Vector3.Lerp(from, finalPosition, FallingCurve.Evaluate(t));
                yield return null;
            }
            _t.position = finalPosition;
            yield return null;
            GameManager.Instance.RearrangingBoardCounter--;
        }
    }

    public IEnumerator AnimateGatheringTile (Vector3 to) {
        float seconds = 0.3f;
        if (GameManager.Instance.GameHasStarted) {
            float t = 0f;
            float glowStart = glow.alpha;
            // The position is restored after the fade, so the card ends invisible in its own slot
            // rather than at to.
            Vector3 savedPosition = _t.position;
            Vector3 halfScale = new Vector3(0.5f, 0.5f, 1f);
            while (t <= 1f)
            {
                t += Time.deltaTime / seconds;
                // Fades with cosine easing while accelerating quadratically toward to.
                TileAlpha.alpha = Mathfx.Coserp(1f, 0f, t);
                _t.position = Vector3.Lerp(savedPosition, to, Mathfxx.Easing.EaseIn(t, Mathfxx.EasingType.Quadratic));
                glow.alpha = Mathf.SmoothStep(glowStart, 0f, t);
                glow.transform.localScale = Vector3.Lerp(Vector3.one, halfScale, Mathfx.Coserp(0f, 1f, t));
                yield return null;
            }
            TileAlpha.alpha = 0f;
            glow.alpha = 0f;
            _t.position = savedPosition;
            GameManager.Instance.RearrangingBoardCounter--;
        }
    }

    public IEnumerator AnimateDisappearingTile (float seconds) {
        if (GameManager.Instance.GameHasStarted) {
            // Super-power cards keep their look here but still decrement RearrangingBoardCounter.
            if (SuperPower == 0) {
                float t = 0;
                Vector3 SavedScaler = Scaler.localScale;
                while (t <= 1f)
                {
                    t += Time.deltaTime / seconds;
                    TileAlpha.alpha = Mathf.SmoothStep(1f, 0f, t);
                    Scaler.localScale = Vector3.Lerp(SavedScaler, Vector3.zero, Mathf.SmoothStep(0, 1, t));
                    yield return null;
                }
                TileAlpha.alpha = 0f;
                // Scale is restored while alpha stays 0, leaving the card hidden but at normal
                // size.
                Scaler.localScale = SavedScaler;
            }
            GameManager.Instance.RearrangingBoardCounter--;
        }
    }

    public IEnumerator AnimateTilesInOut (string InOrOut) {
        // Any string other than "in" or "In" runs the out branch.
        if (InOrOut == "in" || InOrOut == "In") {
            Vector3 finalPosition = _t.position;
            // Enters from world height 1.2 at its own x with z set to 0, and slides to where it
            // was over 0.5 seconds.
            Vector3 initialPosition = new Vector3(_t.position.x, 1.2f, 0f);
            _t.position = initialPosition;
            TileAlpha.alpha = 1;

            float seconds = 0.5f;
            float t = 0;
            while (t <= 1)
            {
                t += Time.deltaTime / seconds;
                _t.position =  Vector3.Lerp(initialPosition, finalPosition, Mathfx.Sinerp(0f, 1f, t));
                yield return null;
            }
            _t.position = finalPosition;
            GameManager.Instance.AnimatingTilesInOutCounter -= 1;
        }
        else {
            Vector3 savedPosition = _t.position;
            // Leaves toward height -1.2 over 0.3 seconds, then is hidden and moved back to its
            // slot.
            Vector3 finalPosition = new Vector3(_t.position.x, -1.2f, 0f);
            TileAlpha.alpha = 1;

            float seconds = 0.3f;
            float t = 0;
            while (t <= 1)
            {
                t += Time.deltaTime / seconds;
                _t.position =  Vector3.Lerp(savedPosition, finalPosition, Mathfx.Coserp(0f, 1f, t));
                yield return null;
            }
            TileAlpha.alpha = 0f;
            _t.position = savedPosition;
            GameManager.Instance.AnimatingTilesInOutCounter -= 1;
        }
    }

    public void PlayPreExplosionAnimation() {
        exploding = true;
        ExplodingGlow.SetActive(true);
    }

    public void PlayExplosionAnimation() {
        exploding = false;
        ExplodingGlow.SetActive(false);
    }

    public void ResetMultiplier() {
        // Hides both labels, the glow and the pin sprite, and empties the label texts.
        Multiplier = 1;
        MultiplierLabel.text = string.Empty;
        MultiplierLabel.alpha = 0f;
        MultiplierLabelSingle.text = string.Empty;
        MultiplierLabelSingle.alpha = 0f;
        MultiplierGlow.alpha = 0f;
        MultiplierSprite.alpha = 0f;
    }

    public void SetMultiplier (int multiplier)
    {
        // Values of 1 or less reset the badge. Example: multiplier 3 stores 3 and shows "+2", on
        // the pin with MultiplierLabel for a super-power card and on MultiplierLabelSingle
        // otherwise.
        if (multiplier <= 1) { ResetMultiplier(); }
        else if (SuperPower > 0) {
            Multiplier = multiplier;
            MultiplierLabel.text = "+" + (Multiplier - 1).ToString();
            MultiplierSprite.alpha = 1f;
            MultiplierLabel.alpha = 1f;
            MultiplierLabelSingle.alpha = 0f;
        }
        else {
            Multiplier = multiplier;
            MultiplierSprite.alpha = 0f;
            MultiplierLabel.alpha = 0f;
            MultiplierLabelSingle.text = "+" + (Multiplier - 1).ToString();
            MultiplierLabelSingle.alpha = 1f;
        }
    }

    public IEnumerator HighlightCard(bool highlightme) {
        // Both poses derive from ScalerSavedScale rather than the current scale, so a highlight
        // always starts from the rest pose.
        Vector3 stuffedScaler = ScalerSavedScale * 1.1f;
        Vector3 shrunkScaler = ScalerSavedScale * 0.95f;
     
        float seconds = 0.3f;
        float t = 0f;
        // Single multiplier color handler
        Color SingleColor = Color.black;
        // Value 4 has no darker target color and uses black.
        if (Value != 4) {
            SingleColor = ColorList.Instance.TargetColorsDarker[Value];
        }

        if (highlightme){
            // Highlighting grows a super-power card to 1.1x; any other card shrinks to 0.95x and
            // its symbol dims toward gray scaled by 0.8.
            if (SuperPower > 0) {
                while (t <= 1f) {
                    t += Time.deltaTime / seconds;
                    Scaler.transform.localScale = Vector3.Lerp(ScalerSavedScale, stuffedScaler, HighlightScaleCurve.Evaluate(t));
                    yield return null;
                }
            }
            else {
                // A value-4 card dims its pin and label; any other card darkens its single label
                // to a quarter of the darker tint.
                if (Multiplier > 1 && SuperPower == 0) {
                    if (Value == 4) {
                        MultiplierSprite.color = new Color(47f/255f, 34f/255f, 34f/255f, 226f/255f);
                        MultiplierLabel.color = new Color(75f/255f, 59f/255f, 62f/255f);
                    }
                    else { 
                        MultiplierLabelSingle.color = SingleColor * 0.25f; 
                        MultiplierLabelSingle.alpha = 1f;
                    }
                    
                }
                while (t <= 1f)
                {
                    t += Time.deltaTime / seconds;
                    CardSymbol.color = Color.Lerp(Color.white, Color.gray * 0.8f, Mathfx.Sinerp(0f, 1f, t));
                    Scaler.transform.localScale = Vector3.Lerp(ScalerSavedScale, shrunkScaler, Mathfx.Sinerp(0f, 1f, t));
                    yield return null;
                }
            }
        }else {
            // Unhighlighting undoes the highlight branch: value-4 badge colors come back, and the
            // scale returns from the pose that branch chose, 1.1x with a super power and 0.95x
            // otherwise.
            if (Value == 4 && Multiplier > 1) {
                MultiplierSprite.color = Color.white;
                MultiplierLabel.color = SavedMultiLabelColorForSP4;
            }
            // The symbol tint lerps from whatever it is now back to white.
            Color SavedColor = CardSymbol.color;
            Vector3 currentScale;
            if (SuperPower > 0) { currentScale = stuffedScaler; }
            else { currentScale = shrunkScaler; }
            if (Multiplier > 1 && SuperPower == 0) { MultiplierLabelSingle.color = SingleColor; }
            while (t <= 1f)
            {
                t += Time.deltaTime / seconds;
                Scaler.transform.localScale = Vector3.Lerp(currentScale, ScalerSavedScale, Mathfx.Sinerp(0f, 1f, t));
                CardSymbol.color = Color.Lerp(SavedColor, Color.white, Mathfx.Sinerp(0f, 1f, t));
                yield return null;
            }
        }
    }

   
    public IEnumerator AddMultiplier (int addAmount, float seconds) {
        // The count changes at once; the coroutine only animates the badge over the given seconds
        // and then decrements AddingMultiplierCounter.
        Multiplier += addAmount;
        // The shared MultiplierParticles system is moved to this card's pin before it emits 50
        // particles.
        MultiplierParticles.transform.position = MultiplierSprite.transform.position;
        MultiplierParticles.Emit(50);
        float t = 0f;
        // Super-power and value-4 cards show the pin with MultiplierLabel, while other cards show
        // only MultiplierLabelSingle; MultiplierGlow flashes and fades in both cases.
        if (SuperPower > 0 || Value == 4) {
            MultiplierLabel.text = "+" + (Multiplier - 1).ToString();
            MultiplierLabelSingle.alpha = 0f;
            while (t <= 1f)
            {
                t += Time.deltaTime / seconds;
                MultiplierGlow.alpha = Mathfx.Coserp(1f, 0f, t);
                MultiplierSprite.alpha = Mathfx.Coserp(0f, 1f, t);
                MultiplierLabel.alpha = Mathfx.Coserp(0f, 1f, t);
                yield return null;
            }
        }
        else {
            MultiplierLabel.alpha = 0f;
            MultiplierLabelSingle.text = "+" + (Multiplier - 1).ToString();
            while (t <= 1f)
            {
                t += Time.deltaTime / seconds;
                MultiplierGlow.alpha = Mathfx.Coserp(1f, 0f, t);
                MultiplierLabelSingle.alpha = Mathfx.Coserp(0f, 1f, t);
                yield return null;
            }
        }
        GameManager.Instance.AddingMultiplierCounter--;
    }

    public IEnumerator RemoveMultiplier (float seconds, Vector3 bulletFinalPos) {
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Laser, true, SoundManager.Sources.SFX);
        GameManager.Instance.AnimatingTargetCounter++;
        // Runs on this card's MonoBehaviour alongside the local animation below.
        StartCoroutine(CollectionFX.Instance.AnimateCollectionTile(Value, _t.position, 0.25f));
        bool animateTileOut = false;
        // Example: Multiplier 3 drops to 2 and both labels read "+1". Multiplier 2 drops to 1, so
        // the tile is deactivated, the badge is reset and the card fades out.
        Multiplier -= 1;
        if (Multiplier > 1) {
            MultiplierLabel.text = "+" + (Multiplier - 1).ToString();
            MultiplierLabelSingle.text = MultiplierLabel.text;
        }
        else {
            myRespectiveTile.Activated = false;
            ResetMultiplier();
            animateTileOut = true;
        }
        Vector3 halfScale = new Vector3(0.5f, 0.5f, 1f);
        Vector3 shrunkScale = ScalerSavedScale * 0.8f;
        // The bullet flies from the badge to bulletFinalPos, then is hidden and put back at its
        // start.
        Vector3 BulletStartPos = MultiplierBullet.transform.position;
        MultiplierBullet.alpha = 1f;
        float t = 0;
        while (t <= 1f)
        {
            t += Time.deltaTime / seconds;
            glow.alpha = Mathf.SmoothStep(1f, 0.5f, t);
            glow.transform.localScale = Vector3.Lerp(halfScale, Vector3.one, Mathf.SmoothStep(0f, 1f, t));
            Scaler.transform.localScale = Vector3.Lerp(ScalerSavedScale, shrunkScale, PulseCurve.Evaluate(t));
            MultiplierBullet.transform.position = Vector3.Lerp(BulletStartPos, bulletFinalPos, BulletCurve.Evaluate(t));
            if (animateTileOut) {TileAlpha.alpha = Mathfx.Coserp(1f, 0, t);}
            yield return null;
        }
        if (animateTileOut) { TileAlpha.alpha = 0f; }
        MultiplierBullet.transform.position = BulletStartPos;
        MultiplierBullet.alpha = 0f;
        Scaler.localScale = ScalerSavedScale;
        glow.alpha = 0f;
        GameManager.Instance.ClaimingMatchesCounter--;
    }

    public void StealTilesIdentity(Card stolenTilefrom) {
        // SuperPower is set first so that SetMultiplier picks the right label. SwitchCard runs
        // last and reapplies the tint and label alphas for the copied super power.
        SuperPower = stolenTilefrom.SuperPower;
        SetMultiplier(stolenTilefrom.Multiplier);
        SetSuperPower(stolenTilefrom.SuperPower);
        SwitchCard(stolenTilefrom.Value);
    }


    public IEnumerator AnimateShufflingInOut (bool toTheCenter) {
        Vector3 from = _t.position;
        int startAlpha = 0;
        Vector3 to;
        // Toward the center, the card fades from 1 to 0 as it moves to the meetup point. Outward,
        // it fades from 0 to 1 while returning to SavedLocation.
        if (toTheCenter) {
            to = GameManager.Instance.ShuffleMeetupLocation.position;
            startAlpha = 1;
        }
        else { to = SavedLocation; }
        float t = 0;
        float seconds = 0.3f;
        while (t <= 1f)
        {
            t += Time.deltaTime / seconds;
            _t.position = Vector3.Lerp(from, to, Mathf.SmoothStep(0, 1, t));
            TileAlpha.alpha = Mathf.Lerp(startAlpha, 1-startAlpha, Mathfxx.Easing.EaseInOut(t, Mathfxx.EasingType.Quartic));
            yield return null;
        }
        TileAlpha.alpha = 1 - startAlpha;
        // After returning, only the badge label that matches the super-power state is shown.
        if (!toTheCenter){
            if (SuperPower > 0) {
                MultiplierSprite.alpha = 1f;
                MultiplierLabel.alpha = 1f;
                MultiplierLabelSingle.alpha = 0f;
            }
            else {
                MultiplierSprite.alpha = 0f;
                MultiplierLabel.alpha = 0f;
                MultiplierLabelSingle.alpha = 1f;
            }
        }
        // Holds an extra 0.3 seconds before RearrangingBoardCounter drops.
        yield return new WaitForSeconds(0.3f);
        GameManager.Instance.RearrangingBoardCounter--;
    }

    public IEnumerator AnimateGrayOut (bool AnimateIN) {
        float seconds = 0.3f;
        float graytone = 0.3f;
        Color startColor;
        Color finalColor;
        float finalAlpha;
        // AnimateIN true grays the symbol to 0.3 and dims a single label to 0.2. False lerps from
        // that fixed gray back to white.
        if (!AnimateIN) {
            startColor = new Color(graytone, graytone, graytone);
            finalColor = Color.white;
            finalAlpha = 1f;
        }
        else {
            startColor = Color.white;
            finalColor = new Color(graytone, graytone, graytone);
            finalAlpha = 0.2f;
        }
        // Super-power cards also stop particle emission and hide the highlight while grayed, and
        // tint the pin at once rather than over time.
        if (SuperPower > 0) {
            var emissionModule = SuperPowerParticles.emission;
            emissionModule.enabled = !AnimateIN;
            SuperPowerHighlight.gameObject.SetActive(!AnimateIN);
            MultiplierSprite.color = finalColor;
        }
        else if (Multiplier > 1) {
            MultiplierLabelSingle.alpha = finalAlpha;
        }
        float t = 0f;
        while (t <= 1f)
        {
            t += Time.deltaTime / seconds;
            CardSymbol.color = Color.Lerp(startColor, finalColor, Mathfx.Sinerp(0f, 1f, t));
            yield return null;
        }
    }

    public IEnumerator AnimateSuggestCard(float delay) {
        // No hint is shown to a player whose TimesPlayed is 0, when the "suggest" preference is
        // off, or away from the main screen.
        if (GameHub.Instance.UserProfile.TimesPlayed == 0) { yield break; }
        if (!PlayerPrefsX.GetBool("suggest", true)) { yield break; }
        if (ScreenState.Instance.Current != ScreenState.CurrentScreen.Main){ yield break; }
        float seconds = 0.8f;
        float t = 0f;
        float angle = 8f;
        // Holding SuggestionIsAvailable false for two frames makes any other running copy of this
        // coroutine see false at its next check and end, so only the newest suggestion animates.
        GameManager.Instance.SuggestionIsAvailable = false;
        yield return null;
        yield return null;
        GameManager.Instance.SuggestionIsAvailable = true;
        // Waits delay seconds before the first wiggle, ending early if the suggestion is
        // withdrawn.
        while (t <= 1f && GameManager.Instance.SuggestionIsAvailable == true)
        {
            t += Time.deltaTime / delay;
            yield return null;
        }
        while (GameManager.Instance.SuggestionIsAvailable == true)
        {
            t = 0f;
            // The tilt flips side each cycle, so the wiggles alternate between -8 and +8 degrees,
            // starting with -8.
            angle *= -1f;
            if (Scaler != null) {
                // A wiggle is cut short while selection is blocked or in progress, and the card
                // then snaps back to its rest scale and rotation.
                while (t <= 1f && GameManager.Instance.SuggestionIsAvailable == true && !SelectionManager.Instance.SelectionIsBlocked && SelectionManager.Instance.Selecting == false)
                {
                    t += Time.deltaTime / seconds;
                    Scaler.localScale = Vector3.Lerp(ScalerSavedScale, ScalerSavedScale * 1.1f, SuggestionCurve.Evaluate(t));
                    // The tilt is sampled at 1 - t, so it follows the curve in reverse relative to
                    // the scale.
                    Scaler.rotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(0f, angle, SuggestionCurve.Evaluate(1f - t)));
                    yield return null;
                }
                Scaler.localScale = ScalerSavedScale;
                Scaler.eulerAngles = Vector3.zero;
                t = 0f;
            }

            // Pauses SuggestionDelay seconds between wiggles; setting SuggestionIsAvailable to
            // false anywhere ends the whole loop.
            while (t <= 1f && GameManager.Instance.SuggestionIsAvailable == true)
            {
                t += Time.deltaTime / GameManager.Instance.SuggestionDelay;
                yield return null;
            }
        }
    }

    public IEnumerator AnimateCardPulse(float seconds) {
         float t = 0;
        while (t <= 1f)
        {
            t += Time.deltaTime / seconds;
            // The glow fades from full while the scale follows PulseCurve between rest and 1.1x;
            // the scale is left at the curve's final sample.
            glow.alpha = Mathf.SmoothStep(1f, 0, t);
            Scaler.localScale = Vector3.Lerp(ScalerSavedScale, ScalerSavedScale * 1.1f, PulseCurve.Evaluate(t));
            yield return null;
        }
    }
    

    #region ADJUSTMENTS
    // Toggle on/off specified features
    public void HideLabelsAndSuperParticles(bool activeState) {
        // True shows and false hides both labels and the super-power particle object.
        MultiplierLabel.gameObject.SetActive(activeState);
        MultiplierLabelSingle.gameObject.SetActive(activeState);
        SuperPowerParticles.gameObject.SetActive(activeState);
    }

    public void SwitchTileToColorBlind(bool state) {
        // Does not check Value; it sets the value-2 symbol and highlight variants that SwitchCard
        // picks from the color-blind preference.
        CardSymbol.spriteName = (!state) ? "Tile03" : "Tile03_ColorBlind";
        SuperPowerHighlight.spriteName = (!state) ? "DiamondTileHighlight" : "DiamondTileHighlight_CB";
    }

    public void UpdateVisuals()
    {
        // Reapplies the current state. SetMultiplier follows SwitchCard, so its label alphas
        // override the defaults that SwitchCard sets.
        SwitchCard(Value);
        SetMultiplier(Multiplier);
        SetSuperPower(SuperPower);
    }
    #endregion
}
