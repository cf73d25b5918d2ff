using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

// The host: runs OMain in the engine stand-in on a game folder and plays it from typed commands.
public static class Player
{
    static Dictionary<Sprite, string> glyphs;

    public static void Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.WriteLine("usage: Player <game folder> [save folder]");
            return;
        }
        string game = Path.GetFullPath(args[0]);
        Application.dataPath = game;
        Application.persistentDataPath = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(game, "..", "Save"));
        using (BinaryReader r = new BinaryReader(File.OpenRead(Path.Combine(game, "Game.oge"))))
        {
            r.ReadInt32();
            Screen.SetResolution(r.ReadInt32(), r.ReadInt32(), false);
        }
        new GameObject("OMain").AddComponent<OMain>();
        for (int i = 0; i < 600 && (OVal.scene == null || OVal.scene.GetType().Name == "NewSFL"); i++) Engine.Frame();
        Frames(1);
        PrintScene();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) continue;
            try
            {
                switch (a[0])
                {
                    case "tap":
                        Press(a, 1);
                        Frames(5);
                        break;
                    case "hold":
                        Press(a, int.Parse(a[3]));
                        break;
                    case "back":
                        Input.SetKey(KeyCode.Escape, true);
                        Frames(1);
                        Input.SetKey(KeyCode.Escape, false);
                        Frames(5);
                        break;
                    case "frames":
                        Frames(int.Parse(a[1]));
                        break;
                    case "show":
                        Show();
                        break;
                    case "quit":
                        Application.Quit();
                        return;
                    default:
                        Console.WriteLine("commands: tap X Y | hold X Y N | back | frames N | show | quit");
                        continue;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
            {
                Console.WriteLine("commands: tap X Y | hold X Y N | back | frames N | show | quit");
                continue;
            }
            PrintScene();
        }
        Application.Quit();
    }

    static void PrintScene()
    {
        Console.WriteLine("scene: " + (OVal.scene == null ? "none" : OVal.scene.GetType().Name) + (Engine.QuitRequested ? " (quit)" : ""));
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Frame();
    }

    // Game coordinates (top-left origin) to the engine's screen (bottom-left origin): OInput's conversion in reverse.
    static void Press(string[] a, int frames)
    {
        float x = float.Parse(a[1]), y = float.Parse(a[2]);
        Input.mousePosition = new Vector3(x * Screen.width / OVal.GameWidth, Screen.height - y * Screen.height / OVal.GameHeight, 0);
        Input.SetMouseButton(0, true);
        Frames(frames);
        Input.SetMouseButton(0, false);
        Frames(1);
    }

    static void Show()
    {
        glyphs = new Dictionary<Sprite, string>();
        foreach (UFont.BitmapFontS f in UFont.BFH.Values)
            if (f.fontSprite != null) glyphs[f.fontSprite] = f.Key;
        Walk(GameObject.Find("Canvas").transform);
    }

    static void Walk(Transform t)
    {
        string text = null;
        Vector3 at = Vector3.zero, last = Vector3.zero;
        foreach (Transform c in t)
        {
            if (!c.gameObject.activeSelf) continue;
            Image img = c.GetComponent<Image>();
            string ch;
            if (img != null && img.sprite != null && glyphs.TryGetValue(img.sprite, out ch))
            {
                Vector3 p = Pos(c);
                if (text != null && p.y != last.y)
                {
                    Console.WriteLine("text \"" + text + "\" at " + Xy(at));
                    text = null;
                }
                if (text == null) at = p;
                text += ch;
                last = p;
                continue;
            }
            RawImage raw = c.GetComponent<RawImage>();
            Text txt = c.GetComponent<Text>();
            if (raw != null && raw.texture != null && raw.color.a > 0) Picture(c, raw.texture);
            else if (img != null && img.sprite != null && img.color.a > 0) Picture(c, img.sprite.texture);
            if (txt != null && txt.text.Length > 0) Console.WriteLine("text \"" + txt.text + "\" at " + Xy(Pos(c)));
            Walk(c);
        }
        if (text != null) Console.WriteLine("text \"" + text + "\" at " + Xy(at));
    }

    static void Picture(Transform c, Texture tex)
    {
        string name = string.IsNullOrEmpty(tex.name) ? c.name : tex.name;
        Console.WriteLine("image " + name + " " + tex.width + "x" + tex.height + " at " + Xy(Pos(c)));
    }

    static Vector3 Pos(Transform c)
    {
        return UCanvas.UIRoot.transform.InverseTransformPoint(c.position);
    }

    static string Xy(Vector3 p)
    {
        return "(" + (int)Math.Round(p.x) + "," + (int)Math.Round(-p.y) + ")";
    }
}
