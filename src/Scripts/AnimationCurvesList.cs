using UnityEngine;

/// The game's shared curves (scene values; these are their defaults).
public class AnimationCurvesList : MonoBehaviour
{
    public static AnimationCurvesList Instance { get; private set; }

    // eases 0 → 1
    public AnimationCurve Sinerp = Curve(0f, 0f, 0.25f, 0.383f, 0.5f, 0.707f, 0.75f, 0.924f, 1f, 1f);
    public AnimationCurve Coserp = Curve(0f, 0f, 0.25f, 0.076f, 0.5f, 0.293f, 0.75f, 0.617f, 1f, 1f);
    public AnimationCurve Coserpier = Curve(0f, 0f, 0.25f, 0.016f, 0.5f, 0.125f, 0.75f, 0.42f, 1f, 1f);
    public AnimationCurve FlyingCollectionFXPos = Curve(0f, 0f, 0.3f, 0.15f, 0.7f, 0.85f, 1f, 1f);
    // falls to 1, bounces, lands at 1
    public AnimationCurve Drop = Curve(0f, 0f, 0.5f, 1f, 0.7f, 0.85f, 0.85f, 1f, 0.93f, 0.96f, 1f, 1f);
    // Lerp between two ends with the target midway: overshoots and settles at 0.5
    public AnimationCurve PopupIn = Curve(0f, 0f, 0.6f, 0.55f, 0.8f, 0.48f, 1f, 0.5f);
    public AnimationCurve ButtonScale = Curve(0f, 0f, 0.4f, 1f, 0.7f, 0.35f, 1f, 0.5f);
    public AnimationCurve SquishyScale = Curve(0f, 0f, 0.2f, 1f, 0.45f, 0.2f, 0.7f, 0.65f, 1f, 0.5f);
    // out and back 0 → 1 → 0 (loops, pulses, pass-bys)
    public AnimationCurve DoplerFX = Curve(0f, 0f, 0.25f, 1f, 0.6f, 1f, 1f, 0f);
    public AnimationCurve Slots = Curve(0f, 0f, 0.25f, 0.7f, 0.5f, 1f, 0.75f, 0.7f, 1f, 0f);
    public AnimationCurve VertMovement = Curve(0f, 0f, 0.25f, 0.7f, 0.5f, 1f, 0.75f, 0.7f, 1f, 0f);
    public AnimationCurve LegMovement = Curve(0f, 0f, 0.25f, 0.7f, 0.5f, 1f, 0.75f, 0.7f, 1f, 0f);
    public AnimationCurve ArmWaving = Curve(0f, 0f, 0.25f, 0.7f, 0.5f, 1f, 0.75f, 0.7f, 1f, 0f);
    public AnimationCurve Hail = Curve(0f, 0f, 0.2f, 1f, 0.8f, 1f, 1f, 0f);

    void Awake()
    {
        Instance = this;
    }

    /// A curve through the (time, value) pairs.
    static AnimationCurve Curve(params float[] points)
    {
        Keyframe[] keys = new Keyframe[points.Length / 2];
        for (int i = 0; i < keys.Length; i++)
        {
            keys[i] = new Keyframe(points[2 * i], points[2 * i + 1]);
        }
        return new AnimationCurve(keys);
    }
}
