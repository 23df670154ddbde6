/*
 * Requests the application server's host URL, then runs a coroutine on the reply. On failure with
 * isErrorDisp set, the coroutine shows a blocking error dialog. On success, it fires device-info
 * and banner requests whose outcomes are ignored, except that a successful banner reply resets
 * BannerInfoManager. The caller's callback runs last on every path through the coroutine.
 */
using System.Net;
using System.Collections;
using MJM.Network.Report;
using MJM.Network.Config;
using MJM.Banner;
using AEWidget.Generic;
using MJM.SystemUI;

namespace MJM.Network
{
	/// <summary>
	/// アプリケーションサーバーのURL取得
	/// </summary>
	public static class GetAppServerURL
	{

		/// <summary>アプリケーションサーバーのURL取得</summary>
		public static void GetApplicationURL(ReceiveGetHostURLCallback receiveCallback, bool isErrorDisp)
		{
            //デベロッパーモードはオフラインなのでチェックする
            if (!Settings.IsOnline)
            {
                // The request is only issued when Settings.IsOnline is false. Otherwise nothing
                // happens and receiveCallback is never invoked.
                ApplicationServerAPI.RequestGetHostURL(
                     (success, statusCode) => {
                    CoroutineBeh.StartCoroutine(ReceiveCallback(success, statusCode, receiveCallback, isErrorDisp));
                });
            }
		}


		/// <summary>リクエスト実行時コールバック。</summary>
		private static IEnumerator ReceiveCallback(bool success, HttpStatusCode statusCode, ReceiveGetHostURLCallback receiveCallback, bool isErrorDisp)
		{

			// A failure without isErrorDisp falls to the else branch, which skips the follow-up
			// requests but still invokes the callback.
			if ( !success && isErrorDisp )
			{
				yield return ErrorDialog();
				if ( receiveCallback != null )
				{
					receiveCallback(success, statusCode);
				}
				yield break;
			}
			else
			{
				if(success)
				{
					//端末情報送信（失敗してもスルー）
					ApplicationServerAPI.RequestSendDeviceInfo(
						(_success, stat) => {
						}
						);

					//バナー情報を送る（失敗してもスルー）
					ApplicationServerAPI.RequestBannerSetting((_success, stat, infoList) => {
						if(_success)
						{
							BannerInfoManager.Reset(infoList);
						}
					});
				}


				if ( receiveCallback != null )
				{
					receiveCallback(success, statusCode);
				}
			}
		}


		/// <summary>
		/// Waits one frame at a time until the OK listener clears isWait. The dialog is disposed
		/// when the using block exits.
		/// </summary>
		private static IEnumerator ErrorDialog()
		{
			bool isWait = true;

			string dlConfirmMsg = "サーバー情報の取得に失敗しました。";
			using ( MessageDialog dialog = new MessageDialog(dlConfirmMsg, MessageDialog.ButtonType.OK) )
			{
				dialog.OnPush.AddEventListener((MessageDialog.ButtonType btn) => {
					isWait = false;
				});

				while ( isWait )
				{
					yield return new UnityEngine.WaitForEndOfFrame();
				}
			}
			yield return null;

		}
	}
}
