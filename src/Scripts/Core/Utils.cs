// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    public static class Utils
    {
        public static GameObject FindObject(GameObject parent, string name) => throw null;
        public static T FindComponentUnder<T>(GameObject parent, string name) => throw null;
        public static void LocalizeLabel(UILabel label, string key, string defaultText) => throw null;
        public static void RenameLabelArray(UILabel[] labels, string text) => throw null;
        public static string ToRoman(int number) => throw null;
    }
}
