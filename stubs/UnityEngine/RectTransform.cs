// Stand-in for Unity's RectTransform (engine not available here)
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; } = Default;
        public Vector2 anchorMax { get; set; } = Default;
        public Vector2 pivot { get; set; } = Default;
        public Vector2 anchoredPosition { get { return anchoredPosition3D; } set { anchoredPosition3D = new Vector3(value.x, value.y, lp.z); } }
        public Vector3 anchoredPosition3D { get { return lp - AnchorRef; } set { lp = AnchorRef + value; } }
        public Rect rect { get { Vector2 s = sizeDelta; return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y); } }

        static Vector2 Default { get { return Engine.building > 0 ? new Vector2(0f, 1f) : new Vector2(0.5f, 0.5f); } }

        Vector3 AnchorRef
        {
            get
            {
                var p = parent as RectTransform;
                return p == null ? Vector3.zero : new Vector3((anchorMin.x - p.pivot.x) * p.sizeDelta.x, (anchorMin.y - p.pivot.y) * p.sizeDelta.y, 0f);
            }
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }

        internal override void CopyFrom(Transform o)
        {
            base.CopyFrom(o);
            var r = (RectTransform)o;
            sizeDelta = r.sizeDelta; anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot;
        }
    }
}
