using UnityEngine;

public class UpgradesManager : MonoBehaviour
{
    // the order is saved by UserProfile: keep it
    public enum UpgradeTypes { StartingLevel, StartGoldCount, FailCounter, SlotHearts, SlotCoins, SlotTokens }

    public static UpgradesManager Instance { get; private set; }

    public bool clicked { get; set; }

    [SerializeField]
    private UIButton ShuffleButton;
    [SerializeField]
    private UILabel ShuffleCountLabel;
    // coins a game starts with per StartGoldCount level
    [SerializeField]
    private int GoldPerLevel = 25;

    void Awake()
    {
        Instance = this;
        EventDelegate.Set(ShuffleButton.onClick, OnShuffleClicked);
    }

    void Start()
    {
        ApplyUpgrades();
        LevelManager.Instance.RefreshStartingLevel();
    }

    public void ApplyUpgrades()
    {
        UserProfile profile = GameHub.Instance.UserProfile;
        ScoreBoard board = ScoreBoard.Instance;

        LevelManager.Instance.UpdateCurrentLevel(profile.UpgradeStatus(UpgradeTypes.StartingLevel));

        board.RewardCount = profile.UpgradeStatus(UpgradeTypes.StartGoldCount) * GoldPerLevel;
        board.UpdateRewards();

        board.ShufflesCount = profile.UpgradeStatus(UpgradeTypes.FailCounter);
        UpdateShuffleButton(board.ShufflesCount);

        board.SlotsTokens = profile.UpgradeStatus(UpgradeTypes.SlotTokens);
    }

    public void UpdateShuffleButton(int shuffles)
    {
        ShuffleCountLabel.text = shuffles.ToString();
    }

    void OnShuffleClicked()
    {
        if (clicked || SelectionManager.Instance.SelectionIsBlocked || ScoreBoard.Instance.ShufflesCount <= 0)
        {
            SoundManager.Instance.PlaySfx(SoundManager.Clips.Wrong);
            return;
        }
        clicked = true;
        SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal);
        ScoreBoard.Instance.ShufflesCount--;
        UpdateShuffleButton(ScoreBoard.Instance.ShufflesCount);
        StartCoroutine(GameManager.Instance.DoReshuffleByButton());
    }
}
