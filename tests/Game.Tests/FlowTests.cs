using System.Linq;
using System.Reflection;
using Services;
using UnityEngine;
using Xunit;

/// <summary>Level end, game over, slots, results and the saved game, and the rules under them.</summary>
public class FlowTests : GameTest
{
    static ScoreBoard Board => ScoreBoard.Instance;

    void StartGame(int seed = 0)
    {
        LaunchPlayed(seed);
        Tap("PlayButton", 8);
    }

    /// <summary>Taps a tile whose flip makes a line of three alike, as a player would, and lets the board settle.</summary>
    void Move(float after = 4)
    {
        var tiles = GameManager.Instance.allTiles.ToDictionary(t => (t.Row, t.Column));
        int V(int r, int c, Tile flipped) => !tiles.TryGetValue((r, c), out Tile t) ? -1 : t == flipped ? t.Card.Value ^ 1 : t.Card.Value;
        Tile pick = tiles.Values.OrderBy(t => t.PositionInGrid).First(t => new[] { (0, 1), (1, 0) }.Any(d =>
            Enumerable.Range(-2, 3).Any(s => Enumerable.Range(0, 3).All(k =>
                V(t.Row + d.Item1 * (s + k), t.Column + d.Item2 * (s + k), t) == (t.Card.Value ^ 1)))));
        Vector3 p = GameObject.Find("Camera").GetComponent<Camera>().WorldToScreenPoint(pick.transform.position);
        Run($"tapat {(int)p.x} {(int)p.y}");
        Wait(after);
    }

    /// <summary>A game whose state is set as the game would have it, then its last move short of the target and the runners' end.</summary>
    void GameOver(System.Action state)
    {
        StartGame();
        state();
        Board.SetMoves(1);
        Move(20);
    }

    void WaitFor(System.Func<bool> done, float max = 15)
    {
        for (float t = 0; t < max && !done(); t += 0.5f) Wait(0.5f);
        Assert.True(done());
    }

