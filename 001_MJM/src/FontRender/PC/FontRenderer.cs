/*
 * Draws text into textures with Unity's GUIText. Each draw creates a temporary orthographic camera
 * and places GUIText objects under it on layer 31. The camera renders them into one RenderTexture
 * shared by all instances, and the pixels are copied into a Texture2D owned by each instance.
 * Calls must run as CreateTexture, BeginDraw, a DrawString method, then EndDraw, since drawing
 * parents objects to the camera and EndDraw renders, copies and destroys it. Style setters only
 * fill the private FontRenderStyle that later draws read.
 */
using System;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

namespace FontRender.PC
{
    public class FontRenderer : IFontRenderer
    {
        private const int MIN_TEX_SIZE = 32;
        private const int MAX_TEX_SIZE = 2048;
        /// <summary>
        /// Shared by every instance and resized on each CreateTexture, so each draw overwrites it;
        /// only the copy in texture2d persists.
        /// </summary>
        private static RenderTexture RENDER_TEXTURE = null;
        /// <summary>
        /// Also static, so measuring from any instance reconfigures the same style object.
        /// </summary>
        private static GUIStyle guiStyle = new GUIStyle();
        /// <summary>
        /// The camera culls with int.MinValue, whose only set bit is bit 31, so it sees only
        /// objects on this layer.
        /// </summary>
        private const int LAYER = 31;
        /// <summary>
        /// Last string given to a draw call. When it is empty or null, Texture returns the blank
        /// texture and EndDraw names the texture blank.
        /// </summary>
        private string message;

        private Texture2D texture2d;
        private static Texture2D BLANK_TEXTURE;

        public FontRenderer()
        {
            fontRenderStyle = new FontRenderStyle();
            fontRenderStyle.FontColor = Color.white;
        }

        public void Dispose()
        {
            if (texture2d != null)
            {
                UnityEngine.Object.DestroyImmediate(texture2d);
                texture2d = null;
            }
        }

        /// <summary>
        /// The 32 x 32 Alpha8 blank texture is created once and shared by all instances; Dispose
        /// does not destroy it.
        /// </summary>
        public Texture Texture
        {
            get
            {
                if (String.IsNullOrEmpty(message))
                {
                    if(BLANK_TEXTURE == null)
                    {
                        BLANK_TEXTURE = new Texture2D(MIN_TEX_SIZE, MIN_TEX_SIZE, TextureFormat.Alpha8, false);
                        BLANK_TEXTURE.name = "fontRenderBlankTex2D";
                    }
                    return BLANK_TEXTURE;
                }
                return texture2d;
            }
        }

        /// <summary>
        /// Gives the fraction of the texture the text covers: x from the left, and y as 1 minus the
        /// covered height. Example with full non-power-of-two support: bounds 100 x 20 give a 128 x
        /// 32 texture, so the UV is (0.78125, 0.375). This also sets scaleAmp as a side effect, and
        /// the bounds are scaled by it.
        /// </summary>
        public Vector2 CalcUV(Vector2 bounds)
        {
            var textureSize = CalcTextureSize(Mathf.CeilToInt(bounds.x), Mathf.CeilToInt(bounds.y));
            float w = textureSize.x;
            float h = textureSize.y;
            return new Vector2(
                bounds.x * scaleAmp / w,
                1f - bounds.y * scaleAmp / h);
        }

        /// <summary>
        /// Example: 4096 x 100 exceeds 2048, so both sides scale by 0.5 to 2048 x 50 and scaleAmp
        /// becomes 0.5. Each side is then raised to at least 32 and to the next power of two,
        /// giving 2048 x 64. Without full non-power-of-two support the texture is made square, 2048
        /// x 2048.
        /// </summary>
        public Vector2 CalcTextureSize(int w, int h)
        {
            if (w > MAX_TEX_SIZE || h > MAX_TEX_SIZE)
            {
                float ampToSafeSize = (float)MAX_TEX_SIZE / Mathf.Max(w, h);
                w = Mathf.CeilToInt(w * ampToSafeSize);
                h = Mathf.CeilToInt(h * ampToSafeSize);
                scaleAmp = ampToSafeSize;
            }
            else
            {
                scaleAmp = 1.0f;
            }

            w = Mathf.NextPowerOfTwo( w < MIN_TEX_SIZE ? MIN_TEX_SIZE : w );
            h = Mathf.NextPowerOfTwo( h < MIN_TEX_SIZE ? MIN_TEX_SIZE : h );

            if (SystemInfo.npotSupport != NPOTSupport.Full) {
                if (w > h) {
                    h = w;
                } else {
                    w = h;
                }
            }
            return new Vector2(w, h);
        }

