/*
 * Scrolls a background texture by shifting its UV x offset every frame while enabled, reading the
 * static ScrollSpeed each frame so one assignment affects every instance.
 */
using UnityEngine;
using System.Collections;

public class BGscroller : MonoBehaviour
{

	[SerializeField] UITexture bg;
	public static float SpeedSlowMo = 0.0005f;
	public static float SpeedNormal = 0.03f;
	public static float ScrollSpeed = SpeedNormal;
	[SerializeField] bool AnimateBG = true;

	void OnEnable() {		
				StartCoroutine ("ScrollBG");
	}

	void OnDisable() {
		
		StopCoroutine ("ScrollBG");
	}

	//Ienumerator method to scrl background.
	//Returns IEnumerator
	IEnumerator ScrollBG() 
	{
		yield return null; 
		while(AnimateBG) {
			// The offset wraps into [0,1) and width 2 repeats the texture, e.g. 0.99 + 0.03 gives
			// 0.02.
			bg.uvRect = new Rect((bg.uvRect.x + ScrollSpeed)%1f,0,2,1);
			yield return null;
		}
		
	}
}
