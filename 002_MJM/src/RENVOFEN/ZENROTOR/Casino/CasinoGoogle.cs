/*
 * Converts between game data and a flat list of 32-bit words, the form the casino messages are
 * read from and written to. Serialize appends values to a caller's List<int>. Integers and flags
 * take one network-order word each. Strings take a byte-count word plus their UTF-8 bytes packed
 * four per word. Lists take a count word followed by their elements, and records write their
 * fields in a fixed order. DeserializeArgs walks such a word list with a cursor, and the
 * *Deserialize types take fields off it in the same order the matching Serialize overload wrote
 * them. A read past the end does not throw: it yields 0, false or an empty string and sets an
 * error flag that the caller checks afterwards.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Net;
using UnityEngine;
namespace RENVOFEN.ZENROTOR.Casino
{
	/// <summary>
	/// 受信データの解析引数、解析元のバッファと現位置を保持する。
	/// </summary>
	public class DeserializeArgs
	{
		/// <summary>
		/// Set by any read that runs out of words and never cleared after construction, so one
		/// failed read marks the whole parse as bad; IsError exposes it.
		/// </summary>
		private bool bError;
		/// <summary>
		/// The caller's list is held by reference, so changes the caller makes to it show up in
		/// later reads.
		/// </summary>
		private List<int> buf;
		/// <summary>
		/// Length in 32-bit words, not bytes; every bound check compares the cursor against this.
		/// </summary>
		private int leng;
		/// <summary>
		/// Index of the next unread word, moved forward only by successful reads.
		/// </summary>
		private int offset;

		public DeserializeArgs(List<int> in_buf, int in_leng)
		{
			bError = false;
			buf = in_buf;
			// in_leng is a byte count and is divided by four, dropping any partial word: 10 bytes
			// gives leng 2, so only buf[0] and buf[1] are ever read, even if the list holds more.
			leng = in_leng / sizeof(Int32);
			offset = 0;
		}

		public bool IsError()
		{
			return bError;
		}

		/// <summary>
		/// Counted in words: with leng 5, after two int reads this returns 3.
		/// </summary>
		public int GetLeftDataSize()
		{
			return leng - offset;
		}

		public int GetDataLength()
		{
			return leng;
		}

		/// <summary>
		/// Swaps the word from network to host byte order, the inverse of Serialize.conv(int). At
		/// the end of the data it returns false with dst 0, sets the error flag and leaves the
		/// cursor where it is.
		/// </summary>
		public bool Get(out int dst)
		{
			if (offset >= leng)
			{
				dst = 0;
				bError = true;
				return false;
			}
			dst = IPAddress.NetworkToHostOrder(buf[offset]);
			offset++;
			return true;
		}

		public bool Get(out Boolean dst)
		{
			if (offset >= leng)
			{
				dst = false;
				bError = true;
				return false;
			}
			// Any nonzero word is true, so the 1 written by Serialize and any other nonzero value
			// both decode as true.
			dst = (IPAddress.NetworkToHostOrder(buf[offset]) == 0) ? false : true;
			offset++;
			return true;
		}

		/// <summary>
		/// Unlike Get, the payload words are not byte-swapped: each one is split with BitConverter
		/// in host order, which matches how Serialize.conv(string) packs them.
		/// </summary>
		public bool GetString(out string dst)
		{
			dst = string.Empty;
			if (offset >= leng)
			{
				bError = true;
				return false;
			}
			// The length is in UTF-8 bytes, not characters or words.
			int str_size = IPAddress.NetworkToHostOrder(buf[offset]);
			offset++;
			// Rounds up to whole words: 5 bytes take (5+3)/4 = 2 words, one full word and one
			// holding a single byte.
			int int_size = (str_size + 3) / 4;
			// If the string would run past the end, the length word has already been consumed but
			// nothing else is read, and dst stays empty.
			if (offset + int_size > leng)
			{
				bError = true;
				return false;
			}

			for (int i = 0; i < (str_size / 4); i++)
			{
				Byte[] utf8 = BitConverter.GetBytes(buf[offset + i]);
				string utf16 = System.Text.Encoding.UTF8.GetString(utf8);
				dst += utf16;
			}
			// For 5 bytes, rest_size is 1, so only the first byte of the last word is used and its
			// three padding bytes are dropped.
			int rest_size = str_size % 4;
			if (rest_size > 0)
			{
				// まずInt32⇒byte配列に変換し、途中分のみ新たなbyte配列に詰める。それをUTF8として解析する。
				Byte[] old_utf8 = BitConverter.GetBytes(buf[offset + (str_size / 4)]);
				Byte[] new_utf8 = new Byte[rest_size];
				for (int i = 0; i < rest_size; i++)
				{
					new_utf8[i] = old_utf8[i];
				}
				string utf16 = System.Text.Encoding.UTF8.GetString(new_utf8);
				dst += utf16;
			}
			// Moves past every word the string occupied, including the partly filled last one.
			offset += int_size;
			return true;
		}
	}

	/// <summary>
	/// C#⇒バイト列
	/// </summary>
	public class Serialize
	{
		public Serialize() { }
		public static bool conv(List<int> dst, int data)
		{
			// Swapped to network order here; Get(out int) swaps it back on the reading side.
			data = IPAddress.HostToNetworkOrder(data);
			dst.Add(data);
			return true;
		}
		public static bool conv(List<int> dst, Boolean data)
		{
			int buf;
			// true becomes 1 and false becomes 0, each taking a full word.
			buf = (data == true) ? 1 : 0;
			buf = IPAddress.HostToNetworkOrder(buf);
			dst.Add(buf);
			return true;
		}

		public static bool conv(List<int> dst, string data)
		{
			// The length written is the UTF-8 byte count, which the reader takes as a byte count.
			Byte[] bytes = System.Text.Encoding.UTF8.GetBytes(data);
			int size = bytes.Length;

			dst.Add(IPAddress.HostToNetworkOrder(size));
			// Covers only whole groups of four bytes: for 6 bytes it runs once, at offset 0, and
			// leaves 2 bytes for the tail.
			for (int i = 0; i < (size / 4) * 4; i += 4)
			{
				// Packs four UTF-8 bytes at a time from the byte offset. The word is added without a
				// byte-order swap, so its bytes stay in encoding order, matching the unswapped
				// reader.
				int c = BitConverter.ToInt32(bytes, i);	// バイト列のオフセットをわたす。
				dst.Add(c);
			}
			// rest is 0 when the byte count is a multiple of four, so no tail word is added; the
			// reader reaches the same word count by rounding up.
			int rest = (size % 4);
			if (rest > 0)
			{
				Int32 buf = 0;
				// Leftover bytes are packed in host memory order, so they come first in the word's
				// byte representation, as the reader expects.
				int[] rest_shift_tbl = BitConverter.IsLittleEndian ? new int[] { 0, 8, 16, 24 } : new int[] { 24, 16, 8, 0 };
				// 剩余分はビットシフトで構成する。
				for (int i = 0; i < rest; i++)
				{
					// Example on a little-endian host with 6 bytes: rest is 2, bytes[4] goes to
					// bits 0-7 and bytes[5] to bits 8-15, so the word's memory bytes are those two
					// followed by two zero bytes.
					buf |= bytes[size - rest + i] << rest_shift_tbl[i];
				}
				dst.Add(buf);
			}
			return true;
		}

		public static bool conv(List<int> dst, List<int> data)
		{
			// Lists are written as a count word followed by each element's words, the layout the
			// convList readers expect.
			int st_list_size = data.Count;

			dst.Add(IPAddress.HostToNetworkOrder(st_list_size));
			foreach (Int32 buf in data)
			{
				if (!conv(dst, buf))
				{
					return false;
				}
			}
			return true;
		}

		public static bool conv(List<int> dst, List<bool> data)
		{
			int st_list_size = data.Count;

			dst.Add(IPAddress.HostToNetworkOrder(st_list_size));
			foreach (Boolean buf in data)
			{
				if (!conv(dst, buf))
				{
					return false;
				}
			}
			return true;
		}

		public static bool conv(List<int> dst, spHeader data)
		{
			// cmd is written as an int, then req_key; spHeaderDeserialize reads two ints back in
			// this order, so both sides must keep the same field order.
			Serialize.conv(dst, (int)(data.cmd));
			Serialize.conv(dst, data.req_key);
			return true;
		}

		public static bool conv(List<int> dst, List<spHeader> data)
		{
			int st_list_size = data.Count;

			dst.Add(IPAddress.HostToNetworkOrder(st_list_size));
			foreach (spHeader buf in data)
			{
				if (!conv(dst, buf))
				{
					return false;
				}
			}
			return true;
		}

		public static bool conv(List<int> dst, spRoomAttribute data)
		{
			// Written in the order spRoomAttributeDeserialize reads them; reordering either side
			// shifts every later field of the message.
			conv(dst, data.distKey);
			conv(dst, data.roomKey);
			conv(dst, data.weekKey);
			conv(dst, data.bootID);
			return true;
		}

		public static bool conv(List<int> dst, List<spRoomAttribute> data)
		{
			int st_list_size = data.Count;

			dst.Add(IPAddress.HostToNetworkOrder(st_list_size));
			foreach (spRoomAttribute buf in data)
			{
				if (!conv(dst, buf))
				{
					return false;
				}
			}
			return true;
		}

		public static bool conv(List<int> dst, spLoginData data)
		{
			// The room attribute follows userID inline, with no count or marker, which is how
			// spLoginDataDeserialize reads it.
			conv(dst, data.userID);
			conv(dst, data.roomAtr);
			return true;
		}
		public static bool conv(List<int> dst, List<spLoginData> data)
		{
			int st_list_size = data.Count;

			dst.Add(IPAddress.HostToNetworkOrder(st_list_size));
			foreach (spLoginData buf in data)
			{
				if (!conv(dst, buf))
				{
					return false;
				}
			}
			return true;
		}
	}

	struct StringDeserialize
	{
		public static string conv(DeserializeArgs args)
		{
			string tmp;
			// The result of GetString is ignored: on a short buffer this returns an empty string,
			// and the error shows only through args.IsError().
			args.GetString(out tmp);
			return tmp;
		}
	}
	struct Int32Deserialize
	{
		public static int conv(DeserializeArgs args)
		{
			int tmp = 0;
			// Returns 0 when the data has run out; callers can tell that apart from a real zero
			// only through args.IsError().
			args.Get(out tmp);
			return tmp;
		}

		public static List<int> convList(DeserializeArgs args)
		{
			List<int> list = new List<int>();
			int list_size = 0;
			// A count of 0 or less, or a failed count read (which gives 0), yields an empty list.
			// A count larger than the data fills the rest of the list with zeros while the error
			// flag stays set.
			args.Get(out list_size);
			for (int i = 0; i < list_size; i++)
			{
				list.Add(conv(args));
			}
			return list;
		}
	}
	struct BooleanDeserialize
	{
		public static bool conv(DeserializeArgs args)
		{
			int tmp = 0;
			args.Get(out tmp);
			// Uses the same nonzero-is-true rule as DeserializeArgs.Get(out bool), read through
			// the int overload.
			return (tmp == 0) ? false : true;
		}

		public static List<bool> convList(DeserializeArgs args)
		{
			List<bool> list = new List<bool>();
			int list_size = 0;
			args.Get(out list_size);
			for (int i = 0; i < list_size; i++)
			{
				list.Add(conv(args));
			}
			return list;
		}
	}

	public class spHeaderDeserialize
	{
		public spHeaderDeserialize() { }
		public static spHeader conv(DeserializeArgs args)
		{
			// The cast has no range check, so a command number outside casinoCmd passes through as
			// an undefined enum value.
			casinoCmd c = (casinoCmd)Int32Deserialize.conv(args);
			int type = Int32Deserialize.conv(args);
			return new spHeader(c, type);
		}

		public static List<spHeader> convList(DeserializeArgs args)
		{
			List<spHeader> list = new List<spHeader>();
			int list_size = 0;
			args.Get(out list_size);
			for (int i = 0; i < list_size; i++)
			{
				list.Add(conv(args));
			}
			return list;
		}
	}
	public class spRoomAttributeDeserialize
	{
		public spRoomAttributeDeserialize() { }
		public static spRoomAttribute conv(DeserializeArgs args)
		{
			int dist = Int32Deserialize.conv(args);
			int room = Int32Deserialize.conv(args);
			int week = Int32Deserialize.conv(args);
			int boot = Int32Deserialize.conv(args);
			return new spRoomAttribute(dist, room, week, boot);
		}

		public static List<spRoomAttribute> convList(DeserializeArgs args)
		{
			List<spRoomAttribute> list = new List<spRoomAttribute>();
			int list_size = 0;
			args.Get(out list_size);
			for (int i = 0; i < list_size; i++)
			{
				list.Add(conv(args));
			}
			return list;
		}
	}
	public class spLoginDataDeserialize
	{
		public spLoginDataDeserialize() { }
		public static spLoginData conv(DeserializeArgs args)
		{
			int userID = Int32Deserialize.conv(args);
			// The nested room attribute is read inline right after userID and takes four more
			// words.
			spRoomAttribute attr = spRoomAttributeDeserialize.conv(args);
			return new spLoginData(userID, attr);
		}

		public static List<spLoginData> convList(DeserializeArgs args)
		{
			List<spLoginData> list = new List<spLoginData>();
			int list_size = 0;
			args.Get(out list_size);
			for (int i = 0; i < list_size; i++)
			{
				list.Add(conv(args));
			}
			return list;
		}
	}

} // RENVOFEN.MJM.Casino
