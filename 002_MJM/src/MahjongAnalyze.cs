/*
 * Scores Japanese mahjong hands and works out how far a hand is from ready, both in plain
 * synchronous calls and in per-frame time-sliced steps. Each NorlatecSubAgariCheck_* method tests
 * one yaku against a NorlatecAgariCheck snapshot and appends it to an AgariResult.
 * NorlatecSubAgariCheck fills that snapshot from the table state and one hand division, runs every
 * checker for each feasible wait shape, adds fu and keeps the best score.
 * NorlatecSubAgariPatternSearch groups those best results by winning tile into AgariPatternBase
 * lists, which the shanten routines build for every tile that completes a ready hand. The *_Fast
 * win checks read the patterns stored in a ShantenWork and adjust them for situational yaku, dora
 * and furiten, so that ShantenWork must be filled first.
 */
using System.Collections.Generic;

/// <summary>
/// Holds no per-instance state: each call works on the objects passed in, and the step methods keep
/// their progress inside the ShantenWork or ReachAnkanWork they receive, so one instance can serve
/// several hands.
/// </summary>
public class MahjongAnalyze {

	public static bool debug_fu;

	public MahjongAnalyze() {
	}

	/// <summary>
	/// Reach and double reach count only for a closed hand. Returns 2 for double reach, 1 for reach
	/// and 0 otherwise, and registers the yaku only when ar is non-null, so the same call also
	/// works as a pure test.
	/// </summary>
	public int NorlatecSubAgariCheck_Reach_WReach(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (!check.isMenzen) {
			return (result);
		}

		if (check.isReach) {
			if (check.isWReach) {
				result = 2;
			} else {
				result = 1;
			}
		}

		if (result > 0 && ar != null) {
			if (result == 2) {
				ar.AddYaku(NORLATEC.YakuName.YN_W_REACH, 2, "Wリーチ ", "W_REACH ");
			} else {
				ar.AddYaku(NORLATEC.YakuName.YN_REACH, 1, "リーチ ", "REACH ");
			}
		}

		return (result);
	}

	/// <summary>
	/// Ippatsu needs a closed hand in reach with the ippatsu flag set. Under the deflation rule the
	/// method still returns 1 but adds no yaku, so anything that reads only ar sees no ippatsu.
	/// </summary>
	int NorlatecSubAgariCheck_Ippatu(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (!check.isMenzen) {
			return (result);
		}

		if (check.isReach) {
			if (check.isReachIppatu) {
				result = 1;
			}
		}

		if (result > 0 && ar != null) {
			if (!MJM.GameModeUtil.IsDeflationRule()){
				ar.AddYaku(NORLATEC.YakuName.YN_IPPATSU, 1, "一発 ", "IPPATSU ");
			}
		}

		return (result);
	}

	/// <summary>
	/// Closed self-draw: returns 1 when the win type is TUMO on a closed hand, else 0.
	/// </summary>
	int NorlatecSubAgariCheck_Tumo(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (!check.isMenzen) {
			return (result);
		}

		if (check.a_type == NORLATEC.AgariType.TUMO) {
			result = 1;
		}

		if (result > 0 && ar != null) {
			ar.AddYaku(NORLATEC.YakuName.YN_TUMO, 1, "門前清模和 ", "TUMO ");
		}

		return (result);
	}

	/// <summary>
	/// Pinfu passes only a standard four-sets-and-pair division that is closed, won on a two-sided
	/// wait and accepted by YakuChk.Pinfu, and whose pair is not a value tile: not the round wind,
	/// not the seat wind, not a dragon. The first failing test returns 0 at once.
	/// </summary>
	public int NorlatecSubAgariCheck_Pinfu(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (check.d_type != NORLATEC.DivType.NORMAL) {
			return (result);
		}

		if (!check.isMenzen) {
			return (result);
		}

		if (check.m_type != NORLATEC.MachiType.RYANMEN) {
			return (result);
		}

		if (NORLATEC.YakuChk.Pinfu(check.am) == 0) {

			return (result);
		}
		if (check.am.head == NORLATEC.Utility.GET_KAZE_PAI(check.baKaze)) {
			return (result);
		}
		if (check.am.head == NORLATEC.Utility.GET_KAZE_PAI(check.myKaze)) {
			return (result);
		}
		if (NORLATEC.Utility.IS_SANGEN_HAI(check.am.head)) {
			return (result);
		}
        // In three-player play north also counts as a value tile for the pair test, matching the
        // Yakuhai checker, which scores a north triplet there.
        if (Game.Rule.GetPlayers() == 3 && check.am.head == MJM.PaiNum.PN_PEI) {
            return 0;
        }

        result = 1;

		if (result > 0 && ar != null) {
			ar.AddYaku(NORLATEC.YakuName.YN_PINFU, 1, "平和 ", "PINFU ");
		}

		return (result);
	}

	/// <summary>
	/// Under the rule that bars open tanyao, only closed hands qualify. The thirteen-orphans
	/// division is excluded before YakuChk.Tanyao sees it, and whatever YakuChk.Tanyao returns
	/// becomes the result.
	/// </summary>
	public int NorlatecSubAgariCheck_Tanyao(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (MJM.GameModeUtil.IsKuitanNashiRule() && !check.isMenzen) {
			return (0);
		}

		if (check.d_type == NORLATEC.DivType.KOKUSHI) {
			return(0);
		}
		result = NORLATEC.YakuChk.Tanyao (check.am);

		if (result > 0 && ar != null) {
			ar.AddYaku (NORLATEC.YakuName.YN_TANYAO, 1, "断公 ", "TANYAO ");
		}

		return (result);
	}

	/// <summary>
	/// Closed standard hands only. YakuChk returns 2 for two pairs of identical sequences,
	/// registered at 3, and 1 for a single pair, registered at 1.
	/// </summary>
	int NorlatecSubAgariCheck_Iipeiko_Ryanpeiko(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (check.d_type != NORLATEC.DivType.NORMAL) {
			return (result);
		}
		if (!check.isMenzen) {
			return (result);
		}

		result = NORLATEC.YakuChk.Iipeiko_Ryanpeiko (check.am);
		if (result > 0 && ar != null) {
			if (result == 2) {
				ar.AddYaku (NORLATEC.YakuName.YN_RYANPEIKOU, 3, "二盃口 ", "RYANPEIKOU ");
			} else {
				ar.AddYaku (NORLATEC.YakuName.YN_IIPEIKOU, 1, "一盃口 ", "IIPEIKOU ");
			}
		}

		return (result);
	}

	/// <summary>
	/// Counts dora over every tile in am.pais. Each tile is compared with every entry of omo_dora
	/// and ura_dora, so a tile that matches two entries counts twice. The totals build up in ar's
	/// counters, not in locals.
	/// </summary>
	int NorlatecSubAgariCheck_Dora(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;
		int nb_dora = 0;

		for (int i = 0; i < check.am.pais.Count; i++) {
			for (int j = 0; j < check.omo_dora.Count; j++) {
				if (check.am.pais [i] == check.omo_dora [j]) {
					ar.nb_omo_dora++;
				}
			}
			for (int j = 0; j < check.ura_dora.Count; j++) {
				if (check.am.pais [i] == check.ura_dora [j]) {
					ar.nb_ura_dora++;
				}
			}
		}

		// Red fives were already counted while the snapshot was built, so this only copies that
		// total.
		ar.nb_aka_dora = check.aka;

		// Hidden dora are zeroed after counting when the hand is not in reach or the deflation
		// rule is on, so they never reach the sum below.
		if (!check.isReach || MJM.GameModeUtil.IsDeflationRule()) {
			ar.nb_ura_dora = 0;
		}

		// Example: two omo_dora hits, one ura_dora hit under reach and one red five give a single
		// DORA entry worth 4, labelled "DORA4 ".
		nb_dora += ar.nb_omo_dora;
		nb_dora += ar.nb_ura_dora;
		nb_dora += ar.nb_aka_dora;

		if (nb_dora > 0) {
			result = nb_dora;
		}

		if (result > 0 && ar != null) {
			ar.AddYaku (NORLATEC.YakuName.YN_DORA, nb_dora, "ドラ" + nb_dora.ToString() + " ", "DORA" + nb_dora.ToString() + " ");
		}

		return (result);
	}

	/// <summary>
	/// Seven pairs depends only on the division type and is registered at 2.
	/// </summary>
	int NorlatecSubAgariCheck_Chitoi(NorlatecAgariCheck check, NORLATEC.AgariResult ar)
	{
		int result = 0;

		if (check.d_type != NORLATEC.DivType.CHITOI) {
			return(0);
		}

		result = 1;
		if (result > 0 && ar != null)
		{
			ar.AddYaku(NORLATEC.YakuName.YN_CHITOI, 2, "七対子 ", "CHITOI ");
		}

		return(result);
	}

	/// <summary>
	/// For each honor tile from PN_TON upward, works out what a set of it is worth: 1 for a dragon,
	/// and 1 for each match with the round wind and the seat wind. A seat-east player in an east
	/// round therefore gets 2 for east.
	/// </summary>
	int NorlatecSubAgariCheck_Yakuhai(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (check.d_type != NORLATEC.DivType.NORMAL) {
			return (0);
		}

		for (MJM.PaiNum pn = MJM.PaiNum.PN_TON; pn < MJM.PaiNum.PN_PAI_MAX; pn++) {
			int nb_mentsu_yaku = 0;
			int nb_mentsu = 0;

			if (NORLATEC.Utility.IS_SANGEN_HAI (pn)) {
				nb_mentsu_yaku = 1;
			} else {
				if (NORLATEC.Utility.GET_KAZE_PAI (check.baKaze) == pn) {
					nb_mentsu_yaku++;
				}
				if (NORLATEC.Utility.GET_KAZE_PAI (check.myKaze) == pn) {
					nb_mentsu_yaku++;
				}
                // In three-player play north is always worth exactly 1, replacing the wind tally.
                if (Game.Rule.GetPlayers() == 3 && pn == MJM.PaiNum.PN_PEI)
                {
                    nb_mentsu_yaku = 1;
                }
            }
			if (nb_mentsu_yaku == 0) {
				continue;
			}

			// Concealed triplets, concealed quads, open quads and pons all count as a set of the
			// tile.
			for (int i = 0; i < check.am.koutu.Count; i++) {
				if (check.am.koutu [i] == pn) {
					nb_mentsu++;
				}
			}

			for (int i = 0; i < check.am.ankan.Count; i++) {
				if (check.am.ankan [i] == pn) {
					nb_mentsu++;
				}
			}

			for (int i = 0; i < check.am.kan.Count; i++) {
				if (check.am.kan [i] == pn) {
					nb_mentsu++;
				}
			}

			for (int i = 0; i < check.am.pon.Count; i++) {
				if (check.am.pon [i] == pn) {
					nb_mentsu++;
				}
			}

			if (nb_mentsu > 1) {
				nb_mentsu = 0;
			}

			// Each scoring honor becomes its own yaku entry with no label text, and the return
			// value is the sum of their han.
			if (nb_mentsu > 0 && ar != null) {
				result += nb_mentsu_yaku;

				switch (pn) {
				case MJM.PaiNum.PN_HAKU:
					ar.AddYaku (NORLATEC.YakuName.YN_HAKU, nb_mentsu_yaku, null, null);
					break;
				case MJM.PaiNum.PN_HATSU:
					ar.AddYaku (NORLATEC.YakuName.YN_HATSU, nb_mentsu_yaku, null, null);
					break;
				case MJM.PaiNum.PN_CHUN:
					ar.AddYaku (NORLATEC.YakuName.YN_CHUN, nb_mentsu_yaku, null, null);
					break;
				case MJM.PaiNum.PN_TON:
					ar.AddYaku (NORLATEC.YakuName.YN_TON, nb_mentsu_yaku, null, null);
					break;
				case MJM.PaiNum.PN_NAN:
					ar.AddYaku (NORLATEC.YakuName.YN_NAN, nb_mentsu_yaku, null, null);
					break;
				case MJM.PaiNum.PN_SHA:
					ar.AddYaku (NORLATEC.YakuName.YN_SHA, nb_mentsu_yaku, null, null);
					break;
				case MJM.PaiNum.PN_PEI:
					ar.AddYaku (NORLATEC.YakuName.YN_PEI, nb_mentsu_yaku, null, null);
					break;
				}
			}
		}

		return (result);
	}

	/// <summary>
	/// Standard division only. YakuChk gives 2 for junchan and 1 for chanta, and each is worth one
	/// more han when closed: junchan 3 or 2, chanta 2 or 1.
	/// </summary>
	int NorlatecSubAgariCheck_Chanta_Junchan(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (check.d_type != NORLATEC.DivType.NORMAL) {
			return (0);
		}

		result = NORLATEC.YakuChk.Chanta_Junchan (check.am);

		if (result > 0 && ar != null) {
			if (result == 2) {
                if (check.isMenzen) {
                    ar.AddYaku(NORLATEC.YakuName.YN_JUNCHAN, 3, "純全帯 ", "JUNCHAN ");
                }
                else
                {
                    ar.AddYaku(NORLATEC.YakuName.YN_JUNCHAN, 2, "純全帯 ", "JUNCHAN ");
                }
			} else {
                if (check.isMenzen)
                {
                    ar.AddYaku(NORLATEC.YakuName.YN_CHANTA, 2, "全帯 ", "CHANTA ");
                }
                else
                {
                    ar.AddYaku(NORLATEC.YakuName.YN_CHANTA, 1, "全帯 ", "CHANTA ");
                }
			}
		}

		return (result);
	}

	/// <summary>
	/// Straight: 2 han closed, 1 open, standard division only.
	/// </summary>
	int NorlatecSubAgariCheck_Ittu(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (check.d_type != NORLATEC.DivType.NORMAL) {
			return (0);
		}

		result = NORLATEC.YakuChk.Ittu (check.am);

		if (result > 0 && ar != null) {
            if (check.isMenzen)
            {
                ar.AddYaku(NORLATEC.YakuName.YN_ITTSU, 2, "一気通貫 ", "ITTSU ");
            }
            else
            {
                ar.AddYaku(NORLATEC.YakuName.YN_ITTSU, 1, "一気通貫 ", "ITTSU ");
            }
		}

		return (result);
	}

	/// <summary>
	/// Three-colour sequences from YakuChk.San_Doujun: 2 closed, 1 open, registered as YN_3_DOUJUN.
	/// </summary>
	int NorlatecSubAgariCheck_3_Doujun(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (check.d_type != NORLATEC.DivType.NORMAL) {
			return (0);
		}

		result = NORLATEC.YakuChk.San_Doujun (check.am);

		if (result > 0 && ar != null) {
            if (check.isMenzen)
            {
                ar.AddYaku(NORLATEC.YakuName.YN_3_DOUJUN, 2, "三色同刻 ", "3_DOUJUN ");
            }
            else
            {
                ar.AddYaku(NORLATEC.YakuName.YN_3_DOUJUN, 1, "三色同刻 ", "3_DOUJUN ");
            }
		}

		return (result);
	}

