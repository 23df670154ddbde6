/*
 * Stores a Hashtable under a relative path and reads it back, using files for most back ends and
 * PlayerPrefs for the web player. The default class writes JSON as UTF-8 under the Unity
 * persistent data path, AES-encrypted with a key built from a fixed string. Its ReadBytes also
 * accepts plain bytes, so the readable subclass's indented, unencrypted JSON loads through the
 * same inherited Read. The fixed-size subclass puts a 32-byte header in front of the encrypted
 * content and pads with zeros up to one configured length, and its Delete leaves a header-only
 * placeholder that Exist reports as absent.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using Prj;
using Prj.Cryptography;

namespace MJM.LocalStorageInternal {

	/// <summary>
	/// バイナリ形式のにデータを保存、読み取りする機能
	/// </summary>
	internal class LocalStorageDefault : ILoacalStorage {
		/// <summary>
		/// Prefix joined to every relative path in the file-based classes; it ends in the directory
		/// separator, so callers pass bare names such as "save.dat".
		/// </summary>
		protected static string documentsPath = Application.persistentDataPath + Path.DirectorySeparatorChar;

		public LocalStorageDefault() { }

		public virtual bool Exist( string filePath ) {
			try {
				return File.Exists( documentsPath + filePath );
			}
			catch ( Exception e ) {
				throw e;
			}
		}

		/// <summary>
		/// FileMode.Create truncates an existing file, so each call replaces the whole previous
		/// save.
		/// </summary>
		public virtual void Write( string filePath, Hashtable saveData ) {
			using ( FileStream fs = new FileStream( documentsPath + filePath, FileMode.Create, FileAccess.Write ) ) {
				byte[] bytes = CreateBytes( saveData );
				fs.Write( bytes, 0, bytes.Length );
			}
		}

		public virtual Hashtable Read( string filePath ) {
			try {
				// Buffer is sized from the stream length and filled in a loop, because one Read
				// may return fewer bytes than requested; the loop stops when Read returns 0.
				using ( FileStream fs = new FileStream( documentsPath + filePath, FileMode.Open, FileAccess.Read ) ) {
					byte[] bytes = new byte[fs.Length];
					int total = 0;
					int readed = 0;
					while ( ( readed = fs.Read( bytes, total, bytes.Length - total ) ) > 0 ) {
						total += readed;
					}

					return ReadBytes( bytes );
				}
			}
			catch ( Exception e ) {
				throw e;
			}
		}

		/// <summary>
		/// Same decoding as Read, but the path is used as given, without documentsPath, so files
		/// outside the persistent data folder can be loaded.
		/// </summary>
		public Hashtable ReadFromFullPath( string fullPath ) {
			try {
				using ( FileStream fs = new FileStream( fullPath, FileMode.Open, FileAccess.Read ) ) {
					byte[] bytes = new byte[fs.Length];
					int total = 0;
					int readed = 0;
					while ( ( readed = fs.Read( bytes, total, bytes.Length - total ) ) > 0 ) {
						total += readed;
					}

					return ReadBytes( bytes );
				}
			}
			catch ( Exception e ) {
				throw e;
			}
		}

		public virtual void Delete( string filePath ) {
			try {
				// File.Delete does not throw when the file is absent, so deleting a missing save
				// is not an error.
				File.Delete( documentsPath + filePath );
			}
			catch ( Exception e ) {
				throw e;
			}
		}


		/// <summary>
		/// Pipeline is JSON text, UTF-8 bytes, then AES encryption; ReadBytes builds its key from
		/// the same string, so the two must change together.
		/// </summary>
		protected byte[] CreateBytes( Hashtable saveData ) {
			string srcString = NewJSON.JsonEncode( saveData );
			string keyString = "LOCAL_STORAGE_KEY_PLACEHOLDER";
			byte[] srcBytes = Encoding.UTF8.GetBytes( srcString );
			byte[] encryptBytes = AESUtil.Encrypt( srcBytes, new AESUtil.Key( keyString ) );
			return encryptBytes;
		}


		/// <summary>
		/// Chooses decryption by AESUtil.IsEncrypted rather than by which class wrote the file, so
		/// encrypted and plain JSON both load. The result is null when decryption gives null or
		/// when the JSON root is not an object, because of the `as Hashtable` cast.
		/// </summary>
		protected Hashtable ReadBytes( byte[] bytes ) {
			string srcString = null;

			if ( AESUtil.IsEncrypted( bytes ) ) {
				string keyString = "LOCAL_STORAGE_KEY_PLACEHOLDER";

				byte[] decryptBytes = AESUtil.Decrypt( bytes, new AESUtil.Key( keyString ) );
				if ( decryptBytes != null ) {
					srcString = Encoding.UTF8.GetString( decryptBytes );
				}
			}
			else {
				srcString = Encoding.UTF8.GetString( bytes );
			}

			if ( srcString != null ) {
				return NewJSON.JsonDecode( srcString ) as Hashtable;
			}

			return null;
		}
	}






	/// <summary>
	/// バイナリ形式のまま書かないで人間のリーダブルなファイルとして保存する機能(デバッグ用)
	/// </summary>
	internal class LocalStorageDefaultReadable : LocalStorageDefault {
		public LocalStorageDefaultReadable() { }


		/// <summary>
		/// Writes indented plain JSON with no encryption; the inherited Read still loads it because
		/// ReadBytes falls back to plain UTF-8 when IsEncrypted is false.
		/// </summary>
		public override void Write( string filePath, Hashtable saveData ) {
			try {
				string SrcText = JSONUtil.MakeIndentFormattedJSONString( saveData );

				using ( FileStream fs = new FileStream( documentsPath + filePath, FileMode.Create, FileAccess.Write ) ) {
					byte[] bytes = Encoding.UTF8.GetBytes( SrcText );
					fs.Write( bytes, 0, bytes.Length );
				}
			}
			catch ( Exception e ) {
				throw e;
			}
		}

	}







	/// <summary>
	/// ファイルサイズを固定して保存します。
	/// エンコードされたデータサイズとは異なり、例えば空データであれ一定の大きさが保障されます。
	/// </summary>
	internal class LocalStorageDefaultFixedSize : LocalStorageDefault {

		/// <summary>
		/// Total length, in bytes, of each file this instance writes, counting header, content and
		/// padding.
		/// </summary>
		private readonly long fileSize;

		public LocalStorageDefaultFixedSize( long size ) {
			this.fileSize = size;
		}

		public override void Write( string filePath, Hashtable saveData ) {
			byte[] contentBytes = CreateBytes( saveData );
			// HasData true marks a real save, in contrast to the placeholder from CreateEmpty,
			// whose flag is false.
			Header header = new Header( (uint) contentBytes.Length, true );
			byte[] bytesHeader = header.GetBytes();
			// Example: with fileSize 4096 and 1000 content bytes, 4096 - (32 + 1000) = 3064
			// padding bytes. If the content outgrows fileSize this goes negative and the array
			// allocation throws, before the file is opened, so the save before it stays.
			long emptySize = fileSize - ( Header.Size + contentBytes.Length );
			byte[] bytesEmpty = new byte[emptySize];
			using ( FileStream fs = new FileStream( documentsPath + filePath, FileMode.Create, FileAccess.Write ) ) {
				fs.Write( bytesHeader, 0, bytesHeader.Length );
				fs.Write( contentBytes, 0, contentBytes.Length );
				fs.Write( bytesEmpty, 0, bytesEmpty.Length );
			}
		}

		/// <summary>
		/// A file with a valid header must match fileSize exactly and is cut down to its content by
		/// ContentSize. A file without one, such as one written by the base class, goes to
		/// ReadBytes whole.
		/// </summary>
		public override Hashtable Read( string filePath ) {
			byte[] bytes = null;

			using ( FileStream fs = new FileStream( documentsPath + filePath, FileMode.Open, FileAccess.Read ) ) {
				bytes = new byte[fs.Length];
				fs.Read( bytes, 0, bytes.Length );
			}

			if ( isFixedSize( bytes ) ) {
				if ( fileSize != bytes.Length ) {
					throw new InvalidOperationException( "illegal file size" );
				}

				Header header = Header.Read(bytes);
				// ContentSize is read from disk. With fileSize 4096, any value above 4064 would
				// run past the buffer in Array.Copy, so it is rejected before the copy.
				if ( Header.Size + header.ContentSize > fileSize ) {
					throw new InvalidOperationException( "illegal content size" );
				}

				// For a CreateEmpty placeholder ContentSize is 0, so an empty array reaches
				// ReadBytes.
				byte[] contentBytes = new byte[header.ContentSize];
				Array.Copy( bytes, Header.Size, contentBytes, 0, contentBytes.Length );

				return ReadBytes( contentBytes );
			}
			else {
				return ReadBytes( bytes );
			}
		}

		/// <summary>
		/// A file on disk is not enough to count as a save. A header file counts only when HasData
		/// is set, so the placeholder left by Delete reports false. Files without a header fall
		/// back to plain existence.
		/// </summary>
		public override bool Exist( string filePath ) {
			bool isExist = base.Exist( filePath );
			if ( !isExist ) {
				return false;
			}

			byte[] bytes = null;

			using ( FileStream fs = new FileStream( documentsPath + filePath, FileMode.Open, FileAccess.Read ) ) {
				bytes = new byte[fs.Length];
				fs.Read( bytes, 0, bytes.Length );

				if ( isFixedSize( bytes ) ) {
					Header header = Header.Read(bytes);

					return header.HasData;
				}
				else {
					return isExist;
				}
			}
		}


		/// <summary>
		/// Replaces the save with a header-only placeholder of fileSize bytes, so the path keeps
		/// its size while Exist reports false.
		/// </summary>
		public override void Delete( string filePath ) {
			base.Delete( filePath );
			CreateEmpty( fileSize, filePath );
		}


		/// <summary>
		/// Header.Read signals a short buffer or a wrong magic by throwing, and any such exception
		/// here means the file has no header.
		/// </summary>
		private static bool isFixedSize( byte[] bytes ) {
			try {
				Header.Read( bytes );
				return true;
			}
			catch {
				return false;
			}
		}

		/// <summary>
		/// Writes a header with content length 0 and HasData false, then zeros. With size 4096 that
		/// is 32 header bytes and 4064 zero bytes. Sizes under 32 are rejected because the header
		/// alone would not fit.
		/// </summary>
		public static void CreateEmpty( long size, string filePath ) {
			if ( size < Header.Size ) {
				throw new ArgumentException( "file size is too small." );
			}

			using ( FileStream fs = new FileStream( documentsPath + filePath, FileMode.Create, FileAccess.Write ) ) {
				Header header = new Header( 0, false );
				byte[] bytesHeader = header.GetBytes();
				long emptySize = size - Header.Size;
				byte[] bytesEmpty = new byte[emptySize];

				fs.Write( bytesHeader, 0, bytesHeader.Length );
				fs.Write( bytesEmpty, 0, bytesEmpty.Length );
			}
		}




		/// <summary>
		/// Layout: bytes 0–3 ASCII magic, bytes 4–7 ContentSize in BitConverter byte order, byte 8
		/// HasData as 0 or 1, and the rest zero up to Size.
		/// </summary>
		private struct Header {
			public static readonly string SupportMagic = "mfsf";
			public static readonly int Size = 32; // 32bytesのうち現在必要なバイト数は4+4+1

			public readonly string Magic;
			public readonly uint ContentSize;
			public readonly bool HasData;

			public Header( uint contentSize, bool hasData ) {
				this.Magic = SupportMagic;
				this.ContentSize = contentSize;
				this.HasData = hasData;
			}

			public byte[] GetBytes() {
				byte[] bytes = new byte[Size];
				// Exactly four bytes are copied, so the magic must stay four ASCII characters.
				Array.Copy( Encoding.ASCII.GetBytes( Magic ), bytes, 4 );
				Array.Copy( BitConverter.GetBytes( ContentSize ), 0, bytes, 4, 4 );
				bytes[8] = (byte) ( this.HasData ? 1 : 0 );
				return bytes;
			}

			public static Header Read( byte[] data ) {
				if ( data == null ) {
					throw new ArgumentNullException( "LocalStorageFixedSize.Header.Read : input data was null." );
				}

				if ( data.Length < Size ) {
					throw new ArgumentException( "LocalStorageFixedSize.Header.Read : input data size length was less than header size." );
				}

				string magic = Encoding.ASCII.GetString( data, 0, 4 );
				if ( string.IsNullOrEmpty( magic ) == true ) {
					throw new NotSupportedException( "LocalStorageFixedSize.Header.Read : illegal magic string." );
				}
				if ( magic != SupportMagic ) {
					throw new NotSupportedException( string.Format( "LocalStorageFixedSize.Header.Read : magic \"{0}\" not supported", magic ) );
				}

				uint contentSize = BitConverter.ToUInt32( data, 4 );
				// Any nonzero flag byte reads as true.
				bool hasData = data[8] == 0 ? false : true;

				return new Header( contentSize, hasData );
			}
		}
	}







	/// <summary>
	/// Keeps each table as an unencrypted JSON string in PlayerPrefs, with filePath as the key.
	/// Because keys carry no directory prefix, Read and ReadFromFullPath behave the same.
	/// </summary>
	internal class LocalStorageWebPlayer : ILoacalStorage {
		public LocalStorageWebPlayer() { }

		public bool Exist( string filePath ) {
			return PlayerPrefs.HasKey( filePath );
		}

		public void Write( string filePath, Hashtable saveData ) {
			string srcString = NewJSON.JsonEncode( saveData );
			PlayerPrefs.DeleteKey( filePath );
			PlayerPrefs.SetString( filePath, srcString );
		}

		public Hashtable Read( string filePath ) {
			return ReadFromFullPath( filePath );
		}

		public Hashtable ReadFromFullPath( string fullPath ) {
			// A missing key yields PlayerPrefs' default empty string, which is passed to
			// JsonDecode unchanged.
			string srcString = PlayerPrefs.GetString( fullPath );
			return NewJSON.JsonDecode( srcString ) as Hashtable;
		}

		public void Delete( string filePath ) {
			PlayerPrefs.DeleteKey( filePath );
		}

	}
}
