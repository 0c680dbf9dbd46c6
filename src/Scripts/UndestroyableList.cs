using UnityEngine;
using UnityEngine.SceneManagement;

public class UndestroyableList : MonoBehaviour
{
    public static UndestroyableList Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    /// keepData: the profile and unlocks in memory are saved first; false reloads what is stored
    /// (e.g. a cloud copy that was just force-saved).
    public void ReloadCurrentScene(bool keepData)
    {
        if (keepData)
        {
            GameHub.Instance.UserProfile.Save();
            GameHub.Instance.UnlocksManager.Save();
        }
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
