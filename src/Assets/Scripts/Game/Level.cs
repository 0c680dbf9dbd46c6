/*
 * Per-level settings: target (1–800), moves (1–20), titles and an NPC prefab.
 */
using System;
using UnityEngine;

[Serializable]
public class Level {

    [Range(1, 800)]
    public int Target;
    [Range(1, 20)]
    public int Moves;
    public string LevelTitle;
    public string LevelSubTitle;
    public GameObject NPCprefab;

}
