using UnityEngine;

public class ScreenState : MonoBehaviour
{
    public enum CurrentScreen
    {
        Main, Gameplay, Pause, Results, Settings, Slots, Ads, Characters, Store, Upgrades,
        Tutorial, TutorialDoubleSelection
    }

    public static ScreenState Instance { get; private set; }

    public CurrentScreen Current { get; set; }

    void Awake()
    {
        Instance = this;
        Current = CurrentScreen.Main;
    }
}
