using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fires the boost in use (UpgradeButton labels: 0 BOMB, 1 MINE, 2 MAGNET, 3 FLIP ALL) from the special tile the player picked.
/// </summary>
public class SuperPowers : MonoBehaviour
{
    public static SuperPowers Instance { get; private set; }

    public bool UsingSuperPower { get; private set; }

    void Awake()
    {
        Instance = this;
        UsingSuperPower = false;
    }

    public void UseSuperPower(int boost, Tile tile)
    {
        GameManager game = GameManager.Instance;
        UsingSuperPower = true;
        game.WaitingForSuperPower = false;
        game.HighlightSuperPowerTiles(false, true);
        ScoreBoard.Instance.BoostsArray[boost].ResetButton();

        ScoreBoard.Instance.UpdateMoves(-1, true);
        ScoreBoard.Instance.SaveProgress();
        game.ComboCounter = 0;

        // the picked special tile goes off as a matched special tile does
        tile.Card.PlayPreExplosionAnimation();
        game.ExplosionList.Add(tile);

        switch (boost)
        {
            case 0:
                StartCoroutine(CollectTiles(game.FindNeighborTiles(tile)));
                break;
            case 1:
                StartCoroutine(CollectTiles(game.FindCrossSection(tile)));
                break;
            case 2:
                StartCoroutine(CollectTiles(game.FindValueCousins(tile)));
                break;
            case 3:
                StartCoroutine(FlipAllTiles());
                break;
        }
        StartCoroutine(WaitForBoardToSettle());
    }

    // BOMB, MINE, MAGNET: the tiles are collected (target, score, boosts), other special tiles among them go off too
    IEnumerator CollectTiles(List<Tile> tiles)
    {
        GameManager game = GameManager.Instance;
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Explosion);

        List<Tile> specialTiles = tiles.FindAll(t => t.Card.SuperPower > 0);
        tiles = game.SubtractList(tiles, specialTiles);
        foreach (Tile special in specialTiles)
        {
            if (!game.ExplosionList.Contains(special))
            {
                special.Card.PlayPreExplosionAnimation();
                game.ExplosionList.Add(special);
            }
        }

        int[] collected = new int[4];
        float particlesDelay = 0f;
        foreach (Tile t in tiles)
        {
            for (int m = 0; m < t.Card.Multiplier; m++)
            {
                game.AnimatingTargetCounter++;
                StartCoroutine(CollectionFX.Instance.AnimateCollectionTile(t.CardValue, t.transform.position, particlesDelay));
                particlesDelay += 0.05f;
                collected[t.CardValue]++;
            }
            t.Activated = false;
            game.RearrangingBoardCounter++;
            StartCoroutine(t.Card.AnimateDisappearingTile(0.3f));
        }

        for (int x = 0; x < collected.Length; x++)
        {
            if (collected[x] > 0)
            {
                ScoreBoard.Instance.UpdateScoreAndBoosts(x, collected[x]);
            }
        }

        yield return null;
        while (game.RearrangingBoardCounter != 0)
        {
            yield return null;
        }
        // refills the board, then resolves through CheckforMatches
        StartCoroutine(game.RearrangeBoard());
    }

    // FLIP ALL: every tile flips (gold/silver, blue/purple) and the board resolves as after a move
    IEnumerator FlipAllTiles()
    {
        GameManager game = GameManager.Instance;
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Flip);
        foreach (Tile t in game.allTiles)
        {
            game.FlippingCardCounter++;
            StartCoroutine(t.Card.SwitchCardAnimating());
        }
        yield return null;
        while (game.FlippingCardCounter != 0)
        {
            yield return null;
        }
        game.CheckforMatches();
    }

    // the board has settled when selection is unblocked again, or the level is being finished
    IEnumerator WaitForBoardToSettle()
    {
        yield return null;
        while (SelectionManager.Instance.SelectionIsBlocked && !LevelManager.Instance.waitforlevelanimations)
        {
            yield return null;
        }
        UsingSuperPower = false;
    }
}
