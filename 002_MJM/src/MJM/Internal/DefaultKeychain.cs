/*
 * Stores one text value in PlayerPrefs. Save encodes the text as UTF-16 bytes, encrypts them with
 * AESUtil, turns the cipher bytes into an uppercase hex string and writes it under one fixed
 * PlayerPrefs key; Load reverses each step in the opposite order. toString and toBytes form the
 * hex round trip used by both paths, so their formats must stay matched. A missing or empty entry
 * loads as an empty string without decrypting.
 */
using UnityEngine;

using System.Collections.Generic;

using Prj.Cryptography;

namespace MJM.Internal
{
	internal static class DefaultKeychain
	{
		public static void Save( string text )
		{
			// テキストをバイト列に
			var bytes = System.Text.Encoding.Unicode.GetBytes( text );
			// AESで暗号化
			var encryptedBytes = AESUtil.Encrypt( bytes, new AESUtil.Key( "KEYCHAIN_KEY_PLACEHOLDER" ) );
			// 暗号化したものをPlayerPrefsで保存するための文字列に変換
			var str = toString( encryptedBytes );

			PlayerPrefs.SetString( keychainName, str );
		}

		public static string Load()
		{
			// データ本体の取り出し
			var str = PlayerPrefs.GetString( keychainName, string.Empty );

			if ( string.IsNullOrEmpty( str ) )
			{
				// 指定したキーが保持されていない場合は空文字を返します
				return string.Empty;
			}

			// PlayerPrefsで使用しやすいフォーマットの文字列から Binaryデータに戻します
			var pureBytes = toBytes( str );
			// 復号
			var decryptedBytes = AESUtil.Decrypt( pureBytes, new AESUtil.Key( "KEYCHAIN_KEY_PLACEHOLDER" ) );
			// バイト列を文字列に戻して返します
			var text = System.Text.Encoding.Unicode.GetString( decryptedBytes );

			return text;
		}

		/// <summary>
		/// Each byte becomes two uppercase hex digits ("X2"). For example, {0x0A, 0xFF} gives
		/// "0AFF", so the output is twice as long as the input.
		/// </summary>
		private static string toString(byte[] bytes)
		{
			var sb = new System.Text.StringBuilder();
			
			foreach ( var b in bytes )
			{
				sb.Append( b.ToString( "X2" ) );
			}
			
			return sb.ToString();
		}
		
		private static byte[] toBytes(string bytesStr)
		{
			var bytes = new List<byte>();
			var charArray = bytesStr.ToCharArray();
			
			// Reads the string two characters at a time, mirroring the two-digit pairs written by
			// toString.
			for ( var i = 0; i < charArray.Length; i += 2 )
			{
				var word = new string( charArray, i, 2 );
				byte b;
				
				// A pair that does not parse as hex is skipped rather than failing. For example,
				// "0AZZFF" yields {0x0A, 0xFF}.
				if ( byte.TryParse( word, System.Globalization.NumberStyles.HexNumber, null, out b ) )
				{
					bytes.Add( b );
				}
			}

			return bytes.ToArray();
		}
		
		/// <summary>
		/// The one PlayerPrefs key that both Save and Load use.
		/// </summary>
		private static readonly string keychainName = "DefaultKeychain";
	}
}
