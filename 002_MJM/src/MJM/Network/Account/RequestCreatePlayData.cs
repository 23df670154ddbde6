/*
 * Sends the new account's id, password, nickname, region and every avatar part ID so the server
 * creates its play data, then reports the outcome to a callback. Enums are sent as their integer
 * values and IDs as decimal strings. Receive keeps transport success apart from the server's
 * is_success flag and also reads an optional enable_fox flag.
 */
using System;

using System.Net;

namespace MJM.Network.Account
{
	class RequestCreatePlayData : JSONTextHttpPost
	{
		#region フィールド

		ReceiveCreatePlayDataCallback receiver;

		public RequestCreatePlayData(string mjmID, string password, string nickname, Region region, CharacterAvatar avatar, ReceiveCreatePlayDataCallback receiveCallback)
			: base("account/createPlayData", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion },
						{ "mjm_id", mjmID },
						{ "password", password },
						{ "nickname", nickname },
						{ "region", ((int)region).ToString() },
						{ "character_type", ((int)avatar.Type).ToString() },
						{ "head_id", avatar.HeadItemID.ToString() },
						{ "acce_id", avatar.AcceItemID.ToString() },
						{ "face_id", avatar.FaceItemID.ToString() },
						{ "inner_id", avatar.InnerItemID.ToString() },
						{ "outer_id", avatar.OuterItemID.ToString() },
						{ "deco_id", avatar.DecoItemID.ToString() },
						{ "frame_id", avatar.FrameItemID.ToString() },
						{ "back_id", avatar.BGItemID.ToString() },
						{ "surface_id", avatar.SurfaceItemID.ToString() },
						{ "character_item_id", avatar.CharacterItemID.ToString() },
						{ "voice_item_id", avatar.VoiceItemID.ToString() }
					})
		{
			// The POST is already under way when this line runs, because the base constructor
			// starts it. Receive reaches receiver only through a task queued with
			// ApplicationServerAPI.AddMainThreadTask.
			receiver = receiveCallback;
		}
		#endregion


		#region 抽象メソッドの実装
		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType receive, string message)
		{
			bool isSuccess = (statusCode == HttpStatusCode.OK);
			bool isPlayDataCreated = false;// プレイデータが生成されたかを返すbool（プレイデータ生成に成功したのか判断に使う）
			bool isEnableFox = false;// キツネ年イベントが有効かを返すbool
			if (isSuccess)
			{
				try
				{
					var receiveJsonObject = JSONUtil.ToJSONObject(receive.ToString());
					if (receiveJsonObject == null)
					{
						isSuccess = false;
					}
					else
					{
						isPlayDataCreated = JSONUtil.GetBooleanFromJSON(receiveJsonObject, "is_success");
						// When this nullable read has no value, the flag falls back to false
						// instead of failing the whole parse.
						bool? isEnableFoxCheck = JSONUtil.NoExeption.GetBooleanFromJSON(receiveJsonObject, "enable_fox");//キツネ年イベントの有効無効
						isEnableFox = isEnableFoxCheck.HasValue ? isEnableFoxCheck.Value : false;
					}
                }
				catch (Exception)
				{
					isSuccess = false;
				}
			}
			else
			{
			}

			receiver(isSuccess, statusCode, isPlayDataCreated , isEnableFox);
		}
		#endregion

	}
}
