/*
 * Holds one card together with two read-only flags, all set once in the constructor and never
 * changed afterwards.
 */
namespace MJM.CardItem
{
	public class CardBinderCardItem
	{
		public readonly bool				IsEquip;
		public readonly bool				IsUsed;
		public readonly CardItemHeader		CardItem;

		public CardBinderCardItem(bool isEquip, bool isUsed, CardItemHeader cardItem)
		{
			this.IsEquip = isEquip;
			this.IsUsed = isUsed;
			this.CardItem = cardItem;
		}
	}
}
