// Stands in for Unity's player loop: the host's API (EngineHost) and the life cycle, frame, coroutine, destroy and scene core (Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's part (not Unity API): what Unity's player does around the scripts.</summary>
    public static class EngineHost
    {
        static string prefsFile;

        /// <summary>Destroys everything (no messages); clears registries, prefs (in memory), time, input, invokes, coroutines, pending loads.</summary>
        public static void Reset() => Engine.Reset();

        /// <summary>Runs one frame of dt seconds (Starts, Updates, Invokes, coroutines, destroy queue, scene load).</summary>
        public static void Frame(float dt) => Engine.Frame(dt);

        /// <summary>The pointer (mouse / one touch) in screen pixels, and whether it is pressed; the next frame sees the edge.</summary>
        public static void SetPointer(Vector3 screenPosition, bool pressed)
        {
            Input.mousePosition = screenPosition;
            Input.hostPressed = pressed;
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        /// <summary>Resources.Load(path) builds the asset once with builder (kept out of the scene).</summary>
        public static void RegisterAsset(string path, Func<Object> builder) => Engine.assetBuilders[path] = builder;

        /// <summary>SceneManager.LoadScene(name) runs builder after clearing the scene.</summary>
        public static void RegisterScene(string name, Action builder) => Engine.sceneBuilders[name] = builder;

        /// <summary>Folder of TextAssets: Resources.Load&lt;TextAsset&gt;(p) reads ResourcesFolder/p.json|.txt|.bytes.</summary>
        public static string ResourcesFolder { get; set; } = DefaultResourcesFolder;

        internal static string DefaultResourcesFolder => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The PlayerPrefs file: setting it loads the prefs from it (when it exists); PlayerPrefs.Save writes it.</summary>
        public static string PrefsFile
        {
            get => prefsFile;
            set
            {
                prefsFile = value;
                if (value != null && File.Exists(value)) PlayerPrefs.Load(value);
            }
        }

        /// <summary>Sends OnApplicationQuit to every behaviour in the scene.</summary>
        public static void Quit()
        {
            foreach (var mb in Engine.behaviours.ToArray())
                if (!mb.destroyed) Engine.Send(mb, "OnApplicationQuit", Array.Empty<object>());
        }

        /// <summary>The scene's root objects (active or not), in creation order.</summary>
        public static List<GameObject> SceneRoots => new List<GameObject>(Engine.roots);

        /// <summary>Clips played by AudioSources, in order.</summary>
        public static readonly List<AudioClip> Played = new List<AudioClip>();
    }

    internal static class Engine
    {
        internal sealed class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float at;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly Dictionary<string, Func<Object>> assetBuilders = new Dictionary<string, Func<Object>>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int buildingAsset;
        internal static bool inFrame;
        internal static string pendingScene;
        internal static string activeScene = "";

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methods.TryGetValue(key, out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(flags))
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.ContainsGenericParameters) { found = m; break; }
            return methods[key] = found;
        }

        /// <summary>Calls the named method if the behaviour has it (with args, or without); faults go to stderr.</summary>
        internal static object Send(MonoBehaviour mb, string name, object[] args)
        {
            var m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null && args.Length == 1) { m = FindMethod(mb.GetType(), name, 0); args = Array.Empty<object>(); }
            if (m == null) return null;
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Fault(e.InnerException); }
            catch (ArgumentException e) { Fault(e); }
            return null;
        }

        static object Message(MonoBehaviour mb, string name) => Send(mb, name, Array.Empty<object>());

        static void Fault(Exception e) => Console.Error.WriteLine("Exception: " + e);

        // ---- activation ----

        internal static void Refresh(GameObject go)
        {
            foreach (var c in go.components.ToArray()) RefreshComponent(c);
            foreach (var child in go.transform.children.ToArray()) Refresh(child.go);
        }

        /// <summary>Awake the first time the object is active in the hierarchy; OnEnable/OnDisable on change.</summary>
        internal static void RefreshComponent(Component c)
        {
            if (c is not MonoBehaviour mb || mb.destroyed || mb.go.isAsset) return;
            if (mb.go.activeInHierarchy && !mb.awoken)
            {
                mb.awoken = true;
                Message(mb, "Awake");
                if (mb.destroyed) return;
            }
            bool live = mb.go.activeInHierarchy;
            if (!live) StopAll(mb);
            bool on = live && mb.enabled && mb.awoken;
            if (on == mb.onEnabled) return;
            mb.onEnabled = on;
            Message(mb, on ? "OnEnable" : "OnDisable");
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (!mb.go.activeInHierarchy || mb.go.isAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, method = method };
            co.stack.Push(routine);
            mb.routines.Add(co);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.steppedFrame = Time.frameCount;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Fault(e); Stop(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Stop(co); return; }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = current;
                if (current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.steppedFrame == Time.frameCount) return false;
            if (co.wait is WaitForSeconds) return Time.time + 1e-4f >= co.resumeAt;
            if (co.wait is Coroutine other) return other.done;
            return true;
        }

        internal static void Stop(Coroutine co)
        {
            co.done = true;
            co.owner.routines.Remove(co);
        }

        internal static void StopAll(MonoBehaviour mb)
        {
            foreach (var co in mb.routines.ToArray()) Stop(co);
        }

        // ---- frame ----

        internal static void Frame(float dt)
        {
            inFrame = true;
            Time.frameCount++;
            Time.deltaTime = dt;
            Time.time += dt;
            Input.BeginFrame();
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.onEnabled || mb.started) continue;
                mb.started = true;
                if (Message(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, "Start");
            }
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.onEnabled && mb.started) Message(mb, "Update");
            foreach (var inv in invokes.ToArray())
            {
                if (Time.time + 1e-4f < inv.at || !invokes.Remove(inv) || inv.target.destroyed) continue;
                Message(inv.target, inv.method);
            }
            foreach (var co in coroutines.ToArray())
                if (!co.done && Ready(co)) Step(co);
            coroutines.RemoveAll(co => co.done);
            DestroyQueued();
            inFrame = false;
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadSceneNow(name);
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj)
        {
            if (!(obj is null) && !obj.destroyed) destroyQueue.Add(obj);
        }

        static void DestroyQueued()
        {
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj.destroyed) continue;
                if (obj is GameObject go) DestroyObject(go);
                else if (obj is Component c && !(c is Transform)) DestroyComponent(c);
                else obj.destroyed = true;
            }
        }

        internal static void DestroyObject(GameObject go)
        {
            Disable(go);
            Kill(go);
            go.transform.Detach();
        }

        static void Disable(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.onEnabled) { mb.onEnabled = false; Message(mb, "OnDisable"); }
            foreach (var child in go.transform.children.ToArray()) Disable(child.go);
        }

        static void Kill(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) { StopAll(mb); if (mb.awoken) Message(mb, "OnDestroy"); behaviours.Remove(mb); }
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (var child in go.transform.children.ToArray()) Kill(child.go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnabled) { mb.onEnabled = false; Message(mb, "OnDisable"); }
                StopAll(mb);
                if (mb.awoken) Message(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            c.go.components.Remove(c);
        }

        // ---- assets and scenes ----

        internal static Object LoadAsset(string path)
        {
            if (assets.TryGetValue(path, out var asset)) return asset;
            if (!assetBuilders.TryGetValue(path, out var builder)) return null;
            buildingAsset++;
            try { asset = builder(); }
            finally { buildingAsset--; }
            return assets[path] = asset;
        }

        internal static void LoadSceneNow(string name)
        {
            foreach (var root in roots.ToArray())
                DestroyObject(root);
            DestroyQueued();
            activeScene = name;
            if (sceneBuilders.TryGetValue(name, out var builder)) builder();
            else Debug.LogError("Scene '" + name + "' couldn't be loaded: not registered by the host");
        }

        // ---- reset ----

        internal static void Reset()
        {
            foreach (var root in roots.ToArray()) MarkDestroyed(root);
            foreach (var asset in assets.Values)
                if (asset is GameObject go) MarkDestroyed(go); else if (!(asset is null)) asset.destroyed = true;
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            assetBuilders.Clear();
            assets.Clear();
            sceneBuilders.Clear();
            buildingAsset = 0;
            inFrame = false;
            pendingScene = null;
            activeScene = "";
            Time.time = Time.deltaTime = 0f;
            Time.frameCount = 0;
            Input.hostPressed = Input.held = Input.wasHeld = false;
            Input.mousePosition = Vector3.zero;
            PlayerPrefs.DeleteAll();
            EngineHost.PrefsFile = null;
            EngineHost.ResourcesFolder = EngineHost.DefaultResourcesFolder;
            EngineHost.Played.Clear();
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.go);
        }
    }
}
