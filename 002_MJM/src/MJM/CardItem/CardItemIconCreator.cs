/*
 * Chooses the icon class for a card from both its Type tag and its runtime subclass. A null card
 * yields the no-card icon only for the Game icon type, and null for every other type. A card whose
 * tag and subclass disagree also yields null.
 */
using AEU = DraveBex;

namespace MJM.CardItem
{
	public static class CardItemIconCreator
	{
		public static	ICardItemIcon	Create( CardItemHeader cardParam, int basePriority, IconType iconType,
		                                       AEAuthScreenManager screenManager = null )
		{
			if( cardParam == null )
			{
				if( iconType == IconType.Game ) return new CardItemIconNoCard( basePriority, screenManager );
				else                            return null;
			}
			
			if( cardParam.Type == CardType.Bingo &&
			    cardParam as CardItemBingo != null )
			{
				return new CardItemIconBingo( cardParam, basePriority, iconType, screenManager );
			}
			else if( cardParam.Type == CardType.Challenge &&
			         cardParam as CardItemChallenge != null )
			{
				return new CardItemIconChallenge( cardParam, basePriority, iconType, screenManager );
			}

			return null;
		}
	}
}
