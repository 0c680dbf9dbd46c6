/*
 * End-of-round results screen. Awake sets the screen state and calls Setup, which shows the score
 * and records a new best. Setup then parks every animated piece offscreen after storing its layout
 * position, credits the round's gold, wires the buttons, starts the staged intro and shows a
 * multiplier stamp. The intro moves pieces back to their stored positions through InterpolateObj.
 * It then either offers a rewarded ad and waits on waitforanswer, or brings in the restart button.
 * Restarting opens a collection popup when gifts are waiting; otherwise it reloads the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using Mathfxx;
using UnityEngine;

public class ResultsPopup : PopupHelper
{
    [SerializeField] private GameObject Cake;
    [SerializeField] private GameObject CakeCacLeft;
    [SerializeField] private GameObject CakeCacRight;
    [SerializeField] private GameObject GameOver;
    [SerializeField] private GameObject Backdrop;
    [SerializeField] private GameObject ResultsBackdrop;
    [SerializeField] private GameObject DivorceButton;
    [SerializeField] private GameObject AdsButtons;
    [SerializeField] private GameObject Blackout;
    [SerializeField] private UIButton EarnButton;
    [SerializeField] private UIButton NoThanksButton;
    [SerializeField] private UIButton LeaderboardsButton;
    [SerializeField] private UILabel ScoreLabel;
    [SerializeField] private UILabel BestScoreLabel;
    [SerializeField] private UILabel RewardLabel;
    [SerializeField] private UILabel GoldCountLabel;
    [SerializeField] private UILabel GoldNextPrizeLabel;
    [SerializeField] private UISprite ResultBoxes;
    [SerializeField] private UISprite Leaderboard;
    [SerializeField] private UISprite NewBestStamp;
    [SerializeField] private UISprite NewBestStampGlow;
    [SerializeField] private UISprite RewardStampRight;
    [SerializeField] private GameObject RiceParticles;
    [SerializeField] private ParticleSystem NewBestParticles;
    [SerializeField] private ParticleSystem NewBestParticles2;
    [SerializeField] private AnimationCurve ScaleCurve;
    [SerializeField] private AnimationCurve CakeCurve;
    [SerializeField] private AnimationCurve EarnPositionCurve;
    [SerializeField] private UISprite EarnMsgBox;
    [SerializeField] private UILabel EarnedCoinsAmount;
    [SerializeField] private GameObject EarnMsgBoxFX;
    [SerializeField] private ParticleSystem EarnParticles1;
    [SerializeField] private ParticleSystem EarnParticles2;

    /// <summary>
    /// Layout positions captured by SavePositions before the pieces are moved offscreen;
    /// InterpolateObj animates each piece back to its stored position.
    /// </summary>
    private Vector3 CakePos;
    private Vector3 CakeCacLeftPos;
    private Vector3 CakeCacRightPos;
    private Vector3 GameoverPos;
    private Vector3 DivorceButtonPos;
    private Vector3 AdsButtonsPos;
    private Vector3 BackdropPosition;
    private Vector3 ResultsBackdropPosition;
    /// <summary>
    /// Set to y=-650: the cake pieces are parked at +650, and every other piece at -650.
    /// </summary>
    private Vector3 Offscreen;

    private GameObject Hero;
    private GameObject Villain;
    /// <summary>
    /// Set by the restart and ad actions. It blocks a second restart and the leaderboard button,
    /// and ShowEarnedCoins clears it again after the reward display.
    /// </summary>
    private bool clicked = false;
    /// <summary>
    /// Becomes 2 once the ad reward is shown, so the stamp reflects the doubled multiplier.
    /// </summary>
    private int AdRewardsMultiplier = 1;
    /// <summary>
    /// This round's gold after multipliers; CalculateAndSaveReward credits it to the profile during
    /// Setup.
    /// </summary>
    public int _reward;
    private bool _isHighScore;
    /// <summary>
    /// True while the intro coroutine holds the ad buttons on screen; clearing it lets the intro go
    /// on and slide them away.
    /// </summary>
    private bool waitforanswer;

    private void Awake()
    {
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Goofy);
        ScreenState.Instance.Current = ScreenState.CurrentScreen.Results;
        Setup();
    }

    void OnDisable()
    {
        ScreenState.Instance.Current = ScreenState.CurrentScreen.Main;
    }

    private void Setup()
    {
        // The "#,##0" format groups thousands, e.g. 12345 becomes "12,345" with the current
        // culture's separator.
        ScoreLabel.text = ScoreBoard.Instance.ScoreCount.ToString("#,##0");

        RegisterScore();
        // Must come before AnimateResultsIn, whose first steps pass the stored backdrop positions
        // as targets immediately.
        SavePositions();
        CalculateAndSaveReward();
        SetupButtons();
        StartCoroutine(AnimateResultsIn());
        UpdateRewardStamps();
    }

    /// <summary>
    /// Records each piece's layout position, then moves it offscreen. The three cake pieces go to
    /// +650 and the others to -650. The result boxes, leaderboard and earn box are hidden by alpha
    /// instead.
    /// </summary>
    private void SavePositions()
    {
        Offscreen = -Vector3.up * 650;

        CakePos = Cake.transform.localPosition;
        Cake.transform.localPosition = -Offscreen;

        CakeCacLeftPos = CakeCacLeft.transform.localPosition;
        CakeCacLeft.transform.localPosition = -Offscreen;

        CakeCacRightPos = CakeCacRight.transform.localPosition;
        CakeCacRight.transform.localPosition = -Offscreen;

        GameoverPos = GameOver.transform.localPosition;
        GameOver.transform.localPosition = Offscreen;

        DivorceButtonPos = DivorceButton.transform.localPosition;
        DivorceButton.transform.localPosition = Offscreen;


        BackdropPosition = Backdrop.transform.localPosition;
        Backdrop.transform.localPosition = Offscreen;

        ResultsBackdropPosition = ResultsBackdrop.transform.localPosition;
        ResultsBackdrop.transform.localPosition = Offscreen;

        AdsButtonsPos = AdsButtons.transform.localPosition;
        AdsButtons.transform.localPosition = Offscreen;

        Leaderboard.alpha = 0.0f;
        ResultBoxes.alpha = 0.0f;
        EarnMsgBox.alpha = 0.0f;
    }

    /// <summary>
    /// The restart button is looked up by name under the child "ResultsButtons", and wiring is
    /// skipped when it is missing. The earn, no-thanks and leaderboard buttons come from serialized
    /// fields.
    /// </summary>
    protected void SetupButtons()
    {
        GameObject resultsButtons = Utils.FindObject(this.gameObject, "ResultsButtons");
        UIButton newGameButton = Utils.FindComponentUnder<UIButton>(resultsButtons, "DivorceButton");
        if (newGameButton != null)
        {
            EventDelegate.Set(newGameButton.onClick, RestartGame);
        }

        EventDelegate.Set(EarnButton.onClick, PlayAds);
        EventDelegate.Set(NoThanksButton.onClick, NoThanks);
        EventDelegate.Set(LeaderboardsButton.onClick, OpenLeaderboards);
    }

    public void RestartGame()
    {
        if (!clicked)
        {
            AnimateButtonClick(DivorceButton);
            SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal);
            clicked = true;

            // The collection popup is chosen only when characters remain to unlock and at least
            // one gift is held; otherwise the scene reloads.
            if (!GameHub.Instance.UnlocksManager.IsCharactersCompleted() && GameHub.Instance.UserProfile.Gifts > 0)
            {
                StartCoroutine(LoadCollectionScreen());
            }
            else
            {
                StartCoroutine(RestartGameCoroutine());
            }
        }
    }

    private IEnumerator RestartGameCoroutine()
    {
        // The blackout fades to opaque over 0.5 s, and the reload waits the same 0.5 s, so it
        // happens behind a covered screen.
        Blackout.SetActive(true);
        TweenAlpha.Begin(Blackout, 0.5f, 1f, 0f);
        yield return new WaitForSeconds(0.5f);
        UndestroyableList.Instance.ReloadCurrentScene(true);
    }

    private IEnumerator LoadCollectionScreen()
    {
        Blackout.SetActive(true);
        float seconds = 0.5f;
        // Tints the blackout to ColorBucket[4] instead of fading its alpha. It then removes the
        // gameplay object and loads CollectionPopup under this popup's parent.
        TweenColor.Begin(Blackout, seconds, ColorList.Instance.ColorBucket[4]);
        yield return new WaitForSeconds(seconds);
        Destroy(MainScreen.Instance.Gameplay);
        LoadPrefab("CollectionPopup", transform.parent);
    }

    /// <summary>
    /// With GoldMultiplier 4, no ad plays and _reward is credited again at once; otherwise an ad is
    /// requested. In both cases the blackout dims to 0.95 alpha over 0.2 s.
    /// </summary>
    public void PlayAds()
    {
        AnimateButtonClick(EarnButton.gameObject);

        clicked = true;
        SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal);

        // Clearing the flag releases the intro's wait loop, which then slides the ad buttons
        // offscreen.
        waitforanswer = false;
        if (GameHub.Instance.UserProfile.GoldMultiplier != 4)
        {
            Prime31Manager.Instance.PlayAd();
        }
        else
        {
            PayAdsAway(_reward);
        }

        TweenAlpha.Begin(Blackout, 0.2f, 0.95f, 0f);
    }

    /// <summary>
    /// Shows the doubled-reward sequence while the extra spin is unused; otherwise it restarts.
    /// </summary>
    public void PayAdsAway()
    {
        if (!ScoreBoard.Instance.ExtraSpinUsed)
        {
            StartCoroutine(ShowEarnedCoins(_reward));
        }
        else
        {
            RestartGame();
        }
    }

    public void NoThanks()
    {
        AnimateButtonClick(NoThanksButton.gameObject);
        // Restarts only while the ad offer is still pending; otherwise the click only plays the
        // pulse.
        if (waitforanswer)
        {
            RestartGame();
        }
    }

    private void OpenLeaderboards()
    {
        SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal);

        // The click sound always plays, but the leaderboards open only while no other action is
        // pending.
        if (!clicked)
            Prime31Manager.Instance.OpenLeaderboards();
    }

    private void RegisterScore()
    {
        // Shows the previous best, read before RegisterScore may overwrite it.
        BestScoreLabel.text = GameHub.Instance.UserProfile.HighScore.ToString("#,##0");

        if (isHighScore())
        {
            GameHub.Instance.UserProfile.HighScore = ScoreBoard.Instance.ScoreCount;

            // A new best may unlock secret characters by score and is reported through the Prime31
            // manager.
            GameHub.Instance.UnlocksManager.UnlockAnySecretCharacter(ScoreBoard.Instance.ScoreCount);
            Prime31Manager.Instance.ReportHighScore(ScoreBoard.Instance.ScoreCount);
        }
    }

    private void CalculateAndSaveReward()
    {
        GoldNextPrizeLabel.gameObject.SetActive(false);

        // E.g. a reward count of 20 × GoldMultiplier 2 × bonus 2 gives 80 gold, which is credited
        // immediately.
        _reward = ScoreBoard.Instance.RewardCount * GameHub.Instance.UserProfile.GoldMultiplier * ScoreBoard.Instance.GoldMultiplierBonus;

        RewardLabel.text = _reward.ToString();
        GameHub.Instance.UserProfile.AddGold(_reward);

        GoldCountLabel.text = GameHub.Instance.UserProfile.Gold.ToString();
    }

    /// <summary>
    /// Credits coinsAmount again, refreshes the gold total and pops the label from zero scale
    /// toward 2× over 0.3 s on the SquishyScale curve.
    /// </summary>
    private void PayAdsAway(int coinsAmount)
    {
        GameHub.Instance.UserProfile.AddGold(coinsAmount);
        GoldCountLabel.text = GameHub.Instance.UserProfile.Gold.ToString();

        GoldCountLabel.gameObject.transform.localScale = Vector3.zero;

        TweenScale t = TweenScale.Begin(GoldCountLabel.gameObject, 0.3f, Vector3.one * 2.0f);
        t.animationCurve = AnimationCurvesList.Instance.SquishyScale;
    }

    /// <summary>
    /// Only a score strictly above the stored best counts. A true result also sets _isHighScore,
    /// which AnimateResultsIn reads; this class never sets it back to false.
    /// </summary>
    bool isHighScore()
    {
        if (GameHub.Instance.UserProfile.HighScore < ScoreBoard.Instance.ScoreCount)
        {
            _isHighScore = true;
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// The ad is offered only if the extra spin is unused, GoldMultiplier is exactly 1, an ad is
    /// ready and the reward exceeds 30. For example, a reward of 30 gets no offer.
    /// </summary>
    private bool IsItTimeForAds()
    {
        if (!ScoreBoard.Instance.ExtraSpinUsed && GameHub.Instance.UserProfile.GoldMultiplier == 1 && Prime31Manager.Instance.IsAdAvailable() && _reward > 30)
        {
            return true;
        }
        return false;
    }

    private void UpdateRewardStamps()
    {
        // E.g. GoldMultiplier 2 × bonus 2 × ad multiplier 2 = 8 shows "8x". A product of 1 leaves
        // the stamp hidden, and other products keep whatever sprite is already set.
        int rewardsMultiplier = GameHub.Instance.UserProfile.GoldMultiplier * ScoreBoard.Instance.GoldMultiplierBonus * AdRewardsMultiplier;
        if (rewardsMultiplier > 1)
        {
            switch (rewardsMultiplier)
            {
                case 2:
                    RewardStampRight.spriteName = "2x";
                    break;
                case 4:
                    RewardStampRight.spriteName = "4x";
                    break;
                case 8:
                    RewardStampRight.spriteName = "8x";
                    break;
                case 16:
                    RewardStampRight.spriteName = "16x";
                    break;
            }

            RewardStampRight.alpha = 0f;
            RewardStampRight.gameObject.SetActive(true);
            // Fades in over 1 s after a 2 s delay.
            TweenAlpha tweenAlpha = TweenAlpha.Begin(RewardStampRight.gameObject, 1f, 1.0f, 0f);
            tweenAlpha.delay = 2f;
        }
    }

    /// <summary>
    /// Each InterpolateObj call waits 1 s before moving, so a piece starts 1 s after its
    /// StartCoroutine. The yields here stagger those starts.
    /// </summary>
    private IEnumerator AnimateResultsIn()
    {
        // Characters spawn 0.3 s in, inside holders that are still offscreen, so they arrive with
        // the holders.
        Invoke("CreateCharacters", 0.3f);

        StartCoroutine(InterpolateObj(Backdrop, BackdropPosition, 0.4f));
        StartCoroutine(InterpolateObj(ResultsBackdrop, ResultsBackdropPosition, 0.65f));

        yield return new WaitForSeconds(0.2f);

        StartCoroutine(InterpolateObj(GameOver, GameoverPos, 0.6f));


        yield return new WaitForSeconds(0.2f);

        StartCoroutine(InterpolateObj(Cake, CakePos, 1f));
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Drop, false);

        yield return new WaitForSeconds(0.2f);

        StartCoroutine(InterpolateObj(CakeCacLeft, CakeCacLeftPos, 3.0f));
        StartCoroutine(InterpolateObj(CakeCacRight, CakeCacRightPos, 4.0f));

        yield return new WaitForSeconds(0.9f);

        TweenAlpha.Begin(ResultBoxes.gameObject, 0.5f, 1f, 0f);
        TweenAlpha.Begin(Leaderboard.gameObject, 2f, 1.0f, 0f);

        if (_isHighScore)
        {
            RiceParticles.SetActive(true);
            yield return new WaitForSeconds(1.5f);
            StartCoroutine(AnimateNewBestStamp());
        }

        if (IsItTimeForAds())
        {
            StartCoroutine(InterpolateObj(AdsButtons, AdsButtonsPos, 0.4f));

            waitforanswer = true;
            // Spins each frame until PlayAds clears the flag.
            while (waitforanswer)
            {
                yield return null;
            }

            TweenPosition.Begin(AdsButtons, 0.2f, Offscreen);
        }
        else
        {
            StartCoroutine(InterpolateObj(DivorceButton, DivorceButtonPos, 0.4f));
        }


        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false);
    }

    /// <summary>
    /// Chooses the motion by object name. "Character" uses a quartic ease-out. "Cake" uses
    /// CakeCurve with a squash. "Backdrop" uses a Berp bounce, and anything else gets Berp plus a
    /// squash. The start position is read after the 1 s wait.
    /// </summary>
    private IEnumerator InterpolateObj(GameObject go, Vector3 to, float seconds)
    {
        yield return new WaitForSeconds(1f);
        Vector3 startPos = go.transform.localPosition;

        float t = 0.0f;

        if (go.name.Contains("Character"))
        {
            SoundManager.Instance.PlaySfx(SoundManager.Clips.BigWoosh, false);
            while (t <= 1.0f)
            {
                t += Time.deltaTime / seconds;
                go.transform.localPosition = Vector3.Lerp(startPos, to, Easing.EaseOut(t, EasingType.Quartic));
                yield return null;
            }
        }
        else if (go.name == "Cake")
        {
            while (t <= 1.0f)
            {
                t += Time.deltaTime / seconds;
                go.transform.localPosition = Vector3.Lerp(startPos, to, CakeCurve.Evaluate(t));
                go.transform.localScale = Vector3.Lerp(Vector3x.SquishyX, Vector3x.SquishyY, ScaleCurve.Evaluate(t));
                yield return null;
            }
            SoundManager.Instance.PlaySfx(SoundManager.Clips.Drop, false);
        }
        else if (go.name.Contains("Backdrop"))
        {
            float distance = Vector3.Distance(startPos, to);
            // The end is mirrored past the target, and Berp runs from 0 to 0.5, so the piece
            // settles on the target. E.g. from y=-650 to a target at y=100, the distance is 750,
            // the lerp end is 850, and 0.5 gives 100.
            Vector3 DeltaPos = Vector3.up * distance;

            while (t <= 1.0f)
            {
                t += Time.deltaTime / seconds;
                go.transform.localPosition = Vector3.Lerp(startPos, to + DeltaPos, Mathfx.Berp(0.0f, 0.5f, t));
                yield return null;
            }
        }
        else
        {
            float distance = Vector3.Distance(startPos, to);
            Vector3 DeltaPos = Vector3.up * distance;

            while (t <= 1.0f)
            {
                t += Time.deltaTime / seconds;
                go.transform.localPosition = Vector3.Lerp(startPos, to + DeltaPos, Mathfx.Berp(0.0f, 0.5f, t));
                go.transform.localScale = Vector3.Lerp(Vector3x.SquishyX, Vector3x.SquishyY, ScaleCurve.Evaluate(t));
                yield return null;
            }
            // Restores unit scale after the squash animation.
            go.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Drops the stamp from 3× scale and 60° rotation to normal while fading it in over 0.4 s, then
    /// flashes the glow and bursts both particle systems.
    /// </summary>
    private IEnumerator AnimateNewBestStamp()
    {
        float t = 0.0f;
        float seconds = 0.4f;

        SoundManager.Instance.PlaySfx(SoundManager.Clips.FallingTile, false);
        while (t <= 1.0f)
        {
            t += Time.deltaTime / seconds;
            NewBestStamp.gameObject.transform.localScale = Vector3.Lerp(Vector3.one * 3.0f, Vector3.one, Easing.EaseIn(t, EasingType.Quintic));
            NewBestStamp.alpha = Easing.EaseIn(t, EasingType.Quadratic);
            NewBestStamp.gameObject.transform.localEulerAngles = Vector3.Lerp(Vector3.forward * 60.0f, Vector3.zero, Easing.EaseIn(t, EasingType.Quadratic));
            yield return null;
        }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Explosion, false);

        NewBestStampGlow.alpha = 1f;

        TweenAlpha.Begin(NewBestStampGlow.gameObject, 2.0f, 0f, 0f);

        NewBestParticles.Emit(30);
        NewBestParticles2.Emit(12);
    }

    /// <summary>
    /// Spawns the hero and partner into the left and right cake holders. A "random" character
    /// setting takes both IDs from MainScreen. A prefab missing from Resources falls back to a
    /// fixed default prefab.
    /// </summary>
    private void CreateCharacters()
    {

        string heroMainPrefab;
        string heroID = GameHub.Instance.UserProfile.Character;
        if (heroID == "random")
        {
            heroID = MainScreen.Instance._heroID;
        }
        heroMainPrefab = GameHub.Instance.CharacterDB.GetCharacter(heroID).MainPrefab;

        GameObject goPrefab = Resources.Load<GameObject>("Prefabs/CACs/" + heroMainPrefab);
        if (goPrefab == null)
        {
            goPrefab = Resources.Load<GameObject>("Prefabs/CACs/CAC_001_GroomBoy");
        }
        Hero = Instantiate(goPrefab);
        Hero.transform.parent = CakeCacLeft.transform;
        Hero.transform.localScale = Vector3.one;
        Hero.transform.localPosition = Vector3.zero;
        Character script = Hero.GetComponent<Character>();
        script.SwitchEyeBrows(false);
        script.OpenMouth(false);
        script.OpenEyes(true);

        string villainMainPrefab;
        string villainID = GameHub.Instance.UserProfile.Partner;
        // The partner's random case is keyed on the Character setting, not on Partner.
        if (GameHub.Instance.UserProfile.Character == "random")
        {
            villainID = MainScreen.Instance._villainID;
        }
        villainMainPrefab = GameHub.Instance.CharacterDB.GetCharacter(villainID).MainPrefab;

        GameObject villainPrefab = Resources.Load<GameObject>("Prefabs/CACs/" + villainMainPrefab);
        if (villainPrefab == null)
        {
            villainPrefab = Resources.Load<GameObject>("Prefabs/CACs/CAC_002_BrideLady");
        }
        Villain = Instantiate(villainPrefab);
        Villain.transform.parent = CakeCacRight.transform;
        Villain.transform.localScale = Vector3.one;
        Villain.transform.localPosition = Vector3.zero;
        script = Villain.GetComponent<Character>();
        script.GetMad(true);
    }

    /// <summary>
    /// Shows the doubled reward: the stamp and the label move to twice _reward. The message box
    /// rises from -750 to +750 over 3 s on EarnPositionCurve with particle bursts, then the
    /// blackout lifts and clicked resets. Finally the restart button appears and _reward is
    /// credited once more.
    /// </summary>
    private IEnumerator ShowEarnedCoins(int coinsAmount)
    {
        AdRewardsMultiplier = 2;
        UpdateRewardStamps();
        RewardLabel.text = (_reward * 2).ToString("#,##0");

        float duration = 3.0f;
        yield return new WaitForSeconds(2.0f);
        EarnedCoinsAmount.text = coinsAmount.ToString();
        EarnMsgBox.gameObject.SetActive(true);
        TweenAlpha.Begin(EarnMsgBox.gameObject, 0.3f, 1f, 0f);

        Vector3 offscreen = new Vector3(0, 750, 0);
        EarnMsgBox.transform.localPosition = -offscreen;
        TweenPosition _tweenP = TweenPosition.Begin(EarnMsgBox.gameObject, duration, offscreen);
        _tweenP.animationCurve = EarnPositionCurve;

        EarnMsgBox.transform.localScale = Vector3.zero;
        TweenScale _tweenS = TweenScale.Begin(EarnMsgBox.gameObject, 0.7f, Vector3.one * 2.0f);
        _tweenS.animationCurve = ScaleCurve;
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Reveal, false);

        yield return new WaitForSeconds(0.6f);

        SoundManager.Instance.PlaySfx(SoundManager.Clips.Jackpot, false);
        EarnMsgBoxFX.SetActive(true);
        EarnParticles1.Emit(50);
        // Emits one particle per earned coin.
        EarnParticles2.Emit(coinsAmount);

        // Together with the 0.6 s wait above, this covers the full 3 s of the rise.
        yield return new WaitForSeconds(duration - 0.6f);
        TweenAlpha.Begin(Blackout, 0.3f, 0f, 0f);
        yield return new WaitForSeconds(0.25f);

        EarnMsgBox.gameObject.SetActive(false);
        clicked = false;

        waitforanswer = false;
        StartCoroutine(InterpolateObj(DivorceButton, DivorceButtonPos, 0.4f));
        PayAdsAway(_reward);
    }
}