	/// <summary>
	/// All triplets: standard division only, fixed at 2.
	/// </summary>
	int NorlatecSubAgariCheck_Toitoi(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (check.d_type != NORLATEC.DivType.NORMAL) {
			return (0);
		}

		result = NORLATEC.YakuChk.Toitoi (check.am);

		if (result > 0 && ar != null) {
			ar.AddYaku (NORLATEC.YakuName.YN_TOITOI, 2, "対々和 ", "TOITOI ");
		}

		return (result);
	}

	/// <summary>
	/// Three-colour triplets: standard division only, fixed at 2.
	/// </summary>
	int NorlatecSubAgariCheck_3_Doukou(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (check.d_type != NORLATEC.DivType.NORMAL) {
			return (0);
		}

		result = NORLATEC.YakuChk.San_Doukou (check.am);

		if (result > 0 && ar != null) {
			ar.AddYaku (NORLATEC.YakuName.YN_3_DOUKOU, 2, "三色同刻 ", "3_DOUKOU ");
		}

		return (result);
	}

	/// <summary>
	/// Checked for every division except thirteen orphans, so seven pairs can score it. A result of
	/// 2 means only terminals and is passed as 13; a result of 1 means terminals mixed with honors
	/// and is worth 2.
	/// </summary>
	int NorlatecSubAgariCheck_Honrou_Chinrou(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (check.d_type == NORLATEC.DivType.KOKUSHI) {
			return (0);
		}

		result = NORLATEC.YakuChk.Honrou_Chinrou (check.am);

		if (result > 0 && ar != null) {
			if (result == 2) {
				ar.AddYaku (NORLATEC.YakuName.YN_CHIN_ROUTOU, 13, "清老頭 ", "CHINROUTOU ");
			} else {
				ar.AddYaku (NORLATEC.YakuName.YN_HONROU, 2, "混老頭 ", "HONROU ");
			}
		}

		return (result);
	}

	/// <summary>
	/// A result of 2 is four concealed triplets, split by wait shape: a single-tile wait gets its
	/// own entry. A result of 1 is three concealed triplets at 2. On a ron with a two-pair wait,
	/// NorlatecSubAgariCheck moves the completed triplet out of koutu before this runs.
	/// </summary>
	int NorlatecSubAgariCheck_3_Ankou_4_Ankou(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (check.d_type != NORLATEC.DivType.NORMAL) {
			return (0);
		}

		result = NORLATEC.YakuChk.San_Ankou_Suu_Ankou (check.am);

		if (result > 0 && ar != null) {
			if (result == 2) {
				if (check.m_type == NORLATEC.MachiType.TANKI) {
					ar.AddYaku (NORLATEC.YakuName.YN_4_ANKOU_TANKI, 13, "四暗刻単騎待ち ", "4_ANKOU_TANKI ");
				} else {
					ar.AddYaku (NORLATEC.YakuName.YN_4_ANKOU, 13, "四暗刻 ", "4_ANKOU ");
				}
			} else {
				ar.AddYaku (NORLATEC.YakuName.YN_3_ANKOU, 2, "三暗刻 ", "3_ANKOU ");
			}
		}

		return (result);
	}

	/// <summary>
	/// Four quads is passed as 13 when YakuChk returns 2; three quads is worth 2 when it returns 1.
	/// </summary>
	int NorlatecSubAgariCheck_3_Kantu_4_Kantu(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (check.d_type != NORLATEC.DivType.NORMAL) {
			return (0);
		}

		result = NORLATEC.YakuChk.San_Kantu_Suu_Kantu (check.am);

		if (result > 0 && ar != null) {
			if (result == 2) {
				ar.AddYaku (NORLATEC.YakuName.YN_4_KANTU, 13, "四槓子 ", "4_KANTU ");
			} else {
				ar.AddYaku (NORLATEC.YakuName.YN_3_KANTU, 2, "三槓子 ", "3_KANTU ");
			}
		}

		return (result);
	}

	/// <summary>
	/// Big three dragons when YakuChk returns 2, passed as 13; little three dragons when it returns
	/// 1, worth 2.
	/// </summary>
	int NorlatecSubAgariCheck_Shousangen_Daisangen(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (check.d_type != NORLATEC.DivType.NORMAL) {
			return (0);
		}

		result = NORLATEC.YakuChk.Shousangen_Daisangen (check.am);

		if (result > 0 && ar != null) {
			if (result == 2) {
				ar.AddYaku (NORLATEC.YakuName.YN_DAI_3_GEN, 13, "大三元 ", "DAI_3_GEN ");
			} else {
				ar.AddYaku (NORLATEC.YakuName.YN_SHOUSANGEN, 2, "小三元 ", "SHOUSANGEN ");
			}
		}

		return (result);
	}

	/// <summary>
	/// Applies to any division. Full flush is 6 closed and 5 open; half flush is 3 closed and 2
	/// open.
	/// </summary>
	int NorlatecSubAgariCheck_Honitu_Chinitu(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		result = NORLATEC.YakuChk.Honitu_Chinitu (check.am);

		if (result > 0 && ar != null) {
			if (result == 2) {
				if (check.isMenzen) {
					ar.AddYaku (NORLATEC.YakuName.YN_CHINITU, 6, "清一色 ", "CHINITU ");
				} else {
					ar.AddYaku (NORLATEC.YakuName.YN_CHINITU, 5, "清一色 ", "CHINITU ");
				}
			} else {
				if (check.isMenzen) {
					ar.AddYaku (NORLATEC.YakuName.YN_HONITU, 3, "混一色 ", "HONITU ");
				} else {
					ar.AddYaku (NORLATEC.YakuName.YN_HONITU, 2, "混一色 ", "HONITU ");
				}
			}
		}

		return (result);
	}

	/// <summary>
	/// All honors has no division filter, so seven pairs made of honors also qualifies.
	/// </summary>
	int NorlatecSubAgariCheck_Tuisou(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		result = NORLATEC.YakuChk.Tuisou (check.am);

		if (result > 0 && ar != null) {
			ar.AddYaku (NORLATEC.YakuName.YN_TUISOU, 13, "字一色 ", "TUISOU ");
		}

		return (result);
	}

	/// <summary>
	/// All green is taken straight from YakuChk.Ryuisou and passed as 13.
	/// </summary>
	int NorlatecSubAgariCheck_Ryuisou(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		result = NORLATEC.YakuChk.Ryuisou (check.am);

		if (result > 0 && ar != null) {
			ar.AddYaku (NORLATEC.YakuName.YN_RYUISOU, 13, "緑一色 ", "RYUISOU ");
		}

		return (result);
	}

	/// <summary>
	/// Both four-winds forms are passed as 13, with the big form chosen when YakuChk returns 2.
	/// </summary>
	int NorlatecSubAgariCheck_Sho4shi_Dai4shi(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		result = NORLATEC.YakuChk.Sho4shi_Dai4shi (check.am);

		if (result > 0 && ar != null) {
			if (result == 2) {
				ar.AddYaku (NORLATEC.YakuName.YN_DAI_4_SHI, 13, "大四喜和 ", "DAI_4_SHI ");
			} else {
				ar.AddYaku (NORLATEC.YakuName.YN_SHO_4_SHI, 13, "小四喜和 ", "SHO_4_SHI ");
			}
		}

		return (result);
	}

	/// <summary>
	/// Nine gates needs a closed standard hand with no concealed quad that YakuChk.Chu_Ren accepts.
	/// The number of copies of the winning tile in the hand then picks the form.
	/// </summary>
	int NorlatecSubAgariCheck_9_Ren(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (check.d_type != NORLATEC.DivType.NORMAL) {
			return (0);
		}

		if (!check.isMenzen) {
			return (0);
		}
		if (check.am.ankan != null && check.am.ankan.Count > 0) {
			return (0);
		}
		result = NORLATEC.YakuChk.Chu_Ren (check.am);

		if (result != 0) {
			int nb_pai = 0;
			// Two or four copies mean the nine-sided form: 1112345678999 won on 5 holds two 5s,
			// and won on 1 holds four 1s. One or three copies keep the plain form, and any other
			// count rejects the hand.
			for (int i = 0; i < check.am.pais.Count; i++) {
				if (check.am.pais [i] == check.a_pai) {
					nb_pai++;
				}
			}
			if ((nb_pai == 1) || (nb_pai == 3)) {
			} else if ((nb_pai == 2) || (nb_pai == 4)) {
				result = 2;
			} else {
				return (0);
			}
		}

		if (result > 0 && ar != null) {
			if (result == 2) {
				ar.AddYaku (NORLATEC.YakuName.YN_9_REN_9_MACHI, 13, "九蓮宝燈９面待ち ", "9_REN_9_MACHI ");
			} else {
				ar.AddYaku (NORLATEC.YakuName.YN_9_REN, 13, "九蓮宝燈 ", "9_REN ");
			}
		}

		return (result);
	}

	/// <summary>
	/// Thirteen orphans: if the winning tile appears twice it formed the pair, and the code treats
	/// that as the thirteen-sided wait. If it appears once it is the plain form; any other count
	/// returns 0.
	/// </summary>
	int NorlatecSubAgariCheck_Kokushi(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (check.d_type != NORLATEC.DivType.KOKUSHI) {
			return (0);
		}
		result = 1;

		int nb_pai = 0;
		for (int i = 0; i < check.am.pais.Count; i++) {
			if (check.am.pais [i] == check.a_pai) {
				nb_pai++;
			}
		}
		if ((nb_pai == 1)) {
		} else if ((nb_pai == 2)) {
			result = 2;
		} else {
			return (0);
		}

		if (result > 0 && ar != null) {
			if (result == 2) {
				ar.AddYaku (NORLATEC.YakuName.YN_KOKUSHI_13_MEN, 13, "国士無双１３面待ち ", "KOKUSHI_13_MEN ");
			} else {
				ar.AddYaku (NORLATEC.YakuName.YN_KOKUSHI, 13, "国士無双 ", "KOKUSHI ");
			}
		}

		return (result);
	}

	/// <summary>
	/// Tenhou: a self-draw by the east seat with no calls and none of this player's own discards
	/// yet.
	/// </summary>
	int NorlatecSubAgariCheck_Tenhou(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (check.a_type != NORLATEC.AgariType.TUMO) {
			return (0);
		}
		if (check.myKaze != NORLATEC.MahjongDefine.Kaze.Ton) {
			return (0);
		}
		if (check.isNaki) {
			return (0);
		}
		if (check.my_sutehai != 0) {
			return (0);
		}
		result = 1;

		if (result > 0 && ar != null) {
			ar.AddYaku (NORLATEC.YakuName.YN_TEN_HOU, 13, "天和 ", "TEN_HOU ");
		}

		return (result);
	}

	/// <summary>
	/// Chihou: the same tests as Tenhou, but for a seat other than east.
	/// </summary>
	int NorlatecSubAgariCheck_Chihou(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

		if (check.a_type != NORLATEC.AgariType.TUMO) {
			return (0);
		}
		if (check.myKaze == NORLATEC.MahjongDefine.Kaze.Ton) {
			return (0);
		}
		if (check.isNaki) {
			return (0);
		}
		if (check.my_sutehai != 0) {
			return (0);
		}
		result = 1;

		if (result > 0 && ar != null) {
			ar.AddYaku (NORLATEC.YakuName.YN_CHI_HOU, 13, "地和 ", "CHI_HOU ");
		}

		return (result);
	}

	/// <summary>
	/// Renhou is disabled when GameModeUtil.IsMLeagueRule() is true. Otherwise it needs a ron by a
	/// non-east seat before any call or own discard, and it is registered at 8.
	/// </summary>
	int NorlatecSubAgariCheck_Renhou(NorlatecAgariCheck check, NORLATEC.AgariResult ar) {
		int result = 0;

        if (MJM.GameModeUtil.IsMLeagueRule()) {
            return (0);
        }
		if (check.a_type != NORLATEC.AgariType.RON) {
			return (0);
		}
		if (check.myKaze == NORLATEC.MahjongDefine.Kaze.Ton) {
			return (0);
		}
		if (check.isNaki) {
			return (0);
		}
		if (check.my_sutehai != 0) {
			return (0);
		}
		result = 1;

		if (result > 0 && ar != null) {
			ar.AddYaku (NORLATEC.YakuName.YN_REN_HOU, 8, "人和 ", "REN_HOU ");
		}

		return (result);
	}

	/// <summary>
	/// Scores every complete division of a hand that already holds the winning tile pai, then
	/// merges the best result into apb's pattern list for this win type.
	/// </summary>
	void NorlatecSubAgariPatternSearch(Game.Bakyou bakyou, NORLATEC.AgariType a_type, MJM.PaiNum pai, NORLATEC.DivTehai div_tehai, NORLATEC.AgariPatternBase apb, bool debug = false) {
		NORLATEC.AgariResult ar_max = new NORLATEC.AgariResult();
		NORLATEC.AgariResult ar_work = new NORLATEC.AgariResult();

		// Only divisions with shanten -1, meaning complete, are scored. ar_work is cleared and
		// reused for each one.
		for (int i = 0; i < div_tehai.div_work.Count; i++) {
			NORLATEC.DivWork div_work = div_tehai.div_work [i];

            if (div_work.shanten != -1) {
                continue;
            }

			ar_work.Clear();
			NorlatecSubAgariCheck (bakyou, div_tehai.org_tehai, a_type, pai, div_work, ar_work, null, debug);

			// The best division is chosen by point, then yakuman count, then han, then fu. A later
			// division replaces the current best only when strictly better, so on a full tie the
			// first one is kept.
			if (ar_work.point > ar_max.point) {
				ar_max.Copy (ar_work);
			} else if (ar_work.point == ar_max.point) {
				if (ar_work.yakuman > ar_max.yakuman) {
					ar_max.Copy (ar_work);
				} else if (ar_work.yakuman == ar_max.yakuman) {
					if (ar_work.han > ar_max.han) {
						ar_max.Copy (ar_work);
					} else if (ar_work.han == ar_max.han) {
						if (ar_work.fu > ar_max.fu) {
							ar_max.Copy (ar_work);
						}
					}
				}
			}
		}

		bool chk_flag = false;

		// Tumo and ron patterns live in separate lists and are never merged here.
		List<NORLATEC.AgariPattern> ap;
		if (a_type == NORLATEC.AgariType.TUMO) {
			ap = apb.tumo;
		} else {
			ap = apb.ron;
		}

		// A stored pattern matches when fu, han, point and the ordered yaku list are all equal.
		// pai then joins its wait tiles along with a matching AgariInfo, so machi_pai and info
		// stay index-aligned. There is no break, so every matching pattern gains the tile.
		for (int i = 0; i < ap.Count; i++) {
			NORLATEC.AgariResult ar_chk = ap [i].result;

            bool result = true;
			if (ar_max.fu != ar_chk.fu) {
				result = false;
			}
			if (ar_max.han != ar_chk.han) {
				result = false;
			}
			if (ar_max.point != ar_chk.point) {
				result = false;
			}
			if (ar_max.nb_yaku != ar_chk.nb_yaku) {
				result = false;
			}
			for (int j = 0; j < ar_max.nb_yaku; j++) {
				if (ar_max.yaku [j].yaku != ar_chk.yaku [j].yaku) {
					result = false;
					break;
				}
			}

			if (result) {
				ap [i].machi_pai.Add (pai);

				NORLATEC.AgariInfo ari = new NORLATEC.AgariInfo (ar_max.info);
				ap [i].info.Add (ari);

				chk_flag = true;
			}
		}
		// A new pattern is created only when no stored one matched and the best result has han
		// above zero.
		if (!chk_flag && ar_max.han > 0) {
			NORLATEC.AgariPattern ap_add = new NORLATEC.AgariPattern ();

			ap_add.a_type = a_type;
			ap_add.machi_pai.Add (pai);
			NORLATEC.AgariInfo ari = new NORLATEC.AgariInfo (ar_max.info);
			ap_add.info.Add (ari);
			ap_add.result.Copy (ar_max);

			ap.Add (ap_add);
		}
	}

