/*
 * Picks at most one commentary voice group to play when the seat-0 player draws a tile, by testing
 * conditions on the game state held in Manager.GameParam. The constructor builds a table that
 * pairs each check function with a main talk category. CallCommentaryTsumo tries the categories
 * TSUMO_TENPAI, TSUMO_DORA, TSUMO_OTHER, TSUMO_URAME and TSUMO_HAITEI in that order, moving on
 * only while Manager.CallSubFlowCommentary reports Failed. Each check reads the hand, discards,
 * draw history and shanten history, and returns a CommentFuncResult failure code when its
 * condition does not hold. Otherwise it asks Manager.RequestVoice_WithLoadCheck for a voice id,
 * using the private helpers for the shared tile-pattern tests.
 */
using UnityEngine;
using System.Collections.Generic;
using MJM;
using NORLATEC;

// ツモ時解説
namespace Commentary
{
	/// <summary>
	/// Tsumo-time judge exposed through IJudgeBase. All state except the talk table comes from the
	/// static Manager, and every check treats seat 0 as the player being commented on.
	/// </summary>
	public class Judge_Tsumo : IJudgeBase
	{
		// 解説リスト
		private CommentTalkList[] m_talk_list;
		
		//==============================================================================
		// コンストラクタ
		//==============================================================================
		public Judge_Tsumo()
		{
			// Every entry uses TalkCategorySub.MAX and TalkCategoryMain.END, so entries are told
			// apart only by their main category. CallCommentaryTsumo passes this whole array with
			// one main category at a time. A new check must be added here under the category whose
			// branch should try it.
			m_talk_list = new CommentTalkList[]
			{
				// ノーマル
				new CommentTalkList( func_25, TalkCategoryMain.TSUMO_TENPAI,  TalkCategorySub.MAX, TalkCategoryMain.END,                (TalkEntryFlag.TargetPlayer | TalkEntryFlag.TargetMine)),
				new CommentTalkList( func_4,  TalkCategoryMain.TSUMO_TENPAI,  TalkCategorySub.MAX, TalkCategoryMain.END,                (TalkEntryFlag.TargetPlayer | TalkEntryFlag.TargetMine)),
				
				// ハイライト
				new CommentTalkList( func_h_saa_kita,                 TalkCategoryMain.TSUMO_TENPAI, TalkCategorySub.MAX, TalkCategoryMain.END, (TalkEntryFlag.TargetPlayer | TalkEntryFlag.TargetMine)),
				new CommentTalkList( func_h_youyaku_hiita,            TalkCategoryMain.TSUMO_TENPAI, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.NeverFollowOpeningVoice),
				new CommentTalkList( func7,                           TalkCategoryMain.TSUMO_TENPAI, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.NeverFollowOpeningVoice),
				new CommentTalkList( func_h_dora_oshiyose,                   TalkCategoryMain.TSUMO_DORA, TalkCategorySub.MAX, TalkCategoryMain.END, (TalkEntryFlag.TargetPlayer | TalkEntryFlag.TargetDora)),
				new CommentTalkList( func_h_dora_tatetsuzuke,                TalkCategoryMain.TSUMO_DORA, TalkCategorySub.MAX, TalkCategoryMain.END, (TalkEntryFlag.TargetPlayer | TalkEntryFlag.TargetDora)),
				new CommentTalkList( func16,                          TalkCategoryMain.TSUMO_DORA, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.NeverFollowOpeningVoice),
				new CommentTalkList( func_17,                         TalkCategoryMain.TSUMO_OTHER,  TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.NeverFollowOpeningVoice),  
				new CommentTalkList( func_38,                         TalkCategoryMain.TSUMO_OTHER,  TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.NeverFollowOpeningVoice),  
				new CommentTalkList( func_41,                         TalkCategoryMain.TSUMO_OTHER,  TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.NeverFollowOpeningVoice),
				new CommentTalkList( func_42,                         TalkCategoryMain.TSUMO_OTHER,  TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.NeverFollowOpeningVoice),  
				new CommentTalkList( func_53,                         TalkCategoryMain.TSUMO_OTHER,  TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.NeverFollowOpeningVoice),
				new CommentTalkList( func_h_sakihodo_kitta,           TalkCategoryMain.TSUMO_URAME, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.NeverFollowOpeningVoice),
				new CommentTalkList( func_h_dora_hiite_shimatta, TalkCategoryMain.TSUMO_URAME, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.NeverFollowOpeningVoice),
				new CommentTalkList( func_21,                         TalkCategoryMain.TSUMO_URAME, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.NeverFollowOpeningVoice),
				new CommentTalkList( func_h_saa_haitei,                  TalkCategoryMain.TSUMO_HAITEI, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Null),

			};
		}

		/// <summary>
		/// True when the drawn tile is an even-numbered suit tile and the hand holds exactly one of
		/// each even number of that suit and none of its odd numbers. Example: drawing 4p with 2p,
		/// 4p, 6p and 8p held once each and no 1p, 3p, 5p, 7p or 9p counts four even tiles and
		/// returns true. A second 6p or any 5p zeroes the count and returns false.
		/// </summary>
		bool IsCompletedNishiEurope(MJM.PaiNum pn)
		{
			bool is_completed = false;

			if (!Utility.CHK_PN(pn)) { return is_completed; }

			if (Utility.IS_JIHAI(pn))
			{
				return is_completed;
			}
			// Only an even number can be part of the all-even pattern, so odd draws are rejected
			// before the hand is scanned.
			if ((Utility.GET_NUM(pn) % 2) != 0)
			{
				// 奇数は対象外
				return is_completed;
			}
			Game.Player.PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
			if (player.tehai == null)
			{
				return is_completed;
			}
			Hmap map = new Hmap(player.tehai, false);

			int do_count = 0;
			// Scans every tile value, skipping invalid numbers and honors, and looks only at the
			// drawn tile's suit.
			for (MJM.PaiNum pn2 = MJM.PaiNum.PN_NULL; pn2 < MJM.PaiNum.PN_PAI_MAX; pn2++)
			{
				if (!Utility.CHK_PN(pn2)) { continue; }
				// 字牌は対象外
				if (Utility.IS_JIHAI(pn2))
				{
					continue;
				}
				if (Utility.GET_COL(pn2) != Utility.GET_COL(pn))
				{
					// 違う色の数牌は対象外
					continue;
				}
				if ((Utility.GET_NUM(pn2) % 2) == 0)
				{
					// An even tile that is missing or held more than once breaks the pattern;
					// do_count is zeroed so the final test fails.
					if (map.GetHave(pn2) != 1)
					{
						do_count = 0;
						break;
					}
					else
					{
						do_count++;
					}
				}
				else
				{
					// Any copy of an odd tile of that suit also breaks the pattern.
					if (map.GetHave(pn2) != 0)
					{
						do_count = 0;
						break;
					}
				}
			}
			// Four even values each found once (2, 4, 6 and 8) complete the pattern.
			if (do_count == 4)
			{
				is_completed = true;
			}

			return is_completed;
		}

