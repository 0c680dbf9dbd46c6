/*
 * Runs the gameplay screen's entrance. One frame after Start it records the resting local
 * positions of four panels and parks them 600 units away: top panels and moves above, backdrops
 * below. StartTheGameAnimations slides them back in on a stagger, and AnimateTopPanelAway sends
 * the top panels off again. Before that first frame the saved positions are still zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameplayAnimator : MonoBehaviour {

    [SerializeField]
    private GameObject TopPanels;
    [SerializeField]
    private GameObject Backdrop;
    [SerializeField]
    private GameObject TilesBackdrop;
    [SerializeField]
    private GameObject Moves;
    [SerializeField]
    private UILabel Highscore;

    public static float TilesDropDelay = 4f;
    Vector3 POS_TopPanels;
    Vector3 POS_Backdrop;
    Vector3 POS_TilesBackdrop;
    Vector3 POS_Moves;
    Vector3 OffScreenTop;

    void Awake() {
        OffScreenTop = new Vector3(0,600,0);
        // Formats with thousands separators, e.g. 12345 shows as 12,345.
        Highscore.text = GameHub.Instance.UserProfile.HighScore.ToString("#,##0");
    }

    void Start () {
        StartCoroutine(CleanScreenAndSavePositions());
	}

    void TurnMeOff() {
        gameObject.SetActive(false);
    }

    public void StartTheGameAnimations() {
        StartCoroutine(AnimateObjectsEntrance());
    }

    IEnumerator CleanScreenAndSavePositions() {
        yield return null;

        POS_TopPanels = TopPanels.transform.localPosition;
        POS_Backdrop = Backdrop.transform.localPosition;
        POS_TilesBackdrop = TilesBackdrop.transform.localPosition;
        POS_Moves = Moves.transform.localPosition;

        TopPanels.transform.localPosition = OffScreenTop;
        Backdrop.transform.localPosition = -OffScreenTop;
        TilesBackdrop.transform.localPosition = -OffScreenTop;
        Moves.transform.localPosition = OffScreenTop;
    }

    IEnumerator AnimateObj(GameObject go, Vector3 to, float delay, float seconds, bool fromtop) {
        yield return new WaitForSeconds(delay);
        int upordown = 1;
        if (fromtop)
        {
            upordown = -1;
        }
        float t = 0;
        Vector3 from = go.transform.localPosition;
        float distance = Vector3.Distance(from, to);
        // The lerp target lies one full distance past to, above it unless fromtop; for a vertical
        // move in that direction, Berp's end value 0.5 lands exactly on to. E.g. from (0,600,0) to
        // (0,0,0) with fromtop aims at (0,-600,0), whose halfway point is the origin.
        Vector3 DeltaPos = Vector3.up * distance;
        while (t <= 1)
        {
            t += Time.deltaTime / seconds;
            go.transform.localPosition = Vector3.Lerp(from, to + DeltaPos*upordown, Mathfx.Berp(0f, 0.5f, t));
            yield return null;
        }

        // Snaps to the exact target, since the last step can leave the curve short of or past its
        // end value.
        go.transform.localPosition = to;
    }


    IEnumerator AnimateObjectsEntrance() {
        // From 0.4 s after the call: Backdrop starts at once, TilesBackdrop after 0.2 s, TopPanels
        // after 0.3 s (and lasts 0.3 s), Moves after 0.8 s; boosts are introduced 1.3 s after
        // these start.
        yield return new WaitForSeconds(0.4f);
        StartCoroutine(AnimateObj(Backdrop, POS_Backdrop, 0f, 0.6f, false));
        StartCoroutine(AnimateObj(TilesBackdrop, POS_TilesBackdrop, 0.2f, 0.6f, false));
        StartCoroutine(AnimateObj(Moves, POS_Moves, 0.8f, 0.6f, true));
        StartCoroutine(AnimateObj(TopPanels, POS_TopPanels, 0.3f, 0.3f, true));
        yield return new WaitForSeconds(1.3f);
        ScoreBoard.Instance.IntroduceGameBoosts();
    }

    public void AnimateTopPanelAway() {
        StartCoroutine(AnimateObj(TopPanels, OffScreenTop, 0.4f, 1f, false));
    }
}
