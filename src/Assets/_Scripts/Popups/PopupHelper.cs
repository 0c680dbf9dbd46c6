/*
 * Shared base for popup behaviours. It slides a popup's animator node in from below or out upward
 * with a sound, and can fade an optional back button along with it. It also loads prefabs from
 * Resources under a parent transform and plays a scale pulse on clicked buttons. The animations
 * are coroutines that advance a normalized t by Time.deltaTime / duration each frame until t
 * passes 1. LoadPrefab leaves its instance in objReturn, which LoadPopupPrefabAndReturnIt reads
 * right after the call.
 */
using System.Collections;
using Core;
using Mathfxx;
using UnityEngine;

public class PopupHelper : MonoBehaviour
{
    /// <summary>
    /// Holds the instance from the most recent successful LoadPrefab call; it stays null until one
    /// succeeds.
    /// </summary>
    private GameObject objReturn;

    /// <summary>
    /// Intro places the node 1200 units below centre and eases it up over 0.35 s. Outro moves it
    /// from centre to 1100 units up over 0.2 s and, when destroyOnOutro is set, destroys the
    /// GameObject this component sits on, not animatorNode.
    /// </summary>
    public IEnumerator AnimatePopUp(bool intro, GameObject animatorNode, GameObject backbutton = null, bool destroyOnOutro = true)
    {
        Transform _t = animatorNode.transform;

        if (intro)
        {
            SoundManager.Instance.PlaySfx(SoundManager.Clips.Goofy);
            if (backbutton != null)
            {
                // A zero-duration tween hides the back button at once, so it only fades in after
                // the slide finishes.
                TweenAlpha.Begin(backbutton, 0.0f, 0f, 0f);
            }

            Vector3 startPos = new Vector3(0, -1200f, 0);
            Vector3 to = Vector3.zero;
            _t.localPosition = startPos;
            // Two frames pass with the node parked offscreen before the first lerp step.
            yield return null;
            yield return null;

            float t = 0.0f;
            float seconds = 0.35f;

            // The lerp end is mirrored above the target: with a start of y=-1200 and a target of
            // 0, the end is +1200, so a curve value of 0.5 gives centre and values above 0.5
            // overshoot upward.
            float distance = Vector3.Distance(startPos, to);
            Vector3 DeltaPos = Vector3.up * distance;
            while (t <= 1.0f)
            {
                t += Time.deltaTime / seconds;
                _t.localPosition = Vector3.Lerp(startPos, to + DeltaPos, AnimationCurvesList.Instance.PopupIn.Evaluate(t));
                yield return null;
            }
            // The last loop step runs with t above 1, so the node is snapped exactly to centre
            // afterwards.
            _t.localPosition = to;
            if (backbutton != null)
            {
                TweenAlpha.Begin(backbutton, 0.5f, 1f, 0f);
            }
        }
        else
        {
            SoundManager.Instance.PlaySfx(SoundManager.Clips.GoofyReversed);
            if (backbutton != null)
            {
                TweenAlpha.Begin(backbutton, 0.3f, 0f, 0f);
            }

            Vector3 startPos = Vector3.zero;
            Vector3 to = new Vector3(0, 1100f, 0);
            float t = 0.0f;
            float seconds = 0.2f;

            while (t <= 1.0f)
            {
                t += Time.deltaTime / seconds;
                _t.localPosition = Vector3.Lerp(startPos, to, Easing.EaseIn(t, EasingType.Quartic));
                yield return null;
            }
            if (destroyOnOutro)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// IsPopup picks the Resources folder, "Prefabs/UI/Popups/" or "Prefabs/". When no prefab is
    /// found, only a warning is logged and nothing is instantiated.
    /// </summary>
    public void LoadPrefab(string prefabName, Transform nest, bool IsPopup = true)
    {
        Object obj;
        if (IsPopup)
        {
            obj = Resources.Load<GameObject>("Prefabs/UI/Popups/" + prefabName);
        }
        else
        {
            obj = Resources.Load<GameObject>("Prefabs/" + prefabName);
        }

        if (obj != null)
        {
            GameObject goInstance = (GameObject)Instantiate(obj);
            goInstance.transform.parent = nest;
            goInstance.transform.localScale = Vector3.one;
            // Strips Unity's clone suffix so the instance name matches the prefab, e.g.
            // "CollectionPopup(Clone)" becomes "CollectionPopup".
            goInstance.name = goInstance.name.Replace("(Clone)", string.Empty).Trim();

            objReturn = goInstance;
        }
        else
        {
            Core.Debug.LogWarning("PREFAB NOT FOUND: " + prefabName);
        }
    }

    public GameObject LoadPopupPrefabAndReturnIt(string prefabName, Transform nest, bool IsPopup = true)
    {
        LoadPrefab(prefabName, nest, IsPopup);
        return objReturn;
    }

    public void AnimateButtonClick(GameObject go, int intensity = 2)
    {
        StartCoroutine(AnimateButtonClickCoroutine(go, intensity));
    }

    private IEnumerator AnimateButtonClickCoroutine(GameObject go, int intensity)
    {
        Transform _t = go.transform;
        float t = 0.0f;
        float seconds = 0.25f;

        // The default intensity of 2 pulses the scale from 0.8 to 1.2 along the ButtonScale curve
        // over 0.25 s, then sets it back to 1.
        Vector3 startScale = Vector3.one * (1f - intensity * 0.1f);
        Vector3 endScale = Vector3.one * (1f + intensity * 0.1f);
        while (t <= 1.0f)
        {
            t += Time.deltaTime / seconds;
            // Checked every frame so the coroutine keeps running without touching the transform if
            // the button is destroyed during the pulse.
            if (_t != null)
            {
                _t.localScale = Vector3.Lerp(startScale, endScale, AnimationCurvesList.Instance.ButtonScale.Evaluate(t));
            }
            yield return null;
        }
        if (_t != null)
        {
            _t.localScale = Vector3.one;
        }
    }
}
