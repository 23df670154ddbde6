/*
 * Downloads one avatar part as a tar archive, chosen by character type, item category and item ID,
 * and hands the parsed TarFile to a callback. Bytes that fail TarFile.CheckTarBytes are written to
 * the play log with the check's message and reported as a failure with a null TarFile.
 */
using System.Net;

namespace MJM.Network.AvatarParts
{
	class RequestDownloadAvatarPartsTar : BinaryDownloadHttpPost
	{
	    #region フィールド

		ReceiveDownloadAvatarPartsTarCallback receiver;

		public RequestDownloadAvatarPartsTar(CharacterType charaType, ItemCategory itemCategory, uint itemID, ReceiveDownloadAvatarPartsTarCallback receiveCallback)
			: base("avatar_parts/downloadAvatarParts", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion },
						{ "character_type", ((int)charaType).ToString() },
						{ "item_category", ((int)itemCategory).ToString() },
						{ "item_id", itemID.ToString() }
					})
		{
			receiver = receiveCallback;
		}
		#endregion

		#region 抽象メソッドの実装
		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
		{
			bool isSuccess = (statusCode == HttpStatusCode.OK);

			Prj.Tar.TarFile tarFile = null;
			if(isSuccess)
			{
				var bytes = result as byte[];
				if(result != null)
				{
					string message_;
					if(! Prj.Tar.TarFile.CheckTarBytes(bytes, out message_))
					{
						// プレイログに書き込み
						PlayLog.AppendLine("AVATAR_ERR_TAR_FILE", message_);
						PlayLog.Flush();
						isSuccess = false;
					}
					else
					{
						tarFile = Prj.Tar.TarFile.Read(bytes);
					}
				}
				else
				{
					isSuccess = false;
				}
			}
			else
			{
			}
			// tarFile is null on every failure path, including timeouts and HTTP errors, so the
			// callback can test either isSuccess or the null.
			receiver(isSuccess, statusCode, tarFile);
		}
		#endregion
	}
}
