/*
 * Shows the store button's notification object while the saved "storeCliked" flag is unset, for
 * players with gold multiplier 1 after more than 5 plays or multiplier 2 after more than 20. Other
 * cases leave it unchanged.
 */
using UnityEngine;

public class StoreButton : MonoBehaviour
{
    [SerializeField]
    private GameObject notification;

    private void Start()
    {
        UpdateButtonVisuals();
    }

    public void UpdateButtonVisuals()
    {
        int goldMultiplier = GameHub.Instance.UserProfile.GoldMultiplier;
        if (goldMultiplier == 1)
        {
            if (GameHub.Instance.UserProfile.TimesPlayed > 5)
            {
                notification.SetActive(!PlayerPrefsX.GetBool("storeCliked", false));
            }
        }
        else if (goldMultiplier == 2 && GameHub.Instance.UserProfile.TimesPlayed > 20)
        {
            notification.SetActive(!PlayerPrefsX.GetBool("storeCliked", false));
        }
    }
}
