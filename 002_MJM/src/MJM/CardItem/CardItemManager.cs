/*
 * Keeps the single equipped card in static state and answers questions about it for the current
 * game. SetCardItem and GetCardItem pass copies made by DeepClone, so callers never hold the
 * stored object itself. Every query returns false, or Unknown, when no card is equipped. The two
 * end hooks forward to BingoCardItemManager.
 */
using System;

namespace MJM.CardItem
{
	static class CardItemManager
	{
		/// <summary>
		/// Null means no card is equipped.
		/// </summary>
		static CardItemHeader card;

		// 現在カードを持っているか
		public static bool IsEquip
		{
			get { return card != null; }
		}

		// 現在のゲームモードがカードを使用できるものか
		public static bool IsPlayingTargetMode
		{
			get {
				if ( card == null ) return false;
				try
				{
					return card.IsTargetMode( GameModeUtil.CurrentGameMode );
				}
				catch ( InvalidOperationException ) // ゲームモードが一致しなかった場合 （NoneGameはありえない）
				{
					return false;
				}
			}
		}

		// カードの消化試合残数が0以下か ( true = 消化試合 )
		public static bool IsExpired
		{
			get
			{
				if ( card == null ) return false;
			
				switch (card.Type)
				{
					case CardType.Bingo:
						CardItemBingo bingoCard = card as CardItemBingo;
						if ( bingoCard != null )
						{
							// Expired once the used count reaches the base count; for example, 5
							// used of 5 is true and 4 of 5 is false. Challenge cards use the same
							// rule.
							return bingoCard.UsedGameNum >= bingoCard.BaseGameNum;
						}
						break;
					case CardType.Challenge:
						CardItemChallenge challengeCard = card as CardItemChallenge;
						if ( challengeCard != null )
						{
							return challengeCard.UsedGameNum >= challengeCard.BaseGameNum;
						}
						break;
			}

				return false;
			}
		}

		// カードの目的を達成しているか
		// ( true = 終了写真の表示を切り替えるなどのため )
		public static bool IsAccomplished
		{
			get
			{
				if ( card == null ) return false;

				switch ( card.Type )
				{
					case CardType.Bingo:
						CardItemBingo bingoCard = card as CardItemBingo;
						if ( bingoCard != null )
						{
							return bingoCard.IsPerfectNow;
						}
						break;

					case CardType.Challenge:
						CardItemChallenge challengeCard = card as CardItemChallenge;
						if ( challengeCard != null )
						{
							// A challenge card counts as accomplished when it has either succeeded
							// or failed, because either one ends it.
							return challengeCard.Contents.IsSuccess( challengeCard ) ||
								challengeCard.Contents.IsFailure( challengeCard );
						}
						break;
				}

				return false;
			}
		}

		public static CardType EquipCardType
		{
			get { return card != null ? card.Type : CardType.Unknown; }
		}

		public static void SetCardItem(CardItemHeader cardItem)
		{
			// A null argument unequips the card.
			card = cardItem == null ? null : cardItem.DeepClone();

		}

		public static CardItemHeader GetCardItem()
		{
			return card == null ? null : card.DeepClone();
		}
		
		public static void KyokuEnd()
		{
			// Forwarded only to BingoCardItemManager, whatever kind of card is equipped.
			BingoCardItemManager.KyokuEnd();
		}
		
		public static void ResultEnd()
		{
			BingoCardItemManager.ResultEnd();
		}
	}
}
