/*
 * Fetches group match info for a key from the application server and exposes the result for
 * polling rather than through a callback. The public constructor sends the request at once. The
 * private one, reached through CreateWithGroupInfo, wraps info already at hand and is done
 * immediately with an OK status. IsBusy holds while the request is outstanding, IsDone once a
 * reply has arrived, and IsError when the stored status is not OK.
 */
using UnityEngine;

using MJM.Network;
using MJM.Network.Playdata;

namespace Menu.PV
{
	//GroupInfo取得
	internal class GroupInfoFetcher
	{	
		public readonly string GroupKey;
		
		public GroupInfoFetcher(string groupKey)
		{
			this.GroupKey = groupKey;
			this.request();
		}

		private GroupInfoFetcher(PVGroupMatchInfo info)
		{
			this.GroupKey = info.Key;
			this.isRequested = true;
			
			this.isWaitResponse = false;
			this.groupInfo = info;
			this.statusCode = GetGroupInfoStatusCode.OK;
			this.message = string.Empty;
		}

		public PVGroupMatchInfo GroupInfo
		{
			get { return this.groupInfo; }
		}

		public GetGroupInfoStatusCode StatusCode
		{
			get { return this.statusCode; }
		}
		
		public string Message
		{
			get { return this.message; }
		}

		public bool IsDone
		{
			get { return isRequested && !isWaitResponse; }
		}

		public bool IsBusy
		{
			get { return isRequested && isWaitResponse; }
		}

		public bool IsError
		{
			get { return this.IsDone && this.statusCode != GetGroupInfoStatusCode.OK; }
		}

		private void request()
		{
			if ( !this.isWaitResponse )
			{
				this.isWaitResponse = true;
				ApplicationServerAPI.RequestGetGroupInfo(
						this.GroupKey,
						new ReceiveGetGroupInfoCallback(this.onReceive) );
			}
			
			this.isRequested = true;
		}	

		private void onReceive(bool success,
				System.Net.HttpStatusCode stat,
				GetGroupInfoStatusCode statusCode,
				PVGroupMatchInfo info,
				string message)
		{
			//取得中でなければ応答は無視
			if ( !this.isWaitResponse )
			{
				return;
			}
			
			//リクエストされていない状態でもダメ
			if ( !this.isRequested )
			{
				return;
			}
			
			//成功時は内容を反映
			//失敗時は通信エラーのメッセージのみ設定
			if ( success )
			{
				this.groupInfo = info;
				this.statusCode = statusCode;
				this.message = message;
			}	
			else
			{
				// A failed transport sets only the message; groupInfo and statusCode keep whatever
				// they held before.
				this.message = "サーバーと通信できません。";
			}
			// Clearing the wait flag last is what moves the fetcher from IsBusy to IsDone.
			this.isWaitResponse = false;
		}
		
		public static GroupInfoFetcher CreateWithGroupInfo(PVGroupMatchInfo info)
		{
			return new GroupInfoFetcher(info);
		}


		private bool isWaitResponse = false;
		private bool isRequested = false;

		private PVGroupMatchInfo groupInfo;
		private GetGroupInfoStatusCode statusCode;
		private string message;
	}
}
