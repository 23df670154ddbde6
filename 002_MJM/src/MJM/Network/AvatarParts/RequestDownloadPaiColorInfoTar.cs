/*
 * Downloads the pai color info for one item as a tar archive and passes its text to a callback.
 * Receive reads every entry, decodes each one as ASCII, and joins them in archive order into one
 * string. On a non-200 status or missing data the string stays empty.
 */
using System.Text;

using System.Net;
using Prj.Tar;

namespace MJM.Network.AvatarParts
{
	class RequestDownloadPaiColorInfoTar : BinaryDownloadHttpPost
	{
	    #region フィールド

		RequestDownloadPaiColorInfoTarCallback receiver;

		public RequestDownloadPaiColorInfoTar(uint itemID, RequestDownloadPaiColorInfoTarCallback receiveCallback)
			: base("avatar_parts/downloadPaiColorInfo", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion },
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
			string pai_color_info = string.Empty;
			if(isSuccess)
			{
				if (result != null)
				{
					TarFile tarFile = TarFile.Read(result as byte[]);
					foreach (TarEntry e in tarFile.Entries)
					{
						// Entries are appended with no separator, so two entries holding "ab" and
						// "cd" give "abcd".
						pai_color_info += Encoding.ASCII.GetString(e.Content);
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
			receiver(isSuccess, statusCode, pai_color_info);
		}
		#endregion
	}
}
