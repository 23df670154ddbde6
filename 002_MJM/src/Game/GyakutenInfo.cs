/*
 * Works out, for the player at my_id, the smallest hand that would lift them to first place by
 * tsumo or by ron from the player at each of three seats. The caller fills sanma, my_id, oya_id,
 * honba, kyoutaku, before and seat, then calls MakeInfo and reads the results back per
 * GyakutenType through the getters. Each simulation copies before into after, applies the payments
 * that NORLATEC.Utility reports for one hand, and ranks the result with get_my_rank. GetAfterRank
 * runs the same simulation for a single han/fu pair that the caller chooses.
 */
using System;
using UnityEngine;

namespace Game
{
	// どの役で何順位になるか取得
	public class GyakutenInfo{

		public bool sanma;
		public int my_id;
		public int oya_id;
		public int honba;
		public int kyoutaku;
		/// <summary>
		/// before holds the starting scores and is never changed by the simulations. after is
		/// scratch space that every simulation rewrites, so it only reflects the most recent one.
		/// </summary>
		public int[] before;
		public int[] after;
		/// <summary>
		/// Seat number per player id, which get_player_id_by_seat matches against 1, 2 and 3 to
		/// find shimocha, toimen and kamicha.
		/// </summary>
		public int[] seat;
		/// <summary>
		/// One result per gyakuten type. possible is set once some ladder step gives rank 1, and
		/// none marks a ron type whose seat has no player.
		/// </summary>
		public struct Data{
			public bool possible;
			public NORLATEC.ManganNum mangan_num;
			public int fu;
			public int han;
			public int yakuman;
			public GC gc;
			public bool none;
		}
		/// <summary>
		/// Ladder of hands ordered from largest to smallest, which the search loops walk by
		/// incrementing. GC_TOP has the same value, 1, as GC_4_YAKUMAN, and both loops start there.
		/// </summary>
		public enum GC : int {
			GC_5_YAKUMAN = 0,
			GC_4_YAKUMAN,
			GC_3_YAKUMAN,
			GC_2_YAKUMAN,
			GC_1_YAKUMAN,
			GC_3_MANGAN,
			GC_2_MANGAN,
			GC_HANEMAN,
			GC_1_MANGAN,
			GC_4HAN_20FU,
			GC_3HAN_40FU,
			GC_3HAN_30FU,
			GC_3HAN_20FU,
			GC_2HAN_40FU,
			GC_2HAN_30FU,
			GC_2HAN_20FU,
			GC_1HAN_40FU,
			GC_1HAN_30FU,
			GC_MAX,
			GC_TOP = 1,		// 1位になるので最高条件
		};
		/// <summary>
		/// Indexed by (int)NORLATEC.GyakutenType, so the four types must map to 0 through 3.
		/// </summary>
		private Data[] data;

		/// <summary>
		/// gc starts at GC_MAX and mangan_num at MN_NULL so that an unfilled entry can be told
		/// apart from a found condition.
		/// </summary>
		public GyakutenInfo()
		{
			sanma = false;
			my_id = oya_id = 0;
			honba = kyoutaku = 0;
			before = new int[4];
			after = new int[4];
			seat = new int[4];
			data = new Data[4];
			for(int i=0; i<data.Length; i++){
				data[i].possible = false;
				data[i].mangan_num = NORLATEC.ManganNum.MN_NULL;
				data[i].fu = 0;
				data[i].han = 0;
				data[i].yakuman = 0;
				data[i].gc = GC.GC_MAX;
				data[i].none = false;
			}
		}

		public int GetMyCurrentRank()	// 現状の順位取得
		{
			reset_after();
			int rank = get_my_rank();
			return rank;
		}

		private void reset_after()		// 逆転スコアリセット
		{
			for(int i=0; i<4; i++){
				after[i] = before[i];
			}
		}

		/// <summary>
		/// Only players with a strictly higher score push the rank down, so a tie counts as first.
		/// For example, with after = {30000, 25000, 25000, 20000} and my_id = 1, only player 0 is
		/// higher, so the rank is 2. Raising player 1 to 30000 would give rank 1.
		/// </summary>
		private int get_my_rank()		// 自分の順位取得
		{
			int my_rank = 1;		// 一位スタート
			for(int i=0; i<Rule.GetPlayers(); i++)
			{
				if(i == my_id) continue;
				if(after[i] > after[my_id])
				{
					my_rank++;
				}
			}
			return my_rank;
		}

