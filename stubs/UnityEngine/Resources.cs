// Stand-in for the Unity engine: Resources, loading from the folder Application.dataPath/Resources (a ScriptableObject asset from a .json file of its fields); missing art is a blank placeholder (a missing ScriptableObject asset, such as an animation file set, is a blank one of its type; a prefab or sounds that BlankLayout.txt says the missing art has are blank ones), other missing assets are null as in the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        // Files for a resource path: the engine's paths carry no extension.
        static IEnumerable<string> FilesFor(string path)
        {
            var full = Path.Combine(Root, path.Replace('\\', '/'));
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return Enumerable.Empty<string>();
            var stem = Path.GetFileName(full);
            return Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)).OrderBy(f => f, StringComparer.Ordinal);
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            var type = systemTypeInstance ?? typeof(Object);
            Object o;
            if (loaded.TryGetValue((path, type), out o) && o) return o;
            o = null;
            foreach (var f in FilesFor(path)) { o = AssetFile.Read(Path.GetFileNameWithoutExtension(f), Path.GetExtension(f), File.ReadAllBytes(f), type); if (o != null) break; }
            if (o == null) o = (Object)Blank.Prefab(path, type) ?? AssetFile.Placeholder(Path.GetFileName(path), type, path);
            if (o != null) loaded[(path, type)] = o;
            return o;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            var dir = Path.Combine(Root, (path ?? "").Replace('\\', '/'));
            var files = Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)).OrderBy(f => f, StringComparer.Ordinal) : FilesFor(path ?? "");
            var list = new List<Object>();
            foreach (var f in files)
            {
                var rel = Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/');
                var o = AssetFile.Read(Path.GetFileNameWithoutExtension(f), Path.GetExtension(f), File.ReadAllBytes(f), type);
                if (o != null) { loaded[(rel, type)] = o; list.Add(o); }
            }
            list.AddRange(Blank.Sounds((path ?? "").Replace('\\', '/'), type, list.Select(o => o.name).ToList()));
            return list.ToArray();
        }

        public static void UnloadAsset(Object assetToUnload) { foreach (var k in loaded.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList()) loaded.Remove(k); }
        public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.Done(); }

        // The engine's built-in assets: a font or texture is given as a blank one.
        public static Object GetBuiltinResource(Type type, string path) { return AssetFile.Placeholder(Path.GetFileNameWithoutExtension(path), type, path); }
    }

    /// <summary>Makes engine objects from files (by extension and the type asked for), and the placeholders for missing art.</summary>
    static class AssetFile
    {
        static readonly string[] imageExt = { ".png", ".jpg", ".jpeg" }, textExt = { ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt", ".tsv" }, audioExt = { ".wav", ".ogg", ".mp3", ".aif", ".aiff" }, fontExt = { ".ttf", ".otf" };

        internal static Object Read(string name, string ext, byte[] bytes, Type type)
        {
            ext = (ext ?? "").ToLowerInvariant();
            Object o = null;
            if (imageExt.Contains(ext) && (type.IsAssignableFrom(typeof(Texture2D)) || type == typeof(Sprite)))
            {
                var t = new Texture2D(2, 2) { name = name };
                if (!t.LoadImage(bytes)) return null;
                o = type == typeof(Sprite) ? Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f)) : t;
            }
            else if (audioExt.Contains(ext) && type.IsAssignableFrom(typeof(AudioClip))) o = AudioClip.FromFile(name, bytes);
            else if (fontExt.Contains(ext) && type.IsAssignableFrom(typeof(Font))) o = new Font(name);
            else if ((textExt.Contains(ext) || (ext != "" && type == typeof(TextAsset))) && type.IsAssignableFrom(typeof(TextAsset))) o = new TextAsset(bytes);
            else if (ext == ".json" && typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject) && !type.IsAbstract)
            {
                // an asset's serialized fields, as JSON
                var so = (ScriptableObject)Activator.CreateInstance(type, true);
                SerializedDefaults.Fill(so);
                using (var json = System.Text.Json.JsonDocument.Parse(bytes)) SerializedDefaults.Read(so, json.RootElement);
                so.Message("Awake"); so.Message("OnEnable");
                o = so;
            }
            if (o != null) o.name = name;
            return o;
        }

        // Textures and sprites that are missing are blank; so are a missing font and a missing ScriptableObject asset. Asked untyped, a path naming a texture folder or file gets a blank texture (an empty archive where the file name has its own extension).
        internal static Object Placeholder(string name, Type type, string path)
        {
            bool texturePath = type == typeof(Object) && path != null && path.IndexOf("tex", StringComparison.OrdinalIgnoreCase) >= 0;
            // A file of a texture folder named with its own extension (an archive of textures such as CHARA_01.tar, kept as CHARA_01.tar.bytes) is an empty text asset.
            if (texturePath && Path.HasExtension(name)) return new TextAsset(new byte[0]) { name = name };
            if (type == typeof(Texture) || type == typeof(Texture2D) || texturePath) return Blank(name);
            if (type == typeof(Sprite)) { var s = Sprite.Create(Blank(name), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f)); s.name = name; return s; }
            if (type == typeof(Font)) return new Font(name);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject) && !type.IsAbstract)
            {
                // A blank asset as the engine loads one: serialized fields at their defaults, then Awake and OnEnable.
                var so = (ScriptableObject)Activator.CreateInstance(type, true);
                SerializedDefaults.Fill(so); so.name = name; so.Message("Awake"); so.Message("OnEnable");
                return so;
            }
            return null;
        }
        static Texture2D Blank(string name) { return new Texture2D(8, 8, TextureFormat.ARGB32, false) { name = name }; }
    }
}
