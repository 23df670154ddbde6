/*
 * Turns a NameValueCollection of POST parameters into one string of key=value pairs joined by &.
 * Each value is percent-escaped and each key is left as given.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;

namespace MJM.Network.Internal
{
	/// <summary>
	/// <para>Webサーバで動いているユーザデータと連携したHTTPのPOST通信している
	/// クラスで使う共通処理作った方が、今後の仕様変更に強くなるかなぁと思って実装しました(2013/10/17)</para>
	/// </summary>
	public static class HttpPostUtil
	{
		/* ========== 定数の定義 ========== */
		
		
		
		
		
		/* ========== staticメソッド群 ========== */
		
		/// <summary>HttpPostで送信されるパラメーターのクエリをcharsetでエンコードされる直前のフォーマットにする。</summary>
		public static string EncodeHttpPostQuery(NameValueCollection query) {
			return query.AllKeys
				.Select( key => {
					// A null value becomes an empty string, so {a:"x y", b:null} gives the pairs
					// a=x%20y and b= before they are joined.
					var rawValue = query[key] ?? string.Empty;
					var escapedValue = Uri.EscapeDataString( rawValue );
					return string.Format(	"{0}={1}", key, escapedValue );
				}).ConcatWithDelimiter("&");
		}
		
		/// <summary>
		/// Calls to this method are removed at compile time unless the USE_PRJ_DEBUG symbol is
		/// defined.
		/// </summary>
		[Conditional( "USE_PRJ_DEBUG" )]
		private	static void assertQuery( NameValueCollection query ) {
			foreach ( var key in query.AllKeys ) {
			}
		}
	}
}