		/// <summary>
		/// Returns the first id whose seat equals the argument, or -1 when none of the first
		/// Rule.GetPlayers() ids has that seat.
		/// </summary>
		int get_player_id_by_seat(int seat)		// 席から player_id 取得
		{
			int id = -1;
			for(int i=0; i<Rule.GetPlayers(); i++)
			{
				if(this.seat[i] == seat){
					id = i;
					break;
				}
			}
			return id;
		}

		/// <summary>
		/// The yakuman steps are given 13 han per yakuman (2 yakuman gives 26), and the
		/// mangan-class steps are given han values inside their bands with 30 fu. GC_MAX falls
		/// through to 0, and the callers skip any step that returns 0.
		/// </summary>
		int get_han(GC gc)		// 逆転するための飜数チェック
		{
			int han = 0;
			switch(gc){
			case GC.GC_5_YAKUMAN:		han = 65; break;
			case GC.GC_4_YAKUMAN:		han = 52; break;
			case GC.GC_3_YAKUMAN:		han = 39; break;
			case GC.GC_2_YAKUMAN:		han = 26; break;
			case GC.GC_1_YAKUMAN:		han = 13; break;
			case GC.GC_3_MANGAN:		han = 11; break;
			case GC.GC_2_MANGAN:		han = 8; break;
			case GC.GC_HANEMAN:			han = 6; break;
			case GC.GC_1_MANGAN:		han = 5; break;
			case GC.GC_4HAN_20FU:		han = 4; break;
			case GC.GC_3HAN_20FU:		han = 3; break;
			case GC.GC_3HAN_30FU:		han = 3; break;
			case GC.GC_3HAN_40FU:		han = 3; break;
			case GC.GC_2HAN_20FU:		han = 2; break;
			case GC.GC_2HAN_30FU:		han = 2; break;
			case GC.GC_2HAN_40FU:		han = 2; break;
			case GC.GC_1HAN_30FU:		han = 1; break;
			case GC.GC_1HAN_40FU:		han = 1; break;
			}
			return han;
		}

		int get_fu(GC gc)		// 必要符数
		{
			int fu = 0;
			switch(gc){
			case GC.GC_5_YAKUMAN:		fu = 30; break;
			case GC.GC_4_YAKUMAN:		fu = 30; break;
			case GC.GC_3_YAKUMAN:		fu = 30; break;
			case GC.GC_2_YAKUMAN:		fu = 30; break;
			case GC.GC_1_YAKUMAN:		fu = 30; break;
			case GC.GC_3_MANGAN:		fu = 30; break;
			case GC.GC_2_MANGAN:		fu = 30; break;
			case GC.GC_HANEMAN:			fu = 30; break;
			case GC.GC_1_MANGAN:		fu = 30; break;
			case GC.GC_4HAN_20FU:		fu = 20; break;
			case GC.GC_3HAN_20FU:		fu = 20; break;
			case GC.GC_3HAN_30FU:		fu = 30; break;
			case GC.GC_3HAN_40FU:		fu = 40; break;
			case GC.GC_2HAN_20FU:		fu = 20; break;
			case GC.GC_2HAN_30FU:		fu = 30; break;
			case GC.GC_2HAN_40FU:		fu = 40; break;
			case GC.GC_1HAN_30FU:		fu = 30; break;
			case GC.GC_1HAN_40FU:		fu = 40; break;
			}
			return fu;
		}

		int get_yakuman(GC gc)	// 役満倍率取得
		{
			int yakuman = 0;
			switch(gc){
			case GC.GC_5_YAKUMAN:		yakuman = 5; break;
			case GC.GC_4_YAKUMAN:		yakuman = 4; break;
			case GC.GC_3_YAKUMAN:		yakuman = 3; break;
			case GC.GC_2_YAKUMAN:		yakuman = 2; break;
			case GC.GC_1_YAKUMAN:		yakuman = 1; break;
			case GC.GC_3_MANGAN:		yakuman = 0; break;
			case GC.GC_2_MANGAN:		yakuman = 0; break;
			case GC.GC_HANEMAN:			yakuman = 0; break;
			case GC.GC_1_MANGAN:		yakuman = 0; break;
			case GC.GC_4HAN_20FU:		yakuman = 0; break;
			case GC.GC_3HAN_20FU:		yakuman = 0; break;
			case GC.GC_3HAN_30FU:		yakuman = 0; break;
			case GC.GC_3HAN_40FU:		yakuman = 0; break;
			case GC.GC_2HAN_20FU:		yakuman = 0; break;
			case GC.GC_2HAN_30FU:		yakuman = 0; break;
			case GC.GC_2HAN_40FU:		yakuman = 0; break;
			case GC.GC_1HAN_30FU:		yakuman = 0; break;
			case GC.GC_1HAN_40FU:		yakuman = 0; break;
			}
			return yakuman;
		}