    static T Field<T>(object o, string name) =>
        (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    static string Text(Component popup, string label) => Field<UILabel>(popup, label).text;

    [Fact]
    public void LevelCompleteTurnsHeartsIntoScoreAndCoinsAndStartsTheNextLevel()
    {
        StartGame();
        TargetPanel.TargetCount = 1;
        int score = Board.ScoreCount;
        Move(5);
        Assert.Contains("LevelCompletedLabel=LEVEL I COMPLETED", Screen());
        Wait(12);
        Assert.Equal(1, LevelManager.Instance.CurrentLevel);
        Assert.Equal(15, Board.MovesLeft);
        Assert.Equal(70, TargetPanel.TargetCount);
        Assert.Equal(1 * 5 * 12, Board.RewardCount);
        Assert.True(Board.ScoreCount > (score + 10) * 3);
        Assert.Equal(1, Profile.HighestLevel);
        Assert.True(GameHub.Instance.UnlocksManager.IsUnlocked("motherInLaw") && GameHub.Instance.UnlocksManager.IsUnlocked("exBoyfriend"));
        Assert.NotNull(GameObject.Find("CAC_014_ExBoyfriend(Clone)"));
        Assert.Equal("Background_01", Field<UITexture>(CharactersManager.Instance, "BG").mainTexture.name);
        Assert.Contains("MovesLabel=15", Screen());
        Assert.DoesNotContain("NextLevelLabel", Screen());
        Assert.False(SelectionManager.Instance.SelectionIsBlocked);
    }

    [Fact]
    public void ALevelWithoutItsOwnEnemyBringsThePartnerAndGoesOn()
    {
        StartGame();
        LevelManager.Instance.LevelsArray[1].NPCprefab = null;
        TargetPanel.TargetCount = 1;
        Move(17);
        Assert.Equal(1, LevelManager.Instance.CurrentLevel);
        Assert.NotNull(GameObject.Find("CAC_002_BrideLady(Clone)"));
        Assert.False(SelectionManager.Instance.SelectionIsBlocked);
    }

    [Fact]
    public void GameOverClearsTheSavedGameAndShowsTheResults()
    {
        StartGame();
        Move();
        Assert.True(GameHub.Instance.GameSaver.IsGameProgressSaved());
        Board.SetMoves(1);
        Move(1);
        WaitFor(() => Screen().Contains("OUT OF MOVES"));
        Assert.False(GameHub.Instance.GameSaver.IsGameProgressSaved());
        Assert.Equal(0, Board.MovesLeft);
        Wait(14);
        Assert.True(CharactersManager.Instance.FinishedGameIsOver);
        Assert.Null(Find<SlotsPopup>("SlotsPopup"));
        Assert.NotNull(Find<ResultsPopup>("ResultsPopup"));
        Assert.Contains("<DivorceButton>", Screen());
        Assert.DoesNotContain("EarnButton", Screen());
        Assert.Equal(ScreenState.CurrentScreen.Results, ScreenState.Instance.Current);
    }

    [Fact]
    public void SlotsSpendATokenPayThreeAlikeAndQuitTurnsTokensIntoCoins()
    {
        GameOver(() => { Profile.TimesPlayed = 3; Board.SlotsTokens = 3; });
        SlotsPopup slots = Find<SlotsPopup>("SlotsPopup");
        Assert.Equal(ScreenState.CurrentScreen.Slots, ScreenState.Instance.Current);
        Tap("SpinButton", 0);
        Tap("SpinButton", 8);
        Assert.Equal(2, Board.SlotsTokens);
        Assert.Contains("TokensCountLabel=2", Screen());
        Assert.Equal("YOU WON: NEW CHARACTER!", Text(slots, "SubtitleLabel"));
        Assert.DoesNotContain("[Rewarder]", Screen());
        Assert.All(Field<SlotsItem[]>(slots, "SlotsItems").Skip(3).Take(3), i => Assert.Equal(SlotsItem.SlotTypes.Gift, i.current));
        Assert.Equal(1, Profile.Gifts);
        int coins = Board.RewardCount;
        Tap("QuitButton", 4);
        Assert.Equal(coins + 20, Board.RewardCount);
        Assert.NotNull(Find<ResultsPopup>("ResultsPopup"));
    }

    static void Call(object o, string method, params object[] args) =>
        o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);

