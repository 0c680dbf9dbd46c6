// Stands in for NGUI's widgets (UIWidget, UISprite, UILabel, UITexture): the values the game sets on them, no drawing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;

    private Transform mAnchor;
    private Vector3 mAnchorOffset;

    public Color color { get { return mColor; } set { mColor = value; } }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor = new Color(mColor.r, mColor.g, mColor.b, value); }
    }

    public int width { get { return mWidth; } set { mWidth = value; } }
    public int height { get { return mHeight; } set { mHeight = value; } }
    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    // As NGUI's UIWidget: whole-pixel position and unit scale. The sprite's own pixel size is not known here,
    // so width and height stay as they are.
    public void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        pos.x = System.MathF.Round(pos.x);
        pos.y = System.MathF.Round(pos.y);
        transform.localPosition = pos;
        Vector3 ls = transform.localScale;
        transform.localScale = new Vector3(ls.x < 0f ? -1f : 1f, ls.y < 0f ? -1f : 1f, 1f);
    }

    // The widget keeps its present place relative to t from now on, as NGUI's anchors keep it.
    public void SetAnchor(Transform t)
    {
        mAnchor = t;
        mAnchorOffset = transform.position - t.position;
    }

    protected void Update()
    {
        if (mAnchor != null) transform.position = mAnchor.position + mAnchorOffset;
    }
}

public class UISprite : UIWidget
{
    [SerializeField] private string mSpriteName;
    [SerializeField] private float mFillAmount = 1f;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = System.Math.Clamp(value, 0f, 1f); } }
}

public class UILabel : UIWidget
{
    [SerializeField] private string mText = "";
    [SerializeField] private Color mEffectColor = Color.black;

    public string text { get { return mText; } set { mText = value; } }
    public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
}

public class UITexture : UIWidget
{
    [SerializeField] private Texture mTexture;
    [SerializeField] private Rect mRect = new Rect(0f, 0f, 1f, 1f);

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
    public Rect uvRect { get { return mRect; } set { mRect = value; } }
}