	/// <summary>
	/// Builds a NorlatecAgariCheck from the table state and one complete division, tries each wait
	/// shape and copies the best result into ar. Callers read the outcome from ar.
	/// </summary>
	bool NorlatecSubAgariCheck(Game.Bakyou bakyou, MJM.Tehai tehai, NORLATEC.AgariType a_type, MJM.PaiNum a_pai, NORLATEC.DivWork div_work, NORLATEC.AgariResult ar, List<NORLATEC.AgariPattern> al, bool debug) {
		bool result = false;

		System.String _debug_str_fu_base = System.String.Empty;
		System.String _debug_str_mentsu_base = System.String.Empty;

		// A null input or an incomplete division leaves ar untouched.
		if (bakyou == null) {
			return (result);
		}
        if (div_work == null) {
            return (result);
        }
		if (div_work.shanten != -1) {
			return (result);
		}
		if (ar == null) {
			return (result);
		}

		NorlatecAgariCheck check = new NorlatecAgariCheck ();
		check.baKaze = bakyou.baKaze;
		check.myKaze = bakyou.myKaze;
		check.YamaRemain = bakyou.YamaRemain;
		check.isNaki = bakyou.isNaki;
		check.isReach = bakyou.isReach;
		check.isWReach = bakyou.isWReach;
		// isReachIppatu is an integer on the table state; any positive value means ippatsu is
		// still live.
		if (bakyou.isReachIppatu > 0) {
			check.isReachIppatu = true;
		} else {
			check.isReachIppatu = false;
		}
		check.isMenzen = tehai.IsMenzen;
		// The dora lists are copied element by element into the snapshot's own lists.
		check.omo_dora = new List<MJM.PaiNum> ();
		for (int i = 0; i < bakyou.omo_dora.Count; i++) {
			check.omo_dora.Add (bakyou.omo_dora [i]);
		}
		check.ura_dora = new List<MJM.PaiNum> ();
		for (int i = 0; i < bakyou.ura_dora.Count; i++) {
			check.ura_dora.Add (bakyou.ura_dora [i]);
		}
		// Only the number of this player's discards is kept; the first-turn yaku test whether it
		// is zero.
		check.my_sutehai = bakyou.my_sutehai.Count;
		check.a_type = a_type;
		check.a_pai = a_pai;
		// This is a starting value only; the loop below sets the real wait type before any checker
		// runs.
		check.m_type = NORLATEC.MachiType.RYANMEN;
		check.d_type = div_work.type;
		// Red tiles are counted here from every tile GetAllPaiList returns.
		List<MJM.PaiData> pd_list = tehai.GetAllPaiList ();
		check.am.pais = new List<MJM.PaiNum> ();
		for (int i = 0; i < pd_list.Count; i++) {
			check.am.pais.Add (pd_list [i].paiNum);
			if (pd_list [i].aka) {
				check.aka++;
			}
		}
		check.am.shuntu = new List<MJM.PaiNum> ();
		check.am.koutu = new List<MJM.PaiNum> ();
		check.am.ankan = new List<MJM.PaiNum> ();
		check.am.kan = new List<MJM.PaiNum> ();
		check.am.pon = new List<MJM.PaiNum> ();
		check.am.chi = new List<MJM.PaiNum> ();
		// Sets are recorded by their first tile. div_res stores each sequence or triplet as three
		// consecutive entries, so index i*3 is the first tile of set i. Only the standard division
		// fills the set lists; seven pairs and thirteen orphans leave them empty.
		if (check.d_type == NORLATEC.DivType.NORMAL) {
			check.am.head = div_work.div_res.tartu [0];
			for (int i = 0; i < div_work.div_res.nb_shuntu; i++) {
				MJM.PaiNum pai = div_work.div_res.shuntu [i * 3 + 0];
				check.am.shuntu.Add (pai);
			}
			for (int i = 0; i < div_work.div_res.nb_koutu; i++) {
				MJM.PaiNum pai = div_work.div_res.koutu [i * 3 + 0];
				check.am.koutu.Add (pai);
			}
			// Called groups are sorted by call type. Open quads and added quads share one list,
			// and concealed quads have their own.
			for (int i = 0; i < tehai.nb_naki; i++) {
				MJM.TehaiNaki naki = tehai.naki [i];
				MJM.PaiNum pai = naki.pai [0].paiNum;
				switch (naki.type) {
				case NORLATEC.NakiType.CHI:
					check.am.chi.Add (pai);
					break;
				case NORLATEC.NakiType.PON:
					check.am.pon.Add (pai);
					break;
				case NORLATEC.NakiType.MINKAN:
				case NORLATEC.NakiType.KAKAN:
					check.am.kan.Add (pai);
					break;
				case NORLATEC.NakiType.ANKAN:
					check.am.ankan.Add (pai);
					break;
				default:
					break;
				}
			}
		}

		// Tries each of the first six MachiType values. A standard division keeps only the shapes
		// div_work.ChkMachiType accepts for a_pai; the other divisions are evaluated only as a
		// single-tile wait.
		for (int i = 0; i < 6; i++) {
			NORLATEC.MachiType m_type = (NORLATEC.MachiType)i;
			NORLATEC.AgariResult ar_work = new NORLATEC.AgariResult();

			if (check.d_type == NORLATEC.DivType.NORMAL) {
				if (!div_work.ChkMachiType (m_type, a_pai)) {
					continue;
				}
			} else {
				if (m_type != NORLATEC.MachiType.TANKI) {
					continue;
				}
			}

			check.m_type = m_type;

			ar_work.m_type = m_type;
			ar_work.info.a_type = a_type;
			ar_work.info.a_pai = a_pai;
			ar_work.info.div_type = div_work.type;
			if (ar_work.info.div_type == NORLATEC.DivType.NORMAL) {
				ar_work.info.div_res.Copy (div_work.div_res);
			}

			// On a ron with a two-pair wait, the triplet completed by the claimed tile counts as
			// open, so it moves from koutu to pon before the concealed-triplet checker runs.
			if (check.a_type == NORLATEC.AgariType.RON) {
				if (check.m_type == NORLATEC.MachiType.SHANPON) {
					for (int j = 0; j < check.am.koutu.Count; j++) {
						if (check.am.koutu [j] == a_pai) {
							check.am.koutu.RemoveAt (j);
							check.am.pon.Add (a_pai);
							break;
						}
					}
				}
			}

			// Situational yaku for the win type are added up front. The Fast win checks later
			// remove haitei, rinshan or houtei when they do not apply.
			if (check.a_type == NORLATEC.AgariType.TUMO) {
				ar_work.AddRinshan ();
                ar_work.AddHaitei();
			} else {
				ar_work.AddHoutei ();
			}

			// The checkers run in a fixed order, so yaku entries always appear in the same order.
			// NorlatecSubAgariPatternSearch relies on this when it compares yaku lists position by
			// position.
			NorlatecSubAgariCheck_Reach_WReach (check, ar_work);
			NorlatecSubAgariCheck_Ippatu (check, ar_work);
			NorlatecSubAgariCheck_Tumo (check, ar_work);
			NorlatecSubAgariCheck_Pinfu (check, ar_work);
			NorlatecSubAgariCheck_Tanyao (check, ar_work);
			NorlatecSubAgariCheck_Ittu (check, ar_work);
			NorlatecSubAgariCheck_3_Doujun (check, ar_work);
			NorlatecSubAgariCheck_Toitoi (check, ar_work);
			NorlatecSubAgariCheck_Chitoi (check, ar_work);
			NorlatecSubAgariCheck_3_Doukou (check, ar_work);
			NorlatecSubAgariCheck_Dora (check, ar_work);
			NorlatecSubAgariCheck_Yakuhai (check, ar_work);
			NorlatecSubAgariCheck_Iipeiko_Ryanpeiko (check, ar_work);
			NorlatecSubAgariCheck_Chanta_Junchan (check, ar_work);
			NorlatecSubAgariCheck_Honitu_Chinitu (check, ar_work);
			NorlatecSubAgariCheck_3_Kantu_4_Kantu (check, ar_work);
			NorlatecSubAgariCheck_Honrou_Chinrou (check, ar_work);
			NorlatecSubAgariCheck_Shousangen_Daisangen (check, ar_work);
			NorlatecSubAgariCheck_3_Ankou_4_Ankou (check, ar_work);
			NorlatecSubAgariCheck_Tenhou (check, ar_work);
			NorlatecSubAgariCheck_Chihou (check, ar_work);
			NorlatecSubAgariCheck_Renhou (check, ar_work);
			NorlatecSubAgariCheck_Kokushi (check, ar_work);
			NorlatecSubAgariCheck_Tuisou (check, ar_work);
			NorlatecSubAgariCheck_Ryuisou (check, ar_work);
			NorlatecSubAgariCheck_Sho4shi_Dai4shi (check, ar_work);
			NorlatecSubAgariCheck_9_Ren (check, ar_work);

			// Fu: thirteen orphans is fixed at 20 and seven pairs at 25, with no rounding.
			switch (div_work.type) {
			case NORLATEC.DivType.KOKUSHI:
				ar_work.fu = 20;
				ar_work.fu_org = ar_work.fu;
				break;
			case NORLATEC.DivType.CHITOI:
				ar_work.fu = 25;
				ar_work.fu_org = ar_work.fu;
				break;
			case NORLATEC.DivType.NORMAL:
				// A hand holding pinfu takes a flat 20 on a self-draw and 30 on a ron.
				if (ar_work.ChkYaku (NORLATEC.YakuName.YN_PINFU)) {
					if (a_type == NORLATEC.AgariType.TUMO) {
						ar_work.fu = 20;
					} else {
						ar_work.fu = 30;
					}
					ar_work.fu_org = ar_work.fu;
				} else {
					// Other standard hands start at 20. They add 2 for a self-draw or 10 for a
					// closed ron, then 2 more for a single-tile, closed or edge wait.
					ar_work.fu = 20;

					//ツモ符
					switch (a_type) {
					case NORLATEC.AgariType.TUMO:
						ar_work.fu += 2;
						break;
					case NORLATEC.AgariType.RON:
						if (tehai.IsMenzen) {
							ar_work.fu += 10;
						}
						break;
					}
					//待ち符
					switch (m_type) {
					case NORLATEC.MachiType.TANKI:
					case NORLATEC.MachiType.KANCHAN:
					case NORLATEC.MachiType.PENCHAN:
						ar_work.fu += 2;
						break;
					default:
						break;
					}

                    // Set fu comes from the division, given the win type, wait shape and winning
                    // tile, plus the fu from called groups. Both calls share the debug strings by
                    // reference.
                    ar_work.fu += div_work.GetFu(bakyou, a_type, m_type, a_pai, ref _debug_str_fu_base, ref _debug_str_mentsu_base, debug);
					ar_work.fu += tehai.GetNakiFu (ref _debug_str_fu_base, ref _debug_str_mentsu_base, debug);

					// A bare 20, for example an open ron on a two-sided wait with no set fu, is
					// raised to 30.
					if (ar_work.fu == 20) {
						ar_work.fu = 30;
					}
					// fu_org keeps the value before rounding, and fu is rounded up to a multiple
					// of ten. For example, 20 + 2 for self-draw + 2 for a single-tile wait + 4
					// from sets gives fu_org 28 and fu 30, while 40 stays 40.
					ar_work.fu_org = ar_work.fu;

					if ((ar_work.fu % 10) > 0) {
						ar_work.fu = ar_work.fu / 10 * 10 + 10;
					} else {
						ar_work.fu = ar_work.fu / 10 * 10;
					}
				}
				break;
			default:
				break;
			}

			// When any yakuman is present, all ordinary yaku are dropped. The exception is a hand
			// where Chihou is the only yakuman counted (yakuman is 1): it keeps them, so if
			// NorlatecChkAgariTumo_Fast later removes Chihou because of calls, the ordinary yaku
			// can still score.
			if (ar_work.yakuman > 0) {
				if (ar_work.ChkYaku (NORLATEC.YakuName.YN_CHI_HOU)) {
					if (ar_work.yakuman > 1) {
						ar_work.DelAllYakuExceptYakuman ();
					}
				} else {
					ar_work.DelAllYakuExceptYakuman ();
				}
			} else {
				// A dora entry with no other yaku is removed, and mixed terminals removes the
				// chanta entry it overlaps.
				if (ar_work.ChkYaku (NORLATEC.YakuName.YN_DORA)) {
					if (!ar_work.ChkOtherYaku (NORLATEC.YakuName.YN_DORA)) {
						ar_work.DelYaku (NORLATEC.YakuName.YN_DORA);
					}
				}
				if (ar_work.ChkYaku (NORLATEC.YakuName.YN_HONROU)) {
					ar_work.DelYaku (NORLATEC.YakuName.YN_CHANTA);
				}
			}

			// Points are always computed for the non-dealer payment type Ko, so every candidate is
			// compared on the same basis.
			ar_work.point = NORLATEC.Utility.GET_POINT (ar_work.fu, ar_work.han, ar_work.yakuman, NORLATEC.MahjongDefine.PointGetType.Ko);

			// The comparison with ar uses point, then han, then fu. Unlike the pattern search,
			// yakuman count is not a tiebreaker here.
			bool checked_flag = false;
			if (ar_work.point > ar.point) {
				checked_flag = true;
			} else if (ar_work.point == ar.point) {
				if (ar_work.han > ar.han) {
					checked_flag = true;
				} else if (ar_work.han == ar.han) {
					if (ar_work.fu > ar.fu) {
						checked_flag = true;
					}
				}
			}
			if (checked_flag) {
				ar.Copy (ar_work);
			}
		}

		return (result);
	}

