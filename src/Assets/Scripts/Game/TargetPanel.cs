using System.Collections;
using UnityEngine;
using Mathfxx;

public class TargetPanel : MonoBehaviour
{
    public static int TargetCount { get; set; }

    public UILabel[] TargetCountLabel;

    Vector3 SavedScale;

    public bool TargetCompleted
    {
        get { return TargetCount <= 0; }
    }

    void Awake()
    {
        SavedScale = transform.localScale;
        transform.localScale = Vector3.zero;
    }

    public void InitTarget(int target, bool reset)
    {
        if (reset)
        {
            TargetCount = target;
        }
        RefreshLabels();
        StartCoroutine(AnimateTargetIn());
    }

    public void UpdateTargetCount(int amount)
    {
        TargetCount = Mathf.Max(TargetCount - amount, 0);
        RefreshLabels();
    }

    void RefreshLabels()
    {
        Core.Utils.RenameLabelArray(TargetCountLabel, TargetCount.ToString());
    }

    public IEnumerator AnimateTargetIn()
    {
        float t = 0;
        float seconds = 0.5f;
        while (t <= 1f)
        {
            t += Time.deltaTime / seconds;
            transform.localScale = Vector3.Lerp(Vector3.zero, SavedScale, Mathfx.Berp(0f, 1f, t));
            yield return null;
        }
        transform.localScale = SavedScale;
    }

    public IEnumerator AnimateTargetOut()
    {
        float t = 0;
        float seconds = 0.3f;
        while (t <= 1f)
        {
            t += Time.deltaTime / seconds;
            transform.localScale = Vector3.Lerp(SavedScale, Vector3.zero, Easing.EaseIn(t, EasingType.Quadratic));
            yield return null;
        }
        transform.localScale = Vector3.zero;
    }
}
