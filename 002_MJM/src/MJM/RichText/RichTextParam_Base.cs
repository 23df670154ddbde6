/*
 * Parameter types for one parsed piece of a rich-text line. Each holds its source text plus a draw
 * size and line height, which stay zero until its CalcSize runs. Plain text is measured with the
 * font style, while tiles and images are measured from the scaled clip texture of their part in a
 * RichTextSpriteDB. Layout code reads DrawSize to advance horizontally and LineHeight to centre
 * pieces on a line.
 */
using System;
using UnityEngine;
using FontRender;

#pragma warning disable 0162 // "unreachable statements"

namespace MJM.RichText
{
	public class RichTextParamBase
	{
		protected readonly ContentsType m_type;
		protected readonly string m_text;
		protected float m_line_height;
		protected Vector2 m_draw_size = Vector2.zero;

		public RichTextParamBase(ContentsType in_type, string in_text) {
			m_type = in_type;
			m_text = in_text;
		}

		public ContentsType Type { get { return m_type; } }
		public string Text { get { return m_text; } }

		public Vector2 DrawSize {
			get {
				return m_draw_size;
			}
		}

		public float LineHeight {
			get {
				return m_line_height;
			}
		}
	}

	public class RichTextParam_Temporary : RichTextParamBase
	{
		/// <summary>
		/// Given a fixed draw size at construction; LineHeight stays zero.
		/// </summary>
		public RichTextParam_Temporary(string in_text, Vector2 in_draw_size) : base(ContentsType.Temporary, in_text) {
			m_draw_size = in_draw_size;
		}
	}

	public class RichTextParam_Text : RichTextParamBase
	{
		public RichTextParam_Text(string in_text) : base(ContentsType.Text, in_text) {
		}

		/// <summary>
		/// Width and height come from the font bounding box, but LineHeight comes from the style,
		/// so all text pieces in one style share a line height regardless of their content.
		/// </summary>
		public void CalcSize(FontRenderStyle in_style) {
			m_draw_size = FontUtil.FontBoundingBox(m_text, in_style);
			m_line_height = FontUtil.CalcLineHeight(in_style);
		}
	}

	public class RichTextParam_Pai : RichTextParamBase
	{
		public enum Posture
		{
			OPEN,
			CLOSE,
			SIDEWAY
		}

		private PaiNum m_painum;
		private Posture m_posture;

		public RichTextParam_Pai(PaiNum in_painum, Posture in_posture, string in_text) : base(ContentsType.Pai, in_text) {
			m_painum = in_painum;
			m_posture = in_posture;
		}

		public PaiNum PaiNum {
			get {
				return m_painum;
			}
		}

		public Posture PaiPosture {
			get {
				return m_posture;
			}
		}

		/// <summary>
		/// Looks up the tile by its PaiData name. SIDEWAY swaps the sides, so a 24x32 texture
		/// measures 32x24. If the part is missing, the size stays as it was (zero if never
		/// measured) and LineHeight follows its height.
		/// </summary>
		public void CalcSize(RichTextSpriteDB in_db) {
			RichTextSpriteParam param;
			string pai_name = PaiData.PaiNumToString(m_painum);

			if (in_db.FindParts(pai_name, out param)) {
				// A part with no texture collapses to zero size and takes no space in the line.
				if (param.ScaledClipTexture == null) {
					m_draw_size = Vector2.zero;
					m_line_height = 0;
					return;
				}

				if (m_posture == Posture.SIDEWAY) {
					m_draw_size = new Vector2(param.ScaledClipTexture.Height, param.ScaledClipTexture.Width);
				} else {
					m_draw_size = new Vector2(param.ScaledClipTexture.Width, param.ScaledClipTexture.Height);
				}
			}

			m_line_height = m_draw_size.y;
		}
	}

	public class RichTextParam_Image : RichTextParamBase
	{
		private readonly string m_image_name;

		public RichTextParam_Image(string in_image_name, string in_text) : base(ContentsType.Image, in_text) {
			m_image_name = in_image_name;
		}

		public string ImageName {
			get {
				return m_image_name;
			}
		}

		/// <summary>
		/// Follows the same rules as tiles but without rotation, using the image name itself as the
		/// key.
		/// </summary>
		public void CalcSize(RichTextSpriteDB in_db) {
			RichTextSpriteParam param;
			if (in_db.FindParts(m_image_name, out param)) {
				if (param.ScaledClipTexture == null) {
					m_draw_size = Vector2.zero;
					m_line_height = 0;
					return;
				}

				m_draw_size = new Vector2(param.ScaledClipTexture.Width, param.ScaledClipTexture.Height);
			}

			m_line_height = m_draw_size.y;
		}
	}
}
