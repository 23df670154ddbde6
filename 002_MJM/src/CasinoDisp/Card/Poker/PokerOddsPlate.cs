/*
 * Draws the poker payout table, one text line per hand, on a plate chosen by game mode. A static
 * table maps each mode to its plate composition, two joker-rule layer names and a hand order. The
 * constructor shows the layer for the active rule. UpdateDispParams rebuilds the lines in that
 * hand order from the payouts passed to it. BeginLitOdds turns a hand name into its index in the
 * same order, so the filled rows and the lit rows use the same indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using RULE = MJM.Casino.PokerRule;
using API = BribeVex.PokerAPI;

namespace CasinoDisp.Card.Poker
{
	public class PokerOddsPlate : OddsPlateBase
	{
		private class OddsDispParam
		{
			public readonly string OddsPlateCompName;
			public readonly string RuleLayerName_JokersWild;
			public readonly string RuleLayerName_JokersDouble;
			public readonly API.PokerHandName[] HandOrder;
			public OddsDispParam(string oddsPlateCompName, string ruleLayerName_JW, string ruleLayerName_JD, API.PokerHandName[] handOrder)
			{
				this.OddsPlateCompName = oddsPlateCompName;
				this.RuleLayerName_JokersWild = ruleLayerName_JW;
				this.RuleLayerName_JokersDouble = ruleLayerName_JD;
				this.HandOrder = handOrder;
			}
		}

		/// <summary>
		/// Only MAIN_GAME, with ten hands, and DOUBLE_UP, with seven, are listed. The constructor
		/// indexes this table directly, so any other mode throws KeyNotFoundException while the
		/// base constructor's arguments are evaluated. Each array's order gives the line indices.
		/// </summary>
		private static readonly Dictionary<Poker.PokerDispBase.BaseMode, OddsDispParam> s_dic_odds_disp_params = new Dictionary<Poker.PokerDispBase.BaseMode, OddsDispParam>()
		{
			{ Poker.PokerDispBase.BaseMode.MAIN_GAME, new OddsDispParam("ODDS_WIN", "JOKERS_W_ODDS_WIN", "JOKERS_D_ODDS_WIN",
				new API.PokerHandName[]
				{
					API.PokerHandName.NATURAL_ROYAL,
					API.PokerHandName.FIVE_OF_A_KIND,
					API.PokerHandName.JOKER_ROYAL,
					API.PokerHandName.STRAIGHT_FLUSH,
					API.PokerHandName.FOUR_OF_A_KIND,
					API.PokerHandName.FULL_HOUSE,
					API.PokerHandName.FLUSH,
					API.PokerHandName.STRAIGHT,
					API.PokerHandName.THREE_OF_A_KIND,
					API.PokerHandName.TWO_PAIR,
				}
			) },
			{ Poker.PokerDispBase.BaseMode.DOUBLE_UP, new OddsDispParam("ODDS_WIN_SP", "JOKERS_W_ODDS_WIN_SP", "JOKERS_D_ODDS_WIN_SP",
				new API.PokerHandName[]
				{
					API.PokerHandName.NATURAL_ROYAL,
					API.PokerHandName.FIVE_OF_A_KIND,
					API.PokerHandName.JOKER_ROYAL,
					API.PokerHandName.STRAIGHT_FLUSH,
					API.PokerHandName.FOUR_OF_A_KIND,
					API.PokerHandName.FULL_HOUSE,
					API.PokerHandName.FLUSH,
				}
			) },
		};

		private readonly Poker.PokerDispBase.BaseMode m_base_mode;


		public PokerOddsPlate(Poker.PokerDispBase.BaseMode base_mode, RULE rule, int priority, DraveBex.AEScreens screen = DraveBex.AEScreens.User)
			: base(s_dic_odds_disp_params[base_mode].OddsPlateCompName, DraveBex.FileSets.CASINO.CASINO_POKER.FileSet, priority, screen)
		{
			m_base_mode = base_mode;

			// ダブルアップではジョーカールールを使わない
			if (m_base_mode == Poker.PokerDispBase.BaseMode.DOUBLE_UP) rule = RULE.JokersWild;

			// Each layer is shown only when its rule matches, so a rule other than these two
			// leaves both layers hidden.
			DraveBex.AEFunctions.SetVisibleLayerSwitch(BasePlayer.composition, s_dic_odds_disp_params[m_base_mode].RuleLayerName_JokersWild, rule == RULE.JokersWild);
			DraveBex.AEFunctions.SetVisibleLayerSwitch(BasePlayer.composition, s_dic_odds_disp_params[m_base_mode].RuleLayerName_JokersDouble, rule == RULE.JokersDouble);
		}

		/// <summary>表示パラメータを更新</summary>
		/// <param name="oddsList">各役の倍率</param>
		/// <param name="winLimit">配当上限</param>
		/// <param name="multiplier">倍率</param>
		public void UpdateDispParams(List<API.PokerHandOdds> oddsList, int winLimit, int multiplier)
		{
			List<int> odds = new List<int>();
			// 順番通りに並び替える
			API.PokerHandName[] hand_order = s_dic_odds_disp_params[m_base_mode].HandOrder;
			foreach (API.PokerHandName hand in hand_order)
			{
				// 指定の配当を持っていたら
				if (oddsList.Exists(x => x.hand == hand))
				{
					odds.Add(oddsList.Find(x => x.hand == hand).odds);
				}
				// 指定の配当を持っていなかったら0を入れる
				else
				{
					odds.Add(0);
				}
			}

			// オッズ行を作り直す
			DisposeOddsLines();
			// The lines are rebuilt on every update, one for each hand in the mode's order.
			CreateOddsLines(odds.Count);

			// 引数で指定された配当と、勝利上限からオッズを設定
			foreach (var set in odds.Select((int v, int i) => { return new { v, i }; }))
			{
				// The shown value is the payout times the multiplier, capped at winLimit: odds 50,
				// multiplier 3 and limit 100 give 100.
				int real_odds = Mathf.Min(winLimit, set.v * multiplier);
				float font_ratio = 1.0f;

				int len = 1;
				// The digit count is 1 plus floor(log10): 12345 gives 5, so font_ratio becomes 4/5
				// = 0.8, while values up to 9999 keep full size and 0 counts as one digit. A
				// negative value skips its line, leaving it without text.
				if (real_odds > 0) len = 1 + (int)Mathf.Log10(real_odds);
				else if (real_odds < 0) continue;	// 絵を付けない

				if (len > 4) font_ratio = 4.0f / len;

				SetOddsLineText(set.i, real_odds.ToString(), font_ratio);
			}

			// ダブルアップ・スーパー用の処理を入れる
			if (m_base_mode == Poker.PokerDispBase.BaseMode.DOUBLE_UP)
			{
				// The "#,0" format groups thousands, so 50000 shows as "50,000".
				BasePlayer.FindTextLayer("BONUS_PAYS_UP_TO_CHIPS__TEXT").Text = string.Format("{0:#,0}", winLimit);
			}
		}

		public void BeginLitOdds(API.PokerHandName in_hand)
		{
			API.PokerHandName[] hand_order = s_dic_odds_disp_params[m_base_mode].HandOrder;
			foreach (var set in hand_order.Select((API.PokerHandName v, int i) => { return new { v, i }; }))
			{
				// A hand absent from this mode's order, such as TWO_PAIR in DOUBLE_UP, lights
				// nothing.
				if (set.v == in_hand)
				{
					base.BeginLitOdds(set.i);
				}
			}
		}
	}
}
