/*
 * Reads the before and after chip and gold counts from the "currency_event" table into a
 * CurrencyEventResultData.
 */
using System;
using System.Collections;
using MJM.Item;
using MJM.Network.Playdata;

namespace MJM.Network.Internal
{
    internal static class CurrencyEventReceiveUtil
    {
        public static GameResultReceiveData.CurrencyEventResultData CreateCurrencyEventFromJson(Hashtable json)
        {
            // Any exception from a missing key or a bad cast makes the whole result null instead
            // of reaching the caller.
            try{
				Hashtable currencyEventTable = JSONUtil.GetTableFromJSON(json, "currency_event");
				if(json == null) return null;

				int earnedChipBefore = (int)JSONUtil.GetNumberFromJSON(currencyEventTable, "before_chip");
				int earnedChipAfter = (int)JSONUtil.GetNumberFromJSON(currencyEventTable, "after_chip");
				int earnedGoldBefore = (int)JSONUtil.GetNumberFromJSON(currencyEventTable, "before_gold");
				int earnedGoldAfter = (int)JSONUtil.GetNumberFromJSON(currencyEventTable, "after_gold");
                return new GameResultReceiveData.CurrencyEventResultData(earnedChipBefore, earnedChipAfter, earnedGoldBefore, earnedGoldAfter);

            }catch(Exception){
                return null;
            }
        }
    }
}
