// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UndestroyableList
{
    public static UndestroyableList Instance { get; }
    public void ReloadCurrentScene(bool flag) => throw null;
}
