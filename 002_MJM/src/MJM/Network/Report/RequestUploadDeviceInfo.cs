/*
 * Uploads device information to "report/deviceInfo". It sends a device key from
 * DeviceKeyGenerator.GenerateFromUUID, Unity SystemInfo values for OS, model, memory and GPU, and
 * the current screen resolution. The user ID comes from the last saved session when one can be
 * loaded, and is empty otherwise. Receive reports success only when the status is OK and the
 * reply's "success" field is true.
 */
using System;
using System.Net;
using System.Collections;
using System.Collections.Specialized;
using MJM.Network;
using UnityEngine;


namespace MJM.Network.Report
{
	/// <summary>
	///  検知HTTP-REQUEST。
	/// </summary>
	class RequestUploadDeviceInfo : JSONTextHttpPost
	{
		//受取人。
		private ReceiveUploadDeviceInfoCallback receiver;


		/// <summary>
		///  コンストラクタ。
		/// </summary>
		public RequestUploadDeviceInfo(ReceiveUploadDeviceInfoCallback receiveCallback)
            : base(
                "report/deviceInfo", 
                makeQuery()
			)
		{
			this.receiver = receiveCallback;
		}


		/// <summary>
		/// クエリ生成。
		/// </summary>
		/// <returns>生成クエリ。</returns>
		private static NameValueCollection makeQuery()
		{
            NameValueCollection queries = new NameValueCollection()
            {
                {"ver", PrjConfig.AppVersion},
                {"device_key", DeviceKeyGenerator.GenerateFromUUID()},
                {"user_id", string.Empty},
                {"os", SystemInfo.operatingSystem},
                {"model", SystemInfo.deviceModel},
                {"memory_size",  SystemInfo.systemMemorySize.ToString()},
                {"graphic_name", SystemInfo.graphicsDeviceName},
                {"display_width", Screen.currentResolution.width.ToString()},
                {"display_height", Screen.currentResolution.height.ToString()}
			};

            // user_id is first added as an empty string and then overwritten through the indexer.
            // The indexer replaces the value instead of adding a second one, so user_id appears
            // once either way.
            NetworkSessionManager.SessionData sessionData 
                = NetworkSessionManager.LoadLastSessionData();
            if (sessionData != null)
            {
                queries["user_id"] = sessionData.UserID.ToString();
            }

            return queries;
		}


		#region HTTP-REQUEST internal
		/// <summary>
		/// 結果受信。
		/// </summary>
		/// <param name='statusCode'></param>
		/// <param name="result">レスポンスから生成したインスタンス。</param>
		/// <param name='message'>追加メッセージ。</param>
		protected override void Receive<ResultType>(
			HttpStatusCode statusCode, 
			ResultType result, 
			string message)
		{
			bool success =  statusCode == HttpStatusCode.OK;
			if(success)
			{
				try
				{
					Hashtable ht = JSONUtil.ToJSONObject(result.ToString());
					if(ht == null)
					{
						success = false;
					}
					else
					{
						// The server's own success field overrides the status check, so an OK
						// reply with "success": false reaches the callback as a failure.
						success = JSONUtil.GetBooleanFromJSON(ht, "success");
					}

				}
				catch(Exception e)
				{
					success = false;
				}


			}
			else
			{
			}
			receiver(success, statusCode);
		}
		#endregion
	}
}