        public void CreateTexture(int w, int h)
        {
            Vector2 textureSize = CalcTextureSize(w, h);
            int sanitizedW = (int)textureSize.x;
            int sanitizedH = (int)textureSize.y;

            // A created render texture must be released before its size can change; one not yet
            // created is resized directly.
            if (RENDER_TEXTURE == null)
            {
                RENDER_TEXTURE = new RenderTexture(sanitizedW, sanitizedH, 0, RenderTextureFormat.ARGB32);
                RENDER_TEXTURE.name = "fontRender";
                RENDER_TEXTURE.Create();
            }
            else
            {
                if (RENDER_TEXTURE.IsCreated())
                {
                    RENDER_TEXTURE.Release();
                    RENDER_TEXTURE.width = sanitizedW;
                    RENDER_TEXTURE.height = sanitizedH;
                    RENDER_TEXTURE.Create();
                }
                else
                {
                    RENDER_TEXTURE.width = sanitizedW;
                    RENDER_TEXTURE.height = sanitizedH;
                    RENDER_TEXTURE.Create();
                }
            }
        }

        /// <summary>
        /// Releases only the shared render texture's hardware resources; the object and this
        /// instance's texture2d remain.
        /// </summary>
        public void DestroyTexture()
        {
            if (RENDER_TEXTURE != null && RENDER_TEXTURE.IsCreated())
            {
                RENDER_TEXTURE.Release();
            }
        }

        public void BeginDraw()
        {
            // A new camera object is made for each draw and destroyed by cleanUp in EndDraw.
            camera = new GameObject("FontDrawCamera");
            camera.AddComponent<Camera>();
            camera.AddComponent<GUILayer>();

            // DestroyTexture may have released the shared texture, so it is recreated before
            // rendering.
            if (!RENDER_TEXTURE.IsCreated())
            {
                RENDER_TEXTURE.Create();
            }

            camera.GetComponent<Camera>().targetTexture = RENDER_TEXTURE;
            camera.GetComponent<Camera>().orthographic = true;

            camera.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
            // A clear background leaves pixels transparent wherever no glyph is drawn.
            camera.GetComponent<Camera>().backgroundColor = Color.clear;

            camera.layer = LAYER;
            camera.GetComponent<Camera>().cullingMask = int.MinValue;
        }

        /// <summary>
        /// Rendering and copying must happen before cleanUp, which destroys the GUIText objects and
        /// the camera.
        /// </summary>
        public void EndDraw()
        {
            camera.GetComponent<Camera>().Render();
            renderTexToTex2d();
            cleanUp();

            if (String.IsNullOrEmpty(message))
            {
                texture2d.name = "fontrender:blank";
            }
            else
            {
                // Newlines are replaced so the texture name stays on one line.
                var removeReturn = message.Replace('\n', ' ');
                texture2d.name = "fontrender:" + removeReturn;
            }
        }

        public void SetFontSize(int font_size)
        {
            fontRenderStyle.FontSize = font_size;
        }
        public void SetFontStyle(FontStyle fontStyle)
        {
            fontRenderStyle.FontStyle = fontStyle;
        }
        public void SetFontColor(Color color)
        {
            fontRenderStyle.FontColor = color;
        }

        public void SetFontShadow(float ofs_x, float ofs_y, float blur, Color col)
        {
            fontRenderStyle.ShadowColor = col;
            fontRenderStyle.ShadowOffset = new Vector2(ofs_x, ofs_y);
            fontRenderStyle.ShadowBlur = blur;
        }

        public void SetAlignment(TextAlignment align)
        {
            fontRenderStyle.Alignment = align;
        }

        /// <summary>
        /// Stores the message even when it is empty, so Texture can pick the blank texture; nothing
        /// is drawn then.
        /// </summary>
        public void DrawString(string message, int x, int y)
        {
           
            this.message = message;
            
            if (String.IsNullOrEmpty(message))
            {
                return;
            }
                       
            drawString(message, x, y);
        }

