using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using Services;
using UnityEngine;

public class Prime31Manager : MonoBehaviour
{
    public static Prime31Manager Instance { get; private set; }
    public static Prime31Purchaser Purchaser { get; } = new Prime31Purchaser();

    private bool adsCanceled;

    void Awake()
    {
        Instance = this;
    }

    #region Ads

    public bool IsAdAvailable()
    {
        return AdsService.IsAvailable;
    }

    public bool IsAdsCanceled()
    {
        return adsCanceled;
    }

    public void PlayAd()
    {
        StartCoroutine(PlayAdCoroutine());
    }

    IEnumerator PlayAdCoroutine()
    {
        ScreenState.CurrentScreen previous = ScreenState.Instance.Current;
        ScreenState.Instance.Current = ScreenState.CurrentScreen.Ads;
        CharacterPopup.waitingForAds = true;
        SlotsPopup.waitingForAds = true;

        yield return new WaitForSeconds(AdsService.Length);

        adsCanceled = !AdsService.Watched;
        ScreenState.Instance.Current = previous;
        CharacterPopup.waitingForAds = false;
        SlotsPopup.waitingForAds = false;
        if (previous == ScreenState.CurrentScreen.Results && !adsCanceled)
        {
            GameObject.Find("ResultsPopup").GetComponent<ResultsPopup>().PayAdsAway();
        }
    }

    #endregion

    #region Game Center

    public void ReportHighScore(int score)
    {
        GameCenterService.ReportScore(score);
    }

    public void ReportAchievement()
    {
        GameCenterService.ReportAchievement("level" + (LevelManager.Instance.CurrentLevel + 1));
    }

    public void OpenLeaderboards()
    {
        GameCenterService.ShowLeaderboards();
    }

    public void RequestFriendsList()
    {
        GameCenterService.LoadFriends(friends => Core.Debug.Log("Game Center friends: {0}", friends.Count));
    }

    #endregion
}

public class Prime31Purchaser
{
    public Dictionary<StoreItemTypes, string> GoldItemsIDS { get; } = new Dictionary<StoreItemTypes, string>
    {
        { StoreItemTypes.Double, "com.BrideZo.Wedding.double" },
        { StoreItemTypes.Coins5k, "com.BrideZo.Wedding.coins5k" },
        { StoreItemTypes.Coins25k, "com.BrideZo.Wedding.coins25k" },
        { StoreItemTypes.Coins100k, "com.BrideZo.Wedding.coins100k" },
    };

    public Dictionary<StoreItemTypes, string> ProductPrices(StoreItemTypes[] items)
    {
        Dictionary<StoreItemTypes, string> prices = new Dictionary<StoreItemTypes, string>();
        foreach (StoreItemTypes item in items)
        {
            string price;
            if (StoreService.Prices.TryGetValue(GoldItemsIDS[item], out price)) prices[item] = price;
        }
        return prices;
    }

    public string CharacterPrice(string itunesID)
    {
        string price;
        return StoreService.Prices.TryGetValue(itunesID, out price) ? price : "BUY";
    }

    public void DeliverItem(string productId)
    {
        StoreService.Purchase(productId, paid =>
        {
            if (paid)
            {
                StoreItemTypes type = GoldItemsIDS.First(pair => pair.Value == productId).Key;
                if (type == StoreItemTypes.Double) DeliverDouble();
                else GameHub.Instance.UserProfile.AddGold(StorePopup.coinPackages[type - StoreItemTypes.Coins5k]);
                StorePopup.Instance.TransactionSuccessfull();
            }
            else
            {
                StorePopup.Instance.TransactionFailed();
            }
        });
    }

    public void PurchaseCharacter(string characterID)
    {
        CharacterPopup popup = GameObject.Find("CharacterPopup").GetComponent<CharacterPopup>();
        StoreService.Purchase(GameHub.Instance.CharacterDB.GetCharacter(characterID).itunesID, paid =>
        {
            if (paid)
            {
                GameHub.Instance.UnlocksManager.AddUnlock(characterID);
                popup.LoadConfirmationPopup();
            }
            else
            {
                popup.TransactionFailed();
            }
        });
    }

    public void RestorePurchases()
    {
        StoreService.Restore(productIds =>
        {
            CharacterData[] characters = GameHub.Instance.CharacterDB.GetAllCharacters();
            int restored = 0;
            foreach (string productId in productIds)
            {
                CharacterData character = characters.FirstOrDefault(data => data.itunesID == productId);
                if (productId == GoldItemsIDS[StoreItemTypes.Double])
                {
                    DeliverDouble();
                    restored++;
                }
                else if (character != null)
                {
                    if (!GameHub.Instance.UnlocksManager.IsUnlocked(character.ID)) GameHub.Instance.UnlocksManager.AddUnlock(character.ID);
                    restored++;
                }
            }

            if (restored > 0) Utils.LocalizeLabel(SettingsPopup.Instance.RestoreFeedback, "purchasesrestored", "PURCHASES RESTORED");
            else Utils.LocalizeLabel(SettingsPopup.Instance.RestoreFeedback, "nothingtorestore", "NOTHING TO RESTORE");
        });
    }

    private void DeliverDouble()
    {
        GameHub.Instance.UserProfile.GoldMultiplier = 2;
        MainScreen.Instance.UpdateMultiplierStamp();
        MainScreen.Instance.UpdateStoreButtonVisuals();
    }
}
