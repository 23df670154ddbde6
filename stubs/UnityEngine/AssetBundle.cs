// Stand-in for the Unity engine: AssetBundle. A stand-in bundle file is a zip archive whose entries are the assets, named by path; an asset is made from its entry as Resources makes one from a file. A bundle file that is missing is art not in the repository: a blank bundle, whose prefabs are blank placeholders (Placeholder.cs) and other assets blank as Resources gives them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        /// <summary>
        /// The request is complete as soon as it is made, while in Unity a bundle loads in the
        /// background and isDone turns true on a later frame.
        /// </summary>
        internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; Complete(); }
        public AssetBundle assetBundle { get; private set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object[] assets) { allAssets = assets; Complete(); }
        public Object asset { get { return allAssets.Length > 0 ? allAssets[0] : null; } }
        public Object[] allAssets { get; private set; }
    }

    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<(string, Type), Object> made = new Dictionary<(string, Type), Object>();
        bool blank;
        AssetBundle() { }

        public static AssetBundle LoadFromFile(string path)
        {
            // A path to a missing file gives a blank bundle here, unlike Unity, which logs an
            // error and returns null.
            if (path != null && !File.Exists(path)) return new AssetBundle { name = Path.GetFileName(path), blank = true };
            if (path == null) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return LoadFromMemory(File.ReadAllBytes(path), Path.GetFileName(path));
        }
        public static AssetBundle LoadFromMemory(byte[] binary) { return LoadFromMemory(binary, ""); }
        static AssetBundle LoadFromMemory(byte[] binary, string name)
        {
            // Loading the same file twice gives two independent bundles here, while Unity refuses
            // a bundle whose files are already loaded, logging an error and returning null.
            var b = new AssetBundle { name = name };
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(binary ?? new byte[0]), ZipArchiveMode.Read))
                    foreach (var e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using (var s = e.Open()) using (var ms = new MemoryStream()) { s.CopyTo(ms); b.entries[e.FullName.Replace('\\', '/')] = ms.ToArray(); }
                    }
            }
            catch (InvalidDataException) { Debug.LogError("Failed to decompress data for the AssetBundle '" + name + "'."); return null; }
            return b;
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest(LoadFromFile(path)); }

        public string[] GetAllAssetNames() { return entries.Keys.Select(k => k.ToLowerInvariant()).ToArray(); }

        // An asset is named by its whole path in the bundle or by its file name, with or without extension, in any case.
        string Find(string name)
        {
            if (name == null) return null;
            if (entries.ContainsKey(name)) return name;
            return entries.Keys.Where(k => string.Equals(Path.GetFileName(k), name, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.ChangeExtension(k, null), name, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileNameWithoutExtension(k), name, StringComparison.OrdinalIgnoreCase)).OrderBy(k => k, StringComparer.Ordinal).FirstOrDefault();
        }
        Object Make(string key, Type type)
        {
            Object o;
            if (made.TryGetValue((key, type), out o) && o) return o;
            o = AssetFile.Read(Path.GetFileNameWithoutExtension(key), Path.GetExtension(key), entries[key], type);
            if (o != null) made[(key, type)] = o;
            return o;
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type)
        {
            if (blank && name != null) return Blank(name, type ?? typeof(Object));
            var k = Find(name); return k == null ? null : Make(k, type ?? typeof(Object));
        }
        Object Blank(string name, Type type)
        {
            Object o;
            if (made.TryGetValue((name, type), out o) && o) return o;
            o = type == typeof(GameObject) ? UnityEngine.Blank.Make(name, null, true) : AssetFile.Placeholder(name, type, name);
            if (o != null) made[(name, type)] = o;
            return o;
        }
        // A texture holds one sprite here: asked for sprites, its sub-assets are that one sprite.
        public T[] LoadAssetWithSubAssets<T>(string name) where T : Object { return LoadAssetWithSubAssets(name, typeof(T)).Cast<T>().ToArray(); }
        public Object[] LoadAssetWithSubAssets(string name, Type type) { var o = LoadAsset(name, type); return o == null ? new Object[0] : new[] { o }; }
        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets(typeof(T)).Cast<T>().ToArray(); }
        public Object[] LoadAllAssets(Type type) { return entries.Keys.OrderBy(k => k, StringComparer.Ordinal).Select(k => Make(k, type)).Where(o => o != null).ToArray(); }
        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { var o = LoadAsset(name, type); return new AssetBundleRequest(o == null ? new Object[0] : new[] { o }); }
        public AssetBundleRequest LoadAllAssetsAsync() { return new AssetBundleRequest(LoadAllAssets()); }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in made.Values) Destroy(o);
            made.Clear(); entries.Clear(); DestroyNow();
        }
    }
}
