using Services;
using UnityEngine;

public class CloudSaver : MonoBehaviour
{
    public static CloudSaver Instance { get; private set; }

    private const string CloudSwitchKey = "cloud";

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (IsCloudOn() && CloudKeyValueStore.Has(UserProfile.UserKey) && GameHub.Instance.UserProfile.TimesPlayed == 0)
        {
            CloudRestorePopup.ProfileData = CloudKeyValueStore.Get(UserProfile.UserKey);
            CloudRestorePopup.UnlocksData = CloudKeyValueStore.Get(UnlocksManager.unlocksKey);
            MainScreen.Instance.LoadPrefab("CloudRestorePopup", MainScreen.Instance.PopupNest);
        }
    }

    void OnApplicationQuit()
    {
        if (IsCloudOn() && GameHub.Instance.UserProfile.TimesPlayed > 0)
        {
            CloudKeyValueStore.Set(UserProfile.UserKey, PlayerPrefs.GetString(UserProfile.UserKey, string.Empty));
            CloudKeyValueStore.Set(UnlocksManager.unlocksKey, PlayerPrefs.GetString(UnlocksManager.unlocksKey, string.Empty));
            CloudKeyValueStore.Save();
        }
    }

    public void SwitchCloud(bool on)
    {
        PlayerPrefsX.SetBool(CloudSwitchKey, on);
        PlayerPrefs.Save();
    }

    private bool IsCloudOn()
    {
        return PlayerPrefsX.GetBool(CloudSwitchKey, true);
    }
}
