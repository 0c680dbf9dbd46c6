// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ScreenState
{
    public enum CurrentScreen
    {
        Main, Gameplay, Pause, Results, Settings, Slots, Ads, Characters, Store, Upgrades,
        Tutorial, TutorialDoubleSelection
    }
    public static ScreenState Instance { get; }
    public CurrentScreen Current { get; set; }
}
