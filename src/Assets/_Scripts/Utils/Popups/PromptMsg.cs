/*
 * Singleton toast message. ShowPromptMessage colours the box from ColorBucket by the error flag
 * and sets localized text. It then restarts a coroutine that slides the box from its current spot
 * to y=-50 over 0.2 s, holds it for the given duration, slides it back to the origin and hides it.
 */
using System.Collections;
using Core;
using Mathfxx;
using UnityEngine;

public class PromptMsg : MonoBehaviour
{
    [SerializeField] private UISprite MessageBox;
    [SerializeField] private UILabel MessageLabel;

    public static PromptMsg Instance { get; private set; }

    private void Awake()
    {
        // Each Awake overwrites Instance, so the most recently awakened component is the one used.
        Instance = this;

    }

    public void ShowPromptMessage(bool error = true, string content = "", string key = "", float duration = 2.0f)
    {
        MessageBox.color = error ? ColorList.Instance.ColorBucket[0] : ColorList.Instance.ColorBucket[1];
        // Empty content falls back to the "noconnection" key and its default text, and the passed
        // key is ignored.
        if (content == string.Empty)
        {
            Utils.LocalizeLabel(MessageLabel, "noconnection", "Unable to connect. Please try again later.");
        }
        else
        {
            Utils.LocalizeLabel(MessageLabel, key, content);
        }

        // A new message restarts the timer; the slide then begins from wherever the box currently
        // sits, even mid-animation.
        StopAllCoroutines();
        StartCoroutine(AnimatePopup(duration));
    }

    private IEnumerator AnimatePopup(float duration)
    {
        MessageBox.gameObject.SetActive(true);
        Transform _t = MessageBox.gameObject.transform;
        Vector3 finalPos = Vector3.up * -50f;
        Vector3 initialPos = _t.localPosition;
        float seconds = 0.2f;
        float t = 0.0f;

        while (t <= 1.0f)
        {
            t += Time.deltaTime / seconds;
            _t.localPosition = Vector3.Lerp(initialPos, finalPos, Easing.EaseOut(t, EasingType.Quadratic));
            yield return null;
        }
        _t.localPosition = finalPos;
        yield return new WaitForSeconds(duration);

        t = 0.0f;

        while (t <= 1.0f)
        {
            t += Time.deltaTime / seconds;
            // The box returns to the local origin rather than to its starting position, then is
            // hidden.
            _t.localPosition = Vector3.Lerp(finalPos, Vector3.zero, Easing.EaseOut(t, EasingType.Quadratic));
            yield return null;
        }
        _t.localPosition = Vector3.zero;

        MessageBox.gameObject.SetActive(false);
    }
}
