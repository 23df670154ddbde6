/*
 * Static poker display helpers: mapping API suit and symbol values to a CardInfo, reading and
 * clearing the recovery mode through the casino API, and a random lot that decides whether a
 * double-up chance effect plays.
 */
using UnityEngine;
using API = BribeVex.PokerAPI;
using System.Collections.Generic;

namespace CasinoDisp.Card.Poker
{
	public static class PokerUtil
	{
		public enum ChanceEffectLotType
		{
			NONE = 0, FOR_JOKER, FOR_HAND,
		}

		public static CardInfo CreateCardInfoFromPokerAPIParam(API.PokerSuit suit, API.PokerSymbol symbol)
		{
			// A value with no matching case stays Unknown; when both stay Unknown, the face lookup
			// names no composition and the card shows no face.
			CardDefines.Suit suit_2 = CardDefines.Suit.Unknown;
			CardDefines.Symbol symbol_2 = CardDefines.Symbol.Unknown;

			switch (suit)
			{
				case API.PokerSuit.SPADES: suit_2 = CardDefines.Suit.SPADE; break;
				case API.PokerSuit.HEARTS: suit_2 = CardDefines.Suit.HEART; break;
				case API.PokerSuit.DIAMONDS: suit_2 = CardDefines.Suit.DIAMOND; break;
				case API.PokerSuit.CLUBS: suit_2 = CardDefines.Suit.CLUB; break;

				default:
					break;
			}

			switch (symbol)
			{
				case API.PokerSymbol.ACE: symbol_2 = CardDefines.Symbol.ACE; break;
				case API.PokerSymbol.CARD_2: symbol_2 = CardDefines.Symbol.NUM_2; break;
				case API.PokerSymbol.CARD_3: symbol_2 = CardDefines.Symbol.NUM_3; break;
				case API.PokerSymbol.CARD_4: symbol_2 = CardDefines.Symbol.NUM_4; break;
				case API.PokerSymbol.CARD_5: symbol_2 = CardDefines.Symbol.NUM_5; break;
				case API.PokerSymbol.CARD_6: symbol_2 = CardDefines.Symbol.NUM_6; break;
				case API.PokerSymbol.CARD_7: symbol_2 = CardDefines.Symbol.NUM_7; break;
				case API.PokerSymbol.CARD_8: symbol_2 = CardDefines.Symbol.NUM_8; break;
				case API.PokerSymbol.CARD_9: symbol_2 = CardDefines.Symbol.NUM_9; break;
				case API.PokerSymbol.CARD_10: symbol_2 = CardDefines.Symbol.NUM_10; break;

				case API.PokerSymbol.JACK: symbol_2 = CardDefines.Symbol.JACK; break;
				case API.PokerSymbol.QUEEN: symbol_2 = CardDefines.Symbol.QUEEN; break;
				case API.PokerSymbol.KING: symbol_2 = CardDefines.Symbol.KING; break;

				// A JOKER keeps whatever suit was mapped, and the face name ignores that suit.
				case API.PokerSymbol.JOKER: symbol_2 = CardDefines.Symbol.JOKER; break;

				default:
					break;
			}

			return new CardInfo(suit_2, symbol_2);
		}


		public static BribeVex.CasinoAPI.PokerRecoveryMode GetRecoveryMode()
		{
			BribeVex.CasinoAPI cas = GlobalSceneManager.GetCasinoAPI();

			BribeVex.CasinoAPI.spRecoveryMode rec_mode = cas.GetSpRecoveryMode();
			// With no recovery record the result is None; otherwise the raw mode value is cast to
			// PokerRecoveryMode.
			if (rec_mode != null)
			{
				return (BribeVex.CasinoAPI.PokerRecoveryMode)rec_mode.mode;
			}
			else
			{
				return BribeVex.CasinoAPI.PokerRecoveryMode.None;
			}
		}

		public static void OnRecoveryEnd()
		{
			BribeVex.CasinoAPI cas = GlobalSceneManager.GetCasinoAPI();
			cas.DeleteSpRecoveryMode();
		}

		public static bool LotDoubleUpChanceEffect(API.PokerHandName handName, List<CardInfo> playerHand,
													out ChanceEffectLotType out_lotType, out float out_ratio)
		{
			out_lotType = ChanceEffectLotType.NONE;
			out_ratio = 0.0f;

			// There are two separate draws. Any hand other than HI_CARD wins on a first draw of
			// 0.25 or less; failing that, a hand that holds a joker gets a second draw that wins
			// at 0.5 or less. For example, TWO_PAIR with a joker drawing 0.4 and then 0.3 returns
			// true as FOR_JOKER with a ratio of 0.3.
			if (handName != API.PokerHandName.HI_CARD)
			{
				out_lotType = ChanceEffectLotType.FOR_HAND;

				out_ratio = Random.Range(0.0f, 1.0f);
				if (out_ratio <= 0.25f) return true;
			}

			bool found_jocker = false;
			foreach (CardInfo info in playerHand)
			{
				if (info.Symbol == CardDefines.Symbol.JOKER)
				{
					found_jocker = true;
					break;
				}
			}
			// out_lotType and out_ratio keep the last draw made, so a false return can still
			// report FOR_HAND or FOR_JOKER along with the losing ratio.
			if (found_jocker)
			{
				out_lotType = ChanceEffectLotType.FOR_JOKER;

				out_ratio = Random.Range(0.0f, 1.0f);
				if (out_ratio <= 0.5f) return true;
			}

			return false;
		}
	}
}
