/*
 * Flashes a short glow behind a heart sprite, tinted from ColorList by the red flag, and puts the
 * heart's sprite back to "Heart" when the object is disabled. MsgBox calls Glow(false) when it
 * turns prize hearts into coins.
 */
using System.Collections;
using Mathfxx;
using UnityEngine;

public class HeartGlower : MonoBehaviour
{
    [SerializeField]
    UISprite glowSprite;

    UISprite heartSprite;

    void Awake()
    {
        heartSprite = GetComponent<UISprite>();
    }

    public void Glow(bool red = true)
    {
        // Unity cannot start a coroutine on an inactive object, so the glow is skipped in that
        // case.
        if(gameObject.activeSelf) StartCoroutine(GlowCoroutine(red));
    }

    void OnDisable()
    {
        // MsgBox swaps this sprite to "RewardIcon", so disabling restores it for reuse.
        heartSprite.spriteName = "Heart";
        gameObject.SetActive(false);
    }

    IEnumerator GlowCoroutine(bool red)
    {
        if(!red)
        {
            glowSprite.color = ColorList.Instance.ColorBucket[1];
        }
        else
            glowSprite.color = ColorList.Instance.ColorBucket[0];

        var seconds = 0.36f;
        var t = 0f;

        // Alpha eases from 0.5 down to 0 over 0.36 s. The assignment after the loop makes sure the
        // glow ends fully hidden.
        while(t <= 1.0f)
        {
            t += Time.deltaTime / seconds;
            glowSprite.alpha =
                Mathf.Lerp(0.5f, 0f, Easing.EaseOut(t, EasingType.Quadratic));
            yield return null;
        }

        glowSprite.alpha = 0f;
    }
}
