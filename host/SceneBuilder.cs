// The scene "Main" as the Unity project keeps it: managers, the NGUI root with the home screen, the
// gameplay screen and the runner scene, built in code. Each root is built inactive, filled, then activated.
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static class SceneBuilder
{
    /// <summary>The levels: target, moves, and the enemy of each (the level-locked characters "enemyN").</summary>
    static readonly (int target, int moves, string title, string prefab)[] Levels =
    {
        (40, 15, "MOTHER-IN-LAW", "CAC_013_MotherInLaw"),
        (70, 15, "EX-BOYFRIEND", "CAC_014_ExBoyfriend"),
        (100, 16, "EX-GIRLFRIEND", "CAC_015_ExGirlfriend"),
        (140, 18, "FATHER-IN-LAW", "CAC_016_FatherInLaw"),
        (200, 20, "WEDDING PLANNER", "CAC_017_WeddingPlanner"),
    };

    static Color Hex(string hex, float a = 1f) => new Color(System.Convert.ToInt32(hex.Substring(0, 2), 16) / 255f,
        System.Convert.ToInt32(hex.Substring(2, 2), 16) / 255f, System.Convert.ToInt32(hex.Substring(4, 2), 16) / 255f, a);

    /// <summary>Gold, silver, blue, purple: the colours of the tiles (values 0..3).</summary>
    public static readonly Color[] TileColors = { Hex("BB9100"), Hex("A0A0A0"), Hex("259EEB"), Hex("8E53D7") };

    public static void Build()
    {
        var roots = new List<GameObject>();

        GameObject hub = Root("GameHub", typeof(GameHub), typeof(AnimationCurvesList), typeof(LocationManager), typeof(ScreenState),
            typeof(SoundManager), typeof(Prime31Manager), typeof(CloudSaver), typeof(UndestroyableList),
            typeof(Prime31.iCloudEventListener), typeof(Prime31.GameCenterEventListener));
        roots.Add(hub);

        roots.Add(Root("Camera", typeof(Camera)));
        roots.Add(Root("MultiplierParticles", typeof(ParticleSystem)));
        GameObject debris = Root("DebrisParticles");
        Go("Debris", debris, typeof(ParticleSystem));
        roots.Add(debris);
        roots.Add(Root("DropsParticles", typeof(ParticleSystem)));

        GameObject colors = Root("ColorList");
        ColorList cl = Add<ColorList>(colors);
        cl.TargetColorsLight = new[] { Hex("F5D76E"), Hex("E0E0E0"), Hex("8FD3FF"), Hex("C9A6F2") };
        cl.TargetColorsDarker = new[] { Hex("7A5E00"), Hex("5E5E5E"), Hex("135A8A"), Hex("4F2A80") };
        cl.TargetColorsSmoke = new[] { Hex("BB9100", 0.4f), Hex("A0A0A0", 0.4f), Hex("259EEB", 0.4f), Hex("8E53D7", 0.4f) };
        cl.BackdropColor = new[] { Hex("3A2E3C"), Hex("1A141B") };
        cl.ColorBucket = new[] { Hex("D9435A"), Hex("4CAF50"), Hex("40383F"), Color.white, Hex("1A141B") };
        roots.Add(colors);

        GameObject ui = Root("UI Root");
        Add<UIRoot>(ui).manualHeight = 1136;
        roots.Add(ui);
        MainScreen main = Add<MainScreen>(Go("MainScreen", ui));
        BuildHome(main);
        BuildGameplay(main, ui);
        BuildRunner(ui);

        foreach (GameObject root in roots) Fill(root);
        foreach (GameObject root in roots) root.SetActive(true);
    }

    static void BuildHome(MainScreen main)
    {
        GameObject homeGo = Field(main, "HomeScreen", typeof(UIWidget));
        Set(main, "MainBG", Go("MainBG", homeGo, typeof(UITexture)).GetComponent<UITexture>());
        Set(main, "BG", Go("BG", homeGo, typeof(UISprite)));
        GameObject logo = Go("Logo", homeGo, new Vector3(0, 300, 0), typeof(UISprite), typeof(TweenPosition));
        logo.GetComponent<TweenPosition>().enabled = false;
        logo.SetActive(false);
        Set(main, "Logo", logo);
        Set(main, "Shadow", Go("Shadow", homeGo, typeof(UISprite)));
        Set(main, "GodParticles", Go("GodParticles", homeGo, typeof(ParticleSystem)));
        Set(main, "HeroNinjaParticles", Go("HeroNinjaParticles", homeGo, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        GameObject stamp = Go("MultiplierStamp", homeGo, typeof(UISprite));
        stamp.SetActive(false);
        Set(main, "MultiplierStamp", stamp.GetComponent<UISprite>());

        GameObject nest = Go("CharacterNest", homeGo, new Vector3(0, -150, 0), typeof(UIWidget));
        main.CharacterNest = nest;
        Set(main, "HeroScaler", Go("HeroScaler", nest, new Vector3(-120, 0, 0)));
        Set(main, "VillainScaler", Go("VillainScaler", nest, new Vector3(0, 0, 0)));
        Set(main, "EnemyScaler", Go("EnemyScaler", nest, new Vector3(160, 0, 0)));
        var marks = new GameObject[2];
        for (int i = 0; i < 2; i++) { marks[i] = Go("Exclamation" + i, nest, typeof(UISprite)); marks[i].SetActive(false); }
        Set(main, "Exclamations", marks);
        GameObject names = Go("RandomNames", homeGo, new Vector3(0, 200, 0));
        RandomNames rn = Add<RandomNames>(names);
        GameObject namesLabel = Go("NamesLabel", names, typeof(UILabel), typeof(UILocalize));
        namesLabel.GetComponent<UILocalize>().key = "names";
        namesLabel.GetComponent<UILocalize>().enabled = false;
        Set(rn, "Labels", new[] { namesLabel.GetComponent<UILabel>() });
        Set(rn, "RandomNamesArray", new[] { "JOHN & JANE", "ROMEO & JULIET", "ADAM & EVE", "BONNIE & CLYDE" });

        GameObject top = Go("TopButtons", homeGo, new Vector3(0, 500, 0), typeof(UIWidget));
        Set(main, "TopButtons", top);
        Set(main, "SettingsButton", Button(top, "SettingsButton", new Vector3(-250, 0, 0)));
        Set(main, "LeaderboardButton", Button(top, "LeaderboardButton", new Vector3(250, 0, 0)));
        main.HelpButton = Button(top, "HelpButton", new Vector3(150, 0, 0));
        Set(main, "HowToPlayButton", Go("HowToPlayButton", top, new Vector3(150, -60, 0), typeof(UISprite)));

        GameObject bottom = Go("BottomButtons", homeGo, typeof(UIWidget));
        Set(main, "BottomButtons", bottom);
        string[] triggers = { "CharactersButton", "UpgradesButton", "StoreButton", "PlayButton" };
        var trig = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            trig[i] = Go(triggers[i], bottom, new Vector3(-240 + 160 * i, -420, 0), typeof(UISprite), typeof(BoxCollider), typeof(UIEventTrigger));
            UILabel l = Go(triggers[i] + "Label", trig[i], typeof(UILabel)).GetComponent<UILabel>();
            l.text = triggers[i].Replace("Button", "").ToUpper();
        }
        Set(main, "Triggers", trig);
        GameObject notification = Go("StoreNotification", trig[2], new Vector3(40, 40, 0), typeof(UISprite));
        notification.GetComponent<UISprite>().spriteName = "notification";
        notification.SetActive(false);
        Set(main, "storeNotification", notification);
        Set(Add<StoreButton>(trig[2]), "notification", notification);

        Set(main, "ScaleCurve", Curve(0, 0, 0.5f, 1, 1, 0));
        Set(main, "LightsOffCurve", Curve(0, 0, 1, 1));
        Set(main, "ElasticCurve", Curve(0, 0, 0.6f, 1.2f, 1, 1));
    }

    static void BuildGameplay(MainScreen main, GameObject ui)
    {
        GameObject gameplay = Field(main, "Gameplay", typeof(UIWidget));
        PauseButton pause = Add<PauseButton>(Button(gameplay, "PauseButton", new Vector3(260, 520, 0)).gameObject);
        Set(main, "PauseButton", pause.GetComponent<UIButton>());

        GameObject gmGo = Go("GameManager", gameplay);
        GameManager gm = Add<GameManager>(gmGo);
        GameBoard board = Add<GameBoard>(Go("GameBoard", gmGo));
        board._GridSize = 6;
        board._SelectionCap = SelectionManager.SelectionCapDefault;
        Set(gm, "GameBoard", board);
        Set(gm, "SelectionManager", Add<SelectionManager>(Go("SelectionManager", gmGo)));
        Set(gm, "GridBG", Go("GridBG", gmGo, new Vector3(0, Grid.GridOffset, 0), typeof(UISprite)).GetComponent<UISprite>());
        gm.ShuffleMeetupLocation = Go("ShuffleMeetupLocation", gmGo, new Vector3(0, Grid.GridOffset, 0)).transform;
        GameObject gmBlackout = Go("Blackout", gmGo, typeof(UISprite));
        gmBlackout.GetComponent<UISprite>().alpha = 0f;
        gm.Blackout = gmBlackout;

        GameObject fx = Go("FeedbackPool", gmGo);
        FeedbackFX pool = Add<FeedbackFX>(fx);
        GameObject number = Go("FeedbackNumber", fx, typeof(FeedbackNumber));
        number.SetActive(false);
        pool.FeedbackNumberOBJ = number.GetComponent<FeedbackNumber>();
        Set(gm, "FeedbackPool", pool);

        GameObject temp = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Card"));
        temp.name = "TemporaryCard";
        temp.transform.parent = gmGo.transform;
        temp.SetActive(false);
        Set(gm, "TemporaryCard", temp.GetComponent<Card>());

        GameObject nest = Go("PopupNest", main.gameObject);
        main.PopupNest = nest.transform;
        Set(gm, "PopupNest", nest.transform);
        GameObject blackout = Go("Blackout", main.gameObject, typeof(UISprite), typeof(TweenAlpha));
        blackout.GetComponent<TweenAlpha>().enabled = false;
        main.Blackout = blackout;

        GameplayAnimator anim = Add<GameplayAnimator>(Go("GameplayAnimator", gameplay));
        GameObject highscore = Go("HighScorePanel", main.gameObject, new Vector3(0, 380, 0), typeof(UIWidget));
        highscore.GetComponent<UIWidget>().alpha = 0f;
        main.HighScorePanel = highscore;
        Set(anim, "Highscore", Go("HighscoreLabel", highscore, typeof(UILabel)).GetComponent<UILabel>());

        // the top panels, the moves and the boosts: the gameplay branch's ScoreBoard, TargetPanel, UpgradesManager
        GameplayPanels.Build(gameplay, anim, gm);

        GameObject msg = Go("MsgBox", main.gameObject);
        BuildMsgBox(Add<MsgBox>(msg));
        GameObject feedback = Go("FeedbackText", main.gameObject, new Vector3(0, 700, 0));
        FeedbackText ft = Add<FeedbackText>(feedback);
        Field(ft, "FeedbackLabel", typeof(UILabel));
        Field(ft, "FeedbackLabelShadow", typeof(UILabel)).GetComponent<UILabel>().alpha = 0f;
        GameObject collection = Go("CollectionFX", main.gameObject);
        CollectionFX cfx = Add<CollectionFX>(collection);
        GameObject icon = Go("CollectionObj", collection, typeof(UISprite));
        icon.SetActive(false);
        Set(cfx, "CollectionObj", icon);
        PromptMsg prompt = Add<PromptMsg>(Go("PromptMsg", main.gameObject));
        GameObject messageBox = Field(prompt, "MessageBox", typeof(UISprite));
        Set(prompt, "MessageLabel", Go("MessageLabel", messageBox, typeof(UILabel)).GetComponent<UILabel>());
        messageBox.SetActive(false);
    }

    static void BuildMsgBox(MsgBox box)
    {
        GameObject bg = Field(box, "BackgroundSwitch", typeof(UISprite));
        GameObject msg = Field(box, "MsgSwitch", typeof(UIWidget));
        GameObject none = Field(box, "NoRewardSwitch", typeof(UIWidget));
        GameObject shuffle = Field(box, "ReshuffleSwitch", typeof(UIWidget));
        Set(box, "LevelCompletedLabel", Go("LevelCompletedLabel", msg, typeof(UILabel)).GetComponent<UILabel>());
        Set(box, "LevelRewardBonus", Go("LevelRewardBonus", bg, new Vector3(0, -60, 0), typeof(UILabel)).GetComponent<UILabel>());
        Set(box, "LevelCompletedLabel2", Go("LevelCompletedLabel2", none, typeof(UILabel)).GetComponent<UILabel>());
        Set(box, "LevelBonusMultiplier", Go("LevelBonusMultiplier", msg, new Vector3(0, -120, 0), typeof(UILabel)).GetComponent<UILabel>());
        Set(box, "RewardsCountLabel", Go("RewardsCountLabel", msg, new Vector3(0, -180, 0), typeof(UILabel)).GetComponent<UILabel>());
        GameObject movesText = Go("MovesLeftText", msg, new Vector3(0, 60, 0), typeof(UILabel));
        movesText.GetComponent<UILabel>().text = "MOVES LEFT";
        Set(box, "MovesLeftText", movesText);
        GameObject rewardsText = Go("RewardsText", msg, new Vector3(0, -180, 0), typeof(UILabel));
        rewardsText.GetComponent<UILabel>().text = "REWARD";
        rewardsText.SetActive(false);
        Set(box, "RewardsText", rewardsText);
        Set(box, "HeartSlot", Go("HeartSlot", msg, typeof(UISprite)));
        GameObject heart = Go("HeartPrizeIcon", msg, typeof(UISprite), typeof(HeartGlower));
        Set(box, "HeartPrizeIcon", heart);
        UILabel subtitle = Go("ShuffleSubtitle", shuffle, typeof(UILabel)).GetComponent<UILabel>();
        subtitle.text = "NO MORE MOVES";
        Set(box, "ShuffleSubtitle", subtitle);
    }

    static void BuildRunner(GameObject ui)
    {
        GameObject runner = Go("CharactersManager", ui, new Vector3(0, 250, 0));
        CharactersManager cm = Add<CharactersManager>(runner);
        GameObject scaler = Field(cm, "bgScaler");
        GameObject bg = Go("BG", scaler, typeof(UITexture), typeof(BGscroller));
        Set(bg.GetComponent<BGscroller>(), "bg", bg.GetComponent<UITexture>());
        Set(cm, "BG", bg.GetComponent<UITexture>());
        GameObject heroH = Field(cm, "HeroHorizontalAnimator");
        Set(cm, "HeroVerticalAnimator", Go("HeroVerticalAnimator", heroH, typeof(TweenPosition)).transform);
        GameObject enemyH = Field(cm, "EnemyHorizontalAnimator");
        Set(cm, "EnemyVerticalAnimator", Go("EnemyVerticalAnimator", enemyH, typeof(TweenPosition)).transform);
        heroH.transform.localPosition = new Vector3(120, 0, 0);
        enemyH.transform.localPosition = new Vector3(-160, 0, 0);
        Set(cm, "BgLightColor", Color.white);
        Set(cm, "BgDarkColor", Color.gray);
        Set(cm, "DoplerCurve", Curve(0, 0, 0.5f, 1, 1, 0));
        GameObject brawler = Go("Brawler", runner, typeof(ParticleSystem));
        brawler.SetActive(false);
        Set(cm, "brawler", brawler);
        GameObject title = Field(cm, "NextLevelLabel", typeof(UILabel));
        foreach (string f in new[] { "NextLevelLabelShadow", "NextSubLevelLabel" }) Set(cm, f, Go(f, title, typeof(UILabel)).GetComponent<UILabel>());
        title.SetActive(false);
        GameObject ropes = Field(cm, "StampedeRopes", typeof(UISprite));
        ropes.SetActive(false);

        GameObject lm = Go("LevelManager", ui);
        LevelManager levels = Add<LevelManager>(lm);
        levels.TargetPanel = GameplayPanels.Target;
        Set(levels, "TargetHighlight", GameplayPanels.TargetHighlight);
        levels.LevelsArray = new Level[Levels.Length];
        for (int i = 0; i < Levels.Length; i++)
        {
            levels.LevelsArray[i] = new Level
            {
                Target = Levels[i].target, Moves = Levels[i].moves, LevelTitle = Levels[i].title,
                LevelSubTitle = "LEVEL " + Core.Utils.ToRoman(i + 1),
                NPCprefab = Resources.Load<GameObject>("Prefabs/CACs/" + Levels[i].prefab),
            };
        }
    }

    /// <summary>A button as NGUI builds one: a sprite with a collider and UIButton, in a holder sprite.</summary>
    public static UIButton Button(GameObject parent, string name, Vector3 position)
    {
        GameObject holder = Go(name + "Holder", parent, position, typeof(UISprite));
        return Add<UIButton>(Go(name, holder, typeof(UISprite), typeof(BoxCollider)));
    }

    public static AnimationCurve Curve(params float[] points)
    {
        var keys = new Keyframe[points.Length / 2];
        for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(points[2 * i], points[2 * i + 1]);
        return new AnimationCurve(keys);
    }
}
