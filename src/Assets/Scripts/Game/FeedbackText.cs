/*
 * Slides a praise or move-warning banner in from its scene position to the shuffle meetup point,
 * holds it there, then lifts and fades it. Start records both positions, so either
 * ShowFeedbackText overload needs Start to have run. Every show starts again from OffScreenPos, so
 * a new call snaps the banner back even though the previous one ended 0.4 units above centre. Only
 * the main label's alpha is animated; the shadow label only has its text set.
 */
using Mathfxx;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FeedbackText : MonoBehaviour
{
    #region members
    [SerializeField]
    private UILabel FeedbackLabel;
    [SerializeField]
    private UILabel FeedbackLabelShadow;

    [SerializeField]
    private AnimationCurve ScaleCurve;

    private Vector3 OffScreenPos;
    private Vector3 CenterScreenPos;

    /// <summary>
    /// Four lists of seven phrases each; one list is picked at random per show and indexed by
    /// content level 0 to 6.
    /// </summary>
    private readonly string[] FeedbackList1 = { "Bravo!", "Juicy!", "Muy Bueno!!", "Magnifique!!", "Exquisite!!!", "FANTASTIC!!!", "EXTRAORDINARY!!!!" };
    private readonly string[] FeedbackList2 = { "Ace!", "Admirable!", "Praiseworthy!!", "Barbaric!!", "FORMIDABLE!!!", "MARVELOUS!!!", "LEGENDARY!!!!" };
    private readonly string[] FeedbackList3 = { "Dope!", "Legit!", "Glorious!!", "Nooice!!", "BRILLIANT!!!", "STELLAR!!!", "DAAAAYYUM!!!!"};
    private readonly string[] FeedbackList4 = { "Noice!", "Sublime!", "Astounding!!", "Magnificent!!", "IMPECCABLE!!!", "STUPENDOUS!!!", "MAGISTERIAL!!!!" };

    public static FeedbackText Instance { get; private set; }
    #endregion
    #region methods

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        OffScreenPos = gameObject.transform.position;
        CenterScreenPos = GameManager.Instance.ShuffleMeetupLocation.position;
        FeedbackLabel.alpha = 0;
    }

    public IEnumerator ShowFeedbackText(int contentLevel) {

        // Each list has a 25% chance: values below 0.25, 0.5 and 0.75 select lists 1, 2 and 3, and
        // anything else selects list 4.
        float random = UnityEngine.Random.value;
        string[] FeedbackList;

        if (random < 0.25)
        {
            FeedbackList = FeedbackList1;
        }
        else if (random < 0.5f)
        {
            FeedbackList = FeedbackList2;
        }
        else if (random < 0.75f)
        {
            FeedbackList = FeedbackList3;
        }
        else
        {
            FeedbackList = FeedbackList4;
        }

        // Levels above 6 reuse the last phrase, e.g. level 9 shows index 6 with the key feedback6.
        contentLevel = Mathf.Min(contentLevel, 6);

        Core.Utils.LocalizeLabel(FeedbackLabel, "feedback" + contentLevel.ToString(), FeedbackList[contentLevel]);   
        Core.Utils.LocalizeLabel(FeedbackLabelShadow, "feedback" + contentLevel.ToString(), FeedbackList[contentLevel]);    

        float seconds = 0.5f;
        float t = 0;

        // Half-second entrance: a quintic ease-out slide, a squash from SquishyY to SquishyX along
        // ScaleCurve, and a quadratic fade-in.
        while (t <= 1)
        {
            t += Time.deltaTime / seconds;
            gameObject.transform.position = Vector3.Lerp(OffScreenPos, CenterScreenPos, Easing.EaseOut(t, EasingType.Quintic));
            gameObject.transform.localScale = Vector3.Lerp(Vector3x.SquishyY, Vector3x.SquishyX, ScaleCurve.Evaluate(t));
            FeedbackLabel.alpha = Easing.EaseOut(t, EasingType.Quadratic);
            yield return null;
        }

        // Levels 0 to 2 play Yes, and higher levels play Yay.
        if (contentLevel<3)
        {
            SoundManager.Instance.PlaySfx(SoundManager.Clips.Yes, true, SoundManager.Sources.SFX);
        }
        else
        {
            SoundManager.Instance.PlaySfx(SoundManager.Clips.Yay, true, SoundManager.Sources.SFX);
        }

        // The banner holds at centre for 0.6 seconds, then spends half a second rising 0.4 units
        // while fading out.
        yield return new WaitForSeconds(0.6f);

        t = 0;

        while (t <= 1)
        {
            t += Time.deltaTime / seconds;
            gameObject.transform.position = Vector3.Lerp(CenterScreenPos, CenterScreenPos + Vector3.up * 0.4f, Easing.EaseIn(t, EasingType.Quadratic));
            FeedbackLabel.alpha = Easing.EaseIn(1f - t, EasingType.Quadratic);
            yield return null;
        }
        // Sets alpha to exactly zero, since t can pass 1 on the last frame.
        FeedbackLabel.alpha = 0;
    }

    public IEnumerator ShowFeedbackText(string key)
    {
        // Saved so the red tint used for the out-of-moves message can be undone at the end.
        Color savedfColor = FeedbackLabel.color;
        string msg = "OUT OF MOVES";
        // A key containing "last" shows LAST MOVE!!! in the current colour; any other key shows
        // OUT OF MOVES in light red (255, 98, 98).
        if (key.Contains("last"))
        {
            msg = "LAST MOVE!!!";
        }
        else
        {
            FeedbackLabel.color = new Color(1, 98f / 255f, 98f / 255f);
        }
        Core.Utils.LocalizeLabel(FeedbackLabel, key, msg);
        Core.Utils.LocalizeLabel(FeedbackLabelShadow, key, msg); 

        float seconds = 0.5f;
        float t = 0;

        while (t <= 1)
        {
            t += Time.deltaTime / seconds;
            gameObject.transform.position = Vector3.Lerp(OffScreenPos, CenterScreenPos, Easing.EaseOut(t, EasingType.Quintic));
            gameObject.transform.localScale = Vector3.Lerp(Vector3x.SquishyY, Vector3x.SquishyX, ScaleCurve.Evaluate(t));
            FeedbackLabel.alpha = Easing.EaseOut(t, EasingType.Quadratic);
            yield return null;
        }

        // Same motion as the praise banner, but held for 0.8 seconds and with no sound.
        yield return new WaitForSeconds(0.8f);

        t = 0;

        while (t <= 1)
        {
            t += Time.deltaTime / seconds;
            gameObject.transform.position = Vector3.Lerp(CenterScreenPos, CenterScreenPos + Vector3.up * 0.4f, Easing.EaseIn(t, EasingType.Quadratic));
            FeedbackLabel.alpha = Easing.EaseIn(1f - t, EasingType.Quadratic);
            yield return null;
        }
        FeedbackLabel.alpha = 0;
        FeedbackLabel.color = savedfColor;
    }
    #endregion

}
