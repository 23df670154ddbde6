using System;
using System.Collections.Generic;

using System.Net;

namespace MJM.Network.Account
{
	class RequestFindInitAvatar : JSONTextHttpPost
	{
		#region フィールド
		ReceiveFindInitAvatarCallback receiver;
		CharacterType charaType;
		#endregion

		#region 抽象メソッドの実装
		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType receive, string message)
		{
			bool isValid = (statusCode == HttpStatusCode.OK);

			List<string> avatarImages = new List<string>();
			List<CharacterAvatar> avatars = new List<CharacterAvatar>();
			if (isValid)
			{
				try
				{
					var receiveJsonObject = receive.ToString().ToJSONObject();
					if (receiveJsonObject == null)
					{
						isValid = false;
					}
					else
					{
						// 全キャラクター全パーツアイテムを取ってくる
						var avatarList = receiveJsonObject.GetArrayFromJSON("avatars");
						foreach (System.Collections.Hashtable avatarInfo in avatarList)
						{
			                var avatar = new CharacterAvatar
			                {
			                    Type = charaType,
			                    FrameItemID = (uint)avatarInfo.GetNumberFromJSON("frame_id"),
			                    BGItemID = (uint)avatarInfo.GetNumberFromJSON("back_id"),
			                    HeadItemID = (uint)avatarInfo.GetNumberFromJSON("head_id"),
			                    AcceItemID = (uint)avatarInfo.GetNumberFromJSON("acce_id"),
			                    FaceItemID = (uint)avatarInfo.GetNumberFromJSON("face_id"),
			                    DecoItemID = (uint)avatarInfo.GetNumberFromJSON("deco_id"),
								OuterItemID = (uint)avatarInfo.GetNumberFromJSON("outer_id"),
								InnerItemID = (uint)avatarInfo.GetNumberFromJSON("inner_id"),
			                    SurfaceItemID = (uint)avatarInfo.GetNumberFromJSON("surface_id"),
			                    CharacterItemID = (uint)avatarInfo.GetNumberFromJSON("character_item_id"),
			                    VoiceItemID = (uint)avatarInfo.GetNumberFromJSON("voice_item_id")
			                };

							avatarImages.Add(avatarInfo["image"] as string);
							avatars.Add(avatar);
						}
					}
				}
				catch (Exception)
				{
					isValid = false;
				}
			}
			else
			{
			}
			// 取得したデータを渡す
			receiver(isValid, statusCode, avatarImages, avatars);
		}
		#endregion
	}
}
