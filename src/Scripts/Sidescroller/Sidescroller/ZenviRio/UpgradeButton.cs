/*
 * Drives one power-up button during play: its look, its price tag and its slide-in animation, all
 * keyed by Value, which indexes the shared ScoreBoard price and usage arrays. PowerUpState moves
 * between stages through ToggleBoost, SelectPowerUp, CancelPowerUp and ResetButton, and OnPress
 * reads it to decide whether a press selects, cancels or is rejected. Selecting sets GameManager's
 * WaitingForSuperPower and blocks SelectionManager; CancelPowerUp clears both. Start must run
 * before the animation coroutines, since it stores the colours, home position and off-screen
 * position they use.
 */
using System.Collections;
using UnityEngine;

using Core;

public class UpgradeButton : MonoBehaviour
{
    // PowerUp Stages
    public enum PowerUpStages
    {
        Idle,
        Available,
        AvailableWithoutSP,
        InUse,
        Unavailable
    }

    /// <summary>
    /// Only ToggleBoost changes visuals for a stage, and it has no case for InUse or Unavailable;
    /// SelectPowerUp and CancelPowerUp set the state directly.
    /// </summary>
    public PowerUpStages PowerUpState;

	/// <summary>
	/// InitButton and ResetButton both set this back to true.
	/// </summary>
	public bool	firstTimeAvailable { get; set; }

    // value of the powerup, for identification
    [SerializeField]
    int Value;

    // stuff that makes it flash when it isn't available but close
    public GameObject Fader;
    public UISprite ProgressFill;

    [SerializeField]
    UISprite CurrencyIcon;
    [SerializeField]
    UISprite PowerUpIcon;
    [SerializeField]
    UISprite BoostButtonBG;
    [SerializeField]
    UISprite TagPriceBG;
    [SerializeField]
    UISprite PricePole;
    [SerializeField]
    UISprite ButtonGlow;
    [SerializeField]
    GameObject ReadyGlow;
    [SerializeField]
    UISprite PriceGlow;

    [SerializeField]
    UILabel PowerUpLabel;
    [SerializeField]
    UILabel ReadyLabel;
    [SerializeField]
    UILabel PriceTagLabel;

    [SerializeField]
    AnimationCurve BlinkCurve;
    [SerializeField]
    AnimationCurve ScaleCurve;

    // save publics
    Color ButtonColor;
    /// <summary>
    /// These colours and ButtonColor are captured in Start, so the Idle stage can restore the
    /// inspector look after other stages change it.
    /// </summary>
    Color PowerUpIconColor;
    Color PowerUpLabelColor;
    Color PoleColor;
    Color TagPriceBGColor;

    /// <summary>
    /// TagSavedPosition is the price tag's resting spot; SavedPos and OffScreenPos are the button's
    /// home and hidden positions, set by SaveStartPos.
    /// </summary>
    Vector3 TagSavedPosition;
    Vector3 OffScreenPos;
    Vector3 SavedPos;
    
