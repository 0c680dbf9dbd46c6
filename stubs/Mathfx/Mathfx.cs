// Stands in for Mathfx, a third-party interpolation helper that is not available: a small working one
// written from its names (Lerp, Sinerp = ease out with sin, Coserp = ease in with cos, Berp = boing overshoot).
using System;

public static class Mathfx
{
    public static float Lerp(float start, float end, float value)
    {
        return (1f - value) * start + value * end;
    }

    public static float Sinerp(float start, float end, float value)
    {
        return Lerp(start, end, MathF.Sin(value * MathF.PI * 0.5f));
    }

    public static float Coserp(float start, float end, float value)
    {
        return Lerp(start, end, 1f - MathF.Cos(value * MathF.PI * 0.5f));
    }

    // Overshoots the end and settles on it with a shrinking wobble; 0 at value 0, end at value 1.
    public static float Berp(float start, float end, float value)
    {
        value = Math.Clamp(value, 0f, 1f);
        value = (MathF.Sin(value * MathF.PI * (0.2f + 2.5f * value * value * value)) * MathF.Pow(1f - value, 2.2f) + value)
                * (1f + 1.2f * (1f - value));
        return start + (end - start) * value;
    }
}
