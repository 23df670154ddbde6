/*
 * Collects the header and bingo fields of a CardItemBingo, copied from an existing card or set one
 * by one, and builds a new card from them in toCardItemHeader.
 */
using System;
using MJM.Item;

namespace MJM.CardItem
{
	public class CardItemBingoBuilder : CardItemHeaderBuilder
	{
		public BingoType BingoType;
		public int[] Data;
		public bool[] IsFill;
		public TreasureBoxKind[] TreasureBoxes;
		public bool[] NowBingoFlag;
		public int BaseGameNum;
		public int UsedGameNum;

		public CardItemBingoBuilder(CardItemBingo src)
		{
			this.CardID = src.CardID;
			this.UCardUID = src.UCardUID;
			this.Type = src.Type;
			this.Name = src.Name;
			this.ShortName = src.ShortName;
			this.Rarity = src.Rarity;
			this.Mode = src.Mode;
			this.TradeinPrice = src.TradeinPrice;
			this.UpdateTime = src.UpdateTime;
			this.Difficulty = src.Difficulty;
			this.IsGoldItem = src.IsGoldItem;
			this.BingoType = src.BingoType;
			// Arrays are copied by reference, so a card built without replacing them shares them
			// with src; IsFillNow is not carried over and starts fresh in the built card.
			this.Data = src.Data;
			this.IsFill = src.IsFill;
			this.TreasureBoxes = src.TreasureBoxes;
			this.NowBingoFlag = src.NowBingoFlag;
			this.BaseGameNum = src.BaseGameNum;
			this.UsedGameNum = src.UsedGameNum;
		}

		/// <summary>
		/// Leaves every field at its default, so the arrays stay null until they are set.
		/// </summary>
		public CardItemBingoBuilder()
		{
		}

		protected override CardItemHeader toCardItemHeader()
		{
			return new CardItemBingo(this.CardID, this.UCardUID, this.Type, this.Name, this.ShortName,
				this.Rarity, this.Mode, this.TradeinPrice, this.UpdateTime, this.Difficulty, this.IsGoldItem,
				this.BingoType, this.Data, this.IsFill, this.TreasureBoxes, this.NowBingoFlag,
				this.BaseGameNum, this.UsedGameNum);
		}
	}
}
