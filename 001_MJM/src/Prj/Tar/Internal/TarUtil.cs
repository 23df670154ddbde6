/*
 * Converts between numbers and the octal text fields of tar headers, and rounds content sizes up
 * to whole 512-byte blocks. The methods share no state.
 */
using System;
using System.Text;

namespace Prj.Tar.Internal
{
	/// <summary>
	/// Helpers for tar fields.
	/// </summary>
	public static class TarUtil
	{
		/// <summary>
		/// Size of the blocks that hold a content of the given size.
		/// </summary>
		/// <returns>The block size.</returns>
		/// <param name="contentSize">Content size.</param>
		public static int CalcContentBlockSize(int contentSize)
		{
			// Zero needs no block. Any positive size rounds up to a multiple of 512, so 1000 gives
			// 1024 and 512 gives 512. A negative size gives 512 because the loop never runs.
			if (contentSize == 0)
			{
				return 0;
			}
			int blockSize = 512;
			while (contentSize > blockSize)
			{
				blockSize += 512;
			}
			return blockSize;
		}

		/// <summary>
		/// Makes a zero-padded, NUL-terminated octal number string.
		/// </summary>
		/// <returns>The bytes.</returns>
		/// <param name="value">Value.</param>
		/// <param name="maxByte">Max byte count.</param>
		public static byte[] MakeOctalNumberStringBytes(long value, int maxByte)
		{
			var builder = new StringBuilder();
			builder.Append(Convert.ToString(value, 8));
			if (builder.Length >= maxByte)
			{
				throw new ArgumentOutOfRangeException("string length over maxByte");
			}
			if (builder.Length + 1 < maxByte)
			{
				// Left-pads to maxByte − 1 digits, so the result is always exactly maxByte bytes:
				// 438 with maxByte 8 gives "0000666" and a NUL.
				builder.Insert(0, new string('0', maxByte - (builder.Length + 1)));
			}
			byte[] bytes = new byte[builder.Length + 1];
			Array.Copy(Encoding.ASCII.GetBytes(builder.ToString()), 0, bytes, 0, bytes.Length - 1);
			bytes[bytes.Length - 1] = 0;
			return bytes;
		}

		/// <summary>
		/// Parses an octal number string.
		/// </summary>
		/// <returns>The value.</returns>
		/// <param name="bytes">Bytes.</param>
		public static long OctalNumberStringBytesToLong(byte[] bytes)
		{
			// The bytes are cut at the first one the predicate rejects, such as a NUL or space
			// terminator.
			int end = Array.FindIndex(bytes, IsOutOfOctalNumberAsciiByte);
			if (end >= 0)
			{
				Array.Resize(ref bytes, end);
			}
			return Convert.ToInt64(Encoding.ASCII.GetString(bytes), 8);
		}

		private static bool IsOutOfOctalNumberAsciiByte(byte b)
		{
			return b < 48 || 56 < b;
		}
	}
}
