/*
 * Holds one 512-byte tar header block and reads or writes its fields in place at fixed offsets:
 * text as NUL-padded ASCII, numbers as zero-padded octal strings. Every field setter recomputes
 * the checksum unless stopUpdateChecksum is set, which lets Empty and Encrypt change several
 * fields under a single checksum. Encrypt and Decrypt XOR most of the block with a key built from
 * the stored checksum and a fixed byte sequence. The checksum, magic and version bytes are left
 * untouched, so the constructor can still recognise an encrypted header and Decrypt can rebuild
 * the same key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Prj.Tar.Internal
{
	/// <summary>
	/// Header block of a tar entry.
	/// </summary>
	public struct TarEntryHeader
	{
		public const int BlockSize = 512;

		private byte[] header;
		private bool isEncrypt;
		private bool stopUpdateChecksum;

		/// <summary>
		/// Initializes a header from its raw bytes.
		/// </summary>
		/// <param name="header">Header bytes.</param>
		public TarEntryHeader(byte[] header)
		{
			// The array reference is kept, so every change writes into the caller's bytes.
			this.header = header;
			stopUpdateChecksum = false;
			isEncrypt = false;
			// The encrypted check comes first. Any other magic and version pair must be one of
			// ReadableUstarFormats, or construction fails with NotSupportedException.
			if (isReadableEncUstarFormat(Magic, Version))
			{
				isEncrypt = true;
				stopUpdateChecksum = true;
			}
			else if (!isReadableUstarFormat(Magic, Version))
			{
				throw new NotSupportedException(string.Format("unknown format \"{0}{1}\"", Magic, Version));
			}
		}

		/// <summary>
		/// An empty header with default values.
		/// </summary>
		public static TarEntryHeader Empty
		{
			get
			{
				// The object initializer leaves isEncrypt false, so the setters below don't throw.
				// Checksum updates are held off while the fields are filled and done once at the
				// end.
				var entry = new TarEntryHeader { header = new byte[BlockSize] };
				entry.stopUpdateChecksum = true;
				entry.Name = string.Empty;
				entry.LastModifiedTimeUTC = DateTime.UtcNow;
				// Read and write for user, group and others: 2+4+16+32+128+256 = 438, stored as
				// "0000666" and a NUL.
				entry.Mode = FileMode.OtherWrite | FileMode.OtherRead | FileMode.GroupWrite | FileMode.GroupRead | FileMode.UserWrite | FileMode.UserRead;
				entry.UserName = "root";
				entry.GroupName = "root";
				entry.Magic = UstarMagic;
				entry.Version = UstarVersion;
				entry.Size = 0;
				entry.stopUpdateChecksum = false;
				entry.updateChecksum();
				return entry;
			}
		}

		/// <summary>
		/// Whether the header is encrypted.
		/// </summary>
		public bool IsEncrypted
		{
			get { return isEncrypt; }
		}

		/// <summary>
		/// Encrypts the header.
		/// </summary>
		public void Encrypt()
		{
			if (isEncrypt)
			{
				// A second call leaves the header as the first call did.
				return;
			}
			isEncrypt = true;
			// The checksum is frozen before Magic and Version change. It stays the plain header's
			// checksum, so Decrypt builds the same key from it.
			stopUpdateChecksum = true;
			Magic = EncUstarMagic;
			Version = EncUstarVersion;
			byte[] key = makeKey(Checksum);
			foreach (int index in getEncryptRange())
			{
				// Each byte takes the key byte at its absolute offset modulo the key length, and
				// applying the same XOR again undoes it.
				header[index] ^= key[index % key.Length];
			}
		}

		/// <summary>
		/// Decrypts the header.
		/// </summary>
		public void Decrypt()
		{
			if (!isEncrypt)
			{
				return;
			}
			// Only a header still carrying the encrypted magic and version is changed. Otherwise
			// the call does nothing and the header stays marked as encrypted.
			if (isReadableEncUstarFormat(Magic, Version))
			{
				stopUpdateChecksum = true;
				Magic = UstarMagic;
				Version = UstarVersion;
				byte[] key = makeKey(Checksum);
				foreach (int index in getEncryptRange())
				{
					header[index] ^= key[index % key.Length];
				}
				// The checksum is not recomputed. It matches again only if the magic and version
				// restored here equal the ones the header had before Encrypt.
				stopUpdateChecksum = false;
				isEncrypt = false;
			}
		}

		private byte[] makeKey(byte[] src)
		{
			// Starts from a fresh copy of the fixed sequence and XORs byte i with checksum byte i
			// modulo 8, so headers with different checksums get different keys.
			byte[] key = iv.ToArray();
			for (int i = 0; i < key.Length; i++)
			{
				key[i] ^= src[i % src.Length];
			}
			return key;
		}

		private IEnumerable<int> getEncryptRange()
		{
			// Covers offsets 0–147, 156–256 and 265–511, which is everything except the checksum
			// at 148–155 and the magic and version at 257–264.
			return Enumerable.Range(0, 148)
				.Concat(Enumerable.Range(156, 101))
				.Concat(Enumerable.Range(265, 247));
		}

		/// <summary>
		/// Writes the header bytes.
		/// </summary>
		/// <param name="writer">Writer.</param>
		public void WriteTo(BinaryWriter writer)
		{
			writer.Write(header);
		}

		public string Name
		{
			get
			{
				throwIfEncrypted();
				return getASCIIString(0, 100);
			}
			set
			{
				throwIfEncrypted();
				// Non-ASCII characters become '?'. Names over 100 bytes throw
				// ArgumentOutOfRangeException, and shorter ones are NUL-padded.
				setBytes(Encoding.ASCII.GetBytes(value), 0, 100);
				updateChecksum();
			}
		}

		public FileMode Mode
		{
			get
			{
				throwIfEncrypted();
				return (FileMode)(int)getLongFromOctalNumberStringBytes(100, 8);
			}
			set
			{
				throwIfEncrypted();
				// Eight bytes hold seven octal digits and a NUL, so values up to 2097151 fit.
				setBytes(TarUtil.MakeOctalNumberStringBytes((int)value, 8), 100, 8);
				updateChecksum();
			}
		}

		public int UID
		{
			get
			{
				throwIfEncrypted();
				return (int)getLongFromOctalNumberStringBytes(108, 8);
			}
			set
			{
				throwIfEncrypted();
				setBytes(TarUtil.MakeOctalNumberStringBytes(value, 8), 108, 8);
				updateChecksum();
			}
		}

		public int GID
		{
			get
			{
				throwIfEncrypted();
				return (int)getLongFromOctalNumberStringBytes(116, 8);
			}
			set
			{
				throwIfEncrypted();
				setBytes(TarUtil.MakeOctalNumberStringBytes(value, 8), 116, 8);
				updateChecksum();
			}
		}

		public int Size
		{
			get
			{
				throwIfEncrypted();
				// Twelve bytes hold eleven octal digits, and the result is cast to int.
				return (int)getLongFromOctalNumberStringBytes(124, 12);
			}
			set
			{
				throwIfEncrypted();
				setBytes(TarUtil.MakeOctalNumberStringBytes(value, 12), 124, 12);
				updateChecksum();
			}
		}

		public DateTime LastModifiedTimeUTC
		{
			get
			{
				throwIfEncrypted();
				long seconds = getLongFromOctalNumberStringBytes(136, 12);
				// The field holds whole seconds since UnixEpoch, read back through an int cast.
				return UnixEpoch + new TimeSpan(0, 0, (int)seconds);
			}
			set
			{
				throwIfEncrypted();
				// Fractional seconds are dropped by the cast.
				long seconds = (long)(value - UnixEpoch).TotalSeconds;
				setBytes(TarUtil.MakeOctalNumberStringBytes(seconds, 12), 136, 12);
				updateChecksum();
			}
		}

		public byte[] Checksum
		{
			get
			{
				byte[] checksum = new byte[8];
				// Readable while encrypted, since Encrypt and Decrypt need it to build the key.
				Array.Copy(header, 148, checksum, 0, checksum.Length);
				return checksum;
			}
		}

		public TypeFlag EntryType
		{
			get
			{
				throwIfEncrypted();
				// A single ASCII octal digit, for example '5' for DIRTYPE.
				return (TypeFlag)(byte)getLongFromOctalNumberStringBytes(156, 1);
			}
			set
			{
				throwIfEncrypted();
				setBytes(Encoding.ASCII.GetBytes(Convert.ToString((int)(byte)value, 8)), 156, 1);
				updateChecksum();
			}
		}

		public string Magic
		{
			get
			{
				// Not guarded by throwIfEncrypted, because the constructor and Decrypt read it on
				// encrypted headers.
				return getASCIIString(257, 6);
			}
			set
			{
				setBytes(Encoding.ASCII.GetBytes(value), 257, 6);
				updateChecksum();
			}
		}

		public string Version
		{
			get
			{
				return getASCIIString(263, 2);
			}
			set
			{
				setBytes(Encoding.ASCII.GetBytes(value), 263, 2);
				updateChecksum();
			}
		}

		public string UserName
		{
			get
			{
				throwIfEncrypted();
				return getASCIIString(265, 32);
			}
			set
			{
				throwIfEncrypted();
				setBytes(Encoding.ASCII.GetBytes(value), 265, 32);
				updateChecksum();
			}
		}

		public string GroupName
		{
			get
			{
				throwIfEncrypted();
				return getASCIIString(297, 32);
			}
			set
			{
				throwIfEncrypted();
				setBytes(Encoding.ASCII.GetBytes(value), 297, 32);
				updateChecksum();
			}
		}

		/// <summary>
		/// Dumps the header as hex, 16 bytes per line.
		/// </summary>
		/// <returns>The dump text.</returns>
		public string Dump()
		{
			var builder = new StringBuilder();
			// Each pass drops 16 more bytes, so a 512-byte block gives 32 lines of 16 hex pairs,
			// each followed by a space.
			for (IEnumerable<byte> rest = header; rest.Count() > 0; rest = rest.Skip(16))
			{
				builder.Append(rest.Take(16)
					.Select(b => b.ToString("X2"))
					.Aggregate(string.Empty, (line, hex) => line + hex + " "));
				builder.Append("\n");
			}
			return builder.ToString();
		}

		private void throwIfEncrypted()
		{
			if (isEncrypt)
			{
				throw new InvalidOperationException("tar file is encrypted.");
			}
		}

		private void setBytes(byte[] bytes, int offset, int maxLength)
		{
			// A value longer than its field throws instead of spilling into the next field.
			if (bytes.Length > maxLength)
			{
				throw new ArgumentOutOfRangeException();
			}
			Array.Copy(bytes, 0, header, offset, bytes.Length);
			if (bytes.Length < maxLength)
			{
				// The rest of the field is zeroed so that no bytes of the previous value remain.
				Array.Clear(header, offset + bytes.Length, maxLength - bytes.Length);
			}
		}

		private string getASCIIString(int offset, int length)
		{
			int end = offset;
			// Stops at the first NUL or at the field's end, so a completely full field has no
			// terminator.
			while (end < offset + length && header[end] != 0)
			{
				end++;
			}
			byte[] bytes = new byte[end - offset];
			Array.Copy(header, offset, bytes, 0, bytes.Length);
			return Encoding.ASCII.GetString(bytes);
		}

		private long getLongFromOctalNumberStringBytes(int offset, int length)
		{
			byte[] bytes = new byte[length];
			Array.Copy(header, offset, bytes, 0, length);
			return TarUtil.OctalNumberStringBytesToLong(bytes);
		}

		private void updateChecksum()
		{
			if (stopUpdateChecksum)
			{
				return;
			}
			// The checksum field counts as eight spaces while the sum is taken.
			setBytes(Encoding.ASCII.GetBytes(new string(' ', 8)), 148, 8);
			int sum = 0;
			for (int i = 0; i < header.Length; i++)
			{
				sum += header[i];
			}
			// Writes six octal digits and a NUL, with byte 155 then set to a space. For example, a
			// sum of 1234 is written as "002322", a NUL and a space.
			setBytes(TarUtil.MakeOctalNumberStringBytes(sum, 7), 148, 8);
			header[155] = (byte)' ';
		}

		private static bool isReadableUstarFormat(string magic, string version)
		{
			Tuple<string, string> format = TupleUtil.Make<string, string>(magic, version);
			foreach (Tuple<string, string> readable in ReadableUstarFormats)
			{
				if (format == readable)
				{
					return true;
				}
			}
			return false;
		}

		private static bool isReadableEncUstarFormat(string magic, string version)
		{
			Tuple<string, string> format = TupleUtil.Make<string, string>(magic, version);
			foreach (Tuple<string, string> readable in ReadableEncUstarFormats)
			{
				if (format == readable)
				{
					return true;
				}
			}
			return false;
		}

		private static readonly string UstarMagic = "ustar ";
		private static readonly string UstarVersion = "00";
		private static readonly string EncUstarMagic = "eutar ";
		private static readonly string EncUstarVersion = "00";

		private static readonly Tuple<string, string>[] ReadableUstarFormats = new Tuple<string, string>[]
		{
			TupleUtil.Make<string, string>("ustar ", "00"),
			TupleUtil.Make<string, string>("ustar ", " "),
			TupleUtil.Make<string, string>("ustar", "00"),
		};

		private static readonly Tuple<string, string>[] ReadableEncUstarFormats = new Tuple<string, string>[]
		{
			TupleUtil.Make<string, string>(EncUstarMagic, EncUstarVersion),
		};

		private static byte[] k1 = (byte[])new Prj.Cryptography.AESUtil.Key("KEY_PART_1");
		private static byte[] k2 = (byte[])new Prj.Cryptography.AESUtil.Key("KEY_PART_2");
		private static byte[] k3 = (byte[])new Prj.Cryptography.AESUtil.Key("KEY_PART_3");
		private static byte[] k4 = (byte[])new Prj.Cryptography.AESUtil.Key("KEY_PART_4");
		private static byte[] k5 = (byte[])new Prj.Cryptography.AESUtil.Key("KEY_PART_5");
		private static byte[] k6 = (byte[])new Prj.Cryptography.AESUtil.Key("KEY_PART_6");

		/// <summary>
		/// The six parts are joined in order, and the first three bytes are skipped, to form the
		/// sequence that makeKey copies.
		/// </summary>
		private static IEnumerable<byte> iv = k1.Concat(k2).Concat(k3).Concat(k4).Concat(k5).Concat(k6).Skip(3);

		private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);

		/// <summary>
		/// Each class has bits 4, 2 and 1 for read, write and exec, and each class sits three bits
		/// above the next.
		/// </summary>
		[Flags]
		public enum FileMode : int
		{
			None = 0,
			OtherExec = 1,
			OtherWrite = 2,
			OtherRead = 4,
			GroupExec = 8,
			GroupWrite = 16,
			GroupRead = 32,
			UserExec = 64,
			UserWrite = 128,
			UserRead = 256,
		}

		/// <summary>
		/// These are the values of the type flag field, stored as one ASCII octal digit.
		/// </summary>
		public enum TypeFlag : byte
		{
			REGTYPE = 0,
			LNKTYPE = 1,
			SYMTYPE = 2,
			CHRTYPE = 3,
			BLKTYPE = 4,
			DIRTYPE = 5,
			FIFOTYPE = 6,
			CONTTYPE = 7,
		}
	}
}
