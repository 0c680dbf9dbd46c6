/*
 * A singleton panel that slides up from below the screen to show level-complete and shuffling
 * messages. DisplayLevelCompletedMessage works out the reward, slides in and, if moves remain,
 * starts ShowHeartsPrize. That coroutine lays out hearts, turns them into coins while growing the
 * score, and hands off to CombineRewards, which counts the reward up and sets waitForCompleted.
 * The main coroutine waits on that flag before sliding out and resetting every child. Start builds
 * the heart pools and saves the on-screen position, so it must run before either display
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Mathfxx;
using UnityEngine;

using Core;

public class MsgBox : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; a later-awakened MsgBox would replace it.
    /// </summary>
    public static MsgBox Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    [SerializeField]
    GameObject ReshuffleSwitch, MsgSwitch, BackgroundSwitch, NoRewardSwitch,
        HeartPrizeIcon, HeartSlot, MovesLeftText, RewardsText;

    [SerializeField]
    UISprite RewardGlow;

    [SerializeField]
    UILabel RewardsCountLabel, LevelCompletedLabel,LevelCompletedLabel2, LevelBonusMultiplier, LevelRewardBonus, ShuffleSubtitle;

    Vector3 SavedPos;

    /// <summary>
    /// Computed once at field initialization from Screen.height: x = 0, y = -height/2.
    /// </summary>
    readonly Vector3 OffScreenPos =
        -Vector3.up * Screen.height / 2f;

    readonly int HeartGap = 52;

    readonly List<GameObject>
        Hearts = new List<GameObject>(), HeartSlots = new List<GameObject>();

    bool showReward;
    /// <summary>
    /// HeartsQuantity is both the pool size and the cap on hearts shown.
    /// </summary>
    int HeartsQuantity = 12, reward;
    /// <summary>
    /// Set true by CombineRewards, or at once when there is no reward. DisplayLevelCompletedMessage
    /// spins until it is true.
    /// </summary>
    bool waitForCompleted;
    Vector3 iconPos;

    void Start()
    {
        CreateHeartsPool();
        SavedPos = transform.localPosition;
        transform.localPosition = OffScreenPos;
        BackgroundSwitch.SetActive(false);
        MsgSwitch.SetActive(false);
        ReshuffleSwitch.SetActive(false);
        NoRewardSwitch.SetActive(false);
    }


    public IEnumerator DisplayLevelCompletedMessage(int _movesleft)
    {
        // Hearts are capped to the pool size: 15 moves left shows 12 hearts.
        _movesleft = Mathf.Min(_movesleft, HeartsQuantity);
        // The level bonus is level × 10, so level 3 shows "+30". It is hidden at level 0.
        LevelRewardBonus.text = "+" +
                                (LevelManager.Instance.CurrentLevel * 10).
                                    ToString("#,##0");
        LevelRewardBonus.alpha = LevelManager.Instance.CurrentLevel > 0 ? 1 : 0;

        var completedText = "LEVEL " +
                            Utils.ToRoman(LevelManager.Instance.CurrentLevel)+" COMPLETED";
        Utils.LocalizeLabel(LevelCompletedLabel,
            "levelcompleted", completedText);
        Utils.LocalizeLabel(LevelCompletedLabel2,
            "levelcompleted", completedText);
        // Example: level 3 with 4 moves gives a multiplier of 15 ("15x") and a reward of 60.
        reward = LevelManager.Instance.CurrentLevel * 5;
        LevelBonusMultiplier.text = reward.ToString() + "x";
        reward *= _movesleft;

        showReward = _movesleft > 0;
        waitForCompleted = false;

        BackgroundSwitch.SetActive(true);
        MovesLeftText.SetActive(true);

        if(showReward)
        {
            MsgSwitch.SetActive(true);
            StartCoroutine(ShowHeartsPrize(_movesleft, 0.2f, 1f));
        }
        else
        {
            NoRewardSwitch.SetActive(true);
            waitForCompleted = true;
        }

        // Berp goes from 0 to 0.5, so the panel stops halfway between OffScreenPos and SavedPos +
        // DeltaPos. That is SavedPos when SavedPos lies straight above OffScreenPos.
        var distance = Vector3.Distance(OffScreenPos, SavedPos);
        var DeltaPos = Vector3.up * distance;

        GameManager.Instance.ShowCardLabelsAndSuperParticles(false);

        SoundManager.Instance.PlaySfx(SoundManager.Clips.Goofy, false,
            SoundManager.Sources.SFX);


        var t = 0f;
        var seconds = 0.5f;

        while(t <= 1.0f)
        {
            t += Time.deltaTime / seconds;
            transform.localPosition = Vector3.Lerp(OffScreenPos,
                SavedPos + DeltaPos, Mathfx.Berp(0f, 0.5f, t));
            yield return null;
        }

        // With no reward the message just holds for 1.5 s. With a reward, the wait on
        // waitForCompleted below covers the prize sequence.
        if(!showReward) yield return new WaitForSeconds(1.5f);

        // The bonus label fades out over 3 s while the prize sequence runs.
        TweenAlpha.Begin(LevelRewardBonus.gameObject,3f,0f,0f);
        while(!waitForCompleted)
            yield return null;


        if(showReward)
            SoundManager.Instance.PlaySfx(SoundManager.Clips.Selected,false,SoundManager.Sources.SFX);




        t = 0f;
        seconds = 0.3f;

        while(t <= 1.0f)
        {
            t += Time.deltaTime / seconds;
            transform.localPosition = Vector3.Lerp(SavedPos, OffScreenPos,
                Easing.EaseIn(t, EasingType.Quadratic));
            yield return null;
        }

        GameManager.Instance.ShowCardLabelsAndSuperParticles(true);

        // Every child is switched off again so the next message starts clean.
        TurnOffHeartsSlots();
        MsgSwitch.SetActive(false);
        BackgroundSwitch.SetActive(false);
        NoRewardSwitch.SetActive(false);
        ReshuffleSwitch.SetActive(false);
        RewardsText.SetActive(false);
        MovesLeftText.SetActive(false);
    }

    /// <summary>
    /// Call with AnimateIn true to wait 0.3 s and slide in over seconds, and with false to slide
    /// out, hide the switches and restore card labels.
    /// </summary>
    public IEnumerator ShowShufflingMsg(bool AnimateIn, float seconds,bool showSubtitle = true)
    {
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Shuffling, false,
            SoundManager.Sources.SFX);

        ShuffleSubtitle.gameObject.SetActive(showSubtitle);

        BackgroundSwitch.SetActive(true);
        ReshuffleSwitch.SetActive(true);

        var t = 0f;

        var _t = transform;

        if(AnimateIn)
        {
            yield return new WaitForSeconds(0.3f);

            ReshuffleSwitch.SetActive(true);

            GameManager.Instance.ShowCardLabelsAndSuperParticles(false);

            var distance = Vector3.Distance(OffScreenPos, SavedPos);
            var DeltaPos = Vector3.up * distance;

            while(t <= 1.0f)
            {
                t += Time.deltaTime / seconds;
                _t.localPosition = Vector3.Lerp(OffScreenPos,
                    SavedPos + DeltaPos, Mathfx.Berp(0f, 0.5f, t));
                yield return null;
            }
        }
        else
        {
            while(t <= 1.0f)
            {
                t += Time.deltaTime / seconds;
                _t.localPosition = Vector3.Lerp(SavedPos, OffScreenPos,
                    Easing.EaseIn(t, EasingType.Quadratic));
                yield return null;
            }

            ReshuffleSwitch.SetActive(false);
            BackgroundSwitch.SetActive(false);

            GameManager.Instance.ShowCardLabelsAndSuperParticles(true);
        }
    }

    IEnumerator ShowHeartsPrize(int heartsToDisplay, float showHeartsDelay,
        float ClaimHeartsDelay)
    {
        PopulateHeartsSlots(heartsToDisplay);

        yield return new WaitForSeconds(showHeartsDelay);

        // Centers the row. Example: 5 hearts with a gap of 52 gives 208, so the hearts sit at x
        // -104, -52, 0, 52 and 104 (integer division).
        var lineupLength = (heartsToDisplay - 1) * HeartGap;

        yield return new WaitForSeconds(0.3f);

        for(var i = 0; i < heartsToDisplay; i++)
        {
            var initialX = -lineupLength / 2;
            var heartX = (initialX + HeartGap * i);
            Hearts[i].SetActive(true);
            Hearts[i].transform.localPosition = Vector3.right * heartX;
            Hearts[i].transform.localScale = Vector3.zero;

            StartCoroutine(AnimateHeartEntrance(Hearts[i]));
            yield return new WaitForSeconds(0.05f);
        }


        yield return new WaitForSeconds(ClaimHeartsDelay);

        for(var i = 0; i < heartsToDisplay; i++)
        {
            StartCoroutine(TransformHeartsToCoins(Hearts[i]));
            // Each converted heart scales the score by 1.1 and truncates: 1000 with 3 hearts
            // becomes 1100, 1210, then 1331.
            ScoreBoard.Instance.ScoreCount =
                (int)(ScoreBoard.Instance.ScoreCount * 1.1f);
            // The spacing is 1/heartsToDisplay, so the conversion takes about 1 s whatever the
            // heart count.
            yield return new WaitForSeconds(1f / heartsToDisplay);
        }

        ScoreBoard.Instance.RefreshScoreCount();

        // Started without waiting. CombineRewards is what finally sets waitForCompleted.
        StartCoroutine(CombineRewards());
    }

    IEnumerator AnimateHeartEntrance(GameObject go)
    {
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woosh, false, SoundManager.Sources.SFX);

        var seconds = 0.3f;
        var t = 0f;
        while(t <= 1.0f)
        {
            t += Time.deltaTime / seconds;
            go.transform.localScale = Vector3.Lerp(Vector3.zero,
                Vector3.one * 2f, Mathfx.Berp(0f, 0.5f, t));
            yield return null;
        }

        go.transform.localScale = Vector3.one;
    }

    IEnumerator TransformHeartsToCoins(GameObject go)
    {
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Coin, false, SoundManager.Sources.SFX);

        go.GetComponent<HeartGlower>().Glow(false);

        var heartSprite = go.GetComponent<UISprite>();
        // The sprite swap is undone by HeartGlower.OnDisable.
        heartSprite.spriteName = "RewardIcon";

        var seconds = 0.3f;
        var t = 0f;
        while(t <= 1.0f)
        {
            t += Time.deltaTime / seconds;
            go.transform.localScale = Vector3.Lerp(Vector3.one * 2f,
                Vector3.zero, Mathfx.Berp(0f, 0.5f, t));
            yield return null;
        }


        // Runs once per converting heart, each time hiding every slot.
        TurnOffHeartsSlots();
    }

    IEnumerator CombineRewards()
    {
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Merge, false, SoundManager.Sources.SFX);
        if(showReward)
        {
            var ICON_SEND_DELAY = 0.4f;

            // Only hearts still active are tweened, toward the world position of their parent,
            // which is the shared pool parent.
            for(var i = 0; i < Hearts.Count; i++)
                if(Hearts[i].activeSelf)
                {
                    iconPos = Hearts[i].transform.parent.position;
                    var _tp = TweenPosition.Begin(Hearts[i], ICON_SEND_DELAY,
                        iconPos);
                    _tp.animationCurve = AnimationCurvesList.Instance.Coserpier;
                }
        }

        RewardsText.SetActive(true);
        MovesLeftText.SetActive(false);
        RewardsText.GetComponent<UILabel>().alpha = 0f;
        TweenAlpha.Begin(RewardsText, 0.4f, 1f);


        // The count-up is about 30 ticks over about 1 s. Reward 60 gives a step of 2 and a wait of
        // 1/30 s per tick; reward 10 gives a step of 1 and 0.1 s. A reward of 0 skips the loop.
        var step = Mathf.Max(1, reward / 30);
        for(var i = 0; i < reward; i += step)
        {
            SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonTiny, false, SoundManager.Sources.SFX);

            RewardsCountLabel.text = "+" + Mathf.Min(i + step, reward);
            yield return new WaitForSeconds((float)step / reward);
        }

        SoundManager.Instance.PlaySfx(SoundManager.Clips.TileCollection, false, SoundManager.Sources.SFX);

        RewardGlow.alpha = 0.5f;
        TweenAlpha.Begin(RewardGlow.gameObject, 1.5f, 0f);



        // Only here is the reward added to the scoreboard total.
        ScoreBoard.Instance.RewardCount += reward;
        ScoreBoard.Instance.UpdateRewards();
        yield return new WaitForSeconds(2f);
        // The 2 s pause lets the glow show before the panel slides out.
        waitForCompleted = true;
    }

    void PopulateHeartsSlots(int heartsToDisplay)
    {
        // Uses the same centering math as ShowHeartsPrize, so slots line up under the hearts.
        var lineupLength = (heartsToDisplay - 1) * HeartGap;

        for(var i = 0; i < heartsToDisplay; i++)
        {
            var initialX = -lineupLength / 2;
            var heartX = initialX + HeartGap * i;
            HeartSlots[i].SetActive(true);
            HeartSlots[i].transform.localPosition = Vector3.right * heartX;
        }
    }

    void TurnOffHeartsSlots()
    {
        for(var i = 0; i < HeartSlots.Count; i++)
            HeartSlots[i].SetActive(false);
    }

    /// <summary>
    /// Builds 12 hearts and 12 slots: each original plus 11 clones. All of them are parented under
    /// HeartPrizeIcon's parent at local zero and start inactive.
    /// </summary>
    void CreateHeartsPool()
    {
        var poolParent = HeartPrizeIcon.transform.parent;

        HeartPrizeIcon.SetActive(false);
        HeartPrizeIcon.transform.localPosition = Vector3.zero;
        Hearts.Add(HeartPrizeIcon);

        for(var i = 0; i < HeartsQuantity - 1; i++)
        {
            GameObject tmpHeart = Instantiate(HeartPrizeIcon);
            tmpHeart.transform.parent = poolParent;
            tmpHeart.transform.localScale = Vector3.one;
            tmpHeart.transform.localPosition = Vector3.zero;

            Hearts.Add(tmpHeart);
        }

        HeartSlot.SetActive(false);
        HeartSlot.transform.localPosition = Vector3.zero;
        HeartSlots.Add(HeartSlot);

        for(var i = 0; i < HeartsQuantity - 1; i++)
        {
            GameObject tmpSlot = Instantiate(HeartSlot);
            tmpSlot.transform.parent = poolParent;
            tmpSlot.transform.localScale = Vector3.one;
            tmpSlot.transform.localPosition = Vector3.zero;

            HeartSlots.Add(tmpSlot);
        }
    }
}
