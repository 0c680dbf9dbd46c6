// SKELETON (compile-only, to be replaced)
// Minimal skeleton of the NGUI API exactly as used by /work/main/src (global namespace, as in real NGUI).
// UIWidget is never named by the callers; it is the common base (as in NGUI) of the members used on UISprite/UILabel/UITexture.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color { get; set; }
    public float alpha { get; set; }
    public int width { get; set; }
    public int height { get; set; }
    public Vector2 localSize ;
    public void MakePixelPerfect() => throw null;
    public void SetAnchor(Transform t) => throw null;
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; }
    public float fillAmount { get; set; }
}

public class UILabel : UIWidget
{
    public string text { get; set; }
    public Color effectColor { get; set; }
}

public class UITexture : UIWidget
{
    public Texture mainTexture { get; set; }
    public Rect uvRect { get; set; }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
}

public class EventDelegate
{
    public delegate void Callback();
    public static void Set(List<EventDelegate> list, Callback callback) => throw null;
}

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Loop, PingPong }
    public AnimationCurve animationCurve;
    public Style style;
    public float delay;
    public float duration;
    public void ResetToBeginning() => throw null;
    public void PlayForward() => throw null;
}

public class TweenAlpha : UITweener
{
    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f) => throw null;
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) => throw null;
}

public class TweenScale : UITweener
{
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale) => throw null;
}

public class TweenColor : UITweener
{
    public static TweenColor Begin(GameObject go, float duration, Color color) => throw null;
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight;
}

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition() => throw null;
}

public class UILocalize : MonoBehaviour ;

public static class Localization
{
    public static bool localizationHasBeenSet;
}

public static class NGUITools
{
    public static GameObject GetRoot(GameObject go) => throw null;
    public static GameObject AddChild(GameObject parent, GameObject prefab) => throw null;
}