    /// <summary>A spin as OnSpinClick makes it, with the gamble's pick given: the reels stop on that middle row.</summary>
    void SpinTo(SlotsPopup slots, SlotsItem.SlotTypes type)
    {
        if (Field<bool>(slots, "firsttime")) slots.GetType().GetField("firsttime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(slots, false);
        else Call(slots, "StartIdleSpining");
        Call(slots, "Spin", type);
        Wait(8);
        Assert.All(Field<SlotsItem[]>(slots, "SlotsItems").Skip(3).Take(3), i => Assert.Equal(type, i.current));
    }

    [Fact]
    public void SlotsPayEachWinAndAMoveWinGoesOnWithTheGame()
    {
        GameOver(() => Board.SlotsTokens = 5);
        SlotsPopup slots = Find<SlotsPopup>("SlotsPopup");
        int coins = Board.RewardCount;
        SpinTo(slots, SlotsItem.SlotTypes.Tokens);
        Assert.Equal(8, Board.SlotsTokens);
        Assert.Equal("YOU WON: MORE TOKENS!", Text(slots, "SubtitleLabel"));
        SpinTo(slots, SlotsItem.SlotTypes.Coins2);
        Assert.Equal(coins + 250, Board.RewardCount);
        SpinTo(slots, SlotsItem.SlotTypes.Double);
        Assert.Equal(2, Board.GoldMultiplierBonus);
        SpinTo(slots, SlotsItem.SlotTypes.Gift);
        Assert.Equal(1, Profile.Gifts);
        Assert.Equal(ScreenState.CurrentScreen.Slots, ScreenState.Instance.Current);
        SpinTo(slots, SlotsItem.SlotTypes.Heart2);
        Assert.Equal(2, Board.MovesLeft);
        Wait(6);
        Assert.Null(Find<SlotsPopup>("SlotsPopup"));
        Assert.Null(Find<ResultsPopup>("ResultsPopup"));
        Assert.Contains("MovesLabel=2", Screen());
        Move();
        Assert.Equal(1, Board.MovesLeft);
    }

    [Fact]
    public void SlotsWithoutAWinSayGameOverThenOfferAnExtraSpinAfterAnAd()
    {
        GameOver(() => { Profile.TimesPlayed = 20; Board.SlotsTokens = 1; });
        SlotsPopup slots = Find<SlotsPopup>("SlotsPopup");
        Assert.DoesNotContain("ExtraSpinButton", Screen());
        UnityEngine.Random.InitState(1);
        Tap("SpinButton", 6);
        Assert.Equal("GAME OVER!", Text(slots, "SubtitleLabel"));
        Assert.Equal(0, Board.SlotsTokens);
        Wait(1);
        Assert.Null(Find<UIButton>("SpinButton"));
        Tap("ExtraSpinButton", 0.5f);
        Assert.Equal(ScreenState.CurrentScreen.Ads, ScreenState.Instance.Current);
        Wait(8);
        Assert.True(Board.ExtraSpinUsed);
        Assert.True(Field<bool>(slots, "jackpot"));
    }

    [Fact]
    public void ResultsShowScoreNewBestAndRewardDoubledAfterAnAdThenPlayAgain()
    {
        GameOver(() => { Board.ScoreCount = 900; Board.RewardCount = 40; });
        ResultsPopup results = Find<ResultsPopup>("ResultsPopup");
        int score = Board.ScoreCount;
        Assert.Equal(score.ToString("#,##0"), Text(results, "ScoreLabel"));
        Assert.Equal("0", Text(results, "BestScoreLabel"));
        Assert.Equal(score, Profile.HighScore);
        Assert.Equal(score, GameCenterService.Scores.Last());
        Assert.True(Field<UISprite>(results, "NewBestStamp").alpha > 0.9f);
        Assert.Contains("NewBestStamp:new_best", Screen());
        Assert.Equal("40", Text(results, "RewardLabel"));
        Assert.Equal(120, Profile.Gold);
        Tap("LeaderboardsButton", 0);
        Tap("DivorceButton", 0);
        Assert.NotNull(Find<ResultsPopup>("ResultsPopup"));
        Tap("EarnButton", 4);
        Assert.Contains("EarnedCoinsAmount=40", Screen());
        Wait(5);
        Assert.DoesNotContain("EarnedCoinsAmount", Screen());
        Assert.DoesNotContain("EarnButton", Screen());
        Assert.Contains("RewardStampRight:2x", Screen());
        Assert.Equal("80", Text(results, "RewardLabel"));
        Assert.Equal(160, Profile.Gold);
        Tap("DivorceButton", 3);
        Assert.Null(Find<ResultsPopup>("ResultsPopup"));
        Assert.Contains("PlayButtonLabel=PLAY", Screen());
        Assert.Equal(ScreenState.CurrentScreen.Main, ScreenState.Instance.Current);
    }

    [Fact]
    public void ResultsUnlockScoreLockedCharactersOnlyForANewBest()
    {
        GameOver(() => Board.ScoreCount = 3000);
        Assert.True(GameHub.Instance.UnlocksManager.IsUnlocked("astronaut"));
        Assert.False(GameHub.Instance.UnlocksManager.IsUnlocked("alienQueen"));
        int best = Profile.HighScore;
        Tap("DivorceButton", 3);
        Tap("PlayButton", 8);
        Board.SetMoves(1);
        Move(20);
        ResultsPopup results = Find<ResultsPopup>("ResultsPopup");
        Assert.Equal(best, Profile.HighScore);
        Assert.Equal(best.ToString("#,##0"), Text(results, "BestScoreLabel"));
        Assert.Equal(0f, Field<UISprite>(results, "NewBestStamp").alpha);
        Assert.False(GameHub.Instance.UnlocksManager.IsUnlocked("alienQueen"));
    }

    [Fact]
    public void ResultsMultiplyTheRewardAndPlayAgainOpensAGiftWhenOwned()
    {
        GameOver(() => { Profile.GoldMultiplier = 2; Profile.Gifts = 1; Board.GoldMultiplierBonus = 2; Board.RewardCount = 50; });
        ResultsPopup results = Find<ResultsPopup>("ResultsPopup");
        Assert.Equal("200", Text(results, "RewardLabel"));
        Assert.Equal(280, Profile.Gold);
        Assert.Equal("4x", Field<UISprite>(results, "RewardStampRight").spriteName);
        Assert.Equal(-650f, Field<GameObject>(results, "AdsButtons").transform.localPosition.y);
        Tap("DivorceButton", 2);
        Assert.NotNull(Find<CollectionPopup>("CollectionPopup"));
    }

    [Fact]
    public void ContinueRestoresTheSavedGame()
    {
        StartGame();
        Move();
        Move();
        string Snapshot() => string.Join(",", LevelManager.Instance.CurrentLevel, Board.ScoreCount, Board.MovesLeft, TargetPanel.TargetCount,
            string.Join("", GameManager.Instance.allTiles.OrderBy(t => t.PositionInGrid).Select(t => $"{t.Card.Value}{t.Card.SuperPower}{t.Card.Multiplier}")),
            string.Join("", Board.BoostsCurrentCount), string.Join("", Board.BoostsPrices));
        string saved = Snapshot();
        Reload();
        Tap("PlayButton", 4);
        Assert.Contains("levelLabel=MOTHER-IN-LAW", Screen());
        Tap("ContinueButton", 0);
        Tap("NewGameButton", 6);
        Assert.Equal(saved, Snapshot());
        Assert.Contains($"MovesLabel={Board.MovesLeft}", Screen());
    }

    [Fact]
    public void NewGameClearsTheSaveAndASaveOfALaterLevelComesBackThere()
    {
        StartGame();
        TargetPanel.TargetCount = 1;
        Move(20);
        Reload();
        Tap("PlayButton", 4);
        Assert.Contains("levelLabel=EX-BOYFRIEND", Screen());
        Tap("ContinueButton", 6);
        Assert.Equal(1, LevelManager.Instance.CurrentLevel);
        Assert.Equal(70, TargetPanel.TargetCount);
        Assert.NotNull(GameObject.Find("CAC_014_ExBoyfriend(Clone)"));
        Reload();
        Tap("PlayButton", 4);
        Tap("NewGameButton", 6);
        Assert.False(GameHub.Instance.GameSaver.IsGameProgressSaved());
        Assert.Equal(0, LevelManager.Instance.CurrentLevel);
        Assert.Equal(40, TargetPanel.TargetCount);
        Assert.Equal(15, Board.MovesLeft);
    }

    [Fact]
    public void ASaveWithoutMovesIsDroppedAtStart()
    {
        StartGame();
        Move();
        PlayerPrefs.SetString("progress", PlayerPrefs.GetString("progress").Replace("\"mov\":\"14\"", "\"mov\":\"0\""));
        Reload();
        Assert.False(GameHub.Instance.GameSaver.IsGameProgressSaved());
        Tap("PlayButton", 4);
        Assert.Null(Find<RestoreProgressPopup>("RestoreProgressPopup"));
    }

    [Fact]
    public void EnemiesUnlockByLevelAndSecretCharactersByScoreAndStayUnlocked()
    {
        LaunchPlayed();
        UnlocksManager unlocks = GameHub.Instance.UnlocksManager;
        unlocks.UnlockAnyEnemyCharacters(2);
        unlocks.UnlockAnySecretCharacter(9999);
        Reload();
        unlocks = GameHub.Instance.UnlocksManager;
        Assert.True(new[] { "motherInLaw", "exBoyfriend", "exGirlfriend", "astronaut" }.All(unlocks.IsUnlocked));
        Assert.False(new[] { "fatherInLaw", "weddingPlanner", "alienQueen" }.Any(unlocks.IsUnlocked));
        unlocks.UnlockAnySecretCharacter(10000);
        Assert.True(unlocks.IsUnlocked("alienQueen"));
    }
}
