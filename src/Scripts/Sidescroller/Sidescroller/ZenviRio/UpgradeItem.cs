using UnityEngine;
using Core;

/// <summary>
/// One row of the upgrades popup (prefab Prefabs/UpgradeItem): name, level, price and a buy button.
/// </summary>
public class UpgradeItem : MonoBehaviour
{
    [SerializeField]
    private UILabel NameLabel;
    [SerializeField]
    private UILabel LevelLabel;
    [SerializeField]
    private UILabel PriceLabel;
    [SerializeField]
    private UIButton BuyButton;

    // highest level per UpgradesManager.UpgradeTypes (the slots know 2 levels of hearts and coins)
    public int[] MaxLevels = { 5, 5, 5, 2, 2, 5 };
    // price of the next level: BasePrice * (level + 1)
    public int BasePrice = 100;

    static readonly string[] Names =
        { "STARTING LEVEL", "STARTING GOLD", "SHUFFLES", "SLOTS HEARTS", "SLOTS COINS", "SLOTS TOKENS" };

    UpgradePopup Popup;
    UpgradesManager.UpgradeTypes Type;

    public void InitItem(UpgradePopup popup, UpgradesManager.UpgradeTypes type)
    {
        Popup = popup;
        Type = type;
        Utils.LocalizeLabel(NameLabel, type.ToString().ToLower(), Names[(int)type]);
        EventDelegate.Set(BuyButton.onClick, OnBuyClicked);
        UpdateButton();
    }

    int Level
    {
        get { return GameHub.Instance.UserProfile.UpgradeStatus(Type); }
    }

    int MaxLevel
    {
        get { return MaxLevels[(int)Type]; }
    }

    int Price
    {
        get { return BasePrice * (Level + 1); }
    }

    bool CanBuy()
    {
        return Level < MaxLevel && GameHub.Instance.UserProfile.Gold >= Price;
    }

    public void UpdateButton()
    {
        LevelLabel.text = Level + "/" + MaxLevel;
        if (Level < MaxLevel)
        {
            PriceLabel.text = Price.ToString("#,##0");
        }
        else
        {
            Utils.LocalizeLabel(PriceLabel, "max", "MAX");
        }

        bool canBuy = CanBuy();
        BuyButton.GetComponent<BoxCollider>().enabled = canBuy;
        BuyButton.GetComponent<UISprite>().color = canBuy ? Color.white : Color.gray;
    }

    void OnBuyClicked()
    {
        if (!CanBuy())
        {
            return;
        }
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Coin);
        UserProfile profile = GameHub.Instance.UserProfile;
        profile.Gold -= Price;
        profile.UpgradeUpgrade(Type);
        Popup.UpdateGoldCount();
        Popup.UpdateAllButtons();
    }
}
