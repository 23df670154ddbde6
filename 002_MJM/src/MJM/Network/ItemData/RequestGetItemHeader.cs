/*
 * Posts to item_data/getItemHeader for one page of one item category, together with the sort key,
 * the order and the equip-priority flag. The reply's itemList is converted by
 * ItemHeaderReceiveUtil, filtered down to treasure entries and cast to ItemHeader. The result is
 * then passed with totalCount to the callback.
 */
namespace MJM.Network.ItemData
{
	using System.Linq;

	internal class RequestGetItemHeader : JSONTextHttpPost
	{
		protected override void Receive<ResultType>(System.Net.HttpStatusCode statusCode, ResultType result, string message)
		{
			bool isSuccess = statusCode == System.Net.HttpStatusCode.OK;
			MJM.Item.ItemHeader[] items = null;
			int totalCount = 0;

			if ( isSuccess )
			{
				var jsonTable = JSONUtil.ToJSONObject(result.ToString());
				if(jsonTable == null)
				{
					isSuccess = false;
				}
				else
				{
					var itemList = JSONUtil.GetArrayFromJSON(jsonTable,"itemList");
					var itemDatas = Internal.ItemHeaderReceiveUtil.CreateTreasureDataArrayFromJSONObjectArray(itemList);

					// Keeps only entries whose ItemType TreasureUtil reports as treasure; when
					// none match, the result is an empty array.
					items = itemDatas.
						Where( 
							data =>
							{
								const bool Want = true;
								return MJM.Item.Treasure.TreasureUtil.IsTreasureWithItemHeader(data.ItemType) == Want;
							}
						).
						Select(
							data => (MJM.Item.ItemHeader)data
						).ToArray();

					// totalCount is read separately from the filtered list, so it need not equal
					// items.Length.
					totalCount = (int)JSONUtil.GetNumberFromJSON(jsonTable,"totalCount");

					if( items == null)
					{
						isSuccess = false;
					}
				}
			}
			else
			{
				//不正な応答です
			}

			receiver.Invoke(isSuccess, statusCode, totalCount, items);
		}

		private ReceiveGetItemHeaderCallback receiver;

		/// <summary>
		/// The enum values are sent as integer strings, and priority_equip is formatted by
		/// NetworkUtil.ToJsonBooleanString.
		/// </summary>
		public RequestGetItemHeader(ItemCategory itemCategory, int page, MJM.Item.ItemSort itemSort, ReceiveGetItemHeaderCallback receiveCallback)
			: base("item_data/getItemHeader", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion },
						{ "item_category", ((int)itemCategory).ToString() },
						{ "page", page.ToString() },
						{ "sort_key", ((int)itemSort.Key).ToString() }, { "order", ((int)itemSort.Order).ToString() }, { "priority_equip", NetworkUtil.ToJsonBooleanString(itemSort.PriorityEquip) }
					})
		{
			receiver = receiveCallback;
		}
	}
}
