/*
 * Static helpers for tile classification, dora mapping and score arithmetic. Tile predicates and
 * GET_COL/GET_NUM work on the integer value of PaiNum, relying on each suit occupying its own
 * decade so that value/10 gives the suit and value%10 the rank. Scoring is layered: GET_POINT
 * looks up base payments by fu, han and payer type in MahjongDefine tables, the GET_OTHER_PAY_*
 * methods add three-player and honba adjustments per payer, and GET_MY_INCOM_* sum those and add
 * deposits. GET_SCORE and GET_SCORE_ML turn final points into placement scores, and a static
 * dictionary maps yakuman to display names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MJM;
using BribeVex;

namespace NORLATEC
{
	public static class Utility {
		#region　牌にかかわるユーティリティ
		/// <summary>
		/// 字牌 判定
		/// </summary>
		public static bool IS_JIHAI(PaiNum pn) 
		{
			// Seven consecutive values from PN_TON are honors, covering winds and dragons.
			return (int)PaiNum.PN_TON <= (int)pn && (int)pn < (int)PaiNum.PN_TON + 7;
		}

		/// <summary>
		/// 老頭牌 判定
		/// </summary>
		public static bool IS_ROUTOU_HAI(PaiNum pn) 
		{
			// A rank digit of 1 or 9 marks a terminal; honors are excluded explicitly because the
			// digit test alone does not rule them out.
			return ((int)pn % 10 == 1 || (int)pn % 10 == 9) && !Utility.IS_JIHAI(pn);
		}

		/// <summary>
		/// 幺九牌 判定
		/// </summary>
		public static bool IS_YAOCHU_HAI(PaiNum pn) 
		{
			return IS_ROUTOU_HAI(pn) || IS_JIHAI(pn);
		}

		/// <summary>
		/// 中張牌 判定
		/// </summary>
		public static bool IS_CHUNCHAN_HAI(PaiNum pn) 
		{
			// Anything not a terminal or honor counts as a simple, including PN_NULL, so the
			// result is meaningful only for values that pass CHK_PN.
			return !IS_YAOCHU_HAI(pn);
		}

		/// <summary>
		/// 牌の種別 判定
		/// </summary>
		public static bool IS_MANZU(PaiNum pn) 
		{
			return (int)PaiNum.PN_MAN_1 <= (int)pn &&
				(int)pn <= (int)PaiNum.PN_MAN_9;
		}

		/// <summary>
		/// 牌の種別 判定
		/// </summary>
		public static bool IS_SOUZU(PaiNum pn) 
		{
			return (int)PaiNum.PN_SOU_1 <= (int)pn &&
				(int)pn <= (int)PaiNum.PN_SOU_9;
		}

		/// <summary>
		/// 牌の種別 判定
		/// </summary>
		public static bool IS_PINZU(PaiNum pn) 
		{
			return (int)PaiNum.PN_PIN_1 <= (int)pn &&
				(int)pn <= (int)PaiNum.PN_PIN_9;
		}

		/// <summary>
		/// 風牌 判定
		/// </summary>
		public static bool IS_KAZE_HAI(PaiNum pn)
		{
			// Winds are the honors below PN_HAKU, which depends on winds preceding the dragons in
			// PaiNum.
			return IS_JIHAI(pn) && (int)pn < (int)PaiNum.PN_HAKU;
		}

		/// <summary>
		/// 白發中判定
		/// </summary>
		public static bool IS_SANGEN_HAI(PaiNum pn) {
			return (int)PaiNum.PN_HAKU <= (int)pn && (int)pn < (int)PaiNum.PN_HAKU+3;
		}

		/// <summary>
		/// 牌の種別
		/// </summary>
		public static int GET_COL(PaiNum pn) 
		{
			// A value of 23 gives 2 here and 3 from GET_NUM.
			return (int)pn / 10;
		}

		/// <summary>
		/// 牌の数字部分
		/// </summary>
		public static int GET_NUM(PaiNum pn) 
		{
			return (int)pn % 10;
		}

		/// <summary>
		/// 役牌 判定
		/// （場風・自風・三元牌）
		/// </summary>
		public static bool IS_YAKUHAI(PaiNum pn, MahjongDefine.Kaze ba_kaze, 
		                              MahjongDefine.Kaze my_kaze, bool is_sanma)
		{
			bool is_yakuhai = false;
			// 入力がおかしい
			if (!CHK_PN(pn))
				return is_yakuhai;

			// 字牌では無い
			if (!IS_JIHAI(pn)) 
				return is_yakuhai;
				
			// Winds count only when they match the round wind or seat wind, and an unrecognised
			// Kaze maps to PN_NULL, which never matches; dragons always count, and in three-player
			// games north always counts too.
			switch (pn) {
			case PaiNum.PN_TON:
			case PaiNum.PN_NAN:
			case PaiNum.PN_SHA:
			case PaiNum.PN_PEI:
				if (pn == GET_KAZE_PAI(ba_kaze) || pn == GET_KAZE_PAI(my_kaze))
					is_yakuhai = true;
		
				break;
			case PaiNum.PN_HAKU:
			case PaiNum.PN_HATSU:
			case PaiNum.PN_CHUN:
				is_yakuhai = true;
				break;
			default:
				break;
			}

			// 三麻の場合は北を役牌とみなす
			if (is_sanma == true && pn == PaiNum.PN_PEI) 
				is_yakuhai = true;

			return is_yakuhai;

		}


		/// <summary>
		/// 風[東南西北]から 風の牌への変換
		/// </summary>
		public static PaiNum GET_KAZE_PAI(MahjongDefine.Kaze kaze) 
		{
			// Kaze values outside the four winds return PN_NULL.
			PaiNum pn = PaiNum.PN_NULL;
			switch (kaze) {
			case MahjongDefine.Kaze.Ton:
				pn = PaiNum.PN_TON;
				break;
			case MahjongDefine.Kaze.Nan:
				pn = PaiNum.PN_NAN;
				break;
			case MahjongDefine.Kaze.Sha:
				pn = PaiNum.PN_SHA;
				break;
			case MahjongDefine.Kaze.Pei:
				pn = PaiNum.PN_PEI;
				break;
			default:
				break;
			}
			return pn;
		}

		/// <summary>
		/// 牌の属性から、開始牌を取得
		/// </summary>
		public static PaiNum GET_START_COLPN(PaiCol pc) 
		{
			PaiNum pn = PaiNum.PN_NULL;

			switch (pc) {
			case PaiCol.PC_MANZU:
				pn = PaiNum.PN_MAN_1;
				break;
			case PaiCol.PC_PINZU:
				pn = PaiNum.PN_PIN_1;
				break;
			case PaiCol.PC_SOUZU:
				pn = PaiNum.PN_SOU_1;
				break;
			case PaiCol.PC_JIHAI:
				pn = PaiNum.PN_TON;
				break;
			default:
				break;
			}
			return pn;
		}

		/// <summary>
		/// 牌の属性から、次の牌を取得
		/// </summary>
		public static PaiNum GET_NEXT_COLPN(PaiCol pc, PaiNum pn) 
		{
			PaiNum ret = PaiNum.PN_NULL;
			// Returns PN_NULL when pn is not in suit pc or is already the suit's last tile, so a
			// walk starting at GET_START_COLPN stops after the 9 or after PN_CHUN.
			if (GET_COL(pn) != (int)pc)
				return ret;
			
			switch (pc) {
			case PaiCol.PC_MANZU:
				if (pn != PaiNum.PN_MAN_9)
					ret = pn + 1;
				break;
			case PaiCol.PC_PINZU:
				if (pn != PaiNum.PN_PIN_9)
					ret = pn + 1;
				break;
			case PaiCol.PC_SOUZU:
				if (pn != PaiNum.PN_SOU_9)
					ret = pn + 1;
				break;
			case PaiCol.PC_JIHAI:
				if (pn != PaiNum.PN_CHUN)
					ret = pn + 1;
				break;
			default:
				break;
			}
			return ret;
		}

		/// <summary>
		/// ドラ表示牌から ドラを取得
		/// </summary>
		public static PaiNum GET_DORA_FROM_DORA_DISP(PaiNum pn) 
		{
			PaiNum ret = PaiNum.PN_NULL;
			if (!CHK_PN(pn))
				return ret;

			// Honors wrap within their own group: the four winds cycle east to north and back, the
			// three dragons cycle separately.
			if (Utility.IS_JIHAI(pn)) {
				if (pn == PaiNum.PN_TON)		ret = PaiNum.PN_NAN;
				if (pn == PaiNum.PN_NAN)		ret = PaiNum.PN_SHA;
				if (pn == PaiNum.PN_SHA)		ret = PaiNum.PN_PEI;
				if (pn == PaiNum.PN_PEI)		ret = PaiNum.PN_TON;
				if (pn == PaiNum.PN_HAKU)		ret = PaiNum.PN_HATSU;
				if (pn == PaiNum.PN_HATSU)		ret = PaiNum.PN_CHUN;
				if (pn == PaiNum.PN_CHUN)		ret = PaiNum.PN_HAKU;
			}
	        else if (GameModeUtil.IsSanma() && pn == PaiNum.PN_MAN_1)
	        {
	            // In three-player mode a 1-man indicator points straight to 9-man.
	            ret = PaiNum.PN_MAN_9;
			}
			else if (GET_NUM(pn) == 9) {
				// A 9 wraps to the 1 of its suit, e.g. 29 minus 8 gives 21; other suited tiles
				// step up by one.
				ret = pn - 8;
			}
			else {
				ret = pn + 1;
			}
			return ret;
		}

		/// <summary>
		/// ドラから ドラ表示牌を取得
		/// </summary>
		public static PaiNum GET_DORA_DISP_FROM_DORA(PaiNum pn) 
		{
			PaiNum ret = PaiNum.PN_NULL;
			if (!CHK_PN(pn))
				return ret;

			// Exact inverse of GET_DORA_FROM_DORA_DISP, including the three-player 9-man to 1-man
			// case and 1 wrapping up to 9 via +8.
			if (Utility.IS_JIHAI(pn)) {
				if (pn == PaiNum.PN_TON)		ret = PaiNum.PN_PEI;
				if (pn == PaiNum.PN_NAN)		ret = PaiNum.PN_TON;
				if (pn == PaiNum.PN_SHA)		ret = PaiNum.PN_NAN;
				if (pn == PaiNum.PN_PEI)		ret = PaiNum.PN_SHA;
				if (pn == PaiNum.PN_HAKU)		ret = PaiNum.PN_CHUN;
				if (pn == PaiNum.PN_HATSU)		ret = PaiNum.PN_HAKU;
				if (pn == PaiNum.PN_CHUN)		ret = PaiNum.PN_HATSU;
			}
	        else if (GameModeUtil.IsSanma() && pn == PaiNum.PN_MAN_9)
	        {
	            ret = PaiNum.PN_MAN_1;
			}
			else if (GET_NUM(pn) == 1) {
				ret = pn + 8;
			}
			else {
				ret = pn - 1;
			}
			return ret;
		}

		/// <summary>
		/// 牌の属性から、終了牌を取得
		/// </summary>
		public static PaiNum GET_END_COLPN(PaiCol pc) 
		{
			PaiNum pn = PaiNum.PN_NULL;

			switch (pc) {
			case PaiCol.PC_MANZU:
				pn = PaiNum.PN_MAN_9;
				break;
			case PaiCol.PC_PINZU:
				pn = PaiNum.PN_PIN_9;
				break;
			case PaiCol.PC_SOUZU:
				pn = PaiNum.PN_SOU_9;
				break;
			case PaiCol.PC_JIHAI:
				pn = PaiNum.PN_CHUN;
				break;
			default:
				break;
			}
			return pn;
		}

		/// <summary>
		/// 牌番号が有効な牌かを判定
		/// </summary>
		public static bool CHK_PN(PaiNum pn) 
		{
			bool ret = true;

			// Only the four contiguous ranges are valid; PN_NULL and values between ranges fail.
			if ((int)PaiNum.PN_MAN_1 <= (int)pn && (int)pn <= (int)PaiNum.PN_MAN_9) {
			}
			else if ((int)PaiNum.PN_SOU_1 <= (int)pn && (int)pn <= (int)PaiNum.PN_SOU_9) {
			}
			else if ((int)PaiNum.PN_PIN_1 <= (int)pn && (int)pn <= (int)PaiNum.PN_PIN_9) {
			}
			else if ((int)PaiNum.PN_TON <= (int)pn && (int)pn <= (int)PaiNum.PN_CHUN) {
			}
			else {
				ret = false;
			}
			return ret;
		}
		#endregion


		#region　点数計算

		/// <summary>
		/// 符・翻・役満数から 点数を出力
		/// </summary>
		public static int GET_POINT(int fu, int han, int yakuman, 
		                                   MahjongDefine.PointGetType type) {
			int mx;
			int my;
			int point = 0;

			// 役無しだと符は計算しない
			if (han <= 0)
				return 0;

			// 4翻以下の場合
			if (han < 5) {
				// 平和は例外
				if (fu == 25) {
					// Fu 25 with at least two han is looked up as 50 fu with one han less, e.g. 25
					// fu 3 han reads the 50 fu 2 han cell; with one han it scores 0.
					if (han < 2)
						return 0;

					fu = 50;
					han--;
				}

				// Rows start at 20 fu, so 30 fu gives row 1; fu below 20 clamps to row 0 and 110
				// fu or more to row 9.
				mx = fu / 10;
				// 20符始まりである為補正
				mx -= 2;

				if (mx < 0)
					mx = 0;
				else if (mx > 9)
					mx = 9;

				// Columns 0..3 stand for han 1..4.
				my = han - 1;
				if (my < 0 || my > 3)
					return 0;

	            // Only the sub-mangan table differs between deflation and standard rules.
	            if (GameModeUtil.IsDeflationRule()) {
					// デフレールの場合
					point = MahjongDefine.point_matrix_def [mx, my, (int)type];
	            }
	            else {
	                // 標準ルールの場合
	                point = MahjongDefine.point_matrix_tbl [mx, my, (int)type];
	            }
	        }
			else {
	            // mリーガールールならば、13翻以上のカズオは12翻扱いとする
	            if (GameModeUtil.IsMLeagueRule() && IS_KAZOE_YAKUMAN(han, yakuman)) {
	                // Under M-League rules a counted yakuman is scored on the 12-han row.
	                han = 12;
	            }

				// Mangan rows start at 5 han and clamp at row 8, so every 13+ han hand reads the
				// same row, which is then multiplied by the yakuman count when there is one, e.g.
				// a double yakuman doubles the cell.
				my = han - 5;

				if (my < 0)
					return 0;
				
				if (my > 8)
					my = 8;
				
	            // 標準ルールもデフレルールも満貫以上は同じ得点
	            point = MahjongDefine.mangan_matrix_tbl[my, (int)type];

				// 役満は ダブル役満や、トリプル役満がありうる
	            if (han >= 13 && yakuman > 0)
	                point *= yakuman;
	        }
			return point;
		}

		/// <summary>
		/// [ゲームルールの スコア] を返す
		/// </summary>
		public static float GET_SCORE(int id, int point, uint rank) {

			// rank is zero-based and must be below the player count; otherwise 0 is returned.
			float score = 0f;

			// rank のチェック
			if (rank >= Game.Rule.GetPlayers())
				return score;

			// Example: 35000 points, return 30000, first-place uma 20: 5000 + 20000 = 25000, plus
			// (30000 - 25000) × 4 players = 45000, giving 45.0 before tobi adjustments.
			int temp = point - Game.Rule.GetReturnPoint ();
			temp += Game.Rule.GetUma (rank) * 1000;

			if (rank == 0) {
	            // ひっくり返しの ポイントを足す
	            int hikkaeshi = (Game.Rule.GetReturnPoint () - Game.Rule.GetStartPoint ());
	            hikkaeshi *= Game.Rule.GetPlayers ();
				temp += hikkaeshi;
			}

			// トビ賞
			temp += Game.Rule.GetTobiPoint() * 1000 * SpAPI.GetTobashiPlayers(id, true);

			// 自分がトビ&トビ賞が存在する場合は 自分のぶんのトビ賞を引く
			if (point < 0 && SpAPI.IsExistTobisho()) {
				// A player below zero loses one tobi bonus as their own penalty when SpAPI reports
				// that tobi bonuses exist.
				temp -= Game.Rule.GetTobiPoint () * 1000;
			}

	        // 小数点切り捨てする為に百で割る
			temp /= 100;
			// Integer division by 100 truncates toward zero and the 0.1 factor then gives
			// thousands with one decimal, e.g. -1250 becomes -12 and then -1.2.
			score = temp;
			score *= 0.1f;

			return score;
		}

	    /// <summary>
	    /// MLリーグの ゲームルールの スコア を返す
	    /// </summary>
	    public static float GET_SCORE_ML(int id, int point, uint rank, int nb_1st, int nb_2nd, int nb_3rd) {
	        // Returns 0 outside M-League rules, for games without four players, for an
	        // out-of-range rank, or for a tie count that does not fit the rank.
	        float score = 0f;
	        // 対象ルールじゃない場合は０を返す
	        if (GameModeUtil.IsMLeagueRule() == false) {
	            return score;
	        }

	        // 人数、rank のチェック
	        if (Game.Rule.GetPlayers() != 4 || rank >= Game.Rule.GetPlayers()) {
	            return score;
	        }
	   
	        int temp = point - Game.Rule.GetReturnPoint ();
	        int hikkaeshi = (Game.Rule.GetReturnPoint () - Game.Rule.GetStartPoint ()) * Game.Rule.GetPlayers();
	        int uma1 = Game.Rule.GetUma (0) * 1000;
	        int uma2 = Game.Rule.GetUma (1) * 1000;
	        int uma3 = Game.Rule.GetUma (2) * 1000;
	        int uma4 = Game.Rule.GetUma (3) * 1000;

	        if (rank == 0) {
	            // ひっくり返しの ポイントを足す
	            int uma = 0;
	            if (nb_1st == 1) uma = uma1;
	            else if (nb_1st == 2) uma = uma1 + uma2;
	            else if (nb_1st == 3) uma = uma1 + uma2 + uma3;
	            else if (nb_1st == 4) uma = uma1 + uma2 + uma3 + uma4;
	            else return score;
	            // Tied first places share the return bonus and the uma of every position they
	            // occupy, e.g. two tied with uma 30 and 10 and a 20000 return bonus each add
	            // (20000 + 40000) / 2 = 30000.
	            temp += (hikkaeshi + uma) / nb_1st;
	        }
	        
	        // 同着が存在する場合ウマは分割とする
	        if (rank == 1) {
	            // Ties below first pool the uma of the positions they span in the same way, but
	            // receive no return bonus.
	            int uma = 0;
	            if (nb_2nd == 1) uma = uma2;
	            else if (nb_2nd == 2) uma = uma2 + uma3;
	            else if (nb_2nd == 3) uma = uma2 + uma3 + uma4;
	            else return score;
	            temp += uma / nb_2nd;
	        }
	        if (rank == 2) {
	            int uma = 0;
	            if (nb_3rd == 1) uma = uma3;
	            else if (nb_3rd == 2) uma = uma3 + uma4;
	            else return score;
	            temp += uma / nb_3rd;
	        }
	        if (rank == 3) {
	            // Rank 3 takes uma4 alone; a tie into last shows up as rank 2 with nb_3rd of 2.
	            temp += uma4;
	        }

	        // 小数点切り捨てする為に百で割る
	        temp /= 100;
	        score = temp;
	        score *= 0.1f;

	        return score;
	    }

	    // 現在の順位リストから、指定した順位の人数を返す
	    public static int GET_NUMBER_OF_RANK(List<int> rank_list, int rank) {
	        // Counts entries equal to rank, giving the tie count GET_SCORE_ML expects.
	        int nb = 0;
	        foreach (int elem in rank_list) {
	            if (elem == rank) {
	                nb++;
	            }
	        }
	        return nb;
	    }

		/// <summary>
		/// 満貫以上かを判定し数値で返す
		/// 判定できなければ MN_NULL
		/// </summary>
		public static ManganNum GET_MANGAN_NUM(int han, int fu, bool deflation, bool is_kazoe_yakuman = false) {

			ManganNum num = ManganNum.MN_NULL;

			// Thresholds are 5 han mangan, 6 haneman, 8 baiman, 11 sanbaiman and 13 yakuman, with
			// an M-League counted yakuman held at sanbaiman.
			if (han >= 5) {
				// 満貫
				num = ManganNum.MN_MANGAN;

				// 跳満
				if (han >= 6)
					num = ManganNum.MN_HANEMAN;

				// 倍満
				if (han >= 8)
					num = ManganNum.MN_BAIMAN;

				// 三倍満
				if (han >= 11)
					num = ManganNum.MN_SANBAIMAN;

				// 役満
				if (han >= 13) {
					num = ManganNum.MN_YAKUMAN;

			        // mリーガールールならば、カズオ手は三倍満扱いとする
			        if (GameModeUtil.IsMLeagueRule() && is_kazoe_yakuman == true)
			            num = ManganNum.MN_SANBAIMAN;
				}
			}

			if (num == ManganNum.MN_NULL) {
				// デフレなら満貫条件の調整
				int fu40 = (deflation) ? 40 : 30;

				// 三翻の時
				if (han == 3 && fu >= fu40 * 2)
					num = ManganNum.MN_MANGAN;
				else if (han == 4 && fu >= fu40)
					num = ManganNum.MN_MANGAN;
			}

			return num;
		}

		/// <summary>
		/// カズオ手 判定
		/// </summary>
		public static bool IS_KAZOE_YAKUMAN(int han, int yakuman_num)
		{
			bool is_kazoe = false;

			// A hand of 13 or more han with no real yakuman counted is a counted yakuman.
			if (han >= 13 && yakuman_num == 0)
				is_kazoe = true;

			return is_kazoe;
		}

		/// <summary>
		/// ツモ上がり時の得点を計算
		/// </summary>
		public static int GET_MY_INCOM_TUMO(bool sanma, bool agari_oya, int honba, int kyoutaku,
		                                    int fu, int han, int yakuman) {

			int income = 0;
			// 上がったのが親の場合
			if (agari_oya) {
				// A dealer win collects the dealer-rate payment from each opponent, two in
				// three-player and three otherwise; a non-dealer win takes one dealer payment and
				// the rest at non-dealer rate. Each deposit then adds 1000.
				income += GET_OTHER_PAY_TUMO (sanma, agari_oya, false, honba, fu, han, yakuman);
				income += GET_OTHER_PAY_TUMO (sanma, agari_oya, false, honba, fu, han, yakuman);
				if (!sanma) {
					income += GET_OTHER_PAY_TUMO (sanma, agari_oya, false, honba, fu, han, yakuman);
				}
			}
			else {
				income += GET_OTHER_PAY_TUMO (sanma, agari_oya, true, honba, fu, han, yakuman);
				income += GET_OTHER_PAY_TUMO (sanma, agari_oya, false, honba, fu, han, yakuman);
				if (!sanma) {
					income += GET_OTHER_PAY_TUMO (sanma, agari_oya, false, honba, fu, han, yakuman);
				}
			}
			income += kyoutaku * 1000;
			return income;
		}

		/// <summary>
		/// ほかの人が払うつもり上がりの点数
		/// </summary>
		public static int GET_OTHER_PAY_TUMO(bool sanma, bool agari_oya, bool pay_oya, int honba, 
		                                     int fu, int han, int yakuman) {
			int income = 0;
	        int base_income = 0;

			// 親がつもあがり
			if (agari_oya) {
				// 親がつもあがりで親が払うことはない
	            base_income = GET_POINT (fu, han, yakuman, MahjongDefine.PointGetType.PayOya); 
	            // Dealer wins always use the PayOya rate; for non-dealer wins base_income stays
	            // the non-dealer share even when the dealer pays, and only that share feeds the
	            // three-player bonus.
	            income = base_income;
			}
			else {
				// 子の場合
	            base_income = GET_POINT (fu, han, yakuman, MahjongDefine.PointGetType.PayKo);
	            if (pay_oya) {
	                income = GET_POINT (fu, han, yakuman, MahjongDefine.PointGetType.PayOya);
	            }
	            else {
	                income = base_income;
	            }
	        }
	        // 三麻ルールで計算方法が変わる法則を取り入れる
	        if (sanma) {
	            // Three-player tsumo adds half the base share rounded up to 100, e.g. 1300 gives
	            // 650 and then 700; each honba then adds 500 per payer in three-player and 100
	            // otherwise.
	            int temp_income = base_income/2;

	            // 100点未満切り上げルールを適用
	            int modulo = temp_income%100;
	            if (modulo != 0) {
	                temp_income -= modulo;
	                temp_income += 100;
	            }
	            income += temp_income;
	        }

	        // 本場を取り入れ
	        if (sanma)
	            income += honba * 500;
	        else 
	            income += honba * 100;

			return income;
		}

		/// <summary>
		/// ロン上がり時の得点を計算
		/// </summary>
		public static int GET_MY_INCOM_RON(bool sanma, bool oya, int honba, int kyoutaku,
		                                   int fu, int han, int yakuman) {
			int income = 0;
			// The winner's total is the discarder's payment plus 1000 per deposit.
			if (oya) {
				income += GET_OTHER_PAY_RON (sanma, true, honba, fu, han, yakuman);
			}
			else {
				income += GET_OTHER_PAY_RON (sanma, false, honba, fu, han, yakuman);
			}
	        // 供託を取り入れ
			income += kyoutaku * 1000;
			return income;
		}
		/// <summary>
		/// ほかの人が払うロン上がりの点数
		/// </summary>
		public static int GET_OTHER_PAY_RON(bool sanma, bool oya, int honba, 
		                                    int fu, int han, int yakuman) {
			int income = 0;
			// The discarder pays it all, with each honba adding 1000 in three-player and 300
			// otherwise.
			if (oya) {
				income += GET_POINT(fu, han, yakuman, MahjongDefine.PointGetType.Oya);
			}
			else {
				income += GET_POINT(fu, han, yakuman, MahjongDefine.PointGetType.Ko);
			}
	        // 本場を取り入れ
	        if (sanma)
	            income += honba * 1000;
	        else 
	            income += honba * 300;
			return income;
		}
		#endregion


		#region　役マン名表示

		private static Dictionary<YakuName, string> yakumanName;

		/// <summary>
		/// 役マン称号の登録
		/// </summary>
		static Utility()
		{
			// Built once by the static constructor; each yaku may appear only once, as Add throws
			// on a duplicate key.
			Dictionary<YakuName, string> names = new Dictionary<YakuName, string>();
			names.Add(YakuName.YN_TUISOU, "字一色");
			names.Add(YakuName.YN_4_ANKOU, "四暗刻");
			names.Add(YakuName.YN_RYUISOU, "緑一色");
			names.Add(YakuName.YN_SHO_4_SHI, "小四喜");
			names.Add(YakuName.YN_DAI_3_GEN, "大三元");
			names.Add(YakuName.YN_CHIN_ROUTOU, "清老頭");
			names.Add(YakuName.YN_4_KANTU, "四槓子");
			names.Add(YakuName.YN_9_REN, "九蓮宝燈");
			names.Add(YakuName.YN_KOKUSHI, "国士無双");
			names.Add(YakuName.YN_TEN_HOU, "天和");
			names.Add(YakuName.YN_CHI_HOU, "地和");
			names.Add(YakuName.YN_DAI_4_SHI, "大四喜");
			names.Add(YakuName.YN_4_ANKOU_TANKI, "四暗刻単騎待ち");
			names.Add(YakuName.YN_KOKUSHI_13_MEN, "国士無双１３面待ち");
			names.Add(YakuName.YN_9_REN_9_MACHI, "純正九蓮宝燈");
			yakumanName = names;
		}

		/// <summary>
		/// 役名から 役マン称号を取得
		/// </summary>
		public static string GetYakumanName(YakuName yaku)
		{
			string name = null;

			try {
				// Yaku missing from the table come back as null, because the missing-key exception
				// is swallowed.
				name = yakumanName[yaku];
			}
			catch (Exception) {
			}

			return name;
		}
		#endregion
	}
}
