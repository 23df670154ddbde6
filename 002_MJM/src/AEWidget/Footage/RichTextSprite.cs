/*
 * Builds the quads for rich text. A line is parsed into text, tile and image parameters, each part
 * is measured, and the parts are laid out left to right, each centred vertically on the tallest
 * part of its line. Text parts go to the base class's glyph generator. Tiles and images become
 * RichTextSprite quads whose texture and material come from the RichTextSpriteDB given to the
 * constructor. Multi-line input is split on newlines, each line is laid out by the same
 * single-line routine and stacked downward, with optional centring against the widest line.
 * Changing the text, style or set bounds marks the generator dirty.
 */
using System;
using System.Collections.Generic;
using MJM.RichText;
using UnityEngine;
using UnityEngine.Assertions;

using AE;
using DraveBex;
using AEWidget;
using FontRender;


#pragma warning disable 0162 // "unreachable statements"

namespace AEWidget.Footage
{
	/// <summary>
	/// A single textured quad for an icon or tile, sized from its clip texture and drawn with its
	/// own material. A quarter turn is done by reordering the corner UVs, not by transforming
	/// vertices.
	/// </summary>
	internal class RichTextSprite : FontSpriteBase
	{
		public enum RotStat
		{
			ROT_0,
			ROT_90,
			ROT_180,
			ROT_270
		}

		Material _material;
		public Material Material { get { return _material; } }

		public RichTextSprite(ClipTexture inClipTexture, Material inMaterial, Color inColor, RotStat inRot) : base(Vector2.zero) {
			this.dim.x = 0f;
			this.dim.y = 0f;

			// For a quarter turn the quad's width and height are swapped, so a 40x60 clip texture
			// becomes a 60x40 quad at ROT_90 or ROT_270.
			if (inRot == RotStat.ROT_90 || inRot == RotStat.ROT_270) {
				this.dim.z = inClipTexture.Height;
				this.dim.w = inClipTexture.Width;
			} else {
				this.dim.z = inClipTexture.Width;
				this.dim.w = inClipTexture.Height;
			}

			Vector2[] orgUV = DraveBex.AEFunctions.SpriteDataToUV(inClipTexture);
			// Each rotation reorders the four corner UVs from SpriteDataToUV so the image appears
			// turned inside the unrotated quad.
			switch (inRot) {
				case RotStat.ROT_90:
					uv = new Vector2[] { orgUV[2], orgUV[0], orgUV[3], orgUV[1] };
					break;
				case RotStat.ROT_180:
					uv = new Vector2[] { orgUV[3], orgUV[2], orgUV[1], orgUV[0] };
					break;
				case RotStat.ROT_270:
					uv = new Vector2[] { orgUV[1], orgUV[3], orgUV[0], orgUV[2] };
					break;
				case RotStat.ROT_0:
					uv = orgUV;
					break;
			}

			this.color = inColor;
			_material = inMaterial;
		}

		/// <summary>
		/// Ignores inMat and draws with the material captured at construction. The quad uses dim,
		/// with x and y as its origin and z and w as its size.
		/// </summary>
		protected override void generateInternal(ref Matrix4x4 inMatrix, Color inColor, MeshGenerator inGen, Material inMat) {
			inGen.AddSprite(ref inMatrix, dim.x, dim.y, dim.z, dim.w, inColor, uv, _material);
		}
	}

	internal class FontSpriteGenerator_RichText : FontSpriteGeneratorBase, IFontSpriteGenerator
	{
		/// <summary>
		/// Lookup table for tile and image parts, used both to measure them and to draw them.
		/// </summary>
		private RichTextSpriteDB _icon_sprite_db;

		public FontSpriteGenerator_RichText(string text, FontRenderStyle fontRenderStyle, RichTextSpriteDB inIconSpriteDB)
			: base(text, fontRenderStyle) {
				_icon_sprite_db = inIconSpriteDB;
		}

		public FontSpriteGenerator_RichText(RichTextSpriteDB inIconSpriteDB)
			: base() {
				_icon_sprite_db = inIconSpriteDB;
		}

		public string Text {
			get { return _text; }
			// Assigning an equal string returns without marking dirty; a null value is stored as
			// an empty string.
			set {
				if (_text.Equals(value, StringComparison.Ordinal))
					return;
				_text = value ?? string.Empty;
				SetDirty(true);
			}
		}

