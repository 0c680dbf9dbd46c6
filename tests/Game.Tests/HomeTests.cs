using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The home screen, first character, pause, help, settings, the kept profile, and the rules under them.</summary>
public class HomeTests : GameTest
{
    static string Label(string name) => Find<UILabel>(name).text;

    static bool Active(string name) => TextScreen.FindActive(name) != null;

    static bool Enabled(string button) => TextScreen.FindActive(button).GetComponent<BoxCollider>().enabled;

    static string Prefab(string id) => GameHub.Instance.CharacterDB.GetCharacter(id).MainPrefab + "(Clone)";

    static GameObject HomeObject(string name) => TextScreen.All().First(go => go.name == name);

    /// <summary>Prints of Application.OpenURL during the action.</summary>
    static string Printed(Action action)
    {
        TextWriter saved = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        try { action(); } finally { Console.SetOut(saved); }
        return sw.ToString();
    }

    [Fact]
    public void Launch_ShowsTheCastButtonsMusicStampAndStoreNotification()
    {
        LaunchPlayed();
        Assert.False(Active("StoreNotification"));
        Profile.TimesPlayed = 6;
        EngineHost.Played.Clear();
        Reload();

        MainScreen home = MainScreen.Instance;
        Assert.Equal(Prefab("stockMale"), home.Hero.name);
        Assert.Equal(Prefab("stockFemale"), home.Villain.name);
        Assert.Equal(LevelManager.Instance.LevelsArray[0].NPCprefab.name + "(Clone)", home.Enemy.name);
        Assert.True(Active("Logo"));
        Assert.Equal(-420f, TextScreen.FindActive("PlayButton").transform.localPosition.y, 1);
        string screen = Screen();
        Assert.Contains("characters: " + string.Join(" ", new[] { home.Hero.name, home.Villain.name, home.Enemy.name }).Replace("(Clone)", ""), screen);
        Assert.Matches("sounds: .*MusicLobby", screen);
        Assert.True(Active("StoreNotification"));
        Assert.False(Active("MultiplierStamp"));

        Profile.GoldMultiplier = 2;
        Profile.TimesPlayed = 21;
        Reload();
        Assert.Contains("StoreNotification:notification", Screen());
        Tap("StoreButton");
        Reload();
        Assert.False(Active("StoreNotification"));
        Assert.True(Active("MultiplierStamp"));
        Assert.Contains("MultiplierStamp:2x", Screen());
    }

    [Fact]
    public void FirstCharacter_GroomStartsTheHomeScreen_BrideReloadsWithHer_NeverAgain()
    {
        Launch();
        Assert.True(Active("CharacterSelectionPopup"));
        Assert.False(Active("Logo"));
        Tap("SelectButton", 3);
        Assert.False(Active("CharacterSelectionPopup"));
        Assert.True(Active("Logo"));
        Assert.Equal("stockMale", Profile.Character);

        Launch();
        Tap("LeftButton");
        Tap("SelectButton", 3);
        Assert.Equal("stockFemale", Profile.Character);
        Assert.Equal("stockMale", Profile.Partner);
        Assert.Equal(Prefab("stockFemale"), MainScreen.Instance.Hero.name);
        Assert.Equal(Prefab("stockMale"), MainScreen.Instance.Villain.name);
        Assert.False(Active("CharacterSelectionPopup"));
        Reload();
        Assert.False(Active("CharacterSelectionPopup"));
        Assert.True(Active("Logo"));
    }

    [Fact]
    public void Pause_ResumeHelpThenReallyQuitClearsTheSavedGameAndReloads()
    {
        LaunchPlayed();
        Tap("PlayButton", 8);
        Run("tapat 270 264");
        Wait(4);
        Assert.True(GameHub.Instance.GameSaver.IsGameProgressSaved());
        int played = Profile.TimesPlayed;

        Tap("PauseButton");
        Assert.Equal(ScreenState.CurrentScreen.Pause, ScreenState.Instance.Current);
        Assert.True(SelectionManager.Instance.SelectionIsBlocked);
        Tap("ResumeButton");
        Assert.Equal(ScreenState.CurrentScreen.Main, ScreenState.Instance.Current);
        Assert.False(SelectionManager.Instance.SelectionIsBlocked);

        Tap("PauseButton");
        Tap("HowToPlayButton");
        Assert.True(Active("HelpPopup"));
        Tap("quitButton");
        Assert.False(Active("HelpPopup"));
        Assert.True(Active("PausePopup"));

        Assert.False(Active("ReallyQuitButton"));
        Tap("QuitButon");
        Tap("ReallyQuitButton", 3);
        Assert.False(GameHub.Instance.GameSaver.IsGameProgressSaved());
        Assert.Equal(played - 1, Profile.TimesPlayed);
        Assert.False(GameManager.Instance.GameHasStarted);
        Assert.True(Active("PlayButton"));
    }

