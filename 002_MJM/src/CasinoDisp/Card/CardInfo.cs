/*
 * Read-only pair of suit and symbol describing one card, set only by the constructor.
 */
namespace CasinoDisp.Card
{
	public class CardInfo
	{
		public readonly CardDefines.Suit Suit;
		public readonly CardDefines.Symbol Symbol;

		public CardInfo(CardDefines.Suit suit, CardDefines.Symbol symbol)
		{
			Suit = suit;
			Symbol = symbol;
		}
	}
}
