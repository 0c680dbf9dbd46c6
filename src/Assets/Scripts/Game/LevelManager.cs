/*
 * Tracks the current index into LevelsArray and drives level start and completion.
 * StartTheGameTarget begins play and keeps the saved moves when a saved game exists. Finishlevel,
 * started through _FinishLevel, grants the bonus, advances and saves the level, and runs the timed
 * celebration. It then waits for waitforlevelanimations to turn false and sets up the next level.
 * Score, skipper highscore and bad-luck values are all derived from CurrentLevel.
 */
using UnityEngine;
using System.Collections;
using Core;

public class LevelManager : MonoBehaviour
{

    #region members
    public Level[] LevelsArray;
    public TargetPanel TargetPanel;

    [HideInInspector]
    public bool LevelCreated = false;
    [HideInInspector]
    public int CurrentLevel = 0;

    [SerializeField]
    private GameObject TargetHighlight;

    private int RequirementsAmount;

    public static LevelManager Instance { get; private set; }

    [HideInInspector]
    public bool waitforlevelanimations = false;
    #endregion

    // Use this for initialization
    void Awake() {
        Instance = this;
    }

    void Start()
    {
        if (GameHub.Instance.UserProfile.Upgrades!=null)
        {
            CharactersManager.Instance.UpdateBackground();
        }
    }

    public void StartTheGameTarget()
    {
        // With a saved game, MovesLeft already holds the saved value, and the target panel is set
        // up without a reset.
        bool hassavedgame = GameHub.Instance.GameSaver.IsGameProgressSaved();
        if (!hassavedgame)
        {
            ScoreBoard.Instance.MovesLeft = LevelsArray[CurrentLevel].Moves;
        }
        SetUpNextLevel(!hassavedgame);
    }

    private void SetUpNextLevel(bool reset = true)
    {
        UpdateBadLuck();
        SelectionManager.Instance.UnblockSelection();
        StartCoroutine(GameManager.Instance.CheckForSuggestions().Card.AnimateSuggestCard(GameManager.Instance.SuggestionDelay));
        ScoreBoard.Instance.SetMoves(ScoreBoard.Instance.MovesLeft);
        ScoreBoard.Instance.UpdateBoostsAvaiability();
        InitPanels(reset);
    }

    private void InitPanels(bool reset = true)
    {
        // The target highlight fades back in to 0.3 alpha 1.5 seconds later, after Finishlevel
        // faded it to 0.
        Invoke("FadeTargetHighlightIn", 1.5f);

        this.TargetPanel.InitTarget(LevelsArray[CurrentLevel].Target, reset);
    }

    private bool IsGameFinished()
    {
        if (CurrentLevel >= LevelsArray.Length)
        {
            return true;
        }
        return false;
    }

    void UpdateMovesAndLevel()
    {
        CheckSkipperHighscore();
        // CurrentLevel never goes past the last index, so after the final level the last one
        // repeats; e.g. with 10 levels, index 9 stays 9.
        if (CurrentLevel < LevelsArray.Length-1)
        {
            CurrentLevel++;
        }
        ScoreBoard.Instance.MovesLeft = LevelsArray[CurrentLevel].Moves;
        TargetPanel.TargetCount = LevelsArray[CurrentLevel].Target;
        GameHub.Instance.GameSaver.SaveGame();
    }

    public IEnumerator Finishlevel()
    {
        ScoreBoard.Instance.GiveLevelBonus();
        // During a tutorial the bonus is still given, but the level does not advance; only
        // selection is unblocked.
        if (TutorialScreen.Instance!=null && TutorialScreen.Instance.TutorialOnProgress)
        {
            SelectionManager.Instance.SelectionIsBlocked = false;
            yield break;
        }

        // Captured before UpdateMovesAndLevel overwrites MovesLeft with the next level's moves;
        // read later, it would give the new level's allowance.
        int movesLeftReward = ScoreBoard.Instance.MovesLeft;
        bool showRewards = movesLeftReward > 0;


        UpdateMovesAndLevel();
        StartCoroutine(SoundManager.Instance.FadeMusic(true));

        SelectionManager.Instance.SelectionIsBlocked = true;

        TweenAlpha.Begin(TargetHighlight, .5f, 0, 0);

        waitforlevelanimations = true;
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Woohoo, true, SoundManager.Sources.SFX);
        if (!showRewards)
        {
            SoundManager.Instance.PlaySfx(SoundManager.Clips.NextLevel, false, SoundManager.Sources.SFX);
        }

