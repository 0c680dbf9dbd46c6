// Stands in for Unity's static services: Time, Screen, Input, Random, Application, Debug, PlayerPrefs, Resources;
// and the plain assets TextAsset and Texture.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
    }

    /// <summary>The host's pointer; Down only in the frame of the press, Up only in the frame of the release.</summary>
    public static class Input
    {
        internal static bool hostPressed, held, wasHeld;

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;

        internal static void BeginFrame()
        {
            wasHeld = held;
            held = hostPressed;
        }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) => rng = new System.Random(seed);
        public static float value => (float)rng.NextDouble();
        /// <summary>max exclusive.</summary>
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    /// <summary>Unity's console: standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    /// <summary>Ints and strings (all the game keeps); Save() writes them as JSON to EngineHost.PrefsFile.</summary>
    public static class PlayerPrefs
    {
        internal sealed class Data
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        internal static Data data = new Data();

        public static void SetInt(string key, int value) { DeleteKey(key); data.ints[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); data.strings[key] = value; }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => data.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => data.ints.ContainsKey(key) || data.strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            data.ints.Remove(key);
            data.strings.Remove(key);
        }

        public static void DeleteAll() => data = new Data();

        public static void Save()
        {
            if (EngineHost.PrefsFile != null) File.WriteAllText(EngineHost.PrefsFile, JsonSerializer.Serialize(data));
        }

        internal static void Load(string file) => data = JsonSerializer.Deserialize<Data>(File.ReadAllText(file));
    }

    /// <summary>Host-registered assets (built once, out of the scene), or TextAssets from EngineHost.ResourcesFolder.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var asset = Engine.LoadAsset(path);
            if (asset is null && typeof(T).IsAssignableFrom(typeof(TextAsset))) asset = ReadText(path);
            if (asset is T t) return t;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return go.GetComponent<T>();
            return null;
        }

        static TextAsset ReadText(string path)
        {
            foreach (var ext in new[] { ".json", ".txt", ".bytes" })
            {
                var file = EngineHost.ResourcesFolder + "/" + path + ext;
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Texture : Object { }
}