    [Fact]
    public void Help_PagesWithNextAndPreviousOffAtTheEnds_QuitCloses()
    {
        LaunchPlayed();
        Tap("HelpButton");
        Assert.Equal("HOW TO PLAY", Label("TitleLabel"));
        Assert.False(Enabled("previousButton"));
        for (int i = 0; i < 4; i++) Tap("nextButton");
        Assert.Equal("LEVELS", Label("TitleLabel"));
        Assert.False(Enabled("nextButton"));
        Tap("previousButton");
        Assert.Equal("BOOSTS", Label("TitleLabel"));
        Assert.True(Enabled("nextButton") && Enabled("previousButton"));

        Tap("quitButton");
        Assert.False(Active("HelpPopup"));
        Assert.Equal(ScreenState.CurrentScreen.Main, ScreenState.Instance.Current);
    }

    [Fact]
    public void Settings_SwitchesRestoreReviewTwitter_ColourBlindTiles()
    {
        LaunchPlayed();
        Tap("SettingsButton");
        Assert.False(Active("TranslationButton"));
        foreach (string t in new[] { "MusicToggle", "SoundToggle", "HintsToggle", "ColorBlindToggle" }) Tap(t, 0.1f);
        Assert.False(SoundManager.Instance.IsMusicAvailable);
        Assert.False(SoundManager.Instance.IsSfxAvailable);
        Assert.False(PlayerPrefsX.GetBool("suggest", true));
        Assert.True(PlayerPrefsX.GetBool("colorblind", false));

        Tap("RestoreButton");
        Assert.Equal("NOTHING TO RESTORE", Label("RestoreFeedback"));
        string urls = Printed(() => { Tap("ReviewButton"); Tap("TwitterButton"); });
        Assert.Contains("https://play.google.com/store/apps/details?id=com.BrideZo.Wedding", urls);
        Assert.Contains("https://twitter.com/peltabex", urls);

        Tap("BackButton", 2);
        Tap("PlayButton", 5);
        Card[] blue = GameManager.Instance.allTiles.Where(t => t.CardValue == 2).Select(t => t.Card).ToArray();
        Assert.NotEmpty(blue);
        Assert.All(blue, c => Assert.Equal("Tile03_ColorBlind", Core.Utils.FindObject(c.gameObject, "CardSymbol").GetComponent<UISprite>().spriteName));
    }

    [Fact]
    public void Settings_TranslationSwitchTurnsSpanishOffAndOn()
    {
        Program.Start(0, null, null, "es");
        PlayerPrefsX.SetBool("firsttime", false);
        Reload();
        Assert.Equal("LOS NOVIOS", Label("NamesLabel"));
        Tap("SettingsButton");
        Assert.Equal("DISABLE TRANSLATION", Label("TranslationLabel"));
        Tap("TranslationButton", 3);
        Assert.NotEqual("LOS NOVIOS", Label("NamesLabel"));
        Tap("HelpButton");
        Assert.Equal("HOW TO PLAY", Label("TitleLabel"));
        Tap("quitButton");

        Tap("SettingsButton");
        Assert.Equal("ENABLE TRANSLATION", Label("TranslationLabel"));
        Tap("TranslationButton", 3);
        Assert.Equal("LOS NOVIOS", Label("NamesLabel"));
    }