        yield return new WaitForSeconds(.5f);
        if (showRewards)
        {
            SoundManager.Instance.PlaySfx(SoundManager.Clips.NextLevel, false, SoundManager.Sources.SFX);
        }

        StartCoroutine(GameManager.Instance.GrayOutTiles(true));

        yield return new WaitForSeconds(.5f);
        
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Complete, false, SoundManager.Sources.SFX);

        StartCoroutine(CharactersManager.Instance.AnimateLevelTransition());

        yield return new WaitForSeconds(.3f);
        StartCoroutine(MsgBox.Instance.DisplayLevelCompletedMessage(movesLeftReward));
        yield return new WaitForSeconds(1f);
       

        // Leftover moves add two seconds for the reward message; before the wait loop the whole
        // sequence takes 4.5 s, or 6.5 s with rewards.
        if (showRewards)
        {
            yield return new WaitForSeconds(2f);
        }


        SoundManager.Instance.PlaySfx(SoundManager.Clips.BigWooshReversed, false, SoundManager.Sources.SFX);

        yield return new WaitForSeconds(.7f);

        SoundManager.Instance.PlaySfx(SoundManager.Clips.Yolo, false, SoundManager.Sources.SFX);

        StartCoroutine(TargetPanel.AnimateTargetOut());

        Prime31Manager.Instance.ReportAchievement();
        

        yield return new WaitForSeconds(1.5f);

        // Checks every frame until waitforlevelanimations, set true above, turns false.
        while (waitforlevelanimations)
        {
            yield return null;
        }

        StartCoroutine(GameManager.Instance.GrayOutTiles(false));

        StartCoroutine(GameManager.Instance.FadeBoardBG(false, 0.5f));

        SetUpNextLevel();

    }
    void FadeTargetHighlightIn()
    {
        TweenAlpha.Begin(TargetHighlight, .5f, .3f, 0);
    }

  


    public void UpdateBadLuck() {
        // Doubles per level and caps at 32: level 0 gives 1, level 3 gives 8, and level 5 and
        // above give 32.
        GameManager.Instance.BadLuckIntensifier =(int) Mathf.Min(Mathf.Pow(2, this.CurrentLevel), 32f);
        Core.Debug.Log("BadLuckIntensifier" + GameManager.Instance.BadLuckIntensifier);
    }

    public void _FinishLevel() {
        StartCoroutine(Finishlevel());
    }

    public void RefreshStartingLevel()
    {
        UpdateBadLuck();
        CharactersManager.Instance.UpdateBackground();
    }

    public void UpdateCurrentLevel(int level) {
        this.CurrentLevel = level;
        if (level > 0)
        {
            // Starting past level 0 seeds the score at SkipperHighscore times (level + 1), e.g.
            // 2250 at level 3 gives 9000; level 0 leaves the score alone.
            ScoreBoard.Instance.ScoreCount = GameHub.Instance.UserProfile.SkipperHighscore * (level + 1);
            ScoreBoard.Instance.RefreshScoreCount();
        }
    }

    void CheckSkipperHighscore()
    {
        int skipperlvl = GameHub.Instance.UserProfile.UpgradeStatus(UpgradesManager.UpgradeTypes.StartingLevel);
        // Only on the level matching the starting-level upgrade: a score above SkipperHighscore
        // times (CurrentLevel + 2) stores score / (CurrentLevel + 2), using integer division. E.g.
        // level 2, skipper 2000 and score 9000 beats 8000 and stores 2250, which
        // UpdateCurrentLevel turns back into 9000 for level 3.
        if (Instance.CurrentLevel == skipperlvl && ScoreBoard.Instance.ScoreCount > GameHub.Instance.UserProfile.SkipperHighscore * (CurrentLevel + 2))
        {
            GameHub.Instance.UserProfile.SkipperHighscore = ScoreBoard.Instance.ScoreCount / (CurrentLevel+2);
        }
        // Runs before CurrentLevel is incremented, so this records the index of the level about to
        // start, e.g. finishing index 2 stores 3.
        if (GameHub.Instance.UserProfile.HighestLevel < Instance.CurrentLevel + 1)
        {
            GameHub.Instance.UserProfile.HighestLevel = Instance.CurrentLevel + 1;
        }
    }
}
