// Stand-in for the Unity engine: WWW and WWWForm, fetching for real (HTTP through System.Net.Http, file:// from disk) on a worker thread; isDone turns true when the fetch ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// WWW starts its fetch on a worker thread when built, reads files from disk or GETs over HTTP,
    /// and hides bytes, text, error and headers until that task ends; keepWaiting lets a coroutine
    /// yield on it.
    /// </summary>
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task fetch;
        byte[] data;
        string errorText;
        Dictionary<string, string> headers = new Dictionary<string, string>();
        Texture2D textureValue;
        AssetBundle bundleValue;

        public WWW(string url)
        {
            this.url = url;
            fetch = Task.Run(() => Fetch(url));
        }

        void Fetch(string address)
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(address, UriKind.Absolute, out uri) || uri.IsFile)
                {
                    // "file:///" + an absolute path (file:////tmp/...) names that path, as on the engine's own platforms, not a network share
                    var path = uri != null && uri.IsFile ? (uri.IsUnc && Path.DirectorySeparatorChar == '/' ? "/" + Uri.UnescapeDataString(address.Substring(5)).TrimStart('/') : uri.LocalPath) : address;
                    if (!File.Exists(path)) { errorText = "Couldn't open file " + path; return; }
                    data = File.ReadAllBytes(path);
                    return;
                }
                using (var response = client.GetAsync(uri).GetAwaiter().GetResult())
                {
                    var h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    h["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var kv in response.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                    foreach (var kv in response.Content.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                    headers = h;
                    data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                errorText = (e.InnerException ?? e).Message;
            }
        }

        public string url { get; private set; }
        public bool isDone { get { return fetch.IsCompleted; } }
        /// <summary>
        /// progress jumps from 0 to 1 here, unlike Unity, which reports fractional download
        /// progress.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? errorText : null; } }
        public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }
        public string text
        {
            get
            {
                var b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public Dictionary<string, string> responseHeaders { get { return isDone ? headers : new Dictionary<string, string>(); } }
        public override bool keepWaiting { get { return !isDone; } }

        public Texture2D texture
        {
            get
            {
                if (textureValue == null) { textureValue = new Texture2D(2, 2); LoadImageIntoTexture(textureValue); }
                return textureValue;
            }
        }
        public void LoadImageIntoTexture(Texture2D tex) { if (isDone && data != null) tex.LoadImage(data); }
        public AssetBundle assetBundle { get { return bundleValue ?? (bundleValue = isDone && data != null ? AssetBundle.LoadFromMemory(data) : null); } }
        public AudioClip GetAudioClip() { return isDone && data != null ? AudioClip.FromFile(Path.GetFileNameWithoutExtension(url.Split('?')[0]), data) : null; }

        /// <summary>
        /// Dispose does nothing here and the fetch runs on, unlike Unity, which aborts the request.
        /// </summary>
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }
}
