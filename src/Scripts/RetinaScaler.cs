using UnityEngine;

public static class RetinaScaler
{
    /// UI units per screen pixel.
    public static float TempScaler
    {
        get
        {
            GameObject root = GameObject.Find("UI Root");
            return root != null ? (float)root.GetComponent<UIRoot>().manualHeight / Screen.height : 1f;
        }
    }
}
