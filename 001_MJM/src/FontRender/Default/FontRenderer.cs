/*
 * Implements the renderer interface with placeholder behaviour: it allocates and frees a plain
 * Texture2D, but every draw and style call does nothing, so the texture is never written.
 * Measurement is a fixed estimate that treats each character as a square of the font size.
 */
using System;
using UnityEngine;

namespace FontRender.Default
{
    public class FontRenderer : IFontRenderer
    {
        private Texture2D tex;

        public void Dispose()
        {
            DestroyTexture();
        }

        public Texture Texture { get { return tex; } }

        /// <summary>
        /// Returns the pixel bounds unchanged as the UV; no ratio to a texture size is applied.
        /// </summary>
        public Vector2 CalcUV(Vector2 bounds)
        {
            return bounds;
        }

        public Vector2 CalcTextureSize(int w, int h)
        {
            return new Vector2(w, h);
        }

        public void CreateTexture(int w, int h)
        {
            tex = new Texture2D(w, h);
        }

        public void DestroyTexture()
        {
            // Unity defers Destroy to the end of the frame, so the field is cleared at once; a
            // second call, or Dispose after DestroyTexture, then skips the object.
            if (tex != null)
            {
                GameObject.Destroy(tex);
                tex = null;
            }
        }

        public void BeginDraw()
        {
        }

        public void EndDraw()
        {
        }

        public void DrawString(string str, int x, int y)
        {
        }

        public void DrawStringInBox(string str, int x, int y, int width, int height)
        {
        }

        public void DrawStringWithLetterSpace(String text, int x, int y, float letterSpace)
        {
        }

        public Vector2 FontBoundingBox(string str, int fontSize, FontStyle fontStyle)
        {
            // Example: "abc" at size 20 gives 60 x 20. Style is ignored, and the letter-space
            // variant below adds no spacing.
            return new Vector2(fontSize * str.Length, fontSize);
        }

        public Vector2 FontBoundingBoxWithLetterSpace(string str, int fontSize, FontStyle fontStyle, float letterSpace)
        {
            return new Vector2(fontSize * str.Length, fontSize);
        }

        public void SetFontColor(Color col)
        {
        }
        public void SetFontShadow(float ofs_x, float ofs_y, float blur, Color col)
        {
        }
        public void SetFontSize(int size)
        {
        }
        public void SetFontStyle(FontStyle fontStyle)
        {
        }

        public void SetAlignment(TextAlignment align)
        {
        }
    }
}
