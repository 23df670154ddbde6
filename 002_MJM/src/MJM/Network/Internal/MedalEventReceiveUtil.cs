/*
 * Reads the bronze, silver and gold medal counts from "medal_event" into a MedalEventResultData,
 * returning null when the table is missing.
 */
using System;
using System.Collections;
using MJM.Item;
using MJM.Network.Playdata;

namespace MJM.Network.Internal
{
    internal static class MedalEventReceiveUtil
    {
        public static GameResultReceiveData.MedalEventResultData CreateMedalEventFromJson(Hashtable json)
        {
            // Any exception from a missing key or a bad cast makes the result null instead of
            // reaching the caller.
            try{
				Hashtable medalEventTable = JSONUtil.GetTableFromJSON(json, "medal_event");
				if(medalEventTable == null) return null;

				int earnedMedalBronze = (int)JSONUtil.GetNumberFromJSON(medalEventTable, "bronze_medal");
				int earnedMedalSilver = (int)JSONUtil.GetNumberFromJSON(medalEventTable, "silver_medal");
				int earnedMedalGold = (int)JSONUtil.GetNumberFromJSON(medalEventTable, "gold_medal");
                return new GameResultReceiveData.MedalEventResultData(earnedMedalBronze, earnedMedalSilver, earnedMedalGold);

            }catch(Exception){
                return null;
            }
        }
    }
}
