/*
 * Plays a one-second pop-up that shows a number at a given position, tinted by colour value.
 * AnimateNumberFeedback reads the public fields quantity, cValue and position when it starts, so
 * they must be set first; cValue indexes the ColorList arrays. At the end the object deactivates
 * itself and clears inUse, which is how FeedbackFX knows it is free again.
 */
using Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FeedbackNumber : MonoBehaviour {

    #region members
    [HideInInspector]
    public int quantity;
    [HideInInspector]
    public int cValue;
    [HideInInspector]
    public Vector3 position;
    [HideInInspector]
    public bool inUse;
    [SerializeField]
    private UISprite feedbackAlpha;
    [SerializeField]
    private UISprite feedbackGlow;
    [SerializeField]
    private UISprite feedbackCircle;
    [SerializeField]
    private UILabel feedbackLabel;

    [SerializeField]         
    private AnimationCurve ScalingCurve;
    [SerializeField]
    private AnimationCurve AlphaCurve;
    [SerializeField]
    private AnimationCurve SlidingCurve;

    #endregion

    #region methods

    public IEnumerator AnimateNumberFeedback() {
        float t = 0;
        float seconds = 1f;
        gameObject.SetActive(true);
        feedbackLabel.text = quantity.ToString();
        feedbackLabel.color = ColorList.Instance.TargetColorsDarker[cValue];
        feedbackGlow.color = ColorList.Instance.TargetColorsLight[cValue];
        feedbackCircle.color = ColorList.Instance.TargetColorsLight[cValue];
        feedbackCircle.alpha = 0.2f;

        gameObject.transform.position = position;
        // The pop-up rises 0.15 units while growing from zero to a size set by the quantity.
        Vector3 finalpos = position + Vector3.up * 0.15f;
        Vector3 finalscale = Vector3.one * CalculateScale(quantity);

        while (t <= 1)
        {
            t += Time.deltaTime / seconds;
            transform.position = Vector3.Lerp(position, finalpos, SlidingCurve.Evaluate(t));
            transform.localScale = Vector3.Lerp(Vector3.zero, finalscale, ScalingCurve.Evaluate(t));
            feedbackAlpha.alpha = AlphaCurve.Evaluate(t);
            // The label grows from 70% and the circle from 30% of full size, each on its own
            // easing, inside the parent's growth.
            feedbackLabel.transform.localScale = Vector3.Lerp(Vector3.one * 0.7f, Vector3.one, Mathfx.Coserp(0f, 1f, t));
            feedbackCircle.transform.localScale = Vector3.Lerp(Vector3.one * 0.3f, Vector3.one, Mathfx.Sinerp(0f, 1f, t));
            yield return null;
        }
        this.gameObject.SetActive(false);
        inUse = false;
    }

    /// <summary>
    /// Larger counts give larger pop-ups: 0–3 give 1.5, 4–6 give 1.7, 7–9 give 2, 10–13 give 2.3,
    /// and 14 and up give 2.6; e.g. quantity 8 returns 2.
    /// </summary>
    float CalculateScale(int quantity) {
        if (quantity < 4)
        {
            return 1.5f;
        }else if (quantity < 7)
        {
            return 1.7f;
        }
        else if (quantity < 10)
        {
            return 2f;
        }
        else if (quantity < 14)
        {
            return 2.3f;
        }
        else{
            return 2.6f;
        }
    }

    #endregion
}
