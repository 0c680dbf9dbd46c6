/*
 * Runs the slot machine popup. A rows×columns grid of SlotsItem widgets spins idly, and each spin
 * spends a token. GambleResult picks a winning type or Randomize, and Spin assigns types to the
 * items. FinishSpin plays win or loss feedback and starts ResetSots. ResetSots pays the prize
 * through PayAway once the Rewarder animation ends, then re-enables spinning, offers an ad-funded
 * extra spin, or closes the popup. The clicked flag blocks further button input until the round
 * settles.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class SlotsPopup : PopupHelper
{
    /// <summary>
    /// Coin amounts for Coins1, Coins2 and Coins3, in that order, added by PayAway.
    /// </summary>
    public static int[] CoinRewards = new int[3] { 25, 250, 2500 };

    /// <summary>
    /// Static, so it outlives this popup. Any non-Tokens win sets it, which halves winningChance
    /// and rules out the extra spin.
    /// </summary>
    public static bool jackpotEver = false;

    /// <summary>
    /// DoExtraSpin polls until this is false before spinning.
    /// </summary>
    public static bool waitingForAds = true;

    public UISprite WinGlow;

    [SerializeField]
    private GameObject AnimatorNode;

    [SerializeField]
    private TweenPosition Ball;

    [SerializeField]
    private TweenPosition Lever;

    [SerializeField]
    private GameObject[] IconHighlighters;

    [SerializeField]
    private UIButton SpinButton;

    [SerializeField]
    private UIButton QuitButton;

    [SerializeField]
    private UIButton ExtraSpinButton;

    [SerializeField]
    private UISprite TopBg;

    [SerializeField]
    private UISprite TokenHighlighter;

    [SerializeField]
    private UISprite ButtonAlpha;

    [SerializeField]
    private UILabel SubtitleLabel;

    [SerializeField]
    private UILabel[] TokensCountLabels;

    [SerializeField]
    private Transform SlotsNest;

    [SerializeField]
    private Rewarder Rewarder;

    private SlotsItem[] SlotsItems;

    /// <summary>
    /// With the default 3×3 grid the middle row sits at indices 3, 4 and 5. Spin, UpdateSubtitle,
    /// HighlightIcons and ResetSots use those fixed indices.
    /// </summary>
    public int rows = 3;

    public int columns = 3;

    /// <summary>
    /// Count of types drawn from when GambleResult falls back to a random type; Setup sets it to 9.
    /// </summary>
    [HideInInspector]
    public int typeQuantity;

    private Color TopBgColor;

    private Color savedSubColor;

    private bool clicked;

    private bool jackpot;

    /// <summary>
    /// True until the first spin. The idle spin started in Start is still in use then, and
    /// UpdateTokens skips its highlight while this holds.
    /// </summary>
    private bool firsttime = true;

    private void Start()
    {
        Setup();
        StartIdleSpining();
        ScreenState.Instance.Current = ScreenState.CurrentScreen.Slots;
    }

    private void Setup()
    {
        typeQuantity = 9;
        TopBgColor = TopBg.color;
        savedSubColor = SubtitleLabel.color;
        Core.Utils.LocalizeLabel(SubtitleLabel, "spinsub", " SPIN FOR EXTRA REWARDS!");
        EventDelegate.Set(SpinButton.onClick, OnSpinClick);
        EventDelegate.Set(QuitButton.onClick, OnQuitClick);
        EventDelegate.Set(ExtraSpinButton.onClick, OnExtraSpinClicked);
        // When MainScreen is absent, the blackout fade is skipped.
        if (MainScreen.Instance != null)
        {
            TweenAlpha.Begin(MainScreen.Instance.Blackout, 0.3f, 0.9f);
        }
        StartCoroutine(AnimatePopUp(true, AnimatorNode));
        // The grid is built here, before Start calls StartIdleSpining, which reads it.
        SetupSlotsGrid(rows, columns);
        UpdateTokens();
    }

    private void SetupSlotsGrid(int rows, int columns)
    {
        SlotsItems = new SlotsItem[rows * columns];
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < columns; j++)
            {
                // The first item comes from the prefab resource and every later item is cloned
                // from that first instance. Items are stored row-major, so item (1, 2) lands at
                // 1*3+2 = 5.
                GameObject template = ((i == 0 && j == 0) ? Resources.Load<GameObject>("Prefabs/UI/Widgets/SlotsItem") : SlotsItems[0].gameObject);
                GameObject slotObject = UnityEngine.Object.Instantiate(template);
                slotObject.name = string.Format("SlotsItem_{0}_{1}", i, j);
                slotObject.transform.parent = SlotsNest;
                slotObject.transform.localScale = Vector3.one;
                SlotsItem slot = slotObject.GetComponent<SlotsItem>();
                slot.Init(i, j, this);
                SlotsItems[i * columns + j] = slot;
            }
        }
    }

    private void OnDestroy()
    {
        ScreenState.Instance.Current = ScreenState.CurrentScreen.Main;
    }

    private void StartIdleSpining()
    {
        for (int i = 0; i < SlotsItems.Length; i++)
        {
            int row = SlotsItems[i].Row;
            int column = SlotsItems[i].Column;
            // Staggers the reels: row 2, column 1 starts 2*0.333 + 0.111 = 0.777 s after row 0,
            // column 0.
            float timeOffset = row * 0.333f + column * 0.111f;
            StartCoroutine(SlotsItems[i].AnimateSlot(timeOffset));
        }
    }

    private void OnSpinClick()
    {
        if (!clicked)
        {
            clicked = true;
            AnimateLever();
            SoundManager.Instance.PlaySfx(SoundManager.Clips.SlotButton, true);
            WinGlow.color = new Color(96f / 255f, 110f / 255f, 176f / 255f, 1f);
            TweenAlpha.Begin(WinGlow.gameObject, 1f, 0f);
            SpinButton.GetComponent<BoxCollider>().enabled = false;
            TweenScale tweenScale = TweenScale.Begin(SpinButton.gameObject, 0.2f, Vector3.one * 0.85f);
            tweenScale.animationCurve = AnimationCurvesList.Instance.VertMovement;
            TweenAlpha.Begin(SpinButton.gameObject, 0.4f, 0.2f);
            // The first spin reuses the idle animation started in Start; later spins start it
            // anew.
            if (!firsttime)
            {
                StartIdleSpining();
            }
            else
            {
                firsttime = false;
            }
            // The result is drawn before the token is spent. ResetSots checks the remaining tokens
            // afterwards and closes the popup or offers the extra spin once they reach zero.
            Spin(GambleResult());
            ScoreBoard.Instance.SlotsTokens--;
            UpdateTokens();
        }
    }

    private void OnQuitClick()
    {
        if (!clicked)
        {
            AnimateButtonClick(QuitButton.gameObject);
            SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true);
            clicked = true;
            // Unused tokens convert at 10 each, so 3 left add 30 to RewardCount. The label is
            // refreshed directly.
            ScoreBoard.Instance.RewardCount += ScoreBoard.Instance.SlotsTokens * 10;
            ScoreBoard.Instance.RewardCountLabel.text = ScoreBoard.Instance.RewardCount.ToString();
            QuitSlots();
        }
    }

    private void OnExtraSpinClicked()
    {
        if (!clicked)
        {
            AnimateButtonClick(ExtraSpinButton.gameObject);
            SoundManager.Instance.PlaySfx(SoundManager.Clips.SlotButton, false);
            clicked = true;
            // The extra-spin coroutine starts before the ad plays and waits on waitingForAds.
            if (Prime31Manager.Instance.IsAdAvailable())
            {
                StartCoroutine(DoExtraSpin());
                Prime31Manager.Instance.PlayAd();
            }
            else
            {
                PromptMsg.Instance.ShowPromptMessage(true, string.Empty, string.Empty, 2f);
                // clicked is cleared first so that OnQuitClick passes its guard and closes the
                // popup.
                clicked = false;
                OnQuitClick();
            }
        }
    }

    private IEnumerator DoExtraSpin()
    {
        while (waitingForAds)
        {
            yield return null;
        }
        // Once set, this makes IsExtraSpinAvailable refuse any further extra spin.
        ScoreBoard.Instance.ExtraSpinUsed = true;
        yield return new WaitForSeconds(0.3f);
        AnimateLever();
        WinGlow.color = new Color(96f / 255f, 110f / 255f, 176f / 255f, 1f);
        TweenAlpha.Begin(WinGlow.gameObject, 1f, 0f);
        TweenAlpha.Begin(ExtraSpinButton.gameObject, 0.4f, 0.2f);
        ExtraSpinButton.GetComponent<BoxCollider>().enabled = false;
        StartIdleSpining();
        // Fixed mode makes a win certain, though GambleResult still returns Gift when TimesPlayed
        // is 3.
        Spin(GambleResult(true));
    }

    private bool IsExtraSpinAvailable()
    {
        // Requires no non-Tokens win so far, an ad ready, and the extra spin still unused.
        return !jackpotEver && Prime31Manager.Instance.IsAdAvailable() && !ScoreBoard.Instance.ExtraSpinUsed;
    }

    private void SwitchSpinButtons(bool extraSpin = true)
    {
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Selected, false);
        ExtraSpinButton.gameObject.SetActive(extraSpin);
        SpinButton.gameObject.SetActive(!extraSpin);
        // The shown button pops from 1.2× back to normal scale, and clicked is cleared so it
        // accepts input.
        UIButton shownButton = ((!extraSpin) ? SpinButton : ExtraSpinButton);
        shownButton.gameObject.transform.localScale = Vector3.one * 1.2f;
        TweenScale.Begin(shownButton.gameObject, 0.5f, Vector3.one);
        clicked = false;
        TweenColor.Begin(TopBg.gameObject, 0.8f, TopBgColor);
        TweenAlpha.Begin(SpinButton.gameObject, 0.2f, 1f);
    }

    private SlotsItem.SlotTypes GambleResult(bool Fixed = false)
    {
        // When TimesPlayed is exactly 3 the result is always Gift, without a roll.
        if (GameHub.Instance.UserProfile.TimesPlayed == 3)
        {
            return SlotsItem.SlotTypes.Gift;
        }
        float roll = UnityEngine.Random.value;
        float winChance = ((!Fixed) ? winningChance() : 1f);
        // A win needs the roll in the top winChance share of [0,1); the roll is then rescaled to
        // [0,1). With winChance 0.5 and roll 0.8 this gives (0.8-0.5)*2 = 0.6.
        if (roll >= 1f - winChance)
        {
            roll = (roll - (1f - winChance)) * (1f / winChance);
            // The rescaled roll falls into hearts below heartsLimit, tokens below tokensLimit,
            // gift below giftLimit, and coins above that. The cut-offs are 0.2, 0.25 and 0.5 for a
            // normal spin, and 0.8, 0.85 and 0.9 for a fixed one.
            float heartsLimit = ((!Fixed) ? 0.2f : 0.8f);
            float tokensLimit = ((!Fixed) ? 0.25f : 0.85f);
            float giftLimit = ((!Fixed) ? 0.5f : 0.9f);
            if (roll < heartsLimit)
            {
                // Rescaled to [0,1) within the hearts band so the upgrade level can split it
                // evenly. For example, roll 0.1 becomes 0.5, which gives Heart2 at upgrade level
                // 1.
                roll /= heartsLimit;
                int heartsUpgrade = GameHub.Instance.UserProfile.UpgradeStatus(UpgradesManager.UpgradeTypes.SlotHearts);
                if (heartsUpgrade == 0)
                {
                    return SlotsItem.SlotTypes.Heart1;
                }
                if (heartsUpgrade == 1)
                {
                    if (roll < 0.5f)
                    {
                        return SlotsItem.SlotTypes.Heart1;
                    }
                    return SlotsItem.SlotTypes.Heart2;
                }
                if (heartsUpgrade == 2)
                {
                    if (roll < 0.33f)
                    {
                        return SlotsItem.SlotTypes.Heart1;
                    }
                    if (roll < 0.66f)
                    {
                        return SlotsItem.SlotTypes.Heart2;
                    }
                    return SlotsItem.SlotTypes.Heart3;
                }
            }
            else
            {
                if (roll < tokensLimit)
                {
                    // In a fixed spin the tokens band pays Heart1 instead, so an extra spin never
                    // grants tokens.
                    if (Fixed)
                    {
                        return SlotsItem.SlotTypes.Heart1;
                    }
                    return SlotsItem.SlotTypes.Tokens;
                }
                if (roll < giftLimit)
                {
                    // Only a player with no gifts gets Gift here; everyone else gets Coins1.
                    if (GameHub.Instance.UserProfile.Gifts == 0)
                    {
                        return SlotsItem.SlotTypes.Gift;
                    }
                    return SlotsItem.SlotTypes.Coins1;
                }
                // The roll is rescaled to [0,1) inside the top band. Continuing the example: 0.6
                // with coinsShare 0.5 gives (0.6-0.5)*2 = 0.2, which is not below 0.2, so it goes
                // on to the coin tiers.
                float coinsShare = 1f - giftLimit;
                roll = (roll - (1f - coinsShare)) * (1f / coinsShare);
                if (roll < 0.2f)
                {
                    return SlotsItem.SlotTypes.Double;
                }
                int coinsUpgrade = GameHub.Instance.UserProfile.UpgradeStatus(UpgradesManager.UpgradeTypes.SlotCoins);
                if (coinsUpgrade == 0)
                {
                    return SlotsItem.SlotTypes.Coins1;
                }
                if (coinsUpgrade == 1)
                {
                    if (roll < 0.6f)
                    {
                        return SlotsItem.SlotTypes.Coins1;
                    }
                    return SlotsItem.SlotTypes.Coins2;
                }
                if (coinsUpgrade == 2)
                {
                    if (roll < 0.46f)
                    {
                        return SlotsItem.SlotTypes.Coins1;
                    }
                    if (roll < 0.75f)
                    {
                        return SlotsItem.SlotTypes.Coins2;
                    }
                    return SlotsItem.SlotTypes.Coins3;
                }
            }
            // Reached when an upgrade level is outside 0 to 2; any of the first typeQuantity types
            // is returned and still counts as a win.
            return (SlotsItem.SlotTypes)UnityEngine.Random.Range(0, typeQuantity);
        }
        // Randomize marks a loss.
        return SlotsItem.SlotTypes.Randomize;
    }

    private void UpdateTokens()
    {
        Core.Utils.RenameLabelArray(TokensCountLabels, ScoreBoard.Instance.SlotsTokens.ToString());
        // Skipped for the call from Setup; later calls flash the highlighter and pop the first
        // label.
        if (!firsttime)
        {
            TokenHighlighter.alpha = 1f;
            TweenAlpha.Begin(TokenHighlighter.gameObject, 0.8f, 0f);
            TokensCountLabels[0].gameObject.transform.localScale = Vector3.one * 1.35f;
            TweenScale.Begin(TokensCountLabels[0].gameObject, 0.4f, Vector3.one);
        }
    }

    private void Spin(SlotsItem.SlotTypes type = SlotsItem.SlotTypes.Randomize)
    {
        SoundManager.Instance.PlaySfx(SoundManager.Clips.SlotLoop, false);
        // Any type other than Randomize is a win. A Tokens win does not set jackpotEver.
        jackpot = type != SlotsItem.SlotTypes.Randomize;
        if (jackpot && type != SlotsItem.SlotTypes.Tokens)
        {
            jackpotEver = true;
        }
        // Items are assigned column by column, each pass scanning the whole array for that column,
        // so column 0 gets its types before column 2.
        for (int i = 0; i < columns; i++)
        {
            for (int j = 0; j < SlotsItems.Length; j++)
            {
                SlotsItem.SlotTypes itemType = type;
                if (SlotsItems[j].Column != i)
                {
                    continue;
                }
                if (jackpot)
                {
                    // On a win only the middle row shows the winning type; every other item gets
                    // Randomize.
                    if (SlotsItems[j].Row != 1)
                    {
                        itemType = SlotsItem.SlotTypes.Randomize;
                    }
                }
                else if (j == 5)
                {
                    // On a loss, item 5 (the last of the middle row) redraws its type until it no
                    // longer matches both items 3 and 4, so the middle row's current types are not
                    // all equal. Every other item gets Randomize.
                    do
                    {
                        SlotsItems[5].current = (SlotsItem.SlotTypes)SlotsItems[j].NextType();
                        itemType = SlotsItems[5].current;
                    }
                    while (SlotsItems[4].current == itemType && SlotsItems[3].current == itemType);
                }
                SlotsItems[j].SetSlotType(itemType);
            }
        }
        UpdateSubtitle("spinning");
    }

    private void UpdateSubtitle(string key = "")
    {
        SlotsItem.SlotTypes type = SlotsItem.SlotTypes.Randomize;
        if (jackpot)
        {
            // Item 3 holds the winning type on a win.
            type = SlotsItems[3].current;
        }
        if (key == "spinning")
        {
            SubtitleLabel.text = "...";
            SubtitleLabel.color = savedSubColor;
            return;
        }
        if (jackpot)
        {
            // The type name doubles as the localization key, and message is the fallback text.
            key = type.ToString();
            string message = "YOU WON: ";
            switch (type)
            {
                case SlotsItem.SlotTypes.Coins1:
                case SlotsItem.SlotTypes.Coins2:
                case SlotsItem.SlotTypes.Coins3:
                    message += "EXTRA COINS!";
                    break;
                case SlotsItem.SlotTypes.Double:
                    message += "DOUBLE COIN REWARD!";
                    break;
                case SlotsItem.SlotTypes.Gift:
                    message += "NEW CHARACTER!";
                    break;
                case SlotsItem.SlotTypes.Heart1:
                case SlotsItem.SlotTypes.Heart2:
                case SlotsItem.SlotTypes.Heart3:
                    message += "EXTRA MOVE!";
                    break;
                case SlotsItem.SlotTypes.Tokens:
                    message += "MORE TOKENS!";
                    break;
            }
            Core.Utils.LocalizeLabel(SubtitleLabel, key, message);
            return;
        }
        // The loss text depends on whether any tokens remain.
        if (ScoreBoard.Instance.SlotsTokens > 0)
        {
            Core.Utils.LocalizeLabel(SubtitleLabel, "tryagain", "TRY AGAIN!");
        }
        else
        {
            Core.Utils.LocalizeLabel(SubtitleLabel, "gameover", "GAME OVER!");
        }
    }

    private void HighlightIcons(bool state = true)
    {
        // Colour follows item 3's type: coin prizes and Double use bucket 1, hearts and Gift use
        // bucket 0, and anything else stays white.
        SlotsItem.SlotTypes wonType = SlotsItems[3].current;
        Color highlightColor = Color.white;
        switch (wonType)
        {
            case SlotsItem.SlotTypes.Double:
            case SlotsItem.SlotTypes.Coins1:
            case SlotsItem.SlotTypes.Coins2:
            case SlotsItem.SlotTypes.Coins3:
                highlightColor = ColorList.Instance.ColorBucket[1];
                break;
            case SlotsItem.SlotTypes.Heart1:
            case SlotsItem.SlotTypes.Heart2:
            case SlotsItem.SlotTypes.Heart3:
            case SlotsItem.SlotTypes.Gift:
                highlightColor = ColorList.Instance.ColorBucket[0];
                break;
        }
        // Highlighter i is placed over item 3+i, and that item pulses in a looping scale tween.
        for (int i = 0; i < IconHighlighters.Length; i++)
        {
            IconHighlighters[i].transform.position = SlotsItems[3 + i].transform.position;
            IconHighlighters[i].GetComponent<UISprite>().color = highlightColor;
            TweenScale tweenScale = TweenScale.Begin(SlotsItems[3 + i].gameObject, 0.3f, Vector3.one * 1.25f);
            tweenScale.animationCurve = AnimationCurvesList.Instance.Slots;
            tweenScale.style = UITweener.Style.Loop;
        }
        // The highlighters share one parent, switched on here; ResetSots later hides each
        // highlighter itself.
        IconHighlighters[0].transform.parent.gameObject.SetActive(true);
    }

    public void FinishSpin()
    {
        Color topColor = TopBg.color;
        // A win flashes a fixed colour in a quick 0.2 s ping-pong, a loss flashes bucket colour 0
        // over 2 s. Both return to the colour TopBg had before.
        Color flashColor = ((!jackpot) ? ColorList.Instance.ColorBucket[0] : new Color(59f / 255f, 89f / 255f, 99f / 255f, 1f));
        TopBg.color = flashColor;
        float duration = ((!jackpot) ? 2f : 0.2f);
        TweenColor tweenColor = TweenColor.Begin(TopBg.gameObject, duration, topColor);
        tweenColor.style = UITweener.Style.PingPong;
        SubtitleLabel.color = ((!jackpot) ? new Color(1f, 152f / 255f, 184f / 255f, 1f) : new Color(135f / 255f, 1f, 215f / 255f, 1f));
        flashColor = ((!jackpot) ? ColorList.Instance.ColorBucket[0] : ColorList.Instance.ColorBucket[1]);
        WinGlow.color = flashColor;
        duration = ((!jackpot) ? 1.5f : 0.3f);
        TweenAlpha tweenAlpha = TweenAlpha.Begin(WinGlow.gameObject, duration, 0f);
        if (jackpot)
        {
            tweenAlpha.style = UITweener.Style.PingPong;
        }
        UpdateSubtitle();
        if (jackpot)
        {
            SoundManager.Instance.PlaySfx(SoundManager.Clips.SlotWin, false);
            HighlightIcons();
            Rewarder.gameObject.SetActive(true);
            StartCoroutine(Rewarder.GivePrize(SlotsItems[3].current));
        }
        else
        {
            SoundManager.Instance.PlaySfx(SoundManager.Clips.SlotWrong, false);
        }
        // Always ends by scheduling ResetSots, which decides what comes next.
        StartCoroutine(ResetSots());
    }

    private IEnumerator ResetSots()
    {
        if (jackpot)
        {
            // Waits for the Rewarder animation, then clears its flag so the next win waits again.
            while (!Rewarder.AnimationFinished)
            {
                yield return null;
            }
            Rewarder.AnimationFinished = false;
            TweenAlpha.Begin(WinGlow.gameObject, 0.5f, 0f);
            for (int i = 0; i < IconHighlighters.Length; i++)
            {
                // Disables the pulse tween added by HighlightIcons and restores the item's scale.
                TweenScale pulse = SlotsItems[3 + i].GetComponent<TweenScale>();
                if (pulse != null)
                {
                    pulse.enabled = false;
                }
                SlotsItems[3 + i].transform.localScale = Vector3.one;
                IconHighlighters[i].SetActive(false);
            }
            // The prize is applied only after the reward animation.
            PayAway(SlotsItems[3].current);
            // While moves remain, a win ends the round here with the extra spin or closing. With
            // no moves left it falls through to the token check below.
            if (ScoreBoard.Instance.MovesLeft > 0)
            {
                yield return new WaitForSeconds(0.1f);
                if (IsExtraSpinAvailable())
                {
                    SwitchSpinButtons();
                }
                else
                {
                    QuitSlots();
                }
                yield break;
            }
        }
        else
        {
            // On a loss, shows ButtonAlpha and waits 1 s.
            ButtonAlpha.alpha = 1f;
            yield return new WaitForSeconds(1f);
        }
        // With no tokens left, the extra spin is offered if allowed, otherwise the popup closes.
        if (ScoreBoard.Instance.SlotsTokens <= 0)
        {
            yield return new WaitForSeconds(0.7f);
            if (IsExtraSpinAvailable())
            {
                SwitchSpinButtons();
            }
            else
            {
                QuitSlots();
            }
        }
        else
        {
            SpinButton.GetComponent<BoxCollider>().enabled = true;
            clicked = false;
            TweenColor.Begin(TopBg.gameObject, 0.8f, TopBgColor);
            TweenAlpha.Begin(SpinButton.gameObject, 0.2f, 1f);
            // After the extra spin has been used, SwitchSpinButtons(false) re-shows the normal
            // spin button with its pop animation.
            if (SpinButton.gameObject.activeSelf && ScoreBoard.Instance.ExtraSpinUsed)
            {
                SwitchSpinButtons(false);
            }
        }
    }

    private void PayAway(SlotsItem.SlotTypes type)
    {
        switch (type)
        {
            case SlotsItem.SlotTypes.Heart1:
                ScoreBoard.Instance.MovesLeft++;
                break;
            case SlotsItem.SlotTypes.Heart2:
                ScoreBoard.Instance.MovesLeft += 2;
                break;
            case SlotsItem.SlotTypes.Heart3:
                ScoreBoard.Instance.MovesLeft += 3;
                break;
            case SlotsItem.SlotTypes.Double:
                // Sets the multiplier to 2 rather than doubling the current value.
                ScoreBoard.Instance.GoldMultiplierBonus = 2;
                break;
            case SlotsItem.SlotTypes.Gift:
                GameHub.Instance.UserProfile.Gifts++;
                break;
            case SlotsItem.SlotTypes.Coins1:
                ScoreBoard.Instance.RewardCount += CoinRewards[0];
                break;
            case SlotsItem.SlotTypes.Coins2:
                ScoreBoard.Instance.RewardCount += CoinRewards[1];
                break;
            case SlotsItem.SlotTypes.Coins3:
                ScoreBoard.Instance.RewardCount += CoinRewards[2];
                break;
            case SlotsItem.SlotTypes.Tokens:
                // A Tokens prize adds 3 tokens and refreshes the display.
                ScoreBoard.Instance.SlotsTokens += 3;
                UpdateTokens();
                break;
        }
    }

    private void AnimateLever()
    {
        // Both tweens restart from their beginning so the lever animates on every spin.
        Ball.ResetToBeginning();
        Ball.PlayForward();
        Lever.ResetToBeginning();
        Lever.PlayForward();
    }

    private void QuitSlots()
    {
        // Closes the popup and lifts the blackout; OnDestroy then restores the Main screen state.
        StartCoroutine(AnimatePopUp(false, AnimatorNode));
        TweenAlpha.Begin(MainScreen.Instance.Blackout, 0.3f, 0f);
    }

    /// <summary>
    /// Chance depends on play history and the SlotTokens upgrade level. Without the upgrade it is 1
    /// for the first three plays, 0.7 below ten plays, and 0.5 after that. At upgrade level u it is
    /// (0.5 + u/10)/u, giving 0.6 at u=1 and 0.35 at u=2. A past non-Tokens win halves the result,
    /// e.g. 0.5 becomes 0.25.
    /// </summary>
    private float winningChance()
    {
        float chance = 1f;
        int timesPlayed = GameHub.Instance.UserProfile.TimesPlayed;
        int tokensUpgrade = GameHub.Instance.UserProfile.UpgradeStatus(UpgradesManager.UpgradeTypes.SlotTokens);
        if (timesPlayed < 3 && tokensUpgrade == 0)
        {
            chance = 1f;
        }
        else if (timesPlayed < 10 && tokensUpgrade == 0)
        {
            chance = 0.7f;
        }
        else if (tokensUpgrade == 0)
        {
            chance = 0.5f;
        }
        else if (tokensUpgrade > 0)
        {
            chance = (0.5f + tokensUpgrade / 10f) / tokensUpgrade;
        }
        if (jackpotEver)
        {
            chance /= 2f;
        }
        Core.Debug.Log("WINNING CHANCE IS: " + chance);
        return chance;
    }
}