        /// <summary>
        /// Inserts a newline before each character that would push the line past width, then draws
        /// the joined text once. With glyphs 30 wide and width 100, "abcde" becomes "abc\nde".
        /// </summary>
        public void DrawStringInBox(string message, int x, int y, int width, int height)
        {
            this.message = message;

            if (String.IsNullOrEmpty(message))
            {
                return;
            }

            var lines = new System.Collections.Generic.List<System.Text.StringBuilder>();
            var builder = new System.Text.StringBuilder();
            lines.Add(builder);
            for (int i = 0; i < message.Length; ++i)
            {
                builder.Append(message[i]);
                if (FontBoundingBox(builder.ToString(), fontRenderStyle.FontSize, fontRenderStyle.FontStyle).x > width)
                {
                    builder.Remove(builder.Length - 1, 1);
                    builder.Append("\n");
                    builder = new System.Text.StringBuilder();
                    lines.Add(builder);
                    builder.Append(message[i]);
                }
            }

            var sb = new System.Text.StringBuilder();
            foreach (var l in lines)
            {
                sb.Append(l.ToString());
            }
            drawString(sb.ToString(), x, y);
        }

        public void DrawStringWithLetterSpace(String message, int x, int y, float letterSpace)
        {
            this.message = message;

            if (String.IsNullOrEmpty(message))
            {
                return;
            }

            // Each character is drawn as its own GUIText. The pen moves by the character's width
            // plus letterSpace, rounded to whole pixels, so a width of 11.4 with spacing 3
            // advances 14.
            var i_draw_pos_x = x;
            for (int i = 0; i < message.Length; i++)
            {
                char c = message[i];
                drawString(c.ToString(), i_draw_pos_x, y);

                var i_letter_width = Mathf.RoundToInt(FontBoundingBox(c, fontRenderStyle.FontSize, fontRenderStyle.FontStyle).x + letterSpace);
                i_draw_pos_x += i_letter_width;
            }
        }

        public Vector2 FontBoundingBox(string str, int fontSize, FontStyle fontStyle)
        {
            // Measures with the default font from FontRenderStyle, whatever style was set on this
            // instance.
            guiStyle.font = FontRenderStyle.GetDefaultFont();
            guiStyle.fontSize = fontSize;
            guiStyle.fontStyle = fontStyle;
            var result = guiStyle.CalcSize(new GUIContent(str));
            if (fontStyle == FontStyle.Italic || fontStyle == FontStyle.BoldAndItalic )
            {
                // cos 72° is about 0.309, so italic at size 20 adds about 6.2 pixels for the
                // slant.
                float italicWidth = Mathf.Cos(72.0f * Mathf.Deg2Rad) * fontSize;
                result = new Vector2(result.x + italicWidth, result.y);
            }

            return result;
        }

        /// <summary>
        /// Spaces are measured as low lines so they take a visible glyph's width.
        /// </summary>
        public Vector2 FontBoundingBox(char chara, int fontSize, FontStyle fontStyle)
        {
            string str;
            switch (chara)
            {
                case ' ': str = "_"; break;
                case '　': str = "＿"; break;
                default: str = chara.ToString(); break;
            }
            return FontBoundingBox(str, fontSize, fontStyle);
        }


        /// <summary>
        /// Adds letterSpace after every character, the last one included, and keeps the tallest
        /// height; widths 10 and 12 with spacing 3 give 28.
        /// </summary>
        public Vector2 FontBoundingBoxWithLetterSpace(string str, int fontSize, FontStyle fontStyle, float letterSpace)
        {
            Vector2 bounds = new Vector2();
            foreach (char c in str)
            {
                var s = FontBoundingBox(c, fontSize, fontStyle);

                if (bounds.y < s.y)
                {
                    bounds.y = s.y;
                }
                bounds.x += s.x + letterSpace;
            }
            return bounds;
        }

        private void drawString(string message, int x, int y)
        {
            if (String.IsNullOrEmpty(message))
            {
                return;
            }

            // The shadow is drawn first, and only when its colour has alpha above zero.
            if (fontRenderStyle.ShadowColor.a > 0.0f)
            {
                drawShadow(message, x, y);
            }
            createGUITexts(message, fontRenderStyle.FontColor, x, y, 0.0f);
        }

        /// <summary>
        /// The shadow's y offset is subtracted from y and placed at z −1, while the main text uses
        /// y as given at z 0.
        /// </summary>
        private void drawShadow(string str, int x, int y)
        {
            createGUITexts(
                str, fontRenderStyle.ShadowColor,
                x + fontRenderStyle.ShadowOffset.x,
                y - fontRenderStyle.ShadowOffset.y,
                -1.0f);
        }
        private void createGUITexts(string str, Color color, float x, float y, float z)
        {
            createGUITextWithWeight(str, color, x, y, z);            
        }

