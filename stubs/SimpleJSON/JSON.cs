// Stands in for SimpleJSON's JSON.Parse, reading through System.Text.Json's JsonDocument.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        // Null for empty or invalid text. Numbers and true/false become string leaves of their text; JSON null, a C# null.
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrEmpty(aJSON)) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(aJSON)) return FromElement(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static JSONNode FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass obj = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = FromElement(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    JSONArray arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) arr.Add(FromElement(item));
                    return arr;
                case JsonValueKind.String:
                    return new JSONData(e.GetString());
                case JsonValueKind.Null:
                    return null;
                default:
                    return new JSONData(e.GetRawText());
            }
        }
    }
}
