using UnityEngine;

public class ScoreBoard : MonoBehaviour
{
    public static ScoreBoard Instance { get; private set; }

    // the four boost buttons, BoostsArray[i] has Value i (0 BOMB, 1 MINE, 2 MAGNET, 3 FLIP ALL)
    public UpgradeButton[] BoostsArray;
    // tiles of a boost's value needed to make it available (grows with use, see UpgradeButton.ResetButton)
    public int[] BoostsPrices;
    public float InflationAmount;
    public UILabel RewardCountLabel;

    [SerializeField]
    private UILabel MovesLabel;
    [SerializeField]
    private UILabel ScoreLabel;
    [SerializeField]
    private float EnemyMoveSeconds = 1f;

    public int[] BoostsCurrentCount { get; private set; }
    public int[] BoostsTimesUsed { get; private set; }
    public int BoostInUseIs { get; set; }

    public int MovesLeft { get; set; }
    public int ScoreCount { get; set; }
    public int RewardCount { get; set; }
    public int SlotsTokens { get; set; }
    public int ShufflesCount { get; set; }
    public int GoldMultiplierBonus { get; set; }
    public bool ExtraSpinUsed { get; set; }

    int[] StartingPrices;

    void Awake()
    {
        Instance = this;
        BoostsCurrentCount = new int[BoostsArray.Length];
        BoostsTimesUsed = new int[BoostsArray.Length];
        StartingPrices = (int[])BoostsPrices.Clone();
        GoldMultiplierBonus = 1;
    }

    public int SlotsHeartUpgradeLevel
    {
        get { return GameHub.Instance.UserProfile.UpgradeStatus(UpgradesManager.UpgradeTypes.SlotHearts); }
    }

    public int SlotsCoinUpgradeLevel
    {
        get { return GameHub.Instance.UserProfile.UpgradeStatus(UpgradesManager.UpgradeTypes.SlotCoins); }
    }

    #region MOVES
    public void SetMoves(int moves)
    {
        MovesLeft = moves;
        MovesLabel.text = MovesLeft.ToString();
    }

    public void UpdateMoves(int amount, bool animate)
    {
        SetMoves(MovesLeft + amount);
        if (animate)
        {
            StartCoroutine(CharactersManager.Instance.UpdateEnemyPos(EnemyMoveSeconds));
        }
    }
    #endregion

    #region SCORE AND REWARDS
    public void RefreshScoreCount()
    {
        ScoreLabel.text = ScoreCount.ToString("#,##0");
    }

    // the "+N" that MsgBox shows for the completed level (CurrentLevel there is already the next one)
    public void GiveLevelBonus()
    {
        ScoreCount += (LevelManager.Instance.CurrentLevel + 1) * 10;
        RefreshScoreCount();
    }

    public void UpdateRewards()
    {
        RewardCountLabel.text = RewardCount.ToString();
    }

    public void SaveProgress()
    {
        GameHub.Instance.GameSaver.SaveGame();
    }
    #endregion

    #region BOOSTS
    public void UpdateScoreAndBoosts(int cardValue, int amount)
    {
        ScoreCount += amount;
        RefreshScoreCount();
        UpdateBoostScore(cardValue, amount);
    }

    public void UpdateBoostScore(int boost, int amount)
    {
        BoostsCurrentCount[boost] += amount;
        float progress = Mathf.Min(1f, (float)BoostsCurrentCount[boost] / BoostsPrices[boost]);
        StartCoroutine(BoostsArray[boost].FillProgress(progress));
        UpdateBoostsAvaiability();
    }

    public void UpdateBoostsAvaiability()
    {
        bool superTileOnBoard = GameManager.Instance.IsThereAnySuperPowerTile();
        for (int i = 0; i < BoostsArray.Length; i++)
        {
            UpgradeButton button = BoostsArray[i];
            if (button.PowerUpState == UpgradeButton.PowerUpStages.InUse || BoostsCurrentCount[i] < BoostsPrices[i])
            {
                continue;
            }
            UpgradeButton.PowerUpStages stage = superTileOnBoard ? UpgradeButton.PowerUpStages.Available : UpgradeButton.PowerUpStages.AvailableWithoutSP;
            if (button.PowerUpState != stage)
            {
                button.ToggleBoost(stage);
            }
        }
    }

    public void IntroduceGameBoosts()
    {
        for (int i = 0; i < BoostsArray.Length; i++)
        {
            BoostsArray[i].UpdateTag(BoostsPrices[i]);
            StartCoroutine(BoostsArray[i].AnimateIn(true));
        }
    }

    public void ResetBoosts()
    {
        for (int i = 0; i < BoostsArray.Length; i++)
        {
            BoostsTimesUsed[i] = 0;
            BoostsPrices[i] = StartingPrices[i];
            BoostsArray[i].UpdateTag(BoostsPrices[i]);
            BoostsArray[i].ToggleBoost(UpgradeButton.PowerUpStages.Idle);
            BoostsArray[i].ProgressFill.fillAmount = 0;
            BoostsArray[i].firstTimeAvailable = true;
        }
    }
    #endregion
}
