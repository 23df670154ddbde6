/*
 * Formats login results and process start-up arguments as readable CRLF-separated text in a local
 * StringBuilder. Both methods are marked Conditional, so calls to them exist only in builds that
 * define the matching symbol.
 */
using System;
using System.Text;
using MJM.Item;
using MJM.Network;
using MJM.Network.Login;
using UnityEngine;
using Prj;

namespace MJM {
	/// <summary>実行環境や、ログイン情報などをログに残す。</summary>
	public static class LogInfo {
		private static readonly string FileName = "_log_info.txt";
		/// <summary>
		/// CRLF is used between lines regardless of platform.
		/// </summary>
		private static readonly string BR = "\r\n";

		/// <summary>
		/// Unless USE_DEBUG_LOG is defined where the call is compiled, the compiler removes the
		/// call together with the evaluation of its arguments.
		/// </summary>
		[System.Diagnostics.Conditional( "USE_DEBUG_LOG" )]
		public static void WriteLoginInfo( string nickname, string LoginID, string pass, Regist.AccountData.AccountType accountType, int userID, int playID, MJM.Network.Login.PostLoginStatusCode loginStatus ) {
			StringBuilder sb = new StringBuilder();
			sb.Append( BR );
			sb.AppendFormat( "●ログイン情報{0}", BR );
			sb.AppendFormat( "　Nickname : {0}{1}", ( nickname ?? string.Empty ), BR );
			sb.AppendFormat( "　Login ID : {0}{1}", ( LoginID ?? string.Empty ), BR );
			// Only a fixed mask is written when a password is present, so neither its text nor its
			// length appears.
			sb.AppendFormat( "  Password : {0}{1}", ( string.IsNullOrEmpty( pass ) ? string.Empty : "********" ), BR );
			sb.AppendFormat( "  ID種別   : {0}{1}", accountType, BR );
			sb.AppendFormat( "　ユーザID : {0}{1}", userID, BR );
			sb.AppendFormat( "　プレイID : {0}{1}", playID, BR );
			sb.Append( "　ログイン : " );
			// Listed codes are described by the sequence that follows them; any other status is
			// written by its enum name through the default branch.
			switch ( loginStatus ) {
				case PostLoginStatusCode.OK:                    sb.AppendFormat( "成功{0}", BR ); break;
				case PostLoginStatusCode.OK_NO_PLAYDATA:        sb.AppendFormat( "プレイデータがないので登録シーケンスへ{0}", BR ); break;
				case PostLoginStatusCode.OK_PLAY_READY:         sb.AppendFormat( "「プレイ準備中」なので復旧シーケンスへ{0}", BR ); break;
				case PostLoginStatusCode.OK_PLAY_NOW:           sb.AppendFormat( "「プレイ中」なので復旧シーケンスへ{0}", BR ); break;
				case PostLoginStatusCode.OK_PENALTY:            sb.AppendFormat( "最下位扱いでログイン成功{0}", BR ); break;
				case PostLoginStatusCode.OK_PLAY_CASINO_READY:  sb.AppendFormat( "「カジノプレイ準備中」なのでカジノ復旧シーケンスへ{0}", BR ); break;
				case PostLoginStatusCode.OK_PLAY_CASINO_NOW:    sb.AppendFormat( "「カジノプレイ中」なのでカジノ復旧シーケンスへ{0}", BR ); break;
				case PostLoginStatusCode.OK_PLAY_CASINO_END:    sb.AppendFormat( "「カジノプレイ終了」なのでカジノ復旧シーケンスへ{0}", BR ); break;
				default:                   sb.AppendFormat( "ログインリクエストに対して\"{0}\"が返ってきた{1}", loginStatus, BR ); break;
			}
		}
		
		/// <summary>
		/// Kept only in builds that define USE_DEBUG_ARG.
		/// </summary>
		[System.Diagnostics.Conditional( "USE_DEBUG_ARG" )]
		public static void WriteDebugArgInfo() {
			StringBuilder sb = new StringBuilder();
			sb.Append( BR );
			sb.AppendFormat( "●起動オプション{0}", BR );
			// GetCommandLineArgs can throw where the platform does not support it; the catch
			// writes the message in place of the arguments.
			try {
				string[] args = Environment.GetCommandLineArgs();
				if ( args != null ) {
					sb.AppendFormat( "　{0}{1}", PrjStringUtil.ConcatWithDelimiter( args, " " ), BR );
				}
			}
			catch ( Exception ex ) {
				sb.AppendFormat( "　不明 ({0}){1}", ex.Message, BR );
			}
		}
	}
}
