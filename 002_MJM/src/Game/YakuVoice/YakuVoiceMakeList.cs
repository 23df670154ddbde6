/*
 * Turns a win's yaku into read-out entries, each with its layer and voice names, plate colour, han
 * display flag and wait time; the list also totals ordinary han and names the voice for the score
 * tier.
 */
using System.Collections.Generic;
using NORLATEC;

namespace Game.YakuVoice {
	/// <summary>
	/// 役の読み上げ一覧: one entry per yaku of the win, in the order the win lists them, each with
	/// its plate, its han and how long to wait before the next one.
	/// </summary>
	public class YakuVoiceMakeList {
		public List<YakuVoiceRead> YakuVoiceReadList = new List<YakuVoiceRead>();

		public YakuVoiceMakeList(List<YakuDisplayParam.AgariYaku> agariYakuList) {
			// A null list leaves YakuVoiceReadList empty rather than throwing.
			if (agariYakuList == null) {
				return;
			}
			foreach (YakuDisplayParam.AgariYaku yaku in agariYakuList) {
				YakuVoiceReadList.Add(new YakuVoiceRead(yaku.yaku, yaku.han, yaku.yakuman));
			}
		}

		/// <summary>役満を除いた飜の合計</summary>
		public int GetTotalHan() {
			int total = 0;
			foreach (YakuVoiceRead read in YakuVoiceReadList) {
				// Yakuman entries are skipped: for entries of 1 han, 2 han and one yakuman the
				// total is 3.
				if (read.Yakuman == 0) {
					total += read.Han;
				}
			}
			return total;
		}

		/// <summary>満貫以上の読み上げ（満貫未満は空）</summary>
		public string GetManganVoice(ManganNum manganNum) {
			if (manganNum == ManganNum.MN_NULL) {
				return string.Empty;
			}
			// Drops the first three characters of the enum name, a prefix like the one in MN_NULL,
			// so the voice is VOICE_ followed by the rest.
			return "VOICE_" + manganNum.ToString().Substring(3);
		}
	}

	/// <summary>役の読み上げ一件</summary>
	public class YakuVoiceRead {
		/// <summary>次の役までの待ち時間（秒）</summary>
		private const float WAIT_SEC = 1.0f;
		private const float WAIT_SEC_YAKUMAN = 2.0f;

		public YakuName YakuName { get; private set; }
		public int Han { get; private set; }
		public int Yakuman { get; private set; }
		public string LayerName { get; private set; }
		public string VoiceName { get; private set; }
		public YakuPlate Plate { get; private set; }
		public bool IsDispHanFlag { get; private set; }
		public float WaitSec { get; private set; }

		public YakuVoiceRead(YakuName yakuName, int han, int yakuman) {
			// The enum name minus its three-character prefix: YN_NAGASHI_MANGAN gives layer
			// NAGASHI_MANGAN and voice VOICE_NAGASHI_MANGAN.
			string name = yakuName.ToString().Substring(3);
			YakuName = yakuName;
			Han = han;
			Yakuman = yakuman;
			LayerName = name;
			VoiceName = "VOICE_" + name;
			Plate = plateOf(han, yakuman);
			// Yakuman entries never show han, whatever IsDispHan says of the name.
			IsDispHanFlag = yakuman == 0 && IsDispHan(yakuName);
			WaitSec = yakuman > 0 ? WAIT_SEC_YAKUMAN : WAIT_SEC;
		}

		/// <summary>飜を表示する役か（流し満貫と役満は表示しない）</summary>
		public static bool IsDispHan(YakuName yakuName) {
			if (yakuName == YakuName.YN_NAGASHI_MANGAN) {
				return false;
			}
			// Relies on every yakuman name sorting at or after YakuNameBorder.YN_YAKUMAN in the
			// enum.
			return (int)yakuName < (int)YakuNameBorder.YN_YAKUMAN;
		}

		public string GetInfoString() {
			return string.Format("{0} han:{1} yakuman:{2} plate:{3} wait:{4}", YakuName, Han, Yakuman, Plate, WaitSec);
		}

		/// <summary>
		/// Yakuman wins over han; otherwise 0 or 1 han is BLUE, 2 GREEN, 3 YELLOW, 4 or 5 ORANGE
		/// and 6 or more RED, so 5 han gives ORANGE.
		/// </summary>
		private static YakuPlate plateOf(int han, int yakuman) {
			if (yakuman > 0) { return YakuPlate.RAINBOW; }
			if (han >= 6) { return YakuPlate.RED; }
			if (han >= 4) { return YakuPlate.ORANGE; }
			if (han == 3) { return YakuPlate.YELLOW; }
			if (han == 2) { return YakuPlate.GREEN; }
			return YakuPlate.BLUE;
		}
	}
}
