/*
 * Lays out a string as glyph quads from a bitmap font and feeds them to a mesh generator as a
 * footage item. Setting the font, text or alignment rebuilds the cached list of placed glyphs
 * right away, and Generate replays that list under a given matrix and color. BitmapFontFootage
 * wraps one layout and maps paragraph justification onto the layout's per-line alignment. It also
 * shifts the whole block so its origin sits at the left, centre or right of the widest line,
 * offset by the font baseline.
 */
using UnityEngine;
using System.Collections.Generic;
using AE;

namespace DraveBex
{
	public class BitmapFontSprite {
		/// <summary>
		/// One placed glyph in layout pixels, with its atlas UV rectangle and page texture;
		/// advanceWidth is kept so the alignment pass can re-measure each line.
		/// </summary>
		private class Sprite {
			public int x, y;
			public ushort width, height;
			public short advanceWidth;
			public float u0, v0, u1, v1;
			public Texture texture;
		}
		private BitmapFont				m_font;
		private string					m_text;
		private TextAlignment			m_align;
		private int						m_width;
		private int						m_height;
		/// <summary>
		/// Glyphs in text order, with a null entry for each line feed; Generate skips the nulls and
		/// the alignment pass uses them as line ends.
		/// </summary>
		private List<Sprite>			m_sprites;

		public BitmapFontSprite() {
			m_sprites = new List<Sprite>();
		}

		public BitmapFont font {
			get { return m_font; }
			set {
				// The font, text and alignment setters rebuild only when the value actually
				// changes, so assigning the same value again costs nothing.
				if (m_font != value) {
					m_font = value;
					_update();
				}
			}
		}

		public string text {
			get { return m_text; }
			set {
				if (m_text != value) {
					m_text = value;
					_update();
				}
			}
		}

		public TextAlignment alignment {
			get { return m_align; }
			set {
				if (m_align != value) {
					m_align = value;
					_update();
				}
			}
		}

		public int width { get { return m_width; } }
		public int height { get { return m_height; } }

		public void Generate(MeshGenerator gen, ref Matrix4x4 matrix, ref Color color) {
			for (int i = 0; i < m_sprites.Count; i++) {
				var sprite = m_sprites[i];
				if (sprite != null) {
					gen.AddSprite(ref matrix, sprite.x, sprite.y,
								  sprite.width, sprite.height, ref color,
								  sprite.u0, sprite.v0, sprite.u1, sprite.v1,
								  sprite.texture);
				}
			}
		}

