/*
 * Holds one request and response cycle for event data from the application server. Request sets
 * the flags and starts a global coroutine that sends the request, then waits up to twenty seconds
 * for the onReceive callback to set the status; after that wait the coroutine clears
 * IsWaitingResponse whatever the outcome. A successful callback stores the three arrays and marks
 * the status Completed, while a failed one clears them and marks it Failed. IsReady and IsFailed
 * are therefore meaningful once IsWaitingResponse is false.
 */
#pragma warning disable 1591

namespace MJM.Event.Internal
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System;
	using MJM.Network;
	using MJM.Network.Event;
	using System.Net;

	/// <summary>
	/// 配信情報の管理
	/// </summary>
	internal class EventInfoManager
	{
		#region メンバ

		#region プロパティ

		

		/// <summary>
		/// ダウンロードデータリストを取得
		/// </summary>
		public IEnumerable<DownloadData> DownloadDataList
		{
			get
			{
				// A null array, whether never received or cleared by a failed callback, is
				// replaced by an empty one, so none of the three lists returns null.
				if( downloads == null )
				{
					downloads = new DownloadData[0];
				}
				return downloads.AsEnumerable();
			}
		}

		/// <summary>
		/// アナウンスデータリストを取得
		/// </summary>
		public IEnumerable<AnnounceData> AnnounceDataList
		{
			get
			{
				if( announces == null )
				{
					announces = new AnnounceData[0];
				}
				return announces.AsEnumerable();
			}
		}


		/// <summary>
		/// イベント情報リストを取得
		/// </summary>
		public IEnumerable<EventInfo> EventInfoList
		{
			get
			{
				if( eventInfos == null )
				{
					eventInfos = new EventInfo[0];
				}

				return eventInfos.AsEnumerable();
			}
		}

		/// <summary>
		/// 情報の取得処理の応答待ちか（成功か失敗かどうかの結果はIsFailedで）
		/// </summary>
		public bool IsWaitingResponse
		{
			get;
			private set;
		}

		/// <summary>
		/// リクエスト済か
		/// </summary>
		public bool IsRequested
		{
			get;
			private set;
		}

		/// <summary>
		/// 完了したか
		/// </summary>
		public bool IsReady
		{
			get
			{
				// Stays false while waiting and after a failure or timeout; IsRequested keeps the
				// initial Unknown state from ever counting.
				return IsRequested && currentStatus == Status.Completed;
			}
		}


		/// <summary>
		/// 失敗したか
		/// </summary>
		public bool IsFailed
		{
			get
			{
				// Decided only after the wait ends. A timeout leaves the status Unknown, which
				// counts as failed here, while during the wait this reports false.
				if( IsRequested && IsWaitingResponse == false )
				{
					return ( currentStatus == Status.Completed ) == false;
				}
				return false;
			}
		}
		#endregion

		#region メソッド

		/// <summary>
		/// リクエスト
		/// </summary>
		public void Request()
		{
			IsRequested = true;
			IsWaitingResponse = true;
			// Resetting to Unknown makes requestTask wait for this response instead of returning
			// at once on a status left over from an earlier attempt.
			currentStatus = Status.Unknown;

			GlobalSceneManager.StartGlobalCoroutine( requestTask() );
		}

		#endregion

		#region コルーチン

		private IEnumerator requestTask()
		{
			// リクエスト
			ApplicationServerAPI.RequestGetEventInfo( new ReceiveGetEventInfoCallback( onReceive ) );

			// 返事が来るまで待つ
			TimeSpan span = new System.TimeSpan( 0, 0, 20 );
			DateTime now = DateTime.Now;
			// Exits as soon as the callback sets any status, or after 20 seconds of wall-clock
			// time.
			while( currentStatus == Status.Unknown && ( DateTime.Now - now ) < span )
			{
				yield return new WaitForEndOfFrame();
			}

			// タイムアウト
			if( currentStatus != Status.Completed )
			{
			}

			IsWaitingResponse = false;
		}

		#endregion

		#region コールバック

		private void onReceive( bool success, HttpStatusCode statusCode, EventInfo[] events, DownloadData[] downloads, AnnounceData[] announces )
		{
			if( success )
			{
				this.eventInfos = events;
				this.downloads = downloads;
				this.announces = announces;

				currentStatus = Status.Completed;
			}
			else
			{
				this.eventInfos = null;
				this.downloads = null;
				this.announces = null;

				currentStatus = Status.Failed;
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// 現在の進行状態
		/// </summary>
		private enum Status
		{
			/// <summary>
			/// 不明
			/// </summary>
			Unknown = 0,
			/// <summary>
			/// 完了
			/// </summary>
			Completed,
			/// <summary>
			/// 失敗
			/// </summary>
			Failed,
		}

		/// <summary>
		/// イベント情報
		/// </summary>
		private EventInfo[] eventInfos;
		/// <summary>
		/// ダウンロード情報
		/// </summary>
		private DownloadData[] downloads;
		/// <summary>
		/// お知らせデータ
		/// </summary>
		private AnnounceData[] announces;
		
		/// <summary>
		/// 現在の処理状態
		/// </summary>
		private Status currentStatus = Status.Unknown;

	}

}

#pragma warning restore 1591
