/*
 * Converts between the integer cell codes in a bingo card's Data array and PaiData values, and
 * maps a BingoType to a display title.
 */
namespace MJM.CardItem
{
	public static class BingoUtil
	{
	// 表示用のタイトル
	public static string BingoTypeToString(BingoType bingoType)
	{
		string ret = "ビンゴ";
		switch(bingoType)
		{
			case BingoType.AgariHai:
				ret = "アガリ牌deビンゴ";
				break;	
			case BingoType.Yaku:
				ret = "アガリ役deビンゴ";
				break;	
		}
		return ret;
	}

	public static PaiData BingoPaiValueToPaiData(int value)
	{
		
		// Tested first because DataFree (2000) also exceeds DataAkaOffset; e.g. 1005 becomes
		// paiNum 5 with aka set, and PaiDataToBingoPaiValue reverses it.
		if( value == CardItemBingo.DataFree )
		{
			return PaiData.Null;
		}
		else if( value >= CardItemBingo.DataAkaOffset )
		{
			PaiNum pNum = (PaiNum)(value - CardItemBingo.DataAkaOffset);
			return new PaiData{aka = true, paiNum = pNum};
		}
		else
		{
			return new PaiData{paiNum = (PaiNum)value};
		}
	}
	
	public static int PaiDataToBingoPaiValue(PaiData pd)
	{
		if( pd.paiNum == PaiNum.PN_NULL )
		{
			return CardItemBingo.DataFree;
		}
	
		int ret = (int)pd.paiNum;
		
		if( pd.aka )
		{
			ret += CardItemBingo.DataAkaOffset;
		}

		return ret;
		
	}

}
}
