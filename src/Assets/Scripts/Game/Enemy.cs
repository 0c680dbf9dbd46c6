/*
 * Three target goals, each limited to 0–100 in the Inspector.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {

	public Target[] TargetArray = new Target[3];

    [System.Serializable]
    public class Target
    {
        [Range(0, 100)]
        public int TargetGoal = 0;
    }
}
