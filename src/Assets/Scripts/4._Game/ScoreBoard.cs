// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScoreBoard
{
    public static ScoreBoard Instance { get; }
    public int BoostInUseIs { get; set; }
    public UpgradeButton[] BoostsArray { get; }
    public int[] BoostsCurrentCount { get; }
    public int[] BoostsTimesUsed { get; }
    public int[] BoostsPrices { get; }
    public float InflationAmount { get; }
    public bool ExtraSpinUsed { get; set; }
    public int GoldMultiplierBonus { get; set; }
    public int MovesLeft { get; set; }
    public int RewardCount { get; set; }
    public UILabel RewardCountLabel { get; }
    public int ScoreCount { get; set; }
    public int ShufflesCount { get; set; }
    public int SlotsTokens { get; set; }
    public int SlotsHeartUpgradeLevel { get; }
    public int SlotsCoinUpgradeLevel { get; }
    public void GiveLevelBonus() => throw null;
    public void IntroduceGameBoosts() => throw null;
    public void RefreshScoreCount() => throw null;
    public void ResetBoosts() => throw null;
    public void SaveProgress() => throw null;
    public void SetMoves(int moves) => throw null;
    public void UpdateBoostScore(int boost, int amount) => throw null;
    public void UpdateBoostsAvaiability() => throw null;
    public void UpdateMoves(int amount, bool flag) => throw null;
    public void UpdateRewards() => throw null;
    public void UpdateScoreAndBoosts(int cardValue, int amount) => throw null;
}