		/// <summary>
		/// Explicitly set bounds always win. Otherwise calcBounds measures the current Text and the
		/// result is read from _bounds.
		/// </summary>
		public Vector2 FontBounds {
			get {
				if (!isBoundsSetted) {
					calcBounds(Text);
				}
				return isBoundsSetted ? _settedBounds : _bounds;
			}
			set {
				_settedBounds = value;
				isBoundsSetted = true;
				SetDirty(true);
			}
		}

		public float Width { get { return FontBounds.x; } }

		public float Height { get { return FontBounds.y; } }

		/// <summary>
		/// Always zero; RichTextComponent copies it into its anchorPoint before drawing.
		/// </summary>
		public Vector2 Anchor { get { return Vector2.zero; } }

		public FontRenderStyle FontRenderStyle {
			get { return _style; }
			set {
				_style = value;
				SetDirty(true);
			}
		}

		public bool IsDisposed { get { return isDisposed; } }

		/// <summary>
		/// When true, multi-line layout ignores Alignment and starts every line at x = 0.
		/// </summary>
		public bool UseInAE {
			get {
				return useInAE;
			}
			set {
				useInAE = value;
			}
		}

		/// <summary>
		/// Runs only when the base class reports that a recalculation is needed, and it measures
		/// the Text property rather than inText.
		/// </summary>
		protected override void calcBounds(string inText) {
			if (!IsNeedCalc()) {
				return;
			}

			if (isBoundsSetted) {
				// calc bounds after user set bounds
				_bounds = _settedBounds;
			} else {
				// calc bounds, user not set, only single lined text
				_bounds = RichTextUtil.CalcDrawSize_ALine(Text, FontRenderStyle, _icon_sprite_db);
			}
		}

		/// <summary>
		/// Single-line input goes straight to the single-line layout. For several lines, a first
		/// pass records each distinct line's width and the widest width. A second pass lays out
		/// each line and advances y by that line's rich-text height.
		/// </summary>
		protected override List<FontSpriteBase> generateInternalSprites(string inText, FontRenderStyle inFontRenderStyle, float inOffsetX = 0f, float inOffsetY = 0f) {
			List<FontSpriteBase> lines = new List<FontSpriteBase>();
			Vector2 offset = new Vector2(inOffsetX, inOffsetY);

			string[] texts = inText.Split('\n');
			if (texts.Length == 1) {
				// single lined text.
				return GenerateInternalSpritesALine_RichText(offset, inText, inFontRenderStyle);
			}

			// multi lined text.
			Dictionary<string, float> textWidthMap = new Dictionary<string, float>();
			float maxWidth = 0f;

			for (int i = 0; i < texts.Length; ++i) {
				string srcText = texts[i];
				// Duplicate lines are measured only once, because the map is keyed by the line
				// text.
				if (textWidthMap.ContainsKey(srcText)) {
					continue;
				}

				// Widths used for alignment come from FontUtil.FontBoundingBox on the raw line
				// text, while heights below come from the rich-text measurement.
				Vector2 srcTextBox = FontUtil.FontBoundingBox(srcText, inFontRenderStyle);
				maxWidth = Mathf.Max(maxWidth, srcTextBox.x);
				textWidthMap.Add(srcText, srcTextBox.x);
			}

			for (int i = 0; i < texts.Length; ++i) {
				string text = texts[i];
				float textWidth;

				Vector2 textBox = RichTextUtil.CalcDrawSize_ALine(text, inFontRenderStyle, _icon_sprite_db);
				float textHeight = textBox.y;

				// The first pass stored every line, so this lookup always succeeds and supplies
				// the line's width.
				if (textWidthMap.TryGetValue(text, out textWidth)) {

					if (useInAE) {
						// special mode.
						// align left always in AE_TEXTBOX.
						offset.x = 0;
						lines.AddRange(GenerateInternalSpritesALine_RichText(offset, text, inFontRenderStyle));
					} else {
						switch (inFontRenderStyle.Alignment) {
							case TextAlignment.Left:
								offset.x = 0;
								lines.AddRange(GenerateInternalSpritesALine_RichText(offset, text, inFontRenderStyle));
								break;
							case TextAlignment.Center:
								offset.x = (maxWidth - textWidth) * 0.5f;
								lines.AddRange(GenerateInternalSpritesALine_RichText(offset, text, inFontRenderStyle));
								break;

							// Other alignments leave offset.x as the previous line set it.
							default:
								lines.AddRange(GenerateInternalSpritesALine_RichText(offset, text, inFontRenderStyle));
								break;
						}
					}
				}

				// Lines stack downward by each line's own height, so a tall icon on one line
				// pushes the next line further down.
				offset.y += textHeight;
			}

			return lines;
		}

