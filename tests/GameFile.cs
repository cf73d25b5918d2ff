using System;
using System.Collections.Generic;
using System.IO;

// Writes a tiny game through the project's OWriteData, in the order the readers take the records.
public class GameFile
{
    public int DataVersion = 102, Width = 960, Height = 540, StartStoryId = 1;
    public bool SkipTitle;
    public string[] Buttons = { "btn.png" };
    public DButtonIndex[] TitleButtons = new DButtonIndex[0];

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
        I(0); Name(""); I(0);
        I(0); Name(""); I(3); Ints(6); Name(""); Viewport(); Index(none); Index(none); I(0);
        I(0); Name(""); I(1); Ints(4); Name(""); S(""); Viewport(); Index(none); Index(none); I(0);
        I(0); B(true); B(true); Name(""); I(6); I(3); Ints(2); B(false); Ints(7); Viewport(); Index(none); Index(none);
        I(0); I(0); I(0);
        I(0); Ints(2); Name(""); Name(""); Ints(6); I(0);
        I(0); Ints(2); Name(""); B(false); Ints(2);
        I(0); Name(""); Index(none); Viewport();
        I(0); Name(""); Name(""); Name(""); Ints(6); for (int i = 0; i < 6; i++) B(false); for (int i = 0; i < 6; i++) Index(none);
        I(Buttons.Length); foreach (string n in Buttons) { I(0); Name(n); Name(""); }
        B(false);
        if (DataVersion >= 103) { I(0); I(10001); }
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

    // The game folder: Game.oge, the bitmap font (no glyphs) and Resources.oge with a 100x40 picture
    // for the title and each button.
    public void WriteFolder(string dir)
    {
        List<byte> g = new List<byte>(Header());
        g.AddRange(System());
        OWriteData.writeInt(g, Stories.Count);
        foreach (byte[] s in Stories) { OWriteData.writeInt(g, s.Length); g.AddRange(s); }
        if (DataVersion >= 104) OWriteData.writeInt(g, 0);
        OWriteData.writeFile(g.ToArray(), Path.Combine(dir, "Game.oge"));
        b.Clear(); I(0); S("font"); I(24);
        OWriteData.writeFile(b.ToArray(), Path.Combine(dir, "Font", "font.list"));
        b.Clear(); I(10); I(10); I(24); I(24); I(0);
        OWriteData.writeFile(b.ToArray(), Path.Combine(dir, "Font", "font$24.xfi"));
        List<string> names = new List<string> { "/background/title.png" };
        foreach (string n in Buttons) names.Add("/button/" + n);
        int offset = 8;
        foreach (string n in names) offset += 12 + n.Length;
        b.Clear(); I(names.Count); I(offset - 8);
        foreach (string n in names) { S(n); I(offset); I(Png.Length); offset += Png.Length; }
        foreach (string n in names) b.AddRange(Png);
        OWriteData.writeFile(b.ToArray(), Path.Combine(dir, "Resources.oge"));
    }

    public static DEvent Ev(int code, params string[] args)
    {
        return new DEvent(code, 0, args.Length, args);
    }
}
