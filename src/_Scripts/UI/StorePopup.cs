/*
 * Shows the in-app store popup. It has two panels: a gold multiplier offer while the profile's
 * GoldMultiplier is 1, and coin packages otherwise. Start records the instance, wires the buttons,
 * fills the price labels and animates the popup in. A buy button hands the product to the
 * purchaser, and the outcome comes back through one of two calls. TransactionFailed fades the
 * blackout and reopens input; TransactionSuccessfull opens a confirmation popup and destroys this
 * one. Every button handler shares the clicked flag, so only one action runs at a time, and each
 * path decides for itself whether to clear it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Core;

public class StorePopup : PopupHelper
{
    #region Variables

    // Multiplier screen
    [SerializeField] private GameObject AnimatorNode;
    [SerializeField] private GameObject MultiplierNode;
    [SerializeField] private GameObject CoinPackagesNode;
    [SerializeField] private GameObject Blackout;
    [SerializeField] private UIButton BuyMultiplierButton;
    [SerializeField] private UIButton BackButton;
    [SerializeField] private UIButton GetCoinsButton;
    [SerializeField] private UILabel[] MultiplierPriceLabels;
    [SerializeField] private UILabel GoldCountLabel;

    // Coin packages screen
    public static int[] coinPackages = new int[3] { 5000, 25000, 100000 };
    public CoinPackage[] CoinPackages;
    
    private StoreItemTypes currentPurchase;
    /// <summary>
    /// Blocks repeat taps while an action runs. BuyItem, Quit and ShowCoinsInstead set it.
    /// TransactionFailed and SwapScreens clear it only after their fades end. Quit and a successful
    /// purchase leave it set, because the popup is going away.
    /// </summary>
    private bool clicked = false;

    #endregion

    #region Editor methods

    public static StorePopup Instance { get; private set; }

    void Start()
    {
        Instance = this;
        Setup();
        // Setup runs before the state is changed to Store, so this check still sees the screen
        // that was active when the popup opened. Arriving from Upgrades jumps straight to the coin
        // packages.
        if (ScreenState.Instance.Current == ScreenState.CurrentScreen.Upgrades)
        {
            ToggleScreens();
        }
        ScreenState.Instance.Current = ScreenState.CurrentScreen.Store;
    }

    /// <summary>
    /// Whichever way the popup leaves, including the delayed DestroyScreen after a purchase, the
    /// screen state is handed back to Main.
    /// </summary>
    void OnDisable()
    {
        ScreenState.Instance.Current = ScreenState.CurrentScreen.Main;
    }

    #endregion

    #region Setup

    /// <summary>
    /// CoinPackages needs at least three entries, because indexes 0, 1 and 2 are bound to the 5k,
    /// 25k and 100k item types. SetStore must run before UpdateGetCoinsButton, which reads the coin
    /// panel's active state.
    /// </summary>
    protected void Setup()
    {
        SetStore();
        EventDelegate.Set(BackButton.onClick, Quit);
        EventDelegate.Set(GetCoinsButton.onClick, ShowCoinsInstead);
        EventDelegate.Set(BuyMultiplierButton.onClick, delegate () { BuyItem(StoreItemTypes.Double); });
        EventDelegate.Set(CoinPackages[0].BuyButton.onClick, delegate () { BuyItem(StoreItemTypes.Coins5k); });
        EventDelegate.Set(CoinPackages[1].BuyButton.onClick, delegate () { BuyItem(StoreItemTypes.Coins25k); });
        EventDelegate.Set(CoinPackages[2].BuyButton.onClick, delegate () { BuyItem(StoreItemTypes.Coins100k); });
        UpdateGoldCount();
        UpdateGetCoinsButton();
        UpdatePriceLabels();
        StartCoroutine(AnimatePopUp(true, AnimatorNode, BackButton.transform.parent.gameObject, true));
    }

    private void SetStore()
    {
        // A GoldMultiplier of exactly 1 shows the multiplier offer. Any other value, for example
        // 2, shows the coin packages instead.
        bool multiplier = GameHub.Instance.UserProfile.GoldMultiplier == 1;
        MultiplierNode.SetActive(multiplier);
        CoinPackagesNode.SetActive(!multiplier);
    }

    public void UpdateGoldCount()
    {
        // The format adds group separators and no decimals, so 1234567 is shown as 1,234,567 with
        // a comma-separating culture.
        GoldCountLabel.text = GameHub.Instance.UserProfile.Gold.ToString("#,##0");
    }

    private void UpdatePriceLabels()
    {
        StoreItemTypes[] keys = Prime31Manager.Purchaser.GoldItemsIDS.Keys.ToArray();
        Dictionary<StoreItemTypes, string> prices = Prime31Manager.Purchaser.ProductPrices(keys);
        // An empty result puts the localized BUY text on every price label instead. A non-empty
        // result must contain Double and each package's Name, because both are indexed directly.
        if (prices.Count > 0)
        {
            string price = prices[StoreItemTypes.Double];
            Utils.RenameLabelArray(MultiplierPriceLabels, price);
            for (int a = 0; a < CoinPackages.Length; a++)
            {
                string each = prices[CoinPackages[a].Name];
                Utils.RenameLabelArray(CoinPackages[a].CoinPriceLabels, each);
            }
        }
        else
        {
            for (int b = 0; b < MultiplierPriceLabels.Length; b++)
            {
                Utils.LocalizeLabel(MultiplierPriceLabels[b], "buy", "BUY");
            }
            for (int c = 0; c < CoinPackages.Length; c++)
            {
                for (int d = 0; d < CoinPackages[c].CoinPriceLabels.Length; d++)
                {
                    Utils.LocalizeLabel(CoinPackages[c].CoinPriceLabels[d], "buy", "BUY");
                }
            }
        }
    }

    #endregion

    #region Interactions

    public void Quit()
    {
        if (!clicked)
        {
            AnimateButtonClick(BackButton.gameObject, 2);
            SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal);
            clicked = true;
            MainScreen.Instance.ReturnToMainScreen();
            StartCoroutine(AnimatePopUp(false, AnimatorNode, BackButton.transform.parent.gameObject, true));
        }
    }
    #endregion

    #region Buy in-app Items

    /// <summary>
    /// Records the item so TransactionSuccessfull can later tell the confirmation popup what was
    /// bought. It then darkens the screen and asks the purchaser to deliver the product ID mapped
    /// to this type. The type must be a key of GoldItemsIDS.
    /// </summary>
    void BuyItem(StoreItemTypes type)
    {
        if (!clicked)
        {
            currentPurchase = type;
            clicked = true;
            SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal);
            TweenAlpha.Begin(Blackout, 0.3f, 0.95f);
            Core.Debug.Log("BUYING ITEM: " + type.ToString());
            Prime31Manager.Purchaser.DeliverItem(Prime31Manager.Purchaser.GoldItemsIDS[type]);
        }
    }

    public void TransactionFailed(float waitfor = 0)
    {
        StartCoroutine(TransactionFailedCoroutine(waitfor));
    }

    /// <summary>
    /// Waits waitfor seconds, then fades the blackout out over 0.3 s, and only after that reopens
    /// input, so taps during the fade are still ignored. With the default 0, the buttons work again
    /// about 0.3 s after the call.
    /// </summary>
    IEnumerator TransactionFailedCoroutine(float waitfor)
    {
        yield return new WaitForSeconds(waitfor);
        TweenAlpha.Begin(Blackout, 0.3f, 0);
        yield return new WaitForSeconds(0.3f);
        clicked = false;
    }

    /// <summary>
    /// Leaves clicked set; LoadConfirmationPopup destroys this popup half a second later.
    /// </summary>
    public void TransactionSuccessfull()
    {
        LoadConfirmationPopup(currentPurchase);
    }

    /// <summary>
    /// The confirmation popup is created under this popup's parent, so it survives
    /// Destroy(gameObject). cacID is passed on only for Character purchases. DestroyScreen is
    /// invoked by name, so renaming it stops the delayed destroy without a compile error.
    /// </summary>
    void LoadConfirmationPopup(StoreItemTypes _type, string cacID = "")
    {
        GameObject confirmation = LoadPopupPrefabAndReturnIt("ConfirmationPopup", transform.parent);
        ConfirmationPopup pop = confirmation.GetComponent<ConfirmationPopup>();
        pop.ConfirmationType = _type;
        if (_type == StoreItemTypes.Character)
            pop.PurchasedCharacterID = cacID;
        Invoke("DestroyScreen", 0.5f);
    }
    void DestroyScreen()
    {
        Destroy(gameObject);
    }
    #endregion

    #region Switch between screens

    private void UpdateGetCoinsButton()
    {
        // The button is offered only while the multiplier panel is up: the multiplier must still
        // be 1 and the coin panel hidden.
        bool conditions = GameHub.Instance.UserProfile.GoldMultiplier == 1 && !CoinPackagesNode.activeSelf;
        GetCoinsButton.gameObject.SetActive(conditions);
    }

    private void ShowCoinsInstead()
    {
        if (!clicked)
        {
            AnimateButtonClick(GetCoinsButton.gameObject, 2);
            SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal);
            clicked = true;
            StartCoroutine(SwapScreens());
        }
    }

    /// <summary>
    /// Animates the popup out, swaps panels after 0.4 s, animates it back in, and reopens input 0.5
    /// s later, about 0.9 s after the tap.
    /// </summary>
    IEnumerator SwapScreens()
    {
        StartCoroutine(AnimatePopUp(false, AnimatorNode, null, false));
        yield return new WaitForSeconds(0.4f);
        ToggleScreens();
        StartCoroutine(AnimatePopUp(true, AnimatorNode, null, false));
        yield return new WaitForSeconds(0.5f);
        clicked = false;
    }

    /// <summary>
    /// A one-way switch: nothing here goes back to the multiplier panel. The get-coins button is
    /// hidden because it has no use on the coin panel.
    /// </summary>
    private void ToggleScreens()
    {
        CoinPackagesNode.SetActive(true);
        MultiplierNode.SetActive(false);
        GetCoinsButton.gameObject.SetActive(false);
    }

    #endregion
}
