/*
 * Reads the user's equipped BGM sets from "user_customize/getUserEquipBgm". Each entry of
 * equipBgmList becomes a Sound.BgmSetList holding two item IDs, one for BGM_DEFAULT and one for
 * REACH_DEFAULT.
 */
using System;
using System.Net;
using System.Collections;
using System.Linq;
using MJM.Network;

namespace MJM.Network.UserCustomize
{
    /// <summary>
	/// ユーザーの装着BGMリスト取得リクエスト。
	/// </summary>
	class RequestGetUserEquipBgm : JSONTextHttpPost
    {
        // 受取人
        private ReceiveGetUserEquipBgmCallback receiver;

        public RequestGetUserEquipBgm(ReceiveGetUserEquipBgmCallback receiveCallback)
        	: base("user_customize/getUserEquipBgm", new System.Collections.Specialized.NameValueCollection {
        			{ "ver", PrjConfig.AppVersion }
        		})
        {
        	receiver = receiveCallback;
        }

        #region HTTP-REQUEST internal
        /// <summary>
		/// 結果受信。
		/// </summary>
		/// <param name='statusCode'></param>
		/// <param name="result">レスポンスから生成したインスタンス。</param>
		/// <param name='message'>追加メッセージ。</param>
		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
		{
			bool success =  statusCode == HttpStatusCode.OK;
            Sound.BgmSetList[] itemArray = null;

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
                        ArrayList bgmListJSON = JSONUtil.GetArrayFromJSON(ht, "equipBgmList");

                        // The array is sized before it is filled, so a failure on a later entry
                        // leaves it partly filled while success becomes false.
                        itemArray = new Sound.BgmSetList[bgmListJSON.Count];
                        for (int i = 0; i < itemArray.Count(); i++)
                        {
                            Hashtable bgmSetListJSON = bgmListJSON[i] as Hashtable;

                            itemArray[i] = new Sound.BgmSetList();
                            // The numbers arrive as doubles and are cast to uint; for example,
                            // bgm_default 501.0 sets item ID 501 for BGM_DEFAULT.
                            itemArray[i].setItemID(Sound.BgmKind.BGM_DEFAULT, (uint)JSONUtil.GetNumberFromJSON(bgmSetListJSON, "bgm_default"));
                            itemArray[i].setItemID(Sound.BgmKind.REACH_DEFAULT, (uint)JSONUtil.GetNumberFromJSON(bgmSetListJSON, "reach_default"));
                        }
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
            // The callback gets null for the array when the status is not OK or the body does not
            // parse.
            receiver(success, statusCode, itemArray);
		}
		#endregion
	}
}
