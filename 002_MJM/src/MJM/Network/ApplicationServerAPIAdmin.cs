/*
 * Admin-screen requests that contact no server and queue nothing. Each method calls its callback
 * right away with false and HttpStatusCode.NotImplemented.
 */
using System.Net;

using MJM.CardItem;
using MJM.Network.Admin.ItemData;

namespace MJM.Network
{
	public static partial class ApplicationServerAPI
	{
		public static class Admin
		{
            #region ItemHeader
            public static void RequestGetCardHeader(int offset, int count, ReceiveGetCardHeaderCallback receiveCallback)
			{
                // The card header callback gets an empty array and a count of 0 instead of null.
                receiveCallback(false, HttpStatusCode.NotImplemented, new CardBinderCardItem[0], 0);
			}
			
			// 指定アイテムヘッダーの取得(管理画面用)
			public static void RequestGetItemHeaderId(int itemID, ReceiveGetItemHeaderIdCallback receiveCallback)
			{
                receiveCallback(false, HttpStatusCode.NotImplemented, null);
			}
			#endregion

            #region ScheduleData
            public static void RequestLoginStampScheduleData(int weekNum, global::MJM.Network.Admin.LoginStamp.ReceiveLoginStampScheduleDataCallback receiveCallback)
			{
                receiveCallback(false, HttpStatusCode.NotImplemented, null);
            }

            #endregion
        }

	}
}
