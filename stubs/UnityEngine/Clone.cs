// Stands in for Unity's Instantiate: deep-clones a hierarchy, copies serialized fields, remaps references inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original)
        {
            var go = original as GameObject ?? (original as Component)?.go;
            if (go is null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(go, map);
            root.name = go.name + "(Clone)";
            root.transform.localPosition = go.transform.position;
            root.transform.localRotation = go.transform.rotation;
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            if (!root.isAsset)
            {
                Engine.roots.Add(root);
                Engine.Refresh(root);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, false);
            dst.SetActiveQuiet(src.activeSelf);
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = dst;
                dst.components.Add(copy);
                if (copy is MonoBehaviour mb && !dst.isAsset) Engine.behaviours.Add(mb);
                map[c] = copy;
            }
            foreach (var child in src.transform.children) CloneTree(child.go, map).transform.Attach(dst.transform);
            return dst;
        }

        /// <summary>Public or [SerializeField] instance fields, not readonly/const/[NonSerialized].</summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (Copy(f.GetValue(src), f.FieldType, map, out var value)) f.SetValue(dst, value);
                }
        }

        /// <summary>False when Unity would not serialize the type (the new instance keeps its own value).</summary>
        static bool Copy(object v, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = v;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (v is Object o && map.TryGetValue(o, out var mapped)) result = mapped;
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (type.IsArray)
            {
                var et = type.GetElementType();
                if (!Serializable(et)) return false;
                if (v is Array a)
                {
                    var copy = Array.CreateInstance(et, a.Length);
                    for (int i = 0; i < a.Length; i++) { Copy(a.GetValue(i), et, map, out var e); copy.SetValue(e, i); }
                    result = copy;
                }
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = type.GetGenericArguments()[0];
                if (!Serializable(et)) return false;
                if (v is IList list)
                {
                    var copy = (IList)Activator.CreateInstance(type);
                    foreach (var item in list) { Copy(item, et, map, out var e); copy.Add(e); }
                    result = copy;
                }
                return true;
            }
            if (!Serializable(type)) return false;
            if (v is AnimationCurve curve) result = new AnimationCurve(curve.keys);
            else if (type.IsValueType) CopyFields(v, v, map);
            else if (v != null)
            {
                result = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, result, map);
            }
            return true;
        }

        static bool Serializable(Type type) =>
            type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type) ||
            (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"));
    }
}
