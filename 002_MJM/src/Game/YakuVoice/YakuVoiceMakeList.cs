using System.Collections.Generic;
using NORLATEC;

namespace Game.YakuVoice {
	/// <summary>役の読み上げ一覧</summary>
	public class YakuVoiceMakeList {
		public List<YakuVoiceRead> YakuVoiceReadList = new List<YakuVoiceRead>();

		public YakuVoiceMakeList(List<YakuDisplayParam.AgariYaku> agariYakuList) {
		}
	}

	/// <summary>役の読み上げ一件</summary>
	public class YakuVoiceRead {
	}
}