        /// <summary>
        /// The object sits at viewport (0, 1), the top-left corner, and pixelOffset moves it from
        /// there. Offsets and font size are multiplied by scaleAmp, so text shrunk to fit 2048
        /// keeps its layout; scaleAmp 0.5 turns size 40 into 20. Parenting to the camera lets
        /// cleanUp find the object.
        /// </summary>
        private void createGUIText(string str, FontStyle style, Color color, float x, float y, float z)
        {
            var obj = new GameObject(str);
            obj.layer = LAYER;
            obj.transform.parent = camera.transform;
            obj.transform.position = new Vector3(0.0f, 1.0f, z);
            var guiText = obj.AddComponent<GUIText>();
            guiText.font = FontRenderStyle.GetDefaultFont();
            guiText.pixelOffset = new Vector2(x, y) * scaleAmp;
            guiText.fontSize = Mathf.FloorToInt(fontRenderStyle.FontSize * scaleAmp);
            guiText.fontStyle = style;
            guiText.alignment = fontRenderStyle.Alignment;
            guiText.material.color = color;
            guiText.text = str;
        }
        private void createGUITextWithWeight(string str, Color color, float x, float y, float z)
        {
            // Unityのフォント機能はWeightに対応していない
            // Weight(レターサイズ)をStyleに当てはめて擬似的に太く見せる
            switch(fontRenderStyle.FontStyle)
            {
                case FontStyle.Bold:
                    // The second copy is offset by 1 divided by the height of "X", for example
                    // 0.05 for a height of 20. A zero height is treated as 1 so there is no
                    // division by zero.
                    var cSize = FontBoundingBox("X", fontRenderStyle.FontSize, FontStyle.Normal);
                    var extraPos = 1.0f / (cSize.y == 0 ? 1 : cSize.y);
                    createGUIText(str, FontStyle.Normal, color, x, y, z);
                    createGUIText(str, FontStyle.Normal, color, x + extraPos, y + extraPos, z);
                    break;
                case FontStyle.BoldAndItalic:
                    var c2Size = FontBoundingBox("X", fontRenderStyle.FontSize, FontStyle.Normal);
                    var extraPos2 = 1.0f / (c2Size.y == 0 ? 1 : c2Size.y);
                    createGUIText(str, FontStyle.Italic, color, x, y, z);
                    createGUIText(str, FontStyle.Italic, color, x + extraPos2, y + extraPos2, z);
                    break;
                case FontStyle.Italic:
                    createGUIText(str, FontStyle.Italic, color, x, y, z);
                    break;
                default:
                    createGUIText(str, FontStyle.Normal, color, x, y, z);
                    break;
            }
        }

        private void renderTexToTex2d()
        {
            if (RENDER_TEXTURE.width <= 1 || RENDER_TEXTURE.height <= 1)
            {
                return;
            }

            // Created on first use and resized to match later, so each instance keeps a single
            // texture across redraws.
            if (texture2d == null)
            {
                texture2d = new Texture2D(RENDER_TEXTURE.width, RENDER_TEXTURE.height, TextureFormat.ARGB32, false);
            }
            else if (texture2d.width != RENDER_TEXTURE.width || texture2d.height != RENDER_TEXTURE.height)
            {
                texture2d.Resize(RENDER_TEXTURE.width, RENDER_TEXTURE.height);
            }

            // ReadPixels reads from the active render texture, so it is set for the copy and reset
            // afterwards; Apply uploads the pixels that were read.
            RenderTexture.active = RENDER_TEXTURE;
            texture2d.ReadPixels(new Rect(0, 0, RENDER_TEXTURE.width, RENDER_TEXTURE.height), 0, 0, false);
            texture2d.Apply();
            RenderTexture.active = null;
        }

        private void cleanUp()
        {
            // Each GUIText's material, component and object are destroyed immediately, then the
            // camera, so none survive into the next draw.
            var comps = camera.GetComponentsInChildren<GUIText>();
            foreach (var comp in comps)
            {
                var parent = comp.gameObject;
                UnityEngine.Object.DestroyImmediate(comp.material);
                UnityEngine.Object.DestroyImmediate(comp);
                UnityEngine.Object.DestroyImmediate(parent);
            }
            UnityEngine.Object.DestroyImmediate(camera);
        }

        /// <summary>
        /// Written by CalcTextureSize and read by createGUIText; it holds whatever the most recent
        /// size computation set, whether that came from CalcUV or CreateTexture.
        /// </summary>
        private float scaleAmp = 1.0f;
        private FontRenderStyle fontRenderStyle;
        private GameObject camera;
    }
}
