/*
 * Log and WriteLog have empty bodies and are Conditional on USE_DRAVEBEX_DEBUG, so the compiler
 * drops every call to them unless that symbol is defined.
 */
using UnityEngine;
using System;


namespace DraveBex{
	//独自仕様のデバッグ処理
	public class AEDebug {

		//デバッグログ用
		[System.Diagnostics.ConditionalAttribute("USE_DRAVEBEX_DEBUG")]//ビルドスイッチ要因
		public static void Log( string message ){
		}
		
		//デバッグログ用
		[System.Diagnostics.ConditionalAttribute("USE_DRAVEBEX_DEBUG")]//ビルドスイッチ要因
		public static void WriteLog( string filename , string message ){
		}

		public class AEAssertException : System.Exception {
			public AEAssertException () { ; }
			
			/// <summary>
			/// A null message throws NullReferenceException from ToString.
			/// </summary>
			public AEAssertException (object message)
				: base (message.ToString()) { ; }
			
			public AEAssertException (string message)
				: base (message) { ; }
		}

	}//Debug
}//namespace