		/// <summary>
		/// Always starts from an empty list and zero size, so with no font or no text the layout is
		/// empty and width and height are 0.
		/// </summary>
		private void _update() {
			m_sprites.Clear();
			m_width = 0;
			m_height = 0;
			if (m_font != null && m_text != null) {
				int count = m_text.Length;
				int x = 0;
				// The pen starts one ascent below the top, so y is the baseline of the current
				// line; each line feed moves it down by lineHeight.
				int y = m_font.ascent;
				for (int i = 0; i < count; i++) {
					uint cc = m_text[i];
					// Joins a UTF-16 surrogate pair into one code point, e.g. D83D DE00 gives
					// 0x10000 + (0x3D << 10) + 0x200 = 0x1F600; a high surrogate not followed by a
					// low one is looked up as it stands.
					if (i + 1 < count && 0xD800 <= cc && cc <= 0xDBFF) {
						uint cc2 = m_text[i + 1];
						if (0xDC00 <= cc2 && cc2 <= 0xDFFF) {
							cc = 0x10000 + (cc - 0xD800 << 10) + (cc2 - 0xDC00);
							i++;
						}
					}
					if (cc == 0x0A) {
						// LF
						m_sprites.Add(null);
						if (m_width < x)
							m_width = x;
						x = 0;
						y += m_font.lineHeight;
					}
					else {
						BitmapFont.Glyph	glyph;
						// A missing glyph falls back to '?'; if that is missing too, the character
						// adds no sprite and no advance.
						if (m_font.TryGetGlyph(cc, out glyph) || m_font.TryGetGlyph('?', out glyph)) {
							Sprite	sprite = new Sprite();
							sprite.x = x + glyph.offsetX;
							sprite.y = y + glyph.offsetY;
							sprite.width = glyph.width;
							sprite.height = glyph.height;
							sprite.advanceWidth = glyph.advanceWidth;
							sprite.u0 = glyph.u0;
							sprite.v0 = glyph.v0;
							sprite.u1 = glyph.u1;
							sprite.v1 = glyph.v1;
							sprite.texture = m_font.GetTexture(glyph.page);
							m_sprites.Add(sprite);
							x += sprite.advanceWidth;
						}
					}
				}
				// The width is the largest sum of advances over all lines, including the last
				// line, which has no trailing line feed.
				if (m_width < x)
					m_width = x;
				// For example, with ascent 20 and lineHeight 24, two lines end with y = 44, and
				// the height is 44 plus the descent.
				m_height = y + m_font.descent;
				// Per-line shifting is done only when there is more than one line; a single line
				// is exactly m_width wide, so it needs no shift here.
				if (y > m_font.ascent) {
					if (m_align == TextAlignment.Center || m_align == TextAlignment.Right) {
						x = 0;
						int line_start = 0;
						for (int i = 0; i < m_sprites.Count; i++) {
							var sprite = m_sprites[i];
							if (sprite == null) {
								// With m_width 100 and a 60-pixel line, centring shifts by (100 -
								// 60) / 2 = 20 and right alignment shifts by 40; integer division
								// drops odd halves.
								int dx = (m_align == TextAlignment.Center ? (m_width - x) / 2 : m_width - x);
								for (int n = line_start; n < i; n++) {
									sprite = m_sprites[n];
									if (sprite != null)
										sprite.x += dx;
								}
								x = 0;
								line_start = i + 1;
							}
							else {
								x += sprite.advanceWidth;
							}
						}
						// The last line has no null after it, so it is shifted once the loop ends.
						int dx2 = (m_align == TextAlignment.Center ? (m_width - x) / 2 : m_width - x);
						for (int n = line_start; n < m_sprites.Count; n++) {
							var sprite = m_sprites[n];
							if (sprite != null)
								sprite.x += dx2;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A footage item with no source files that draws itself by generating glyph sprites; AddFile
	/// and PlayUpdate do nothing.
	/// </summary>
	public class BitmapFontFootage : AE.Impl.Footage {
		private ParagraphJustification	m_justification;
		private BitmapFontSprite		m_sprite;

		public BitmapFontFootage() {
			itemFlags = ItemFlags.HasVideo;
			duration = 0f;
			frameRate = 60f;
			color = 0xFFFFFFFF;
			pixelAspect = 1f;
			m_justification = ParagraphJustification.Left;
			m_sprite = new BitmapFontSprite();
		}

		public override void Dispose() {
			base.Dispose();
			// Clearing the font and text through the setters also empties the sprite list.
			m_sprite.font = null;
			m_sprite.text = null;
		}
		public override void AddFile(object obj, string name, uint id, float u0, float v0, float u1, float v1) {
		}
		public override void PlayUpdate(IPlayUpdateCallback callback, ILayer layer, bool isLayerEnter, bool isLayerLeave) {
		}
		public override void GenerateSprite(MeshGenerator gen) {
			if (m_sprite.font != null) {
				float dx, dy;
				var matrix = globalMatrix;
				var argb = globalColor;
				// Moves the layout so the layer origin lands at the font baseline, and
				// horizontally at the left edge, centre or right edge of the widest line; unlisted
				// justifications fall back to Left.
				switch (m_justification) {
				default:
				case ParagraphJustification.Left:
					dx = 0.0f;
					dy = -m_sprite.font.baseline;
					break;
				case ParagraphJustification.Center:
				case ParagraphJustification.FullLastLineCenter:
					dx = -m_sprite.width * 0.5f;
					dy = -m_sprite.font.baseline;
					break;
				case ParagraphJustification.Right:
				case ParagraphJustification.FullLastLineRight:
					dx = -m_sprite.width;
					dy = -m_sprite.font.baseline;
					break;
				}
				AE.Math.Translate(ref matrix, dx, dy, 0f);
				m_sprite.Generate(gen, ref matrix, ref argb);
			}
		}
		public BitmapFont font {
			get { return m_sprite.font; }
			set {
				m_sprite.font = value;
			}
		}
		public string text {
			get { return m_sprite.text; }
			set {
				m_sprite.text = value;
			}
		}
		/// <summary>
		/// Only the listed justifications map to Center or Right; every other value,
		/// FullLastLineFull among them, lays lines out left-aligned.
		/// </summary>
		public ParagraphJustification justification {
			get { return m_justification; }
			set {
				if (m_justification != value) {
					m_justification = value;
					TextAlignment	ta;
					switch (m_justification) {
					default:
					case ParagraphJustification.Left:
						ta = TextAlignment.Left;
						break;
					case ParagraphJustification.Center:
					case ParagraphJustification.FullLastLineCenter:
						ta = TextAlignment.Center;
						break;
					case ParagraphJustification.Right:
					case ParagraphJustification.FullLastLineRight:
						ta = TextAlignment.Right;
						break;
					}
					m_sprite.alignment = ta;
				}
			}
		}
	}
}
