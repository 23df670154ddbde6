// Stand-in for the Unity engine: Material and Shader; a material keeps its properties in dictionaries and draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        Shader(string name) { this.name = name; }
        // Every shader that the code names is taken as present in the build.
        public static Shader Find(string name) { if (name == null) return null; Shader s; if (!found.TryGetValue(name, out s) || !s) found[name] = s = new Shader(name); return s; }
        public static int PropertyToID(string name) { int id; lock (ids) { if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1; } return id; }
        /// <summary>
        /// isSupported is always true in this stub, while Unity answers false for a shader the
        /// hardware cannot run.
        /// </summary>
        public bool isSupported { get { return true; } }
        /// <summary>
        /// Every shader reports queue 2000 here, where Unity takes the queue from the shader's own
        /// tags; Material.renderQueue falls back to this value while its own queue is still -1.
        /// </summary>
        internal int renderQueue { get { return 2000; } }
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
    }

    public class Material : Object
    {
        Dictionary<int, Color> colors = new Dictionary<int, Color>();
        Dictionary<int, float> floats = new Dictionary<int, float>();
        Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        Dictionary<int, Matrix4x4> matrices = new Dictionary<int, Matrix4x4>();
        Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();
        Dictionary<int, Vector2> scales = new Dictionary<int, Vector2>();
        HashSet<string> keywords = new HashSet<string>();
        int queue = -1;

        static readonly int MainTex = Shader.PropertyToID("_MainTex"), MainColor = Shader.PropertyToID("_Color");

        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source) { shader = source.shader; name = source.name; CopyAll(source); }

        public Shader shader { get; set; }
        public Color color { get { return GetColor(MainColor); } set { SetColor(MainColor, value); } }
        public Texture mainTexture { get { return GetTexture(MainTex); } set { SetTexture(MainTex, value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset(MainTex); } set { SetTextureOffset(MainTex, value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale(MainTex); } set { SetTextureScale(MainTex, value); } }
        public int renderQueue { get { return queue >= 0 ? queue : shader == null ? 2000 : shader.renderQueue; } set { queue = value; } }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { colors[nameID] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { Color c; if (colors.TryGetValue(nameID, out c)) return c; Vector4 v; return vectors.TryGetValue(nameID, out v) ? (Color)v : nameID == MainColor ? Color.white : new Color(0, 0, 0, 0); }
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { float f; return floats.TryGetValue(nameID, out f) ? f : 0f; }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
        public void SetVector(int nameID, Vector4 value) { vectors[nameID] = value; }
        public void SetMatrix(string name, Matrix4x4 value) { SetMatrix(Shader.PropertyToID(name), value); }
        public void SetMatrix(int nameID, Matrix4x4 value) { matrices[nameID] = value; }
        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { textures[nameID] = value; }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID) { Texture t; return textures.TryGetValue(nameID, out t) ? t : null; }
        void SetTextureOffset(int nameID, Vector2 value) { offsets[nameID] = value; }
        Vector2 GetTextureOffset(int nameID) { Vector2 v; return offsets.TryGetValue(nameID, out v) ? v : Vector2.zero; }
        void SetTextureScale(int nameID, Vector2 value) { scales[nameID] = value; }
        Vector2 GetTextureScale(int nameID) { Vector2 v; return scales.TryGetValue(nameID, out v) ? v : Vector2.one; }

        // The shader's own property list is not known here: a property counts once it is set, and _Color and _MainTex always.
        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        public bool HasProperty(int nameID) { return nameID == MainColor || nameID == MainTex || colors.ContainsKey(nameID) || floats.ContainsKey(nameID) || vectors.ContainsKey(nameID) || matrices.ContainsKey(nameID) || textures.ContainsKey(nameID); }
        /// <summary>
        /// SetPass binds nothing and always returns true; Unity activates the pass for rendering
        /// and can return false.
        /// </summary>
        public bool SetPass(int pass) { return true; }
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public void CopyPropertiesFromMaterial(Material mat) { CopyAll(mat); }

        void CopyAll(Material m)
        {
            colors = new Dictionary<int, Color>(m.colors); floats = new Dictionary<int, float>(m.floats); vectors = new Dictionary<int, Vector4>(m.vectors);
            matrices = new Dictionary<int, Matrix4x4>(m.matrices); textures = new Dictionary<int, Texture>(m.textures);
            offsets = new Dictionary<int, Vector2>(m.offsets); scales = new Dictionary<int, Vector2>(m.scales);
            keywords = new HashSet<string>(m.keywords); queue = m.queue;
        }
        protected override Object CloneObject() { var c = (Material)base.CloneObject(); c.CopyAll(this); return c; }
    }
}
