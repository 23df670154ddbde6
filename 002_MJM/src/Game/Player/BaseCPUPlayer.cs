/*
 * Scores candidate discards and judges calls for computer players. Each candidate discard is
 * wrapped in a DahaiAI that holds five factors. The setPrioFrom* methods lower or overwrite those
 * factors in place, and getPrio multiplies them together. The analysis helpers read the inherited
 * bakyou and tehai to decide which adjustments apply: hand mode, one-suit target, yakuhai and
 * tanyao aims, and push-or-fold stance. check_tenpai instead picks a waiting discard directly.
 * ActionState and ReactionState hold the request and enable flags that a subclass sets for its own
 * turn and for reactions to other players' discards.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using BribeVex;
using MJM;
using NORLATEC;

namespace Game.Player
{
	/// <summary>
	/// Abstract base: the constructor only forwards to PlayerBase, and the fields below are shared
	/// by every helper in the class.
	/// </summary>
	public abstract class BaseCPUPlayer : PlayerBase
	{
		/// <summary>
		/// action/reaction state variables
		/// </summary>
		#region action/reaction
		protected class ActionState
		{
			/// <summary>
			/// request
			/// </summary>
			public bool IsActionRequested
			{
                // The reach request is not part of this OR, so a reach request on its own leaves
                // IsActionRequested false.
                get { return IsDahaiRequested || IsTsumoAgariRequested || Is99Requested || IsKanRequested || IsAnKanRequested || IsKaKanRequested; }
			}

			/// <summary>
			/// speficy the request
			/// </summary>
            public bool IsDahaiRequested		{ get; set; }
            public bool IsTsumoAgariRequested	{ get; set; }
			public bool Is99Requested			{ set; get; }
			public bool IsKanRequested			{ set; get; }
            public bool IsAnKanRequested		{ get; set; }
			public bool IsKaKanRequested		{ get; set; }
			public bool IsReachRequested        { get; set; }

			/// <summary>
			/// enable
			/// </summary>
			public bool IsActionEnable
			{
                // IsKanRequested has no matching enable flag, so kan does not count towards
                // IsActionEnable.
                get { return IsTsumoAgariEnable || Is99Enable || IsAnKanEnable || IsKaKanEnable || IsReachEnable; }
			}
            public bool IsTsumoAgariEnable  { get; set; }
            public bool Is99Enable			{ get; set; }
            public bool IsAnKanEnable		{ get; set; }
			public bool IsKaKanEnable		{ get; set; }
            public bool IsReachEnable       { get; set; }

			/// <summary>
			/// kan tile
			/// </summary>
            public NakiPattern nakiPattern	{ get; set; }
		}
        /// <summary>
        /// Has no initializer and is not assigned in this class.
        /// </summary>
        protected ActionState actionState;

		/// <summary>
		/// reaction management
		/// </summary>
		protected class ReactionState
		{
			/// <summary>
			/// requested?
			/// </summary>
			public bool IsReactionRequested
			{
                // Cancel and nagashi mangan requests count as a requested reaction, although
                // neither has an enable flag in IsReactionEnable.
                get { return IsCancelRequested || IsRonRequested || IsPonRequested || IsChiRequested || IsMinKanRequested || IsNagashiManganRequested; }
			}

			/// <summary>
			/// specify what request we issued
			/// </summary>
			 public bool IsCancelRequested				{ get; set; }
			 public bool IsRonRequested					{ get; set; }
			 public bool IsPonRequested					{ get; set; }
			 public bool IsChiRequested					{ get; set; }
			 public bool IsMinKanRequested				{ get; set; }
			 public bool IsNagashiManganRequested		{ get; set; }

			/// <summary>
			/// enable?
			/// </summary>
			public bool IsReactionEnable
			{
                get { return IsRonEnable || IsPonEnable || IsChiEnable || IsMinKanEnable; }
			}
			public bool IsRonEnable						{ get; set; }
            public bool IsPonEnable						{ get; set; }
            public bool IsChiEnable						{ get; set; }
            public bool IsMinKanEnable					{ get; set; }

			/// <summary>
			/// if chi
			/// </summary>
            public NakiPattern nakiPattern				{ get; set; }
		}
        /// <summary>
        /// Has no initializer. isNakiEnable writes to it on a successful chi, so it must be
        /// assigned before that path runs.
        /// </summary>
        protected ReactionState reactionState;
		#endregion


        /// <summary>
        /// Each player creates its own MahjongAnalyze instance when the object is built.
        /// </summary>
        protected MahjongAnalyze norlatec = new MahjongAnalyze();
        protected float awakeTime;
        protected PaiData selectPai;
        protected int   selectIdx;
        protected bool  selectReach;

        /// <summary>
        /// data to be used in AI descision
        /// </summary>
		#region AI ajust vars
        protected enum AIAIM_MODE
        {
            /// <summary>
            /// check_chitoi_or_kokushi returns only NORMAL, CHITOI or KOKUSHI, never MAX.
            /// </summary>
            NORMAL,
            CHITOI,
            KOKUSHI,
            MAX
        }

		/// <summary>
		/// get_oshi_hiki returns OSHI, MAWASHI or HIKI, and setPrioFromAnpai can overwrite the
		/// stance with HIKI.
		/// </summary>
		protected enum AIAIM_OSHIHIKI
		{
			OSHI,
			MAWASHI,
			HIKI,
			MAX
		}

		/// <summary>
		/// One candidate discard. All five factors start at 1.0, and the priority is their product,
		/// so any single factor scales the whole result. The set* methods overwrite a factor, mul*
		/// scale it, and decSpeed subtracts from it. The order of calls therefore matters: a
		/// setSpeed after a mulSpeed throws the multiplication away.
		/// </summary>
		public class DahaiAI
		{
            /// <summary>
            /// Public because the helpers read del_pd (the tile to discard), the shanten values,
            /// waits and points from it.
            /// </summary>
            public NorlatecNaniKiru nani_kiru;
            private float prio_isshoku;
            private float prio_speed;
            private float prio_teyaku;
            private float prio_mentsu;
			private float prio_anpai;

			public DahaiAI(NorlatecNaniKiru _nani_kiru)
			{
                this.nani_kiru = _nani_kiru;
				this.prio_isshoku= 1.0f;
				this.prio_speed= 1.0f;
				this.prio_teyaku= 1.0f;
				this.prio_mentsu= 1.0f;
                this.prio_anpai = 1.0f;
			}

			public void mulAnpai(float _prio)
			{
				this.prio_anpai *= _prio;
			}

			/// <summary>
			/// Overwrites rather than scales, so only the last value set survives.
			/// </summary>
			public void setIsshoku(float _prio)
			{
				this.prio_isshoku = _prio;
			}

			public void mulTeyaku(float _prio)
			{
				this.prio_teyaku *= _prio;
			}

			public void setSpeed(float _prio)
			{
				this.prio_speed = _prio;
			}

			public void mulSpeed(float _prio)
			{
				this.prio_speed *= _prio;
			}

			/// <summary>
			/// Subtracts rather than scales. setPrioFromHaiOnly calls it right after setSpeed: for
			/// example, a number 4 with a count of 3 gives 0.8 - 0.06 = 0.74.
			/// </summary>
			public void decSpeed(float _prio)
			{
				this.prio_speed -= _prio;
			}

			public void mulMentsu(float _prio)
			{
				this.prio_mentsu *= _prio;
			}

            /// <summary>
            /// Builds one debug line: the tile number, the product to six decimals, then each
            /// factor to two decimals.
            /// </summary>
            public string toString()
            {
                return this.nani_kiru.del_pd.paiNum.ToString()
                       + " " + this.getPrio().ToString("f6")
                       + " isshoku:" + prio_isshoku.ToString("f2")
                       + " spd:" + prio_speed.ToString("f2")
                       + " yaku:" + prio_teyaku.ToString("f2")
                       + " mentsu:" + prio_mentsu.ToString("f2")
                       + " anpai:" + prio_anpai.ToString("f2");
            }

			/// <summary>
			/// Example: isshoku 1.0, speed 0.3, teyaku 1.0, mentsu 0.1 and anpai 0.02 give 0.0006.
			/// </summary>
			public float getPrio()
			{
				return this.prio_isshoku * this.prio_speed * this.prio_teyaku * this.prio_mentsu * this.prio_anpai;
			}
		}

		#endregion


		/// <summary>
		/// searchYakuhai only ever adds to this list. It may hold the same tile more than once if
		/// the search runs repeatedly without the list being cleared.
		/// </summary>
		public List<PaiNum> ai_aim_pon = new List<PaiNum>();
		public List<PaiNum[]> ai_aim_chi = new List<PaiNum[]>();

        /// <summary>
        /// Stays null until log_print_start runs.
        /// </summary>
        private System.Text.StringBuilder log;

		/// constructor
		public BaseCPUPlayer(short playerID, MahjongDefine.Kaze baKaze, MahjongDefine.Kaze myKaze, int seat, bool cpu)
			: base(playerID, baKaze, myKaze, seat, cpu)
		{
		}

		/// <summary>
		/// Returns 0 unless this is the last hand of the game and this player holds the lowest
		/// score. In that case it returns the gap to the next-lowest score. Example: scores 25000,
		/// 18000, 30000, 27000 with this player on 18000 sort to 18000, 25000, 27000, 30000, giving
		/// 7000.
		/// </summary>
		protected int isDecidedLast()
		{
			if (!BribeVex.SpAPI.IsAllLast())
			{ // オーラス以外なら無条件に 0
				return 0;
			}

			int my_score = BribeVex.SpAPI.GetbaData().score[BribeVex.SpAPI.GetMyID()];
			List<int> score_list = new List<int>();
			for (int i = 0; i < Rule.GetPlayers(); i++)
			{
				score_list.Add(BribeVex.SpAPI.GetbaData().score[i]);
			}
			// Sorting ascending puts the lowest score first and the next-lowest second.
			score_list.Sort();

			// A player tied for lowest still passes this check, and the gap computed next is then
			// 0.
			if (score_list[0] != my_score)
				return 0;

			int d = score_list[1]-score_list[0];

			return d;
		}

		/// <summary>
		/// Decides push (OSHI), weave (MAWASHI) or fold (HIKI). It first checks the aggressive
		/// exits in order: dora-rich early hands, expensive tenpai, and a one-suit target. Only
		/// after that does it look for dangerous opponents. The genbutsu and jyunanpai lists are
		/// filled only on the MAWASHI and HIKI paths, and entries are appended without clearing
		/// existing ones.
		/// </summary>
		protected AIAIM_OSHIHIKI get_oshi_hiki(List<DahaiAI> dahai_list, int min_shanten, int target_some,
												  ref List<PaiNum> genbutsu, ref List<PaiNum> jyunanpai)
		{
			if (bakyou == null) { return AIAIM_OSHIHIKI.HIKI; }
			if (tehai == null) { return AIAIM_OSHIHIKI.HIKI; }

			int yama_remain = bakyou.YamaRemain;

			// Requires at most two shanten and more than four wall tiles per player; with four
			// players, more than 16 tiles must remain.
			if (min_shanten <= 2 && yama_remain > 4 * Rule.GetPlayers())
			{
				int my_dora_num = bakyou.AI_GetDoraFromMyTehai(this.tehai);
				int other_num = bakyou.AI_GetDoraFromSarashiNaki(playerID);
				// Pushes with at least three dora counted between the hand and this player's own
				// calls, or with two dora in a closed hand.
				if (other_num + my_dora_num >= 3 || (my_dora_num >= 2 && this.tehai.IsMenzen))
				{
					return AIAIM_OSHIHIKI.OSHI;
				}
			}

			if (min_shanten == 0)
			{
				// Starts as a large sentinel. If no candidate keeps tenpai, the value stays at
				// 1000000 and the test below returns OSHI.
				int min_point = 1000000;
				foreach (DahaiAI dahai_ai in dahai_list)
				{
					if (dahai_ai.nani_kiru.min_shanten == 0)
					{
						if (dahai_ai.nani_kiru.max_point < min_point)
						{
							min_point = dahai_ai.nani_kiru.max_point;
						}
					}
				}
				// Pushes only when every tenpai-keeping discard still reaches at least 8000 in
				// max_point.
				if (min_point >= 8000)
				{
					return AIAIM_OSHIHIKI.OSHI;
				}
			}


			// A target_some other than -1 means searchIsshoku found a one-suit target.
			if (min_shanten <= 2 && target_some != -1)
			{
				return AIAIM_OSHIHIKI.OSHI;
			}


			// Collects the opponents to defend against. is_shushu_bakkou records whether any of
			// them was added by the dora-calls rule, which later turns the result into HIKI.
			List<short> chk_id_list = new List<short>();

			bool is_shushu_bakkou = false;

			for (short chk_id = 0; chk_id < Rule.GetPlayers(); chk_id++)
			{
				if (chk_id == playerID) continue;

				// A reaching opponent counts only while this player is not yet tenpai.
				if (bakyou.AI_GetReach(chk_id) && min_shanten >= 1)
				{
					chk_id_list.Add(chk_id);
				}
				else if (bakyou.AI_GetDoraFromSarashiNaki(chk_id) >= 3 && yama_remain <= 7 * Rule.GetPlayers())
				{
					// Opponents with at least three dora in their calls count once at most seven
					// wall tiles per player remain.
					chk_id_list.Add(chk_id);
					is_shushu_bakkou = true;
				}
				else
				{
					// Opponents with two or more calls count if those calls span at most one of
					// the first three tile groups. The fourth slot of is_same_shokkan is not part
					// of the test. Two calls count while more than four tiles per player remain;
					// three or more calls count while more than eleven per player remain.
					List<TehaiNaki> chk_naki = bakyou.AI_GetNakiList(chk_id);
					if (chk_naki.Count > 1)
					{
						int[] is_same_shokkan = { 0, 0, 0, 0 };
						foreach (TehaiNaki naki in chk_naki)
						{
							// Integer division by 10 maps a tile number to its group index.
							is_same_shokkan[(int)naki.pai[0].paiNum / 10]++;
						}
						if (is_same_shokkan[0] * is_same_shokkan[1] == 0 &&
							is_same_shokkan[0] * is_same_shokkan[2] == 0 &&
							is_same_shokkan[1] * is_same_shokkan[2] == 0)
						{
							if (chk_naki.Count == 2)
							{
								if (yama_remain > 4 * Rule.GetPlayers())
								{
									chk_id_list.Add(chk_id);
								}
							}
							else
							{
								if (yama_remain > 11 * Rule.GetPlayers())
								{
									chk_id_list.Add(chk_id);
								}
							}
						}
					}
				}
			}

			// Classifies each candidate against every listed opponent. A candidate goes into
			// genbutsu when it is genbutsu for all of them. It goes into jyunanpai when each
			// opponent has it either as genbutsu or as a jyunanpai tile. A tile held in several
			// entries is appended once per entry.
			if (chk_id_list.Count > 0)
			{
				for (int dahai_idx = 0; dahai_idx < dahai_list.Count; dahai_idx++)
				{
					PaiNum chk_pn = dahai_list[dahai_idx].nani_kiru.del_pd.paiNum;
					int genbutsu_num = 0;
					int jyunanpai_num = 0;
					foreach (short chk_id in chk_id_list)
					{
						List<PaiNum> chk_genbutsu = bakyou.AI_GetGenbutuPaiNumList(chk_id);
						bool is_genbutsu = false;
						bool is_jyunanpai = false;
						foreach (PaiNum genbutsu_pn in chk_genbutsu)
						{
							if (genbutsu_pn == chk_pn)
							{
								is_genbutsu = true;
								break;
							}

							// A number tile counts as jyunanpai for an opponent when a genbutsu of
							// the same group sits exactly three ranks away. For example, a
							// genbutsu 4 makes 1 and 7 of that group count.
							if (chk_pn < PaiNum.PN_TON)
							{
								if ((int)genbutsu_pn / 10 == (int)chk_pn / 10)
								{
									int pd = Math.Abs((int)genbutsu_pn % 10 - (int)chk_pn % 10);
									if (pd == 3)
									{
										is_jyunanpai = true;
									}
								}
							}
						}

						if (is_genbutsu)
						{
							genbutsu_num++;
						}
						if (is_jyunanpai)
						{
							jyunanpai_num++;
						}
					}
					if (genbutsu_num == chk_id_list.Count)
					{
						genbutsu.Add(chk_pn);
					}
					else if (genbutsu_num + jyunanpai_num == chk_id_list.Count)
					{
						jyunanpai.Add(chk_pn);
					}
				}

				if (is_shushu_bakkou)
				{
					return AIAIM_OSHIHIKI.HIKI;
				}

				// There are dangerous opponents, but none came from the dora rule.
				return AIAIM_OSHIHIKI.MAWASHI;
			}

			// No opponent matched any rule, so the lists are left untouched.
			return AIAIM_OSHIHIKI.OSHI;
		}


		/// <summary>
		/// Among discards that keep tenpai, picks the one with the most live waits. A furiten wait
		/// has its count divided by the player count, so 8 waits with four players score 2. Ties go
		/// first to the higher max_point. When max_point is also equal, keeping the discard with
		/// fewer dora (counting the red flag plus omo_dora matches) wins. Failing that, the higher
		/// getPaiRank wins. Returns -1 when not tenpai.
		/// </summary>
		protected int check_tenpai(List<DahaiAI> dahai_list, int min_shanten)
		{
			int tenpai_idx = -1;

			if (min_shanten == 0)
			{
				int max_tsumo_machi = -1;
				int maxi = -1;
				for (int dahai_idx = 0; dahai_idx < dahai_list.Count; dahai_idx++)
				{
					if (dahai_list[dahai_idx].nani_kiru.min_shanten == 0)
					{
						int remain_furiten = dahai_list[dahai_idx].nani_kiru.tump_machi_remain;
						// Integer division, so with four players a furiten wait of 3 scores 0.
						if (dahai_list[dahai_idx].nani_kiru.furiten) remain_furiten /= Rule.GetPlayers();
						if (remain_furiten > max_tsumo_machi)
						{
							maxi = dahai_idx;
							max_tsumo_machi = remain_furiten;
						}
						else if (remain_furiten == max_tsumo_machi)
						{
							if (dahai_list[dahai_idx].nani_kiru.max_point > dahai_list[maxi].nani_kiru.max_point)
							{
								maxi = dahai_idx;
								max_tsumo_machi = remain_furiten;
							}

							if (dahai_list[dahai_idx].nani_kiru.max_point == dahai_list[maxi].nani_kiru.max_point)
							{
								int chk_dora1 = 0;
								int chk_dora2 = 0;
								if (dahai_list[dahai_idx].nani_kiru.del_pd.aka) chk_dora1++;
								if (dahai_list[maxi].nani_kiru.del_pd.aka) chk_dora2++;
								
								foreach (PaiNum omo_dora in bakyou.omo_dora)
								{
									if(dahai_list[dahai_idx].nani_kiru.del_pd.paiNum == omo_dora) chk_dora1++;
									if(dahai_list[maxi].nani_kiru.del_pd.paiNum == omo_dora) chk_dora2++;
								}

								if (chk_dora1 < chk_dora2)
								{
									maxi = dahai_idx;
									max_tsumo_machi = remain_furiten;
								}
								else
								{
									int prio1 = getPaiRank(dahai_list[dahai_idx].nani_kiru.del_pd.paiNum);
									int prio2 = getPaiRank(dahai_list[maxi].nani_kiru.del_pd.paiNum);
									if (prio1 > prio2)
									{
										maxi = dahai_idx;
										max_tsumo_machi = remain_furiten;
									}
								}
							}
						}
					}
				}
				// Checks the undivided remaining waits, so a chosen discard with no waits left
				// still yields -1.
				if (maxi >= 0 && dahai_list[maxi].nani_kiru.tump_machi_remain > 0)
				{
					tenpai_idx = maxi;
				}
			}

			return tenpai_idx;
		}


		/// <summary>
		/// Ranks how central a tile is: winds of the round or seat score 1, other honors 0, and
		/// number tiles run from 2 for 1 and 9 up to 6 for 5. check_tenpai prefers discarding the
		/// higher rank on a tie.
		/// </summary>
		protected int getPaiRank(PaiNum pn)
		{
			if (pn >= PaiNum.PN_TON)
			{
				if (isBakazeOrJikaze(pn))
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}

			// The remainder after dividing by 10 is the tile rank, 1 to 9, for number tiles.
			switch ((int)pn % 10)
			{
				case 1: case 9: return 2; // 1, 9
				case 2: case 8: return 3; // 2, 8
				case 3: case 7: return 4; // 3, 7
				case 4: case 6: return 5; // 4, 6
				case 5:         return 6; // 5
				default:        return 0;
			}
		}



		/// <summary>
		/// Only closed hands can leave NORMAL. Any candidate that reaches min_shanten through the
		/// normal form forces NORMAL; otherwise kokushi wins over chitoi. One exception: when
		/// chitoi sits at 2 shanten and the best normal shanten is 3, the result stays NORMAL.
		/// </summary>
		protected AIAIM_MODE check_chitoi_or_kokushi(List<DahaiAI> dahai_list, int min_shanten)
		{
			if (!tehai.IsMenzen) return AIAIM_MODE.NORMAL;
			// 13 is the starting maximum for the running minimum of normal-form shanten.
			int min_normal_shanten = 13;


			foreach (DahaiAI dahai in dahai_list)
			{
				if (dahai.nani_kiru.min_shanten_normal == min_shanten)
				{ // 他の役の方が早い
					return AIAIM_MODE.NORMAL;
				}
				if(dahai.nani_kiru.min_shanten_normal < min_normal_shanten)
				{
					min_normal_shanten = dahai.nani_kiru.min_shanten_normal;
				}
			}

			foreach (DahaiAI dahai_ai in dahai_list)
			{
				if (dahai_ai.nani_kiru.min_shanten_kokushi == min_shanten)
				{
					return AIAIM_MODE.KOKUSHI;
				}
			}

			foreach (DahaiAI dahai_ai in dahai_list)
			{
				if (dahai_ai.nani_kiru.min_shanten_chitoi == min_shanten)
				{
					// Example: a chitoi candidate at 2 shanten while the normal form is at best 3
					// gives NORMAL.
					if (min_shanten == 2 && min_normal_shanten == 3)
					{
						break;
					}
					else
					{
						return AIAIM_MODE.CHITOI;
					}
				}
			}

			return AIAIM_MODE.NORMAL;
		}

		// returns value for target_some
		//   0 - 2: 萬子・索子 or 筒子
		//   -1: other than above
		protected int searchIsshoku(List<DahaiAI> dahai_list, int max_shanten, int min_shanten)
		{
			// Counts called tiles per group: index 0 for man, 1 for sou, 2 for pin. Honors are not
			// counted.
			int[] exist_num = { 0, 0, 0 };

			for (int i = 0; i < exist_num.Length; i++)
			{
				exist_num[i] = 0;
			}

			int target_some = -1;

			int target_some_from_naki = -1;

			// With calls, a mix of two number groups returns -1. Calls in one group lock the
			// search to that group. Calls of honors only leave every group open.
			if (!tehai.IsMenzen)
			{
				foreach (TehaiNaki naki in tehai.naki)
				{
					foreach (PaiData pd in naki.pai)
					{
						if (pd.paiNum <= PaiNum.PN_MAN_9)
						{
							exist_num[0]++;
						}
						else if (pd.paiNum <= PaiNum.PN_SOU_9)
						{
							exist_num[1]++;
						}
						else if (pd.paiNum < PaiNum.PN_TON)
						{
							exist_num[2]++;
						}
					}
				}

				if (exist_num[0] * exist_num[1] > 0 || 
					exist_num[0] * exist_num[2] > 0 ||
					exist_num[1] * exist_num[2] > 0)
				{
					// 既に２種
					return target_some;
				}
				else
				{
					for (int i = 0; i < exist_num.Length; i++)
					{
						if (exist_num[i] > 0)
						{
							target_some_from_naki = i;
						}
					}
				}
			}


			// For each allowed group, counts candidate number tiles from other groups. The group
			// is accepted when none of those off-group discards has min_shanten below max_shanten
			// and their count is at most min_shanten. A later accepted group overwrites an earlier
			// one, so the highest index wins.
			for (int idx = 0; idx < exist_num.Length; idx++)
			{
				if (target_some_from_naki != -1 && target_some_from_naki != idx)
				{
					// 既に不要の種類の副露をしていたらスキップ
					continue;
				}

				PaiNum min_pn;
				PaiNum max_pn;
				switch (idx)
				{
					case 0:
						min_pn = PaiNum.PN_MAN_1;
						max_pn = PaiNum.PN_MAN_9;
						break;
					case 1:
						min_pn = PaiNum.PN_SOU_1;
						max_pn = PaiNum.PN_SOU_9;
						break;
					case 2:
						min_pn = PaiNum.PN_PIN_1;
						max_pn = PaiNum.PN_PIN_9;
						break;
					default: // ここには来ないはず
						min_pn = PaiNum.PN_MAN_1;
						max_pn = PaiNum.PN_MAN_9;
						break;
				}

				int other_kind_num = 0;
				bool is_other_kind_needed = false;
				foreach (DahaiAI dahai_ai in dahai_list)
				{
					if (dahai_ai.nani_kiru.del_pd.paiNum >= min_pn && dahai_ai.nani_kiru.del_pd.paiNum <= max_pn)
					{
						continue;
					}
					if (dahai_ai.nani_kiru.del_pd.paiNum >= PaiNum.PN_TON)
					{
						continue;
					}

					other_kind_num++;
					if (dahai_ai.nani_kiru.min_shanten < max_shanten)
					{
						is_other_kind_needed = true;
						break;
					}
				}

				// Example: min_shanten 2 with two off-group candidates, neither of which beats
				// max_shanten, accepts the group.
				if (!is_other_kind_needed && other_kind_num <= min_shanten)
				{
					target_some = idx;
				}
			}

			return target_some;
		}

		/// <summary>
		/// Returns true when a yakuhai source exists. That is a called dragon or value wind, a
		/// concealed triplet of a value honor, or a concealed pair of one whose count from
		/// AI_GetPaiCntFromSarashi is below 4. Each such pair tile is added to ai_aim_pon.
		/// </summary>
		protected bool searchYakuhai(ref List<PaiNum> aim_pon)
		{
			if (bakyou == null) { return false; }
			if (tehai == null) { return false; }

			bool is_nashi = false;
			if (!tehai.IsMenzen)
			{
				foreach (TehaiNaki naki in tehai.naki)
				{
					// Tiles after PN_PEI are dragons here; they count regardless of the winds.
					if (naki.pai[0].paiNum > PaiNum.PN_PEI) is_nashi = true;
					if (isBakazeOrJikaze(naki.pai[0].paiNum))
					{
						is_nashi = true;
					}
				}
			}

			for (PaiNum pnum = PaiNum.PN_TON; pnum <= PaiNum.PN_CHUN; pnum++)
			{
				int same_count = 0;
				// Winds that are neither the round wind nor the seat wind are skipped; dragons are
				// always checked.
				if (pnum <= PaiNum.PN_PEI && !isBakazeOrJikaze(pnum)) continue;

				for (int i = 0; i < tehai.Count; i++)
				{
					if (tehai[i].paiNum == pnum)
					{
						same_count++;
					}
				}
				if (same_count >= 3)
				{
					is_nashi = true;
				}
				if (same_count == 2 && bakyou.AI_GetPaiCntFromSarashi(pnum) < 4)
				{
					ai_aim_pon.Add(pnum);
					is_nashi = true;
				}
			}
			return is_nashi;
		}

		/// <summary>
		/// Tanyao is aimed for only when no call contains a yaochu tile and every yaochu candidate
		/// can be discarded without raising shanten above the minimum. The number of yaochu
		/// candidates must also be at most min_shanten, and the hand must be within two shanten.
		/// Example: min_shanten 2 with three yaochu candidates returns false.
		/// </summary>
		protected bool searchTanyao(List<DahaiAI> dahai_list, int min_shanten,
										ref List<PaiNum[]> aim_chi, ref List<PaiNum> aim_pon)
		{
			if (!tehai.IsMenzen)
			{
				foreach (TehaiNaki naki in tehai.naki)
				{
					foreach (PaiData pd in naki.pai)
					{
						if (isYaochu(pd.paiNum)) return false;
					}
				}
			}

			int yaochu_num = 0;
			foreach (DahaiAI dahai in dahai_list)
			{
				if (isYaochu(dahai.nani_kiru.del_pd.paiNum))
				{
					if (dahai.nani_kiru.min_shanten > min_shanten)
						return false;
					++yaochu_num;
				}
			}
			if (yaochu_num > min_shanten)
			{
				return false;
			}


			if (min_shanten <= 2)
			{
				return true;
			}

			return false;
		}

		protected void searchNakihai(List<DahaiAI> dahai_list, int min_shanten,
										ref List<PaiNum[]> aim_chi, ref List<PaiNum> aim_pon, bool isTanyao)
		{
			foreach (DahaiAI dahai_ai in dahai_list)
			{
				if (!isTanyao || !isYaochu(dahai_ai.nani_kiru.del_pd.paiNum))
				{
					if (dahai_ai.nani_kiru.min_shanten > min_shanten)
						return;
				}

			}
		}

		/// <summary>
		/// Scales the anpai factor. Genbutsu candidates take 0.02 and then a further factor by tile
		/// type; for example, a genbutsu 5 ends at 0.02 × 0.7 = 0.014. Jyunanpai candidates take
		/// 0.05. When safe tiles exist but none of them keeps min_shanten, the stance is forced to
		/// HIKI. When no candidate is safe, every tile takes a milder factor between 0.7 and 0.9
		/// and the stance is left unchanged.
		/// </summary>
		protected void setPrioFromAnpai(ref AIAIM_OSHIHIKI oshi_hiki, ref List<DahaiAI> dahai_list,
			List<PaiNum> genbutsu, List<PaiNum> jyunanpai, int min_shanten)
		{
			bool is_set = false;
			bool best_pai_is_anpai = false;
			for (int dahai_idx = 0; dahai_idx < dahai_list.Count; dahai_idx++)
			{
				bool is_genbutsu = false;
				foreach (PaiNum chk_pn in genbutsu)
				{
					if (dahai_list[dahai_idx].nani_kiru.del_pd.paiNum == chk_pn)
					{
						if (dahai_list[dahai_idx].nani_kiru.min_shanten == min_shanten)
						{
							best_pai_is_anpai = true;
						}
						dahai_list[dahai_idx].mulAnpai(0.02f);

						// Tiles above PN_PIN_9 are honors. Counts of 1 to 3 add 0.8 to 0.9; any
						// other count adds nothing.
						if (chk_pn > PaiNum.PN_PIN_9)
						{   // 字牌
							int counting = bakyou.AI_GetPaiCntFromSarashi(chk_pn);
							if (counting == 1)
							{
								dahai_list[dahai_idx].mulAnpai(0.8f);
							}
							else if (counting == 2)
							{
								dahai_list[dahai_idx].mulAnpai(0.85f);
							}
							else if (counting == 3)
							{
								dahai_list[dahai_idx].mulAnpai(0.9f);
							}
						}
						else
						{   // 数牌
							switch ((int)chk_pn % 10)
							{
								case 5: // 5
									dahai_list[dahai_idx].mulAnpai(0.7f);
									break;

								case 4:
								case 6: // 4, 6
									dahai_list[dahai_idx].mulAnpai(0.72f);
									break;

								case 3:
								case 7: // 3, 7
									dahai_list[dahai_idx].mulAnpai(0.74f);
									break;

								case 2:
								case 8: // 2, 8
									dahai_list[dahai_idx].mulAnpai(0.76f);
									break;

								default: // 1, 9
									dahai_list[dahai_idx].mulAnpai(0.78f);
									break;
							}
						}
						is_set = true;
						is_genbutsu = true;
						break;
					}
				}

				// A genbutsu entry is never also scaled as jyunanpai.
				if (is_genbutsu) continue;

				foreach (PaiNum chk_pn in jyunanpai)
				{
					if (dahai_list[dahai_idx].nani_kiru.del_pd.paiNum == chk_pn)
					{
						if (dahai_list[dahai_idx].nani_kiru.min_shanten == min_shanten)
						{
							best_pai_is_anpai = true;
						}
						dahai_list[dahai_idx].mulAnpai(0.05f);
						is_set = true;
						break;
					}
				}
			}
			// 安牌がひとつもなかった時の変化
			if (!is_set)
			{
				for (int dahai_idx = 0; dahai_idx < dahai_list.Count; dahai_idx++)
				{
					PaiNum chk_pn = dahai_list[dahai_idx].nani_kiru.del_pd.paiNum;

					// With no safe tile, honors take 0.9 down to 0.7 as the count rises from 1 to
					// 4; a count of 0 leaves the factor unchanged.
					if (chk_pn > PaiNum.PN_PIN_9)
					{   // 字牌
						int counting = bakyou.AI_GetPaiCntFromSarashi(chk_pn);
						if (counting == 1)
						{
							dahai_list[dahai_idx].mulAnpai(0.9f);
						}
						else if (counting == 2)
						{
							dahai_list[dahai_idx].mulAnpai(0.75f);
						}
						else if (counting == 3)
						{
							dahai_list[dahai_idx].mulAnpai(0.72f);
						}
						else if (counting == 4)
						{
							dahai_list[dahai_idx].mulAnpai(0.7f);
						}
					}
					else
					{   // 数牌
						// Number tiles take a factor from 0.88 for a 5 down to 0.8 for terminals.
						switch ((int)chk_pn % 10)
						{
							case 5: // 5
								dahai_list[dahai_idx].mulAnpai(0.88f);
								break;

							case 4:
							case 6: // 4, 6
								dahai_list[dahai_idx].mulAnpai(0.86f);
								break;

							case 3:
							case 7: // 3, 7
								dahai_list[dahai_idx].mulAnpai(0.84f);
								break;

							case 2:
							case 8: // 2, 8
								dahai_list[dahai_idx].mulAnpai(0.82f);
								break;

							default: // 1, 9
								dahai_list[dahai_idx].mulAnpai(0.8f);
								break;
						}
					}
				}
			}
			else if (!best_pai_is_anpai)
			{
				oshi_hiki = AIAIM_OSHIHIKI.HIKI;
			}
		}


		/// <summary>
		/// Applies the mode-based factors. A one-suit target sets isshoku to 1.0 for honors and
		/// in-suit tiles and to 0.1 for every other tile. A yakuhai aim in NORMAL mode scales
		/// teyaku down for everything except value honors worth keeping. A tanyao aim scales teyaku
		/// of yaochu tiles by 0.2. Kokushi mode skips the isshoku and tanyao steps.
		/// </summary>
		protected void setPrioFromTehaiMode(ref List<DahaiAI> dahai_list,
												AIAIM_MODE aiaim_mode, int target_some, bool aim_yakuhai, bool aim_tanyao)
		{
			if (bakyou == null) { return; }
			if (tehai == null) { return; }


			if (aiaim_mode != AIAIM_MODE.KOKUSHI)
			{
				if (target_some >= 0)
				{
					for (int ai = 0; ai < dahai_list.Count; ai++)
					{
						if (dahai_list[ai].nani_kiru.del_pd.paiNum >= PaiNum.PN_TON)
						{ // 字は対象
							dahai_list[ai].setIsshoku(1.0f);
						}
						else
						{
							switch (target_some)
							{
								case 0:
									if (dahai_list[ai].nani_kiru.del_pd.paiNum >= PaiNum.PN_MAN_1 && dahai_list[ai].nani_kiru.del_pd.paiNum <= PaiNum.PN_MAN_9)
									{
										dahai_list[ai].setIsshoku(1.0f);
									}
									else
									{
										dahai_list[ai].setIsshoku(0.1f);
									}
									break;
								case 1:
									if (dahai_list[ai].nani_kiru.del_pd.paiNum >= PaiNum.PN_SOU_1 && dahai_list[ai].nani_kiru.del_pd.paiNum <= PaiNum.PN_SOU_9)
									{
										dahai_list[ai].setIsshoku(1.0f);
									}
									else
									{
										dahai_list[ai].setIsshoku(0.1f);
									}
									break;
								case 2:
									if (dahai_list[ai].nani_kiru.del_pd.paiNum >= PaiNum.PN_PIN_1 && dahai_list[ai].nani_kiru.del_pd.paiNum <= PaiNum.PN_PIN_9)
									{
										dahai_list[ai].setIsshoku(1.0f);
									}
									else
									{
										dahai_list[ai].setIsshoku(0.1f);
									}
									break;
								default:
									dahai_list[ai].setIsshoku(0.1f);
									break;
							}
						}
					}
				}
			}

			// Number tiles and non-value winds take 0.1, so the value honors stand out.
			if (aiaim_mode == AIAIM_MODE.NORMAL && aim_yakuhai) // 国士・七対子を狙わないとき
			{
				for (int ai = 0; ai < dahai_list.Count; ai++)
				{
					if (dahai_list[ai].nani_kiru.del_pd.paiNum < PaiNum.PN_TON)
					{ // 数牌
						dahai_list[ai].mulTeyaku(0.1f);
					}
					else if (dahai_list[ai].nani_kiru.del_pd.paiNum <= PaiNum.PN_PEI && !isBakazeOrJikaze(dahai_list[ai].nani_kiru.del_pd.paiNum))
					{ // 字牌のうち、東南西北
						dahai_list[ai].mulTeyaku(0.1f);
					}
					else
					{ // 役牌
						// Counts candidate entries sharing this tile. This matches the copies in
						// hand only if every held tile has its own entry. A value-honor pair drops
						// to 0.1 only when the count reported for it is 4, a triplet is left
						// alone, and a single drops to 0.75, 0.3 or 0.1 for a count of 1, 2 or
						// more.
						int same_num = 0;
						for (int i = 0; i < dahai_list.Count; i++)
						{
							if (dahai_list[ai].nani_kiru.del_pd.paiNum == dahai_list[i].nani_kiru.del_pd.paiNum)
							{
								same_num++;
							}
						}
						if (same_num == 2)
						{
							if (bakyou.AI_GetPaiCntFromSarashi(dahai_list[ai].nani_kiru.del_pd.paiNum) == 4)
							{
								dahai_list[ai].mulTeyaku(0.1f);
							}
						}
						else if (same_num == 1)
						{
							switch (bakyou.AI_GetPaiCntFromSarashi(dahai_list[ai].nani_kiru.del_pd.paiNum))
							{
								case 1:
									dahai_list[ai].mulTeyaku(0.75f);
									break;
								case 2:
									dahai_list[ai].mulTeyaku(0.3f);
									break;
								default:
									dahai_list[ai].mulTeyaku(0.1f);
									break;
							}
						}
					}
				}
			}


			if (aiaim_mode != AIAIM_MODE.KOKUSHI && aim_tanyao)
			{
				for (int ai = 0; ai < dahai_list.Count; ai++)
				{
					if (isYaochu(dahai_list[ai].nani_kiru.del_pd.paiNum))
					{
						dahai_list[ai].mulTeyaku(0.2f);
					}
				}
			}
		}



		/// <summary>
		/// In CHITOI or KOKUSHI mode, looks at the entries at min_shanten and halves teyaku for
		/// those whose normal-form shanten is not the best among them. Example: normal shanten 2
		/// and 3 at the same min_shanten leave the 2 untouched and halve the 3.
		/// </summary>
		protected void setPrioFromYaku(ref List<DahaiAI> dahai_list, AIAIM_MODE teyaku_mode, int min_shanten)
		{
			if (teyaku_mode != AIAIM_MODE.NORMAL)
			{
				int normal_shanten = 100;
				for (int dahai_idx = 0; dahai_idx < dahai_list.Count; dahai_idx++)
				{
					if (dahai_list[dahai_idx].nani_kiru.min_shanten == min_shanten && dahai_list[dahai_idx].nani_kiru.min_shanten_normal < normal_shanten)
					{
						normal_shanten = dahai_list[dahai_idx].nani_kiru.min_shanten_normal;
					}
				}
				for (int dahai_idx = 0; dahai_idx < dahai_list.Count; dahai_idx++)
				{
					if (dahai_list[dahai_idx].nani_kiru.min_shanten == min_shanten && dahai_list[dahai_idx].nani_kiru.min_shanten_normal != normal_shanten)
					{
						dahai_list[dahai_idx].mulTeyaku(0.5f);
					}
				}
			}
		}


		/// <summary>
		/// Sets the speed factor from the tile alone. Red tiles and omo_dora get 1.0. In a
		/// three-player game, man 1 and man 9 get 0.05. Value honors get 0.2 to 0.05 and other
		/// honors 0.1 to 0.05, falling as the count rises. Number tiles get a base from 0.3 for
		/// terminals to 0.9 for 5, minus 0.05, 0.06 or 0.07 for a count of 2, 3 or 4. The speed
		/// factor is overwritten rather than scaled, so this must run before any mulSpeed.
		/// </summary>
		protected void setPrioFromHaiOnly(ref List<DahaiAI> dahai_list)
		{
			if (bakyou == null) { return; }
			if (tehai == null) { return; }

			for (int i = 0; i < dahai_list.Count; i++)
			{
				PaiData pd = dahai_list[i].nani_kiru.del_pd;
				if (pd.aka)
				{
					dahai_list[i].setSpeed(1.0f);
				}
				else
				{
					bool is_dora = false;
					foreach (PaiNum dora_pn in bakyou.omo_dora)
					{
						if (pd.paiNum == dora_pn)
						{
							dahai_list[i].setSpeed(1.0f);
							is_dora = true;
							break;
						}
					}
					if (is_dora) continue;

					if (Rule.GetPlayers() == 3)
					{
						if (pd.paiNum == PaiNum.PN_MAN_1 || pd.paiNum == PaiNum.PN_MAN_9)
						{
							dahai_list[i].setSpeed(0.05f);
							continue;
						}
					}

					if (pd.paiNum >= PaiNum.PN_TON)
					{	// 字牌
						if (isBakazeOrJikaze(pd.paiNum))
						{	// 役牌
							switch (bakyou.AI_GetPaiCntFromSarashi(pd.paiNum))
							{
								default:
									dahai_list[i].setSpeed(0.2f);
									break;
								case 2:
									dahai_list[i].setSpeed(0.15f);
									break;
								case 3: case 4:
									dahai_list[i].setSpeed(0.05f);
									break;
							}
						}
						else
						{	// 役無し
							switch (bakyou.AI_GetPaiCntFromSarashi(pd.paiNum))
							{
								default:
									dahai_list[i].setSpeed(0.1f);
									break;
								case 2:
									dahai_list[i].setSpeed(0.08f);
									break;
								case 3: case 4:
									dahai_list[i].setSpeed(0.05f);
									break;
							}
						}
					}
					else
					{	// 数牌
						switch ((int)pd.paiNum % 10)
						{
							case 1: case 9:
								dahai_list[i].setSpeed(0.3f);
								break;
							case 2: case 8:
								dahai_list[i].setSpeed(0.4f);
								break;
							case 3: case 7:
								dahai_list[i].setSpeed(0.7f);
								break;
							case 4: case 6:
								dahai_list[i].setSpeed(0.8f);
								break;
							case 5:
								dahai_list[i].setSpeed(0.9f);
								break;
						}

						switch (bakyou.AI_GetPaiCntFromSarashi(pd.paiNum))
						{
							default:
								break;
							case 2:
								dahai_list[i].decSpeed(0.05f);
								break;
							case 3:
								dahai_list[i].decSpeed(0.06f);
								break;
							case 4:
								dahai_list[i].decSpeed(0.07f);
								break;
						}
					}
				}
			}
		}


		/// <summary>
		/// Scales the mentsu factor by the shape each tile forms with other candidates of the same
		/// group. Triplets are untouched. Pairs are halved when chitoi shanten is at most 3;
		/// otherwise they are skipped. Isolated honors take 0.15 or 0.1. For number tiles, the
		/// pattern blocks below are tried in order, and the first match applies its factor and
		/// moves on, so each tile takes at most one shape factor.
		/// </summary>
		protected void setPrioFromHaiKouritsu(ref List<DahaiAI> dahai_list, int min_shanten_chitoi)
		{
			for (int i = 0; i < dahai_list.Count; i++)
			{
				PaiData pd = dahai_list[i].nani_kiru.del_pd;

				int same_num = 0;
				for (int i_same_num = 0; i_same_num < dahai_list.Count; i_same_num++)
				{
					if (pd.paiNum == dahai_list[i_same_num].nani_kiru.del_pd.paiNum)
					{
						same_num++;
					}
				}
				// same_num includes the entry itself, so 1 means a single copy.
				switch (same_num)
				{
					case 3:
						continue;
					case 2:
						if (min_shanten_chitoi <= 3)
						{
							dahai_list[i].mulMentsu(0.5f);
						}
						else
						{
							continue;
						}
						break;
					default:
						break;
				}


				if (Rule.GetPlayers() == 3)
				{
					if (pd.paiNum == PaiNum.PN_MAN_1 || pd.paiNum == PaiNum.PN_MAN_9)
					{
						dahai_list[i].mulMentsu(0.01f);
						continue;
					}
				}


				if (pd.paiNum >= PaiNum.PN_TON)
				{	// 字牌
					if (isBakazeOrJikaze(pd.paiNum))
					{
						dahai_list[i].mulMentsu(0.15f);
					}
					else
					{
						dahai_list[i].mulMentsu(0.1f);
					}
				}
				else
				{	// 数牌
					int num = (int)pd.paiNum % 10;
					int shoku = (int)pd.paiNum / 10;

					bool is_slide = false;

					if (num == 1 || num == 9)
					{ // スリーチーになる牌はなるべく残さない
						for (int i2 = 0; i2 < dahai_list.Count; i2++)
						{
							PaiData pd2 = dahai_list[i2].nani_kiru.del_pd;
							int num2 = (int)pd2.paiNum % 10;
							int shoku2 = (int)pd2.paiNum / 10;
							if (shoku2 != shoku) continue;
							int num_abs = Math.Abs(num2 - num);
							if (num_abs == 3)
							{
								is_slide = true;
							}
							if(num_abs < 3)
							{ // くっつきに近い隣接性があるときはスルー
								is_slide = false;
								break;
							}
						}
						if (is_slide)
						{
							dahai_list[i].mulMentsu(0.1f);
							continue;
						}
					}

					is_slide = false;
					bool is_syakoboun_big = false;
					// A terminal with a tile one away and another three away, with no 5 and
					// nothing two away in its group, takes 0.15. Example: 1 with 2 and 4.
					if (num == 1 || num == 9)
					{ // ペンチャンになる牌はなるべく残さない
						for (int i2 = 0; i2 < dahai_list.Count; i2++)
						{
							PaiData pd2 = dahai_list[i2].nani_kiru.del_pd;
							int num2 = (int)pd2.paiNum % 10;
							int shoku2 = (int)pd2.paiNum / 10;

							if (shoku2 != shoku) continue;


							if (num2 == 5)
							{ // 5ならペンチャンではない
								is_slide = false;
								is_syakoboun_big = false;
								break;
							}


							int num_abs = Math.Abs(num2 - num);
							if (num_abs == 2)
							{ // 受け入れられる隣接性があるならばペンチャンではない
								is_slide = false;
								is_syakoboun_big = false;
								break;
							}

							if (num_abs == 1)
							{ // 継続性に非常に近い
								is_slide = true;
							}
							if (num_abs == 3)
							{ // 3 8
								is_syakoboun_big = true;
							}

						}

						if (is_slide && is_syakoboun_big)
						{ // 3 4 ならペンチャン、3 8 ならシャボは守備を除き価値あり
							dahai_list[i].mulMentsu(0.15f);
							continue;
						}
					}

					is_slide = false;
					is_syakoboun_big = false;
					// A terminal with tiles two and three away and none one away takes 0.2.
					// Example: 9 with 7 and 6.
					if (num == 1 || num == 9)
					{ // シャボになる牌はなるべく残さない
						for (int i2 = 0; i2 < dahai_list.Count; i2++)
						{
							PaiData pd2 = dahai_list[i2].nani_kiru.del_pd;
							int num2 = (int)pd2.paiNum % 10;
							int shoku2 = (int)pd2.paiNum / 10;

							if (shoku2 != shoku) continue;

							int num_abs = Math.Abs(num2 - num);
							if (num_abs == 1)
							{ // 隣接があるならばシャボではない
								is_slide = false;
								is_syakoboun_big = false;
								break;
							}

							if (num_abs == 2)
							{ // カンチャンの隣接性
								is_slide = true;
							}
							if (num_abs == 3)
							{ // ペンチャンでなければ使える
								is_syakoboun_big = true;
							}

						}

						if (is_slide && is_syakoboun_big)
						{
							dahai_list[i].mulMentsu(0.2f);
							continue;
						}
					}


					is_slide = false;
					// A 2 or 8 whose only nearby tile is three away, with none one or two away,
					// takes 0.23. Example: 2 with 5.
					if (num == 2 || num == 8)
					{ // カンチャンになるかもしれない2 8 牌はなるべく残さない
						for (int i2 = 0; i2 < dahai_list.Count; i2++)
						{
							PaiData pd2 = dahai_list[i2].nani_kiru.del_pd;
							int num2 = (int)pd2.paiNum % 10;
							int shoku2 = (int)pd2.paiNum / 10;

							if (shoku2 != shoku) continue;

							if (num == 2 && num2 == 1)
							{ // 隣接1-2あればカンチャンにはならない
								is_slide = false;
								break;
							}
							if (num == 8 && num2 == 9)
							{ // 隣接8-9あればカンチャンにはならない
								is_slide = false;
								break;
							}


							int num_abs = Math.Abs(num2 - num);
							if (num_abs == 1)
							{ // エレベーションに近い隣接あればカンチャンにはならない
								is_slide = false;
								break;
							}
							if (num_abs == 2)
							{ // 受け入れられる隣接性
								is_slide = false;
								break;
							}
							if (num_abs == 3)
							{ // シャボリーチは打点がしょぼいが、チャンスに
								is_slide = true;
							}
						}
						if (is_slide)
						{
							dahai_list[i].mulMentsu(0.23f);
							continue;
						}
					}

					is_slide = false;
					// A terminal whose nearest group tile is four away takes 0.3. Example: 1 with
					// 5 only.
					if(num == 1 || num == 9)
					{ // 端牌が4残っているときは残す優先度上げる
						for (int i2 = 0; i2 < dahai_list.Count; i2++)
						{
							PaiData pd2 = dahai_list[i2].nani_kiru.del_pd;
							int num2 = (int)pd2.paiNum % 10;
							int shoku2 = (int)pd2.paiNum / 10;

							if (shoku2 != shoku) continue;

							int num_abs = Math.Abs(num2 - num);
							if (num_abs == 1 || num_abs == 2 || num_abs == 3)
							{ // 通常後通し、カンチャン、ペンチャンになる
								is_slide = false;
								break;
							}

							if (num_abs == 4)
							{ // シャボ
								is_slide = true;
							}
						}
						if (is_slide)
						{
							dahai_list[i].mulMentsu(0.3f);
							continue;
						}
					}

					// Starts true, so a 2 or 8 with no group tile one or two away takes 0.31. That
					// includes a 2 with nothing else in its group.
					is_slide = true;
					if (num == 2 || num == 8)
					{ // 取っておかなくてもいい 2 8 牌はなるべく残さない
						for (int i2 = 0; i2 < dahai_list.Count; i2++)
						{
							PaiData pd2 = dahai_list[i2].nani_kiru.del_pd;
							int num2 = (int)pd2.paiNum % 10;
							int shoku2 = (int)pd2.paiNum / 10;

							if (shoku2 != shoku) continue;

							int num_abs = Math.Abs(num2 - num);
							if (num_abs == 1)
							{ // 1-2 or 8-9
								is_slide = false;
								break;
							}

							if (num_abs == 2)
							{ // 2-3 or 7-8
								is_slide = false;
								break;
							}
						}
						if (is_slide)
						{
							dahai_list[i].mulMentsu(0.31f);
							continue;
						}
					}


					is_slide = false;
					if (num == 1 || num == 9)
					{ // 取っておかなくてもいい 1 9 牌はなるべく残さない
						for (int i2 = 0; i2 < dahai_list.Count; i2++)
						{
							PaiData pd2 = dahai_list[i2].nani_kiru.del_pd;
							int num2 = (int)pd2.paiNum % 10;
							int shoku2 = (int)pd2.paiNum / 10;

							if (shoku2 != shoku) continue;

							int num_abs = Math.Abs(num2 - num);
							if (num_abs == 1)
							{ // 1-2 or 8-9
								is_slide = false;
								break;
							}
						}
						if (is_slide)
						{
							dahai_list[i].mulMentsu(0.33f);
							continue;
						}
					}

					// A 2 or 8 reaching this block has a tile two away. It takes 0.4 unless a tile
					// one or five away exists. Example: 2 with 4 and no 3 or 7.
					is_slide = true;
					if (num == 2 || num == 8)
					{ // 取っておかなくてもいい 2 8 牌はなるべく残さない
						for (int i2 = 0; i2 < dahai_list.Count; i2++)
						{
							PaiData pd2 = dahai_list[i2].nani_kiru.del_pd;
							int num2 = (int)pd2.paiNum % 10;
							int shoku2 = (int)pd2.paiNum / 10;

							if (shoku2 != shoku) continue;

							if (num == 2 && num2 == 1)
							{ // 1隣接があればカンチャンにはならない
								is_slide = false;
								break;
							}
							if (num == 8 && num2 == 9)
							{ // 1隣接があればカンチャンにはならない
								is_slide = false;
								break;
							}
							int num_abs = Math.Abs(num2 - num);
							if (num_abs == 1 || num_abs == 5)
							{ // 2-3 or 7-8
								is_slide = false;
								break;
							}
						}
						if (is_slide)
						{
							dahai_list[i].mulMentsu(0.4f);
							continue;
						}
					}

					// A 3 or 7 with no group tile within two ranks takes 0.45.
					is_slide = true;
					if (num == 3 || num == 7)
					{ // 他人の手に入るとアカネチャン振り込みしかねない
						for (int i2 = 0; i2 < dahai_list.Count; i2++)
						{
							PaiData pd2 = dahai_list[i2].nani_kiru.del_pd;
							int num2 = (int)pd2.paiNum % 10;
							int shoku2 = (int)pd2.paiNum / 10;

							if (shoku2 != shoku) continue;

							int num_abs = Math.Abs(num2 - num);
							if (num_abs == 1 || num_abs == 2)
							{ // 後通し到達
								is_slide = false;
								break;
							}
						}
						if (is_slide)
						{
							dahai_list[i].mulMentsu(0.45f);
							continue;
						}
					}

					// A 3 or 7 reaching here has a tile two away. With none one away, it takes
					// 0.5. Example: 3 with 5.
					is_slide = true;
					if (num == 3 || num == 7)
					{ // 使える隣接があるときは落とさない
						for (int i2 = 0; i2 < dahai_list.Count; i2++)
						{
							PaiData pd2 = dahai_list[i2].nani_kiru.del_pd;
							int num2 = (int)pd2.paiNum % 10;
							int shoku2 = (int)pd2.paiNum / 10;

							if (shoku2 != shoku) continue;

							int num_abs = Math.Abs(num2 - num);
							if (num_abs == 1)
							{ // 5-3 or 2-3
								is_slide = false;
								break;
							}
						}
						if (is_slide)
						{
							dahai_list[i].mulMentsu(0.5f);
							continue;
						}
					}

					// A 4 or 6 with nothing within two ranks takes 0.51.
					is_slide = true;
					if (num == 4 || num == 6)
					{ // 取っておかなくてもいい 4 6 牌はなるべく残さない
						for (int i2 = 0; i2 < dahai_list.Count; i2++)
						{
							PaiData pd2 = dahai_list[i2].nani_kiru.del_pd;
							int num2 = (int)pd2.paiNum % 10;
							int shoku2 = (int)pd2.paiNum / 10;

							if (shoku2 != shoku) continue;

							int num_abs = Math.Abs(num2 - num);
							if (num_abs == 1 || num_abs == 2)
							{
								is_slide = false;
								break;
							}
						}
						if (is_slide)
						{
							dahai_list[i].mulMentsu(0.51f);
							continue;
						}
					}

					// A 4 or 6 with a tile two away but none one away takes 0.53.
					is_slide = true;
					if (num == 4 || num == 6)
					{ // 他人の手に不利になる 4 6 牌はなるべく残さない
						for (int i2 = 0; i2 < dahai_list.Count; i2++)
						{
							PaiData pd2 = dahai_list[i2].nani_kiru.del_pd;
							int num2 = (int)pd2.paiNum % 10;
							int shoku2 = (int)pd2.paiNum / 10;

							if (shoku2 != shoku) continue;

							int num_abs = Math.Abs(num2 - num);
							if (num_abs == 1)
							{
								is_slide = false;
								break;
							}
						}
						if (is_slide)
						{
							dahai_list[i].mulMentsu(0.53f);
							continue;
						}
					}

					// A 5 with no neighbour one away takes 0.56. Tiles with a direct neighbour
					// keep their mentsu factor.
					is_slide = true;
					if (num == 5)
					{ // 多くの手に有利になる 5 牌は残す
						for (int i2 = 0; i2 < dahai_list.Count; i2++)
						{
							PaiData pd2 = dahai_list[i2].nani_kiru.del_pd;
							int num2 = (int)pd2.paiNum % 10;
							int shoku2 = (int)pd2.paiNum / 10;

							if (shoku2 != shoku) continue;

							int num_abs = Math.Abs(num2 - num);
							if (num_abs == 1)
							{
								is_slide = false;
								break;
							}
						}
						if (is_slide)
						{
							dahai_list[i].mulMentsu(0.56f);
							continue;
						}
					}
				}
			}
		}


		/// <summary>
		/// Judges a call only when the kept division of the hand has exactly two mentsu and three
		/// tatsu. The hand also needs a yaku: either no yaochu in hand with a non-yaochu target, or
		/// DecideYakuhai. A chi needs a pair count that is neither 0 nor equal to the tatsu count.
		/// It also needs a chi pattern whose tiles match a tatsu of div_work[0], and that first
		/// match is recorded in reactionState. A pon needs at least two pairs and returns true
		/// without touching reactionState.
		/// </summary>
		protected bool isNakiEnable(PlayerActionData actionData, bool chi)
		{
			if (actionButton.IsNakiNashi) return false;

			// Without a kept division from the shanten calculation, the call is refused.
			if(norlatecCalcShantenAfterDahai.shanten_work==null ||  norlatecCalcShantenAfterDahai.shanten_work.div_keep==null)
				return false;

			DivTehai div_work = this.norlatecCalcShantenAfterDahai.shanten_work.div_keep;

			int yaochu_num = this.tehai.GetYaochuNum();
			int mentsu_num = div_work.GetMentsuNum();
			int toitsu_num = div_work.GetToitsuNum();
			int tatsu_num = div_work.GetTatsuNum();

			if (mentsu_num == 2 && tatsu_num == 3)
			{ // タンヤオ、役牌のときのみ
				bool chi_matched = false;
				if (yaochu_num == 0 && !Utility.IS_YAOCHU_HAI(actionData.TargetPai.paiNum))
				{
					chi_matched = true;
				}
				if (div_work.DecideYakuhai(bakyou))
				{
					chi_matched = true;
				}

				if (chi_matched)
				{

					if (chi)
					{
						if (toitsu_num == tatsu_num || toitsu_num == 0)
						{
							// Logged only for seat 0, as log_print_write filters by seat.
							this.log_print_write("<CHI>Can not chi!\n");
							return false;
						}

						List<NakiPattern> chiList = tehai.ChkChiEnable(actionData.TargetPai);

						foreach (NakiPattern np in chiList)
						{
							if (div_work.div_work[0].IsMatchTatsu(actionData.TargetPai.paiNum, np.pai[0].paiNum, np.pai[1].paiNum, np.pai[2].paiNum))
							{
								reactionState.IsChiRequested = true;
								reactionState.nakiPattern = np;
								return true;
							}
						}
					}
					else
					{ // ポンの場合
						if (toitsu_num >= 2)
						{ // とりあえず鳴いてみる
							PaiNum pon_pn = actionData.TargetPai.paiNum;
							if (div_work.div_work[0].IsMatchTatsu(pon_pn, pon_pn, pon_pn, pon_pn))
							{

								return true;
							}
						}
					}
				}
			}

			return false;
		}


		/// <summary>
		/// Creates the builder once. It must run before the first write from seat 0, because
		/// log_print_write and log_print_end use the builder without a null check.
		/// </summary>
		protected void log_print_start()
		{
			if (log == null)
			{
				this.log = new System.Text.StringBuilder();
			}
		}

		protected void log_print_write(string str)
		{
			// Every seat except 0 is ignored, so only seat 0 builds a log.
			if (this.seat != 0) return;

			this.log.AppendLine(str);
		}

		protected void log_print_end()
		{
			// Setting Length to 0 empties the builder but keeps it for reuse.
			this.log.Length = 0;
		}

		/// <summary>
		/// Returns true for the round wind or the seat wind, and for every tile when bakyou is
		/// null. Dragons return false here, so callers test them separately.
		/// </summary>
		protected bool isBakazeOrJikaze(PaiNum pn)
		{
			if(bakyou == null)
			{
				return true;
			}
			
			switch (bakyou.baKaze)
			{
				case MahjongDefine.Kaze.Ton: if (pn == PaiNum.PN_TON) { return true; } break;
				case MahjongDefine.Kaze.Nan: if (pn == PaiNum.PN_NAN) { return true; } break;
				case MahjongDefine.Kaze.Sha: if (pn == PaiNum.PN_SHA) { return true; } break;
				case MahjongDefine.Kaze.Pei: if (pn == PaiNum.PN_PEI) { return true; } break;
			}

			switch (kaze)
			{
				case MahjongDefine.Kaze.Ton: if (pn == PaiNum.PN_TON) { return true; } break;
				case MahjongDefine.Kaze.Nan: if (pn == PaiNum.PN_NAN) { return true; } break;
				case MahjongDefine.Kaze.Sha: if (pn == PaiNum.PN_SHA) { return true; } break;
				case MahjongDefine.Kaze.Pei: if (pn == PaiNum.PN_PEI) { return true; } break;
			}

			return false;
		}

		/// <summary>
		/// True for every honor and for the 1 and 9 of each number group.
		/// </summary>
		protected bool isYaochu(PaiNum pn)
		{
			if (pn >= PaiNum.PN_TON) { return true; }
			if (pn == PaiNum.PN_MAN_1 || pn == PaiNum.PN_MAN_9) { return true; }
			if (pn == PaiNum.PN_SOU_1 || pn == PaiNum.PN_SOU_9) { return true; }
			if (pn == PaiNum.PN_PIN_1 || pn == PaiNum.PN_PIN_9) { return true; }

			return false;
		}
	}
}
