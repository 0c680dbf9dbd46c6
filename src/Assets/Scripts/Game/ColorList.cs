/*
 * Scene-wide palette reached through Instance; FeedbackNumber indexes these arrays by a tile
 * colour value.
 */
using UnityEngine;

public class ColorList : MonoBehaviour {

    public Color[] TargetColorsLight;
    public Color[] TargetColorsDarker;
    public Color[] TargetColorsSmoke;
    public Color[] BackdropColor;
    public Color[] ColorBucket;
    public static ColorList Instance { get; private set; }

    void Awake() {
        Instance = this;
    }
}
