// The prefabs that the code loads from Resources, as the Unity project keeps them, built in code once each
// (EngineHost.RegisterAsset). Each is built inactive, filled, then activated, so clones awake filled.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using static Build;

public static class Prefabs
{
    /// <summary>Tutorial board (row 0 at the bottom, tile = row * 6 + column; 0 gold, 1 silver, 2 blue, 3 purple):
    /// no line of 3 at first; tile 34 (silver) flipped makes the gold column 22-28-34; tile 31 (blue) flipped makes
    /// the purple row 30-31-32 (33 is gold); tiles 25+26 (silver) flipped make the gold row 24-27 of 4+: a special tile.</summary>
    static readonly int[] TutorialBoard =
    {
        2, 3, 0, 1, 2, 3,
        3, 2, 1, 0, 3, 2,
        1, 0, 3, 2, 1, 0,
        2, 3, 2, 3, 0, 1,
        0, 1, 1, 0, 0, 3,
        3, 2, 3, 0, 1, 2,
    };

    public static void Register()
    {
        EngineHost.RegisterAsset("Prefabs/Card", Card);
        foreach (string prefab in Characters()) EngineHost.RegisterAsset("Prefabs/CACs/" + prefab, () => Character(prefab));
        for (int i = 0; i < 5; i++)
        {
            string bg = "Background_" + i.ToString("00");
            EngineHost.RegisterAsset("Textures/ScrollerBGs/" + bg, () => new Texture { name = bg });
        }
        EngineHost.RegisterAsset("Prefabs/UpgradeItem", () => Done(Simple("UpgradeItem", typeof(UpgradeItem))));
        EngineHost.RegisterAsset("Prefabs/UI/Widgets/SlotsItem", () => Done(Simple("SlotsItem", typeof(UISprite), typeof(SlotsItem))));
        EngineHost.RegisterAsset("Prefabs/UI/Widgets/CharacterSelectItem", () => Done(Simple("CharacterSelectItem", typeof(CharacterSelectItem))));
        EngineHost.RegisterAsset("Prefabs/SecretCharacterLevel", () => Done(Simple("SecretCharacterLevel", typeof(UISprite))));
        EngineHost.RegisterAsset("Prefabs/SecretCharacterScore", () => Done(Simple("SecretCharacterScore", typeof(UISprite))));
        Popup("CharacterSelectionPopup", typeof(CharacterSelectionPopup), null);
        Popup("PausePopup", typeof(PausePopup), p => { Fill(p.gameObject); Get<UIButton>(p, "ReallyQuitButton").gameObject.SetActive(false); });
        Popup("HelpPopup", typeof(HelpPopup), Help);
        Popup("CharacterPopup", typeof(CharacterPopup), Characters);
        Popup("StorePopup", typeof(StorePopup), Store);
        Popup("UpgradesPopup", typeof(UpgradePopup), Upgrades);
        Popup("SettingsPopup", typeof(SettingsPopup), Settings);
        Popup("RestoreProgressPopup", typeof(RestoreProgressPopup), null);
        Popup("CloudRestorePopup", typeof(CloudRestorePopup), null);
        Popup("ConfirmationPopup", typeof(ConfirmationPopup), Confirmation);
        Popup("CollectionPopup", typeof(CollectionPopup), Collection);
        Popup("ResultsPopup", typeof(ResultsPopup), Results);
        Popup("SlotsPopup", typeof(SlotsPopup), Slots);
        Popup("TutorialScreen", typeof(TutorialScreen), Tutorial);
    }

    /// <summary>Every character's MainPrefab in the game's data file.</summary>
    static string[] Characters()
    {
        string text = File.ReadAllText(Path.Combine(EngineHost.ResourcesFolder, "Data", "Characters.json"));
        return Array.ConvertAll(Regex.Matches(text, "\"prefab\"\\s*:\\s*\"([^\"]+)\"").Cast<Match>().ToArray(), m => m.Groups[1].Value);
    }

