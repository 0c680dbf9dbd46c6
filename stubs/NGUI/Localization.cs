// Stands in for NGUI's Localization and UILocalize: the game fills Localization.dictionary
// (key -> text in the chosen language); a UILocalize puts the text of its key on its label.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    public static bool localizationHasBeenSet;
    public static Dictionary<string, string> dictionary = new Dictionary<string, string>();

    public static bool Exists(string key)
    {
        return dictionary.ContainsKey(key);
    }

    // The text of key, or the key itself when it has none (as NGUI does).
    public static string Get(string key)
    {
        string text;
        return dictionary.TryGetValue(key, out text) ? text : key;
    }
}

public class UILocalize : MonoBehaviour
{
    public string key;

    private bool mStarted;

    void OnEnable()
    {
        if (mStarted) OnLocalize();
    }

    void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    // As NGUI: an empty key is the label's own text.
    void OnLocalize()
    {
        UILabel label = GetComponent<UILabel>();
        if (string.IsNullOrEmpty(key)) key = label.text;
        if (Localization.Exists(key)) label.text = Localization.Get(key);
    }
}