    /// <summary>
    /// Colours and the tag position are read before InitButton changes anything. SaveStartPos runs
    /// last and moves the button off-screen, so AnimateIn(true) can slide it in.
    /// </summary>
    void Start()
    {
        PowerUpState = PowerUpStages.Idle;

        PoleColor = PricePole.color;
        PowerUpIconColor = PowerUpIcon.color;
        PowerUpLabelColor = PowerUpLabel.color;
        TagPriceBGColor = TagPriceBG.color;
        ButtonColor = BoostButtonBG.color;

        TagSavedPosition = TagPriceBG.transform.localPosition;

        InitButton(Value);

        SaveStartPos();
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            // After SelectPowerUp the selection is blocked, so a second press on this button skips
            // this branch and reaches the InUse branch below, which cancels the power.
            if (!SelectionManager.Instance.SelectionIsBlocked && PowerUpState != PowerUpStages.Unavailable && PowerUpState != PowerUpStages.AvailableWithoutSP)
            {             
                // switch state up, disallow other selections             
                if (PowerUpState == PowerUpStages.Available && !GameManager.Instance.WaitingForSuperPower)
                {
                    SelectPowerUp();
                    SoundManager.Instance.PlaySfx(SoundManager.Clips.Selected, true, SoundManager.Sources.SFX);
                }
                else
                {
                    SoundManager.Instance.PlaySfx(SoundManager.Clips.Wrong, true, SoundManager.Sources.SFX);
                }
            }
			else if (PowerUpState == PowerUpStages.InUse)
			{
				SoundManager.Instance.PlaySfx(SoundManager.Clips.Wrong, true, SoundManager.Sources.SFX);
				// deselect power up
				CancelPowerUp();
			}
        }
    }

    /// <summary>
    /// Sets the state to InUse and lifts the price tag 15 units above its saved spot; CancelPowerUp
    /// undoes each of these changes.
    /// </summary>
    public void SelectPowerUp()
    {      
        // setting the highlight
        GameManager.Instance.WaitingForSuperPower = true;
        GameManager.Instance.HighlightSuperPowerTiles(true);

        // register the current power in use
        ScoreBoard.Instance.BoostInUseIs = Value;           
        Utils.LocalizeLabel(ReadyLabel, "pickatile", "PICK A TILE");

        PowerUpState = PowerUpStages.InUse;
        ButtonGlow.alpha = 0.5f;

	    // distinguish non-selected tags from others when only one power up is in use     
	    SelectionManager.Instance.SelectionIsBlocked = true;
        TagPriceBG.transform.localPosition = TagSavedPosition + Vector3.up * 15;
        Fader.SetActive(false);

    }

    /// <summary>
    /// The value indexes the price and glow colour arrays; values outside 0–3 keep the sprites and
    /// label from the prefab.
    /// </summary>
    void InitButton(int value)
    {
        PriceTagLabel.text = ScoreBoard.Instance.BoostsPrices[value].ToString();
        firstTimeAvailable = true;
        PriceGlow.color = ColorList.Instance.TargetColorsLight[value];
        PriceGlow.alpha = 0.0f;

        switch (value)
        {
            case 0:
                CurrencyIcon.spriteName = "Tile01Icon";
                PowerUpIcon.spriteName = "Tile01SP";
                Utils.LocalizeLabel(PowerUpLabel, "bomb", "BOMB");
                break;
            case 1:
                CurrencyIcon.spriteName = "Tile02Icon";            
                PowerUpIcon.spriteName = "Tile02SP";
                Utils.LocalizeLabel(PowerUpLabel, "mine", "MINE");
                break;
            case 2:
                CurrencyIcon.spriteName = "Tile03Icon";                
                PowerUpIcon.spriteName = "Tile03SP";
                Utils.LocalizeLabel(PowerUpLabel, "magnet", "MAGNET");
                break;
            case 3:
                CurrencyIcon.spriteName = "Tile04Icon";                
                PowerUpIcon.spriteName = "Tile04SP";
                Utils.LocalizeLabel(PowerUpLabel, "flipall", "FLIP ALL");
                break;             

            default:
                break;
        }       
    }

    /// <summary>
    /// The glow jumps to half alpha and TweenAlpha fades it back to 0 over 0.7 s, so it flashes
    /// each time the price changes.
    /// </summary>
    public void UpdateTag(int value)
    {
        PriceTagLabel.text = value.ToString();
        PriceGlow.alpha = 0.5f;
        TweenAlpha.Begin(PriceGlow.gameObject, 0.7f, 0f, 0f);
    }

    /// <summary>
    /// Idle zeroes this button's BoostsCurrentCount entry and restores the saved colours; Available
    /// and AvailableWithoutSP hide the price and empty ProgressFill. Each visual case starts a
    /// fresh 0.6 s background blend; any other stage only stores the state.
    /// </summary>
    public void ToggleBoost(PowerUpStages stage)
    {
        PowerUpState = stage;

        switch (stage)
        {
            case PowerUpStages.Idle:

                BoostButtonBG.spriteName = "BrownFrame";
                TagPriceBG.spriteName = "BrownFrame";
                TagPriceBG.color = TagPriceBGColor;
                BoostButtonBG.color = Color.white;
                PowerUpIcon.color = PowerUpIconColor;
                PowerUpLabel.color = PowerUpLabelColor;
                PriceTagLabel.alpha = 1;
                CurrencyIcon.alpha = 1;
                ReadyLabel.gameObject.SetActive(false);
                ReadyLabel.alpha = 1;
                ReadyGlow.SetActive(true);              
                PricePole.color = PoleColor;

                ScoreBoard.Instance.BoostsCurrentCount[Value] = 0;

                // start coroutine color lerp
                StartCoroutine(AnimateColorSwap(new Color(0.7f, 0.4f, 0.3f), ButtonColor));
                break;

            case PowerUpStages.Available:

                BoostButtonBG.spriteName = "PowerUpButton";
                TagPriceBG.spriteName = "PowerUpButton";
                PowerUpIcon.color = Color.white;
                PowerUpLabel.color = Color.white;
                TagPriceBG.color = Color.white;
                CurrencyIcon.alpha = 0;
                PriceTagLabel.alpha = 0;
                ReadyLabel.gameObject.SetActive(true);
                ReadyLabel.alpha = 1;
                ReadyGlow.SetActive(true);            
                PricePole.color = new Color(0.5921569f, 0.039215688f, 0.25882354f);
                ProgressFill.fillAmount = 0;
                Utils.LocalizeLabel(ReadyLabel, "ready", "READY!");

                ReadyLabel.alpha = 1;

                //start coroutine color lerp
                StartCoroutine(AnimateColorSwap(new Color(0.2f, 0.2f, 0.2f), new Color(0.8f, 0.8f, 0.8f)));
                break;

            case PowerUpStages.AvailableWithoutSP:

                BoostButtonBG.spriteName = "PowerUpButton";
                TagPriceBG.spriteName = "PowerUpButton";
                TagPriceBG.color = new Color(0.5f, 0.5f, 0.5f);
                PowerUpIcon.color = PowerUpIconColor;
                PowerUpLabel.color = PowerUpLabelColor;
                CurrencyIcon.alpha = 0;
                PriceTagLabel.alpha = 0;
                ReadyLabel.alpha = 0.5f;

                ButtonGlow.alpha = 0;
                ReadyGlow.SetActive(false);
                Utils.LocalizeLabel(ReadyLabel, "full", "FULL");
                ReadyLabel.gameObject.SetActive(true);
                PricePole.color = new Color(0.5921569f, 0.039215688f, 0.25882354f);
                ProgressFill.fillAmount = 0;
                //start coroutine color lerp
                StartCoroutine(AnimateColorSwap(new Color(0.2f, 0.2f, 0.2f), new Color(0.5f, 0.5f, 0.5f)));
                break;


            default:
                break;
        }            
    }

    /// <summary>
    /// t grows by deltaTime/0.6, so the blend takes about 0.6 s; the last step can push t past 1,
    /// so the colour is set to its end value after the loop.
    /// </summary>
    IEnumerator AnimateColorSwap(Color initcolor, Color newcolor)
    {
        float seconds = 0.6f;
        float t = 0;

        while (t <= 1)
        {
            t += Time.deltaTime / seconds;
            BoostButtonBG.color = Color.Lerp(initcolor, newcolor, Mathfxx.Easing.EaseOut(t, Mathfxx.EasingType.Quadratic));
            yield return null;
        }

        BoostButtonBG.color = newcolor;
    }

    /// <summary>
    /// Animates the fill from its current value to amount over about 0.6 s, but only while Idle;
    /// any other state clears the fill and stops at once. Callers run it with StartCoroutine.
    /// </summary>
    public IEnumerator FillProgress(float amount)
    {
        float seconds = 0.6f;
        float t = 0;
        float finalamount = amount;
        float initamount = ProgressFill.fillAmount;

        while (t <= 1)
        {
            t += Time.deltaTime / seconds;

            if (PowerUpState == PowerUpStages.Idle)
            {
                ProgressFill.fillAmount =
                    Mathf.Lerp(initamount,
                               finalamount, Mathfxx.Easing.EaseOut(t, Mathfxx.EasingType.Quadratic));
                yield return null;
            }
            else
            {
                ProgressFill.fillAmount = 0;
                yield break;
            }

        }

    }

    // called on button click
    void CancelPowerUp()
    {       
        // Reverses SelectPowerUp: clears the game flag and tile highlight, returns to Available,
        // unblocks selection and puts the tag back.
        GameManager.Instance.WaitingForSuperPower = false;

        GameManager.Instance.HighlightSuperPowerTiles(false);
        PowerUpState = PowerUpStages.Available;       
        SelectionManager.Instance.UnblockSelection();
        ButtonGlow.alpha = 0;
        TagPriceBG.transform.localPosition = TagSavedPosition;
        Utils.LocalizeLabel(ReadyLabel, "ready", "READY!");
        Fader.SetActive(true);
    }

    /// <summary>
    /// Called after a power is spent; the use is counted first, so it already feeds this price
    /// rise.
    /// </summary>
    public void ResetButton()
    {
        Fader.SetActive(true); // resets the fading availability asking
        firstTimeAvailable = true;
        TagPriceBG.transform.localPosition = TagSavedPosition;
        ScoreBoard.Instance.BoostsTimesUsed[Value]++;

        int inflation = 0;
        int usageInflation = 0;
        int newPrice = 0;

        // Both inflation terms are truncated to int; with price 100, InflationAmount 5, level 3
        // and 2 uses, the new price is 100 + 15 + 10 = 125.
        inflation = (int)(ScoreBoard.Instance.InflationAmount * LevelManager.Instance.CurrentLevel);
        usageInflation = (int)(ScoreBoard.Instance.InflationAmount * ScoreBoard.Instance.BoostsTimesUsed[Value]);
        newPrice = ScoreBoard.Instance.BoostsPrices[Value] + inflation + usageInflation;

        UpdateTag(newPrice);
        ScoreBoard.Instance.BoostsPrices[Value] = newPrice;
        // ToggleBoost(Idle) turns ReadyGlow on, so the two lines after it must stay after it to
        // leave the glow off.
        ToggleBoost(PowerUpStages.Idle);
        ButtonGlow.alpha = 0;
        ReadyGlow.SetActive(false);
    }

    /// <summary>
    /// Plays BlinkCurve on ButtonGlow's alpha over about 1.2 s, then leaves it at 0.
    /// </summary>
    public IEnumerator HighlightButton()
    {
        
        float seconds = 1.2f;
        float t = 0;

        while (t <= 1)
        {
            t += Time.deltaTime / seconds;
            ButtonGlow.alpha = BlinkCurve.Evaluate(t);
            yield return null;
        }

        ButtonGlow.alpha = 0;
    }

    // ANIMATIONS
    public IEnumerator AnimateIn(bool animateIn)
    {
        float waitGap = 0.1f;
        float wait = 0;

        // Stagger delays in seconds. In: Value 0 waits 0.2, 1 waits 0, 2 waits 0.1, 3 waits 0.3.
        // Out: 0 waits 0, 1 waits 0.1, 2 waits 0.15, 3 waits 0.05. Other values start at once.
        switch (Value)
        {
            case 0:
                if (animateIn)
                {
                    wait = (waitGap) * 2;
                }
                else
                {
                    wait = 0;
                }
                break;

            case 1:
                if (animateIn)
                {
                    wait = 0;
                }
                else
                {
                    wait = waitGap;
                }
                break;

            case 2:
                if (animateIn)
                {
                    wait = waitGap;        
                }
                else
                {
                    wait = (waitGap) * 3 / 2;
                }
                break;

            case 3:
                if (animateIn)
                {
                    wait = waitGap * 3f;
                }
                else
                {
                    wait = waitGap / 2f;
                }
                break;

            default: break;

        }

        float t = 0;
        float seconds = 0.5f;

        yield return new WaitForSeconds(wait);

        // In: scale follows ScaleCurve between the two Vector3x shapes while position eases from
        // OffScreenPos to SavedPos over 0.5 s, then snaps home.
        if (animateIn)
        {           
            while (t <= 1)
            {
                t += Time.deltaTime / seconds;
                transform.localScale =
                    Vector3.Lerp(Vector3x.SquishyY, Vector3x.SquishyX,
                                  ScaleCurve.Evaluate(t));
                transform.localPosition =
                    Vector3.Lerp(OffScreenPos, SavedPos, Mathfxx.Easing.EaseOut(t, Mathfxx.EasingType.Cubic));
                yield return null;
            }

            transform.localPosition = SavedPos;
        }
        else
        {
            // Out runs the same cubic ease backwards with 1 − t, so the button ends near
            // OffScreenPos; scale is left as it was.
            while (t <= 1)
            {
                t += Time.deltaTime / seconds;
                transform.localPosition =
                    Vector3.Lerp(OffScreenPos, SavedPos, Mathfxx.Easing.EaseOut(1.0f - t, Mathfxx.EasingType.Cubic));
                yield return null;
            }
        }      
    }

    /// <summary>
    /// Buttons with Value above 1 hide 500 units to the right, the rest 500 units to the left.
    /// </summary>
    void SaveStartPos()
    {
        SavedPos = transform.localPosition;

        if (Value > 1)
        {
            OffScreenPos = SavedPos + (Vector3.right * 500.0f);
        }
        else
        {
            OffScreenPos = SavedPos - (Vector3.right * 500.0f);
        }

        transform.localPosition = OffScreenPos;
    }
}
