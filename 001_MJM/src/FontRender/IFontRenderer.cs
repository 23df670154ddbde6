/*
 * Declares a renderer that owns a Texture: it creates and destroys the texture, takes font size,
 * style, color, shadow and alignment settings, draws strings at pixel positions or inside a box,
 * and measures strings, optionally with letter spacing.
 */
using UnityEngine;

namespace FontRender
{
	public interface IFontRenderer : System.IDisposable
	{
		Texture Texture {get;}
		
		Vector2 CalcUV(Vector2 bounds);
		Vector2 CalcTextureSize(int w, int h);

		void CreateTexture(int w, int h);
		void DestroyTexture();

		void BeginDraw();
		void EndDraw();

		void SetFontSize(int fontSize);
		void SetFontStyle(UnityEngine.FontStyle fontStyle);
		void SetFontColor(Color col);
		void SetFontShadow(float ofs_x, float ofs_y, float blur, Color col);
		void SetAlignment(TextAlignment align);

		void DrawString(string str, int x, int y);
		void DrawStringInBox(string str, int x, int y, int width, int height);
		void DrawStringWithLetterSpace(string text, int x, int y, float letterSpace);

		/// <summary>
		/// Measuring takes its own font size and style arguments instead of using the values set
		/// with SetFontSize and SetFontStyle.
		/// </summary>
		Vector2 FontBoundingBox(string str, int fontSize, UnityEngine.FontStyle fontStyle);
		Vector2 FontBoundingBoxWithLetterSpace(string str, int fontSize, UnityEngine.FontStyle fontStyle, float letterSpace);
	}
}
