/*
 * Flies a pooled target icon from a board position to the first target-count label, then adds one
 * to the target panel's count. Start builds a hundred inactive copies of CollectionObj as
 * children, and any copy that is inactive in the hierarchy can be reused. Each run of
 * AnimateCollectionTile lowers GameManager.AnimatingTargetCounter exactly once on every path,
 * including when the panel is already complete or no copy is free.
 */
using Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectionFX : MonoBehaviour {

    public static CollectionFX Instance { get; private set; }

    [SerializeField]
    private GameObject CollectionObj;
    [SerializeField]         
    private AnimationCurve FlyingScaleCurve;
    [SerializeField]
    private AnimationCurve AlphaCurve;


    /// <summary>
    /// Filled in Start, so AnimateCollectionTile depends on Start having run first.
    /// </summary>
    private List<GameObject> CollectionPool;
    private int PoolSize = 100;

    private void Awake() {
        Instance = this;
    }

    private void Start() {
        CreatePool();
    }

    private void CreatePool() {
        CollectionPool = new List<GameObject>();
        for (int i = 0; i < PoolSize; i++)
        {
            GameObject pooledObj = Instantiate(CollectionObj);
            pooledObj.transform.parent = this.gameObject.transform;
            pooledObj.transform.localScale = Vector3.one;
            pooledObj.SetActive(false);

            CollectionPool.Add(pooledObj);
        }
    }

    /// <summary>
    /// Scans in order for the first inactive copy and returns null with a warning when all 100 are
    /// in flight.
    /// </summary>
    private GameObject FindFXObj() {
        for (int i = 0; i < CollectionPool.Count; i++)
        {
            if (!CollectionPool[i].activeInHierarchy)
            {
                return CollectionPool[i];
            }
        }
        Core.Debug.LogWarning("POOL IS FULL");
        return null;
    }


    public IEnumerator AnimateCollectionTile(int cValue, Vector3 from, float delay) {
        TargetPanel panel = LevelManager.Instance.TargetPanel;
        if (!panel.TargetCompleted)
        {
            GameObject FXobj = FindFXObj();
            if (FXobj == null)
            {
                Core.Debug.LogWarning("COLLECTION POOL IS EMPTY!");
                GameManager.Instance.AnimatingTargetCounter--;
                yield break;
            }
            float t = 0;
            // The delay is never waited on; it only lengthens the flight, e.g. a delay of 0.4
            // gives 1.2 seconds.
            float seconds = 1f + (delay / 2f);
            Vector3 to = panel.TargetCountLabel[0].transform.position;
            Vector3 savedScale = FXobj.transform.localScale;

            FXobj.SetActive(true);

            // Values 0 to 3 pick the matching icon; any other value keeps whatever sprite the
            // reused copy last had.
            switch (cValue) {
                case 0:
                    FXobj.GetComponent<UISprite>().spriteName = "TargetIcon01";
                    break;
                case 1:
                    FXobj.GetComponent<UISprite>().spriteName = "TargetIcon02";
                    break;
                case 2:
                    FXobj.GetComponent<UISprite>().spriteName = "TargetIcon03";
                    break;
                case 3:
                    FXobj.GetComponent<UISprite>().spriteName = "TargetIcon04";
                    break;
                default:
                    break;
            }

            UISprite icon = FXobj.GetComponent<UISprite>();

            AnimationCurve curve = AnimationCurvesList.Instance.FlyingCollectionFXPos;

            // t grows by this frame's share of seconds, so position, scale (up to 1.5 times the
            // starting scale) and alpha follow their curves across the flight.
            while (t <= 1)
            {
                t += Time.deltaTime / seconds;
                FXobj.transform.position = Vector3.Lerp(from, to, curve.Evaluate(t));
                FXobj.transform.localScale = Vector3.Lerp(savedScale, savedScale * 1.5f, FlyingScaleCurve.Evaluate(t));
                icon.alpha = AlphaCurve.Evaluate(t);
                yield return null;
            }
            // Deactivating puts the copy back in the pool before the count is credited.
            FXobj.SetActive(false);
            panel.UpdateTargetCount(1);
            SoundManager.Instance.PlaySfx(SoundManager.Clips.TileCollection, false, SoundManager.Sources.SFX);
        }
        GameManager.Instance.AnimatingTargetCounter--;
    }




}
