/*
 * Keeps one in-progress game run as a JSON string in player prefs under the "progress" key, with
 * the "gamesaved" bool flag marking that a save exists. SaveGame gathers level, tokens, moves,
 * score, rewards, targets and shuffles, plus fixed-width digit strings for the board and the
 * boosts. It writes them only while moves remain and clears the save otherwise. Init runs InitLoad
 * when the flag is set, which checks the stored values, clears them if they are inconsistent and
 * keeps the level for Level(). LoadGame later pushes the stored values back into the level,
 * scoreboard, target, board and upgrade singletons.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

public class GameSaver : HubSubsystem
{
    #region FIELDS

    /// <summary>
    /// Level read from the stored run by InitLoad and returned by Level(); it stays 0 when no save
    /// was inspected.
    /// </summary>
    public int _level;

    /// <summary>
    /// Player prefs key of the bool flag telling whether a resumable run is stored.
    /// </summary>
    private readonly string gamesaved = "gamesaved";
    /// <summary>
    /// Player prefs key of the JSON payload written by SaveGame.
    /// </summary>
    private readonly string progress = "progress";
    #endregion

    #region METHODS


    public GameSaver()
    {
        
    }

    /// <summary>
    /// Only inspects the payload when the flag is set, so without a save _level keeps its default.
    /// </summary>
    public override void Init()
    {
        if (PlayerPrefsX.GetBool(gamesaved, false))
        {           
            InitLoad();
        }

    }


    /// <summary>
    /// Restores each stored value into its owner and refreshes that owner's display right after,
    /// e.g. the background after the level. The board tiles are rewritten in place and assigned
    /// back to allTiles before their visuals are updated. Shuffles go to both the scoreboard and
    /// the shuffle button.
    /// </summary>
    public void LoadGame()
    {
        string data = SaveLoadManager.Load(progress, string.Empty);
		JSONNode result = JSON.Parse(data);

		if (result != null)
        {
            //level
            LevelManager.Instance.CurrentLevel = result["lvl"].AsInt;
            CharactersManager.Instance.UpdateBackground();

            //tokens
            ScoreBoard.Instance.SlotsTokens = result["tok"].AsInt;

            // moves
            ScoreBoard.Instance.SetMoves(result["mov"].AsInt);

            //score
            ScoreBoard.Instance.ScoreCount = result["sco"].AsInt;
            ScoreBoard.Instance.RefreshScoreCount();



            //rewards
            ScoreBoard.Instance.RewardCount = result["rew"].AsInt;
            ScoreBoard.Instance.UpdateRewards();
     
            //target
            TargetPanel.TargetCount = result["tgt"].AsInt; 


            //field
            GameManager.Instance.allTiles = LoadedBoard(data);
            GameManager.Instance.UpdateAllTilesVisuals();
         

            //shuffles                    
            ScoreBoard.Instance.ShufflesCount = result["shu"].AsInt;
            UpgradesManager.Instance.UpdateShuffleButton(result["shu"].AsInt);
            //boosts
            RestoreBoosts(data);


        }
    }

    #region SAVING

    /// <summary>
    /// Skips saving entirely while either tutorial screen is current.
    /// </summary>
    public void SaveGame()
    {
        if (isTutorial()) return;

        JSONClass result = new JSONClass();

        //LEVEL
        int level = LevelManager.Instance.CurrentLevel;

        //TOKENS
        int tokens = ScoreBoard.Instance.SlotsTokens;

        //MOVES LEFT
        int moves = ScoreBoard.Instance.MovesLeft;  

        //SCORE
        int score = ScoreBoard.Instance.ScoreCount;

        //REWARDS
        int rewards = ScoreBoard.Instance.RewardCount;

        //TARGETS LEFT
        int targets = TargetPanel.TargetCount;

        //SHUFFLES
        int shuffles = ScoreBoard.Instance.ShufflesCount;
      
     

        // A run with no moves left cannot be resumed, so with moves 0 the stored progress is
        // cleared instead of written.
        if (moves > 0)
        {
            //LEVEL
            result["lvl"] = level.ToString();
           
            //TOKENS
            result["tok"] = tokens.ToString();

            // MOVES
            result["mov"] = moves.ToString();

            //SCORE
            result["sco"] = score.ToString();

            //REWARDS
            result["rew"] = rewards.ToString();

            //TARGET
            result["tgt"] = targets.ToString();

            //BOOSTS
            result["boo"] = CurrentBoostsData();      

            //BOARD
            result["brd"] = CurrentBoardData();
                    
            //SHUFFLES
            result["shu"] = shuffles.ToString();

            // The payload is written before the flag, so the flag is set to true only after the
            // data has been stored.
            SaveLoadManager.Save(progress, result.ToString());
            PlayerPrefsX.SetBool(gamesaved, true);
        }
        else
        {
            ClearSavedProgress();
        }
    }

    /// <summary>
    /// Resets the flag and overwrites the payload with an empty string instead of deleting the key.
    /// </summary>
    public void ClearSavedProgress()
    {
        PlayerPrefsX.SetBool(gamesaved, false);
        SaveLoadManager.Save(progress, string.Empty);
    }


    /// <summary>
    /// Reads the payload at startup only to check it; nothing but _level is kept.
    /// </summary>
    public void InitLoad()
    {
        string data = SaveLoadManager.Load(progress, string.Empty);
		JSONNode result = JSON.Parse(data);

        if (result != null)
        {
            // LEVEL
            _level = result["lvl"].AsInt;

            // MOVES
            int moves = result["mov"].AsInt;

            // TARGET
            int target = result["tgt"].AsInt;

            //field
            string boardData = result["brd"];           

            // Rejects the save when any check fails, e.g. a stored "tgt" of 0 or "mov" of 0 clears
            // the progress.
            if (target < 1 || boardData.Length == 0 || _level < 0 || moves < 1)
            {
                Core.Debug.LogWarning("Problems loading data: " + target + " " + moves);
                ClearSavedProgress();               
            }
        }
        else
        {
            Core.Debug.LogWarning("NO DATA TO LOAD FROM");
            ClearSavedProgress();
        }       
    }


    #endregion

    //========================== CORE PAYLOAD ==============================

    #region BOARD DATA

    private string CurrentBoardData()
    {
        // Tiles are sorted by PositionInGrid, so slot i of the string always belongs to grid
        // position order i.
        List<Tile> ordredList = GameManager.Instance.allTiles.OrderBy(o => o.PositionInGrid).ToList();

        string data = string.Empty;

        if (ordredList != null && ordredList.Count > 0)
        {
            ordredList = ordredList.OrderBy(o => o.PositionInGrid).ToList();

            if (ordredList.Count > 0)
            {
                //4 symbols per each tile 
                int totalTiles = ((int)Mathf.Pow(GameBoard.GridSize, 2));

                // Each tile gives four characters: one digit of card value, one digit of super
                // power and two digits of multiplier. Value 7, power 0, multiplier 3 gives "7003".
                // With GridSize 5 the loop covers 25 tiles and writes 100 characters. The layout
                // holds only while value and power each fit one digit and the list has at least
                // GridSize squared tiles.
                for (int i = 0; i < totalTiles; i++)
                {
                    data += ordredList[i].CardValue.ToString("0");
                    data += ordredList[i].Card.SuperPower.ToString("0");
                    // The multiplier is capped at 99 so it always fits its two-digit slot.
                    int multiplier = Mathf.Min(ordredList[i].Card.Multiplier, 99);
                    data += multiplier.ToString("00");
                }
            }


            
        }
        return data;
    }

    /// <summary>
    /// Reverses CurrentBoardData: tile i reads characters i*4 to i*4+3, so tile 2 uses characters 8
    /// to 11. It writes into the existing tiles sorted by grid position and returns that list. It
    /// returns null when the "brd" entry is empty.
    /// </summary>
    private List<Tile> LoadedBoard(string rawData)
    {      
        JSONNode result = JSON.Parse(rawData);
        string data = result["brd"];
        if (!string.IsNullOrEmpty(data))
        {
            List<Tile> ordredList = GameManager.Instance.allTiles.OrderBy(o => o.PositionInGrid).ToList();
            int totalTiles = ((int)Mathf.Pow(GameBoard.GridSize, 2));

            for (int i = 0; i < totalTiles; i++)
            {
                ordredList[i].CardValue = int.Parse(data.Substring(i * 4, 1));
                ordredList[i].Card.SuperPower = int.Parse(data.Substring(i * 4 + 1, 1));
                ordredList[i].Card.Multiplier = int.Parse(data.Substring(i * 4 + 2, 2));
                // Card.Value is copied from CardValue so the card matches the tile's restored
                // value.
                ordredList[i].Card.Value = ordredList[i].CardValue;            
            }
            return ordredList;
        }
        else { return null;  }      
    }
    #endregion


    #region BOOSTS DATA

    /// <summary>
    /// Encodes the four boosts as eight characters each: count in three digits, times used in two
    /// and price in three, each capped to fit. Count 12, used 3, price 150 gives "01203150", and
    /// the whole string is 32 characters.
    /// </summary>
    private string CurrentBoostsData()
    {
        string boost = string.Empty;

        for (int i = 0; i < 4; i++)
        {
            int count = Mathf.Min(ScoreBoard.Instance.BoostsCurrentCount[i], 999);
            boost += count.ToString("000");

            int timesUsed = Mathf.Min(ScoreBoard.Instance.BoostsTimesUsed[i], 99);
            boost += timesUsed.ToString("00");


            int price = Mathf.Min(ScoreBoard.Instance.BoostsPrices[i], 999);
            boost += price.ToString("000");
        }

        return boost;
    }

    /// <summary>
    /// Reads the same eight-character blocks, so boost 1 starts at character 8. It calls
    /// UpdateBoostScore(i, 0) after each boost so its display reflects the restored values.
    /// </summary>
    private void RestoreBoosts(string rawData)
    {
        JSONNode result = JSON.Parse(rawData);
        string data = result["boo"];
        if (!string.IsNullOrEmpty(data))
        {
            // 4 boosts
            for (int i = 0; i < 4; i++)
            {
                ScoreBoard.Instance.BoostsCurrentCount[i] = int.Parse(data.Substring(i * 8, 3));
                ScoreBoard.Instance.BoostsTimesUsed[i] = int.Parse(data.Substring(i * 8 + 3, 2));
                ScoreBoard.Instance.BoostsPrices[i] = int.Parse(data.Substring(i * 8 + 5, 3));

                ScoreBoard.Instance.UpdateBoostScore(i,0);
            }
        }
    }

    #endregion

    #region MISC

    bool isTutorial()
    {


        // True on either of the two tutorial screens, the only states in which SaveGame does
        // nothing.
        return ScreenState.Instance.Current == ScreenState.CurrentScreen.Tutorial || ScreenState.Instance.Current == ScreenState.CurrentScreen.TutorialDoubleSelection;
    }

    #endregion

    #endregion
    /// <summary>
    /// Reports the flag as stored, which InitLoad may already have cleared for invalid data.
    /// </summary>
    public bool IsGameProgressSaved()
    {
        return PlayerPrefsX.GetBool(gamesaved, false);
    }

    /// <summary>
    /// Returns the level captured by InitLoad; LoadGame does not update it.
    /// </summary>
    public int Level()
    {
        return _level;
    }
}
