// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpgradesManager
{
    public enum UpgradeTypes { StartingLevel, StartGoldCount, FailCounter, SlotHearts, SlotCoins, SlotTokens }
    public static UpgradesManager Instance { get; }
    public bool clicked { get; set; }
    public void ApplyUpgrades() => throw null;
    public void UpdateShuffleButton(int shuffles) => throw null;
}
