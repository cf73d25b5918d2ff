// Stand-in for Unity's LayoutUtility (engine not available here): Text, Image or layout group sizes, else sizeDelta
using System;

namespace UnityEngine.UI
{
    public static class LayoutUtility
    {
        public static float GetPreferredWidth(RectTransform rect)
        {
            return Preferred(rect, true);
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            return Preferred(rect, false);
        }

        static float Preferred(RectTransform rect, bool width)
        {
            Text text = rect.gameObject.Find(typeof(Text)) as Text;
            if (text != null)
            {
                return width ? text.preferredWidth : text.preferredHeight;
            }
            HorizontalOrVerticalLayoutGroup group = rect.gameObject.Find(typeof(HorizontalOrVerticalLayoutGroup)) as HorizontalOrVerticalLayoutGroup;
            if (group == null)
            {
                Image image = rect.gameObject.Find(typeof(Image)) as Image;
                if (image != null && image.sprite != null)
                {
                    return width ? image.preferredWidth : image.preferredHeight;
                }
                return width ? rect.sizeDelta.x : rect.sizeDelta.y;
            }
            bool along = (group is HorizontalLayoutGroup) == width;
            float size = 0f;
            int n = 0;
            for (int i = 0; i < rect.childCount; i++)
            {
                Transform child = rect.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    float s = Preferred((RectTransform)child, width);
                    size = along ? size + s : Math.Max(size, s);
                    n++;
                }
            }
            if (along && n > 1)
            {
                size += group.spacing * (n - 1);
            }
            return size + (width ? group.padding.horizontal : group.padding.vertical);
        }
    }
}
