/*
 * Holds the persistent player profile as one JSON object under the "user" key: character, partner,
 * scores, gold, gold multiplier, play count, gifts, highest level and upgrade levels. Each
 * property setter and each upgrade change calls Save, which rewrites the whole object. Load fills
 * fields from the stored JSON, uses the setters for missing entries and applies first-run defaults
 * of stockMale with 80 gold and a stockFemale partner. Upgrades are stored as two-digit levels,
 * one per UpgradeTypes value in enum order. UpgradesFromData pads or trims a stored string whose
 * length no longer matches the enum and hands the corrected string to Save through
 * NEWupgradesData.
 */
using UnityEngine;

using SimpleJSON;

using System.Collections.Generic;


public class UserProfile : HubSubsystem, ISaveLoad
{
    /// <summary>
    /// Key used by both Save and ForceSave.
    /// </summary>
    static public readonly string UserKey = "user";

    /// <summary>
    /// One-shot upgrade string set by UpgradesFromData and consumed and cleared by the next
    /// SaveUpgradesData.
    /// </summary>
    private string NEWupgradesData;

    private string _character;
    private string _partner;
    private int _highscore;
    private int _gold;
    private int _goldMultiplier;
    private int _timesPlayed;
    private int _gifts;
    private int _skipperHighscore;
    private int _highestLevel;

    /// <summary>
    /// Filled by UpgradesFromData and keyed by every UpgradeTypes value once loaded.
    /// </summary>
    private Dictionary<UpgradesManager.UpgradeTypes, int> _upgrades = new Dictionary<UpgradesManager.UpgradeTypes, int>();


    public UserProfile()
    {

    }

    public override void Init()
    {
        Load();
    }

    /// <summary>
    /// Numbers are stored as strings and the upgrades as the digit string from SaveUpgradesData.
    /// </summary>
    public void Save()
    {
        JSONClass result = new JSONClass();

        result["ch"] = _character;
        result["pt"] = _partner;
        result["highscore"] = _highscore.ToString();
        result["gold"] = _gold.ToString();
        result["goldMultiplier"] = _goldMultiplier.ToString();
        result["timesPlayed"] = _timesPlayed.ToString();
        result["gifts"] = _gifts.ToString();
        result["skipper"] = _skipperHighscore.ToString();
        result["highest"] = _highestLevel.ToString();

        result["upgrades"] = SaveUpgradesData();
        
        SaveLoadManager.Save(UserKey, result.ToString());
    }

    /// <summary>
    /// Writes the raw string to prefs; the in-memory fields keep their old values until Load runs
    /// again.
    /// </summary>
    public void ForceSave(string forcedData)
    {
        if (!string.IsNullOrEmpty(forcedData))
        {
            PlayerPrefs.SetString(UserKey, forcedData);
            PlayerPrefs.Save();
            Core.Debug.Log("ForceSaved Profile! (Snapshot)");
        }
        else
        {
            Core.Debug.Log("FORCED SAVING CAME EMPTY - PROFILE (Snapshot)");
        }
    }

    public void Load()
    {
		string data = SaveLoadManager.Load(UserKey, string.Empty);
		JSONNode result = JSON.Parse(data);

        // Missing entries go through the setters, and each setter saves, so a profile lacking
        // several keys is rewritten once per missing key.
        if(result != null)
        {
            if (result["ch"] != null) _character = result["ch"];
            else Character = "stockMale";

            if (result["pt"] != null) _partner =  result["pt"];
            else Partner = "stockFemale";
 
            if (result["highscore"] != null) _highscore = result["highscore"].AsInt;
            else HighScore = 0;

            if (result["gold"] != null) _gold =  result["gold"].AsInt;
            else Gold = 0;

            if (result["goldMultiplier"] != null) _goldMultiplier = result["goldMultiplier"].AsInt;
            else GoldMultiplier = 1;

            if (result["timesPlayed"] != null) _timesPlayed = result["timesPlayed"].AsInt;
            else TimesPlayed = 0;

            if (result["gifts"] != null) _gifts = result["gifts"].AsInt;
            else Gifts = 0;

            if (result["skipper"] != null) _skipperHighscore = result["skipper"].AsInt;
            else SkipperHighscore = 0;

            if (result["highest"] != null) _highestLevel = result["highest"].AsInt;
            else HighestLevel = 0;

            if (result["upgrades"] != null) _upgrades = UpgradesFromData(result["upgrades"]);
            else _upgrades = UpgradesFromData(result["upgrades"]);
            

        }

        // A still-empty character, e.g. with no stored profile, is treated as a first run and also
        // grants 80 gold.
        if( string.IsNullOrEmpty(_character) )
        { 
			Core.Debug.Log("First time load! Setting default character to 'stockMale'");			
			Character = "stockMale";
            Gold = 80;
        }

        if ( string.IsNullOrEmpty(_partner) )
        {
			Core.Debug.Log("First time load! Setting default partner to 'stockFemale'");			
			Partner = "stockFemale";				
		}

        // Forces a stored multiplier of 0 up to 1.
        if(_goldMultiplier == 0) GoldMultiplier = 1;
        Core.Debug.Log("TimesPlayed: " + TimesPlayed);
    }

