using UnityEngine;

public class GameHub : MonoBehaviour
{
    public static GameHub Instance { get; private set; }

    public CharacterDB CharacterDB { get; private set; }
    public UnlocksManager UnlocksManager { get; private set; }
    public UserProfile UserProfile { get; private set; }
    public GameSaver GameSaver { get; private set; }

    void Awake()
    {
        Instance = this;
        // UnlocksManager reads CharacterDB; UserProfile's HighestLevel uses UnlocksManager.
        CharacterDB = Init(new CharacterDB());
        UnlocksManager = Init(new UnlocksManager());
        UserProfile = Init(new UserProfile());
        GameSaver = Init(new GameSaver());
    }

    static T Init<T>(T subsystem) where T : HubSubsystem
    {
        subsystem.Init();
        return subsystem;
    }
}
