// Stands in for the iCloud key-value store: string values by key, kept in the JSON file that the host
// names in File (setting File loads it; null keeps them in memory only). Save writes the file.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Services
{
    public static class CloudKeyValueStore
    {
        private static string file;
        private static Dictionary<string, string> values = new Dictionary<string, string>();

        public static string File
        {
            get { return file; }
            set
            {
                file = value;
                values = file != null && System.IO.File.Exists(file)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(file))
                    : new Dictionary<string, string>();
            }
        }

        public static bool Has(string key) => values.ContainsKey(key);

        public static string Get(string key) => values.TryGetValue(key, out string value) ? value : null;

        public static void Set(string key, string value) => values[key] = value;

        public static void Save()
        {
            if (file != null) System.IO.File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
    }
}
