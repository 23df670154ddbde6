using System;
using System.Collections.Generic;
using System.Text;

namespace AE.File
{
	/// <summary>
	/// Reads an AE project (the ".bytes" entry of a file set) from its binary form. All numbers
	/// are little-endian.
	///
	///   project   : u32 item count, then per item: u8 ItemType and the item's own fields
	///   string    : s32 byte length (-1 for null), then that many UTF-8 bytes
	///   offset    : s32 absolute position in the data (getOffsetPos)
	///   properties: u32 count, then per property: string full name, u8 type, u32 key count and
	///               the keys; type 0 = AnimKey (f32 time, value, lslope, rslope), 1 = Marker
	///               (f32 time, duration; strings comment, chapter, url, frameTarget, cuePoint;
	///               u8 navigation), 2 = TextDoc (f32 time; strings text, fontName; s32 fontSize;
	///               u32 color; u8 justification)
	/// </summary>
	class BinaryReader
	{
		public const byte PropAnimKey = 0;
		public const byte PropMarker = 1;
		public const byte PropTextDoc = 2;

		private readonly byte[] m_data;
		private int m_pos;

		public BinaryReader(byte[] data)
		{
			m_data = data;
			m_pos = 0;
		}

		/// <summary>
		/// Returns null when the data is missing or broken.
		/// </summary>
		public static Project Load(byte[] data)
		{
			if (data == null || data.Length < 4)
				return null;
			try
			{
				var reader = new BinaryReader(data);
				var project = new Project();
				uint count = reader.get32();
				var items = new List<Item>();
				for (uint i = 0; i < count; ++i)
				{
					var type = (ItemType)reader.get8();
					switch (type)
					{
					case ItemType.Folder:	items.Add(new FolderItem(reader)); break;
					case ItemType.Comp:		items.Add(new CompItem(reader)); break;
					case ItemType.Footage:	items.Add(new FootageItem(reader)); break;
					default: throw new FormatException("unknown item type " + type);
					}
				}
				project.items = items.ToArray();
				return project;
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError("AE.File.BinaryReader.Load : " + e.Message);
				return null;
			}
		}

		private void _need(int n)
		{
			if (n < 0 || m_pos + n > m_data.Length)
				throw new FormatException("unexpected end of data at " + m_pos);
		}

		public byte get8()
		{
			_need(1);
			return m_data[m_pos++];
		}

		public ushort get16()
		{
			_need(2);
			ushort v = (ushort)(m_data[m_pos] | (m_data[m_pos + 1] << 8));
			m_pos += 2;
			return v;
		}

		public uint get32()
		{
			_need(4);
			uint v = (uint)(m_data[m_pos] | (m_data[m_pos + 1] << 8) | (m_data[m_pos + 2] << 16) | (m_data[m_pos + 3] << 24));
			m_pos += 4;
			return v;
		}

		public ulong get64()
		{
			ulong lo = get32();
			ulong hi = get32();
			return lo | (hi << 32);
		}

		public float getFloat()
		{
			_need(4);
			float v = BitConverter.ToSingle(BitConverter.IsLittleEndian ? m_data : _swap4(), BitConverter.IsLittleEndian ? m_pos : 0);
			m_pos += 4;
			return v;
		}

		private byte[] _swap4()
		{
			return new byte[] { m_data[m_pos + 3], m_data[m_pos + 2], m_data[m_pos + 1], m_data[m_pos] };
		}

		public string getString()
		{
			int len = (int)get32();
			if (len == -1)
				return null;
			_need(len);
			string s = Encoding.UTF8.GetString(m_data, m_pos, len);
			m_pos += len;
			return s;
		}

		public int getOffsetPos()
		{
			int pos = (int)get32();
			if (pos < 0 || pos > m_data.Length)
				throw new FormatException("offset out of range : " + pos);
			return pos;
		}

		/// <summary>
		/// Reads the property table at pos; the read position is left where it was.
		/// </summary>
		public Dictionary<string, Property> getProperties(int pos)
		{
			int back = m_pos;
			m_pos = pos;
			var props = new Dictionary<string, Property>();
			uint count = get32();
			for (uint i = 0; i < count; ++i)
			{
				string name = getString();
				byte type = get8();
				uint numKeys = get32();
				Property prop;
				switch (type)
				{
				case PropAnimKey:
					{
						var keys = new AnimKey[numKeys];
						for (uint k = 0; k < numKeys; ++k)
						{
							float t = getFloat();
							float v = getFloat();
							float ls = getFloat();
							float rs = getFloat();
							keys[k] = new AnimKey(t, v, ls, rs);
						}
						prop = new Property<AnimKey>(type) { keys = keys };
					}
					break;
				case PropMarker:
					{
						var keys = new Marker[numKeys];
						for (uint k = 0; k < numKeys; ++k)
						{
							var m = new Marker();
							m.time = getFloat();
							m.duration = getFloat();
							m.comment = getString();
							m.chapter = getString();
							m.url = getString();
							m.frameTarget = getString();
							m.cuePoint = getString();
							m.navigation = get8();
							keys[k] = m;
						}
						prop = new Property<Marker>(type) { keys = keys };
					}
					break;
				case PropTextDoc:
					{
						var keys = new TextDoc[numKeys];
						for (uint k = 0; k < numKeys; ++k)
						{
							var d = new TextDoc();
							d.time = getFloat();
							d.text = getString();
							d.fontName = getString();
							d.fontSize = (int)get32();
							d.color = get32();
							d.justification = (ParagraphJustification)get8();
							keys[k] = d;
						}
						prop = new Property<TextDoc>(type) { keys = keys };
					}
					break;
				default:
					throw new FormatException("unknown property type " + type);
				}
				if (name != null)
					props[name] = prop;
			}
			m_pos = back;
			return props;
		}
	}
}
