// Stand-in for the Unity engine: the legacy GUIElement components GUIText and GUILayer; a GUIText measures its text with its font's plain metrics and draws nothing.
using System;

namespace UnityEngine
{
    public class GUIElement : Behaviour
    {
        public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
        public bool HitTest(Vector3 screenPosition, Camera camera) { return GetScreenRect(camera).Contains(screenPosition); }
        public Rect GetScreenRect() { return GetScreenRect(null); }
        public virtual Rect GetScreenRect(Camera camera) { return new Rect(); }
    }

    public sealed class GUILayer : Behaviour
    {
        public GUIElement HitTest(Vector3 screenPosition) { foreach (var e in FindObjectsOfType<GUIElement>()) if (e.enabled && e.HitTest(screenPosition)) return e; return null; }
    }

    public sealed class GUIText : GUIElement
    {
        Font fontValue;
        Material materialValue;
        public string text { get; set; }
        public Font font { get { return fontValue ?? (fontValue = (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf")); } set { fontValue = value; } }
        public Material material { get { return materialValue ?? (materialValue = new Material(font.material)); } set { materialValue = value; } }
        public Color color { get { return material.color; } set { material.color = value; } }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAlignment alignment { get; set; }
        public TextAnchor anchor { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public float tabSize { get; set; } = 4f;
        public bool richText { get; set; } = true;
        public Vector2 pixelOffset { get; set; }

        // Placed at the transform's viewport position plus pixelOffset; sized by half-width narrow and full-width wide characters.
        public override Rect GetScreenRect(Camera camera)
        {
            if (string.IsNullOrEmpty(text)) return new Rect();
            // Widths and heights come from fixed ratios of the size and ignore the font's own
            // glyphs, fontStyle, tabSize and rich-text tags, all of which Unity takes into account
            // when it lays out the text.
            float size = fontSize > 0 ? fontSize : font.fontSize, w = 0f;
            var lines = text.Split('\n');
            foreach (var line in lines) { float lw = 0f; foreach (var ch in line) lw += ch < 0x100 || (ch >= 0xFF61 && ch <= 0xFF9F) ? (float)Math.Round(size * 0.5f) : size; w = Math.Max(w, lw); }
            float h = lines.Length * (float)Math.Round(size * 1.15f) * lineSpacing;
            float sw = camera != null ? camera.pixelWidth : Screen.width, sh = camera != null ? camera.pixelHeight : Screen.height;
            var p = transform.position;
            float x = p.x * sw + pixelOffset.x, y = p.y * sh + pixelOffset.y;
            int a = (int)anchor;
            x -= (a % 3) * 0.5f * w;
            y -= (2 - a / 3) * 0.5f * h;
            return new Rect(x, y, w, h);
        }
    }
}