    static GameObject Simple(string name, params Type[] comps) => Root(name, comps);

    static GameObject Done(GameObject root)
    {
        Fill(root);
        root.SetActive(true);
        return root;
    }

    static void Popup(string name, Type type, Action<Component> buildParts)
    {
        EngineHost.RegisterAsset("Prefabs/UI/Popups/" + name, () =>
        {
            GameObject root = Root(name);
            Component c = Add(root, type);
            if (buildParts != null) buildParts(c);
            Fill(root);
            root.SetActive(true);
            return root;
        });
    }

    static GameObject Card()
    {
        GameObject root = Root("Card");
        Card card = Add<Card>(root);
        Set(card, "TileColors", (Color[])SceneBuilder.TileColors.Clone());
        Set(card, "SuggestionCurve", SceneBuilder.Curve(0, 0, 0.5f, 1, 1, 0));
        GameObject scaler = Field(card, "Scaler");
        GameObject alpha = Go("TileAlpha", scaler, typeof(UISprite));
        alpha.GetComponent<UISprite>().alpha = 0f;
        card.TileAlpha = alpha.GetComponent<UISprite>();
        foreach (string f in new[] { "CardSymbol", "SelectableFrame", "SelectableFrameBorder", "glow", "MultiplierGlow", "MultiplierBullet" })
            Set(card, f, Go(f, alpha, typeof(UISprite)).GetComponent<UISprite>());
        card.MultiplierSprite = Go("MultiplierSprite", alpha, typeof(UISprite)).GetComponent<UISprite>();
        GameObject highlight = Go("SuperPowerHighlight", alpha, typeof(UISprite));
        highlight.SetActive(false);
        Set(card, "SuperPowerHighlight", highlight.GetComponent<UISprite>());
        Set(card, "MultiplierLabel", Go("MultiplierLabel", alpha, typeof(UILabel)).GetComponent<UILabel>());
        Set(card, "MultiplierLabelSingle", Go("MultiplierLabelSingle", alpha, typeof(UILabel)).GetComponent<UILabel>());
        Set(card, "SuperPowerParticles", Go("SuperPowerParticles", alpha, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        card.ExplodingGlow = Go("ExplodingGlow", alpha, typeof(UISprite));
        card.ExplodingGlow.SetActive(false);
        return Done(root);
    }

    /// <summary>A character (CAC): body parts with the tweens the Character script grabs.</summary>
    static GameObject Character(string prefab)
    {
        GameObject root = Root(prefab);
        Character ch = Add<Character>(root);
        Set(ch, "Body", Go("Body", root, typeof(UISprite)));
        foreach (string arm in new[] { "RightArm", "LeftArm" }) Set(ch, arm, Go(arm, root, typeof(UISprite), typeof(TweenRotation)));
        foreach (string leg in new[] { "RightLeg", "LeftLeg" }) Set(ch, leg, Go(leg, root, typeof(UISprite), typeof(TweenRotation), typeof(TweenPosition)));
        Set(ch, "MouthTalking", Go("MouthTalking", root, typeof(UISprite), typeof(TweenScale)));
        Set(ch, "EyesOpen", Go("EyesOpen", root, typeof(UISprite), typeof(TweenScale)));
        ch.Prop = Go("Prop", root, typeof(UISprite), typeof(TweenPosition));
        foreach (string part in new[] { "EyebrowEvil", "EyebrowSad", "MouthClosed", "EyesClosed" }) Set(ch, part, Go(part, root, typeof(UISprite)));
        foreach (UITweener t in new UITweener[] {
            Get<GameObject>(ch, "RightArm").GetComponent<TweenRotation>(), Get<GameObject>(ch, "LeftArm").GetComponent<TweenRotation>(),
            Get<GameObject>(ch, "RightLeg").GetComponent<TweenRotation>(), Get<GameObject>(ch, "LeftLeg").GetComponent<TweenRotation>(),
            Get<GameObject>(ch, "RightLeg").GetComponent<TweenPosition>(), Get<GameObject>(ch, "LeftLeg").GetComponent<TweenPosition>(),
            Get<GameObject>(ch, "MouthTalking").GetComponent<TweenScale>(), Get<GameObject>(ch, "EyesOpen").GetComponent<TweenScale>(),
            ch.Prop.GetComponent<TweenPosition>() })
            t.enabled = false;
        return Done(root);
    }

    static void Help(Component c)
    {
        string[][] pages =
        {
            new[] { "HOW TO PLAY", "Tap or drag across adjacent tiles to flip them: gold and silver coins swap, blue and purple diamonds swap." },
            new[] { "MATCHES", "Line up 3 or more alike tiles in a row or a column to collect them. Each match spends a move." },
            new[] { "SPECIAL TILES", "Matches of 4 or more leave a special tile with a +N. Match it again to explode it into its neighbours." },
            new[] { "BOOSTS", "Collect tiles to fill the boosts. When a boost is READY, tap it and pick a special tile to fire it. It costs a move." },
            new[] { "LEVELS", "Reach the target before the moves run out. Moves left turn into coins when the level is completed." },
        };
        Array a = Array.CreateInstance(c.GetType().GetNestedType("ContentPage", System.Reflection.BindingFlags.NonPublic), pages.Length);
        for (int i = 0; i < pages.Length; i++)
        {
            object page = Activator.CreateInstance(a.GetType().GetElementType(), true);
            Set(page, "_title", pages[i][0]);
            Set(page, "_content", pages[i][1]);
            Set(page, "_titleKey", "helptitle" + i);
            Set(page, "_contentKey", "helpcontent" + i);
            a.SetValue(page, i);
        }
        Set(c, "ContentPages", a);
    }

    static void Characters(Component popup)
    {
        GameObject buttons = Go("Buttons", popup.gameObject);
        foreach (string side in new[] { "LeftArrow", "RightArrow" })
        {
            GameObject arrow = Go(side, buttons, new Vector3(side == "LeftArrow" ? -250 : 250, 0, 0), typeof(UISprite), typeof(BoxCollider));
            ScrollButton sb = Add<ScrollButton>(arrow);
            Set(sb, "RightButton", side == "RightArrow");
            Set(sb, "CacPopup", popup);
        }
        GameObject panel = Go("CharacterScrollPanel", popup.gameObject);
        CharacterScrollPanel csp = Add<CharacterScrollPanel>(panel);
        csp.CharacterItemPrefab = Resources.Load<GameObject>("Prefabs/UI/Widgets/CharacterSelectItem");
        Go("SelectedPivot", panel);
        Go("LeftPivot", panel, new Vector3(-200, 0, 0));
        Go("RightPivot", panel, new Vector3(200, 0, 0));
        Go("CharacterItemsContainer", panel);
        // the panel shows and hides the popup's own select and buy buttons, and the secret conditions together
        UIButton select = SceneBuilder.Button(popup.gameObject, "SelectButton", new Vector3(-120, -400, 0));
        UIButton buy = SceneBuilder.Button(popup.gameObject, "BuyButton", new Vector3(120, -400, 0));
        Set(popup, "SelectButton", select);
        Set(popup, "BuyButton", buy);
        Set(popup, "PriceLabel", new[] { Go("PriceLabel", buy.gameObject, typeof(UILabel)).GetComponent<UILabel>() });
        Set(csp, "selectButton", select.gameObject);
        Set(csp, "buyButton", buy.gameObject);
        GameObject secret = Field(csp, "secretContent", typeof(UIWidget));
        Set(csp, "SecretTitleLabel", Go("SecretTitleLabel", secret, typeof(UILabel)).GetComponent<UILabel>());
        Set(csp, "SecretTargetLabel", Go("SecretTargetLabel", secret, new Vector3(0, -40, 0), typeof(UILabel)).GetComponent<UILabel>());
        Set(csp, "CollectedTotalLabel", new[] { Go("CollectedTotalLabel", panel, new Vector3(-30, 300, 0), typeof(UILabel)).GetComponent<UILabel>() });
    }

    static void Store(Component store)
    {
        GameObject node = Field(store, "AnimatorNode", typeof(UIWidget));
        GameObject multiplier = Go("MultiplierNode", node, typeof(UIWidget));
        Set(store, "MultiplierNode", multiplier);
        Set(store, "BuyMultiplierButton", SceneBuilder.Button(multiplier, "BuyMultiplierButton", Vector3.zero));
        Set(store, "MultiplierPriceLabels", new[] { Go("MultiplierPriceLabel", multiplier, typeof(UILabel)).GetComponent<UILabel>() });
        GameObject coins = Go("CoinPackagesNode", node, typeof(UIWidget));
        Set(store, "CoinPackagesNode", coins);
        StoreItemTypes[] types = { StoreItemTypes.Coins5k, StoreItemTypes.Coins25k, StoreItemTypes.Coins100k };
        var packages = new CoinPackage[3];
        for (int i = 0; i < 3; i++)
        {
            UIButton buy = SceneBuilder.Button(coins, "Buy" + types[i] + "Button", new Vector3(0, 200 - 200 * i, 0));
            UILabel price = Go("PriceLabel", buy.gameObject, typeof(UILabel)).GetComponent<UILabel>();
            Go("AmountLabel", buy.gameObject, new Vector3(0, 40, 0), typeof(UILabel)).GetComponent<UILabel>().text = StorePopup.coinPackages[i].ToString("#,##0");
            packages[i] = new CoinPackage { Name = types[i], BuyButton = buy, CoinPriceLabels = new[] { price } };
        }
        ((StorePopup)store).CoinPackages = packages;
        GameObject blackout = Field(store, "Blackout", typeof(UISprite));
        blackout.GetComponent<UISprite>().alpha = 0f;
    }

    /// <summary>The six upgrade rows (270 apart) fit the screen: the list starts high and is scaled down.</summary>
    static void Upgrades(Component popup)
    {
        ((UpgradePopup)popup).GoldCountLabel = Go("GoldCountLabel", popup.gameObject, typeof(UILabel)).GetComponent<UILabel>();
        GameObject nest = Go("ContentNest", popup.gameObject, new Vector3(0, 480, 0));
        nest.transform.localScale = Vector3.one * 0.75f;
        Set(popup, "ContentNest", nest.transform);
    }

    /// <summary>The gift: it drops in, a tap opens it on the character (name, unlocked / already owned, coins), then select or collect.</summary>
    static void Collection(Component c)
    {
        Field(c, "Blackout", typeof(UISprite)).GetComponent<UISprite>().alpha = 0f;
        Field(c, "Shadow", typeof(UISprite));
        Field(c, "Gift", typeof(UISprite));
        Field(c, "TapLabel", typeof(UILabel)).GetComponent<UILabel>().text = "TAP THE GIFT";
        GameObject opened = Field(c, "OpenedGift", typeof(UIWidget));
        opened.SetActive(false);
        Field(c, "GodStuff", typeof(UIWidget)).SetActive(false);
        Set(c, "NewCharacter", Go("NewCharacter", Go("CharacterNest", c.gameObject, typeof(UIWidget))));
        Set(c, "NewContent", Go("NewContent", opened, typeof(UIWidget)));
        Set(c, "CacName", new[] { Go("CacName", opened, new Vector3(0, 300, 0), typeof(UILabel)).GetComponent<UILabel>() });
        UILabel unlocked = Go("UnlockedLabel", opened, new Vector3(0, 250, 0), typeof(UILabel)).GetComponent<UILabel>();
        unlocked.text = "UNLOCKED";
        Set(c, "UnlockedLabel", new[] { unlocked });
        GameObject coins = Go("CoinsLabel", opened, new Vector3(0, 200, 0), typeof(UILabel));
        coins.SetActive(false);
        Set(c, "CoinsLabel", new[] { coins.GetComponent<UILabel>() });
        Fields(c, "OpenParticles", 2, typeof(ParticleSystem));
        foreach (string b in new[] { "SelectButton", "CollectButton" })
        {
            UIButton button = SceneBuilder.Button(c.gameObject, b, new Vector3(0, -400, 0));
            button.gameObject.SetActive(false);
            Set(c, b, button);
        }
    }

    static void Settings(Component settings)
    {
        GameObject node = Field(settings, "AnimatorNode", typeof(UIWidget));
        string[] toggles = { "MusicToggle", "SoundToggle", "HintsToggle", "ColorBlindToggle" };
        for (int i = 0; i < toggles.Length; i++)
        {
            GameObject t = Go(toggles[i], node, new Vector3(0, 300 - 100 * i, 0), typeof(UISprite), typeof(BoxCollider));
            Go("On", t, typeof(UILabel)).GetComponent<UILabel>().text = toggles[i].Replace("Toggle", "").ToUpper() + " ON";
            Go("Off", t, typeof(UILabel)).GetComponent<UILabel>().text = toggles[i].Replace("Toggle", "").ToUpper() + " OFF";
            Add<ToggleSettingsButton>(t).buttonType = (ToggleSettingsButton.SoundType)i;
        }
        UIButton translation = SceneBuilder.Button(node, "TranslationButton", new Vector3(0, -200, 0));
        Set(settings, "TranslationButton", translation);
        Set(settings, "TranslationButtonLabels", new[] { Go("TranslationLabel", translation.gameObject, typeof(UILabel)).GetComponent<UILabel>() });
        Field(settings, "RestoreFeedback", typeof(UILabel)).SetActive(false);
        Field(settings, "TwitterClickerFX", typeof(UIWidget)).SetActive(false);
    }

    static void Results(Component results)
    {
        GameObject buttons = Go("ResultsButtons", results.gameObject, typeof(UIWidget));
        GameObject divorce = Go("DivorceButton", buttons, typeof(UISprite), typeof(BoxCollider), typeof(UIButton));
        Set(results, "DivorceButton", divorce);
        // the couple on the cake comes down from above: InterpolateObj does that for objects named "Character"
        foreach (string side in new[] { "Left", "Right" }) Field(results, "CakeCac" + side).name = "CakeCharacter" + side;
        GameObject ads = Field(results, "AdsButtons", typeof(UIWidget));
        Set(results, "EarnButton", SceneBuilder.Button(ads, "EarnButton", new Vector3(-120, 0, 0)));
        Set(results, "NoThanksButton", SceneBuilder.Button(ads, "NoThanksButton", new Vector3(120, 0, 0)));
        Set(results, "EarnPositionCurve", EarnPosition());
        Set(results, "EarnedCoinsAmount", Go("EarnedCoinsAmount", Field(results, "EarnMsgBox", typeof(UISprite)), typeof(UILabel)).GetComponent<UILabel>());
        GameObject boxes = Field(results, "ResultBoxes", typeof(UISprite));
        foreach (string l in new[] { "ScoreLabel", "BestScoreLabel", "RewardLabel", "GoldCountLabel", "GoldNextPrizeLabel" })
            Set(results, l, Go(l, boxes, typeof(UILabel)).GetComponent<UILabel>());
        Set(results, "LeaderboardsButton", SceneBuilder.Button(Field(results, "Leaderboard", typeof(UISprite)), "LeaderboardsButton", Vector3.zero));
        UISprite stamp = Field(results, "NewBestStamp", typeof(UISprite)).GetComponent<UISprite>();
        stamp.spriteName = "new_best";
        stamp.alpha = 0f;
        Field(results, "RewardStampRight", typeof(UISprite)).SetActive(false);
    }

    /// <summary>A reward card's rise from below the screen to above it (-750 to 750): it stops in the middle a while.</summary>
    static AnimationCurve EarnPosition() => SceneBuilder.Curve(0, 0, 0.2f, 0.5f, 0.8f, 0.5f, 1, 1);

    static void Slots(Component slots)
    {
        GameObject node = Field(slots, "AnimatorNode", typeof(UIWidget));
        Set(slots, "SlotsNest", Go("SlotsNest", node).transform);
        var highlighters = new GameObject[3];
        for (int i = 0; i < 3; i++) highlighters[i] = Go("IconHighlighter" + i, node, typeof(UISprite));
        Set(slots, "IconHighlighters", highlighters);
        Set(slots, "TokensCountLabels", new[] { Go("TokensCountLabel", node, typeof(UILabel)).GetComponent<UILabel>() });
        UIButton extra = SceneBuilder.Button(slots.gameObject, "ExtraSpinButton", Vector3.zero);
        extra.gameObject.SetActive(false);
        Set(slots, "ExtraSpinButton", extra);
        GameObject rewarder = Go("Rewarder", slots.gameObject);
        Rewarder r = Add<Rewarder>(rewarder);
        Set(slots, "Rewarder", r);
        GameObject card = Field(r, "Animator", typeof(UISprite));
        Set(r, "EarnPositionCurve", EarnPosition());
        foreach (string f in new[] { "EarnMsgBox", "EarnMsgBoxBorder", "RewardIcon", "RewardGlow" }) Set(r, f, Go(f, card, typeof(UISprite)).GetComponent<UISprite>());
        foreach (string f in new[] { "titleLabel", "rewardAmountLabel" }) Set(r, f, Go(f, card, typeof(UILabel)).GetComponent<UILabel>());
        card.SetActive(false);
        rewarder.SetActive(false);
    }

    /// <summary>After a paid purchase: the collect button moves with the node; the double or the coin pack is shown as bought.</summary>
    static void Confirmation(Component c)
    {
        GameObject node = Field(c, "AnimatorNode", typeof(UIWidget));
        UIButton collect = SceneBuilder.Button(node, "CollectButton", new Vector3(0, -400, 0));
        Set(c, "CollectButton", collect);
        Set(c, "CollectButtonLabels", new[] { Go("CollectButtonLabel", collect.gameObject, typeof(UILabel)).GetComponent<UILabel>() });
        GameObject double2x = Go("Multiplier2x", node, typeof(UISprite));
        GameObject pack = Go("CoinPackage", node, typeof(UISprite));
        Set(c, "CoinPackageAmountLabels", new[] { Go("CoinPackageAmountLabel", pack, typeof(UILabel)).GetComponent<UILabel>() });
        foreach (GameObject go in new[] { double2x, pack }) { Set(c, go.name, go); go.SetActive(false); }
    }

    static void Tutorial(Component tutorial)
    {
        Set(tutorial, "FixedBoardTiles", (int[])TutorialBoard.Clone());
        foreach (string f in new[] { "Arrow", "ArrowSwipe" }) Field(tutorial, f, typeof(UISprite)).SetActive(false);
        GameObject click = Field(tutorial, "ClickCollider", typeof(BoxCollider), typeof(TutorialButton));
        click.SetActive(false);
        GameObject bubble = Field(tutorial, "SpeechBubble", typeof(UIWidget));
        Set(tutorial, "SpeechBubbleBG", Go("SpeechBubbleBG", bubble, typeof(UISprite)).GetComponent<UISprite>());
        Set(tutorial, "TutorialLabel", Go("TutorialLabel", bubble, typeof(UILabel)).GetComponent<UILabel>());
        Field(tutorial, "Highlighter", typeof(UISprite)).GetComponent<UISprite>().alpha = 0f;
    }
}
