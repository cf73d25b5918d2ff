using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;

// Starts the program as the Player does, in a fresh process state, and plays it frame by frame.
public static class Host
{
    public static string Folder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "program-tests", Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }

    static readonly List<KeyValuePair<FieldInfo, object>> initial = new List<KeyValuePair<FieldInfo, object>>();

    // Before any test: the initial value of every static of the program.
    [ModuleInitializer]
    internal static void Snapshot()
    {
        foreach (Type t in typeof(OMain).Assembly.GetTypes())
        {
            if (t.ContainsGenericParameters) continue;
            RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) initial.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
        }
    }

    static object Copy(object v)
    {
        if (v is Array a) return a.Clone();
        if (v is ICollection || (v != null && v.GetType().Assembly == typeof(OMain).Assembly && v.GetType().GetConstructor(Type.EmptyTypes) != null))
            return Activator.CreateInstance(v.GetType());
        return v;
    }

    // Every static of the program back to its initial value, as in a new process.
    static void Fresh()
    {
        foreach (KeyValuePair<FieldInfo, object> p in initial) p.Key.SetValue(null, Copy(p.Value));
    }

    public static void Start(GameFile game, string dir, string save)
    {
        game.WriteFolder(dir);
        Fresh();
        Engine.Reset();
        Application.dataPath = dir;
        Application.persistentDataPath = save;
        Screen.SetResolution(game.Width, game.Height, false);
        new GameObject("OMain").AddComponent<OMain>();
        for (int i = 0; i < 600 && (OVal.scene == null || OVal.scene.GetType().Name == "NewSFL"); i++) Frame();
        Frames(1);
    }

    // A game past its first three starts (the guide shows on those).
    public static void Start(GameFile game)
    {
        string dir = Folder(), save = Folder();
        for (int i = 0; i < 4; i++) Start(game, dir, save);
    }

    // The player online (user 10001, gindex 123) against the server at url: a copy of the shipped resources whose
    // settings point at it, cloud saves on if asked. Gives back the shipped resources' folder, to put back after.
    public static string Online(string url, string token, bool cloud)
    {
        string root = CopyResources(), dir = Engine.ResourcesRoot;
        string set = File.ReadAllText(Path.Combine(root, "settings.txt")).Replace("isNormalGame=false", "isNormalGame=true")
            .Replace("http://127.0.0.1:8080", url).Replace("userId=guest", "userId=10001").Replace("token=\n", "token=" + token + "\n").Replace("gindex=0", "gindex=123");
        File.WriteAllText(Path.Combine(dir, "settings.txt"), cloud ? set.Replace("CloseCloud=true", "CloseCloud=false") : set);
        return root;
    }

    // The player's resources from a copy of the shipped ones. Gives back the shipped resources' folder, to put back after.
    public static string CopyResources()
    {
        string root = Engine.ResourcesRoot, dir = Folder();
        foreach (string f in Directory.GetFiles(root)) File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
        Engine.ResourcesRoot = dir;
        return root;
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Frame();
    }

    // A frame, then the player's requests in flight are waited for: the server here answers within a frame, so an
    // answer reaches the game on the next frame.
    static readonly FieldInfo requests = typeof(OMain).GetField("requests", BindingFlags.Instance | BindingFlags.NonPublic);

    static void Frame()
    {
        Engine.Frame();
        if (OMain.GetInstance() == null) return;
        foreach (Tuple<float, Task<byte[]>, Action<byte[], int>> r in (List<Tuple<float, Task<byte[]>, Action<byte[], int>>>)requests.GetValue(OMain.GetInstance()))
            Task.WhenAny(r.Item2).Wait();
    }

    public static void Tap(float x, float y)
    {
        Input.mousePosition = new Vector3(x * Screen.width / OVal.GameWidth, Screen.height - y * Screen.height / OVal.GameHeight, 0);
        Input.SetMouseButton(0, true);
        Frames(1);
        Input.SetMouseButton(0, false);
        Frames(5);
    }
}
