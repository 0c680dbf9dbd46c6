// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum StoreItemTypes
{
    Character, Double, Coins5k, Coins25k, Coins100k,
}