		// ツモした時に逆転する条件をセット
		void make_info_tumo()
		{
			NORLATEC.GyakutenType type = NORLATEC.GyakutenType.TUMO;
			// Every step that still yields rank 1 overwrites the entry with that smaller hand, and
			// the first failure stops the walk. So the entry ends on the smallest hand that still
			// wins first place. If four yakuman already fails, possible stays false.
			for(GC gc=GC.GC_4_YAKUMAN; gc<GC.GC_MAX; gc++)
			{
				// 同点に持ち込む必要がある条件は却下
				if( gc == GC.GC_3HAN_40FU ) continue;
				if( gc == GC.GC_2HAN_40FU ) continue;
				if( gc == GC.GC_1HAN_40FU ) continue;

				int han = get_han(gc);
				int fu = get_fu(gc);
				int yakuman = get_yakuman(gc);

				if(han == 0 || fu == 0) continue;

				// 和了点を他家から支払ってもらう
				reset_after();
				for(int i=0; i<Rule.GetPlayers(); i++)
				{
					if(i == my_id){
						after[i] += NORLATEC.Utility.GET_MY_INCOM_TUMO(sanma,(my_id==oya_id),honba,kyoutaku,fu,han,yakuman);
					}else{
						bool isOya = false;
						if(i == oya_id) isOya = true;
						// Every other player pays. The dealer is flagged separately because a
						// dealer and a non-dealer pay different shares.
						after[i] -= NORLATEC.Utility.GET_OTHER_PAY_TUMO(sanma,(my_id==oya_id),isOya,honba,fu,han,yakuman);
					}
				}
				if(get_my_rank() == 1){
					data[(int)type].possible = true;
					data[(int)type].mangan_num = NORLATEC.Utility.GET_MANGAN_NUM(han,fu,false,false);
					data[(int)type].fu = fu;
					data[(int)type].han = han;
					data[(int)type].yakuman = yakuman;
					data[(int)type].gc = gc;
				}else{
					break;
				}
			}
		}

		// ロンした時に逆転する条件をセット
		void make_info_ron(NORLATEC.GyakutenType gt)
		{
			int targetSeat = -1;
			switch(gt){
			// Seat 3 maps to kamicha, 1 to shimocha and 2 to toimen. An unexpected type leaves its
			// entry untouched.
			case NORLATEC.GyakutenType.KAMICHA_RON:		targetSeat = get_player_id_by_seat(3); break;
			case NORLATEC.GyakutenType.SHIMOCHA_RON:		targetSeat = get_player_id_by_seat(1); break;
			case NORLATEC.GyakutenType.TOIMEN_RON:		targetSeat = get_player_id_by_seat(2); break;
			default: return;
			}
			// No player holds that seat among the first Rule.GetPlayers() ids, so the type is
			// marked none and possible stays false.
			if(targetSeat == -1){
				data[(int)gt].none = true;
				return;
			}
			for(GC gc = GC.GC_4_YAKUMAN; gc<GC.GC_MAX; gc++)
			{
				// 他家に収縮してもらう時はツモらないといけないので、ツモ専用の条件を除外
				if( gc == GC.GC_4HAN_20FU ) continue;
				if( gc == GC.GC_3HAN_20FU ) continue;
				if( gc == GC.GC_2HAN_20FU ) continue;

				int han = get_han(gc);
				int fu = get_fu(gc);
				int yakuman = get_yakuman(gc);

				if(han == 0 || fu == 0) continue;

				// 和了点を他家から支払ってもらう
				reset_after();
				for(int i=0; i<Rule.GetPlayers(); i++)
				{
					if(i == my_id){
						after[i] += NORLATEC.Utility.GET_MY_INCOM_RON(sanma,(my_id==oya_id),honba,kyoutaku,fu,han,yakuman);
					}else if(i == targetSeat){
						after[i] -= NORLATEC.Utility.GET_OTHER_PAY_RON(sanma,(my_id==oya_id),honba,fu,han,yakuman);
					}
				}
				if(get_my_rank() == 1){
					data[(int)gt].possible = true;
					data[(int)gt].mangan_num = NORLATEC.Utility.GET_MANGAN_NUM(han,fu,false,false);
					data[(int)gt].fu = fu;
					data[(int)gt].han = han;
					data[(int)gt].yakuman = yakuman;
					data[(int)gt].gc = gc;
				}else{
					break;
				}
			}
		}

