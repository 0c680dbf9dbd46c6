// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Vector3x
{
    public static Vector3 SquishyX { get; }
    public static Vector3 SquishyY { get; }
}
