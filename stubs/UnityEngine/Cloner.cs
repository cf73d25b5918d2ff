// Stand-in for Unity's Instantiate (engine not available here)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is GameObject || original is Component)
            {
                var src = original as GameObject ?? ((Component)original).gameObject;
                Engine.building++;
                var root = CopyTree(src, null, map);
                Engine.building--;
                foreach (var p in new List<KeyValuePair<object, object>>(map))
                    if (p.Key is Component c && !(c is Transform)) CopyFields(c, p.Value, map);
                root.name = src.name + "(Clone)";
                Engine.GoLive(root);
                return (Object)map[original];
            }
            var copy = (Object)memberwise.Invoke(original, null);
            map[original] = copy;
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag };
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.CopyFrom(src.transform);
            if (!src.activeSelf) g.SetActive(false);
            foreach (var c in src.components)
                if (!(c is Transform) && !c.destroyed)
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.gameObject = g;
                    g.components.Add(n);
                    map[c] = n;
                }
            if (parent != null) g.transform.SetParent(parent, false);
            foreach (var t in src.transform.children) if (!t.destroyed) CopyTree(t.gameObject, g.transform, map);
            return g;
        }

        static bool Copyable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t == typeof(object) || t.IsInterface) return false;
            if (t.IsArray) return Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
            for (var t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (Copyable(f.FieldType)) f.SetValue(dst, Clone(f.GetValue(src), map));
        }

        static object Clone(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var c = (Array)a.Clone();
                map[v] = c;
                if (!t.GetElementType().IsValueType) for (int i = 0; i < c.Length; i++) c.SetValue(Clone(a.GetValue(i), map), i);
                return c;
            }
            if (v is IList list)
            {
                var c = (IList)Activator.CreateInstance(t);
                map[v] = c;
                foreach (var x in list) c.Add(Clone(x, map));
                return c;
            }
            var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : memberwise.Invoke(v, null);
            map[v] = n;
            CopyFields(v, n, map);
            return n;
        }
    }
}
