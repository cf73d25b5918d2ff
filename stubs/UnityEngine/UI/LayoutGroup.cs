// Stand-in for Unity's layout groups (engine not available here): once a frame each group that no group holds places its
// active children one after another, nested groups theirs in turn
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        static readonly List<HorizontalOrVerticalLayoutGroup> live = new List<HorizontalOrVerticalLayoutGroup>();

        public float spacing { get; set; }

        void OnEnable() { live.Add(this); }

        void OnDisable() { live.Remove(this); }

        static HorizontalOrVerticalLayoutGroup Of(Transform t)
        {
            return t == null ? null : t.gameObject.Find(typeof(HorizontalOrVerticalLayoutGroup)) as HorizontalOrVerticalLayoutGroup;
        }

        // host, at the end of each frame as Unity's canvas update, so the next frame's input finds everything in place: an
        // outer group keeps its place, spans its parent's width when its anchors stretch and is as tall as its children (a
        // scroll view's Content with its size fitter)
        internal static void LayoutAll()
        {
            live.RemoveAll(g => g.destroyed);
            foreach (var g in live.ToArray())
            {
                var r = (RectTransform)g.transform;
                if (Of(r.parent) != null) continue;
                var p = r.parent as RectTransform;
                float w = p != null && r.anchorMax.x > r.anchorMin.x ? p.sizeDelta.x * (r.anchorMax.x - r.anchorMin.x) : r.sizeDelta.x;
                r.sizeDelta = new Vector2(w, LayoutUtility.GetPreferredHeight(r));
                g.Place(r);
            }
        }

        // the children at their LayoutUtility sizes (none below zero), one after another from the padding, the room left
        // shared out by the child alignment (Unity's start offset, negative padding included)
        void Place(RectTransform r)
        {
            bool across = this is HorizontalLayoutGroup;
            var kids = new List<RectTransform>();
            float along = 0f;
            foreach (Transform c in r.children)
            {
                if (!c.gameObject.activeSelf) continue;
                var k = (RectTransform)c;
                k.sizeDelta = new Vector2(Math.Max(0f, LayoutUtility.GetPreferredWidth(k)), Math.Max(0f, LayoutUtility.GetPreferredHeight(k)));
                along += (across ? k.sizeDelta.x : k.sizeDelta.y) + (kids.Count > 0 ? spacing : 0f);
                kids.Add(k);
            }
            Vector2 size = r.sizeDelta;
            float ax = (int)childAlignment % 3 / 2f, ay = (int)childAlignment / 3 / 2f;
            float room = across ? size.x - padding.horizontal - along : size.y - padding.vertical - along;
            float at = across ? padding.left + room * ax : padding.top + room * ay;
            foreach (var k in kids)
            {
                Vector2 s = k.sizeDelta;
                float x = across ? at : padding.left + (size.x - padding.horizontal - s.x) * ax;
                float y = across ? padding.top + (size.y - padding.vertical - s.y) * ay : at;
                at += (across ? s.x : s.y) + spacing;
                k.localPosition = new Vector3(-r.pivot.x * size.x + x + k.pivot.x * s.x, (1f - r.pivot.y) * size.y - y - (1f - k.pivot.y) * s.y, k.localPosition.z);
                var g = Of(k);
                if (g != null) { g.Place(k); Cover(k); }
            }
        }

        // a group whose children stand outside it (negative padding) takes their bounds, so that a tap on them reaches its
        // Button as Unity's raycast through the child graphics does
        static void Cover(RectTransform k)
        {
            Rect box = k.rect;
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            foreach (Transform c in k.children)
            {
                if (!c.gameObject.activeSelf) continue;
                Rect b = ((RectTransform)c).rect;
                Vector3 p = c.localPosition;
                x0 = Math.Min(x0, p.x + b.xMin); y0 = Math.Min(y0, p.y + b.yMin); x1 = Math.Max(x1, p.x + b.xMax); y1 = Math.Max(y1, p.y + b.yMax);
            }
            if (x0 > x1 || (x0 >= box.xMin && y0 >= box.yMin && x1 <= box.xMax && y1 <= box.yMax)) return;
            var s = new Vector2(x1 - x0, y1 - y0);
            var d = new Vector3(x0 + k.pivot.x * s.x, y0 + k.pivot.y * s.y, 0f);
            k.sizeDelta = s;
            k.localPosition += new Vector3(d.x * k.localScale.x, d.y * k.localScale.y, 0f);
            foreach (Transform c in k.children) c.localPosition -= d;
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
