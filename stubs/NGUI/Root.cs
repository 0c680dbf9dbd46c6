// Stands in for NGUI's UIRoot, NGUITools and UIScrollView.
using UnityEngine;

// Keeps its scale at 2/manualHeight, so that UI units are pixels of a screen manualHeight tall.
public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;

    void Awake() { UpdateScale(); }
    void Start() { UpdateScale(); }
    void Update() { UpdateScale(); }

    private void UpdateScale()
    {
        transform.localScale = Vector3.one * (2f / manualHeight);
    }
}

public static class NGUITools
{
    // The nearest object at or above go that holds the UIRoot, else the topmost one.
    public static GameObject GetRoot(GameObject go)
    {
        Transform t = go.transform;
        while (t.GetComponent<UIRoot>() == null && t.parent != null) t = t.parent;
        return t.gameObject;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localEulerAngles = Vector3.zero;
        t.localScale = Vector3.one;
        return go;
    }
}

// Nothing drags the view here, so ResetPosition puts it back where it was at its start.
public class UIScrollView : MonoBehaviour
{
    private bool mHasStart;
    private Vector3 mStart;

    void Start() { RememberStart(); }

    public void ResetPosition()
    {
        RememberStart();
        transform.localPosition = mStart;
    }

    private void RememberStart()
    {
        if (mHasStart) return;
        mHasStart = true;
        mStart = transform.localPosition;
    }
}
