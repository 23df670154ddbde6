/*
 * A scene sprite that owns one rich-text generator and replaces it on every SetText call. Each
 * Generate call pushes its glyphs and icons through the shared mesh generator, using the
 * component's matrix and colour. The generator is disposed when replaced or when the component is
 * destroyed.
 */
using UnityEngine;
using AEWidget.Footage;
using DraveBex;
using DraveBex.SpriteDB;
using MJM.RichText;

namespace AEWidget.Impl
{
	public class RichTextComponent : SpriteBase
	{
		FontSpriteGenerator_RichText font;

		public RichTextComponent() : base() {
		}

		public override Vector2 contentSize {
			get {
				return font.FontBounds;
			}
		}

		protected override void OnDestroy() {
			base.OnDestroy();

			if (font != null) {
				font.Dispose();
				font = null;
			}
		}
		
		void Start() {
			// Generate draws nothing until Start has set manager from the User screen.
			manager = AEFunctions.GetAEManager(AEScreens.User);
		}

		public void SetText(string in_text, FontRender.FontRenderStyle in_style, RichTextSpriteDB in_db) {
			if( font != null ){
				font.Dispose();
				font = null;
			}
			font = new FontSpriteGenerator_RichText(in_text, in_style, in_db);
		}

		public void SetText(string in_text, RichTextSpriteDB in_db) {
			if( font != null ){
				font.Dispose();
				font = null;
			}
			font = new FontSpriteGenerator_RichText(in_db);
			font.Text = in_text;
		}

		public override void Generate(AE.MeshGenerator gen) {
			if (font == null) {
				return;
			}

			if (!videoActive) {
				return;
			}

			if (manager == null) {
				return;
			}

			// Zero-sized bounds, whether measured or explicitly set, skip drawing entirely.
			if ((contentSize.x == 0) || (contentSize.y == 0)) {
				return;
			}

			anchorPoint = font.Anchor;

			// The colour is premultiplied by alpha, so (1, 0.5, 0, 0.5) becomes (0.5, 0.25, 0,
			// 0.5). When blendAdd is set, alpha is then zeroed.
			if (color.a < (1.0f / 255f)) {
				return;
			}

			Color clr = color;
			clr.r *= clr.a;
			clr.g *= clr.a;
			clr.b *= clr.a;
			if (blendAdd) {
				clr.a = 0;
			}

			// The inner matrix is refreshed before the generator reads it by reference.
			UpdateInnerMatrix();
			font.Generate(ref m_innerMatrix, clr, gen);
		}
	}
}
