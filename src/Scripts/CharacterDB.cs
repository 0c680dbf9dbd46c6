// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterDB // (name not implied: only reached through GameHub.CharacterDB)
{
    public CharacterData[] GetAllCharacters() => throw null;
    public CharacterData GetCharacter(string id) => throw null;
    public bool IsEnemyVisiable(CharacterData data) => throw null;
}

public partial class CharacterData
{
    public string ID { get; }
    public string itunesID { get; }
    public string MainPrefab { get; }
    public string FriendlyName { get; }
    public string PartnersID { get; }
    public bool IsMale { get; }
    public bool UnlockedByDefault { get; }
    public CharacterType CharacterType { get; }
    public int CharacterTypeValue { get; }
}

public enum CharacterType { Standard, ScoreLocked, LevelLocked }
