using SimpleJSON;
using UnityEngine;

public class LocationManager : MonoBehaviour
{
    /// The device's language (ISO code); the host sets it (--lang).
    public static string DeviceLanguage = "en";

    public static LocationManager Instance { get; private set; }

    private const string TranslationKey = "translation";

    private JSONNode _allTranslations;
    private JSONNode _translations;

    public bool IsLocalized
    {
        get { return _allTranslations[DeviceLanguage] != null; }
    }

    public bool IsTranslationAllowed
    {
        get { return PlayerPrefsX.GetBool(TranslationKey, true); }
        set
        {
            PlayerPrefsX.SetBool(TranslationKey, value);
            PlayerPrefs.Save();
        }
    }

    void Awake()
    {
        Instance = this;
        _allTranslations = JSON.Parse(Resources.Load<TextAsset>("Data/Translations").text);
        SetLanguage();
    }

    public void SetLanguage()
    {
        _translations = (IsLocalized && IsTranslationAllowed) ? _allTranslations[DeviceLanguage] : new JSONClass();
        Localization.dictionary.Clear();
        foreach (string key in ((JSONClass)_translations).Keys) Localization.dictionary[key] = _translations[key];
        Localization.localizationHasBeenSet = true;
    }

    /// The translation of key, or null when there is none (or translation is off).
    public string Translation(string key)
    {
        return _translations[key];
    }
}