		/// <summary>
		/// The inputs must be set before this call. If the player is already first, it returns
		/// before touching data, so the getters then report whatever data already held.
		/// </summary>
		public void MakeInfo()		// 同点以上で逆転する条件を作成
		{
			reset_after();		// 逆転スコアをリセット

			if(get_my_rank() == 1){
				return;
			}

			for(NORLATEC.GyakutenType type = NORLATEC.GyakutenType.TUMO; type < NORLATEC.GyakutenType.MAX; type++)
			{
				switch(type)
				{
				case NORLATEC.GyakutenType.TUMO:
					make_info_tumo();
					break;
				case NORLATEC.GyakutenType.KAMICHA_RON:
					make_info_ron(NORLATEC.GyakutenType.KAMICHA_RON);
					break;
				case NORLATEC.GyakutenType.SHIMOCHA_RON:
					make_info_ron(NORLATEC.GyakutenType.SHIMOCHA_RON);
					break;
				case NORLATEC.GyakutenType.TOIMEN_RON:
					make_info_ron(NORLATEC.GyakutenType.TOIMEN_RON);
					break;
				}
			}
		}

		/// <summary>
		/// Runs MakeInfo once for each row of GyakutenChk.chk_tbl. Every row overwrites the inputs,
		/// and data is left with the last row's results.
		/// </summary>
		public void Test()
		{
			for(int i=0; i<GyakutenChk.chk_tbl.Length; i++)
			{
				sanma = GyakutenChk.chk_tbl[i].sanma;
				my_id = GyakutenChk.chk_tbl[i].my_id;
				oya_id = GyakutenChk.chk_tbl[i].oya_id;
				honba = GyakutenChk.chk_tbl[i].honba;
				kyoutaku = GyakutenChk.chk_tbl[i].kyoutaku;
				before[0] = GyakutenChk.chk_tbl[i].p0_score;
				before[1] = GyakutenChk.chk_tbl[i].p1_score;
				before[2] = GyakutenChk.chk_tbl[i].p2_score;
				before[3] = GyakutenChk.chk_tbl[i].p3_score;

				seat[0] = GyakutenChk.chk_tbl[i].p0_seat;
				seat[1] = GyakutenChk.chk_tbl[i].p1_seat;
				seat[2] = GyakutenChk.chk_tbl[i].p2_seat;
				seat[3] = GyakutenChk.chk_tbl[i].p3_seat;

				// The table's kaze value for each player is taken out of that player's starting
				// score before the check.
				before[0] -= GyakutenChk.chk_tbl[i].p0_kaze;
				before[1] -= GyakutenChk.chk_tbl[i].p1_kaze;
				before[2] -= GyakutenChk.chk_tbl[i].p2_kaze;
				before[3] -= GyakutenChk.chk_tbl[i].p3_kaze;

				MakeInfo();		// 逆転状況のチェック
			}
		}

		/// <summary>
		/// Returns true only for the four known types while data exists. Every getter returns its
		/// default value for any other type.
		/// </summary>
		bool get_gyakuten_data_check(NORLATEC.GyakutenType type)		// データチェック
		{
			bool ret = false;
			if(data == null) return ret;
			switch(type)
			{
			case NORLATEC.GyakutenType.TUMO:
			case NORLATEC.GyakutenType.KAMICHA_RON:
			case NORLATEC.GyakutenType.SHIMOCHA_RON:
			case NORLATEC.GyakutenType.TOIMEN_RON:
				ret = true;
				break;
			}
			return ret;
		}

		public NORLATEC.ManganNum GetGyakutenManganNum(NORLATEC.GyakutenType type)
		{
			NORLATEC.ManganNum mn= NORLATEC.ManganNum.MN_NULL;
			if(get_gyakuten_data_check(type)){
				mn = data[(int)type].mangan_num;
			}
			return mn;
		}

		public int GetGyakutenHan(NORLATEC.GyakutenType type)		// 必要飜数
		{
			int hanne = 0;
			if(get_gyakuten_data_check(type)){
				hanne = data[(int)type].han;
			}
			return hanne;
		}

