// Building helpers for what a Unity project keeps as scene and prefab assets: objects, components,
// serialized field values, and blank placeholders for the serialized references left empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Build
{
    static readonly Assembly Game = typeof(GameManager).Assembly;
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    static readonly MethodInfo AddGeneric = typeof(GameObject).GetMethods().First(m => m.Name == "AddComponent" && m.IsGenericMethod);
    static readonly Dictionary<GameObject, List<Component>> Made = new Dictionary<GameObject, List<Component>>();

    /// <summary>An inactive root object (activated once it is filled).</summary>
    public static GameObject Root(string name, params Type[] comps)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        foreach (Type t in comps) Add(go, t);
        return go;
    }

    /// <summary>A child object at the parent's origin, with the given components.</summary>
    public static GameObject Go(string name, GameObject parent, params Type[] comps)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        foreach (Type t in comps) Add(go, t);
        return go;
    }

    public static GameObject Go(string name, GameObject parent, Vector3 localPosition, params Type[] comps)
    {
        GameObject go = Go(name, parent, comps);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static Component Add(GameObject go, Type t)
    {
        if (t == typeof(Transform)) return go.transform;
        var c = (Component)AddGeneric.MakeGenericMethod(t).Invoke(go, null);
        if (!Made.TryGetValue(go, out List<Component> list)) Made[go] = list = new List<Component>();
        list.Add(c);
        return c;
    }

    public static T Add<T>(GameObject go) where T : Component => (T)Add(go, typeof(T));

    /// <summary>Sets a serialized field (private ones too) of a component or serializable object.</summary>
    public static void Set(object o, string field, object value) => FieldOf(o.GetType(), field).SetValue(o, value);

    public static T Get<T>(object o, string field) => (T)FieldOf(o.GetType(), field).GetValue(o);

    static FieldInfo FieldOf(Type t, string field)
    {
        for (; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, All | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        throw new ArgumentException("no field " + field);
    }

    /// <summary>A child named after the field, with the given components, put into the field; returns the child.</summary>
    public static GameObject Field(Component c, string field, params Type[] comps)
    {
        FieldInfo f = FieldOf(c.GetType(), field);
        GameObject go = Go(field, c.gameObject, comps);
        f.SetValue(c, Ref(go, f.FieldType));
        return go;
    }

    /// <summary>Children named field0, field1… with the given components, put into an array field.</summary>
    public static GameObject[] Fields(Component c, string field, int count, params Type[] comps)
    {
        FieldInfo f = FieldOf(c.GetType(), field);
        Type e = f.FieldType.GetElementType();
        var gos = new GameObject[count];
        Array a = Array.CreateInstance(e, count);
        for (int i = 0; i < count; i++)
        {
            gos[i] = Go(field + i, c.gameObject, comps);
            a.SetValue(Ref(gos[i], e), i);
        }
        f.SetValue(c, a);
        return gos;
    }

    static object Ref(GameObject go, Type t)
    {
        if (t == typeof(GameObject)) return go;
        if (t == typeof(Transform)) return go.transform;
        Component c = Made.TryGetValue(go, out List<Component> list) ? list.FirstOrDefault(t.IsInstanceOfType) : null;
        return c != null ? c : Add(go, t);
    }

    /// <summary>
    /// Unity's serializer never leaves serialized arrays, lists, strings, curves or [Serializable] objects null;
    /// a reference left empty in the editor gets here a blank placeholder child named after the field.
    /// Walks the game's own components of the hierarchy (placeholders included) until nothing is missing.
    /// </summary>
    public static void Fill(GameObject root)
    {
        var done = new HashSet<Component>();
        for (int depth = 0; depth < 4; depth++)
        {
            List<Component> todo = Under(root).Where(c => !done.Contains(c) && c.GetType().Assembly == Game).ToList();
            if (todo.Count == 0) break;
            foreach (Component c in todo)
            {
                done.Add(c);
                FillObject(root, c, c, "");
            }
        }
    }

    static IEnumerable<Component> Under(GameObject go)
    {
        if (Made.TryGetValue(go, out List<Component> list)) foreach (Component c in list.ToList()) yield return c;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            foreach (Component c in Under(go.transform.GetChild(i).gameObject)) yield return c;
        }
    }

    static void FillObject(GameObject root, Component owner, object o, string prefix)
    {
        for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
            {
                if (!Serialized(f)) continue;
                string name = prefix + f.Name;
                Type ft = f.FieldType;
                object v = f.GetValue(o);
                if (IsRef(ft))
                {
                    if (v == null) f.SetValue(o, Placeholder(root, owner, name, ft));
                }
                else if (ft.IsArray)
                {
                    Type e = ft.GetElementType();
                    Array a = (Array)v ?? Array.CreateInstance(e, 0);
                    for (int i = 0; i < a.Length; i++)
                    {
                        object x = a.GetValue(i);
                        if (IsRef(e) && x == null) a.SetValue(Placeholder(root, owner, name + i, e), i);
                        else if (IsPlain(e)) { if (x == null) a.SetValue(x = Activator.CreateInstance(e), i); FillObject(root, owner, x, name + i + "."); }
                    }
                    f.SetValue(o, a);
                }
                else if (v == null)
                {
                    if (ft == typeof(string)) f.SetValue(o, "");
                    else if (ft == typeof(AnimationCurve)) f.SetValue(o, new AnimationCurve());
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
                    else if (IsPlain(ft)) { object x = Activator.CreateInstance(ft); f.SetValue(o, x); FillObject(root, owner, x, name + "."); }
                }
            }
        }
    }

    static bool Serialized(FieldInfo f) =>
        !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsDefined(typeof(HideInInspector))
        && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

    static bool IsRef(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);

    static bool IsPlain(Type t) => t.IsClass && t.Assembly == Game && t.IsDefined(typeof(SerializableAttribute), false)
        && !typeof(UnityEngine.Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;

    /// <summary>
    /// A blank child for the field: a GameObject gets a bare widget; a button gets a sprite and a collider and sits
    /// in a holder sprite (NGUI buttons fade through their parent). One of the game's own components already in the
    /// hierarchy (or a scene manager) is linked instead.
    /// </summary>
    static object Placeholder(GameObject root, Component owner, string name, Type t)
    {
        if (t.Assembly == Game)
        {
            Component existing = Under(root).FirstOrDefault(c => c.GetType() == t);
            if (existing == null && t.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public) != null)
                existing = Made.Values.SelectMany(l => l).FirstOrDefault(c => c != null && c.GetType() == t);
            if (existing != null) return existing;
        }
        if (t == typeof(GameObject)) return Go(name, owner.gameObject, typeof(UIWidget));
        if (t == typeof(Transform)) return Go(name, owner.gameObject).transform;
        if (t == typeof(UIButton) || t == typeof(UIEventTrigger))
        {
            GameObject holder = Go(name + "Holder", owner.gameObject, typeof(UISprite));
            GameObject b = Go(name, holder, typeof(UISprite), typeof(BoxCollider));
            return Add(b, t);
        }
        return Add(Go(name, owner.gameObject), t);
    }
}
