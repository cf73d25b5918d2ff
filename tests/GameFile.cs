using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

// Writes a tiny game through the project's OWriteData, in the order the readers take the records.
public class GameFile
{
    public int DataVersion = 102, Width = 960, Height = 540, StartStoryId = 1;
    public bool SkipTitle;
    public string[] Buttons = { "btn.png" };
    public DButtonIndex[] TitleButtons = new DButtonIndex[0];
    // Screens: menu and message-box buttons, the close button of the lists, their grid spans, the CG and
    // track files, extra pictures (names under Game/Graphics), settings buttons (close, full, window,
    // auto on, auto off, title) and slider places, custom screens and float-button groups.
    public DButtonIndex[] MenuButtons = new DButtonIndex[0], TalkButtons = new DButtonIndex[0], SettingButtons;
    public DButtonIndex Close = new DButtonIndex(0, 0, 0);
    public int GridRow, GridCol, MenuIndex = 10001;
    public int[] Sliders;
    public string Bar = "";
    public bool SaveMinPic;
    public string[] CGs = new string[0], Tracks = new string[0], Pictures = new string[0];
    // The bytes of a picture by its name (lower case), else Png.
    public Dictionary<string, byte[]> Data = new Dictionary<string, byte[]>();
    // Chat characters: name, head, frame each (written only when set).
    public string[][] ChatCharacters;
    public List<byte[]> CustomUIs = new List<byte[]>(), FloatGroups = new List<byte[]>();

    readonly List<byte> b = new List<byte>();

    void I(int v) { OWriteData.writeInt(b, v); }
    void S(string v) { OWriteData.writeString(b, v); }
    void B(bool v) { I(v ? 1 : 0); }
    void Name(string n) { I(0); I(0); S(n); }
    void Index(DButtonIndex x) { I(0); I(x.iIndex); I(x.x); I(x.y); }
    void Music(string n) { I(0); Name(n); I(100); }
    void Viewport() { I(0); I(0); I(0); I(Width); I(Height); }
    void Ints(int n) { for (int i = 0; i < n; i++) I(0); }

    public byte[] Header()
    {
        b.Clear();
        I(DataVersion); I(Width); I(Height); I(4096); I(4096); S("guid"); S("Tiny"); I(1); I(0); I(0);
        return b.ToArray();
    }

    public byte[] System()
    {
        b.Clear();
        DButtonIndex none = new DButtonIndex(0, 0, 0);
        I(1); S("font"); I(24); S("255,255,255"); S("255,255,255"); I(0);
        B(SkipTitle); I(StartStoryId); B(false); Name(""); B(false); S(""); I(0); B(false); B(true);
        for (int i = 0; i < 4; i++) Music("");
        I(0); B(false); Name(""); Name("title.png"); B(false); Music("");
        I(TitleButtons.Length); foreach (DButtonIndex x in TitleButtons) Index(x);
        I(0); Name(""); I(MenuButtons.Length); foreach (DButtonIndex x in MenuButtons) Index(x);
        I(0); Name(""); I(3); I(GridRow); I(GridCol); Ints(4); Name(""); Viewport(); Index(none); Index(Close);
        I(CGs.Length); foreach (string c in CGs) { I(0); Name(c); }
        I(0); Name(""); I(1); I(GridRow); I(GridCol); Ints(2); Name(""); S(""); Viewport(); Index(none); Index(Close);
        I(Tracks.Length); foreach (string t in Tracks) { I(0); S(t); Name(t); }
        I(0); B(true); B(true); Name(""); I(6); I(3); I(GridRow); I(GridCol); B(SaveMinPic); Ints(6); I(SaveMinPic ? 25 : 0); Viewport(); Index(none); Index(Close);
        I(0); I(0); I(0);
        I(0); Ints(2); Name(""); Name(""); Ints(6); I(TalkButtons.Length); foreach (DButtonIndex x in TalkButtons) Index(x);
        I(0); Ints(2); Name(""); B(false); Ints(2);
        I(0); Name(""); Index(Close); Viewport();
        I(0); Name(""); Name(Bar); Name(Bar); for (int i = 0; i < 6; i++) I(Sliders == null ? 0 : Sliders[i]);
        B(false); B(SettingButtons != null); for (int i = 0; i < 3; i++) B(Sliders != null); B(SettingButtons != null);
        for (int i = 0; i < 6; i++) Index(SettingButtons == null ? none : SettingButtons[i]);
        I(Buttons.Length); foreach (string n in Buttons) { I(0); Name(n); Name(""); }
        B(false);
        if (DataVersion >= 103) { I(CustomUIs.Count); foreach (byte[] c in CustomUIs) b.AddRange(c); I(MenuIndex); }
        return b.ToArray();
    }

