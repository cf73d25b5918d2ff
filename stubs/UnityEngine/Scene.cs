// Stand-in for Unity's scene file and prefab assets (engine not available here)
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    static class Scene
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject N(Object parent, string name, string tag, params object[] comps)
        {
            var g = new GameObject(name);
            if (tag != null) g.tag = tag;
            if (parent != null) g.transform.SetParent(((GameObject)parent).transform, false);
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
            var canvas = N(null, "Canvas", null, typeof(Canvas));
            var crt = (RectTransform)canvas.transform;
            float w = Screen.width, h = Screen.height;
            crt.localPosition = new Vector3(w / 2, h / 2, 0f);
            crt.localScale = new Vector3(w / 960f, w / 960f, 1f);
            crt.sizeDelta = new Vector2(960f, h * 960f / w);
            crt.pivot = crt.anchorMin = crt.anchorMax = new Vector2(0.5f, 0.5f);
            // UIRoot's children bottom to top: the story's layers (pictures, flash, message boxes, chat, choices), then the
            // screens' background, their lists (the replay glyph pools CN and TW, then the slots) and the mall
            var ui = N(canvas, "UIRoot", null);
            N(ui, "ImgLayer", null); N(ui, "Flickers", null);
            foreach (var name in new[] { "MessageBox", "DoubleMessageBoxTop", "DoubleMessageBoxMid", "DoubleMessageBoxBot" })
            {
                var mb = N(ui, name, null);
                N(mb, "MessageBoxBG", null, typeof(RawImage));
                N(mb, "NameBox", null, typeof(RawImage));
                N(N(mb, "FaceBox", null, typeof(RawImage)), "Face", null, typeof(RawImage));
                N(mb, "MessageText", null);
                N(mb, "NameText", null);
            }
            N(ui, "ChatLayer", null); N(ui, "ChoiceManage", null); N(ui, "Sliders", null);
            var bg = N(ui, "SenceBG", null);
            N(bg, "TempSenceBG", "BG", typeof(RawImage)); N(bg, "SenceBG", "BG", typeof(RawImage));
            var content = N(N(ui, "Viewport", null), "Content", null);
            GameObject cn = N(content, "CN", "ReplayText"), tw = N(content, "TW", "ReplayText");
            for (int i = 0; i < 2000; i++) { Off(N(cn, "Font", null, typeof(Image), "TShodow", "TOutline")); Off(N(tw, "DynamicText", null, typeof(Text))); }
            N(ui, "MallRoot", null); N(ui, "TvButtonSelect", null);
            int products = (Resources.Load("haha") as TextAsset)?.text.Split(',').Length ?? 6;
            foreach (var name in new[] { "recharge", "recharge_en" })
            {
                var p = Off(At(N(canvas, name, null, typeof(Image)), 0, 0, 600, 400));
                var select = N(p, "select", null);
                for (int i = 0; i < products; i++) Texts(At(Btn(select, "Button"), i % 3 * 180 - 180, 80 - i / 3 * 90, 160, 70), "Text");
                Texts(At(Btn(p, "submit"), 0, -130, 240, 60), "Text");
                At(Btn(p, "close"), 270, 170, 40, 40);
            }
            foreach (var name in new[] { "award", "award_en" }) Off(At(N(canvas, name, null, typeof(Image)), 0, 0, 600, 400));
            var weather = N(null, "WeatherController", null);
            Off(N(weather, "wind", null)); Off(N(weather, "rain", null)); Off(N(weather, "snow", null));
            return new List<GameObject> { N(null, "Main Camera", "MainCamera", typeof(Camera)), canvas, N(null, "CanvasMask", null), weather };
        }

        static void Fonts(GameObject p, int n) { for (int i = 0; i < n; i++) N(p, "Font", null, typeof(Image), "TShodow", "TOutline"); }

        static void Texts(GameObject p, params string[] names) { foreach (var n in names) N(p, n, null, typeof(Text)); }

        static GameObject Btn(GameObject p, string name) { return N(p, name, null, typeof(Image), typeof(Button)); }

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
            var g = N(null, name, null);
            switch (name)
            {
                case "RawImage": g.AddComponent<RawImage>(); break;
                case "ButtonPic":
                    g.tag = "ButtonPic"; g.AddComponent<Image>(); g.AddComponent<Button>();
                    N(g, "Pic", null, typeof(RawImage));
                    Fonts(N(g, "NameText", null), 10);
                    Fonts(N(g, "DateText", null), 16);
                    N(g, "TimeLimitIcon", null, typeof(Image));
                    break;
                case "Button": g.tag = "Button"; g.AddComponent<Image>(); g.AddComponent<Button>(); break;
                case "ButtonFont":
                    g.tag = "ButtonFont"; g.AddComponent<Image>(); g.AddComponent<Button>();
                    Fonts(N(g, "Text", null), 12);
                    break;
                case "Text": g.tag = "Text"; Fonts(g, 12); break;
                case "Slider":
                    g.tag = "Slider"; g.AddComponent<Slider>();
                    N(g, "Background", null, typeof(Image));
                    N(N(g, "Handle Slide Area", null), "Handle", null, typeof(Image));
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
                    if (name == "UTip") { Btn(g, "Button"); Texts(g, "Text"); } else Texts(N(g, "bG", null, typeof(Image)), "Text");
                    break;
                case "FailTip": Btn(g, "Button"); Texts(g, "Text"); break;
                case "FreeLimitTip": Btn(g, "BtnCancel"); Btn(g, "BtnOK"); Texts(g, "Info", "Title"); break;
                case "FreeLimit":
                    At(g, GameArea().x / 2, -GameArea().y / 2, GameArea().x, GameArea().y);
                    At(N(g, "clock", null, typeof(Image)), -150, 60, 60, 60);
                    var num = N(g, "num", null);
                    for (int i = 1; i <= 4; i++) At(N(num, "num" + i, null, typeof(Image)), -100 + 40 * i, 60, 36, 60);
                    string[] btns = { "btn_save", "btn_buy", "btn_exit" }, labels = { "存档", "购买", "退出" };
                    for (int i = 0; i < 3; i++)
                        At(N(At(Btn(g, btns[i]), -200 + 200 * i, -60, 160, 60), "Text", null, typeof(Text)), 0, 0, 160, 60).GetComponent<Text>().text = labels[i];
                    AddNamed(g, "UFreeLimit");
                    break;
                case "LeftTimeTip":
                    At(g, GameArea().x / 2, -40, 480, 40);
                    At(Btn(g, "BtnCancel"), 220, 0, 40, 40);
                    At(N(g, "info", null, typeof(Text)), 0, 0, 400, 40);
                    AddNamed(g, "ULeftTimeTip");
                    break;
                case "ChatMsg":
                    g.AddComponent<Button>(); g.AddComponent<HorizontalLayoutGroup>();
                    var head = N(g, "HeadBg", null, typeof(Image));
                    N(head, "Head", null, typeof(Image));
                    var right = N(g, "Right", null, typeof(VerticalLayoutGroup));
                    Texts(N(right, "NameLayout", null, typeof(HorizontalLayoutGroup)), "Name");
                    var msg = N(right, "ChatMsgBg", null, typeof(Image), typeof(VerticalLayoutGroup));
                    Texts(msg, "ChatMsgText");
                    N(msg, "ChatMsgImg", null, typeof(Image));
                    N(N(right, "VoiceBg", null, typeof(Image), typeof(HorizontalLayoutGroup)), "VoiceImg", null, typeof(Image));
                    AddNamed(g, "UChatItem");
                    break;
                case "Chat":
                    N(g, "Bg", null, typeof(Image));
                    var scroll = N(g, "VerticalScroll", null, typeof(ScrollRect));
                    var bgEvent = Btn(scroll, "BgEvent");
                    var sr = scroll.GetComponent<ScrollRect>();
                    sr.content = (RectTransform)N(scroll, "Content", null, typeof(VerticalLayoutGroup)).transform;
                    // across the scroll (a scroll view's Content stretches), the bubbles on its middle line: UChatItem pads from there
                    sr.content.anchorMax = Vector2.one;
                    sr.content.GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.UpperCenter;
                    var drag = Resolve("UDragEvent");
                    if (drag != null) drag.GetField("rect").SetValue(bgEvent.AddComponent(drag), sr);
                    AddNamed(g, "UChat");
                    break;
                case "ShowImage":
                    At(g, 0, 0, GameArea().x, GameArea().y).AddComponent<Button>();
                    At(N(g, "Image", null, typeof(Image), typeof(Button)), 0, 0, 0, 0);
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
