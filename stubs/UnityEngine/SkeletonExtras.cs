// SKELETON (compile-only, to be replaced): members beyond GAPS.md that the new code and the host may use.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Coroutine { }
    public class YieldInstruction { }
    public class TextAsset : Object { public TextAsset(string text) => throw null; public string text => throw null; }
    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; }
        public float pitch { get; set; }
        public bool loop { get; set; }
        public bool isPlaying => throw null;
        public void Play() => throw null;
        public void Stop() => throw null;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => throw null;
    }
    public struct Keyframe { public Keyframe(float time, float value) => throw null; public float time; public float value; }

    /// <summary>The host's part (not Unity API): what Unity's player does around the scripts.</summary>
    public static class EngineHost
    {
        /// <summary>Destroys everything, clears registries, prefs (in memory), time, input; for tests and start.</summary>
        public static void Reset() => throw null;
        /// <summary>Runs one frame of dt seconds (Starts, Updates, Invokes, coroutines, destroy queue, scene load).</summary>
        public static void Frame(float dt) => throw null;
        /// <summary>The pointer (mouse / one touch) in screen pixels, and whether it is pressed.</summary>
        public static void SetPointer(Vector3 screenPosition, bool pressed) => throw null;
        public static void SetScreen(int width, int height) => throw null;
        /// <summary>Resources.Load(path) builds the asset once with builder (kept out of the scene).</summary>
        public static void RegisterAsset(string path, Func<Object> builder) => throw null;
        /// <summary>SceneManager.LoadScene(name) runs builder after clearing the scene.</summary>
        public static void RegisterScene(string name, Action builder) => throw null;
        /// <summary>Folder of TextAssets: Resources.Load&lt;TextAsset&gt;(p) reads ResourcesFolder/p.json|.txt|.bytes.</summary>
        public static string ResourcesFolder { get; set; }
        /// <summary>The PlayerPrefs file: setting it loads the prefs from it; PlayerPrefs.Save writes it.</summary>
        public static string PrefsFile { get; set; }
        /// <summary>Sends OnApplicationQuit to every behaviour in the scene.</summary>
        public static void Quit() => throw null;
        /// <summary>The scene's root objects (active or not), in creation order.</summary>
        public static List<GameObject> SceneRoots => throw null;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name => throw null; }
    public static class SceneManager
    {
        public static void LoadScene(string name) => throw null;
        public static Scene GetActiveScene() => throw null;
    }
}