		/// <summary>
		/// True when the drawn tile is a value honor for this seat and the hand now holds exactly
		/// three of it. Utility.IS_YAKUHAI decides value from the round wind, the seat wind and
		/// whether the rule has three players.
		/// </summary>
		bool IsTumoYakuhaiAnko(MJM.PaiNum pn)
		{
			bool is_ankoyakuhai = false;
			if (!Utility.CHK_PN(pn)) { return is_ankoyakuhai; }

			if (!Utility.IS_JIHAI(pn))
			{
				return is_ankoyakuhai;
			}

			Game.Player.PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
			if (player == null)
			{
				return is_ankoyakuhai;
			}
			if (player.bakyou == null)
			{
				return is_ankoyakuhai;
			}

			bool is_sanma = false;
			if (Game.Rule.GetPlayers() == 3)
			{
				is_sanma = true;
			}
			if (!Utility.IS_YAKUHAI(pn, player.bakyou.baKaze, player.bakyou.myKaze, is_sanma))
			{
				return is_ankoyakuhai;
			}

			Hmap map = new Hmap(player.tehai, false);
			// Exactly three is required, so a hand holding four copies does not count.
			if (map.GetHave(pn) != 3)
			{
				return is_ankoyakuhai;
			}

			is_ankoyakuhai = true;
			return is_ankoyakuhai;
		}

		/// <summary>
		/// Returns the per-suit voice for drawing a suit the player seems to have been waiting for,
		/// or CVID.NULL. Every condition must hold: no riichi, this draw lowered shanten, the tile
		/// was never discarded, and shanten did not drop in the last three history steps. In
		/// addition, none of the three draws before this one share its suit, and every suit tile in
		/// the hand is of that suit.
		/// </summary>
		CVID IsTumoTaibouCol(MJM.PaiNum pn)
		{
			CVID cvid = CVID.NULL;

			if (!Utility.CHK_PN(pn)) { return cvid; }

			if (Utility.IS_JIHAI(pn))
			{
				return cvid;
			}
			// In a three-player game manzu draws never qualify.
			if (Game.Rule.GetPlayers() == 3 && Utility.GET_COL(pn) == (int)PaiCol.PC_MANZU)
			{
				return cvid;
			}

			GameParameters gameParam = Manager.GameParam;

			// リーチしている場合は対象外
			if (gameParam.getSeatReachedJunme(0) != 0)
			{
				return cvid;
			}

			// シャンテン数が進んでいなければ対象外
			if (gameParam.getMyLatestTsumoShantenMove() >= 0)
			{
				return cvid;
			}

			// 捨てている牌は対象外
			if (gameParam.GetSutehaiNum(0, pn) > 0)
			{
				return cvid;
			}

			// ここまでの履歴を考慮する
			List<GameParameters.ShantenNumInfo> shantenHistory = gameParam.getJunmeShantenNumInfo();
			// At least four history entries are needed so the loop can compare each of the last
			// three with the one before it. Example: with 6 entries it compares index 3 with 2, 4
			// with 3 and 5 with 4, and fails if any is lower.
			if (shantenHistory.Count < 4)
			{
				return cvid;
			}
			// 直近3順でシャンテン数が進んでいないか
			for (int i=(shantenHistory.Count - 3); i<shantenHistory.Count; i++)
			{
				if (shantenHistory[i].m_shanten < shantenHistory[(i-1)].m_shanten)
				{
					return cvid;
				}
			}
			// 今回を除く直近3順のツモは同じ色ではないか
			List<PaiData> tsumoHistory = gameParam.getMyTsumohaiHistory();
			// The last draw-history entry is skipped, and the three entries before it must all be
			// of another suit. Example: with 7 entries, indexes 3, 4 and 5 are checked and index 6
			// is not.
			if (tsumoHistory.Count < 4)
			{
				return cvid;
			}
			for (int i=(tsumoHistory.Count - 4); i<(tsumoHistory.Count - 1); i++)
			{
				if (Utility.GET_COL(pn) == Utility.GET_COL(tsumoHistory[i].paiNum))
				{
					return cvid;
				}
			}

			// 自分が持っている数牌は1色のみのはず
			Game.Player.PlayerBase player = gameParam.getRefPlayerBySeat(0);
			if (player == null)
			{
				return cvid;
			}
			// This map is built with the flag set to true, while the other helpers pass false. The
			// loop ignores honors, requires every suit tile held to match the drawn tile's suit,
			// and needs at least one such tile.
			Hmap map = new Hmap(player.tehai, true);
			int count = 0;
			for (MJM.PaiNum pn2 = MJM.PaiNum.PN_NULL; pn2 < MJM.PaiNum.PN_PAI_MAX; pn2++)
			{
				if (!Utility.CHK_PN(pn2)) { continue; }
				// 字牌は対象外
				if (Utility.IS_JIHAI(pn2))
				{
					continue;
				}
				if (map.GetHave(pn2) == 0)
				{
					continue;
				}
				if (Utility.GET_COL(pn2) != Utility.GET_COL(pn))
				{
					// 違う色に対象があったら終了
					return cvid;
				}
				count++;
			}
			if (count == 0)
			{
				// 対象牌を持っていない時は無し
				return cvid;
			}
			
			// Honors were rejected earlier, so only the three suits reach this switch; any other
			// value leaves CVID.NULL.
			switch ((PaiCol)Utility.GET_COL(pn))
			{
			case PaiCol.PC_MANZU:	cvid = CVID.H_TAIBOUNO_MANZU_HIKIDA;		break;
			case PaiCol.PC_PINZU:	cvid = CVID.H_TAIBOUNO_PINZU_HIKIDA;		break;
			case PaiCol.PC_SOUZU:	cvid = CVID.H_TAIBOUNO_SOUZU_HIKIDA;		break;
			default:																break;
			}

			return cvid;
		}

