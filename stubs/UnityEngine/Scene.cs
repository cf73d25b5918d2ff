// Stand-in for Unity's scene file and prefab assets (engine not available here)
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    static class Scene
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Make(GameObject parent, string name, string tag, params object[] comps)
        {
            var g = new GameObject(name);
            if (tag != null) g.tag = tag;
            if (parent != null) g.transform.SetParent(parent.transform, false);
            foreach (var c in comps)
            {
                var t = c as Type ?? Resolve((string)c);
                if (t != null) g.AddComponent(t);
            }
            return g;
        }

        internal static Type Resolve(string name)
        {
            if (types.TryGetValue(name, out var r)) return r;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = a.GetType(name);
                if (t != null && typeof(Component).IsAssignableFrom(t)) r = t;
            }
            return r == null ? null : types[name] = r;
        }

        static GameObject Off(GameObject g) { g.SetActive(false); return g; }

        internal static List<GameObject> Build()
        {
            var canvas = Make(null, "Canvas", null, typeof(Canvas));
            var crt = (RectTransform)canvas.transform;
            float w = Screen.width, h = Screen.height;
            crt.localPosition = new Vector3(w / 2, h / 2, 0f);
            crt.localScale = new Vector3(w / 960f, w / 960f, 1f);
            crt.sizeDelta = new Vector2(960f, h * 960f / w);
            crt.pivot = crt.anchorMin = crt.anchorMax = new Vector2(0.5f, 0.5f);
            // UIRoot's children bottom to top: the story's layers (pictures, flash, message boxes, chat, choices), then the
            // screens' background, their lists (the replay glyph pools CN and TW, then the slots) and the mall
            var ui = Make(canvas, "UIRoot", null);
            Make(ui, "ImgLayer", null); Make(ui, "Flickers", null);
            foreach (var name in new[] { "MessageBox", "DoubleMessageBoxTop", "DoubleMessageBoxMid", "DoubleMessageBoxBot" })
            {
                var mb = Make(ui, name, null);
                Make(mb, "MessageBoxBG", null, typeof(RawImage));
                Make(mb, "NameBox", null, typeof(RawImage));
                Make(Make(mb, "FaceBox", null, typeof(RawImage)), "Face", null, typeof(RawImage));
                Make(mb, "MessageText", null);
                Make(mb, "NameText", null);
            }
            Make(ui, "ChatLayer", null); Make(ui, "ChoiceManage", null); Make(ui, "Sliders", null);
            var bg = Make(ui, "SenceBG", null);
            Make(bg, "TempSenceBG", "BG", typeof(RawImage)); Make(bg, "SenceBG", "BG", typeof(RawImage));
            var content = Make(Make(ui, "Viewport", null), "Content", null);
            GameObject cn = Make(content, "CN", "ReplayText"), tw = Make(content, "TW", "ReplayText");
            for (int i = 0; i < 2000; i++) { Off(Make(cn, "Font", null, typeof(Image), "TShodow", "TOutline")); Off(Make(tw, "DynamicText", null, typeof(Text))); }
            Make(ui, "MallRoot", null); Make(ui, "TvButtonSelect", null);
            int products = (Resources.Load("haha") as TextAsset)?.text.Split(',').Length ?? 6;
            foreach (var name in new[] { "recharge", "recharge_en" })
            {
                var p = Off(At(Make(canvas, name, null, typeof(Image)), 0, 0, 600, 400));
                var select = Make(p, "select", null);
                for (int i = 0; i < products; i++) Texts(At(Btn(select, "Button"), i % 3 * 180 - 180, 80 - i / 3 * 90, 160, 70), "Text");
                Texts(At(Btn(p, "submit"), 0, -130, 240, 60), "Text");
                At(Btn(p, "close"), 270, 170, 40, 40);
            }
            foreach (var name in new[] { "award", "award_en" }) Off(At(Make(canvas, name, null, typeof(Image)), 0, 0, 600, 400));
            var weather = Make(null, "WeatherController", null);
            Off(Make(weather, "wind", null)); Off(Make(weather, "rain", null)); Off(Make(weather, "snow", null));
            return new List<GameObject> { Make(null, "Main Camera", "MainCamera", typeof(Camera)), canvas, Make(null, "CanvasMask", null), weather };
        }

        static void Fonts(GameObject p, int n) { for (int i = 0; i < n; i++) Make(p, "Font", null, typeof(Image), "TShodow", "TOutline"); }

        static void Texts(GameObject p, params string[] names) { foreach (var n in names) Make(p, n, null, typeof(Text)); }

        static GameObject Btn(GameObject p, string name) { return Make(p, name, null, typeof(Image), typeof(Button)); }

        static GameObject At(GameObject g, float x, float y, float w, float h)
        {
            var r = (RectTransform)g.transform;
            r.pivot = r.anchorMin = r.anchorMax = new Vector2(0.5f, 0.5f);
            r.localPosition = new Vector3(x, y, 0f);
            r.sizeDelta = new Vector2(w, h);
            return g;
        }

        // the game area: UIRoot's size
        static Vector2 GameArea()
        {
            return ((RectTransform)Engine.Find("Canvas/UIRoot").transform).sizeDelta;
        }

        internal static GameObject Prefab(string name)
        {
            var g = Make(null, name, null);
            switch (name)
            {
                case "RawImage": g.AddComponent<RawImage>(); break;
                case "ButtonPic":
                    g.tag = "ButtonPic"; g.AddComponent<Image>(); g.AddComponent<Button>();
                    Make(g, "Pic", null, typeof(RawImage));
                    Fonts(Make(g, "NameText", null), 10);
                    Fonts(Make(g, "DateText", null), 16);
                    Make(g, "TimeLimitIcon", null, typeof(Image));
                    break;
                case "Button": g.tag = "Button"; g.AddComponent<Image>(); g.AddComponent<Button>(); break;
                case "ButtonFont":
                    g.tag = "ButtonFont"; g.AddComponent<Image>(); g.AddComponent<Button>();
                    Fonts(Make(g, "Text", null), 12);
                    break;
                case "Text": g.tag = "Text"; Fonts(g, 12); break;
                case "Slider":
                    g.tag = "Slider"; g.AddComponent<Slider>();
                    Make(g, "Background", null, typeof(Image));
                    Make(Make(g, "Handle Slide Area", null), "Handle", null, typeof(Image));
                    break;
                case "Font": g.AddComponent<Image>(); AddNamed(g, "TShodow", "TOutline"); break;
                case "DynamicText": case "UGUIText": g.AddComponent<Text>(); break;
                case "StoryLock": case "StoryLock1": case "HpLock": case "HpLock1":
                    if (name.StartsWith("Story")) g.AddComponent<RawImage>();
                    // centred on the game area, where Unity's SetParent (world position kept, origin = camera centre) puts it
                    At(g, GameArea().x / 2, -GameArea().y / 2, 500, 300);
                    Texts(At(Btn(g, "BtSave"), -162, -94, 138, 45), "Text");
                    Texts(At(Btn(g, "BtShop"), 0, -94, 138, 45), "Text");
                    At(Btn(g, "BtX"), 220, 120, 40, 40);
                    Texts(g, "info", "info1");
                    if (name.StartsWith("Hp")) { At(Btn(g, "Btcancel"), 162, -94, 138, 45); AddNamed(g, "UHpLock"); }
                    break;
                case "UTip": case "UIHPTips":
                    g.AddComponent<Image>(); g.AddComponent<Button>();
                    if (name == "UTip") { Btn(g, "Button"); Texts(g, "Text"); } else Texts(Make(g, "bG", null, typeof(Image)), "Text");
                    break;
                case "FailTip": Btn(g, "Button"); Texts(g, "Text"); break;
                case "FreeLimitTip": Btn(g, "BtnCancel"); Btn(g, "BtnOK"); Texts(g, "Info", "Title"); break;
                case "FreeLimit":
                    At(g, GameArea().x / 2, -GameArea().y / 2, GameArea().x, GameArea().y);
                    At(Make(g, "clock", null, typeof(Image)), -150, 60, 60, 60);
                    var num = Make(g, "num", null);
                    for (int i = 1; i <= 4; i++) At(Make(num, "num" + i, null, typeof(Image)), -100 + 40 * i, 60, 36, 60);
                    string[] btns = { "btn_save", "btn_buy", "btn_exit" }, labels = { "存档", "购买", "退出" };
                    for (int i = 0; i < 3; i++)
                        At(Make(At(Btn(g, btns[i]), -200 + 200 * i, -60, 160, 60), "Text", null, typeof(Text)), 0, 0, 160, 60).GetComponent<Text>().text = labels[i];
                    AddNamed(g, "UFreeLimit");
                    break;
                case "LeftTimeTip":
                    At(g, GameArea().x / 2, -40, 480, 40);
                    At(Btn(g, "BtnCancel"), 220, 0, 40, 40);
                    At(Make(g, "info", null, typeof(Text)), 0, 0, 400, 40);
                    AddNamed(g, "ULeftTimeTip");
                    break;
                case "ChatMsg":
                    g.AddComponent<Button>(); g.AddComponent<HorizontalLayoutGroup>();
                    var head = Make(g, "HeadBg", null, typeof(Image));
                    Make(head, "Head", null, typeof(Image));
                    var right = Make(g, "Right", null, typeof(VerticalLayoutGroup));
                    Texts(Make(right, "NameLayout", null, typeof(HorizontalLayoutGroup)), "Name");
                    var msg = Make(right, "ChatMsgBg", null, typeof(Image), typeof(VerticalLayoutGroup));
                    Texts(msg, "ChatMsgText");
                    Make(msg, "ChatMsgImg", null, typeof(Image));
                    Make(Make(right, "VoiceBg", null, typeof(Image), typeof(HorizontalLayoutGroup)), "VoiceImg", null, typeof(Image));
                    AddNamed(g, "UChatItem");
                    break;
                case "Chat":
                    Make(g, "Bg", null, typeof(Image));
                    var scroll = Make(g, "VerticalScroll", null, typeof(ScrollRect));
                    var bgEvent = Btn(scroll, "BgEvent");
                    var sr = scroll.GetComponent<ScrollRect>();
                    sr.content = (RectTransform)Make(scroll, "Content", null, typeof(VerticalLayoutGroup)).transform;
                    // across the scroll (a scroll view's Content stretches), the bubbles on its middle line: UChatItem pads from there
                    sr.content.anchorMax = Vector2.one;
                    sr.content.GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.UpperCenter;
                    var drag = Resolve("UDragEvent");
                    if (drag != null) drag.GetField("rect").SetValue(bgEvent.AddComponent(drag), sr);
                    AddNamed(g, "UChat");
                    break;
                case "ShowImage":
                    At(g, 0, 0, GameArea().x, GameArea().y).AddComponent<Button>();
                    At(Make(g, "Image", null, typeof(Image), typeof(Button)), 0, 0, 0, 0);
                    break;
            }
            return g;
        }

        static void AddNamed(GameObject g, params string[] names)
        {
            foreach (var n in names) { var t = Resolve(n); if (t != null) g.AddComponent(t); }
        }
    }
}
