// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SuperPowers
{
    public static SuperPowers Instance { get; }
    public bool UsingSuperPower { get; }
    public void UseSuperPower(int boost, Tile tile) => throw null;
}
