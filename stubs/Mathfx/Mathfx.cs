// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Mathfx
{
    public static float Lerp(float start, float end, float value) => throw null;
    public static float Sinerp(float start, float end, float value) => throw null;
    public static float Coserp(float start, float end, float value) => throw null;
    public static float Berp(float start, float end, float value) => throw null;
}

namespace Mathfxx
{
    public enum EasingType { Sine, Quadratic, Cubic, Quartic, Quintic }

    public static class Easing
    {
        public static float EaseIn(float t, EasingType type) => throw null;
        public static float EaseOut(float t, EasingType type) => throw null;
        public static float EaseInOut(float t, EasingType type) => throw null;
    }
}
