// Stand-in for the Unity engine: the immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, GUISkin); its controls stand where GUILayout puts them and take the fed taps and keyboard text; what they show goes to the output.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class GUIContent
    {
        public GUIContent() { text = ""; }
        public GUIContent(string text) { this.text = text ?? ""; }
        public string text { get; set; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// Only name, font, size, style, alignment, wordWrap and normal are copied, and normal
        /// stays the same GUIStyleState object, so changing its textColor changes both styles,
        /// while Unity copies the whole style with states of its own.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
            wordWrap = other.wordWrap; normal = other.normal;
        }
        public string name { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();

        int Size { get { return fontSize > 0 ? fontSize : font != null ? font.fontSize : 16; } }
        /// <summary>Measured as Font's plain metrics: narrow characters (ASCII, half-width kana) half the size wide, the rest the whole size.</summary>
        static float TextWidth(string line, int size)
        {
            float w = 0;
            foreach (var c in line) w += c < 0x100 || (c >= 0xFF61 && c <= 0xFF9F) ? (float)Math.Round(size * 0.5f) : size;
            return w;
        }
        public float lineHeight { get { return (float)Math.Round(Size * 1.15f); } }

        /// <summary>The size the content takes: the longest line's width, one lineHeight per line.</summary>
        public Vector2 CalcSize(GUIContent content)
        {
            var lines = (content == null || content.text == null ? "" : content.text).Split('\n');
            float longest = 0;
            foreach (var l in lines) longest = Math.Max(longest, TextWidth(l, Size));
            return new Vector2(longest, lines.Length * lineHeight);
        }

        /// <summary>The height the content takes at the width, wrapping lines when wordWrap is set.</summary>
        public float CalcHeight(GUIContent content, float width)
        {
            var lines = (content == null || content.text == null ? "" : content.text).Split('\n');
            int count = 0;
            // Wrapping divides a line's width by the given width rather than breaking at words,
            // and there is no padding. At size 16, thirty ASCII characters are 240 wide, so at
            // width 100 they count as 3 lines and take 3 x 18 = 54.
            foreach (var l in lines) count += wordWrap && width > 0 ? Math.Max(1, (int)Math.Ceiling(TextWidth(l, Size) / width)) : 1;
            return count * lineHeight;
        }

        /// <summary>
        /// Gives a new unstyled GUIStyle that carries only the name, while Unity looks the name up
        /// in the current skin.
        /// </summary>
        public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
        public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
        public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
        public GUIStyle textArea { get; set; } = new GUIStyle { name = "textarea" };
        public GUIStyle toggle { get; set; } = new GUIStyle { name = "toggle" };
    }

    public sealed class GUILayoutOption
    {
        internal readonly char kind; internal readonly float value;
        internal GUILayoutOption(char kind, float value) { this.kind = kind; this.value = value; }
    }

    /// <summary>
    /// What one OnGUI call draws and the fed input it takes. Controls stand where GUILayout would put them: from the top left
    /// (of the screen or of an area), one under another, or side by side between BeginHorizontal and EndHorizontal, 4 pixels
    /// apart; each takes its text's size (GUIStyle.CalcSize, so a fixed line height) plus 12 by 6 pixels of padding, or the
    /// width and height its options give, and nothing stretches. A tap (the finger lifted inside a control) presses a button,
    /// flips a toggle, picks a grid cell, or opens the on-screen keyboard for a text field, whose text the field then takes.
    /// What a call draws is written to the output when it differs from what it drew the frame before.
    /// </summary>
    static class GUIPass
    {
        class Group { public bool horizontal, area; public float x, y, w, h; public int count; }
        static readonly Stack<Group> groups = new Stack<Group>(new[] { new Group { area = true } });
        static readonly Dictionary<object, string> shown = new Dictionary<object, string>();
        static readonly StringBuilder drawn = new StringBuilder();
        static object owner, focusOwner;
        static bool rowStart;
        static int controlId, focusId, clickFrame = -1;
        static TouchScreenKeyboard keyboard;

        internal static void Begin(object behaviour)
        {
            owner = behaviour; controlId = 0; drawn.Length = 0; groups.Clear();
            groups.Push(new Group { area = true });
        }

        internal static void End()
        {
            string was, now = drawn.ToString();
            if (now.Length > 0 && (!shown.TryGetValue(owner, out was) || was != now)) Debug.Log("OnGUI " + owner.GetType().Name + ": " + now);
            shown[owner] = now;
            owner = null;
        }

        /// <summary>A picture as text: its name, size and (for a Texture2D) the colour at its centre.</summary>
        internal static string Picture(Texture image)
        {
            if (image == null) return "(no picture)";
            var t = image as Texture2D;
            var c = t == null ? default(Color32) : (Color32)t.GetPixel(t.width / 2, t.height / 2);
            return "(" + (string.IsNullOrEmpty(image.name) ? image.GetType().Name : image.name) + " " + image.width + "x" + image.height
                + (t == null ? "" : string.Format(" #{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b)) + ")";
        }

        /// <summary>Adds a control's text to what is drawn: side by side in a horizontal group (or a grid row), else on a line of its own.</summary>
        internal static void Show(string what) { Show(what, rowStart || !groups.Peek().horizontal); }
        static void Show(string what, bool newLine)
        {
            if (owner != null) drawn.Append(newLine ? "\n  " : " | ").Append((what ?? "").Replace("\n", " / "));
            rowStart = false;
        }

        /// <summary>True once a frame, for the first control the lifted finger is inside.</summary>
        internal static bool Clicked(Rect r)
        {
            controlId++;
            var at = new Vector2(StandIn.InputFeed.mousePosition.x, Screen.height - StandIn.InputFeed.mousePosition.y);
            if (!StandIn.InputFeed.mouseUp || clickFrame == Time.frameCount || !r.Contains(at)) return false;
            clickFrame = Time.frameCount;
            return true;
        }

        internal static string Field(Rect r, string text, int maxLength)
        {
            if (Clicked(r))
            {
                focusOwner = owner; focusId = controlId;
                keyboard = TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.Default, true, false, false);
            }
            else if (keyboard != null && focusOwner == owner && focusId == controlId)
            {
                if (!keyboard.wasCanceled) text = keyboard.text;
                if (!keyboard.active) keyboard = null;
            }
            if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
            Show("{" + text + "}");
            return text;
        }

        internal static int Grid(Rect r, int selected, string[] texts, int xCount)
        {
            int rows = Math.Max(1, (texts.Length + xCount - 1) / xCount);
            float w = r.width / xCount, h = r.height / rows;
            for (int i = 0; i < texts.Length; i++)
            {
                if (Clicked(new Rect(r.x + i % xCount * w, r.y + i / xCount * h, w, h))) selected = i;
                Show((i == selected ? "[*" : "[") + texts[i] + "]", i % xCount == 0);
            }
            return selected;
        }

        /// <summary>The place of the next control of natural size w x h, its options applied, in the current group.</summary>
        internal static Rect Place(float w, float h, GUILayoutOption[] options)
        {
            foreach (var o in options ?? new GUILayoutOption[0])
            {
                if (o.kind == 'W') w = o.value; else if (o.kind == 'H') h = o.value;
                else if (o.kind == 'w') w = Math.Max(w, o.value); else if (o.kind == 'h') h = Math.Max(h, o.value);
            }
            var g = groups.Peek();
            var r = new Rect(Next(g), new Vector2(w, h));
            if (g.horizontal) { g.w = r.xMax - g.x; g.h = Math.Max(g.h, h); }
            else { g.h = r.yMax - g.y; g.w = Math.Max(g.w, w); }
            g.count++;
            return r;
        }

        internal static Rect PlaceText(string text, float extraWidth, GUILayoutOption[] options)
        {
            var size = GUI.skin.label.CalcSize(new GUIContent(text));
            return Place(size.x + 12 + extraWidth, size.y + 6, options);
        }

        static Vector2 Next(Group g)
        {
            float gap = g.count > 0 ? 4 : 0;
            return g.horizontal ? new Vector2(g.x + g.w + gap, g.y) : new Vector2(g.x, g.y + g.h + gap);
        }

        internal static void Space(float pixels)
        {
            var g = groups.Peek();
            if (g.horizontal) g.w += pixels; else g.h += pixels;
        }

        internal static void Push(bool horizontal, Rect? area)
        {
            var at = area.HasValue ? area.Value.position : Next(groups.Peek());
            groups.Push(new Group { horizontal = horizontal, area = area.HasValue, x = at.x, y = at.y });
            rowStart = horizontal;
        }

        internal static void Pop()
        {
            if (groups.Count < 2) return;
            var g = groups.Pop();
            if (!g.area) Place(g.w, g.h, null);
        }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        static GUISkin skinValue;
        public static GUISkin skin { get { return skinValue ?? (skinValue = new GUISkin()); } set { skinValue = value; } }

        /// <summary>
        /// Label and Box ignore position and style and only add their text to the output, while
        /// Unity draws them in that rectangle.
        /// </summary>
        public static void Label(Rect position, string text) { GUIPass.Show(text); }
        public static void Label(Rect position, string text, GUIStyle style) { GUIPass.Show(text); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { GUIPass.Show(content.text); }
        public static void Box(Rect position, string text) { GUIPass.Show(text); }
        public static void Box(Rect position, string text, GUIStyle style) { GUIPass.Show(text); }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { GUIPass.Show(content.text); }
        public static bool Button(Rect position, string text) { GUIPass.Show("[" + text + "]"); return GUIPass.Clicked(position); }
        public static bool Button(Rect position, GUIContent content) { return Button(position, content.text); }
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return GUIPass.Grid(position, selected, texts, xCount); }
        /// <summary>
        /// Returns the text unchanged, so it can never be edited, unlike Unity's text area. The
        /// same holds for GUILayout.TextArea.
        /// </summary>
        public static string TextArea(Rect position, string text, GUIStyle style) { GUIPass.Show(text); return text; }
        public static void DrawTexture(Rect position, Texture image) { }
        /// <summary>
        /// No scrolling happens here or in GUILayout.BeginScrollView: the scroll position comes
        /// back as given and the content is not clipped to the view.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void DragWindow() { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption('W', width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption('H', height); }
        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption('w', minWidth); }
        public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption('h', minHeight); }
        /// <summary>
        /// The option built here matches none of the kinds that Place reads, so nothing ever
        /// expands.
        /// </summary>
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption('e', 0); }

        public static void Space(float pixels) { GUIPass.Space(pixels); }
        public static void Label(string text, params GUILayoutOption[] options) { GUIPass.PlaceText(text, 0, options); GUIPass.Show(text); }
        public static void Label(Texture image, params GUILayoutOption[] options)
        {
            GUIPass.Place(image.width, image.height, options);
            GUIPass.Show(GUIPass.Picture(image));
        }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(text, options); }
        public static void Box(string text, params GUILayoutOption[] options) { Label(text, options); }
        public static bool Button(string text, params GUILayoutOption[] options) { GUIPass.Show("[" + text + "]"); return GUIPass.Clicked(GUIPass.PlaceText(text, 0, options)); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(text, options); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            if (GUIPass.Clicked(GUIPass.PlaceText(text, 16, options))) value = !value;
            GUIPass.Show((value ? "[x] " : "[ ] ") + text);
            return value;
        }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return Toggle(value, text, options); }
        public static string TextField(string text, params GUILayoutOption[] options) { return TextField(text, -1, options); }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUIPass.Field(GUIPass.PlaceText(text, 0, options), text, maxLength); }
        public static string TextArea(string text, params GUILayoutOption[] options) { Label(text, options); return text; }
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return TextArea(text, options); }
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            float w = 0, h = 0;
            foreach (var t in texts) { var s = GUI.skin.button.CalcSize(new GUIContent(t)); w = Math.Max(w, s.x + 12); h = Math.Max(h, s.y + 6); }
            int rows = Math.Max(1, (texts.Length + xCount - 1) / xCount);
            return GUIPass.Grid(GUIPass.Place(w * xCount, h * rows, options), selected, texts, xCount);
        }
        public static int SelectionGrid(int selected, Texture[] images, int xCount, params GUILayoutOption[] options)
        {
            return SelectionGrid(selected, Array.ConvertAll(images, GUIPass.Picture), xCount, options);
        }
        public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) { return SelectionGrid(selected, texts, xCount, options); }
        /// <summary>
        /// The options are ignored.
        /// </summary>
        public static void BeginHorizontal(params GUILayoutOption[] options) { GUIPass.Push(true, null); }
        public static void EndHorizontal() { GUIPass.Pop(); }
        public static void EndVertical() { GUIPass.Pop(); }
        public static void BeginArea(Rect screenRect) { GUIPass.Push(false, screenRect); }
        public static void EndArea() { GUIPass.Pop(); }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        /// <summary>
        /// Returns screenRect as given without ever calling func, so the window's contents are
        /// neither shown nor laid out, while Unity calls it to draw the window.
        /// </summary>
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { return screenRect; }
    }
}
