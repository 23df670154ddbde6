using System.Net;
using System.Collections.Generic;
using MJM;
using MJM.Banner;

namespace MJM.Network.Config {
	//=========================================================
	public delegate void ReceiveBannerSettingCallback (
		bool success,       //成功フラグ
		HttpStatusCode statusCode,  // HTTPステータスコード
		List<BannerInfo> bannerInfoList);
}
