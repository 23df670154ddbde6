/*
 * Converts poker API responses into display objects for the main game deal, the double-up deal and
 * the double-up result. Each card code from the API is split with API.GetPokerSuit and
 * API.GetPokerSymbol, then mapped by PokerUtil into a CardInfo. The player's funds, level and win
 * go into a CasinoPlayerStatus. All fields are readonly and are set only in the constructors.
 */
using System.Collections.Generic;
using System.Linq;
using API = BribeVex.PokerAPI;
using CAPI = BribeVex.CasinoAPI;

using Defines = CasinoDisp.Defines;

namespace CasinoDisp.Card.Poker
{
	public class DoubleUpScoreInfo
	{
		public readonly int OriginalWin;
		public readonly int CollectableWin;
		public readonly int NextWinToTry;
		public readonly int NextTryNum;

		public DoubleUpScoreInfo(int originalWin, int collectableWin, int nextWinToTry, int nextTryNum)
		{
			OriginalWin = originalWin;
			CollectableWin = collectableWin;
			NextWinToTry = nextWinToTry;
			NextTryNum = nextTryNum;
		}
	}

	public class PlayerCardInfo
	{
		public readonly CardInfo Info;
		public readonly bool IsHit;

		public PlayerCardInfo(CardInfo info, bool isHit)
		{
			Info = info;
			IsHit = isHit;
		}
	}

	public class DoubleUpDeal
	{
		public readonly Defines.CasinoPlayerStatus PlayerStatus;
		public readonly CardInfo DealerHand;
		public readonly DoubleUpScoreInfo ScoreInfo;

		public DoubleUpDeal(API.spPokerDoubleGameDeal result)
		{
			PlayerStatus = new Defines.CasinoPlayerStatus
			(
				new Defines.Fundage(result.mjchip, result.gold, result.cchip),
				result.level, result.win
			);

			DealerHand = PokerUtil.CreateCardInfoFromPokerAPIParam(API.GetPokerSuit(result.symbol), API.GetPokerSymbol(result.symbol));

			// result.win is passed both as the status win and as the collectable win, here and in
			// DoubleUpResult.
			ScoreInfo = new DoubleUpScoreInfo(result.orig_win, result.win, result.next_win, result.dup_count);
		}
	}

	public class DoubleUpResult
	{
		public readonly Defines.CasinoPlayerStatus PlayerStatus;

		public readonly int OriginalWin;
		public readonly int DoubleUpWager;

		public readonly CardInfo DealerHand;
		public readonly List<PlayerCardInfo> PlayerCardInfoList;

		public readonly int Selection;
		public readonly CAPI.VsResult VsResult;
		public readonly API.PokerHandName HandName;

		public readonly bool IsJackpot;
		public readonly int BonusWin;
		public readonly API.PokerMode NextMode;

		public readonly DoubleUpScoreInfo ScoreInfo;

		public DoubleUpResult(API.spPokerDoubleGameResult result)
		{
			PlayerStatus = new Defines.CasinoPlayerStatus
			(
				new Defines.Fundage(result.mjchip, result.gold, result.cchip),
				result.level, result.win
			);

			OriginalWin = result.orig_win;
			DoubleUpWager = result.bet;

			DealerHand = PokerUtil.CreateCardInfoFromPokerAPIParam(API.GetPokerSuit(result.dealer_sym), API.GetPokerSymbol(result.dealer_sym));
			PlayerCardInfoList = new List<PlayerCardInfo>();
			// cards and pieces are read by the same index, so pieces must be at least as long as
			// cards; pieces[i] becomes the IsHit flag of card i.
			foreach (var set in result.cards.Select((int v, int i) => { return new { v, i }; }))
			{
				PlayerCardInfoList.Add(new PlayerCardInfo
					(
						PokerUtil.CreateCardInfoFromPokerAPIParam(API.GetPokerSuit(set.v), API.GetPokerSymbol(set.v)),
						result.pieces[set.i]
					));
			}

			// Deal positions 1 to 5 map to indices 0 to 4; any other value leaves Selection at its
			// default of 0.
			switch (result.player_idx)
			{
				case API.DealPosition.DPOS_1: Selection = 0; break;
				case API.DealPosition.DPOS_2: Selection = 1; break;
				case API.DealPosition.DPOS_3: Selection = 2; break;
				case API.DealPosition.DPOS_4: Selection = 3; break;
				case API.DealPosition.DPOS_5: Selection = 4; break;

				default:
					break;
			}

			VsResult = result.result;
			HandName = result.hand;

			IsJackpot = result.jackpot;
			BonusWin = result.bonus_win;
			NextMode = result.next_mode;

			ScoreInfo = new DoubleUpScoreInfo(result.orig_win, result.win,	result.next_win, result.dup_count);
		}
	}

	public class MainGameDeal
	{
		public readonly Defines.CasinoPlayerStatus PlayerStatus;
		public readonly API.PokerHandName HandName;
		public readonly List<PlayerCardInfo> PlayerCardInfoList;

		public MainGameDeal(API.spPokerMainGameDeal deal)
		{
			// The main game deal carries no win, so 0 is passed as the win.
			PlayerStatus = new Defines.CasinoPlayerStatus
			(
				new Defines.Fundage(deal.mjchip, deal.gold, deal.cchip),
				deal.level, 0
			);

			HandName = deal.hand;
			PlayerCardInfoList = new List<PlayerCardInfo>();
			foreach (var set in deal.cards.Select((int v, int i) => { return new { v, i }; }))
			{
				PlayerCardInfoList.Add(new PlayerCardInfo
					(
						PokerUtil.CreateCardInfoFromPokerAPIParam(API.GetPokerSuit(set.v), API.GetPokerSymbol(set.v)),
						deal.pieces[set.i]
					));
			}
		}
	}

	public class MainGameHoldInfo
	{
		public readonly bool[] Flags;

		public MainGameHoldInfo(bool[] flags)
		{
			// Only an array of exactly five flags is copied, and otherwise Flags stays null;
			// because it is a copy, later changes to the caller's array do not reach Flags.
			if (flags.Length != 5) return;

			List<bool> flgList = new List<bool>();
			foreach(bool f in flags) flgList.Add(f);
			Flags = flgList.ToArray();
		}
	}
}
