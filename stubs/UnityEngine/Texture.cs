// Stand-in for the Unity engine: Texture, Texture2D and RenderTexture, holding their pixels (row 0 at the bottom) and drawing nothing.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, YUY2 = 21, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ATC_RGB4 = 35, ATC_RGBA8 = 36, ETC2_RGB = 45, ETC2_RGBA1 = 46, ETC2_RGBA8 = 47 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

    public class Texture : Object
    {
        protected int w, h;
        public virtual int width { get { return w; } set { w = value; } }
        public virtual int height { get { return h; } set { h = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public virtual int mipmapCount { get { return 1; } }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        bool mipChain;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        /// <summary>
        /// The linear argument is ignored here; in Unity it chooses linear rather than sRGB color
        /// space for the texture.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) { w = width; h = height; this.format = format; mipChain = mipmap; pixels = new Color32[width * height]; name = ""; }

        public TextureFormat format { get; private set; }
        public override int mipmapCount { get { if (!mipChain) return 1; int n = 1, s = Math.Max(w, h); while (s > 1) { s >>= 1; n++; } return n; } }

        int Wrap(int v, int size) { if (wrapMode == TextureWrapMode.Clamp) return Math.Min(Math.Max(v, 0), size - 1); v %= size; return v < 0 ? v + size : v; }
        public Color GetPixel(int x, int y) { return w == 0 || h == 0 ? new Color(0, 0, 0, 0) : (Color)pixels[Wrap(y, h) * w + Wrap(x, w)]; }
        /// <summary>
        /// Coordinates outside the texture are dropped here, whereas Unity's SetPixel wraps or
        /// clamps them by wrapMode, as GetPixel does.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color; }
        public Color[] GetPixels() { return GetPixels(0, 0, w, h); }
        /// <summary>
        /// The mip level is ignored and level 0 is always read, whereas Unity returns the pixels of
        /// the level asked for.
        /// </summary>
        public Color[] GetPixels(int miplevel) { return GetPixels(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = pixels[(y + j) * w + x + i];
            return r;
        }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }
        /// <summary>
        /// The mip level is ignored and level 0 is always written, unlike Unity, which writes the
        /// level given.
        /// </summary>
        public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) pixels[(y + j) * w + x + i] = colors[j * blockWidth + i];
        }
        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        /// <summary>
        /// The mip level is ignored and a copy of level 0 is always returned, unlike Unity.
        /// </summary>
        public Color32[] GetPixels32(int miplevel) { return GetPixels32(); }
        public void SetPixels32(Color32[] colors) { SetPixels32(colors, 0); }
        /// <summary>
        /// The mip level is ignored and level 0 is always written, unlike Unity.
        /// </summary>
        public void SetPixels32(Color32[] colors, int miplevel) { if (colors == null || colors.Length < pixels.Length) throw new ArgumentException("Array size must be at least width*height"); Array.Copy(colors, pixels, pixels.Length); }
        /// <summary>
        /// Apply does nothing here; in Unity it uploads the changed pixels to the GPU, and
        /// rendering uses the old ones until then.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>
        /// makeNoLongerReadable is ignored, so pixels stay readable, whereas in Unity it drops the
        /// CPU copy and later pixel reads fail.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int width, int height) { w = width; h = height; pixels = new Color32[width * height]; return true; }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; mipChain = hasMipMap; return Resize(width, height); }

        // Copies from RenderTexture.active; render textures hold no drawn pixels here, so the copied area reads as cleared.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int j = 0; j < (int)source.height; j++) for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, new Color(0, 0, 0, 0));
        }


        /// <summary>The bytes last given to LoadImage, kept as they came.</summary>
        internal byte[] imageBytes;

        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        // Reads a PNG (its pixels) or a JPEG (its size; pixels left blank), as the engine takes either; anything else fails.
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0) return false;
            int iw, ih; Color32[] px;
            if (ImageCodec.DecodePng(data, out iw, out ih, out px) || ImageCodec.JpegSize(data, out iw, out ih))
            {
                imageBytes = data;
                w = iw; h = ih; pixels = px ?? new Color32[iw * ih];
                if (format != TextureFormat.RGB24 && format != TextureFormat.ARGB32 && format != TextureFormat.RGBA32) format = TextureFormat.RGBA32;
                return true;
            }
            return false;
        }
        public byte[] EncodeToPNG() { return ImageCodec.EncodePng(w, h, pixels); }

        protected override Object CloneObject() { var c = (Texture2D)base.CloneObject(); c.pixels = (Color32[])pixels.Clone(); return c; }
    }

    public class RenderTexture : Texture
    {
        bool created;
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) { w = width; h = height; this.depth = depth; this.format = format; name = ""; }

        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        /// <summary>
        /// Create only sets a flag and allocates nothing, whereas Unity creates the texture on the
        /// GPU.
        /// </summary>
        public bool Create() { created = true; return true; }
        public void Release() { created = false; }
        public bool IsCreated() { return created; }
        public void DiscardContents() { }

        public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { return GetTemporary(width, height, depthBuffer, format, RenderTextureReadWrite.Default); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) { return GetTemporary(width, height, depthBuffer, format, readWrite, 1); }
        /// <summary>
        /// Every call makes a new texture, whereas Unity hands back a pooled one with matching
        /// settings when one is free.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing) { var rt = new RenderTexture(width, height, depthBuffer, format, readWrite) { antiAliasing = antiAliasing }; rt.Create(); return rt; }
        /// <summary>
        /// Release only clears the created flag; unlike Unity, the texture goes back to no pool for
        /// reuse.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) temp.Release(); }
    }

    /// <summary>A small PNG reader and writer (8-bit, not interlaced), and a JPEG size reader.</summary>
    static class ImageCodec
    {
        static readonly uint[] crcTable = MakeCrcTable();
        static uint[] MakeCrcTable() { var t = new uint[256]; for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; } return t; }
        internal static uint Crc(byte[] buf, int start, int len, uint crc = 0xFFFFFFFFu) { for (int i = start; i < start + len; i++) crc = crcTable[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8); return crc; }
        static int BE(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }
        static readonly byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        internal static bool DecodePng(byte[] d, out int width, out int height, out Color32[] pixels)
        {
            width = height = 0; pixels = null;
            if (d.Length < 33) return false;
            for (int i = 0; i < 8; i++) if (d[i] != signature[i]) return false;
            width = BE(d, 16); height = BE(d, 20);
            int depth = d[24], colorType = d[25], interlace = d[28];
            byte[] palette = null, trns = null;
            var idat = new MemoryStream();
            for (int p = 8; p + 8 <= d.Length;)
            {
                int len = BE(d, p); string type = System.Text.Encoding.ASCII.GetString(d, p + 4, 4);
                if (len < 0 || p + 12 + len > d.Length) break;
                if (type == "PLTE") { palette = new byte[len]; Array.Copy(d, p + 8, palette, 0, len); }
                else if (type == "tRNS") { trns = new byte[len]; Array.Copy(d, p + 8, trns, 0, len); }
                else if (type == "IDAT") idat.Write(d, p + 8, len);
                else if (type == "IEND") break;
                p += 12 + len;
            }
            int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 3 ? 1 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
            // 16-bit and interlaced PNGs still load with their size but blank pixels here, whereas
            // Unity's LoadImage decodes their pixels.
            if (depth != 8 || interlace != 0 || channels == 0) return true; // size known; pixels left blank
            byte[] raw;
            try { using (var z = new ZLibStream(new MemoryStream(idat.ToArray()), CompressionMode.Decompress)) using (var o = new MemoryStream()) { z.CopyTo(o); raw = o.ToArray(); } }
            catch (InvalidDataException) { return true; }
            int stride = width * channels;
            if (raw.Length < (stride + 1) * height) return true;
            var prev = new byte[stride]; var cur = new byte[stride];
            pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                int f = raw[y * (stride + 1)];
                Array.Copy(raw, y * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    int pr = a + b - c, pa = Math.Abs(pr - a), pb = Math.Abs(pr - b), pc = Math.Abs(pr - c);
                    int add = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
                    cur[i] = (byte)(cur[i] + add);
                }
                int row = (height - 1 - y) * width; // engine rows run bottom-up
                for (int x = 0; x < width; x++)
                {
                    int k = x * channels; Color32 px;
                    switch (colorType)
                    {
                        case 0: px = new Color32(cur[k], cur[k], cur[k], 255); break;
                        case 2: px = new Color32(cur[k], cur[k + 1], cur[k + 2], 255); break;
                        case 3: int e = cur[k]; px = palette != null && e * 3 + 2 < palette.Length ? new Color32(palette[e * 3], palette[e * 3 + 1], palette[e * 3 + 2], trns != null && e < trns.Length ? trns[e] : (byte)255) : new Color32(0, 0, 0, 255); break;
                        case 4: px = new Color32(cur[k], cur[k], cur[k], cur[k + 1]); break;
                        default: px = new Color32(cur[k], cur[k + 1], cur[k + 2], cur[k + 3]); break;
                    }
                    pixels[row + x] = px;
                }
                var t = prev; prev = cur; cur = t;
            }
            return true;
        }

        internal static bool JpegSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            for (int p = 2; p + 9 < d.Length;)
            {
                if (d[p] != 0xFF) { p++; continue; }
                int m = d[p + 1];
                if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7) || m == 0xFF) { p += m == 0xFF ? 1 : 2; continue; }
                int len = (d[p + 2] << 8) | d[p + 3];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { height = (d[p + 5] << 8) | d[p + 6]; width = (d[p + 7] << 8) | d[p + 8]; return true; }
                p += 2 + len;
            }
            return false;
        }

        internal static byte[] EncodePng(int width, int height, Color32[] pixels)
        {
            var raw = new byte[(width * 4 + 1) * height];
            for (int y = 0; y < height; y++)
            {
                int o = y * (width * 4 + 1), row = (height - 1 - y) * width;
                for (int x = 0; x < width; x++) { var c = pixels[row + x]; raw[o + 1 + x * 4] = c.r; raw[o + 2 + x * 4] = c.g; raw[o + 3 + x * 4] = c.b; raw[o + 4 + x * 4] = c.a; }
            }
            byte[] z;
            using (var ms = new MemoryStream()) { using (var zs = new ZLibStream(ms, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length); z = ms.ToArray(); }
            var png = new MemoryStream();
            png.Write(signature, 0, 8);
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, width); WriteBE(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void WriteBE(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[12 + data.Length];
            WriteBE(buf, 0, data.Length);
            for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
            Array.Copy(data, 0, buf, 8, data.Length);
            WriteBE(buf, 8 + data.Length, (int)(Crc(buf, 4, 4 + data.Length) ^ 0xFFFFFFFFu));
            s.Write(buf, 0, buf.Length);
        }
    }
}