		/// <summary>
		/// Returns the per-suit voice when the last three draws are all of the drawn tile's suit,
		/// form a run or a triplet, and are still in the hand; otherwise returns CVID.NULL.
		/// </summary>
		CVID IsOsiyoseCol(MJM.PaiNum pn)
		{
			CVID cvid = CVID.NULL;

			if (!Utility.CHK_PN(pn)) { return cvid; }

			if (Utility.IS_JIHAI(pn))
			{
				return cvid;
			}
			if (Game.Rule.GetPlayers() == 3 && Utility.GET_COL(pn) == (int)PaiCol.PC_MANZU)
			{
				return cvid;
			}
			GameParameters gameParam = Manager.GameParam;

			List<MJM.PaiNum> tsumohai = new List<MJM.PaiNum>();
			List<PaiData> tsumoHistory = gameParam.getMyTsumohaiHistory();
			if (tsumoHistory.Count < 3)
			{
				// 3牌未満であれば対象外
				return cvid;
			}
			// The window ends at the final history entry, so the current draw is one of the three.
			for (int i=(tsumoHistory.Count - 3); i<tsumoHistory.Count; i++)
			{
				// 同じ色でなければ対象外
				if (Utility.GET_COL(pn) != Utility.GET_COL(tsumoHistory[i].paiNum))
				{
					return cvid;
				}
				// 同じ色なので対象に追加
				tsumohai.Add(tsumoHistory[i].paiNum);
			}
			if (tsumohai.Count != 3)
			{
				// 対象が3つでなければ対象外
				return cvid;
			}

			// Sorting lets the run test compare PaiNum values by offset. Example: draws 5p, 3p, 4p
			// sort to 3p, 4p, 5p, where the second is the first plus one and the third is the
			// first plus two, so they match. Draws of 3p, 4p and 6p match neither the run nor the
			// triplet test.
			tsumohai.Sort();

			bool isMatch = false;
			// ３つの数が１づつ違うなら順子形に差し掛かっている
			if ((tsumohai[1] == (tsumohai[0] + 1)) && (tsumohai[2] == (tsumohai[0] + 2)))
			{
				isMatch = true;
			}
			// ３つの数が全部同じなら刻子形に差し掛かっている
			if ((tsumohai[1] == tsumohai[0]) && (tsumohai[2] == tsumohai[0]))
			{
				isMatch = true;
			}
			if (!isMatch)
			{
				// 順子なのか刻子なのかを判定し、違った場合は対象外
				return cvid;
			}

			Game.Player.PlayerBase player = gameParam.getRefPlayerBySeat(0);
			if (player.tehai == null)
			{
				return cvid;
			}
			// Each drawn tile in the window must still be held at least once, so a tile drawn and
			// later discarded ends the check. For a triplet the same value is checked three times,
			// so holding one copy passes.
			Hmap map = new Hmap(player.tehai, false);
			for (int i=0; i<tsumohai.Count; i++)
			{
				// 手牌に不足牌がある場合は対象外
				if (map.GetHave(tsumohai[i]) == 0)
				{
					return cvid;
				}
			}

			switch ((PaiCol)Utility.GET_COL(pn))
			{
			case PaiCol.PC_MANZU:	cvid = CVID.H_SUF_MANZU_OSHIYOSE;		break;
			case PaiCol.PC_PINZU:	cvid = CVID.H_SUF_PINZU_OSHIYOSE;		break;
			case PaiCol.PC_SOUZU:	cvid = CVID.H_SUF_SOUZU_OSHIYOSE;		break;
			default:														break;
			}

			return cvid;
		}

		// シャンテン数が進んだツモ
		CommentFuncResult func7(CommentFuncArgs param)
		{
			// Plays at most once per kyoku; later calls report Failed_AlreadyTalked.
			if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_TSUMO_SAA_HIITA) > 0)
			{
				return CommentFuncResult.Failed_AlreadyTalked;
			}

			// A negative latest shanten move means this draw lowered shanten; zero or a positive
			// value fails.
			if (Manager.GameParam.getMyLatestTsumoShantenMove() >= 0)
			{
				return CommentFuncResult.Failed_InCheck;
			}

			Game.Player.PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
			// Furiten and riichi eligibility are both judged on the state returned by
			// getMyBeforeDahaiShantenWork.
			ShantenWork shantenWork = Manager.GameParam.getMyBeforeDahaiShantenWork();
			if (shantenWork.isFuriten(player.bakyou))
			{
				// フリテンは対象外
				return CommentFuncResult.Failed_InCheck;
			}

			if (!player.tehai.ChkReachEnable())
			{
				// リーチできない場合は対象外
				return CommentFuncResult.Failed_InCheck;
			}

