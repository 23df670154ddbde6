/*
 * Factory that picks the result sequence for a card event: a Bingo card that is a CardItemBingo
 * gets ResultCardItemBingo, and a Challenge card that is a CardItemChallenge gets
 * ResultCardItemChallenge, both with true passed. A null event, a null card, a mismatched class or
 * any other type yields null.
 */
using System;
using UnityEngine;
using MJM.SequenceAuthController;
using Sound;


namespace Result.ResultCardItem
{
	/// <summary>
	/// リザルトPart：カードアイテム
	/// </summary>
	public static class ResultCardItem
	{

		// CardEventからクラスを取得
		public static SequenceAuthController CreateResultCardItem(CardEvent cardEvent)
		{
			if (cardEvent == null)
			{
				return null;
			}

			MJM.CardItem.CardItemHeader cardItem = cardEvent.cardItem;
			if (cardItem == null)
			{
				return null;
			}

			// 種類
			if (cardItem.Type == MJM.CardItem.CardType.Bingo)
			{
				// The runtime class must agree with Type; a matching Type alone falls through to
				// null.
				if (cardItem is MJM.CardItem.CardItemBingo)
				{
					return new ResultCardItemBingo(cardEvent, true);
				}
			}
			else if (cardItem.Type == MJM.CardItem.CardType.Challenge)
			{
				if (cardItem is MJM.CardItem.CardItemChallenge)
				{
					return new ResultCardItemChallenge(cardEvent, true);
				}
			}

			return null;
		}
	}
}
