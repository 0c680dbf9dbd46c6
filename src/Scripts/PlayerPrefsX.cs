/*
 * Stores booleans in Unity PlayerPrefs as the integers 1 and 0; reading treats only 1 as true,
 * with an optional default for absent keys.
 */
using UnityEngine;

public static class PlayerPrefsX
{

	public static void SetBool (string name, bool value) {
	
			PlayerPrefs.SetInt(name, value ? 1 : 0);
	
	}


	public static bool GetBool (string name) {
		
		return PlayerPrefs.GetInt(name) == 1 ? true : false;
		
	}


	public static bool GetBool (string name, bool defaultValue) {
		if(PlayerPrefs.HasKey(name)) {
			return GetBool(name);
		}
		
		return defaultValue;
	}

}