    public byte[] Story(string name, int id, params DEvent[] events)
    {
        b.Clear();
        S(name); I(id); I(events.Length);
        foreach (DEvent e in events)
        {
            I(0); I(e.Code); I(e.Indent); I(e.Argv.Length);
            foreach (string a in e.Argv) S(a);
        }
        return b.ToArray();
    }

    public static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAGQAAAAoCAYAAAAIeF9DAAAAT0lEQVR42u3RMQEAAACCMPuX1hoeIwJLdVUsACIgQAQEiIAAERAgAiIgQAQEiIAAERAgAiIgQAQEiIAAERAgAiIgQAQEiIAAERAgAiIg3w2KukUj5sJkRwAAAABJRU5ErkJggg==");
    public List<byte[]> Stories = new List<byte[]>();
    const string Glyphs = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

    // The game folder: Game.oge, the bitmap font (the letters, 4 glyph cells of 24x24 a page) and Resources.oge
    // with a 100x40 picture (or its Data) for the title, each font page, each button and each picture.
    public void WriteFolder(string dir)
    {
        List<byte> g = new List<byte>(Header());
        g.AddRange(System());
        OWriteData.writeInt(g, Stories.Count);
        foreach (byte[] s in Stories) { OWriteData.writeInt(g, s.Length); g.AddRange(s); }
        if (DataVersion >= 104) { OWriteData.writeInt(g, FloatGroups.Count); foreach (byte[] f in FloatGroups) g.AddRange(f); }
        if (ChatCharacters != null) { OWriteData.writeInt(g, 0); OWriteData.writeInt(g, ChatCharacters.Length); foreach (string[] c in ChatCharacters) { OWriteData.writeInt(g, 0); foreach (string v in c) OWriteData.writeString(g, v); } }
        OWriteData.writeFile(g.ToArray(), Path.Combine(dir, "Game.oge"));
        b.Clear(); I(0); S("font"); I(24);
        OWriteData.writeFile(b.ToArray(), Path.Combine(dir, "Font", "font.list"));
        b.Clear(); I(1); I(4); I(24); I(24); I(Glyphs.Length);
        for (int i = 0; i < Glyphs.Length; i++) { I(i); I(24); I(24); b.AddRange(Encoding.Unicode.GetBytes(Glyphs.Substring(i, 1))); }
        OWriteData.writeFile(b.ToArray(), Path.Combine(dir, "Font", "font$24.xfi"));
        List<string> names = new List<string> { "/background/title.png" };
        for (int p = 1; p <= Glyphs.Length / 4 + 1; p++) names.Add("/font/font$24$" + p + ".png");
        foreach (string n in Buttons) names.Add("/button/" + n);
        foreach (string n in Pictures) names.Add(n.ToLower());
        int offset = 8;
        foreach (string n in names) offset += 12 + n.Length;
        b.Clear(); I(names.Count); I(offset - 8);
        foreach (string n in names) { S(n); I(offset); I(Bytes(n).Length); offset += Bytes(n).Length; }
        foreach (string n in names) b.AddRange(Bytes(n));
        OWriteData.writeFile(b.ToArray(), Path.Combine(dir, "Resources.oge"));
    }

    byte[] Bytes(string n) { return Data.ContainsKey(n) ? Data[n] : Png; }

    void Evs(DEvent[] es)
    {
        I(es.Length);
        foreach (DEvent e in es) { I(0); I(e.Code); I(e.Indent); I(e.Argv.Length); foreach (string a in e.Argv) S(a); }
    }

    // A custom screen: the events run before and after it loads, then its items.
    public byte[] CustomUI(DEvent[] before, DEvent[] after, params byte[][] items)
    {
        b.Clear(); I(0); Evs(before); Evs(after); I(items.Length);
        foreach (byte[] x in items) b.AddRange(x);
        return b.ToArray();
    }

    // A custom-screen item: 0 button (index = button), 1 text (index = string), 2 number, 3 image, 4 bar (index, max = variables).
    public byte[] Item(int type, int x, int y, int index, int max, string image, params DEvent[] events)
    {
        b.Clear(); I(0); I(type); B(false); I(x); I(y); B(false); I(index); I(max); B(false); I(0); S(image); S(image); S("255,255,255"); Evs(events);
        return b.ToArray();
    }

    // A float-button group at (x, y) running events; elements: 0 image, 1 text (string), 2 number (variable).
    public byte[] FloatGroup(int x, int y, DEvent[] events, params byte[][] elements)
    {
        b.Clear(); I(0); Evs(events); I(x); I(y); I(elements.Length);
        foreach (byte[] e in elements) b.AddRange(e);
        return b.ToArray();
    }

    public byte[] FloatElement(int type, int x, int y, string image, int index)
    {
        b.Clear(); I(0); I(type); B(false); I(0); S(image); S(""); S("255,255,255"); I(index); I(index); I(x); I(y);
        return b.ToArray();
    }

    public static DEvent Ev(int code, params string[] args)
    {
        return new DEvent(code, 0, args.Length, args);
    }
}
