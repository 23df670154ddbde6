/*
 * Returns the info panel class that matches a card's Type tag and subclass. It returns null for a
 * null card, for an unknown type, or when the tag and subclass disagree.
 */
namespace MJM.CardItem
{
	public static class CardItemInfoCreator
	{
 		public static ICardItemInfo Create( CardItemHeader cardParam, int basePriority,
		                                   AEAuthScreenManager screenManager = null )
		{
			if( cardParam == null ) return null;
			
			if( cardParam.Type == CardType.Bingo &&
			    cardParam as CardItemBingo != null )
			{
				return new CardItemInfoBingo( cardParam, basePriority, screenManager );
			}
			else if( cardParam.Type == CardType.Challenge &&
			         cardParam as CardItemChallenge != null )
			{
				return new CardItemInfoChallenge( cardParam, basePriority, screenManager );
			}
			
			return null;
		}
	}
}
