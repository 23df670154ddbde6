/*
 * Immutable holder for the special mode list, the menu button file, the delivery file and the
 * ranking URL. ToString renders them as a JSON-like object with the list in brackets.
 */
using MJM.SpMode;

namespace MJM.Network.Playdata
{
	public class SpecialModeSetting
	{
		public readonly SpecialModeData[] ModeDataList;
		public readonly string MainMenuButtonFileName;
		public readonly string DeliveryFileName;
		public readonly string RankingURL;


		public SpecialModeSetting(SpecialModeData[] dataArray, string mainMenuButtonFileName, string deliveryFileName, string rankingURL)
		{
			// The array is stored by reference, so later changes the caller makes to it show
			// through ModeDataList.
			this.ModeDataList = dataArray;
			this.MainMenuButtonFileName = mainMenuButtonFileName;
			this.DeliveryFileName = deliveryFileName;
			this.RankingURL = rankingURL;
		}


		public override string ToString()
		{
			string modeDataToString = string.Format("[{0}]", PrjStringUtil.ConcatWithDelimiter<SpecialModeData>(this.ModeDataList, ", "));
			return string.Format("{{\"special_mode_list\":{0}, \"main_button_file_name\":\"{1}\", \"delivery_file_name\":\"{2}\", \"special_mode_ranking_url\":\"{3}\"}}", modeDataToString, this.MainMenuButtonFileName, this.DeliveryFileName, this.RankingURL);
		}
	}
}
