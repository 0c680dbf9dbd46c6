using System.IO;
using Services;
using UnityEngine;
using Xunit;

/// <summary>Store, upgrades, characters, the gift and the cloud copy, and the rules they rest on.</summary>
public class ShopTests : GameTest
{
    static string[] Standard = { "cowboy", "cowgirl", "prince", "princess", "rockstar", "popDiva", "surfer", "hulaGirl" };

    /// <summary>Sends a tap to this very object (no collider check: the game's own checks must hold).</summary>
    void TapObject(GameObject go, float after = 1f)
    {
        go.SendMessage("OnPress", true);
        Wait(0.05f);
        go.SendMessage("OnPress", false);
        go.SendMessage("OnClick");
        Wait(after);
    }

    void Browse(string arrow, int times)
    {
        for (int i = 0; i < times; i++) Tap(arrow, 0.3f);
    }

    static bool Active(string name) => Find<Transform>(name) != null;

    static string Label(string name) => Find<UILabel>(name).text;

    [Fact]
    public void Store_UnpaidBuysFailAndGiveNothing_GetCoinsShowsPacks_Back()
    {
        LaunchPlayed();
        Tap("StoreButton", 2);
        Assert.Equal("BUY", Label("MultiplierPriceLabel"));
        Tap("BuyMultiplierButton", 1);
        Assert.Equal(1, Profile.GoldMultiplier);
        Assert.False(Active("ConfirmationPopup"));
        Tap("GetCoinsButton", 2);
        Assert.Contains("AmountLabel=25,000", Screen());
        Tap("BuyCoins25kButton", 1);
        Tap("BuyCoins100kButton", 1);
        Assert.Equal(80, Profile.Gold);
        Tap("BackButton", 2);
        Assert.Equal(ScreenState.CurrentScreen.Main, ScreenState.Instance.Current);
        Assert.False(Active("StorePopup"));
    }

    [Fact]
    public void Store_PaidDoubleGivesMultiplier2_PaidCoinPackAddsItsCoins()
    {
        LaunchPlayed();
        StoreService.TestPays = true;
        try
        {
            Tap("StoreButton", 2);
            Tap("BuyMultiplierButton", 2);
            Assert.Equal(2, Profile.GoldMultiplier);
            Assert.Contains("CollectButtonLabel=COLLECT", Screen());
            Assert.True(Active("Multiplier2x") && !Active("CoinPackage"));
            Tap("CollectButton", 3);
            Tap("StoreButton", 2);
            Assert.Contains("AmountLabel=5,000", Screen());
            Tap("BuyCoins25kButton", 2);
            Assert.Equal(80 + StorePopup.coinPackages[1], Profile.Gold);
            Assert.Contains("CoinPackageAmountLabel=25,000", Screen());
            Assert.True(Active("ConfirmationPopup"));
        }
        finally { StoreService.TestPays = false; }
    }

    [Fact]
    public void Upgrades_WithGoldLevelUpAndGoldDown_WithoutNothing_GetCoinsOpensStore()
    {
        LaunchPlayed();
        Profile.Gold = 250;
        Tap("UpgradesButton", 2);
        Assert.Equal(6, Find<UpgradePopup>("UpgradesPopup").AllItems.Length);
        Tap("BuyButton");
        Assert.Equal(1, Profile.UpgradeStatus(UpgradesManager.UpgradeTypes.SlotTokens));
        Assert.Equal(150, Profile.Gold);
        Assert.Equal("150", Label("GoldCountLabel"));
        Tap("BuyButton");
        Assert.Equal(1, Profile.UpgradeStatus(UpgradesManager.UpgradeTypes.SlotTokens));
        Assert.Equal(150, Profile.Gold);
        Tap("GetCoinsButton", 2);
        Assert.True(Active("StorePopup"));
        Assert.Contains("AmountLabel=100,000", Screen());
        Tap("BackButton", 2);
        Assert.Equal(ScreenState.CurrentScreen.Main, ScreenState.Instance.Current);
    }

