using UnityEngine;

/// Scales squashed on one axis; their midpoint is Vector3.one.
public static class Vector3x
{
    public static Vector3 SquishyX { get { return new Vector3(1.2f, 0.8f, 1f); } }
    public static Vector3 SquishyY { get { return new Vector3(0.8f, 1.2f, 1f); } }
}