		public int GetGyakutenFu(NORLATEC.GyakutenType type)		// 必要符数
		{
			int fu = 0;
			if(get_gyakuten_data_check(type)){
				fu = data[(int)type].fu;
			}
			return fu;
		}

		public int GetGyakutenYakuman(NORLATEC.GyakutenType type)	// 必要数役満
		{
			int yakuman = 0;
			if(get_gyakuten_data_check(type)){
				yakuman = data[(int)type].yakuman;
			}
			return yakuman;
		}

		public GC GetGyakutenCondition(NORLATEC.GyakutenType type)		// どのパターンなのか？
		{
			GC gc = GC.GC_MAX;
			if(get_gyakuten_data_check(type)){
				gc = data[(int)type].gc;
			}
			return gc;
		}

		/// <summary>
		/// The default here is true for unknown types, while the stored none field defaults to
		/// false, so the two can disagree.
		/// </summary>
		public bool isNoneData(NORLATEC.GyakutenType type)
		{
			bool none = true;
			if(get_gyakuten_data_check(type)){
				none = data[(int)type].none;
			}
			return none;
		}

		public bool IsPossible(NORLATEC.GyakutenType type)			// 逆転可能性
		{
			bool possible = false;
			if(get_gyakuten_data_check(type)){
				possible = data[(int)type].possible;
			}
			return possible;
		}

		/// <summary>
		/// Uses the same payments as make_info_ron, but for one given hand, and returns the rank
		/// instead of recording it. It returns -1 when the seat has no player, and also for any
		/// non-ron type, because targetSeat then stays -1.
		/// </summary>
		int get_after_rank_ron(NORLATEC.GyakutenType gt, int han, int fu, int yakuman)
		{
			int targetSeat = -1;
			switch(gt){
			case NORLATEC.GyakutenType.KAMICHA_RON:		targetSeat = get_player_id_by_seat(3); break;
			case NORLATEC.GyakutenType.SHIMOCHA_RON:		targetSeat = get_player_id_by_seat(1); break;
			case NORLATEC.GyakutenType.TOIMEN_RON:		targetSeat = get_player_id_by_seat(2); break;
			}
			if(targetSeat == -1) return -1;

			// 和了点を他家から支払ってもらう
			reset_after();
			for(int i=0; i<Rule.GetPlayers(); i++)
			{
				if(i == my_id){
					after[i] += NORLATEC.Utility.GET_MY_INCOM_RON(sanma,(my_id==oya_id),honba,kyoutaku,fu,han,yakuman);
				}else if(i == targetSeat){
					after[i] -= NORLATEC.Utility.GET_OTHER_PAY_RON(sanma,(my_id==oya_id),honba,fu,han,yakuman);
				}
			}
			return get_my_rank();
		}

		int get_after_rank_tumo(NORLATEC.GyakutenType type, int han, int fu, int yakuman)
		{
			// 和了点を他家から支払ってもらう
			reset_after();
			for(int i=0; i<Rule.GetPlayers(); i++)
			{
				if(i == my_id){
					after[i] += NORLATEC.Utility.GET_MY_INCOM_TUMO(sanma,(my_id==oya_id),honba,kyoutaku,fu,han,yakuman);
				}else{
					bool isOya = false;
					if(i == oya_id) isOya = true;
					after[i] -= NORLATEC.Utility.GET_OTHER_PAY_TUMO(sanma,(my_id==oya_id),isOya,honba,fu,han,yakuman);
				}
			}
			return get_my_rank();
		}

		// 対象の役を上がった時の結果の順位予測
		public int GetAfterRank(NORLATEC.GyakutenType gt, int han, int fu)
		{
			// A han of 13 or more is counted as one yakuman, for example han = 26 still passes
			// yakuman = 1. The result is -1 for a type that is not handled or a ron with no player
			// at that seat. The call overwrites after.
			int rank = -1;
			int yakuman = 0;
			if( han >= 13 ){
				// 役満突入
				yakuman = 1;
			}
			switch(gt)
			{
			case NORLATEC.GyakutenType.TUMO:
				rank = get_after_rank_tumo(gt, han, fu, yakuman);
				break;
			case NORLATEC.GyakutenType.KAMICHA_RON:
			case NORLATEC.GyakutenType.SHIMOCHA_RON:
			case NORLATEC.GyakutenType.TOIMEN_RON:
				rank = get_after_rank_ron(gt, han, fu, yakuman);
				break;
			}
			return rank;
		}
	};
}
