using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Play, tutorial, moves, special tiles, boosts and shuffle, and the board's rules.</summary>
public class BoardTests : GameTest
{
    static GameManager Game => GameManager.Instance;
    static ScoreBoard Board => ScoreBoard.Instance;
    static Tile T(int i) => Game.allTiles.First(t => t.PositionInGrid == i);
    static int[] Values() => Enumerable.Range(0, 36).Select(i => T(i).CardValue).ToArray();
    static int[] Sorted(int[] v) => v.OrderBy(x => x).ToArray();

    /// <summary>A board with no line and no hint: rows alternate coin/diamond, columns run G S B P.</summary>
    static int Calm(int i) => (i / 6 + 2 * (i % 6)) % 4;

    /// <summary>Tile 22 gold: a hint in column 4 that outlives moves elsewhere (no reshuffle).</summary>
    static readonly (int, int) Keep = (22, 0);
    static int Kept(int i) => i == 22 ? 0 : Calm(i);

    static void SetBoard(params (int tile, int value)[] changes)
    {
        for (int i = 0; i < 36; i++) T(i).Card.SwitchCard(Calm(i));
        foreach (var c in changes) T(c.tile).Card.SwitchCard(c.value);
        Assert.Null(Game.RowCheck());
        Assert.Null(Game.ColCheck());
    }

    /// <summary>A played device taps Play; the level's board is in and takes moves.</summary>
    void Play(int seed = 0)
    {
        LaunchPlayed(seed);
        Tap("PlayButton", 9);
        Assert.True(Game.GameHasStarted && !SelectionManager.Instance.SelectionIsBlocked);
    }

