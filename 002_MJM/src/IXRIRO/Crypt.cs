/*
 * Scrambles byte arrays, UTF-8 text and whole files in two reversible steps. First each byte is
 * XORed with the password's UTF-8 bytes, repeated over the data. Then each byte is rotated left by
 * the octal digits of the index key, also repeated. Decryption undoes the steps in reverse order,
 * right rotation first and XOR second, so both sides need the same pair of keys. Static methods
 * take the keys as arguments, while an instance stores them in its constructor and forwards to the
 * static methods. The file helpers read or write whole files around the buffer calls.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace IXRIRO
{

	/// <summary>
	/// クリプト用クラス
	/// </summary>
	public class Crypt
	{
		/// <summary>
		/// パスワード
		/// </summary>
		/// <value> プロパティで初期化をします</value>
		public string Key1 { get; protected set; }

		/// <summary>
		/// インデックスキー
		/// </summary>
		/// <value> プロパティで初期化をします</value>
		public uint Key2 { get; protected set; }

		/// <summary>
		/// クリプトクラスの初期化
		/// </summary>
		/// <param name="key1">パスワード</param>
		/// <param name="key2">インデックスキー</param>
		public Crypt(string key1, uint key2)
		{
			// Keys are stored as given; a null Key1 or a zero Key2 later means that step is
			// skipped.
			this.Key1 = key1;
			this.Key2 = key2;
		}

		/// <summary>
		/// バッファをキーとのXORで反転する
		/// </summary>
		/// <param name="bytes"> バッファ参照</param>
		/// <param name="keyBuff"> シードとして利用するデータ </param>
		static void flipBuffer(byte[] bytes, byte[] keyBuff)
		{
			// The keyBuff.Length check ends the loop at once for a key with no bytes, which leaves
			// the data unchanged and keeps getByte from taking a modulo by zero. XOR is its own
			// inverse, so the same call both applies and removes this step.
			for(var i = 0; i < bytes.Length && keyBuff.Length > 0; i++){
				// シード座標キーを取得
				var fB = getByte(keyBuff, i);
				// 入力情報の座標を更新
				bytes[i] = (byte)(bytes[i] ^ fB);
			}
		}

		/// <summary>
		/// ビットローテーション
		/// </summary>
		/// <param name="bytes">変更したいデータの参照</param>
		/// <param name="keyBuff">キーに利用されるデータ</param>
		/// <param name="toLeft">左ローテーションの場合は省略(true)するか、明示的にtrueを入力。右ローテーションの場合は明示的にfalseを入力する</param>
		static void rotateBuffer(byte[] bytes, byte[] keyBuff, bool toLeft = true)
		{
			// The direction is chosen once, so EncryptBuffer rotates left and DecryptBuffer undoes
			// it by rotating right with the same key digits at the same positions.
			var rF = (toLeft) ? (Func<byte, byte, byte>)rotateLeft : rotateRight;
			for(var i = 0; i < bytes.Length; i++){
				// 引数の数のループ開始 & keyBuffの位置を求める
				var rB = getByte(keyBuff, i);
				// 求めたビットの数分回転処理を行う
				bytes[i] = rF(bytes[i], rB);
			}
		}

		/// <summary>
		/// ビットを左側にローテーション
		/// </summary>
		/// <param name="t">変化を与えるbyte</param>
		/// <param name="n">nビット</param>
		/// <returns> 変化したByte</returns>
		static byte rotateLeft(byte t, byte n)
		{
			// n comes from an octal digit, 0 to 7. The byte is widened to int, so for n = 0 the
			// right shift by 8 yields 0 and the byte comes back unchanged. Example: t = 0x96
			// (10010110), n = 3: 0x4B0 | 0x04 = 0x4B4, which casts to byte 0xB4 (10110100).
			return (byte)((t << n) | (t >> (8 - n)));
		}
		
		/// <summary>
		/// ビットを右側にローテーション
		/// </summary>
		/// <param name="t">変化を与えるbyte</param>
		/// <param name="n">nビット</param>
		/// <returns> 変化したByte</returns>
		static byte rotateRight(byte t, byte n)
		{
			// Exact inverse of rotateLeft for the same n: 0xB4 rotated right by 3 gives back 0x96.
			return (byte)((t >> n) | (t << (8 - n)));
		}

		// Helper -----------------------------------------

		/// <summary>
		/// 現在位置のバイトデータを取得する
		/// </summary>
		/// <param name="buff">取得するbyteデータ</param>
		/// <param name="index">取得する座標</param>
		/// <returns>取得したbyteデータ</returns>
		static byte getByte(byte[] buff, int index)
		{
			// The modulo wraps the position so a short key repeats over a longer buffer: with a
			// 3-byte key, index 7 reads key byte 1. buff must not be empty.
			var safeIndex = index % buff.Length;
			return buff[safeIndex];
		}

		/// <summary>
		/// key1用のシードバッファを作る
		/// </summary>
		/// <param name="key">文字列</param>
		/// <returns>シードバッファ</returns>
		static byte[] createKeyBuffer(string key)
		{
			// A character can encode to more than one byte, so the key's length in bytes can
			// exceed its character count.
			var bytes = Encoding.UTF8.GetBytes(key);
			return bytes;
		}

		/// <summary>
		/// ローテーション引数を8進数の各桁からバッファに変換して作る
		/// </summary>
		/// <param name="key">整数データ</param>
		/// <returns>シードデータ</returns>
		static byte[] createOctetKeyBuffer(uint key)
		{
			// Turns the key into its base-8 digits, most significant first, each stored as a value
			// 0 to 7 usable as a rotation count. Example: 83 gives "123" and the bytes {1, 2, 3}.
			var octetKey = Convert.ToString(key, 8);
			var bytes = new byte[octetKey.Length];
			
			for(var i = 0; i < octetKey.Length; i++){
				bytes[i] = (byte)(octetKey[i] - '0');
			}

			return bytes;
		}
		
		/// <summary>
		/// バイト配列を復号化する（パスワードが違う場合は、デタラメなバイト値が返る）
		/// </summary>
		/// <param name="src">暗号化された元のバイト配列</param>
		/// <param name="key1">暗号化に利用したパスワード</param>
		/// <param name="key2">暗号化に利用したインデックスキー</param>
		/// <returns> 復号化されたバイト配列</returns>
		public static byte[] DecryptBuffer(byte[] src, string key1, uint key2)
		{
			// The method works on a copy, so the caller's src array is not modified.
			var bytes = new byte[src.Length];
			src.CopyTo(bytes, 0);

			// This undoes EncryptBuffer by removing the rotation, which was applied last, before
			// the XOR. Swapping these two steps would not restore the data.
			if (key2 != 0) {
				var keyBuff = createOctetKeyBuffer(key2);
				rotateBuffer(bytes, keyBuff, false);
			}
			
			if (key1 != null) {
				var keyBuff = createKeyBuffer(key1);
				flipBuffer(bytes, keyBuff);
			}
			
			return bytes;
		}
		
		/// <summary>
		/// 与えられたバイト配列を復号化して<see cref="System.String"/>に変換す
		/// る（パスワードが違う場合は、デタラメな文字列が返される）
		/// </summary>
		/// <param name="src">暗号化された元のバイト配列</param>
		/// <param name="key1">暗号化に利用したパスワード</param>
		/// <param name="key2">暗号化に利用したインデックスキー</param>
		/// <returns>復号化された文字列</returns>
		public static string DecryptText(byte[] src, string key1, uint key2)
		{
			var bytes = DecryptBuffer(src, key1, key2);
			// Decodes as UTF-8, matching EncryptText; wrong keys give arbitrary bytes and
			// therefore garbled text rather than an exception.
			return Encoding.UTF8.GetString(bytes);
		}

		/// <summary>
		/// byte配列を暗号化する
		/// </summary>
		/// <param name="src">暗号化するbyte配列</param>
		/// <param name="key1">パスワード</param>
		/// <param name="key2">インデックスキー</param>
		/// <returns>暗号化されたbyte配列</returns>
		public static byte[] EncryptBuffer(byte[] src, string key1, uint key2)
		{
			var bytes = new byte[src.Length];
			src.CopyTo(bytes, 0);
			
			// XOR comes before rotation; DecryptBuffer depends on this order.
			if (key1 != null) {
				var keyBuff = createKeyBuffer(key1);
				flipBuffer(bytes, keyBuff);
			}
			
			if (key2 != 0) {
				var keyBuff = createOctetKeyBuffer(key2);
				rotateBuffer(bytes, keyBuff);
			}

			return bytes;
		}
		
		/// <summary>
		/// Text is encoded as UTF-8, the same encoding DecryptText uses to decode it.
		/// </summary>
		public static byte[] EncryptText(string text, string key1, uint key2)
		{
			var bytes = Encoding.UTF8.GetBytes(text);
			return EncryptBuffer(bytes, key1, key2);
		}
		
		public static void EncryptTextToFile(string path, string text, string key1, uint key2)
		{
			// Any existing file at path is replaced by the encrypted bytes.
			System.IO.File.WriteAllBytes(path, EncryptText(text, key1, key2));
		}
		
		public static string DecryptTextFromFile(string path, string key1, uint key2)
		{
			return DecryptText(System.IO.File.ReadAllBytes(path), key1, key2);
		}
		
		public static void EncryptBufferToFile(string path, byte[] bytes, string key1, uint key2)
		{
			System.IO.File.WriteAllBytes(path, EncryptBuffer(bytes, key1, key2));
		}
		
		public static byte[] DecryptBufferFromFile(string path, string key1, uint key2)
		{
			return DecryptBuffer(System.IO.File.ReadAllBytes(path), key1, key2);
		}
		
		public static void EncryptFile(string from, string to, string key1, uint key2)
		{
			// Reads the whole source file into memory, encrypts it and writes the result to the
			// destination.
			EncryptBufferToFile(to, System.IO.File.ReadAllBytes(from), key1, key2);
		}
		
		public static void DecryptFile(string from, string to, string key1, uint key2)
		{
			System.IO.File.WriteAllBytes(to, DecryptBufferFromFile(from, key1, key2));
		}
		
		// メンバ関数
		
		public byte[] DecryptBuffer(byte[] bytes)
		{
			// Each instance method passes the keys stored by the constructor to the static method
			// of the same name.
			return Crypt.DecryptBuffer(bytes, Key1, Key2);
		}
		
		public string DecryptText(byte[] bytes)
		{
			return Crypt.DecryptText(bytes, Key1, Key2);
		}
		
		public byte[] EncryptBuffer(byte[] src)
		{
			return Crypt.EncryptBuffer(src, Key1, Key2);
		}
		
		public byte[] EncryptText(string text)
		{
			return Crypt.EncryptText(text, Key1, Key2);
		}
		
		public void EncryptTextToFile(string path, string text)
		{
			System.IO.File.WriteAllBytes(path, this.EncryptText(text));
		}
		
		public string DecryptTextFromFile(string path)
		{
			return this.DecryptText(System.IO.File.ReadAllBytes(path));
		}
		
		public void EncryptBufferToFile(string path, byte[] bytes)
		{
			System.IO.File.WriteAllBytes(path, this.EncryptBuffer(bytes));
		}
		
		public byte[] DecryptBufferFromFile(string path)
		{
			return this.DecryptBuffer(System.IO.File.ReadAllBytes(path));
		}
		
		public void EncryptFile(string from, string to)
		{
			this.EncryptBufferToFile(to, System.IO.File.ReadAllBytes(from));
		}
		
		public void DecryptFile(string from, string to)
		{
			System.IO.File.WriteAllBytes(to, this.DecryptBufferFromFile(from));
		}
	}
	
}
