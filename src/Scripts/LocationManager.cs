// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LocationManager
{
    public static LocationManager Instance { get; }
    public bool IsLocalized { get; }
    public bool IsTranslationAllowed { get; set; }
    public void SetLanguage() => throw null;
}
