/*
 * Parses a binary bitmap font description into font metrics, per-page texture sizes and a lookup
 * from code point to glyph, with each glyph's pixel rectangle already converted to texture UVs.
 * The constructor does all the parsing in one pass from a TextAsset's bytes, pairing the page
 * records with the textures passed in by index; afterwards the object is read-only and is queried
 * through the metric properties, GetPage, GetTexture and TryGetGlyph.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DraveBex
{
	public class BitmapFont
	{
		/// <summary>
		/// Per-character record; UVs are normalized 0..1 with v flipped so v0 is the top edge in
		/// Unity's bottom-left texture space.
		/// </summary>
		public struct Glyph
		{
			public byte page;
			public float u0;
			public float v0;
			public float u1;
			public float v1;
			public ushort width;
			public ushort height;
			public short offsetX;
			public short offsetY;
			public short advanceWidth;
		}

		/// <summary>
		/// Pixel size read from the file plus the texture supplied for that page index.
		/// </summary>
		public struct Page
		{
			public ushort width;
			public ushort height;
			public Texture texture;
		}

		private ushort m_fontsize;
		private ushort m_ascent;
		private ushort m_descent;
		/// <summary>
		/// Keyed by the 24-bit code point read from each glyph record.
		/// </summary>
		private Dictionary<uint, Glyph> m_chars;
		private Page[] m_pages;

		public BitmapFont(TextAsset textasset, params Texture [] textures)
		{
			// All multi-byte fields are little-endian; the header is 13 bytes, each page record 4
			// bytes and each glyph record 18 bytes.
			byte[] dat = textasset.bytes;
			int pos = 0;

			// check signature
			uint sig = le32(dat, pos);
			// Data that does not start with the expected signature is rejected before anything
			// else is read.
			if (sig != 0x4E6F4642)
				throw new System.Exception("invalid format");

			// read header
			m_fontsize = le16(dat, pos+4);
			m_ascent = le16(dat, pos+6);
			m_descent = le16(dat, pos+8);
			int numChars = le16(dat, pos+10);
			int numPages = le8(dat, pos+12);
			pos += 13;

			// create pages
			m_pages = new Page [numPages];
			m_chars = new Dictionary<uint, Glyph>();
			// A single struct is reused for every glyph; storing it in the dictionary copies the
			// value, so later records do not alter earlier entries.
			Glyph glyph = new Glyph();

			// read page info
			for (int i = 0; i < numPages; ++i) {
				m_pages[i].width = le16(dat, pos);
				m_pages[i].height = le16(dat, pos + 2);
				pos += 4;
				// The textures array must hold at least numPages entries, matched by position.
				m_pages[i].texture = textures[i];
			}

			// read glyph info
			for (int i = 0; i < numChars; ++i) {
				// Glyphs refer to pages by index, so the page table must be read first to know the
				// texture size for UV conversion.
				uint unicode = le24(dat, pos);
				glyph.page = le8(dat, pos + 3);
				ushort u0 = le16(dat, pos + 4);
				ushort v0 = le16(dat, pos + 6);
				glyph.width = le16(dat, pos + 8);
				glyph.height = le16(dat, pos + 10);
				glyph.offsetX = (short)le16(dat, pos + 12);
				glyph.offsetY = (short)le16(dat, pos + 14);
				glyph.advanceWidth = (short)le16(dat, pos + 16);
				pos += 18;

				float tw = m_pages[glyph.page].width;
				float th = m_pages[glyph.page].height;
				glyph.u0 = u0 / tw;
				// For a 256x256 page, u0 64, v0 0, width 32 and height 16 give u0 0.25, u1 0.375,
				// v0 1.0 and v1 0.9375.
				glyph.v0 = 1.0f - (v0 / th);
				glyph.u1 = (u0 + glyph.width) / tw;
				glyph.v1 = 1.0f - ((v0 + glyph.height) / th);

				// A code point that appears twice keeps its last record.
				m_chars[unicode] = glyph;
			}
		}

		static uint le32(byte[] ar, int pos)
		{
			// Bytes 0x42 0x46 0x00 0x00 would give 0x00004642: the first byte is the lowest.
			return ar[pos + 0] | ((uint)ar[pos + 1] << 8) | ((uint)ar[pos + 2] << 16) | ((uint)ar[pos + 3] << 24);
		}

		static uint le24(byte[] ar, int pos)
		{
			return ar[pos + 0] | ((uint)ar[pos + 1] << 8) | ((uint)ar[pos + 2] << 16);
		}

		static ushort le16(byte[] ar, int pos)
		{
			return (ushort)(ar[pos + 0] | ((uint)ar[pos + 1] << 8));
		}

		static byte le8(byte[] ar, int pos)
		{
			return ar[pos + 0];
		}

		public ushort fontSize {  get { return m_fontsize; } }

		/// <summary>
		/// The sum is cast back to ushort, so it wraps above 65535.
		/// </summary>
		public ushort lineHeight {  get { return (ushort)(m_ascent + m_descent); } }

		public ushort baseline {  get { return m_ascent; } }

		public ushort ascent {  get { return m_ascent; } }

		public ushort descent {  get { return m_descent; } }

		public Page GetPage(int index)
		{
			return m_pages[index];
		}

		public Texture GetTexture(int index)
		{
			return m_pages[index].texture;
		}

		public bool TryGetGlyph(uint unicode, out Glyph glyph)
		{
			// Returns false with a default Glyph when the font has no entry for the code point.
			return m_chars.TryGetValue(unicode, out glyph);
		}

	}
}
