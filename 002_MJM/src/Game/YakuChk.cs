using System.Collections.Generic;
using MJM;

namespace NORLATEC {
	/// <summary>
	/// 役の判定: each check looks at one divided winning hand (AgariMentu: all its tiles, the
	/// head and the first tile of every set) and returns 0 when the yaku is absent, 1 for the
	/// yaku and 2 for its higher form where it has one.
	/// </summary>
	public static class YakuChk {
		/// <summary>平和: four runs.</summary>
		public static int Pinfu(AgariMentu am) {
			if (count(am.shuntu) == 4) {
				return 1;
			}
			return 0;
		}

		/// <summary>断么九: no terminal or honour tile.</summary>
		public static int Tanyao(AgariMentu am) {
			foreach (PaiNum pn in am.pais) {
				if (Utility.IS_YAOCHU_HAI(pn)) {
					return 0;
				}
			}
			return 1;
		}

		/// <summary>一盃口(1)・二盃口(2): identical concealed runs.</summary>
		public static int Iipeiko_Ryanpeiko(AgariMentu am) {
			if (am.shuntu == null) {
				return 0;
			}
			var runs = new List<PaiNum>(am.shuntu);
			runs.Sort();
			int pairs = 0;
			for (int i = 0; i + 1 < runs.Count; i++) {
				if (runs[i] == runs[i + 1]) {
					pairs++;
					i++;
				}
			}
			return pairs >= 2 ? 2 : pairs;
		}

		/// <summary>全帯(1)・純全帯(2): every set and the head hold a terminal or honour, with a run.</summary>
		public static int Chanta_Junchan(AgariMentu am) {
			if (count(am.shuntu) + count(am.chi) == 0) {
				return 0;
			}
			if (!Utility.IS_YAOCHU_HAI(am.head)) {
				return 0;
			}
			foreach (PaiNum pn in runs(am)) {
				int n = (int)pn % 10;
				if (n != 1 && n != 7) {
					return 0;
				}
			}
			foreach (PaiNum pn in sets(am)) {
				if (!Utility.IS_YAOCHU_HAI(pn)) {
					return 0;
				}
			}
			foreach (PaiNum pn in am.pais) {
				if (Utility.IS_JIHAI(pn)) {
					return 1;
				}
			}
			return 2;
		}

		/// <summary>一気通貫: 123, 456 and 789 of one suit.</summary>
		public static int Ittu(AgariMentu am) {
			var list = new List<PaiNum>(runs(am));
			for (int ofs = 0; ofs <= 20; ofs += 10) {
				if (list.Contains((PaiNum)(ofs + 1)) && list.Contains((PaiNum)(ofs + 4)) && list.Contains((PaiNum)(ofs + 7))) {
					return 1;
				}
			}
			return 0;
		}

		/// <summary>三色同順: the same run in the three suits.</summary>
		public static int San_Doujun(AgariMentu am) {
			var list = new List<PaiNum>(runs(am));
			for (int n = 1; n <= 7; n++) {
				if (list.Contains((PaiNum)n) && list.Contains((PaiNum)(10 + n)) && list.Contains((PaiNum)(20 + n))) {
					return 1;
				}
			}
			return 0;
		}

		/// <summary>対々和: four triplets or quads.</summary>
		public static int Toitoi(AgariMentu am) {
			if (count(am.shuntu) + count(am.chi) == 0) {
				return 1;
			}
			return 0;
		}

		/// <summary>三色同刻: the same triplet in the three suits.</summary>
		public static int San_Doukou(AgariMentu am) {
			var list = new List<PaiNum>(sets(am));
			for (int n = 1; n <= 9; n++) {
				if (list.Contains((PaiNum)n) && list.Contains((PaiNum)(10 + n)) && list.Contains((PaiNum)(20 + n))) {
					return 1;
				}
			}
			return 0;
		}

		/// <summary>混老頭(1)・清老頭(2): terminals and honours only.</summary>
		public static int Honrou_Chinrou(AgariMentu am) {
			bool jihai = false;
			foreach (PaiNum pn in am.pais) {
				if (!Utility.IS_YAOCHU_HAI(pn)) {
					return 0;
				}
				if (Utility.IS_JIHAI(pn)) {
					jihai = true;
				}
			}
			return jihai ? 1 : 2;
		}

		/// <summary>三暗刻(1)・四暗刻(2): concealed triplets and quads.</summary>
		public static int San_Ankou_Suu_Ankou(AgariMentu am) {
			int n = count(am.koutu) + count(am.ankan);
			if (n >= 4) {
				return 2;
			}
			return n == 3 ? 1 : 0;
		}

