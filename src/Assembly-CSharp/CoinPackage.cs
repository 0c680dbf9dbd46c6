/*
 * Inspector-serializable record tying a store item type to its price labels and buy button.
 */
using System;
using UnityEngine;

[Serializable]
public class CoinPackage
{
    public StoreItemTypes Name;

    public UILabel[] CoinPriceLabels;

    public UIButton BuyButton;
}
