// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Prime31Manager
{
    public static Prime31Manager Instance { get; }
    public static Prime31Purchaser Purchaser { get; }
    public bool IsAdAvailable() => throw null;
    public bool IsAdsCanceled() => throw null;
    public void PlayAd() => throw null;
    public void OpenLeaderboards() => throw null;
    public void ReportAchievement() => throw null;
    public void ReportHighScore(int score) => throw null;
    public void RequestFriendsList() => throw null;
}

public class Prime31Purchaser // (name not implied: only reached through Prime31Manager.Purchaser)
{
    public Dictionary<StoreItemTypes, string> GoldItemsIDS { get; }
    public Dictionary<StoreItemTypes, string> ProductPrices(StoreItemTypes[] items) => throw null;
    public string CharacterPrice(string itunesID) => throw null;
    public void DeliverItem(string productId) => throw null;
    public void PurchaseCharacter(string characterID) => throw null;
    public void RestorePurchases() => throw null;
}
