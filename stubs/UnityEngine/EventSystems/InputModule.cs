// Stand-in for Unity's StandaloneInputModule (engine not available here): mouse button 0 to Button.onClick, Slider values and drag handlers
using System;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    static class InputModule
    {
        static Button pressed;
        static Slider slider;
        static Component drag;
        static Vector3 down, last;
        static bool dragging;

        internal static void Process()
        {
            Vector3 p = Input.mousePosition;
            var e = new PointerEventData(EventSystem.current) { position = p, delta = p - last };
            if (Input.GetMouseButtonDown(0))
            {
                pressed = Top(typeof(Button), p) as Button;
                drag = Top(typeof(IDragHandler), p);
                slider = Top(typeof(Slider), p) as Slider;
                down = p; dragging = false;
            }
            else if (Input.GetMouseButton(0) && drag != null && p != last && (dragging || Math.Abs(p.x - down.x) + Math.Abs(p.y - down.y) >= 10f))
            {
                if (!dragging) { dragging = true; if (drag.gameObject != pressed?.gameObject) pressed = null; Run(() => (drag as IBeginDragHandler)?.OnBeginDrag(e)); }
                Run(() => ((IDragHandler)drag).OnDrag(e));
            }
            if (slider != null && Input.GetMouseButton(0)) Run(() => Slide(p));
            if (Input.GetMouseButtonUp(0))
            {
                if (pressed != null && Top(typeof(Button), p) == pressed) Run(pressed.onClick.Invoke);
                if (dragging && drag != null) Run(() => (drag as IEndDragHandler)?.OnEndDrag(e));
                pressed = null; drag = null; slider = null; dragging = false;
            }
            last = p;
        }

        static void Slide(Vector3 p)
        {
            var c = new Vector3[4];
            ((RectTransform)slider.transform).GetWorldCorners(c);
            float f = Math.Clamp((p.x - c[0].x) / (c[2].x - c[0].x), 0f, 1f);
            slider.value = slider.minValue + (slider.maxValue - slider.minValue) * f;
        }

        static void Run(Action a)
        {
            try { a(); }
            catch (Exception x) { Debug.LogException(x); }
        }

        static Component Top(Type type, Vector3 p)
        {
            Component top = null;
            foreach (var r in Engine.roots.ToArray()) Walk((RectTransform)r.transform, type, p, ref top);
            return top;
        }

        static void Walk(RectTransform t, Type type, Vector3 p, ref Component top)
        {
            if (t.gameObject.destroyed || !t.gameObject.activeSelf) return;
            var c = new Vector3[4];
            t.GetWorldCorners(c);
            if (p.x >= c[0].x && p.x <= c[2].x && p.y >= c[0].y && p.y <= c[2].y)
                foreach (var x in t.gameObject.components)
                    if (type.IsInstanceOfType(x) && !x.destroyed && x is Behaviour b && b.enabled && !(x is Selectable s && !s.interactable)) top = x;
            foreach (var ch in t.children.ToArray()) Walk((RectTransform)ch, type, p, ref top);
        }
    }
}
