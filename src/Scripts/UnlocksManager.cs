/*
 * Keeps the list of unlocked character IDs, stored as a JSON array under the "unlocks" key and
 * rewritten on every AddUnlock. Init loads it; on a first run with no key it unlocks each
 * character flagged UnlockedByDefault. After a stored load, characters whose itunesID holds
 * "secret" or "enemy" plus a number are collected into two threshold dictionaries.
 * UnlockAnySecretCharacter and UnlockAnyEnemyCharacters unlock every character whose threshold is
 * reached and drop it from its dictionary. The list also serves random character picks filtered by
 * unlock state.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using SimpleJSON;

public class UnlocksManager : HubSubsystem, ISaveLoad
{
	/// <summary>
	/// Key used both by Save and by ForceSave, which writes raw data to it.
	/// </summary>
	static public readonly string unlocksKey = "unlocks";

	/// <summary>
	/// Order follows insertion, and AddUnlock does not check for repeats, so duplicates can exist
	/// until CheckForDuplicates runs.
	/// </summary>
	private List<string> _unlocks = new List<string>();
	/// <summary>
	/// Character ID mapped to the number parsed from a "secret" itunesID, used as a score
	/// threshold.
	/// </summary>
	public Dictionary<string, int>AllSecretCharacters = new Dictionary<string, int>();
	/// <summary>
	/// Character ID mapped to the number parsed from an "enemy" itunesID, used as a level
	/// threshold.
	/// </summary>
	public Dictionary<string, int>AllLevelLockedCharacters = new Dictionary<string, int>();
	
	public UnlocksManager()
	{
		
	}
	
	public override void Init()
	{
		Load();
	}

	
	/// <summary>
	/// Each AddUnlock saves, so the key exists once the first default character is unlocked and the
	/// next Load reads from storage.
	/// </summary>
	private void UnlockDefaults()
	{
		CharacterData[] _list = GameHub.Instance.CharacterDB.GetAllCharacters();

		Debug.Log("allcharacters.length = " + _list.Length);

		for(int i = 0; i < _list.Length; i++) {
			if(_list[i].UnlockedByDefault) {
				Core.Debug.Log("is unlocked: "+_list[i].FriendlyName);
				AddUnlock(_list[i].ID);
			}
		}
	}
	
	/// <summary>
	/// Every call rewrites the whole stored array.
	/// </summary>
	public void AddUnlock(string unlock)
	{
		Report("Adding Unlock: {0}", unlock);
		_unlocks.Add(unlock);
		Save();
	}
	
	public bool IsUnlocked(string unlock)
	{
        if (!string.IsNullOrEmpty(unlock))
        {
            return _unlocks.Contains(unlock);
        }
        else return false;
	}
	
	/// <summary>
	/// Builds candidates from standard characters, or from all of them with includeNonStandards. It
	/// keeps only those whose unlock state equals `unlocked` and drops "random" and, optionally,
	/// the two stock IDs. With no candidate left it logs and returns "stockMale".
	/// </summary>
	public string GetRandomCharacter(bool unlocked = false, bool includeStocks = true, bool includeNonStandards = false)
	{
        List<string> allowedCharacters = new List<string>();
        List<string> _unlocksCopy = _unlocks.ToList();
        CharacterData[] _list = GameHub.Instance.CharacterDB.GetAllCharacters();
        for (int i = 0; i < _list.Length; i++)
        {
            if(includeNonStandards || _list[i].CharacterType == CharacterType.Standard)
            {
                allowedCharacters.Add(_list[i].ID);
            }

        }
		// Drops every ID whose membership in the unlock list differs from the requested state,
		// e.g. with unlocked false every unlocked ID is removed.
		allowedCharacters.RemoveAll(id => _unlocksCopy.Contains(id) != unlocked);
		allowedCharacters.Remove("random");
        if(!includeStocks) {
            allowedCharacters.Remove("stockMale");
            allowedCharacters.Remove("stockFemale");
        }
        string returnChar = "stockMale";
		if(allowedCharacters.Count > 0) {
			returnChar = allowedCharacters[UnityEngine.Random.Range(0, allowedCharacters.Count)];
		} else {
			Debug.LogError("Random unlocked? ("+unlocked+") character not found! Using stockmale");
		}
		return returnChar;
	}
	
	public void Save()
	{
		Report("Saving Unlocks...");
		
		JSONArray _array = new JSONArray();
		for(int i = 0; i < _unlocks.Count; i++) {
			_array.Add(_unlocks[i]);
		}
		
		SaveLoadManager.Save(unlocksKey, _array.ToString());
	}
	
	/// <summary>
	/// Writes the given string straight to prefs without touching _unlocks, so the in-memory list
	/// differs from storage until the next Load. Empty input is ignored.
	/// </summary>
	public void ForceSave(string forcedData)
	{
		Report("ForceSaving Unlocks...");
		if (!string.IsNullOrEmpty(forcedData))
		{
			PlayerPrefs.SetString(unlocksKey, forcedData);
			PlayerPrefs.Save();
			Core.Debug.Log("ForceSaved UNLOCKS! (Snapshot)");
		}
		else
		{
			Core.Debug.Log("FORCED SAVING CAME EMPTY - UNLOCKS (Snapshot)");
		}
	}
	
	public void Load()
	{		
		Report("Loading Unlocks...");
		
		// Clearing first keeps repeated loads from stacking entries.
		_unlocks.Clear();
		
		// A missing key marks the first run: defaults are unlocked and the threshold dictionaries
		// are left for UnlockAny* to fill when they find them empty.
		if (PlayerPrefs.HasKey(unlocksKey) == false) 
		{
			Report("FIRST TIME");			
			UnlockDefaults();
			return;
		}
		
		string data = SaveLoadManager.Load(unlocksKey, string.Empty);
		JSONNode result = JSON.Parse(data);
		
		if(result != null)
		{
			JSONArray _array =  result.AsArray;
			for(var i = 0; i < _array.Count; ++i)
			{
				// Each array element is added through its string conversion.
				_unlocks.Add( _array[i]);
			}
			
			LoadSecretCharacterList();
		}	
	}

	/// <summary>
	/// Skips characters whose itunesID is already in the unlock list. It strips the marker word and
	/// trims before parsing, so "secret 5000" becomes 5000. Entries that fail to parse are logged
	/// and left out, and existing dictionary entries are overwritten by ID rather than cleared.
	/// </summary>
	void LoadSecretCharacterList()
    {
		CharacterData[] _list = GameHub.Instance.CharacterDB.GetAllCharacters();
        Core.Debug.Log("allcharacters.length = " + _list.Length);
        for (int i = 0; i < _list.Length; i++)
        {
            string itunesID = _list[i].itunesID;
            if (!_unlocks.Contains(itunesID))
            {
                if (itunesID.Contains("secret"))
                {
                    string score = itunesID.Replace("secret", string.Empty).Trim();
                    int _score;
                    bool isParsable = int.TryParse(score, out _score);

                    if (isParsable) AllSecretCharacters[_list[i].ID] = _score;
                    else Core.Debug.Log("Problemo with secret character score");
                }
                else if (itunesID.Contains("enemy"))
                {
                    string level = itunesID.Replace("enemy", string.Empty).Trim();
                    int _level;
                    bool isParsable = int.TryParse(level, out _level);

                    if (isParsable) AllLevelLockedCharacters[_list[i].ID] = _level;
                    else Core.Debug.Log("Problemo with secret character enemyNumber");
                }
            }

        }
    }
	
	static private void Report(string message, params object[] args)
	{
		Core.Debug.Log("[UnlocksManager] " + message, args);
	}


    public int totalUnlocks
    {
        // Counts duplicates too.
        get { return _unlocks.Count; }
    }

    /// <summary>
    /// True when every standard character other than "random" is in the unlock list.
    /// </summary>
    public bool IsCharactersCompleted()
    {
        CharacterData[] _list = GameHub.Instance.CharacterDB.GetAllCharacters();
        List<string> _unlocksCopy = _unlocks.ToList();
        List<string> allowedCharacters = new List<string>();

        for (int i = 0; i < _list.Length; i++)
        {
            if (_list[i].CharacterType == CharacterType.Standard)
            {
                allowedCharacters.Add(_list[i].ID);
            }
        }
        allowedCharacters.RemoveAll(id => _unlocksCopy.Contains(id));
        allowedCharacters.Remove("random");

        if (allowedCharacters.Count() > 0) return false;
        return true;
    }

    /// <summary>
    /// Rebuilds the dictionaries when this one is empty, e.g. after Load took the first-run path.
    /// </summary>
    public void UnlockAnySecretCharacter(int score)
    {
        if (AllSecretCharacters.Count == 0)
        {
            LoadSecretCharacterList();
        }
        CheckForUnlockedCharacters(AllSecretCharacters, score);
    }

    public void UnlockAnyEnemyCharacters(int level)
    {
        if (AllLevelLockedCharacters.Count == 0)
        {
            LoadSecretCharacterList();
        }
        CheckForUnlockedCharacters(AllLevelLockedCharacters, level);
    }

    /// <summary>
    /// Unlocks each entry whose threshold is at most value and which is not yet unlocked. Keys and
    /// values are paired by the same index i. Removal waits until after the loop so the indexed
    /// walk does not shift. With {a:100, b:500} and value 300, a is unlocked and removed while b
    /// stays.
    /// </summary>
    private void CheckForUnlockedCharacters(Dictionary<string, int> typeList, int value)
    {
        List<string> IDlistToRemove = new List<string>();

        for (int i = 0; i < typeList.Count; i++)
        {
            if (typeList.Values.ElementAtOrDefault(i) <= value && !IsUnlocked(typeList.Keys.ElementAtOrDefault(i)))
            {
                AddUnlock(typeList.Keys.ElementAtOrDefault(i));
                IDlistToRemove.Add(typeList.Keys.ElementAtOrDefault(i));
            }
        }
        if (IDlistToRemove.Count > 0)
        {
            for (int i = 0; i < IDlistToRemove.Count; i++)
            {
                typeList.Remove(IDlistToRemove[i]);
            }
        }
    }

    public void CheckForDuplicates()
    {
        // Removes repeats only when more than two entries exist, then saves the result.
        if (_unlocks != null && _unlocks.Count > 2)
        {
            _unlocks = _unlocks.Distinct().ToList();
            Save();
        }
    }
}
