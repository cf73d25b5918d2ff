// Stand-in for Unity's Resources and TextAsset (engine not available here)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] images = { ".png", ".jpg", ".jpeg" };

        private Resources() { }

        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var o) && o != null) return o;
            return cache[path] = Create(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            var o = Load(path);
            if (typeof(T) == typeof(Sprite) && o is Texture2D t) return (T)(Object)ToSprite(t);
            return o as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Engine.ResourcesRoot, path);
            var files = Directory.Exists(dir) ? Directory.GetFiles(dir).Where(f => images.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f, StringComparer.Ordinal).ToArray() : new string[0];
            var list = files.Select(f => Load<T>(path + "/" + Path.GetFileNameWithoutExtension(f))).ToList();
            if (list.Count == 0 && typeof(T) == typeof(Sprite))
                for (int i = 0; i < 10; i++) list.Add((T)(Object)ToSprite(Blank(i.ToString())));
            return list.ToArray();
        }

        public static void UnloadUnusedAssets() { }

        static Sprite ToSprite(Texture2D t)
        {
            var s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            s.name = t.name;
            return s;
        }

        static Texture2D Blank(string name)
        {
            var t = new Texture2D(2, 2) { name = name };
            t.SetPixels(new Color[4]);
            t.Apply();
            return t;
        }

        static Object Create(string path)
        {
            string name = Path.GetFileName(path);
            if (path.StartsWith("Prefab/"))
            {
                Engine.building++;
                try { return Scene.Prefab(name); }
                finally { Engine.building--; }
            }
            string file = Path.Combine(Engine.ResourcesRoot, path);
            // a sound file of that name, any extension and case (as Unity's Resources), else no clip
            if (path.IndexOf("audio/", StringComparison.OrdinalIgnoreCase) >= 0)
                return Directory.EnumerateFiles(Engine.ResourcesRoot, "*", new EnumerationOptions { RecurseSubdirectories = true })
                    .Any(f => string.Equals(Path.ChangeExtension(f, null), file, StringComparison.OrdinalIgnoreCase)) ? new AudioClip { name = name } : null;
            foreach (var f in new[] { file + ".txt", file + ".bytes", file + ".json" })
                if (File.Exists(f)) return new TextAsset(File.ReadAllText(f)) { name = name };
            foreach (var ext in images)
                if (File.Exists(file + ext))
                {
                    var t = new Texture2D(2, 2) { name = name };
                    t.LoadImage(File.ReadAllBytes(file + ext));
                    return t;
                }
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = name } : Blank(name);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class AudioClip : Object { }
}