    [Fact]
    public void Upgrades_PriceRisesWithLevel_LevelStopsAtItsCap()
    {
        LaunchPlayed();
        Profile.Gold = 1000;
        Tap("UpgradesButton", 2);
        UpgradeItem hearts = Find<UpgradePopup>("UpgradesPopup").AllItems[(int)UpgradesManager.UpgradeTypes.SlotHearts];
        GameObject buy = hearts.GetComponentInChildren<UIButton>().gameObject;
        for (int i = 0; i < 3; i++) TapObject(buy);
        Assert.Equal(2, Profile.UpgradeStatus(UpgradesManager.UpgradeTypes.SlotHearts));
        Assert.Equal(1000 - 100 - 200, Profile.Gold);
        Assert.Contains("LevelLabel=2/2 | PriceLabel=MAX", Screen());
        Reload();
        Assert.Equal(2, Profile.UpgradeStatus(UpgradesManager.UpgradeTypes.SlotHearts));
    }

    [Fact]
    public void Characters_BrowseLockedAndSecrets_BuyRefused_SelectChangesHeroAndPartner()
    {
        LaunchPlayed();
        Tap("CharactersButton", 2);
        Assert.Equal("GROOM", Label("CacNameLabel"));
        Browse("RightArrow", 2);
        Assert.Equal("COWBOY", Label("CacNameLabel"));
        Assert.Equal("LOCKED", Label("InfoLabel"));
        Assert.False(Active("SelectButton"));
        Tap("BuyButton", 1);
        Assert.False(GameHub.Instance.UnlocksManager.IsUnlocked("cowboy"));
        Browse("RightArrow", 8);
        Assert.Equal("SECRET CHARACTER", Label("CacNameLabel"));
        Assert.Equal("2,500", Label("SecretTargetLabel"));
        Run("hold RightArrow 1.5");
        Wait(0.5f);
        Assert.Equal("UNLOCKS AT:", Label("SecretTitleLabel"));
        Assert.Equal("ENEMY UNKNOWN", Label("CacNameLabel"));
        Assert.NotNull(Find<BoxCollider>("RightArrow"));
        Assert.False(Find<BoxCollider>("RightArrow").enabled);
        Browse("LeftArrow", 15);
        Assert.Equal("BRIDE", Label("CacNameLabel"));
        Tap("SelectButton", 2);
        Assert.Equal("stockFemale", Profile.Character);
        Assert.Equal("stockMale", Profile.Partner);
        Assert.StartsWith("CAC_002_BrideLady", MainScreen.Instance.Hero.name);
        Assert.Equal(ScreenState.CurrentScreen.Main, ScreenState.Instance.Current);
    }

    [Fact]
    public void Unlocks_DefaultsOnly_PaidCharacterIsUnlockedAndSelectable()
    {
        Launch();
        foreach (string id in new[] { "random", "stockMale", "stockFemale" }) Assert.True(GameHub.Instance.UnlocksManager.IsUnlocked(id));
        Assert.Equal(3, GameHub.Instance.UnlocksManager.totalUnlocks);
        PlayerPrefsX.SetBool("firsttime", false);
        Profile.TimesPlayed = 1;
        Reload();
        Tap("CharactersButton", 2);
        Browse("RightArrow", 2);
        StoreService.TestPays = true;
        try { Tap("BuyButton", 2); }
        finally { StoreService.TestPays = false; }
        Assert.True(GameHub.Instance.UnlocksManager.IsUnlocked("cowboy"));
        Tap("CollectButton", 3);
        Assert.Equal("cowboy", Profile.Character);
        Assert.Equal("cowgirl", Profile.Partner);
        Reload();
        Assert.True(GameHub.Instance.UnlocksManager.IsUnlocked("cowboy"));
    }

    /// <summary>Free gift in the characters: an ad plays, then the gift drops in; a tap opens it.</summary>
    void OpenFreeGift()
    {
        Tap("CharactersButton", 2);
        Tap("FreeGiftButton", 0.2f);
        Assert.Equal(ScreenState.CurrentScreen.Ads, ScreenState.Instance.Current);
        Wait(3);
        Assert.True(Active("CollectionPopup"));
        Run("tapat 320 500");
        Wait(4);
    }

