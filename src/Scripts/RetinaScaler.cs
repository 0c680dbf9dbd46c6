// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class RetinaScaler
{
    public static float TempScaler { get; }
}