    #region PROPS
    public string Character
    {
        get { return _character; }
        set
        { 
            _character = value; 
            Save(); 
        }
    }

    public string Partner
    {
        get { return _partner; }
        set 
        { 
            _partner = value; 
            Save(); 
        }
    }

    public int HighScore
    {
        get { return _highscore; }
        set 
        { 
            _highscore = value; 
            Save(); 
        }
    }   

    public int Gold
    {
        get { return _gold; }
        set 
        {
            // Gold never goes below 0: with gold 30, AddGold(-100) leaves 0.
            value = Mathf.Max(value, 0);
            _gold = value; 
            Save();
        }
    }

    /// <summary>
    /// Goes through the Gold setter, so the result is clamped and saved.
    /// </summary>
    public void AddGold(int amount)
    {
        Gold += amount;
    }

    public int GoldMultiplier
    {
        get { return _goldMultiplier; }
        set 
        {
            // The multiplier is kept at 1 or more.
            value = Mathf.Max(value, 1);
            _goldMultiplier = value;
            Save();
        }
    }

    public int TimesPlayed
    {
        get { return _timesPlayed; }
        set 
        {
            value = Mathf.Max(value,0);
            _timesPlayed = value;
            Save(); 
        }
    }

    public int Gifts
    {
        get { return _gifts; }
        set
        {
            value = Mathf.Max(value, 0);
            _gifts = value;
            Save();
        }
    }

    public int SkipperHighscore
    {
        get { return _skipperHighscore; }
        set
        {
            value = Mathf.Max(value, 0);
            _skipperHighscore = value;
            Save();
        }
    }

    /// <summary>
    /// The enemy unlock check runs with the raw value before clamping and on every assignment, even
    /// a lower one; setting 12 unlocks each enemy character with a level threshold up to 12.
    /// </summary>
    public int HighestLevel
    {
        get { return _highestLevel; }
        set
        {
            GameHub.Instance.UnlocksManager.UnlockAnyEnemyCharacters(value);
            value = Mathf.Max(value, 0);
            _highestLevel = value;
            Save();
        }
    }

    /// <summary>
    /// When the dictionary is empty, both the getter and the setter rebuild it from
    /// SaveUpgradesData, which gives all zeros or any pending NEWupgradesData. In that case the
    /// setter does not use the assigned value; otherwise the value replaces the dictionary.
    /// </summary>
    public Dictionary<UpgradesManager.UpgradeTypes,int> Upgrades
    {
        get 
        {
            if (_upgrades == null || _upgrades.Count == 0)
            {
                _upgrades = UpgradesFromData(SaveUpgradesData());
            }
            return _upgrades; 
        }
        set
        {
            if (_upgrades == null || _upgrades.Count == 0)
            {
                _upgrades = UpgradesFromData(SaveUpgradesData());
            }
            else _upgrades = value;
            Save();
        }
    }

