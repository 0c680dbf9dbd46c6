// SKELETON (compile-only, to be replaced)
// Minimal skeleton of the UnityEngine API exactly as used by /work/main/src (compile-only; no behaviour).
// Class hierarchy mirrors real Unity (Object > Component > Behaviour > MonoBehaviour, Collider) so members sit on
// their real declaring type; only members that some original caller binds to are declared.
using System.Collections;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        public static T Instantiate<T>(T original) where T : Object => throw null;
        public static void Destroy(Object obj) => throw null;
    }

    public class Component : Object
    {
        public Transform transform ;
        public GameObject gameObject ;
        public T GetComponent<T>() => throw null;
        public T[] GetComponentsInChildren<T>() => throw null;
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => throw null;
        public void StartCoroutine(string methodName) => throw null;
        public void StopCoroutine(string methodName) => throw null;
        public void Invoke(string methodName, float time) => throw null;
    }

    public sealed class GameObject : Object
    {
        public GameObject(string name) => throw null;
        public Transform transform ;
        public GameObject gameObject ;
        public bool activeSelf ;
        public bool activeInHierarchy ;
        public void SetActive(bool value) => throw null;
        public T GetComponent<T>() => throw null;
        public T GetComponentInChildren<T>() => throw null;
        public T AddComponent<T>() where T : Component => throw null;
        public static GameObject Find(string name) => throw null;
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; }
        public Vector3 eulerAngles { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Quaternion rotation { get; set; }
        public Transform parent { get; set; }
    }

    public struct Vector3
    {
        public float x, y;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; }
        public Vector3(float x, float y) { this.x = x; this.y = y; }
        public static Vector3 zero ;
        public static Vector3 one ;
        public static Vector3 up ;
        public static Vector3 right ;
        public static Vector3 forward ;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => throw null;
        public static float Distance(Vector3 a, Vector3 b) => throw null;
        public static Vector3 operator +(Vector3 a, Vector3 b) => throw null;
        public static Vector3 operator -(Vector3 a, Vector3 b) => throw null;
        public static Vector3 operator -(Vector3 a) => throw null;
        public static Vector3 operator *(Vector3 a, float d) => throw null;
        public static Vector3 operator /(Vector3 a, float d) => throw null;
    }

#pragma warning disable CS0660, CS0661 // == / != without Equals/GetHashCode: not needed by any caller
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector2(Vector3 v) => throw null;
        public static bool operator ==(Vector2 a, Vector2 b) => throw null; // required by C# as the pair of !=
        public static bool operator !=(Vector2 a, Vector2 b) => throw null;
    }

    public struct Color
    {
        public float r, g, b;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; }
        public static Color white ;
        public static Color black ;
        public static Color gray ;
        public static Color Lerp(Color a, Color b, float t) => throw null;
        public static Color operator *(Color a, float b) => throw null;
        public static Color operator /(Color a, float b) => throw null;
        public static bool operator ==(Color lhs, Color rhs) => throw null;
        public static bool operator !=(Color lhs, Color rhs) => throw null;
    }
#pragma warning restore CS0660, CS0661

    public struct Quaternion
    {
        public static Quaternion Euler(float x, float y, float z) => throw null;
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height) => throw null;
        public Rect(Vector2 position, Vector2 size) => throw null;
        public float x ;
        public bool Contains(Vector2 point) => throw null;
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => throw null;
        public static float SmoothStep(float from, float to, float t) => throw null;
        public static float Min(float a, float b) => throw null;
        public static int Min(int a, int b) => throw null;
        public static int Max(int a, int b) => throw null;
        public static float Pow(float f, float p) => throw null;
        public static int Abs(int value) => throw null;
        public static int Clamp(int value, int min, int max) => throw null;
    }

    public static class Time
    {
        public static float deltaTime ;
        public static float time ;
    }

    public static class Screen
    {
        public static int width ;
        public static int height ;
    }

    public static class Input
    {
        public static Vector3 mousePosition ;
        public static bool GetMouseButtonDown(int button) => throw null;
        public static bool GetMouseButton(int button) => throw null;
        public static bool GetMouseButtonUp(int button) => throw null;
    }

    public static class Random
    {
        public static float value ;
        public static int Range(int min, int max) => throw null;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => throw null;
    }

    public static class Application
    {
        public static void OpenURL(string url) => throw null;
    }

    public static class PlayerPrefs
    {
        public static void SetInt(string key, int value) => throw null;
        public static int GetInt(string key) => throw null;
        public static void SetString(string key, string value) => throw null;
        public static string GetString(string key, string defaultValue) => throw null;
        public static bool HasKey(string key) => throw null;
        public static void Save() => throw null;
    }

    public static class Debug
    {
        public static void Log(object message) => throw null;
        public static void LogWarning(object message) => throw null;
        public static void LogError(object message) => throw null;
    }

    public class AnimationCurve
    {
        public AnimationCurve(params Keyframe[] keys) => throw null; // Needs_hub (a constructor cannot be declared in another file)
        public float Evaluate(float time) => throw null;
    }

    public class Texture : Object ;

    public class Collider : Component
    {
        public bool enabled { get; set; }
    }

    public class BoxCollider : Collider ;

    public class Camera : Behaviour
    {
        public Vector3 WorldToScreenPoint(Vector3 position) => throw null;
    }

    public sealed class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            public bool enabled { get; set; }
        }
        public EmissionModule emission ;
        public Color startColor { get; set; }
        public float startSize { get; set; }
        public void Emit(int count) => throw null;
    }

    public sealed class WaitForSeconds
    {
        public WaitForSeconds(float seconds) => throw null;
    }

    public sealed class SerializeField : System.Attribute ;

    public sealed class HideInInspector : System.Attribute ;

    public sealed class RangeAttribute : System.Attribute
    {
        public RangeAttribute(float min, float max) => throw null;
    }
}
