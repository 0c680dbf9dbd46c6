// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TargetPanel : MonoBehaviour
{
    public static int TargetCount { get; set; }
    public bool TargetCompleted { get; }
    public UILabel[] TargetCountLabel { get; }
    public void InitTarget(int target, bool reset) => throw null;
    public void UpdateTargetCount(int amount) => throw null;
    public IEnumerator AnimateTargetIn() => throw null;
    public IEnumerator AnimateTargetOut() => throw null;
}