		/// <summary>三槓子(1)・四槓子(2)</summary>
		public static int San_Kantu_Suu_Kantu(AgariMentu am) {
			int n = count(am.kan) + count(am.ankan);
			if (n >= 4) {
				return 2;
			}
			return n == 3 ? 1 : 0;
		}

		/// <summary>小三元(1)・大三元(2)</summary>
		public static int Shousangen_Daisangen(AgariMentu am) {
			int n = 0;
			foreach (PaiNum pn in sets(am)) {
				if (Utility.IS_SANGEN_HAI(pn)) {
					n++;
				}
			}
			if (n == 3) {
				return 2;
			}
			if (n == 2 && Utility.IS_SANGEN_HAI(am.head)) {
				return 1;
			}
			return 0;
		}

		/// <summary>混一色(1)・清一色(2): one suit, with or without honours.</summary>
		public static int Honitu_Chinitu(AgariMentu am) {
			int suit = -1;
			bool jihai = false;
			foreach (PaiNum pn in am.pais) {
				if (Utility.IS_JIHAI(pn)) {
					jihai = true;
					continue;
				}
				int s = (int)pn / 10;
				if (suit < 0) {
					suit = s;
				} else if (suit != s) {
					return 0;
				}
			}
			if (suit < 0) {
				return 0;
			}
			return jihai ? 1 : 2;
		}

		/// <summary>字一色</summary>
		public static int Tuisou(AgariMentu am) {
			foreach (PaiNum pn in am.pais) {
				if (!Utility.IS_JIHAI(pn)) {
					return 0;
				}
			}
			return 1;
		}

		/// <summary>緑一色: 2, 3, 4, 6 and 8 of bamboo and the green dragon only.</summary>
		public static int Ryuisou(AgariMentu am) {
			foreach (PaiNum pn in am.pais) {
				switch (pn) {
				case PaiNum.PN_SOU_2:
				case PaiNum.PN_SOU_3:
				case PaiNum.PN_SOU_4:
				case PaiNum.PN_SOU_6:
				case PaiNum.PN_SOU_8:
				case PaiNum.PN_HATSU:
					break;
				default:
					return 0;
				}
			}
			return 1;
		}

		/// <summary>小四喜(1)・大四喜(2)</summary>
		public static int Sho4shi_Dai4shi(AgariMentu am) {
			int n = 0;
			foreach (PaiNum pn in sets(am)) {
				if (Utility.IS_KAZE_HAI(pn)) {
					n++;
				}
			}
			if (n == 4) {
				return 2;
			}
			if (n == 3 && Utility.IS_KAZE_HAI(am.head)) {
				return 1;
			}
			return 0;
		}

		/// <summary>九蓮宝燈: 1112345678999 of one suit plus one more tile of that suit.</summary>
		public static int Chu_Ren(AgariMentu am) {
			if (am.pais == null || am.pais.Count != 14) {
				return 0;
			}
			int[] nb = new int[10];
			int suit = -1;
			foreach (PaiNum pn in am.pais) {
				if (Utility.IS_JIHAI(pn)) {
					return 0;
				}
				int s = (int)pn / 10;
				if (suit < 0) {
					suit = s;
				} else if (suit != s) {
					return 0;
				}
				nb[(int)pn % 10]++;
			}
			if (nb[1] < 3 || nb[9] < 3) {
				return 0;
			}
			for (int n = 2; n <= 8; n++) {
				if (nb[n] < 1) {
					return 0;
				}
			}
			return 1;
		}

		//--------------------------------------------------
		private static int count(List<PaiNum> list) {
			return list != null ? list.Count : 0;
		}

		/// <summary>順子（暗・明）の先頭牌</summary>
		private static IEnumerable<PaiNum> runs(AgariMentu am) {
			if (am.shuntu != null) { foreach (PaiNum pn in am.shuntu) { yield return pn; } }
			if (am.chi != null) { foreach (PaiNum pn in am.chi) { yield return pn; } }
		}

		/// <summary>刻子・槓子（暗・明）の牌</summary>
		private static IEnumerable<PaiNum> sets(AgariMentu am) {
			if (am.koutu != null) { foreach (PaiNum pn in am.koutu) { yield return pn; } }
			if (am.pon != null) { foreach (PaiNum pn in am.pon) { yield return pn; } }
			if (am.kan != null) { foreach (PaiNum pn in am.kan) { yield return pn; } }
			if (am.ankan != null) { foreach (PaiNum pn in am.ankan) { yield return pn; } }
		}
	}
}
