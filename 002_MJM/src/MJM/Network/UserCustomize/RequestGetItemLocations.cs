/*
 * Retrieves the user's storage locations from "user_customize/getItemLocations". It builds one
 * ItemLocation per entry of locationList from the entry's id, location type, capacity, use count
 * and its insert and update time strings. The callback gets null for the array when the status is
 * not OK or the list itself cannot be read.
 */
using System;
using System.Net;
using System.Collections;
using System.Linq;
using MJM.Network;
using MJM.Item;


namespace MJM.Network.UserCustomize
{
    /// <summary>
    /// 保管場所リストを取得するリクエスト。
    /// </summary>
	class RequestGetItemLocations : JSONTextHttpPost
	{
        // 受取人
		private ReceiveGetItemLocationsCallback receiver;

		public RequestGetItemLocations(ReceiveGetItemLocationsCallback receiveCallback)
			: base("user_customize/getItemLocations", new System.Collections.Specialized.NameValueCollection {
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
			bool success = statusCode == HttpStatusCode.OK;
            ItemLocation[] locationArray = null;

			if (success)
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
                        ArrayList locationListJSON 
                            = JSONUtil.GetArrayFromJSON(ht, "locationList");
                        // The array is sized from the JSON list first and then filled. If an entry
                        // fails partway, the callback still receives this array, with the later
                        // slots unset and success false.
                        locationArray = new ItemLocation[locationListJSON.Count];
                        
                        for (int i = 0; i < locationArray.Count(); i++)
                        {
                            // An element that is not a JSON object becomes null here through the
                            // "as" cast instead of throwing.
                            Hashtable locationJSON = locationListJSON[i] as Hashtable;

                            // Numeric fields arrive as doubles and are narrowed by casts; for
                            // example, location_type 3.0 becomes (ItemLocationType)3 and capacity
                            // 100.0 becomes 100.
                            locationArray[i] = new ItemLocation(
                                (uint)JSONUtil.GetNumberFromJSON(locationJSON, "id"),
                                (ItemLocationType)(int)JSONUtil.GetNumberFromJSON(locationJSON, "location_type"),
                                (int)JSONUtil.GetNumberFromJSON(locationJSON, "capacity"),
                                (int)JSONUtil.GetNumberFromJSON(locationJSON, "use_count"),
                                JSONUtil.GetStringFromJSON(locationJSON, "insert_time"),
                                JSONUtil.GetStringFromJSON(locationJSON, "update_time"));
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
            receiver(success, statusCode, locationArray);
		}
		#endregion
	}
}
