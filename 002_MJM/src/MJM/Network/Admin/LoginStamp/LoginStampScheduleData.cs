/*
 * Holds a login stamp schedule as nested records. A schedule has a WeekAllCount and a list of
 * cards; each card has its base StampSetting and a list of ItemData entries; each of those carries
 * a URL, an ID and a MemberRank. The fields cannot be reassigned after construction, but the lists
 * they hold can still be changed in place.
 */
using System.Collections.Generic;

namespace MJM.Network.Admin.LoginStamp
{
	public class StampSetting
	{
		public readonly string Url;
		public readonly int CardID;
		public readonly MemberRank MemberRank;
		public readonly string ScheduleText;

		public StampSetting(string url, int card_id, MemberRank rank, string schedule_text)
		{
			Url = url;
			CardID = card_id;
			MemberRank = rank;
			ScheduleText = schedule_text;
		}
	};

	public class ItemData
	{
		public readonly string Url;
		public readonly int ItemSettingID;
		public readonly MemberRank MemberRank;

		public ItemData(string url, int item_setting_id, MemberRank rank)
		{
			Url = url;
			ItemSettingID = item_setting_id;
			MemberRank = rank;
		}
	};

	public class StampCardData
	{
		public readonly StampSetting BaseData;
		public readonly List<ItemData> ItemList;

		public StampCardData(StampSetting base_data,List<ItemData> item_list)
		{
			BaseData = base_data;
			ItemList = item_list;
		}
	};

	public class LoginStampScheduleData
	{
		public readonly int WeekAllCount;
		public readonly List<StampCardData> StampCardList;

		public LoginStampScheduleData(int week_all_count, List<StampCardData> stamp_card_list)
		{
			WeekAllCount = week_all_count;
			StampCardList = stamp_card_list;		
		}
	};
};