    /// <summary>
    /// Raises one upgrade by a level and saves, then reapplies upgrades and refreshes the starting
    /// level for StartingLevel when UpgradesManager exists. The type must already be in the
    /// dictionary.
    /// </summary>
    public void UpgradeUpgrade(UpgradesManager.UpgradeTypes type)
    {
        _upgrades[type]++;
        Save();
        if (UpgradesManager.Instance != null)
        {
            UpgradesManager.Instance.ApplyUpgrades();
            if (type == UpgradesManager.UpgradeTypes.StartingLevel) LevelManager.Instance.RefreshStartingLevel();
        }    
    }

    /// <summary>
    /// Same flow as UpgradeUpgrade but sets the level to 0.
    /// </summary>
    public void ResetUpgrade(UpgradesManager.UpgradeTypes type)
    {
        _upgrades[type] = 0;
        Save();
        if (UpgradesManager.Instance != null)
        {
            UpgradesManager.Instance.ApplyUpgrades();
            if (type == UpgradesManager.UpgradeTypes.StartingLevel) LevelManager.Instance.RefreshStartingLevel();
        }
    }

    /// <summary>
    /// Returns 0 while no upgrades are loaded.
    /// </summary>
    public int UpgradeStatus(UpgradesManager.UpgradeTypes type)
    {
        if (_upgrades != null && _upgrades.Count > 0) return _upgrades[type];
        else return 0;
    }

    #endregion

    #region CORE PAYLOAD

    #region UPGRADES DATA

    /// <summary>
    /// A pending NEWupgradesData string wins and is cleared, so it is written only once.
    /// </summary>
    private string SaveUpgradesData()
    {
        string upgrades = string.Empty;

        if (!string.IsNullOrEmpty(NEWupgradesData))
        {
            string pendingData = NEWupgradesData;
            NEWupgradesData = string.Empty;
            return pendingData;
        }

        // Encodes enum values 0 to total-1 in order, which requires contiguous values from 0.
        // Levels 1, 0 and 12 give "010012", each capped at 99.
        int total = System.Enum.GetValues(typeof(UpgradesManager.UpgradeTypes)).Length;

        if (_upgrades != null && _upgrades.Count > 0)
        {
            for (int i = 0; i < total; i++)
            {
                int level = Mathf.Min(_upgrades[(UpgradesManager.UpgradeTypes)i], 99);
                upgrades += level.ToString("00");
            }
        }
        else
        {
            for (int i = 0; i < total; i++)
            {
                upgrades += "00";
            }
        }

        return upgrades;
    }

    /// <summary>
    /// Parses two digits per upgrade type into the shared _upgrades dictionary and returns that
    /// same instance.
    /// </summary>
    private Dictionary<UpgradesManager.UpgradeTypes, int> UpgradesFromData(string upgradesData)
    {
        int total = System.Enum.GetValues(typeof(UpgradesManager.UpgradeTypes)).Length;

        // Missing data is treated as every upgrade at level 0.
        if (string.IsNullOrEmpty(upgradesData))
        {
            Core.Debug.Log("Upgrade data is empty or null. Fixing it");
            upgradesData = string.Empty;
            for (int i = 0; i < total; i++)
            {
                upgradesData += "00";
            }
        }

        // stored data length differs from the number of upgrade types
        if (total != upgradesData.Length / 2)
		{
			// Positive means fewer stored upgrades than types and zeros are appended. With 5 types
			// and "0102" stored, extra is 3, giving "0102000000". Negative trims instead: 6 stored
			// and 5 types cut the string from 12 to 10 characters.
			int extraUpgrades = total - (upgradesData.Length / 2);

            if(extraUpgrades > 0 )
            {
                for (int i = 0; i < extraUpgrades; i++)
                {
                    upgradesData += "00";
                }
            }else
            {
                   upgradesData =  upgradesData.Substring(0, upgradesData.Length + (extraUpgrades * 2));             
            }
                 
            // Saving here persists the corrected string through NEWupgradesData, because
            // SaveUpgradesData returns it before looking at _upgrades.
            NEWupgradesData = upgradesData;
            Save();         
        }

        for (int i = 0; i < total; i++)
        {
            _upgrades[(UpgradesManager.UpgradeTypes)i] = int.Parse(upgradesData.Substring(2 * i, 2));
        }

        return _upgrades;
    }

    #endregion

    #endregion

}