    [Fact]
    public void Gift_WithoutAnAd_SaysSoAWhileAndHidesTheButton()
    {
        LaunchPlayed();
        Tap("CharactersButton", 2);
        AdsService.TestUnavailable = true;
        try { Tap("FreeGiftButton", 1); }
        finally { AdsService.TestUnavailable = false; }
        Assert.Contains("MessageLabel=Unable to connect", Screen());
        Assert.False(Active("FreeGiftButton"));
        Wait(3);
        Assert.DoesNotContain("MessageLabel", Screen());
    }

    [Fact]
    public void Gift_LockedCharacterIsUnlocked_SelectItAndTheGameReloads()
    {
        LaunchPlayed(3);
        MainScreen before = MainScreen.Instance;
        OpenFreeGift();
        string name = Label("CacName");
        CharacterData got = System.Array.Find(GameHub.Instance.CharacterDB.GetAllCharacters(), c => c.FriendlyName.ToUpper() == name);
        Assert.Contains(got.ID, Standard);
        Assert.True(GameHub.Instance.UnlocksManager.IsUnlocked(got.ID));
        Tap("SelectButton", 3);
        Assert.NotSame(before, MainScreen.Instance);
        Assert.Equal(got.ID, Profile.Character);
        Assert.Equal(got.PartnersID, Profile.Partner);
        Assert.True(GameHub.Instance.UnlocksManager.IsUnlocked(got.ID));
    }

    [Fact]
    public void Gift_WhenEveryStandardIsOwned_GivesCoins_CollectReloads()
    {
        LaunchPlayed();
        foreach (string id in Standard) GameHub.Instance.UnlocksManager.AddUnlock(id);
        Profile.Gold = 5000;
        Profile.Gifts = 1;
        OpenFreeGift();
        Assert.Equal("ALREADY OWNED", Label("UnlockedLabel"));
        Assert.Equal("500", Label("CoinsLabel"));
        MainScreen before = MainScreen.Instance;
        Tap("CollectButton", 3);
        Assert.NotSame(before, MainScreen.Instance);
        Assert.Equal(5500, Profile.Gold);
        Assert.Equal(0, Profile.Gifts);
        Assert.Equal(11, GameHub.Instance.UnlocksManager.totalUnlocks);
    }

    /// <summary>A first run on a device that has played 3 games quits: its profile is copied to the cloud file.</summary>
    static string CloudCopy()
    {
        string cloud = Path.GetTempFileName();
        File.Delete(cloud);
        Program.Start(0, null, cloud, null);
        PlayerPrefsX.SetBool("firsttime", false);
        Profile.TimesPlayed = 3;
        Profile.Gold = 4321;
        GameHub.Instance.UnlocksManager.AddUnlock("cowboy");
        Program.Run("quit");
        Assert.True(File.Exists(cloud));
        Program.Start(0, null, cloud, null);
        return cloud;
    }

    [Fact]
    public void Cloud_FreshDeviceShowsCloudLevel_ContinueRestoresProfileAndUnlocks()
    {
        string cloud = CloudCopy();
        try
        {
            Wait(3);
            Assert.Equal(LevelManager.Instance.LevelsArray[3].LevelTitle, Label("levelLabel"));
            Tap("ContinueButton", 3);
            Assert.False(Active("CloudRestorePopup"));
            Assert.Equal(4321, Profile.Gold);
            Assert.Equal(3, Profile.TimesPlayed);
            Assert.True(GameHub.Instance.UnlocksManager.IsUnlocked("cowboy"));
        }
        finally { File.Delete(cloud); }
    }

    [Fact]
    public void Cloud_NewGameNeedsConfirm_ThenCloudIsOff()
    {
        string cloud = CloudCopy();
        try
        {
            Wait(3);
            Assert.False(Active("ConfirmationButton"));
            Tap("NewGameButton");
            Assert.True(Active("CloudRestorePopup"));
            Tap("ConfirmationButton", 2);
            Assert.False(PlayerPrefsX.GetBool("cloud", true));
            Assert.Equal(80, Profile.Gold);
            Assert.False(GameHub.Instance.UnlocksManager.IsUnlocked("cowboy"));
            Reload();
            Assert.False(Active("CloudRestorePopup"));
        }
        finally { File.Delete(cloud); }
    }
}
