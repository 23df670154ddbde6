/*
 * Picks the display class that matches a card's kind, so callers get an ICardItemDisplay without
 * checking the subclass themselves.
 */
namespace MJM.CardItem
{
	public static class CardItemDisplayCreator
	{
 		public static ICardItemDisplay Create( CardItemHeader cardParam, int basePriority,
		                                      AEAuthScreenManager screenManager = null,
		                                      CardDisplayType dispType = CardDisplayType.GameActive )
		{
			if( cardParam == null ) return null;
			
			// Both the Type tag and the runtime subclass must agree; a card whose tag says Bingo
			// but whose object is not a CardItemBingo falls through and yields null.
			if( cardParam.Type == CardType.Bingo &&
			    cardParam as CardItemBingo != null )
			{
				// Only the Menu display type switches the bingo display to its tab form; every
				// other display type uses the normal form.
				bool isTab = false;
				if( dispType == CardDisplayType.Menu ) isTab = true;
				
				return new CardItemDisplayBingo( cardParam, basePriority, screenManager, isTab );
			}
			else if( cardParam.Type == CardType.Challenge &&
			         cardParam as CardItemChallenge != null )
			{
				return new CardItemDisplayChallenge( cardParam, basePriority, screenManager, dispType );
			}
			
			return null;
		}
	}
}
