/*
 * Wraps PlayerPrefs string storage, logging each key and value through Core.Debug; Save writes
 * prefs to disk immediately, while Load returns defaultValue for absent keys.
 */
using UnityEngine;

using SimpleJSON;

public static class SaveLoadManager
{
	public static void Save(string key, string value)
	{
		Core.Debug.Log("SaveLoadManager.Save: key = {0}; value = {1}", key, value);
		
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}
	
	public static string Load(string key, string defaultValue = "")
	{
		string value = PlayerPrefs.GetString(key, defaultValue);
		
		Core.Debug.Log("SaveLoadManager.Load: key = {0}; value = {1}", key, value);
		
		return value;
	}
}