	/// <summary>
	/// Runs only the full division to fill the shanten fields; no win patterns are built.
	/// </summary>
	public bool NorlatecChkShantenCalcOnly (MJM.Tehai tehai, NORLATEC.ShantenWork shanten_work) {
		if (tehai == null || shanten_work == null) {
			return (false);
		}

		NORLATEC.DivTehai divt = new NORLATEC.DivTehai (tehai);
		divt.divide ();

		shanten_work.shanten = divt.min_shanten;
		shanten_work.shanten_normal = divt.min_shanten_normal;
		shanten_work.shanten_chitoi = divt.min_shanten_chitoi;
		shanten_work.shanten_kokushi = divt.min_shanten_kokushi;
		shanten_work.div_max = divt.div_work.Count;

		return (true);
	}

	/// <summary>
	/// Synchronous shanten and win-pattern calculation. With a drawn tile, the hand is tried once
	/// for each possible discard, and each copy records the removed tile and its index. Without
	/// one, the hand is used as is, with index -1 and a blank tile.
	/// </summary>
	public bool NorlatecChkShanten(Game.Bakyou bakyou, MJM.Tehai tehai, NORLATEC.ShantenWork shanten_work) {
		if (bakyou == null || tehai == null || shanten_work == null) {
			return (false);
		}

		List<MJM.Tehai> tehai_list = new List<MJM.Tehai> ();
		List<int> indexlist = new List<int> ();
		List<MJM.PaiData> pdlist = new List<MJM.PaiData> ();

		if (tehai.IsTumoPaiContain ()) {
			for (int i = 0; i < tehai.Count; i++) {
				MJM.Tehai new_tehai = new MJM.Tehai (tehai);
				indexlist.Add (i);
				pdlist.Add (new_tehai [i]);
				new_tehai.RemoveAt (i);
				tehai_list.Add (new_tehai);
			}
		} else {
			tehai_list.Add (new MJM.Tehai (tehai));
			indexlist.Add (-1);
			pdlist.Add (new MJM.PaiData ());
		}

		for (int i = 0; i < tehai_list.Count; i++) {
			NORLATEC.DivTehai divt = new NORLATEC.DivTehai (tehai_list [i]);
			divt.divide ();

			// A hand that is already complete after the discard is skipped here.
			if (divt.min_shanten < 0) {
				continue;
			} else if (divt.min_shanten == 0) {
				// A ready hand gets its own AgariPatternBase, which records which tile was set
				// aside to reach it.
				NORLATEC.AgariPatternBase ap_base = new NORLATEC.AgariPatternBase ();
				{
					ap_base.amari_pai = pdlist [i];
					ap_base.amari_pai_index = indexlist [i];
				}

				List<MJM.PaiNum> chk_pn_list = null;
				// When thirteen orphans is ready, every terminal and honor is a candidate;
				// otherwise only tiles close to the hand are tried.
				if (divt.min_shanten_kokushi == 0) {
					chk_pn_list = NorlatecGetChkPnList (tehai_list [i], true);
				} else {
					chk_pn_list = NorlatecGetChkPnList (tehai_list [i], false);
				}

				for (int chk = 0; chk < chk_pn_list.Count; chk++) {
					MJM.PaiNum pn = chk_pn_list [chk];
					// Sentinel values in the candidate list are never tried.
					if (pn == MJM.PaiNum.PN_NULL) {
						continue;
					}
					if (pn == MJM.PaiNum.PN_MANZU_MAX) {
						continue;
					}
					if (pn == MJM.PaiNum.PN_SOUZU_MAX) {
						continue;
					}

					// Each candidate is added to a copy of the hand. Only candidates that complete
					// it are scored, once as self-draw and once as ron.
					MJM.Tehai div_chk_tehai = new MJM.Tehai (tehai_list[i]);
					div_chk_tehai.Add (new MJM.PaiData { paiNum = pn });
					NORLATEC.DivTehai div_chk = new NORLATEC.DivTehai (div_chk_tehai);
					div_chk.divide ();

					if (div_chk.min_shanten != -1) {
						// 有効牌が無い
						continue;
					}

					NorlatecSubAgariPatternSearch (bakyou, NORLATEC.AgariType.TUMO, pn, div_chk, ap_base);
					NorlatecSubAgariPatternSearch (bakyou, NORLATEC.AgariType.RON, pn, div_chk, ap_base);
				}

				// If every wait tile is already held four times in the hand, the hand cannot win.
				// Its shanten is then raised to 1 and its patterns are discarded. An empty pattern
				// list also leaves chk_flag true, with the same result.
				bool chk_flag = true;
				NORLATEC.Hmap hm_all = new NORLATEC.Hmap (tehai_list [i], true);

				for (int n = 0; n < ap_base.tumo.Count; n++) {
					ap_base.all.Add (ap_base.tumo [n]);
				}
				for (int n = 0; n < ap_base.ron.Count; n++) {
					ap_base.all.Add (ap_base.ron [n]);
				}

				for (int j = 0; j < ap_base.all.Count; j++) {
					NORLATEC.AgariPattern ap = ap_base.all [j];
					for (int k = 0; k < ap.machi_pai.Count; k++) {
						if (hm_all.GetHave (ap.machi_pai [k]) != 4) {
							chk_flag = false;
						}
					}
				}

				if (chk_flag) {
					divt.min_shanten = 1;
				} else {
					shanten_work.apb.Add (ap_base);
				}
			}

			// Shanten fields change only for a strictly lower value, so among equally good
			// discards the first one's figures stay. The division itself is saved only for a ready
			// standard hand with a valid index.
			if (divt.min_shanten < shanten_work.shanten) {
				shanten_work.shanten = divt.min_shanten;
				shanten_work.shanten_normal = divt.min_shanten_normal;
				shanten_work.shanten_chitoi = divt.min_shanten_chitoi;
				shanten_work.shanten_kokushi = divt.min_shanten_kokushi;
				shanten_work.div_max = divt.div_work.Count;

				if (divt.min_shanten == 0) {
					if (divt.min_shanten_type == NORLATEC.DivType.NORMAL) {
						if (divt.min_shanten_index >= 0 && divt.min_shanten_index < divt.div_work.Count
						    && divt.div_work [divt.min_shanten_index].mentu != null) {
							shanten_work.div_res = new NORLATEC.DivRes (divt.div_work [divt.min_shanten_index].mentu);
						}
					}
				}
			}
		}

		return (true);
	}

	/// <summary>
	/// Prepares a ReachAnkanWork. Every tile held exactly three times becomes a four-tile
	/// concealed-quad pattern, and the step machine is reset. Returns true on null input and false
	/// when ready to step.
	/// </summary>
	public bool NorlatecMakeReachAnkanStepExeInit(MJM.Tehai tehai, NORLATEC.ReachAnkanWork aw) {
		if (tehai == null || aw == null) {
			return (true);
		}

		aw.pattern = new List<MJM.NakiPattern>();
		aw.ankan = new List<MJM.PaiData>();
		aw.count = 0;
		aw.sw1 = null;
		aw.tehai = null;
		aw.step = NORLATEC.ReachAnkanWork.Step.GET_LIST;
		aw.finished = false;

		NORLATEC.Hmap hm = new NORLATEC.Hmap (tehai, false);
		for (int i = 0; i < (int)MJM.PaiNum.PN_PAI_MAX; i++) {
			MJM.PaiNum pai = (MJM.PaiNum)i;
			if (hm.GetHave (pai) != 3) {
				continue;
			}
			MJM.NakiPattern np = new MJM.NakiPattern ();
			np.pai [0] = new MJM.PaiData { paiNum = pai };
			np.pai [1] = new MJM.PaiData { paiNum = pai };
			np.pai [2] = new MJM.PaiData { paiNum = pai };
			np.pai [3] = new MJM.PaiData { paiNum = pai };
			aw.pattern.Add (np);
		}

		return (false);
	}

	/// <summary>
	/// Time-sliced check of which concealed quads leave a reach hand's waits unchanged. For each
	/// candidate it adds the fourth tile, declares the quad and runs the shanten steps. It records
	/// the tile in aw.ankan when the hand is still ready with exactly the same wait tiles as sw0.
	/// Returns true once every candidate is done.
	/// </summary>
	public bool NorlatecMakeReachAnkanStepExe(float start_time, Game.Bakyou bakyou, MJM.Tehai tehai, NORLATEC.ShantenWork sw0, NORLATEC.ReachAnkanWork aw) {
		if (bakyou == null || tehai == null || sw0 == null || aw == null) {
			return (true);
		}

		while (!aw.finished) {
			switch (aw.step) {
			case NORLATEC.ReachAnkanWork.Step.GET_LIST:
				if (aw.count >= aw.pattern.Count) {
					aw.step = NORLATEC.ReachAnkanWork.Step.FINISHED;
					aw.finished = true;
					break;
				}

				aw.tehai = new MJM.Tehai (tehai);

				MJM.PaiData smp = aw.pattern [aw.count].pai [0];
				aw.tehai.Add (smp);

				// Reach is cleared on the copy. The shanten steps are seeded with cpu true, so no
				// isolated-honor entry is added.
				aw.tehai.IsReach = 0;
				aw.tehai.Ankan (NORLATEC.MahjongDefine.Kaze.Ton, aw.pattern [aw.count]);

				aw.sw1 = new NORLATEC.ShantenWork ();
				NorlatecChkShantenStepExeInit (bakyou, aw.tehai, aw.sw1, MJM.PaiNum.PN_NULL, true);
				aw.step = NORLATEC.ReachAnkanWork.Step.CALC_SHANTEN_AFTER;
				break;

			case NORLATEC.ReachAnkanWork.Step.CALC_SHANTEN_AFTER:
				// A false return means the time slice ran out mid-division; the next call resumes
				// at CALC_SHANTEN_AFTER.
				if (NorlatecChkShantenStepExeNCT (start_time, bakyou, aw.tehai, aw.sw1, true)) {
					aw.step = NORLATEC.ReachAnkanWork.Step.CHK_MACHI_PAI;
				} else {
					return (aw.finished);
				}
				break;

			case NORLATEC.ReachAnkanWork.Step.CHK_MACHI_PAI:
				// Both sw0.apb[0] and aw.sw1.apb[0] are read here, so sw0 must describe a ready
				// hand with its patterns already built.
				if (aw.sw1.shanten == 0) {
					List<MJM.PaiNum> machi_pn_list_base = new List<MJM.PaiNum> ();
					List<MJM.PaiNum> machi_pn_list = new List<MJM.PaiNum> ();

					for (int i = 0; i < sw0.apb [0].all.Count; i++) {
						NORLATEC.AgariPattern ap = sw0.apb [0].all [i];
						for (int j = 0; j < ap.machi_pai.Count; j++) {
							bool check = true;
							for (int k = 0; k < machi_pn_list_base.Count; k++) {
								if (ap.machi_pai [j] == machi_pn_list_base [k]) {
									check = false;
								}
							}
							if (check) {
								machi_pn_list_base.Add (ap.machi_pai [j]);
							}
						}
					}

					for (int i = 0; i < aw.sw1.apb [0].all.Count; i++) {
						NORLATEC.AgariPattern ap = aw.sw1.apb [0].all [i];
						for (int j = 0; j < ap.machi_pai.Count; j++) {
							bool check = true;
							for (int k = 0; k < machi_pn_list.Count; k++) {
								if (ap.machi_pai [j] == machi_pn_list [k]) {
									check = false;
								}
							}
							if (check) {
								machi_pn_list.Add (ap.machi_pai [j]);
							}
						}
					}

					// Waits are compared as sets. Duplicates were removed above, so equal counts,
					// plus removing each base tile from the new list until nothing is left, means
					// the two sets are identical.
					if (machi_pn_list_base.Count == machi_pn_list.Count) {
						for (int i = 0; i < machi_pn_list_base.Count; i++) {
							for (int j = 0; j < machi_pn_list.Count; j++) {
								if (machi_pn_list_base [i] == machi_pn_list [j]) {
									machi_pn_list.RemoveAt (j);
									break;
								}
							}
						}

						if (machi_pn_list.Count == 0) {
							aw.ankan.Add (aw.pattern [aw.count].pai [0]);
						}
					}
				}

				// Moves on to the next candidate whether or not this one was accepted.
				aw.count++;
				aw.step = NORLATEC.ReachAnkanWork.Step.GET_LIST;
				break;

			case NORLATEC.ReachAnkanWork.Step.FINISHED:
			default:
				aw.finished = true;
				break;
			}
		}

		return (aw.finished);
	}

	/// <summary>
	/// Seeds sw.sp_ctrl with the hands to divide. A hand with a drawn tile yields one entry per
	/// discard, each holding a copy of the removed tile's number, red flag and rinshan flag.
	/// Otherwise a single entry keeps the whole hand.
	/// </summary>
	public void NorlatecChkShantenStepExeInit(Game.Bakyou bakyou, MJM.Tehai tehai, NORLATEC.ShantenWork sw, MJM.PaiNum sute_pai, bool cpu) {
		if (bakyou == null || tehai == null || sw == null) {
			return;
		}

		sw.sp_ctrl = new NORLATEC.ShantenWork.StepCtrl();
		sw.sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CT_LIST;
		sw.sp_ctrl.finished = false;
		sw.sp_ctrl.exist_assist = false;
		sw.sp_ctrl.dat = new List<NORLATEC.ShantenWork.CheckTehai> ();
		sw.sp_ctrl.num = 0;

		if (tehai.IsTumoPaiContain ()) {
			for (int i = 0; i < tehai.Count; i++) {
				NORLATEC.ShantenWork.CheckTehai ct = new NORLATEC.ShantenWork.CheckTehai ();
				ct.tehai = new MJM.Tehai (tehai);
				ct.del_index = i;

				ct.del_pd = new MJM.PaiData ();
				ct.del_pd.paiNum = ct.tehai [i].paiNum;
				ct.del_pd.aka = ct.tehai [i].aka;
				ct.del_pd.rinshan = ct.tehai [i].rinshan;

				ct.tehai.RemoveAt (i);

				sw.sp_ctrl.dat.Add (ct);
			}
		} else {
			NORLATEC.ShantenWork.CheckTehai ct = new NORLATEC.ShantenWork.CheckTehai ();
			ct.tehai = new MJM.Tehai (tehai);
			ct.del_index = -1;
			ct.del_pd = new MJM.PaiData ();
			sw.sp_ctrl.dat.Add (ct);

            // For a human player an extra entry may follow. It keeps sute_pai and throws away the
            // only isolated honor instead, and is flagged koritu_jihai for comparison in
            // NorlatecChkShantenStepExeNCT.
            if (cpu) {
                return;
            }

            MJM.PaiNum suteJihai = NorlatecGetKorituJihai(tehai, sute_pai);
			if (suteJihai == MJM.PaiNum.PN_NULL) {
				return;
			}

			int tehai_index = -1;
			for (int i = 0; i < tehai.Count; i++) {
				if (tehai [i].paiNum == suteJihai) {
					tehai_index = i;
					break;
				}
			}
			if (tehai_index == -1) {
				return;
			}

			sw.koritu_jihai_info.pn = suteJihai;

			ct = new NORLATEC.ShantenWork.CheckTehai ();
			ct.tehai = new MJM.Tehai (tehai);
			ct.del_index = -1;
			ct.tehai.Add(new MJM.PaiData { paiNum = sute_pai });
			ct.tehai.RemoveAt (tehai_index);
			ct.koritu_jihai = true;

			sw.sp_ctrl.dat.Add (ct);
		}
	}

