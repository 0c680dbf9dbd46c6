/*
 * Keeps ten inactive FeedbackNumber copies under this object, built in Start, and hands out a free
 * one on request.
 */
using Core;
using System.Collections.Generic;
using UnityEngine;

public class FeedbackFX : MonoBehaviour {

    #region members
    
    public FeedbackNumber FeedbackNumberOBJ;
 
    private List<GameObject> CollectionPool;
    private int PoolSize = 10;

    #endregion

    #region methods

    void Start () {
        CreatePool();
    }

    private void CreatePool()
    {
        CollectionPool = new List<GameObject>();
        for (int i = 0; i < PoolSize; i++)
        {
            GameObject pooledObj = Instantiate(FeedbackNumberOBJ.gameObject);
            pooledObj.transform.parent = this.gameObject.transform;
            pooledObj.transform.localScale = Vector3.one;
            pooledObj.SetActive(false);

            CollectionPool.Add(pooledObj);
        }
    }

    /// <summary>
    /// A copy counts as free only when its inUse flag is clear and it is inactive; FeedbackNumber
    /// clears inUse when its animation ends. Returns null with a warning if all ten are busy.
    /// </summary>
    public GameObject FindFXObj() {
        for (int i = 0; i < CollectionPool.Count; i++)
        {
            if (!CollectionPool[i].GetComponent<FeedbackNumber>().inUse && !CollectionPool[i].activeInHierarchy)
            {
                return CollectionPool[i];
            }
        }
        UnityEngine.Debug.LogWarning("POOL IS FULL");
        return null;
    }

    #endregion
}
