/*
 * Extends WebClient so that each HTTP request it builds has its ServicePoint passed to
 * IPv6FixUtil.RequestCacheClear. Each overridden async completion callback inspects the error
 * before the base handler raises the event. When the error is a WebException with status
 * ConnectFailure, the last requested address is used to reach a ServicePoint, which is then passed
 * to IPv6FixUtil.ForceCacheClear. The uri field links the request path and the completion path.
 * All overrides except OnDownloadDataCompleted also write an error-level log entry on every
 * completion.
 */
#region Using
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;
using UnityEngine;
#endregion
namespace MJM.Network {
	/// <summary>
	/// WebClient拡張クラス
	/// </summary>
	public class WebClient_IPv6Fix : WebClient {
		#region 変数定義
		// WebClient
		private Uri uri;
		#endregion

		public WebClient_IPv6Fix(){
		}

		#region メソッド定義
		/// <summary>
		/// アドレスからリクエストを取得する
		/// </summary>
		/// <param name="address">アドレス</param>
		/// <returns>取得したリクエスト</returns>
		[MethodImpl(MethodImplOptions.NoOptimization)]
		protected override WebRequest GetWebRequest(Uri address)
		{
			// Remembered so cacheClearOnError can reach the same address's ServicePoint later.
			// When one client runs several requests, this holds only the most recent address.
			uri = address;
			WebRequest w = base.GetWebRequest (address);
			// Only HTTP and HTTPS requests come back as HttpWebRequest; other schemes, such as
			// file, are returned without the cache call.
			var http = w as HttpWebRequest;
			if (http != null)
			{
				IPv6FixUtil.RequestCacheClear(http.ServicePoint);
			}

			return w;
		}

		protected override void OnDownloadDataCompleted(DownloadDataCompletedEventArgs args)
		{
			// Runs before the base call, so the cache is already handled when
			// DownloadDataCompleted subscribers see the result.
			cacheClearOnError(args.Error);
			base.OnDownloadDataCompleted(args);
		}

		protected override void OnDownloadFileCompleted(System.ComponentModel.AsyncCompletedEventArgs args)
		{
			Debug.LogError("IPv4<=>IPv6切替のテストをしてください");

			cacheClearOnError(args.Error);
			base.OnDownloadFileCompleted(args);
		}

		protected override void OnDownloadStringCompleted(DownloadStringCompletedEventArgs args)
		{
			Debug.LogError("IPv4<=>IPv6切替のテストをしてください");

			cacheClearOnError(args.Error);
			base.OnDownloadStringCompleted(args);
		}

		protected override void OnOpenReadCompleted(OpenReadCompletedEventArgs args)
		{
			Debug.LogError("IPv4<=>IPv6切替のテストをしてください");

			cacheClearOnError(args.Error);
			base.OnOpenReadCompleted(args);
		}

		protected override void OnOpenWriteCompleted(OpenWriteCompletedEventArgs args)
		{
			Debug.LogError("IPv4<=>IPv6切替のテストをしてください");

			cacheClearOnError(args.Error);
			base.OnOpenWriteCompleted(args);
		}

		protected override void OnUploadDataCompleted(UploadDataCompletedEventArgs args)
		{
			Debug.LogError("IPv4<=>IPv6切替のテストをしてください");

			cacheClearOnError(args.Error);
			base.OnUploadDataCompleted(args);
		}

		protected override void OnUploadFileCompleted(UploadFileCompletedEventArgs args)
		{
			Debug.LogError("IPv4<=>IPv6切替のテストをしてください");

			cacheClearOnError(args.Error);
			base.OnUploadFileCompleted(args);
		}

		protected override void OnUploadStringCompleted(UploadStringCompletedEventArgs args)
		{
			Debug.LogError("IPv4<=>IPv6切替のテストをしてください");

			cacheClearOnError(args.Error);
			base.OnUploadStringCompleted(args);
		}

		protected override void OnUploadValuesCompleted(UploadValuesCompletedEventArgs args)
		{
			Debug.LogError("IPv4<=>IPv6切替のテストをしてください");

			cacheClearOnError(args.Error);
			base.OnUploadValuesCompleted(args);
		}

		/// <summary>
		/// リクエスト失敗時キャッシュを解放する
		/// </summary>
		/// <param name="error">リクエスト失敗時エラー内容</param>
		private void cacheClearOnError(Exception error)
		{
			// A null error, an error that is not a WebException, or a WebException with any other
			// status (such as Timeout) all return without touching the cache.
			if (error == null)
			{
				return;
			}

			var wex = error as WebException;
			if (wex == null)
			{
				return;
			}

			if (wex.Status != WebExceptionStatus.ConnectFailure)
			{
				return;
			}

			// キャッシュクリア
			if (uri != null)
			{
				// A new request object is built only to reach the ServicePoint for uri and is
				// never sent. Calling base here skips the RequestCacheClear step in this class's
				// override.
				var http = base.GetWebRequest(uri) as HttpWebRequest;
				if (http != null)
				{
					IPv6FixUtil.ForceCacheClear(http.ServicePoint);
				}
			}
		}
		#endregion
	}
}