			return Manager.RequestVoice_WithLoadCheck(CVID.H_TSUMO_SAA_HIITA, 0.0f, param.m_flag);
		}
		
		// まだ捨てていないドラのツモ
		CommentFuncResult func16(CommentFuncArgs param)
		{
			// Reached only from the TSUMO_DORA branch, which already required a dora draw and no
			// riichi. This adds that the tile value must not appear among the player's discards; a
			// null discard list counts as no discards.
			bool isValid = true;

			Game.Player.PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);

			List<MJM.PaiNum> sutehaiList = player.bakyou.my_sutehai;

			if (sutehaiList != null)
			{
				foreach(MJM.PaiNum paiNum in sutehaiList)
				{
					if (paiNum == Manager.GameParam.MyCurrentTsumohai.paiNum)
					{
						// 既に捨てたことがある牌は対象外
						isValid = false;
						break;
					}
				}
			}
			
			if (!isValid)
			{
				// 対象でなければ処理を抜ける
				return CommentFuncResult.Failed_InCheck;
			}

			return Manager.RequestVoice_WithLoadCheck(CVID.H_TSUMO_DORA, 0.0f, param.m_flag);
		}
		
		// 序盤にシャンテン数戻し無しでシャンテン数が進んだ
		CommentFuncResult func_25(CommentFuncArgs param)
		{
			// Plays at most once per kyoku.
			if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_STRAIGHT_NI_HIITA) > 0)
			{
				return CommentFuncResult.Failed_AlreadyTalked;
			}

			bool isValid = false;

			GameParameters gameParam = Manager.GameParam;

			if (gameParam.getMyLatestTsumoShantenMove() >= 0)
			{
				// ツモでシャンテン数が進んでいない場合は対象外
				return CommentFuncResult.Failed_InCheck;
			}

			// One entry per turn. Ten or more entries counts as past the early game, and an empty
			// list fails.
			List<int> jyunmeShantenMove = gameParam.getJunmeShantenMoveInfo();
			if (jyunmeShantenMove.Count >= 10)
			{
				// 序盤でなければ対象外
				return CommentFuncResult.Failed_InCheck;
			}
			if (jyunmeShantenMove.Count == 0)
			{
				// 対象外
				return CommentFuncResult.Failed_InCheck;
			}
			// The most recent per-turn move must also be a drop.
			if (jyunmeShantenMove[(jyunmeShantenMove.Count - 1)] >= 0)
			{
				// 直前に進んでいなければ対象外
				return CommentFuncResult.Failed_InCheck;
			}
			// A positive entry is a turn where shanten went back, which rules out the whole run;
			// zero entries are allowed. Example: [-1, 0, -1] passes, while [-1, 1, -1] fails on
			// its second entry.
			bool isShantenUp = true;
			for (int i=0; i<jyunmeShantenMove.Count; i++)
			{
				if (jyunmeShantenMove[i] > 0)
				{
					isShantenUp = false;
					break;
				}
			}
			if (!isShantenUp)
			{
				// 過去のシャンテン記録に上がっていることが合った場合は対象外
				return CommentFuncResult.Failed_InCheck;
			}
			isValid = true;
			
			if (isValid)
			{
				return Manager.RequestVoice_WithLoadCheck(CVID.H_STRAIGHT_NI_HIITA, 0.0f, param.m_flag);
			}
			
			return CommentFuncResult.Failed_InCheck;
		}
		
		// 待望の牌を引いた
		CommentFuncResult func_4(CommentFuncArgs param)
		{
			GameParameters gameParam = Manager.GameParam;

			// No voice on the last draw, when the wall count is zero.
			if (gameParam.getRefPlayerBySeat(0).bakyou.YamaRemain == 0)
			{
				// 最後のツモは対象外
				return CommentFuncResult.Failed_InCheck;
			}
			// MyLastJunmeShanten must be exactly -1.
			if (gameParam.MyLastJunmeShanten != (-1))
			{
				return CommentFuncResult.Failed_InCheck;
			}

			ShantenWork shantenWork = gameParam.getMyBeforeDahaiShantenWork();

			if (shantenWork == null)
			{
				return CommentFuncResult.Failed_InCheck;
			}

			// isOverHaneman is consulted only when assist data exists; it must report an expected
			// value of haneman or more.
			if (!shantenWork.isExistAssistData())
			{
				return CommentFuncResult.Failed_InCheck;
			}
			// 跳満以上が見込めなければ対象外
			if (!shantenWork.isOverHaneman())
			{
				return CommentFuncResult.Failed_InCheck;
			}

			CVID cvid = CVID.NULL;

			// Each suit and honor tile maps to its own voice; any other value leaves CVID.NULL and
			// fails.
			switch (gameParam.MyCurrentTsumohai.paiNum)
			{
			case MJM.PaiNum.PN_MAN_1:		cvid = CVID.H_TSUMO_TAIBOU_1MAN;			break;
			case MJM.PaiNum.PN_MAN_2:		cvid = CVID.H_TSUMO_TAIBOU_2MAN;			break;
			case MJM.PaiNum.PN_MAN_3:		cvid = CVID.H_TSUMO_TAIBOU_3MAN;			break;
			case MJM.PaiNum.PN_MAN_4:		cvid = CVID.H_TSUMO_TAIBOU_4MAN;			break;
			case MJM.PaiNum.PN_MAN_5:		cvid = CVID.H_TSUMO_TAIBOU_5MAN;			break;
			case MJM.PaiNum.PN_MAN_6:		cvid = CVID.H_TSUMO_TAIBOU_6MAN;			break;
			case MJM.PaiNum.PN_MAN_7:		cvid = CVID.H_TSUMO_TAIBOU_7MAN;			break;
			case MJM.PaiNum.PN_MAN_8:		cvid = CVID.H_TSUMO_TAIBOU_8MAN;			break;
			case MJM.PaiNum.PN_MAN_9:		cvid = CVID.H_TSUMO_TAIBOU_9MAN;			break;
			case MJM.PaiNum.PN_PIN_1:		cvid = CVID.H_TSUMO_TAIBOU_1PIN;			break;
			case MJM.PaiNum.PN_PIN_2:		cvid = CVID.H_TSUMO_TAIBOU_2PIN;			break;
			case MJM.PaiNum.PN_PIN_3:		cvid = CVID.H_TSUMO_TAIBOU_3PIN;			break;
			case MJM.PaiNum.PN_PIN_4:		cvid = CVID.H_TSUMO_TAIBOU_4PIN;			break;
			case MJM.PaiNum.PN_PIN_5:		cvid = CVID.H_TSUMO_TAIBOU_5PIN;			break;
			case MJM.PaiNum.PN_PIN_6:		cvid = CVID.H_TSUMO_TAIBOU_6PIN;			break;
			case MJM.PaiNum.PN_PIN_7:		cvid = CVID.H_TSUMO_TAIBOU_7PIN;			break;
			case MJM.PaiNum.PN_PIN_8:		cvid = CVID.H_TSUMO_TAIBOU_8PIN;			break;
			case MJM.PaiNum.PN_PIN_9:		cvid = CVID.H_TSUMO_TAIBOU_9PIN;			break;
			case MJM.PaiNum.PN_SOU_1:		cvid = CVID.H_TSUMO_TAIBOU_1SOU;			break;
			case MJM.PaiNum.PN_SOU_2:		cvid = CVID.H_TSUMO_TAIBOU_2SOU;			break;
			case MJM.PaiNum.PN_SOU_3:		cvid = CVID.H_TSUMO_TAIBOU_3SOU;			break;
			case MJM.PaiNum.PN_SOU_4:		cvid = CVID.H_TSUMO_TAIBOU_4SOU;			break;
			case MJM.PaiNum.PN_SOU_5:		cvid = CVID.H_TSUMO_TAIBOU_5SOU;			break;
			case MJM.PaiNum.PN_SOU_6:		cvid = CVID.H_TSUMO_TAIBOU_6SOU;			break;
			case MJM.PaiNum.PN_SOU_7:		cvid = CVID.H_TSUMO_TAIBOU_7SOU;			break;
			case MJM.PaiNum.PN_SOU_8:		cvid = CVID.H_TSUMO_TAIBOU_8SOU;			break;
			case MJM.PaiNum.PN_SOU_9:		cvid = CVID.H_TSUMO_TAIBOU_9SOU;			break;
			case MJM.PaiNum.PN_TON:		cvid = CVID.H_TSUMO_TAIBOU_TON;	break;
			case MJM.PaiNum.PN_NAN:		cvid = CVID.H_TSUMO_TAIBOU_NAN;	break;
			case MJM.PaiNum.PN_SHA:		cvid = CVID.H_TSUMO_TAIBOU_SHA;	break;
			case MJM.PaiNum.PN_PEI:		cvid = CVID.H_TSUMO_TAIBOU_PEI;	break;
			case MJM.PaiNum.PN_HAKU:		cvid = CVID.H_TSUMO_TAIBOU_HAKU;	break;
			case MJM.PaiNum.PN_HATSU:	cvid = CVID.H_TSUMO_TAIBOU_HATSU;	break;
			case MJM.PaiNum.PN_CHUN:		cvid = CVID.H_TSUMO_TAIBOU_CHUN;	break;
			default:									break;
			};
			
			if (cvid != CVID.NULL)
			{
				return Manager.RequestVoice_WithLoadCheck(cvid, 0.0f, param.m_flag);
			}
			
			return CommentFuncResult.Failed_InCheck;
		}

		CommentFuncResult func_h_saa_kita(CommentFuncArgs param)
		{
			// Only the GODHAND and SMALL_GODHAND draw levels produce this voice; every other level
			// fails.
			switch (Manager.GameParam.MyLastTsumoLevel) 
			{
			case ObjDisp.TSUMO_LEVEL.GODHAND:
			case ObjDisp.TSUMO_LEVEL.SMALL_GODHAND:
				break;

			
			default:
				return CommentFuncResult.Failed_InCheck;
			}
			
			return Manager.RequestVoice_WithLoadCheck(CVID.H_TSUMO_SAA_KITA, 0.0f, param.m_flag);
		}

		// ツモ切り５回以上、一向聴のまま続いた後のツモ
		CommentFuncResult func_h_youyaku_hiita(CommentFuncArgs param)
		{
			GameParameters gameParam = Manager.GameParam;

			// At least five tsumogiri turns are required before the history is examined.
			if (gameParam.MyTsumogiriCount < 5)
			{
				return CommentFuncResult.Failed_InCheck;
			}

			List<GameParameters.ShantenNumInfo> shantenHistory = gameParam.getShantenNumInfo();
			int count = 0;

			// Walks the shanten history from newest to oldest, using only DAHAI entries, each of
			// which must be at one shanten; the walk stops after five. Example: newest values 1,
			// 1, 1, 1, 1 pass, while 1, 1, 2 fails at the third. With fewer than five DAHAI
			// entries the loop simply ends without failing.
			for (int i=(shantenHistory.Count - 1); i >= 0; i--)
			{
				GameParameters.ShantenNumInfo shantenNumInfo = shantenHistory[i];
				if (shantenNumInfo.m_action != DispManager.DispAction.DAHAI)
				{
					continue;
				}
				if (shantenNumInfo.m_shanten != 1)
				{
					// 一向聴でなくなったら対象外
					return CommentFuncResult.Failed_InCheck;
				}
				if (++count >= 5)
				{
					// 打牌回数をカウントし、５回以上求められたら終了
					break;
				}
			}

			if (gameParam.getRefPlayerBySeat(0).bakyou.YamaRemain == 0)
			{
				// 最後のツモは対象外
				return CommentFuncResult.Failed_InCheck;
			}
			
			return Manager.RequestVoice_WithLoadCheck(CVID.H_TSUMO_YOUYAKU_HIITA, 0.0f, param.m_flag);
		}

		// ドラ押し寄せ
		CommentFuncResult func_h_dora_oshiyose(CommentFuncArgs param)
		{
			// Plays at most once per kyoku.
			if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SUF_DORA_OSHIYOSE) > 0)
			{
				return CommentFuncResult.Failed_AlreadyTalked;
			}

			GameParameters gameParam = Manager.GameParam;

			List<PaiData> tsumoHistory = gameParam.getMyTsumohaiHistory();
			if (tsumoHistory.Count < 6)
			{
				// 6牌未満であれば対象外
				return CommentFuncResult.Failed_InCheck;
			}

			int count = 0;
			// Counts dora among the last six draws, this one included, and requires exactly three.
			// Example: dora at the 1st, 3rd and 6th of the six passes, while two or four dora
			// fail.
			for (int i=(tsumoHistory.Count - 6); i<tsumoHistory.Count; i++)
			{
				if (Manager.GameParam.isDora(tsumoHistory[i]))
				{
					count++;
				}
			}

			if (count != 3)
			{
				return CommentFuncResult.Failed_InCheck;
			}
			
			return Manager.RequestVoice_WithLoadCheck(CVID.H_SUF_DORA_OSHIYOSE, 0.0f, param.m_flag);
		}

		// 縦ドラの受け入れ
		CommentFuncResult func_h_dora_tatetsuzuke(CommentFuncArgs param)
		{
			if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SUF_TATETSUDUKE_DORA) > 0)
			{
				return CommentFuncResult.Failed_AlreadyTalked;
			}
			
			GameParameters gameParam = Manager.GameParam;

			List<PaiData> tsumoHistory = gameParam.getMyTsumohaiHistory();
			if (tsumoHistory.Count < 2)
			{
				// 2牌未満であれば対象外
				return CommentFuncResult.Failed_InCheck;
			}

			// This draw and the one before it must both be dora.
			PaiData paiData01 = tsumoHistory[(tsumoHistory.Count - 1)];
			PaiData paiData02 = tsumoHistory[(tsumoHistory.Count - 2)];

			if (!gameParam.isDora(paiData01) || !gameParam.isDora(paiData02))
			{
				return CommentFuncResult.Failed_InCheck;
			}

			return Manager.RequestVoice_WithLoadCheck(CVID.H_SUF_TATETSUDUKE_DORA, 0.0f, param.m_flag);
		}
		
		// 役牌アンコ
		CommentFuncResult func_17(CommentFuncArgs param)
		{
			CVID cvid = CVID.NULL;

			GameParameters gameParam = Manager.GameParam;

			// リーチしている場合は対象外
			if (gameParam.getSeatReachedJunme(0) != 0)
			{
				return CommentFuncResult.Failed_InCheck;
			}

			// Reached only outside riichi. The drawn honor must complete a value-tile triplet in
			// hand, and is then mapped to its own voice.
			if (IsTumoYakuhaiAnko(gameParam.MyCurrentTsumohai.paiNum))
			{
				switch(gameParam.MyCurrentTsumohai.paiNum)
				{
				case PaiNum.PN_TON :		cvid = CVID.H_TSUMO_TON;				break;
				case PaiNum.PN_NAN :		cvid = CVID.H_TSUMO_NAN;				break;
				case PaiNum.PN_SHA :		cvid = CVID.H_TSUMO_SHA;				break;
				case PaiNum.PN_PEI :		cvid = CVID.H_TSUMO_PEI;				break;
				case PaiNum.PN_HAKU:	cvid = CVID.H_TSUMO_HAKU;				break;
				case PaiNum.PN_HATSU:	cvid = CVID.H_TSUMO_HATSU;			break;
				case PaiNum.PN_CHUN:	cvid = CVID.H_TSUMO_CHUN;				break;
				default:																					break;
				};
			}
			
			if (cvid == CVID.NULL)
			{
				return CommentFuncResult.Failed_InCheck;
			}

			return Manager.RequestVoice_WithLoadCheck(cvid, 0.0f, param.m_flag);
		}

		// 待望の色が来た
		CommentFuncResult func_38(CommentFuncArgs param)
		{
			// All conditions for this voice are in IsTumoTaibouCol.
			MJM.PaiNum pn = Manager.GameParam.MyCurrentTsumohai.paiNum;

			CVID cvid = IsTumoTaibouCol(pn);

			if (cvid == CVID.NULL)
			{
				return CommentFuncResult.Failed_InCheck;
			}

			return Manager.RequestVoice_WithLoadCheck(cvid, 0.0f, param.m_flag);
		}

		// 中張牌が色違いで押し寄せる
		CommentFuncResult func_41(CommentFuncArgs param)
		{
			// Plays at most once per kyoku.
			if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SUF_CHUNCHANPAI_OSHIYOSE) > 0)
			{
				return CommentFuncResult.Failed_AlreadyTalked;
			}

			bool isValid = false;

			GameParameters gameParam = Manager.GameParam;
			// The draw must be a chunchan tile, and MyNotTsumogiriKaragiriCount must be at least
			// 3.
			if (!NORLATEC.Utility.IS_CHUNCHAN_HAI(gameParam.MyCurrentTsumohai.paiNum))
			{
				// 中張牌が来ていなければ対象外
				return CommentFuncResult.Failed_InCheck;
			}
			if (gameParam.MyNotTsumogiriKaragiriCount < 3)
			{
				// ３順以上手を進めていなければ対象外
				return CommentFuncResult.Failed_InCheck;
			}
			// A positive latest move means this draw raised shanten, which fails at once.
			if (gameParam.getMyLatestTsumoShantenMove() > 0)
			{
				// 向聴が戻っていれば対象外
				return CommentFuncResult.Failed_InCheck;
			}

			bool isShantenUp = false;
			// A drop on this draw is enough. Otherwise the last three per-turn moves are scanned:
			// a rise stops the scan and fails, and a drop before any rise passes. Example: [0, -1,
			// 0] passes, [-1, 0, 1] fails, and fewer than three entries fail.
			if (gameParam.getMyLatestTsumoShantenMove() < 0)
			{
				// 当該巡で向聴が下がっているなら条件をクリアのしている
				isShantenUp = true;
			}
			else
			{
				List<int> jyunmeShantenMove = Manager.GameParam.getJunmeShantenMoveInfo();
				if (jyunmeShantenMove.Count >= 3)
				{
					// 直近３順で一次でも向聴戻すがあったら対象外
					for (int i=(jyunmeShantenMove.Count - 3); i<jyunmeShantenMove.Count; i++)
					{
						if (jyunmeShantenMove[i] > 0)
						{
							isShantenUp = false;
							break;
						}
						if (jyunmeShantenMove[i] < 0)
						{
							isShantenUp = true;
						}
					}
				}
			}
			if (!isShantenUp)
			{
				// 対象外なら処理終了
				return CommentFuncResult.Failed_InCheck;
			}

			List<MJM.PaiNum> chunchanPaiList = new List<MJM.PaiNum>();
			// 中張牌のみに分類
			List<PaiData> tsumoHistory = gameParam.getMyTsumohaiHistory();
			if (tsumoHistory.Count < 3)
			{
				// ３牌未満であれば対象外
				return CommentFuncResult.Failed_InCheck;
			}
			// The last three draws, this one included, must all be chunchan tiles. A skipped tile
			// leaves fewer than three in the list, which fails below.
			for (int i=(tsumoHistory.Count - 3); i<tsumoHistory.Count; i++)
			{
				if (!NORLATEC.Utility.IS_CHUNCHAN_HAI(tsumoHistory[i].paiNum))
				{
					// 中張牌じゃない場合は飛ばす
					continue;
				}
				chunchanPaiList.Add(tsumoHistory[i].paiNum);
			}
			if (chunchanPaiList.Count != 3)
			{
				return CommentFuncResult.Failed_InCheck;
			}
			
			// At least two suits must appear among the three tiles; all in one suit fails.
			if ((Utility.GET_COL(chunchanPaiList[0]) == Utility.GET_COL(chunchanPaiList[1])) &&
				(Utility.GET_COL(chunchanPaiList[0]) == Utility.GET_COL(chunchanPaiList[2])))
			{
				// 全て同じ色の場合は対象外
				return CommentFuncResult.Failed_InCheck;
			}

			isValid = true;
			
			if (isValid)
			{
				return Manager.RequestVoice_WithLoadCheck(CVID.H_SUF_CHUNCHANPAI_OSHIYOSE, 0.0f, param.m_flag);
			}
			
			return CommentFuncResult.Failed_InCheck;
		}

		// 同色押し寄せ
		CommentFuncResult func_42(CommentFuncArgs param)
		{
			MJM.PaiNum pn = Manager.GameParam.MyCurrentTsumohai.paiNum;

			// The played-count test runs before the NULL test. Since each suit has its own voice,
			// each suit's voice plays at most once per kyoku.
			CVID cvid = IsOsiyoseCol(pn);

			if (Manager.getNumOfVoicePlayedInKyoku(cvid) > 0)
			{
				return CommentFuncResult.Failed_AlreadyTalked;
			}

			if (cvid == CVID.NULL)
			{
				return CommentFuncResult.Failed_InCheck;
			}
			
			return Manager.RequestVoice_WithLoadCheck(cvid, 0.0f, param.m_flag);
		}
		
		CommentFuncResult func_53(CommentFuncArgs param)
		{
			CVID cvid = CVID.NULL;

			// Both candidate voices must be loaded and neither may have played this kyoku. Loading
			// is checked here, so a missing file returns Failed_NoVoiceFile instead of
			// Failed_InCheck.
			if (!Manager.IsVoiceLoaded(CVID.C_TSUCHIDA_NISHI_EUROPE_KIBISHII) ||
				!Manager.IsVoiceLoaded(CVID.C_TSUCHIDA_NISHI_EUROPE))
			{
				return CommentFuncResult.Failed_NoVoiceFile;
			}
			if ((Manager.getNumOfVoicePlayedInKyoku(CVID.C_TSUCHIDA_NISHI_EUROPE_KIBISHII) > 0) ||
				(Manager.getNumOfVoicePlayedInKyoku(CVID.C_TSUCHIDA_NISHI_EUROPE) > 0))
			{
				return CommentFuncResult.Failed_AlreadyTalked;
			}

			GameParameters gameParam = Manager.GameParam;
			if (!IsCompletedNishiEurope(gameParam.MyCurrentTsumohai.paiNum))
			{
				// 完成していない場合は対象外
				return CommentFuncResult.Failed_InCheck;
			}

			GameParameters.ShantenNumInfo shantenNumInfo = gameParam.getMyLatestShantenInfo();
			if (shantenNumInfo == null)
			{
				return CommentFuncResult.Failed_InCheck;
			}
			// A latest shanten below 3 picks the plain voice; 3 or more picks the KIBISHII
			// variant.
			if (shantenNumInfo.m_shanten < 3)
			{
				cvid = CVID.C_TSUCHIDA_NISHI_EUROPE;
			}
			else
			{
				cvid = CVID.C_TSUCHIDA_NISHI_EUROPE_KIBISHII;
			}
			
			if (cvid == CVID.NULL)
			{
				return CommentFuncResult.Failed_InCheck;
			}

			return Manager.RequestVoice_WithLoadCheck(cvid, 0.0f, param.m_flag);
		}

		CommentFuncResult func_h_sakihodo_kitta(CommentFuncArgs param)
		{
			GameParameters gameParam = Manager.GameParam;

			Game.Player.PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
			// No voice while in riichi.
			if (player.tehai.IsReach != 0)
			{
				// リーチしている場合は対象外
				return CommentFuncResult.Failed_InCheck;
			}
			List<MJM.PaiNum> sutehai = player.bakyou.my_sutehai;
			if ((sutehai == null) || (sutehai.Count < 1))
			{
				// 牌が捨てられていない
				return CommentFuncResult.Failed_InCheck;
			}
			// The draw must equal the most recent discard.
			if (gameParam.MyCurrentTsumohai.paiNum != sutehai[sutehai.Count - 1])
			{
				// 違う牌が来た場合は対象外
				return CommentFuncResult.Failed_InCheck;
			}
			// With three or more discards, the discard before the last must differ from the draw.
			// With exactly two discards, that earlier one is not compared.
			if (sutehai.Count >= 3)
			{
				if (gameParam.MyCurrentTsumohai.paiNum == sutehai[sutehai.Count - 2])
				{
					// その前にも同じ牌を切っている場合は対象外
					return CommentFuncResult.Failed_InCheck;
				}
			}
			
			return Manager.RequestVoice_WithLoadCheck(CVID.H_TSUMO_SAKIHODO_KITTA, 0.0f, param.m_flag);
		}
		
		CommentFuncResult func_h_dora_hiite_shimatta(CommentFuncArgs param)
		{
			GameParameters gameParam = Manager.GameParam;

			Game.Player.PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
			if (player.tehai.IsReach != 0)
			{
				// リーチしている場合は対象外
				return CommentFuncResult.Failed_InCheck;
			}
			PaiData tsumoData = gameParam.MyCurrentTsumohai;
			// Only dora draws qualify.
			if (!gameParam.isDora(tsumoData))
			{
				// ドラじゃない牌のツモなら対象外
				return CommentFuncResult.Failed_InCheck;
			}
			List<MJM.PaiNum> sutehai = player.bakyou.my_sutehai;
			if ((sutehai == null) || (sutehai.Count < 2))
			{
				// 捨て牌なしor２牌未満ならこの処理では対象外
				return CommentFuncResult.Failed_InCheck;
			}
			bool isMatch = false;
			// 直前以外で同じドラを捨てていなければ対象外
			for (int i=0; i<sutehai.Count - 1; i++)
			{
				if (sutehai[i] == tsumoData.paiNum)
				{
					if (gameParam.isDora(new PaiData(sutehai[i])))
					{
						isMatch = true;
					}
					break;
				}
			}
			if (!isMatch)
			{
				return CommentFuncResult.Failed_InCheck;
			}
			
			return Manager.RequestVoice_WithLoadCheck(CVID.H_TSUMO_URAME_DORA, 0.0f, param.m_flag);
		}

		CommentFuncResult func_21(CommentFuncArgs param)
		{
			// Always returns Failed_InCheck, whatever the game state.
			return CommentFuncResult.Failed_InCheck;
		}

		// 最後のツモ
		CommentFuncResult func_h_saa_haitei(CommentFuncArgs param)
		{
			// Runs only on the last draw, when the wall count is zero; CallCommentaryTsumo also
			// gates this category on the same count.
			if (Manager.GameParam.getRefPlayerBySeat(0).bakyou.YamaRemain != 0)
			{
				// 今回のツモが最後のツモではない場合は対象外
				return CommentFuncResult.Failed_InCheck;
			}

			return Manager.RequestVoice_WithLoadCheck(CVID.H_TSUMO_HAITEI, 0.0f, param.m_flag);
		}
		
		//==============================================================================
		// IJudgeBaseの継承材
		//==============================================================================
		// 解説リスト

		
		public CommentTalkList[] TalkList
		{
			get
			{
				// Returns the array built in the constructor itself.
				return m_talk_list;
			}
		}
		
		// ツモ時解説コール
		public void CallCommentaryTsumo(bool in_is_agari_enable)
		{
			// Quits without calling StartVoice when there is no game parameter object or no
			// shanten work.
			if (Manager.GameParam == null) { return; }
			
			// プレイヤーの向聴数
			NORLATEC.ShantenWork shantenWork = Manager.GameParam.getMyBeforeDahaiShantenWork();
			if (shantenWork == null)
			{
				return;
			}

			SubFlowResult result = SubFlowResult.Failed;
			
			// カテゴリによって処理を切り替える
			
			// 聴牌時
			if (shantenWork.shanten == 0)
			{
				// Only a hand whose pre-discard shanten is zero (tenpai) tries the TSUMO_TENPAI
				// group.
				result = Manager.CallSubFlowCommentary(
					m_talk_list, TalkCategoryMain.TSUMO_TENPAI, TalkCategorySub.MAX);
			}

			// Each later group runs only while result is still Failed, so any other result ends
			// the cascade. The dora group also requires no riichi and a dora draw.
			if (result == SubFlowResult.Failed)
			{ 
				// ドラ
				Game.Player.PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
				if (!player.bakyou.isReach)
				{
					MJM.PaiData paiData = Manager.GameParam.MyCurrentTsumohai;
					if (Manager.GameParam.isDora(paiData))
					{
						result = Manager.CallSubFlowCommentary(
							m_talk_list, TalkCategoryMain.TSUMO_DORA, TalkCategorySub.MAX);
					}
				}
			}
			
			if (result == SubFlowResult.Failed)
			{
				result = Manager.CallSubFlowCommentary(
					m_talk_list, TalkCategoryMain.TSUMO_OTHER, TalkCategorySub.MAX);
			}
			
			if (result == SubFlowResult.Failed)
			{
				result = Manager.CallSubFlowCommentary(
					m_talk_list, TalkCategoryMain.TSUMO_URAME, TalkCategorySub.MAX);
			}
			
			// The final-draw group is tried only when the wall count is zero.
			if (result == SubFlowResult.Failed)
			{
				Game.Player.PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
				if (player.bakyou.YamaRemain == 0)
				{
					result = Manager.CallSubFlowCommentary(
						m_talk_list, TalkCategoryMain.TSUMO_HAITEI, TalkCategorySub.MAX);
				}	
			}
			
			// 音声再生
			Manager.StartVoice();
		}
	}
}