    [Fact]
    public void ProfileKept_AfterPlayingQuittingAndStartingAgain()
    {
        string dir = Path.Combine(Path.GetTempPath(), "vc-" + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        string prefs = Path.Combine(dir, "p.json"), cloud = Path.Combine(dir, "c.json");
        try
        {
            Program.Start(0, prefs, cloud, null);
            Wait(1);
            Tap("LeftButton");
            Tap("SelectButton", 3);
            Profile.TimesPlayed = 1;
            Profile.Gold = 500;
            Profile.HighScore = 321;
            GameHub.Instance.UnlocksManager.AddUnlock("cowboy");
            Tap("PlayButton", 8);
            Tap("PauseButton");
            Tap("QuitButon");
            Tap("ReallyQuitButton", 3);
            Tap("UpgradesButton");
            Run("tap BuyButton");
            Tap("BackButton");
            Tap("SettingsButton");
            Tap("MusicToggle", 0.1f);
            Tap("HintsToggle", 0.1f);
            Tap("ColorBlindToggle", 0.1f);
            Run("quit");

            Program.Start(0, prefs, cloud, null);
            Wait(3);
            Assert.False(Active("CharacterSelectionPopup"));
            Assert.Equal(("stockFemale", "stockMale", 400, 321, 1), (Profile.Character, Profile.Partner, Profile.Gold, Profile.HighScore, Profile.TimesPlayed));
            Assert.Equal(1, Profile.UpgradeStatus(UpgradesManager.UpgradeTypes.SlotTokens));
            Assert.True(GameHub.Instance.UnlocksManager.IsUnlocked("cowboy"));
            Assert.False(SoundManager.Instance.IsMusicAvailable);
            Assert.True(PlayerPrefsX.GetBool("colorblind", false));
            Assert.False(PlayerPrefsX.GetBool("suggest", true));
            Assert.Equal(Prefab("stockFemale"), MainScreen.Instance.Hero.name);
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void UserProfile_FreshDefaults_AndEveryFieldSurvivesSaveLoad()
    {
        Launch();
        UserProfile p = Profile;
        Assert.Equal(("stockMale", "stockFemale", 80, 1, 0), (p.Character, p.Partner, p.Gold, p.GoldMultiplier, p.TimesPlayed));
        p.Character = "cowboy"; p.Partner = "cowgirl"; p.Gold = 1234; p.HighScore = 999; p.GoldMultiplier = 4;
        p.TimesPlayed = 7; p.Gifts = 3; p.SkipperHighscore = 55; p.HighestLevel = 2;
        p.UpgradeUpgrade(UpgradesManager.UpgradeTypes.StartGoldCount);
        p.UpgradeUpgrade(UpgradesManager.UpgradeTypes.StartGoldCount);
        p.UpgradeUpgrade(UpgradesManager.UpgradeTypes.SlotTokens);

        var q = new UserProfile();
        q.Load();
        Assert.Equal(("cowboy", "cowgirl", 1234, 999, 4), (q.Character, q.Partner, q.Gold, q.HighScore, q.GoldMultiplier));
        Assert.Equal((7, 3, 55, 2), (q.TimesPlayed, q.Gifts, q.SkipperHighscore, q.HighestLevel));
        Assert.Equal(new[] { 0, 2, 0, 0, 0, 1 }, q.Upgrades.OrderBy(u => u.Key).Select(u => u.Value));
    }

    [Theory]
    [InlineData("0102", new[] { 1, 2, 0, 0, 0, 0 }, "010200000000")]
    [InlineData("01020304050607", new[] { 1, 2, 3, 4, 5, 6 }, "010203040506")]
    public void UserProfile_Load_FitsUpgradeDataOfAnotherLengthAndSavesIt(string saved, int[] levels, string resaved)
    {
        Launch();
        PlayerPrefs.SetString(UserProfile.UserKey, "{\"ch\":\"cowboy\",\"gold\":\"5\",\"upgrades\":\"" + saved + "\"}");
        var q = new UserProfile();
        q.Load();
        Assert.Equal(levels, q.Upgrades.OrderBy(u => u.Key).Select(u => u.Value));
        Assert.Contains("\"upgrades\":\"" + resaved + "\"", PlayerPrefs.GetString(UserProfile.UserKey));
        Assert.Equal(("cowboy", 5), (q.Character, q.Gold));
    }

    [Fact]
    public void Unlocks_FreshDefaults_AndAddedUnlocksSurviveSaveLoad()
    {
        Launch();
        UnlocksManager u = GameHub.Instance.UnlocksManager;
        Assert.Equal(3, u.totalUnlocks);
        Assert.True(u.IsUnlocked("random") && u.IsUnlocked("stockMale") && u.IsUnlocked("stockFemale"));
        Assert.False(u.IsUnlocked("cowboy"));
        u.AddUnlock("cowboy");

        var v = new UnlocksManager();
        v.Load();
        Assert.Equal(4, v.totalUnlocks);
        Assert.True(v.IsUnlocked("cowboy") && v.IsUnlocked("stockFemale"));
        Assert.False(v.IsUnlocked("prince"));
    }

    [Fact]
    public void Sound_SwitchesKeptInPlayerPrefs_SilenceMusicAndEffects()
    {
        LaunchPlayed();
        SoundManager.Instance.SetMusicAvailability(false);
        SoundManager.Instance.SetSfxAvailability(false);
        EngineHost.Played.Clear();
        Reload();
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Coin);
        Assert.Empty(EngineHost.Played);

        SoundManager.Instance.SetMusicAvailability(true);
        SoundManager.Instance.SetSfxAvailability(true);
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Coin);
        Assert.Equal(new[] { "MusicLobby", "Coin" }, EngineHost.Played.Select(c => c.name));
    }

    [Fact]
    public void LocalizeLabel_TranslatesOnlyWhenTheLanguageIsTranslatedAndTranslationIsOn()
    {
        Program.Start(0, null, null, "es");
        UILabel label = new GameObject("Label").AddComponent<UILabel>();
        Core.Utils.LocalizeLabel(label, "bomb", "BOMB");
        Assert.Equal("BOMBA", label.text);
        Core.Utils.LocalizeLabel(label, "nosuchkey", "PLAIN");
        Assert.Equal("PLAIN", label.text);

        LocationManager.Instance.IsTranslationAllowed = false;
        LocationManager.Instance.SetLanguage();
        Core.Utils.LocalizeLabel(label, "bomb", "BOMB");
        Assert.Equal("BOMB", label.text);
        Assert.False(Localization.Exists("bomb"));

        Launch();
        Assert.False(LocationManager.Instance.IsLocalized);
        Core.Utils.LocalizeLabel(label, "bomb", "BOMB");
        Assert.Equal("BOMB", label.text);
    }
}
