using System;
using SimpleJSON;
using UnityEngine;

public enum CharacterType { Standard, ScoreLocked, LevelLocked }

public class CharacterData
{
    public string ID { get; private set; }
    public string FriendlyName { get; private set; }
    public string MainPrefab { get; private set; }
    public string PartnersID { get; private set; }
    public string itunesID { get; private set; }
    public bool IsMale { get; private set; }
    public bool UnlockedByDefault { get; private set; }
    public CharacterType CharacterType { get; private set; }
    public int CharacterTypeValue { get; private set; }

    public CharacterData(JSONNode node)
    {
        ID = node["id"];
        FriendlyName = node["name"];
        MainPrefab = node["prefab"];
        PartnersID = node["partner"];
        itunesID = node["itunesID"];
        IsMale = node["male"].AsInt == 1;
        UnlockedByDefault = node["default"].AsInt == 1;

        // "secretN": unlocked by a score of N; "enemyN": the enemy of level N
        if (itunesID.StartsWith("secret"))
        {
            CharacterType = CharacterType.ScoreLocked;
            CharacterTypeValue = int.Parse(itunesID.Substring("secret".Length));
        }
        else if (itunesID.StartsWith("enemy"))
        {
            CharacterType = CharacterType.LevelLocked;
            CharacterTypeValue = int.Parse(itunesID.Substring("enemy".Length));
        }
    }
}

public class CharacterDB : HubSubsystem
{
    private CharacterData[] _characters;

    public override void Init()
    {
        JSONArray list = JSON.Parse(Resources.Load<TextAsset>("Data/Characters").text).AsArray;
        _characters = new CharacterData[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            _characters[i] = new CharacterData(list[i]);
        }
    }

    public CharacterData[] GetAllCharacters()
    {
        return _characters;
    }

    public CharacterData GetCharacter(string id)
    {
        return Array.Find(_characters, c => c.ID == id);
    }

    public bool IsEnemyVisiable(CharacterData data)
    {
        return GameHub.Instance.UserProfile.HighestLevel >= data.CharacterTypeValue;
    }
}
