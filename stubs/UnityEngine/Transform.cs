// Stands in for UnityEngine.Transform: hierarchy, local and world position/rotation/scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>World = parent's position + parent's rotation * (parent's scale * local).</summary>
        public Vector3 position
        {
            get => parentRef is null ? localPosition : parentRef.position + parentRef.rotation * Vector3.Scale(parentRef.lossyScale, localPosition);
            set => localPosition = parentRef is null ? value : Div(Quaternion.Inverse(parentRef.rotation) * (value - parentRef.position), parentRef.lossyScale);
        }

        public Quaternion rotation
        {
            get => parentRef is null ? localRotation : parentRef.rotation * localRotation;
            set => localRotation = parentRef is null ? value : Quaternion.Inverse(parentRef.rotation) * value;
        }

        public Vector3 lossyScale => parentRef is null ? localScale : Vector3.Scale(parentRef.lossyScale, localScale);

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        /// <summary>Setting it keeps the world position, rotation and scale.</summary>
        public Transform parent { get => parentRef; set => SetParent(value, true); }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentRef)) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (parentRef is null) Engine.roots.Remove(go); else parentRef.children.Remove(this);
            parentRef = p;
            if (p is null) { if (!go.isAsset) Engine.roots.Add(go); }
            else p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScale = p is null ? ws : Div(ws, p.lossyScale);
            }
            Engine.Refresh(go);
        }

        internal void Attach(Transform p)
        {
            parentRef = p;
            p.children.Add(this);
        }

        internal void Detach()
        {
            if (parentRef is null) Engine.roots.Remove(go); else parentRef.children.Remove(this);
            parentRef = null;
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));
    }
}
