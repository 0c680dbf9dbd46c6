// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationCurvesList
{
    public static AnimationCurvesList Instance { get; }
    public AnimationCurve ArmWaving { get; }
    public AnimationCurve ButtonScale { get; }
    public AnimationCurve Coserp { get; }
    public AnimationCurve Coserpier { get; }
    public AnimationCurve DoplerFX { get; }
    public AnimationCurve Drop { get; }
    public AnimationCurve FlyingCollectionFXPos { get; }
    public AnimationCurve Hail { get; }
    public AnimationCurve LegMovement { get; }
    public AnimationCurve PopupIn { get; }
    public AnimationCurve Sinerp { get; }
    public AnimationCurve Slots { get; }
    public AnimationCurve SquishyScale { get; }
    public AnimationCurve VertMovement { get; }
}
