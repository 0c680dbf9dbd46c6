using UnityEngine;

namespace Core
{
    public static class Utils
    {
        private static readonly int[] RomanValues = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
        private static readonly string[] RomanNumerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

        /// A descendant of parent named name, inactive ones too (depth first).
        public static GameObject FindObject(GameObject parent, string name)
        {
            Transform t = parent.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                GameObject child = t.GetChild(i).gameObject;
                if (child.name == name) return child;
                GameObject found = FindObject(child, name);
                if (found != null) return found;
            }
            return null;
        }

        public static T FindComponentUnder<T>(GameObject parent, string name)
        {
            GameObject go = FindObject(parent, name);
            return go != null ? go.GetComponent<T>() : default(T);
        }

        public static void LocalizeLabel(UILabel label, string key, string defaultText)
        {
            string translation = LocationManager.Instance.Translation(key);
            label.text = string.IsNullOrEmpty(translation) ? defaultText : translation;
        }

        public static void RenameLabelArray(UILabel[] labels, string text)
        {
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].text = text;
            }
        }

        public static string ToRoman(int number)
        {
            string roman = string.Empty;
            for (int i = 0; i < RomanValues.Length; i++)
            {
                while (number >= RomanValues[i])
                {
                    roman += RomanNumerals[i];
                    number -= RomanValues[i];
                }
            }
            return roman;
        }
    }
}