	/// <summary>
	/// Time-sliced shanten pass that only decides whether each discard leaves a ready hand; it does
	/// not score patterns. Call it repeatedly until it returns true. State lives in sw.sp_ctrl, and
	/// ct and ctp1 are fetched again on entry so a call can resume in the middle of a step.
	/// </summary>
	public bool NorlatecChkShantenStepExeCT(float start_time, Game.Bakyou bakyou, MJM.Tehai tehai, NORLATEC.ShantenWork sw) {
		if (bakyou == null || tehai == null || sw == null) {
			return (true);
		}

		NORLATEC.ShantenWork.StepCtrl sp_ctrl = null;
		NORLATEC.ShantenWork.CheckTehai ct = null;
		NORLATEC.ShantenWork.CheckTehaiPlus1 ctp1 = null;

		sp_ctrl = sw.sp_ctrl;
		if (sp_ctrl == null) {
			return (true);
		}
		ct = sp_ctrl.ct_get ();
		if (ct != null) {
			ctp1 = ct.ctp1_get ();
		}

		float step_time = 1f / 60f * 27f; // 0.45f
		float debug_step_time = 1f / 60f * 1f * step_time; // 0.0075f
		float transfer_limit_time = start_time + debug_step_time; // now time + 0.0075f
		while (true) {
			switch (sp_ctrl.step) {
			case NORLATEC.ShantenWork.StepCtrl.Step.GET_CT_LIST:
				ct = sp_ctrl.ct_get ();
				if (ct == null) {
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.FINISHED;
				} else {
					// A division already made for an identical hand is reused through
					// ct_get_same_div, which skips straight to the check.
					ct.div = sp_ctrl.ct_get_same_div (ct);
					if (ct.div == null) {
						ct.div = new NORLATEC.DivTehai (ct.tehai);
						ct.div.set_end_shanten (0);
						sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.DIV_CT;
					} else {
						sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.CHK_CT_DIV;
					}
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.DIV_CT:
				if (ct.div.step_divide (transfer_limit_time)) {
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.CHK_CT_DIV;
				}
				break;

			// Hands that are not ready have their figures recorded and are skipped. Ready hands
			// get an empty pattern base and a candidate tile list.
			case NORLATEC.ShantenWork.StepCtrl.Step.CHK_CT_DIV:
				if (ct.div.min_shanten > 0) {
					sw.update_shanten_info (ct.div);
					sp_ctrl.next_ct ();
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CT_LIST;
				} else {
					ct.apb = new NORLATEC.AgariPatternBase ();
					ct.apb.amari_pai = ct.del_pd;
					ct.apb.amari_pai_index = ct.del_index;

					List<MJM.PaiNum> chk_pn_list = null;
					if (ct.div.min_shanten_kokushi == 0) {
						chk_pn_list = NorlatecGetChkPnList (ct.tehai, true);
					} else {
						chk_pn_list = NorlatecGetChkPnList (ct.tehai, false);
					}

					ct.make_ctp1_list (chk_pn_list);

					NORLATEC.Hmap hm_check = new NORLATEC.Hmap (ct.tehai, true);
					// When Hmap.Chk4MaiTukai reports true, candidates are divided one by one to
					// confirm a real wait. Otherwise the hand is accepted as ready at once, and
					// its pattern base is stored still empty.
					if (hm_check.Chk4MaiTukai ()) {
						sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CTP1_LIST;
						break;
					}

					ct.tenpai = true;

					sw.apb.Add (ct.apb);

					sw.update_shanten_info (ct.div);
					sp_ctrl.next_ct ();
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CT_LIST;
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.GET_CTP1_LIST:
				ctp1 = ct.ctp1_get ();
				// Running out of candidates without completing the hand demotes it to one-shanten.
				// This is the same no-real-wait rule that NorlatecChkShanten applies.
				if (ctp1 == null) {
					if (!ct.tenpai) {
						// 有効牌なし(テンパイまで)時差し戻し
						ct.div.min_shanten = 1;
					}
					sw.update_shanten_info (ct.div);
					sp_ctrl.next_ct ();
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CT_LIST;
				} else {
					MJM.Tehai div_chk_tehai = new MJM.Tehai (ct.tehai);
					div_chk_tehai.Add (new MJM.PaiData { paiNum = ctp1.pn });
					ctp1.div_4way = new NORLATEC.DivTehai4Way (div_chk_tehai);
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.DIV_CTP1;
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.DIV_CTP1:
				if (ctp1.div_4way.step_divide ()) {
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.CHK_CTP1_DIV;
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.CHK_CTP1_DIV:
				// The first completing candidate is enough; the remaining candidates are not
				// divided.
				if (ctp1.div_4way.min_shanten == -1) {
					ct.tenpai = true;

					sw.apb.Add (ct.apb);

					sw.update_shanten_info (ct.div);
					sp_ctrl.next_ct ();
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CT_LIST;
				} else {
					ct.next_ctp1 ();
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CTP1_LIST;
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.FINISHED:
			default:
				sp_ctrl.finished = true;
				break;
			}

			if (sp_ctrl.finished) {
				break;
			}
			// Each call keeps working until it finishes or until realtimeSinceStartup passes
			// start_time plus the budget above. A division still in progress continues on the next
			// call.
			if (UnityEngine.Time.realtimeSinceStartup > transfer_limit_time) {
				break;
			}
		}

		return (sp_ctrl.finished);
	}

	/// <summary>
	/// Rewinds sp_ctrl for the scoring pass that follows NorlatecChkShantenStepExeCT. If that pass
	/// found no ready hand, it goes straight to FINISHED.
	/// </summary>
	public void NorlatecChkShantenStepExeCT_ASSIST_Init(Game.Bakyou bakyou, MJM.Tehai tehai, NORLATEC.ShantenWork sw) {
		if (bakyou == null || tehai == null || sw == null) {
			return;
		}

		NORLATEC.ShantenWork.StepCtrl sp_ctrl = null;
		sp_ctrl = sw.sp_ctrl;
		if (sp_ctrl == null) {
			return;
		}

		// The entry and candidate counters are reset so every entry and its candidates are visited
		// again from the start.
		if (sw.apb.Count > 0) {
			sp_ctrl.finished = false;
			sp_ctrl.num = 0;
			if (sp_ctrl.dat != null) {
				for (int i = 0; i < sp_ctrl.dat.Count; i++) {
					NORLATEC.ShantenWork.CheckTehai ct = sp_ctrl.dat [i];
					ct.num = 0;
				}
			}
			sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CT_LIST;
		} else {
			sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.FINISHED;
		}
	}

	/// <summary>
	/// Second pass after NorlatecChkShantenStepExeCT. For each ready entry it divides every
	/// candidate tile and runs the tumo and ron pattern searches on those that complete the hand.
	/// Entries that were not ready are skipped, and sw.apb is rebuilt when the pass finishes.
	/// </summary>
	public bool NorlatecChkShantenStepExeCT_ASSIST(float start_time, Game.Bakyou bakyou, MJM.Tehai tehai, NORLATEC.ShantenWork sw) {
		if (bakyou == null || tehai == null || sw == null) {
			return (true);
		}

		NORLATEC.ShantenWork.StepCtrl sp_ctrl = null;
		NORLATEC.ShantenWork.CheckTehai ct = null;
		NORLATEC.ShantenWork.CheckTehaiPlus1 ctp1 = null;

		sp_ctrl = sw.sp_ctrl;
		if (sp_ctrl == null) {
			return (true);
		}
		ct = sp_ctrl.ct_get ();
		if (ct != null) {
			ctp1 = ct.ctp1_get ();
		}

		float step_time = 1f / 60f * 27f; // 0.45f
		float debug_step_time = 1f / 60f * 1f * step_time; // 0.0075f
		float transfer_limit_time = start_time + debug_step_time; // now time + 0.0075f  
		while (true) {
			switch (sp_ctrl.step) {
			case NORLATEC.ShantenWork.StepCtrl.Step.GET_CT_LIST:
				ct = sp_ctrl.ct_get ();
				if (ct == null) {
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.FINISHED;
				} else if (ct.tenpai == false) {
					sp_ctrl.next_ct ();
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CT_LIST;
				} else {
					if (ct.apb == null) {
						ct.apb = new NORLATEC.AgariPatternBase ();
						ct.apb.amari_pai = ct.del_pd;
						ct.apb.amari_pai_index = ct.del_index;
					}
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CTP1_LIST;
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.GET_CTP1_LIST:
				ctp1 = ct.ctp1_get ();
				if (ctp1 == null) {
					sp_ctrl.next_ct ();
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CT_LIST;
				} else if (ctp1.div != null) {
					if (ctp1.div.min_shanten == -1) {
						sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.MAKE_TUMO_AGARI_PATTERN;
					} else {
						ct.next_ctp1 ();
						sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CTP1_LIST;
					}
				} else {
					// Otherwise a division looked up by ctp1.nb_pai is borrowed when one exists;
					// only when none exists is a new one built.
					ctp1.div = sp_ctrl.ctp1_get_same_div (ctp1.nb_pai);
					if (ctp1.div == null) {
						MJM.Tehai div_chk_tehai = new MJM.Tehai (ct.tehai);
						div_chk_tehai.Add (new MJM.PaiData { paiNum = ctp1.pn });
						ctp1.div = new NORLATEC.DivTehai (div_chk_tehai);
						sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.DIV_CTP1;
					} else {
						sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.CHK_CTP1_DIV;
					}
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.DIV_CTP1:
				if (ctp1.div.step_divide (transfer_limit_time)) {
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.CHK_CTP1_DIV;
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.CHK_CTP1_DIV:
				if (ctp1.div.min_shanten == -1) {
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.MAKE_TUMO_AGARI_PATTERN;
				} else {
					ct.next_ctp1 ();
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CTP1_LIST;
				}
				break;

			// Scoring is split across two steps, so the time check can fall between the tumo and
			// ron searches.
			case NORLATEC.ShantenWork.StepCtrl.Step.MAKE_TUMO_AGARI_PATTERN:
				NorlatecSubAgariPatternSearch (bakyou, NORLATEC.AgariType.TUMO, ctp1.pn, ctp1.div, ct.apb);
				sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.MAKE_RON_AGARI_PATTERN;
				break;
			case NORLATEC.ShantenWork.StepCtrl.Step.MAKE_RON_AGARI_PATTERN:
				NorlatecSubAgariPatternSearch (bakyou, NORLATEC.AgariType.RON, ctp1.pn, ctp1.div, ct.apb);
				ct.next_ctp1 ();
				sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CTP1_LIST;
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.FINISHED:
			default:
				sp_ctrl.finished = true;
				sp_ctrl.exist_assist = true;

				// sw.apb is rebuilt from the ready entries, with each entry's tumo and ron lists
				// merged into all. exist_assist marks that this pass has completed.
				sw.apb.Clear ();
				for (int i = 0; i < sp_ctrl.dat.Count; i++) {
					NORLATEC.ShantenWork.CheckTehai ct_dbg = sp_ctrl.dat [i];
					if (ct_dbg.apb == null) {
						continue;
					}
					if (ct_dbg.tenpai == false) {
						continue;
					}
					for (int j = 0; j < ct_dbg.apb.tumo.Count; j++) {
						ct_dbg.apb.all.Add (ct_dbg.apb.tumo [j]);
					}
					for (int j = 0; j < ct_dbg.apb.ron.Count; j++) {
						ct_dbg.apb.all.Add (ct_dbg.apb.ron [j]);
					}
					sw.apb.Add (ct_dbg.apb);
				}
				break;
			}

			if (sp_ctrl.finished) {
				break;
			}
			if (UnityEngine.Time.realtimeSinceStartup > transfer_limit_time) {
				break;
			}
		}

		return (sp_ctrl.finished);
	}

	/// <summary>
	/// Single-pass variant for the CPU. It divides each discard, checks every candidate tile and
	/// scores each one that completes the hand, so sw.apb receives fully built pattern bases.
	/// Unlike the CT pass, it does not stop at the first completing candidate.
	/// </summary>
	public bool NorlatecChkShantenStepExeCT_CPU(float start_time, Game.Bakyou bakyou, MJM.Tehai tehai, NORLATEC.ShantenWork sw) {
		if (bakyou == null || tehai == null || sw == null) {
			return (true);
		}

		NORLATEC.ShantenWork.StepCtrl sp_ctrl = null;
		NORLATEC.ShantenWork.CheckTehai ct = null;
		NORLATEC.ShantenWork.CheckTehaiPlus1 ctp1 = null;

		sp_ctrl = sw.sp_ctrl;
		if (sp_ctrl == null) {
			return (true);
		}
		ct = sp_ctrl.ct_get ();
		if (ct != null) {
			ctp1 = ct.ctp1_get ();
		}

		float step_time = 1f / 60f * 27f; // 0.45f
		float debug_step_time = 1f / 60f * 1f * step_time; // 0.0075f
		float transfer_limit_time = start_time + debug_step_time; // now time + 0.0075f  
		while (true) {
			switch (sp_ctrl.step) {
			case NORLATEC.ShantenWork.StepCtrl.Step.GET_CT_LIST:
				ct = sp_ctrl.ct_get ();
				if (ct == null) {
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.FINISHED;
				} else {
					ct.div = sp_ctrl.ct_get_same_div (ct);
					if (ct.div == null) {
						ct.div = new NORLATEC.DivTehai (ct.tehai);
						ct.div.set_end_shanten (0);
						sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.DIV_CT;
					} else {
						sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.CHK_CT_DIV;
					}
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.DIV_CT:
				if (ct.div.step_divide (transfer_limit_time)) {
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.CHK_CT_DIV;
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.CHK_CT_DIV:
				if (ct.div.min_shanten > 0) {
					sw.update_shanten_info (ct.div);
					sp_ctrl.next_ct ();
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CT_LIST;
				} else {
					ct.apb = new NORLATEC.AgariPatternBase ();
					ct.apb.amari_pai = ct.del_pd;
					ct.apb.amari_pai_index = ct.del_index;

					List<MJM.PaiNum> chk_pn_list = null;
					if (ct.div.min_shanten_kokushi == 0) {
						chk_pn_list = NorlatecGetChkPnList (ct.tehai, true);
					} else {
						chk_pn_list = NorlatecGetChkPnList (ct.tehai, false);
					}

					ct.make_ctp1_list (chk_pn_list);

					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CTP1_LIST;
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.GET_CTP1_LIST:
				ctp1 = ct.ctp1_get ();
				if (ctp1 == null) {
					if (!ct.tenpai) {
						// 有効牌なし(テンパイまで)時差し戻し
						ct.div.min_shanten = 1;
					} else {
						// A ready entry goes into sw.apb only after all its candidates are scored;
						// its all list is not filled here.
						sw.apb.Add (ct.apb);
					}
					sw.update_shanten_info (ct.div);
					sp_ctrl.next_ct ();
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CT_LIST;
				} else {
					ctp1.div = sp_ctrl.ctp1_get_same_div (ctp1.nb_pai);
					if (ctp1.div == null) {
						MJM.Tehai div_chk_tehai = new MJM.Tehai (ct.tehai);
						div_chk_tehai.Add (new MJM.PaiData { paiNum = ctp1.pn });
						ctp1.div = new NORLATEC.DivTehai (div_chk_tehai);
						sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.DIV_CTP1;
					} else {
						sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.CHK_CTP1_DIV;
					}
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.DIV_CTP1:
				if (ctp1.div.step_divide (transfer_limit_time)) {
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.CHK_CTP1_DIV;
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.CHK_CTP1_DIV:
				if (ctp1.div.min_shanten == -1) {
					ct.tenpai = true;
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.MAKE_TUMO_AGARI_PATTERN;
				} else {
					ct.next_ctp1 ();
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CTP1_LIST;
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.MAKE_TUMO_AGARI_PATTERN:
				NorlatecSubAgariPatternSearch (bakyou, NORLATEC.AgariType.TUMO, ctp1.pn, ctp1.div, ct.apb);
				sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.MAKE_RON_AGARI_PATTERN;
				break;
			case NORLATEC.ShantenWork.StepCtrl.Step.MAKE_RON_AGARI_PATTERN:
				NorlatecSubAgariPatternSearch (bakyou, NORLATEC.AgariType.RON, ctp1.pn, ctp1.div, ct.apb);
				ct.next_ctp1 ();
				sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CTP1_LIST;
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.FINISHED:
			default:
				sp_ctrl.finished = true;
				break;
			}

			if (sp_ctrl.finished) {
				break;
			}
			if (UnityEngine.Time.realtimeSinceStartup > transfer_limit_time) {
				break;
			}
		}

		return (sp_ctrl.finished);
	}

	/// <summary>
	/// Full per-discard pass covering readiness and win patterns for ready hands. For a human
	/// player it also covers the acceptance tiles that lower shanten. It also evaluates the
	/// koritu_jihai entry seeded by NorlatecChkShantenStepExeInit.
	/// </summary>
	public bool NorlatecChkShantenStepExeNCT(float start_time, Game.Bakyou bakyou, MJM.Tehai tehai, NORLATEC.ShantenWork sw, bool cpu) {
		if (bakyou == null || tehai == null || sw == null) {
			return (true);
		}

		NORLATEC.ShantenWork.StepCtrl sp_ctrl = null;
		NORLATEC.ShantenWork.CheckTehai ct = null;
		NORLATEC.ShantenWork.CheckTehaiPlus1 ctp1 = null;

		sp_ctrl = sw.sp_ctrl;
		if (sp_ctrl == null) {
			return (true);
		}
		ct = sp_ctrl.ct_get ();
		if (ct != null) {
			ctp1 = ct.ctp1_get ();
		}

		float step_time = 1f / 60f * 27f; // 0.45f
		float debug_step_time = 1f / 60f * 1f * step_time; // 0.0075f
		float transfer_limit_time = start_time + debug_step_time; // now time + 0.0075f  
		while (true) {
			switch (sp_ctrl.step) {
			case NORLATEC.ShantenWork.StepCtrl.Step.GET_CT_LIST:
				ct = sp_ctrl.ct_get ();
				if (ct == null) {
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.FINISHED;
				} else {
					// The koritu entry is seeded last, and it is skipped entirely when the main
					// hand is already ready.
					if ((ct.koritu_jihai) && sw.shanten == 0) {
						sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.FINISHED;
						break;
					}
					// Every entry gets a fresh division here; nothing is borrowed from other
					// entries.
					ct.div = new NORLATEC.DivTehai (ct.tehai);
					ct.div.set_end_shanten (0);
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.DIV_CT;
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.DIV_CT:
				if (ct.div.step_divide (transfer_limit_time)) {
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.CHK_CT_DIV;
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.CHK_CT_DIV:
				if (ct.koritu_jihai) {
					// For the koritu entry, the difference is its standard-form shanten minus the
					// main hand's. Its acceptance tiles are counted only when the difference is 0.
					sw.koritu_jihai_info.shanten = ct.div.min_shanten_normal - sw.shanten_normal;
					if (sw.koritu_jihai_info.shanten == 0) {
						ct.make_ctp1_list (NorlatecGetChkUkePnList (ct.tehai, bakyou));
						sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_UKE_CTP1_LIST;
					} else {
						sp_ctrl.next_ct ();
						sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CT_LIST;
					}

				} else {
					if (ct.div.min_shanten > 0) {
						sw.update_shanten_info (ct.div);
						if (ct.div != null) {
							// A copy of the division is kept in div_keep, and the discard shanten
							// is flagged as finished before the acceptance scan begins.
							sw.div_keep = new NORLATEC.DivTehai (ct.div);
						} else {
							sw.div_keep = null;
						}
						sw.IsDahaiShantenCalcFinished = true;

						// Human player only: the main hand's standard shanten becomes the
						// baseline. Every number tile whose four copies are not all visible
						// becomes a candidate.
						if (!cpu) {
							sw.ukeire_info.shanten = ct.div.min_shanten_normal;
							ct.make_ctp1_list (NorlatecGetChkUkePnList (ct.tehai, bakyou));
							sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_UKE_CTP1_LIST;
						} else {
							sp_ctrl.next_ct ();
							sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CT_LIST;
						}
					} else {
						ct.apb = new NORLATEC.AgariPatternBase ();
						ct.apb.amari_pai = ct.del_pd;
						ct.apb.amari_pai_index = ct.del_index;

						List<MJM.PaiNum> chk_pn_list = null;
						if (ct.div.min_shanten_kokushi == 0) {
							chk_pn_list = NorlatecGetChkPnList (ct.tehai, true);
						} else {
							chk_pn_list = NorlatecGetChkPnList (ct.tehai, false);
						}

						ct.make_ctp1_list (chk_pn_list);

						sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CTP1_LIST;
					}
					break;
				}

				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.GET_CTP1_LIST:
				ctp1 = ct.ctp1_get ();
				if (ctp1 == null) {
					if (!ct.tenpai) {
						// 有効牌なし(テンパイまで)時差し戻し
						ct.div.min_shanten = 1;
					} else {
						// The all list is filled from tumo first and then ron, before the base is
						// stored.
						for (int i = 0; i < ct.apb.tumo.Count; i++) {
							ct.apb.all.Add (ct.apb.tumo [i]);
						}
						for (int i = 0; i < ct.apb.ron.Count; i++) {
							ct.apb.all.Add (ct.apb.ron [i]);
						}
						sw.apb.Add (ct.apb);
					}
					sw.update_shanten_info (ct.div);
					sp_ctrl.next_ct ();
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CT_LIST;
				} else {
					ctp1.div = sp_ctrl.ctp1_get_same_div (ctp1.nb_pai);
					if (ctp1.div == null) {
						MJM.Tehai div_chk_tehai = new MJM.Tehai (ct.tehai);
						div_chk_tehai.Add (new MJM.PaiData { paiNum = ctp1.pn });
						ctp1.div = new NORLATEC.DivTehai (div_chk_tehai);
						sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.DIV_CTP1;
					} else {
						sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.CHK_CTP1_DIV;
					}
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.DIV_CTP1:
				if (ctp1.div.step_divide (transfer_limit_time)) {
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.CHK_CTP1_DIV;
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.CHK_CTP1_DIV:
				if (ctp1.div.min_shanten == -1) {
					ct.tenpai = true;
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.MAKE_TUMO_AGARI_PATTERN;
				} else {
					ct.next_ctp1 ();
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CTP1_LIST;
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.MAKE_TUMO_AGARI_PATTERN:
				NorlatecSubAgariPatternSearch (bakyou, NORLATEC.AgariType.TUMO, ctp1.pn, ctp1.div, ct.apb);
				sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.MAKE_RON_AGARI_PATTERN;
				break;
			case NORLATEC.ShantenWork.StepCtrl.Step.MAKE_RON_AGARI_PATTERN:
				NorlatecSubAgariPatternSearch (bakyou, NORLATEC.AgariType.RON, ctp1.pn, ctp1.div, ct.apb);
				ct.next_ctp1 ();
				sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CTP1_LIST;
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.GET_UKE_CTP1_LIST:
				ctp1 = ct.ctp1_get ();
				if (ctp1 == null) {
					// The koritu figure is its acceptance-tile count minus the main hand's; for
					// example, 12 against 9 gives 3. This works because the main entry, seeded
					// first, has already filled its list.
					if (ct.koritu_jihai) {
						sw.koritu_jihai_info.ukeire = sw.koritu_jihai_info.ukeire_info.pais.Count - sw.ukeire_info.pais.Count;
					}
					sp_ctrl.next_ct ();
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_CT_LIST;
				} else {
					MJM.Tehai div_chk_tehai = new MJM.Tehai (ct.tehai);
					div_chk_tehai.Add (new MJM.PaiData { paiNum = ctp1.pn });
					ctp1.div = new NORLATEC.DivTehai (div_chk_tehai);
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.DIV_UKE_CTP1;
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.DIV_UKE_CTP1:
				if (ctp1.div.step_divide (transfer_limit_time)) {
					sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.CHK_UKE_CTP1_DIV;
				}
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.CHK_UKE_CTP1_DIV:
				// A candidate counts when it lowers the standard-form shanten below the baseline
				// set from the main hand. Tiles found for the koritu entry go into its own list.
				if (ctp1.div.min_shanten_normal < sw.ukeire_info.shanten) {
					if (ct.koritu_jihai) {
						sw.koritu_jihai_info.ukeire_info.pais.Add(ctp1.pn);
					} else {
						sw.ukeire_info.pais.Add(ctp1.pn);
					}
				}
				ct.next_ctp1 ();
				sp_ctrl.step = NORLATEC.ShantenWork.StepCtrl.Step.GET_UKE_CTP1_LIST;
				break;

			case NORLATEC.ShantenWork.StepCtrl.Step.FINISHED:
			default:
				sp_ctrl.finished = true;
				// Finishing raises all three flags together, so callers can read shanten,
				// acceptance and isolated-honor results after a single completion check.
				sw.IsDahaiShantenCalcFinished = true;
				sw.ukeire_info.Exist = true;
				sw.koritu_jihai_info.Exist = true;
				break;
			}

			if (sp_ctrl.finished) {
				break;
			}
			if (UnityEngine.Time.realtimeSinceStartup > transfer_limit_time) {
				break;
			}
		}

		return (sp_ctrl.finished);
	}

	/// <summary>
	/// Candidate winning tiles for a ready hand. In thirteen-orphans mode the map is forced to hold
	/// every terminal and honor and nothing else, so those are the candidates.
	/// </summary>
	public List<MJM.PaiNum> NorlatecGetChkPnList(MJM.Tehai tehai, bool kokushi) {
		List<MJM.PaiNum> result = new List<MJM.PaiNum> ();

		NORLATEC.Hmap hm = new NORLATEC.Hmap (tehai, false);

		if (kokushi) {
			for (int i = 0; i < (int)MJM.PaiNum.PN_PAI_MAX; i++) {
				MJM.PaiNum pai = (MJM.PaiNum)i;
				if (NORLATEC.Utility.IS_YAOCHU_HAI (pai)) {
					hm.Add (pai);
				} else {
					hm.DelPnAll (pai);
				}
			}
		} else {
			// Otherwise the candidates are every held tile plus the neighbours of each number
			// tile: a 1 adds its 2, a 9 adds its 8, and any other number adds both sides.
			for (int i = 0; i < tehai.Count; i++) {
				MJM.PaiNum pai = tehai [i].paiNum;
				if (NORLATEC.Utility.IS_JIHAI (pai)) {
					continue;
				}
				switch (NORLATEC.Utility.GET_NUM (pai)) {
				case 1:
					hm.Add ((MJM.PaiNum)((int)pai + 1));
					break;
				case 9:
					hm.Add ((MJM.PaiNum)((int)pai - 1));
					break;
				default:
					hm.Add ((MJM.PaiNum)((int)pai + 1));
					hm.Add ((MJM.PaiNum)((int)pai - 1));
					break;
				}
			}

			// A tile whose four copies are all in the hand, as counted by the second Hmap, is
			// dropped because no fifth copy can be drawn.
			NORLATEC.Hmap hm_all = new NORLATEC.Hmap (tehai, true);
			for (int i = 0; i < (int)MJM.PaiNum.PN_PAI_MAX; i++) {
				MJM.PaiNum pai = (MJM.PaiNum)i;
				if (hm.GetHave (pai) == 0) {
					continue;
				}
				if (hm_all.GetHave (pai) == 4) {
					hm.DelPnAll (pai);
				}
			}
		}

		// Results come out in PaiNum order with no duplicates.
		for (int i = 0; i < (int)MJM.PaiNum.PN_PAI_MAX; i++) {
			MJM.PaiNum pai = (MJM.PaiNum)i;
			if (hm.GetHave (pai) > 0) {
				result.Add (pai);
			}
		}

		return (result);
	}

	/// <summary>
	/// Acceptance candidates are every valid number tile whose four copies are not all shown by
	/// bakyou.GetOpenPai(tehai). Honors are never included.
	/// </summary>
	public List<MJM.PaiNum> NorlatecGetChkUkePnList(MJM.Tehai tehai, Game.Bakyou bakyou) {
		List<MJM.PaiNum> result = new List<MJM.PaiNum> ();

		NORLATEC.Hmap hm_chk = bakyou.GetOpenPai(tehai);
		for (MJM.PaiNum pn = MJM.PaiNum.PN_NULL; pn < MJM.PaiNum.PN_PAI_MAX; pn++) {
			if (!NORLATEC.Utility.CHK_PN (pn)) {
				continue;
			}
			if (NORLATEC.Utility.IS_JIHAI (pn)) {
				continue;
			}
			if (hm_chk.GetHave (pn) == 4) {
				continue;
			}
			result.Add (pn);
		}

		return (result);
	}

	/// <summary>
	/// Returns the one honor held exactly once, other than sute_pai. If there is none, or two or
	/// more such honors, it returns PN_NULL; a PN_NULL sute_pai also gives PN_NULL.
	/// </summary>
	public MJM.PaiNum NorlatecGetKorituJihai(MJM.Tehai tehai, MJM.PaiNum sute_pai) {
		MJM.PaiNum result = MJM.PaiNum.PN_NULL;

		if (sute_pai == MJM.PaiNum.PN_NULL) {
			return (result);
		}

		NORLATEC.Hmap hm = new NORLATEC.Hmap (tehai, false);
		for (MJM.PaiNum pn = MJM.PaiNum.PN_NULL; pn < MJM.PaiNum.PN_PAI_MAX; pn++) {
			if (!NORLATEC.Utility.CHK_PN (pn)) {
				continue;
			}
			if (!NORLATEC.Utility.IS_JIHAI (pn)) {
				continue;
			}
			if (hm.GetHave (pn) != 1) {
				continue;
			}
			if (pn == sute_pai) {
				continue;
			}
			if (result == MJM.PaiNum.PN_NULL) {
				result = pn;
			} else {
				result = MJM.PaiNum.PN_NULL;
				break;
			}
		}

		return (result);
	}

	/// <summary>
	/// Scores a self-draw of chk_pai from the patterns in shanten_work, which must come from the
	/// same hand without the drawn tile. Returns true for bad input; otherwise false, with
	/// agari_result holding the win or left cleared when the hand cannot win.
	/// </summary>
	public bool NorlatecChkAgariTumo_Fast(Game.Bakyou bakyou, MJM.Tehai tehai, MJM.PaiData chk_pai, NORLATEC.ShantenWork shanten_work, NORLATEC.AgariResult agari_result) {
		bool ng = true;

		if (bakyou == null) {
			return (ng);
		}
		if (tehai == null) {
			return (ng);
		}
		if (shanten_work == null) {
			return (ng);
		}
		if (agari_result == null) {
			return (ng);
		}
		if (!NORLATEC.Utility.CHK_PN (chk_pai.paiNum)) {
			return (ng);
		}

		ng = false;

		agari_result.Clear ();

		// A hand that is not ready returns false with a cleared result.
		if (shanten_work.shanten != 0) {
			return (ng);
		}
		// Exactly one pattern base is expected, which is what a hand without a drawn tile
		// produces; any other count returns true.
		if (shanten_work.apb.Count != 1) {
			ng = true;
			return (ng);
		}

		bool info_furiten = shanten_work.isFuriten (bakyou);
		int max_point = 0;

		// Every tumo pattern is adjusted and scored, even ones that do not contain chk_pai, so
		// max_point reflects the best tile the hand could have won on.
		for (int i = 0; i < shanten_work.apb [0].tumo.Count; i++) {
			NORLATEC.AgariPattern ap = shanten_work.apb [0].tumo [i];
			NORLATEC.AgariResult ar_bak = new NORLATEC.AgariResult ();
			ar_bak.Copy (ap.result);

			// Last-tile self-draw survives only when the wall is empty. A rinshan draw keeps
			// rinshan and drops haitei, while a normal draw drops rinshan.
			if (bakyou.YamaRemain > 0) {
				ar_bak.DelYaku (NORLATEC.YakuName.YN_HAITEI);
			}

			if (!chk_pai.rinshan) {
				ar_bak.DelYaku (NORLATEC.YakuName.YN_RINSHAN);
			} else {
				ar_bak.DelYaku (NORLATEC.YakuName.YN_HAITEI);
			}

			// If Chihou is present and no calls have been made on the table, only yakuman remain.
			// Otherwise Chihou is removed, and the ordinary yaku kept during scoring still stand.
			if (ar_bak.ChkYaku (NORLATEC.YakuName.YN_CHI_HOU)) {
				if (bakyou.isNaki) {
					ar_bak.DelYaku (NORLATEC.YakuName.YN_CHI_HOU);
				} else {
					ar_bak.DelAllYakuExceptYakuman ();
				}
			}

			if (ar_bak.ChkYaku (NORLATEC.YakuName.YN_IPPATSU) && (bakyou.isReachIppatu == 0)) {
				ar_bak.DelYaku(NORLATEC.YakuName.YN_IPPATSU);
			}

			// Dora are recounted against the actual table. A result with only dora, or with no
			// yaku at all, is cleared and can never be copied out.
			ar_bak.CountDoraRetry (bakyou, tehai);
			if (ar_bak.nb_yaku == 1 && ar_bak.ChkYaku (NORLATEC.YakuName.YN_DORA)) {
				// ドラは複合しない
				ar_bak.Clear ();
			} else if (ar_bak.nb_yaku == 0) {
				ar_bak.Clear ();
			} else {
				// Under furiten, the special wait forms are replaced by their plain forms.
				if (info_furiten) {
					if (ar_bak.ChkYaku (NORLATEC.YakuName.YN_KOKUSHI_13_MEN)) {
						ar_bak.DelYaku (NORLATEC.YakuName.YN_KOKUSHI_13_MEN);
						ar_bak.AddYaku (NORLATEC.YakuName.YN_KOKUSHI, 13, "国士無双 ", "KOKUSHI ");
					}
					if (ar_bak.ChkYaku (NORLATEC.YakuName.YN_9_REN_9_MACHI)) {
						ar_bak.DelYaku (NORLATEC.YakuName.YN_9_REN_9_MACHI);
						ar_bak.AddYaku (NORLATEC.YakuName.YN_9_REN, 13, "九蓮宝燈 ", "9_REN ");
					}
					if (ar_bak.ChkYaku (NORLATEC.YakuName.YN_4_ANKOU_TANKI)) {
						ar_bak.DelYaku (NORLATEC.YakuName.YN_4_ANKOU_TANKI);
						ar_bak.AddYaku (NORLATEC.YakuName.YN_4_ANKOU, 13, "四暗刻 ", "4_ANKOU ");
					}
				}

				// If the drawn tile is red, it adds one dora, because the patterns were built from
				// plain tile numbers.
				if (chk_pai.aka) {
					ar_bak.AddAkaDoraPlus1 ();
				}
				ar_bak.CalcPointRetry ();

				if (ar_bak.point > max_point) {
					max_point = ar_bak.point;
				}

				// Only the first scoring pattern that contains chk_pai is copied, together with
				// the AgariInfo at the same index.
				for (int j = 0; j < ap.machi_pai.Count; j++) {
					MJM.PaiNum machi_pai = ap.machi_pai [j];
					if (machi_pai != chk_pai.paiNum) {
						continue;
					}
					if (agari_result.nb_yaku > 0) {
						continue;
					}

					if (ar_bak.nb_yaku == 0) {
						continue;
					}

					agari_result.Copy (ar_bak);
					agari_result.info.Copy (ap.info [j]);
					break;
				}
			}
		}

		// Furiten is marked on the result. If some other wait tile would have scored more, Yasume
		// is applied.
		if (agari_result.nb_yaku > 0 && info_furiten) {
			agari_result.Furiten ();
		}

		if (agari_result.nb_yaku > 0) {
			if (agari_result.point < max_point) {
				agari_result.Yasume ();
			}
		}

		return (ng);
	}

	/// <summary>
	/// Ron counterpart of NorlatecChkAgariTumo_Fast, reading the ron pattern list. add_chankan adds
	/// the robbing-a-quad yaku before the other adjustments.
	/// </summary>
	public bool NorlatecChkAgariRon_Fast(Game.Bakyou bakyou, MJM.Tehai tehai, MJM.PaiData chk_pai, bool add_chankan, NORLATEC.ShantenWork shanten_work, NORLATEC.AgariResult agari_result) {
		bool ng = true;

		if (bakyou == null) {
			return (ng);
		}
		if (shanten_work == null) {
			return (ng);
		}
		if (agari_result == null) {
			return (ng);
		}
		if (!NORLATEC.Utility.CHK_PN (chk_pai.paiNum)) {
			return (ng);
		}

		ng = false;

		agari_result.Clear ();

		if (shanten_work.shanten != 0) {
			return (ng);
		}
		if (shanten_work.apb.Count != 1) {
			ng = true;
			return (ng);
		}

		bool info_furiten = shanten_work.isFuriten (bakyou);
		int max_point = 0;

		for (int i = 0; i < shanten_work.apb [0].ron.Count; i++) {
			NORLATEC.AgariPattern ap = shanten_work.apb [0].ron [i];
			NORLATEC.AgariResult ar_bak = new NORLATEC.AgariResult ();
			ar_bak.Copy (ap.result);

			if (add_chankan) {
				ar_bak.AddChankan ();
			}

			if (bakyou.YamaRemain > 0) {
				ar_bak.DelYaku (NORLATEC.YakuName.YN_HOUTEI);
			}

			if (ar_bak.ChkYaku (NORLATEC.YakuName.YN_IPPATSU) && (bakyou.isReachIppatu == 0)) {
				ar_bak.DelYaku(NORLATEC.YakuName.YN_IPPATSU);
			}

			// Renhou competes with the other yaku. With han 12, 12-8 leaves 4 other han, so only
			// renhou's 8 is kept. With han 20 the rest is 12, which is at least 11, so renhou is
			// dropped and the other yaku stay.
			if (ar_bak.ChkYaku (NORLATEC.YakuName.YN_REN_HOU)) {
				// 自分のチーポンしたら和了れない
				if (bakyou.isNaki) {
					ar_bak.DelYaku (NORLATEC.YakuName.YN_REN_HOU);
				} else if ((ar_bak.han - 8) >= 11) {
					ar_bak.DelYaku (NORLATEC.YakuName.YN_REN_HOU);
				} else {
					ar_bak.DelOtherYaku (NORLATEC.YakuName.YN_REN_HOU);
				}
			}

			// Dora are counted on the hand plus the claimed tile, because the ron tile is not yet
			// in tehai.
			MJM.Tehai work_tehai = new MJM.Tehai (tehai);
			work_tehai.Add (chk_pai);
			ar_bak.CountDoraRetry (bakyou, work_tehai);

			if (ar_bak.nb_yaku == 1 && ar_bak.ChkYaku (NORLATEC.YakuName.YN_DORA)) {
				// ドラは複合しない
				ar_bak.Clear ();
			} else if (ar_bak.nb_yaku == 0) {
				ar_bak.Clear ();
			} else {
				if (info_furiten) {
					if (ar_bak.ChkYaku (NORLATEC.YakuName.YN_KOKUSHI_13_MEN)) {
						ar_bak.DelYaku (NORLATEC.YakuName.YN_KOKUSHI_13_MEN);
						ar_bak.AddYaku (NORLATEC.YakuName.YN_KOKUSHI, 13, "国士無双 ", "KOKUSHI ");
					}
					if (ar_bak.ChkYaku (NORLATEC.YakuName.YN_9_REN_9_MACHI)) {
						ar_bak.DelYaku (NORLATEC.YakuName.YN_9_REN_9_MACHI);
						ar_bak.AddYaku (NORLATEC.YakuName.YN_9_REN, 13, "九蓮宝燈 ", "9_REN ");
					}
					if (ar_bak.ChkYaku (NORLATEC.YakuName.YN_4_ANKOU_TANKI)) {
						ar_bak.DelYaku (NORLATEC.YakuName.YN_4_ANKOU_TANKI);
						ar_bak.AddYaku (NORLATEC.YakuName.YN_4_ANKOU, 13, "四暗刻 ", "4_ANKOU ");
					}
				}

				if (chk_pai.aka) {
					ar_bak.AddAkaDoraPlus1 ();
				}
				ar_bak.CalcPointRetry ();

                if (ar_bak.point > max_point)
                {
					max_point = ar_bak.point;
				}

				for (int j = 0; j < ap.machi_pai.Count; j++) {
					MJM.PaiNum machi_pai = ap.machi_pai [j];
					if (machi_pai != chk_pai.paiNum) {
						continue;
					}
					if (agari_result.nb_yaku > 0) {
						continue;
					}

					if (ar_bak.nb_yaku == 0) {
						continue;
					}

					agari_result.Copy (ar_bak);
					agari_result.info.Copy (ap.info [j]);
					break;
				}
			}
		}

		if (agari_result.nb_yaku > 0 && info_furiten) {
			agari_result.Furiten ();
		}

		if (agari_result.nb_yaku > 0) {
			if (agari_result.point < max_point) {
				agari_result.Yasume ();
			}
		}

		return (ng);
	}

	/// <summary>
	/// Synchronous self-draw check for a hand whose last tile is the draw. It removes that tile,
	/// computes shanten and patterns for the rest, then scores the draw. Returns true when the hand
	/// holds no drawn tile.
	/// </summary>
	public bool NorlatecChkAgariTumo(Game.Bakyou bakyou, MJM.Tehai tehai, NORLATEC.AgariResult agari_result) {
		bool ng = true;

		if (bakyou == null) {
			return (ng);
		}
		if (tehai == null) {
			return (ng);
		}
		if (agari_result == null) {
			return (ng);
		}
		if (!tehai.IsTumoPaiContain ()) {
			return (ng);
		}

		ng = false;

		MJM.Tehai work_tehai = new MJM.Tehai (tehai);
		MJM.PaiData tsumoPai = new MJM.PaiData();
        tsumoPai = work_tehai[work_tehai.Count - 1];
        work_tehai.Remove(tehai[tehai.Count - 1]);

		NORLATEC.ShantenWork sw = new NORLATEC.ShantenWork ();

		NorlatecChkShanten (bakyou, work_tehai, sw);

		ng = NorlatecChkAgariTumo_Fast (bakyou, work_tehai, tsumoPai, sw, agari_result);

		return (ng);
	}

	/// <summary>
	/// Synchronous ron check that computes shanten for tehai and scores chk_pai. The hand must not
	/// contain a drawn tile.
	/// </summary>
	public bool NorlatecChkAgariRon(Game.Bakyou bakyou, MJM.Tehai tehai, MJM.PaiData chk_pai, bool add_chankan, NORLATEC.AgariResult agari_result) {
		bool ng = true;

		if (bakyou == null) {
			return (ng);
		}
		if (tehai == null) {
			return (ng);
		}
		if (agari_result == null) {
			return (ng);
		}
		if (!NORLATEC.Utility.CHK_PN (chk_pai.paiNum)) {
			return (ng);
		}
		if (tehai.IsTumoPaiContain ()) {
			return (ng);
		}

		ng = false;

		NORLATEC.ShantenWork sw = new NORLATEC.ShantenWork ();

		NorlatecChkShanten (bakyou, tehai, sw);

		ng = NorlatecChkAgariRon_Fast(bakyou, tehai, chk_pai, add_chankan, sw, agari_result);

		return (ng);
	}

	/// <summary>
	/// Sets nagashi mangan on agari_result only when the wall is empty and the table flag is set.
	/// The return value is false in each case, so callers read agari_result.
	/// </summary>
	public bool NorlatecChkAgariNagashiMangan(Game.Bakyou bakyou, NORLATEC.AgariResult agari_result) {
		bool ng = false;

		if (bakyou == null) {
			return (ng);
		}
		if (bakyou.YamaRemain != 0) {
			return (ng);
		}
		if (!bakyou.isNagashiMangan) {
			return (ng);
		}
		if (agari_result == null) {
			return (ng);
		}

		agari_result.Clear ();

		agari_result.SetNagashiMangan ();

		return (ng);
	}

	/// <summary>
	/// True when the hand holds three or more of any dragon, the round wind or the seat wind, or of
	/// north in a three-player game. Counts come from an Hmap built with the true flag.
	/// </summary>
	public bool NorlatecYakuhaiKakutei(Game.Bakyou bakyou, MJM.Tehai tehai) {
		NORLATEC.Hmap hm = new NORLATEC.Hmap (tehai, true);
		bool result;

        result = false;

		if ((hm.GetHave (MJM.PaiNum.PN_HAKU) >= 3) ||
		    (hm.GetHave (MJM.PaiNum.PN_HATSU) >= 3) ||
		    (hm.GetHave (MJM.PaiNum.PN_CHUN) >= 3) ||
		    (hm.GetHave (NORLATEC.Utility.GET_KAZE_PAI (bakyou.baKaze)) >= 3) ||
		    (hm.GetHave (NORLATEC.Utility.GET_KAZE_PAI (bakyou.myKaze)) >= 3) ||
            (Game.Rule.GetPlayers() == 3 && hm.GetHave(MJM.PaiNum.PN_PEI) >= 3)) {
			result = true;
		}

		return (result);
	}

	/// <summary>
	/// Flattens a ShantenWork into the discard-help list. The first value is -2 when ready for
	/// thirteen orphans, -1 when ready otherwise, or else the shanten count. A hand that is not
	/// ready, or that has more than one pattern base, stops after that value.
	/// </summary>
	public List<int> NorlatecGsGetDahaiHelpData_Fast(Game.Bakyou bakyou, NORLATEC.ShantenWork sw) {
		List<int> result = new List<int>();

		if (sw == null) {
			return (null);
		}

        if (sw.shanten == 0)
        {
            if (sw.shanten_kokushi == 0)
            {
                result.Add(-2);
            }
            else
            {
                result.Add(-1);
            }
        }
        else
        {
            result.Add(sw.shanten);
        }

		if (sw.shanten != 0) {
			return (result);
		}
		if (sw.apb.Count != 1) {
			return (result);
		}

		NORLATEC.AgariPatternBase ap_base = sw.apb [0];
		List<NORLATEC.AgariPattern> ap = ap_base.ron;

		List<int> tumo_list = new List<int> ();
		List<int> ron_list = new List<int> ();
		bool furiten = false;
		// A ron pattern whose yaku are only houtei, renhou or dora sends its wait tiles to
		// ron_list; every other pattern's tiles go to tumo_list.
		for (int i = 0; i < ap.Count; i++) {
			bool only_limit = true;
			for (int j = 0; j < ap[i].result.nb_yaku; j++) {
				if ( ap[i].result.yaku[j].yaku != NORLATEC.YakuName.YN_HOUTEI
				  && ap[i].result.yaku[j].yaku != NORLATEC.YakuName.YN_REN_HOU
                  && ap[i].result.yaku[j].yaku != NORLATEC.YakuName.YN_DORA) {
					only_limit = false;
				}
			}
			for (int j = 0; j < ap[i].machi_pai.Count; j++) {
				MJM.PaiNum pn = ap[i].machi_pai[j];
				if (bakyou.ChkFuriten(pn)) {
					furiten = true;
				}
				if (only_limit) {
					ron_list.Add ((int)ap [i].machi_pai [j]);
				} else {
					tumo_list.Add ((int)ap [i].machi_pai [j]);
				}
			}
		}
		// If any wait tile is furiten, both lists are emptied, but their zero counts are still
		// written.
		if (furiten) {
			tumo_list.Clear ();
			ron_list.Clear ();
		}

		// Example: a hand ready on two tiles a and b from other patterns, with none furiten,
		// starts -1, 2, a, b, 0, followed by the division.
		result.Add (tumo_list.Count);
		for (int j = 0; j < tumo_list.Count; j++) {
			result.Add (tumo_list [j]);
		}

		result.Add (ron_list.Count);
		for (int j = 0; j < ron_list.Count; j++) {
			result.Add (ron_list [j]);
		}

		// Division codes: 0 is followed by the set count, three tiles per set (sequences first,
		// then triplets), then the pair-list count and two tiles each. 1 means seven pairs and 2
		// means thirteen orphans.
		NORLATEC.DivRes divRes = sw.div_res;
		if (sw.shanten_normal == 0) {
			result.Add (0);
			result.Add (divRes.nb_shuntu + divRes.nb_koutu);
			for (int i = 0; i < divRes.nb_shuntu; i++) {
				result.Add ((int)divRes.shuntu [i * 3 + 0]);
				result.Add ((int)divRes.shuntu [i * 3 + 1]);
				result.Add ((int)divRes.shuntu [i * 3 + 2]);
			}
			for (int i = 0; i < divRes.nb_koutu; i++) {
				result.Add ((int)divRes.koutu [i * 3 + 0]);
				result.Add ((int)divRes.koutu [i * 3 + 1]);
				result.Add ((int)divRes.koutu [i * 3 + 2]);
			}
			result.Add (divRes.nb_tartu);
			for (int i = 0; i < divRes.nb_tartu; i++) {
				result.Add ((int)divRes.tartu [i * 2 + 0]);
				result.Add ((int)divRes.tartu [i * 2 + 1]);
			}
		} else if(sw.shanten_chitoi == 0) {
			result.Add (1);
		} else if(sw.shanten_kokushi == 0) {
			result.Add (2);
		} else {
			BribeVex.SpAPI.swrDebugPrint ("NorlatecGsGetDahaiHelpData Error!!");
		}

		return (result);
	}

	/// <summary>
	/// Simulates discarding sutehai on copies of the hand and the table, then returns help data for
	/// the remaining hand. Returns null when the tile is not in the hand or the hand still holds a
	/// drawn tile.
	/// </summary>
	public List<int> NorlatecGsGetDahaiHelpData(short sutePlayerID, Game.Bakyou bakyou, MJM.Tehai tehai, MJM.PaiData sutehai, bool isReach) {
		MJM.Tehai work_tehai = null;
		Game.Bakyou work_bakyou = null;

		if (bakyou == null || tehai == null) {
			return (null);
		}

		work_tehai = new MJM.Tehai (tehai);
		work_bakyou = new Game.Bakyou (bakyou);

		work_tehai.Remove (sutehai);

		if (tehai.Count == work_tehai.Count) {
			return (null);
		}

		// ツモ牌付き
		if (work_tehai.IsTumoPaiContain ()) {
			return (null);
		}

        // The table copy is updated with this player's discard, so the shanten and furiten checks
        // below work from the state after it.
        work_bakyou.UpdateOnSutehai(sutePlayerID, sutehai, isReach, 100);

		NORLATEC.ShantenWork sw = new NORLATEC.ShantenWork ();

		NorlatecChkShanten (work_bakyou, work_tehai, sw);

		return (NorlatecGsGetDahaiHelpData_Fast (work_bakyou, sw));
	}

	/// <summary>
	/// Layout read back by NorlatecGsGetAgariResultFromHelpData: ten header values then three per yaku.
	/// The win info and division that follow are not read back.
	/// </summary>
	public List<int> NorlatecGsGetAgariHelpData(NORLATEC.AgariResult result) {
		List<int> al = new List<int> ();

		if (result == null) {
			return (null);
		}

		al.Add ((int)result.m_type);
		if (result.furiten) {
			al.Add (1);
		} else {
			al.Add (0);
		}
		al.Add (result.fu);
		al.Add (result.han);
		al.Add (result.nb_omo_dora);
		al.Add (result.nb_ura_dora);
		al.Add (result.nb_aka_dora);
		al.Add (result.point);
		al.Add (result.nb_yaku);
		al.Add (result.yakuman);
		for (int i = 0; i < result.nb_yaku; i++) {
			al.Add (result.yaku [i].han);
			al.Add (result.yaku [i].yakuman);
			al.Add ((int)result.yaku [i].yaku);
		}
		// After the yaku triples come the win type, the winning tile and the division code 0, 1 or
		// 2. Code 0 adds the set count, set tiles, pair count and pair tiles, in the same layout
		// as NorlatecGsGetDahaiHelpData_Fast.
		al.Add ((int)result.info.a_type);
		al.Add ((int)result.info.a_pai);
		switch (result.info.div_type) {
		case NORLATEC.DivType.NORMAL:
			al.Add (0);
			NORLATEC.DivRes divRes = result.info.div_res;
			al.Add (divRes.nb_shuntu + divRes.nb_koutu);
			for (int i = 0; i < divRes.nb_shuntu; i++) {
				al.Add ((int)divRes.shuntu [i * 3 + 0]);
				al.Add ((int)divRes.shuntu [i * 3 + 1]);
				al.Add ((int)divRes.shuntu [i * 3 + 2]);
			}
			for (int i = 0; i < divRes.nb_koutu; i++) {
				al.Add ((int)divRes.koutu [i * 3 + 0]);
				al.Add ((int)divRes.koutu [i * 3 + 1]);
				al.Add ((int)divRes.koutu [i * 3 + 2]);
			}
			al.Add (divRes.nb_tartu);
			for (int i = 0; i < divRes.nb_tartu; i++) {
				al.Add ((int)divRes.tartu [i * 2 + 0]);
				al.Add ((int)divRes.tartu [i * 2 + 1]);
			}
			break;
		case NORLATEC.DivType.CHITOI:
			al.Add (1);
			break;
		case NORLATEC.DivType.KOKUSHI:
			al.Add (2);
			break;
		default:
			break;
		}

		return (al);
	}

	/// <summary>
	/// Rebuilds the scoring part of an AgariResult from a list made by NorlatecGsGetAgariHelpData;
	/// fewer than ten values returns null. For example, nb_yaku 2 reads six more values after the
	/// ten-value header.
	/// </summary>
	public NORLATEC.AgariResult NorlatecGsGetAgariResultFromHelpData(List<int> help) {
		NORLATEC.AgariResult result = new NORLATEC.AgariResult ();

		if (help == null) {
			return (null);
		}
		if (help.Count < 10) {
			return (null);
		}

		int index = 0;
		result.m_type = (NORLATEC.MachiType)help [index++];
		if (help [index++] != 0) {
			result.furiten = true;
		} else {
			result.furiten = false;
		}
		result.fu = help [index++];
		result.han = help [index++];
		result.nb_omo_dora = help [index++];
		result.nb_ura_dora = help [index++];
		result.nb_aka_dora = help [index++];
		result.point = help [index++];
		result.nb_yaku = help [index++];
		result.yakuman = help [index++];
		for (int i = 0; i < result.nb_yaku; i++) {
			result.yaku [i].han = help [index++];
			result.yaku [i].yakuman = help [index++];
			result.yaku [i].yaku = (NORLATEC.YakuName)help [index++];
		}

		return (result);
	}

	public static System.String str_fu_base = System.String.Empty;
	public static System.String str_mentsu_base = System.String.Empty;

	/// <summary>
	/// Snapshot of table and hand facts read by the yaku checkers. NorlatecSubAgariCheck fills it
	/// once per division and changes only m_type, plus the pon and triplet lists on a two-pair-wait
	/// ron, between wait shapes.
	/// </summary>
	public class NorlatecAgariCheck {
		public NORLATEC.MahjongDefine.Kaze baKaze;
		public NORLATEC.MahjongDefine.Kaze myKaze;
		public int YamaRemain;
		public bool isNaki;
		public bool isReach;
		public bool isWReach;
		public bool isReachIppatu;
		public bool isMenzen;
		public List<MJM.PaiNum> omo_dora;
		public List<MJM.PaiNum> ura_dora;
		public int my_sutehai;
		public int aka;

		public NORLATEC.AgariType a_type;
		public MJM.PaiNum a_pai;
		public NORLATEC.MachiType m_type;
		public NORLATEC.DivType d_type;

		/// <summary>
		/// Set-by-set breakdown of the hand: pais holds every tile, head is the pair, and each set
		/// list has one entry per set, named by its first tile.
		/// </summary>
		public NORLATEC.AgariMentu am;

		/// <summary>
		/// Defaults are an east seat in an east round, not closed, a TUMO win and a standard
		/// division. The lists stay null until NorlatecSubAgariCheck creates them.
		/// </summary>
		public NorlatecAgariCheck() {
			baKaze = NORLATEC.MahjongDefine.Kaze.Ton;
			myKaze = NORLATEC.MahjongDefine.Kaze.Ton;
			isNaki = false;
			isReach = false;
			isWReach = false;
			isReachIppatu = false;
			isMenzen = false;
			omo_dora = null;
			ura_dora = null;
			my_sutehai = 0;
			aka = 0;
			a_type = NORLATEC.AgariType.TUMO;
			a_pai = MJM.PaiNum.PN_NULL;
			m_type = NORLATEC.MachiType.NONE;
			d_type = NORLATEC.DivType.NORMAL;
			am.pais = null;
			am.head = MJM.PaiNum.PN_NULL;
			am.shuntu = null;
			am.koutu = null;
			am.ankan = null;
			am.kan = null;
			am.pon = null;
			am.chi = null;
		}
	}
}
