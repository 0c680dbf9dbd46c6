// Stands in for Mathfxx.Easing, a third-party easing helper that is not available: a small working one
// written from its names. t runs from 0 to 1; Sine eases with a quarter sine, the others with t^2 .. t^5.
using System;

namespace Mathfxx
{
    public enum EasingType { Sine, Quadratic, Cubic, Quartic, Quintic }

    public static class Easing
    {
        public static float EaseIn(float t, EasingType type)
        {
            if (type == EasingType.Sine) return 1f - MathF.Cos(t * MathF.PI * 0.5f);
            return MathF.Pow(t, Power(type));
        }

        public static float EaseOut(float t, EasingType type)
        {
            return 1f - EaseIn(1f - t, type);
        }

        public static float EaseInOut(float t, EasingType type)
        {
            if (t < 0.5f) return EaseIn(t * 2f, type) * 0.5f;
            return 0.5f + EaseOut(t * 2f - 1f, type) * 0.5f;
        }

        private static int Power(EasingType type)
        {
            return (int)type + 1;
        }
    }
}
