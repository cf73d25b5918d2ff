// Stand-in for Unity's Transform (engine not available here)
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentT;
        internal Vector3 lp;
        private Vector3 ls = Vector3.one;
        private Vector3 euler;

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 eulerAngles { get { return euler; } set { euler = value; } }
        public Vector3 lossyScale { get { return parentT == null ? ls : Mul(parentT.lossyScale, ls); } }
        public Vector3 position { get { return parentT == null ? lp : parentT.TransformPoint(lp); } set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); } }
        public int childCount { get { return children.Count; } }
        public Transform parent { get { return parentT; } set { SetParent(value); } }

        static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Vector3 TransformPoint(Vector3 p) { return position + Mul(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 d = p - position, s = lossyScale;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Vector3 s = lossyScale, o = InverseTransformPoint(Vector3.zero);
                return new Matrix4x4 { m00 = Div(1f, s.x), m11 = Div(1f, s.y), m22 = Div(1f, s.z), m03 = o.x, m13 = o.y, m23 = o.z, m33 = 1f };
            }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            GameObject g = gameObject;
            bool was = g.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this);
            else Engine.roots.Remove(g);
            parentT = p;
            if (p != null) p.children.Add(this);
            else if (!g.template && !g.destroyed) Engine.roots.Add(g);
            if (!g.template && was != g.activeInHierarchy) Engine.Activate(g, !was, false);
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.name == part && !c.destroyed) { next = c; break; }
                if (next == null)
                {
                    Engine.building += t.gameObject.template ? 1 : 0;
                    next = new GameObject(part).transform;
                    Engine.building -= t.gameObject.template ? 1 : 0;
                    next.SetParent(t, false);
                }
                t = next;
            }
            return t;
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void SetSiblingIndex(int index)
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Math.Max(0, Math.Min(index, parentT.children.Count)), this);
        }

        public void Translate(Vector3 translation, Space relativeTo) { position += translation; }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            float len = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            if (len == 0f) return;
            Vector3 k = axis / len, v = position - point;
            float a = angle * (float)Math.PI / 180f, c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            float dot = k.x * v.x + k.y * v.y + k.z * v.z;
            var cross = new Vector3(k.y * v.z - k.z * v.y, k.z * v.x - k.x * v.z, k.x * v.y - k.y * v.x);
            position = point + v * c + cross * s + k * (dot * (1f - c));
            euler = euler + k * angle;
        }

        internal virtual void CopyFrom(Transform o) { lp = o.lp; ls = o.ls; euler = o.euler; }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }
}