    static string At(int i)
    {
        Vector3 p = GameObject.Find("Camera").GetComponent<Camera>().WorldToScreenPoint(T(i).transform.position);
        return Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y);
    }

    void TapTile(int i, float after = 0f) { Run("tapat " + At(i)); if (after > 0) Wait(after); }
    void Drag(float after, params int[] tiles) { Run("drag " + string.Join(" ", tiles.Select(At))); Wait(after); }

    static string Label(string parent, string name) =>
        Find<Transform>(parent).GetComponentsInChildren<UILabel>().First(l => l.name == name).text;

    [Fact]
    public void PlayBringsTheRunnersTheLevelAndTheBoard()
    {
        LaunchPlayed();
        Assert.Contains("PlayButtonLabel=PLAY", Screen());
        Tap("PlayButton", 9);
        string screen = Screen();
        Assert.DoesNotContain("PlayButtonLabel", screen);
        Assert.Contains("TargetLabel=40", screen);
        Assert.Contains("MovesLabel=15", screen);
        Assert.Contains("ScoreLabel=0", screen);
        Assert.Equal(6, Regex.Matches(screen, @"^ r\d:( \d+:[GSBP][^ ]*){6}$", RegexOptions.Multiline).Count);
        Assert.NotNull(Find<Transform>("HeroHorizontalAnimator").GetComponentInChildren<Character>());
        Assert.Equal(2, Profile.TimesPlayed);
    }

    [Fact]
    public void TutorialWalksThroughItsFixedBoardToTheEndOfTheLevel()
    {
        Launch();
        Tap("SelectButton", 5);
        Tap("PlayButton", 8);
        Assert.Contains("please help me", Screen().ToLower());
        for (int i = 0; i < 4; i++) { Run("tapat 320 900"); Wait(2); }
        TapTile(33, 1);
        Assert.Equal(40, TargetPanel.TargetCount);
        TapTile(34, 3);
        Assert.Equal(37, TargetPanel.TargetCount);
        Run("tapat 320 900"); Wait(3);
        TapTile(31, 3);
        Assert.Equal(34, TargetPanel.TargetCount);
        for (int i = 0; i < 4; i++) { Run("tapat 320 900"); Wait(2); }
        Drag(4, 26, 25);
        Assert.Contains("SPECIAL TILE", Screen());
        Tile special = Game.allTiles.Single(t => t.Card.SuperPower > 0);
        Run("tapat 320 900"); Wait(2);
        Tap("ClickCollider", 2);
        Assert.Equal(UpgradeButton.PowerUpStages.InUse, Board.BoostsArray[1].PowerUpState);
        Run("tapat 320 900"); Wait(2);
        int moves = Board.MovesLeft;
        TapTile(special.PositionInGrid, 6);
        Assert.Equal(moves - 1, Board.MovesLeft);
        Assert.Contains("count as a move", Screen());
        Run("tapat 320 900"); Wait(2);
        Run("tapat 320 900"); Wait(6);
        Assert.True(TutorialScreen.Instance == null);
        Assert.Equal(1, Profile.TimesPlayed);
        Assert.Equal(15, Board.MovesLeft);
    }

    [Fact]
    public void MoveFlipsAndCollectsALineElseFlipsBack()
    {
        Play();
        SetBoard((1, 1), Keep);
        Drag(2, 0, 7);
        Assert.Equal(Enumerable.Range(0, 36).Select(i => i == 1 ? 1 : Kept(i)), Values());
        Assert.Equal(15, Board.MovesLeft);
        TapTile(1, 5);
        Assert.Equal(14, Board.MovesLeft);
        Assert.Equal(37, TargetPanel.TargetCount);
        Assert.Equal(3, Board.ScoreCount);
        Assert.Equal(3, Board.BoostsCurrentCount[0]);
        Assert.Equal(new[] { 1, 3, 1 }, new[] { T(0).CardValue, T(1).CardValue, T(2).CardValue });
        Assert.True(Game.allTiles.All(t => t.Activated && t.Card.TileAlpha.alpha == 1f));
    }

    [Fact]
    public void FourAlikeMakeASpecialTileThatExplodesWhenMatched()
    {
        Play();
        SetBoard((1, 1), (3, 0), (4, 2), Keep);
        TapTile(1, 6);
        Tile special = Game.allTiles.Single(t => t.Card.SuperPower > 0);
        Assert.True(special.PositionInGrid < 4 && special.Card.Multiplier == 2);
        Assert.Contains(":G*+1(", Screen());
        Assert.Equal(4, Board.ScoreCount);

        int s = special.PositionInGrid, v = Calm(s);
        SetBoard((s + 1, v + 1), (s + 2, v), Keep);
        TapTile(s + 1, 6);
        Assert.DoesNotContain(Game.allTiles, t => t.Card.SuperPower > 0);
        Assert.Equal(4 + 3 + 1, Board.ScoreCount);
        Assert.Single(Game.allTiles, t => t.Card.Multiplier == 2);
    }

    [Fact]
    public void BombBoostIsPickedCancelledAndFiredOnASpecialTile()
    {
        Play();
        SetBoard(Keep);
        T(14).Card.SetSuperPower(1);
        Board.UpdateBoostScore(0, 15);
        UpgradeButton bomb = Board.BoostsArray[0];
        Assert.Equal("READY!", Label("BombBoost", "ReadyLabel"));

        Tap("BombBoost");
        Assert.Equal("PICK A TILE", Label("BombBoost", "ReadyLabel"));
        Tap("BombBoost");
        Assert.Equal(UpgradeButton.PowerUpStages.Available, bomb.PowerUpState);
        Assert.Equal("READY!", Label("BombBoost", "ReadyLabel"));

        Tap("BombBoost");
        TapTile(0, 1);
        Assert.Equal(UpgradeButton.PowerUpStages.InUse, bomb.PowerUpState);
        Assert.Equal(15, Board.MovesLeft);
        TapTile(14);
        Assert.Equal(14, Board.MovesLeft);
        Assert.Equal(8, Board.ScoreCount);
        Wait(5);
        Assert.Equal(UpgradeButton.PowerUpStages.Idle, bomb.PowerUpState);
        Assert.Equal(20, Board.BoostsPrices[0]);
        Assert.Equal("20", Label("BombBoost", "PriceTagLabel"));
        Assert.False(SelectionManager.Instance.SelectionIsBlocked);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void EachBoostFiresItsEffectFromTheSpecialTile(int boost)
    {
        Play();
        SetBoard(Keep);
        T(0).Card.SetSuperPower(1);
        Board.UpdateBoostScore(boost, Board.BoostsPrices[boost]);
        Tap(new[] { "BombBoost", "MineBoost", "MagnetBoost", "FlipAllBoost" }[boost]);
        TapTile(0);
        int[] gone = Game.allTiles.Where(t => !t.Activated).Select(t => t.PositionInGrid).OrderBy(i => i).ToArray();
        int[] expected = Enumerable.Range(1, 35).Where(i => boost == 0 ? i == 1 || i == 6 || i == 7
            : boost == 1 ? i < 6 || i % 6 == 0 : boost == 2 && Kept(i) == 0).ToArray();
        Assert.Equal(expected, gone);
        if (boost == 3)
        {
            Wait(1);
            Assert.Equal(Enumerable.Range(0, 36).Select(i => Kept(i) ^ 1), Values());
        }
    }

    [Fact]
    public void ShuffleButtonReshufflesTheBoardAndCountsDown()
    {
        LaunchPlayed();
        Profile.UpgradeUpgrade(UpgradesManager.UpgradeTypes.FailCounter);
        Tap("PlayButton", 9);
        Assert.Equal("1", Label("ShuffleButton", "ShuffleCountLabel"));
        int[] before = Values();
        Run("tap ShuffleButton");
        for (int f = 0; f < 200; f++)
        {
            Run("wait 0.0333");
            Assert.False(Game.RearrangingBoardCounter != 0 && !SelectionManager.Instance.SelectionIsBlocked, "input taken while the tiles shuffle");
        }
        Assert.Equal("0", Label("ShuffleButton", "ShuffleCountLabel"));
        int[] after = Values();
        Assert.NotEqual(before, after);
        Assert.Equal(Sorted(before), Sorted(after));
        Assert.Null(Game.RowCheck());
        Assert.Null(Game.ColCheck());
        Assert.NotNull(Game.CheckForSuggestions());
        Tap("ShuffleButton", 5);
        Assert.Equal(after, Values());
        Assert.Equal(15, Board.MovesLeft);
    }

    [Fact]
    public void LinesOfThreeOrMoreMatchInRowsAndColumnsButNotOfValueFour()
    {
        Play();
        SetBoard();
        foreach (int i in new[] { 18, 19, 20, 21, 22 }) T(i).Card.SwitchCard(0);
        foreach (int i in new[] { 5, 11, 17 }) T(i).Card.SwitchCard(3);
        foreach (int i in new[] { 30, 31, 32 }) T(i).CardValue = 4;
        Assert.Equal(new[] { 18, 19, 20, 21, 22 }, Game.RowCheck().Select(t => t.PositionInGrid));
        Assert.Equal(new[] { 5, 11, 17 }, Game.ColCheck().Select(t => t.PositionInGrid));
    }

    [Theory]
    [InlineData(1, 1, 1)]
    [InlineData(0, 12, 1)]
    [InlineData(2, 1, 0, 2, 1)]
    public void TheHintNamesTheTileWhoseFlipMakesALine(int hint, params int[] changes)
    {
        Play();
        SetBoard();
        Assert.Null(Game.CheckForSuggestions());
        SetBoard(Enumerable.Range(0, changes.Length / 2).Select(k => (changes[2 * k], changes[2 * k + 1])).ToArray());
        Assert.Equal(hint, Game.CheckForSuggestions().PositionInGrid);
    }

    [Fact]
    public void AfterAWhileTheHintedTileWigglesAndItsFlipMatches()
    {
        Play();
        SetBoard((1, 1), Keep);
        TapTile(1, 4);
        Assert.DoesNotContain("~(", Screen());
        Match hinted = null;
        for (int i = 0; i < 40 && hinted == null; i++)
        {
            Wait(0.3f);
            Match m = Regex.Match(Screen(), @" (\d+):[GSBP]\*?~\(");
            if (m.Success) hinted = m;
        }
        Assert.NotNull(hinted);
        TapTile(int.Parse(hinted.Groups[1].Value), 1);
        Assert.Equal(13, Board.MovesLeft);
    }

    [Fact]
    public void ConnectedFiveMakeOneSpecialButTwoSeparateLinesNone()
    {
        Play();
        SetBoard((1, 1), (7, 3), (12, 0), (13, 1), (14, 0), (15, 2), Keep);
        Drag(6, 1, 7, 13);
        Assert.Equal(14, Board.MovesLeft);
        Assert.Equal(6, Board.ScoreCount);
        Assert.DoesNotContain(Game.allTiles, t => t.Card.SuperPower > 0);

        SetBoard((0, 1), (1, 0), (6, 0), (12, 0), Keep);
        TapTile(0, 6);
        Assert.Equal(13, Board.MovesLeft);
        Assert.Equal(6 + 5, Board.ScoreCount);
        Tile special = Game.allTiles.Single(t => t.Card.SuperPower > 0);
        Assert.Equal(3, special.Card.Multiplier);
    }

    [Fact]
    public void MatchedTilesAreFilledFromAboveAndFromTheTop()
    {
        Play();
        SetBoard((12, 0), Keep);
        TapTile(6, 6);
        int[] v = Values();
        Assert.Equal(new[] { Calm(18), Calm(24), Calm(30) }, new[] { v[0], v[6], v[12] });
        Assert.True(new[] { 18, 24, 30 }.All(i => v[i] >= 0 && v[i] < 4 && T(i).Activated));
        Assert.True(Enumerable.Range(0, 36).Where(i => i % 6 != 0).All(i => v[i] == Kept(i)));
    }

    [Fact]
    public void DragFlipsUpToTheCapAndFlipsBackWithoutAMoveWhenNoLine()
    {
        Play();
        SetBoard(Keep);
        Drag(0.4f, 6, 7, 8, 9, 10, 11);
        Assert.Equal(new[] { 0, 2, 0, 2, 0, 3 }, Enumerable.Range(6, 6).Select(i => T(i).CardValue));
        Wait(2);
        Assert.Equal(Enumerable.Range(0, 36).Select(Kept), Values());
        Assert.Equal(15, Board.MovesLeft);
        Assert.False(SelectionManager.Instance.SelectionIsBlocked);

        // back onto the first tile of three keeps it selected, and the chain goes on from it
        Drag(0.4f, 6, 7, 13, 6, 12);
        Assert.Equal(new[] { Kept(6) ^ 1, Kept(7), Kept(13), Kept(12) ^ 1 }, new[] { 6, 7, 13, 12 }.Select(i => T(i).CardValue));
    }

    [Fact]
    public void ABoardWithoutAnyMoveReshufflesAlone()
    {
        Play();
        SetBoard();
        TapTile(0, 2);
        Assert.Contains("ShuffleSubtitle=NO MORE MOVES", Screen());
        Wait(6);
        int[] v = Values();
        Assert.Equal(Sorted(Enumerable.Range(0, 36).Select(i => i == 0 ? 1 : Calm(i)).ToArray()), Sorted(v));
        Assert.NotEqual(Enumerable.Range(0, 36).Select(i => i == 0 ? 1 : Calm(i)), v);
        Assert.Null(Game.RowCheck());
        Assert.Null(Game.ColCheck());
        Assert.NotNull(Game.CheckForSuggestions());
        Assert.Equal(15, Board.MovesLeft);
        Assert.False(SelectionManager.Instance.SelectionIsBlocked);
    }
}
