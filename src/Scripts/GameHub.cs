// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameHub
{
    public static GameHub Instance { get; }
    public UserProfile UserProfile { get; }
    public GameSaver GameSaver { get; }
    public UnlocksManager UnlocksManager { get; }
    public CharacterDB CharacterDB { get; }
}
