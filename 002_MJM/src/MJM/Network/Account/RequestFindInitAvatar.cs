/*
 * Fetches the starting avatar choices for one character type and returns them as two parallel
 * lists: image strings, and CharacterAvatar values at the same index. Every avatar is given the
 * requested type, since the response entries carry only item IDs. A parse failure clears the
 * success flag but still hands over whatever entries were added before the failure.
 */
using System;
using System.Collections.Generic;

using System.Net;

namespace MJM.Network.Account
{
	class RequestFindInitAvatar : JSONTextHttpPost
	{
		#region フィールド
		ReceiveFindInitAvatarCallback receiver;

		public RequestFindInitAvatar(CharacterType characterType, ReceiveFindInitAvatarCallback receiveCallback)
			: base("account/findInitAvatar", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion },
						{ "character_type", ((int)characterType).ToString() }
					})
		{
			receiver = receiveCallback;
			// charaType is stored after the base constructor has started the POST. It is read only
			// in Receive, which runs from a queued main-thread task.
			charaType = characterType;
		}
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
					var receiveJsonObject = JSONUtil.ToJSONObject(receive.ToString());
					if (receiveJsonObject == null)
					{
						isValid = false;
					}
					else
					{
						// 全キャラクター全パーツアイテムを取ってくる
						var avatarList = JSONUtil.GetArrayFromJSON(receiveJsonObject, "avatars");
						// Each array element is cast to Hashtable; an element of another type
						// throws, which ends the loop through the catch below.
						foreach (System.Collections.Hashtable avatarInfo in avatarList)
						{
			                var avatar = new CharacterAvatar
			                {
			                    Type = charaType,
			                    FrameItemID = (uint)JSONUtil.GetNumberFromJSON(avatarInfo, "frame_id"),
			                    BGItemID = (uint)JSONUtil.GetNumberFromJSON(avatarInfo, "back_id"),
			                    HeadItemID = (uint)JSONUtil.GetNumberFromJSON(avatarInfo, "head_id"),
			                    AcceItemID = (uint)JSONUtil.GetNumberFromJSON(avatarInfo, "acce_id"),
			                    FaceItemID = (uint)JSONUtil.GetNumberFromJSON(avatarInfo, "face_id"),
			                    DecoItemID = (uint)JSONUtil.GetNumberFromJSON(avatarInfo, "deco_id"),
								OuterItemID = (uint)JSONUtil.GetNumberFromJSON(avatarInfo, "outer_id"),
								InnerItemID = (uint)JSONUtil.GetNumberFromJSON(avatarInfo, "inner_id"),
			                    SurfaceItemID = (uint)JSONUtil.GetNumberFromJSON(avatarInfo, "surface_id"),
			                    CharacterItemID = (uint)JSONUtil.GetNumberFromJSON(avatarInfo, "character_item_id"),
			                    VoiceItemID = (uint)JSONUtil.GetNumberFromJSON(avatarInfo, "voice_item_id")
			                };

							// The image is read with as string, so a missing or non-string value
							// adds null, and both lists keep the same length.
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