		/// <summary>
		/// Lays out one line. It parses the line into parameters, has RichTextUtil fill in each
		/// one's DrawSize and LineHeight, then walks them left to right advancing offset.x. offset
		/// is a value copy, so the caller's offset does not change.
		/// </summary>
		private List<FontSpriteBase> GenerateInternalSpritesALine_RichText(Vector2 offset, string inText, FontRenderStyle inFontRenderStyle) {
			List<FontSpriteBase> result = new List<FontSpriteBase>();
			float letterOffset = FontUtil.calcLetterSpace(inFontRenderStyle);
			List<RichTextParamBase> render_params = RichTextUtil.createRichTextParamList(inText);

			RichTextUtil.CalcDrawSizeOfEachParams(render_params, inFontRenderStyle, _icon_sprite_db);

			// calc max line height.
			float render_line_height = 0f;
			// The tallest part sets the line height that every part is centred against.
			foreach (RichTextParamBase p in render_params) {
				render_line_height = Mathf.Max(render_line_height, p.LineHeight);
			}

			// draw each params.
			foreach (RichTextParamBase p in render_params) {
				switch (p.Type) {
					case ContentsType.Text:
						string s = ((RichTextParam_Text)p).Text;
						Vector2 text_offset = offset;

						text_offset.y += inFontRenderStyle.BaseLineOffset; // add font base line offset.
						// For example, a line height of 32 and a text part 20 high moves the text
						// down by 6.
						text_offset.y += (render_line_height * 0.5f) - (p.LineHeight * 0.5f); // align middle.
						result.AddRange(GenerateInternalSpritesALine(text_offset, s, inFontRenderStyle));
						// Text parts advance by their measured width only; letter spacing is added
						// only after tiles and images.
						offset.x += p.DrawSize.x;
						break;

					case ContentsType.Pai:
						MJM.PaiNum pai = ((RichTextParam_Pai)p).PaiNum;
						RichTextParam_Pai.Posture posture = ((RichTextParam_Pai)p).PaiPosture;
						string pai_parts_name = RichTextUtil.PaiNumToRichTextPartsName(pai, posture);
						RichTextSpriteParam param;

						// A tile whose part name is missing from the DB is neither drawn nor
						// allowed to advance the pen.
						if (_icon_sprite_db.FindParts(pai_parts_name, out param)) {

							RichTextSprite.RotStat rot = RichTextSprite.RotStat.ROT_0;
							// Only SIDEWAY tiles are rotated. OPEN and CLOSE are drawn upright and
							// differ only in the part name chosen above.
							if (posture == RichTextParam_Pai.Posture.SIDEWAY) {
								rot = RichTextSprite.RotStat.ROT_90;
							}

							RichTextSprite sprite = new RichTextSprite(param.ScaledClipTexture, param.Material, Color.white, rot);
							Vector2 pos = offset;

							pos.y += render_line_height * 0.5f - p.LineHeight * 0.5f; // align middle.
							if(rot==RichTextSprite.RotStat.ROT_90 || rot == RichTextSprite.RotStat.ROT_270){
								// Rotated tiles get an extra vertical shift: with a DrawSize of 32
								// by 24, the tile moves down 4 more.
								pos.y += p.DrawSize.x * 0.5f - p.DrawSize.y * 0.5f; // focus for sideway pai.
							}

							sprite.Translate(pos);
							result.Add(sprite);

							// The letterOffset from FontUtil.calcLetterSpace separates an icon
							// from whatever follows it.
							offset.x += p.DrawSize.x + letterOffset;
						}
						break;

					case ContentsType.Image:
						string image_parts_name = ((RichTextParam_Image)p).ImageName;
						RichTextSpriteParam param_i;

						// Images are always drawn upright and follow the same missing-part rule as
						// tiles.
						if (_icon_sprite_db.FindParts(image_parts_name, out param_i)) {

							RichTextSprite sprite = new RichTextSprite(param_i.ScaledClipTexture, param_i.Material, Color.white, RichTextSprite.RotStat.ROT_0);
							Vector2 pos = offset;

							pos.y += render_line_height * 0.5f - p.LineHeight * 0.5f; // align middle.

							sprite.Translate(pos);
							result.Add(sprite);

							offset.x += p.DrawSize.x + letterOffset;
						}
						break;
				}
			}

			return result;
		}
	}
}
