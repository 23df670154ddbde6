/*
 * Builds the dani-bonus part of a game result from the "dani_bonus_event" table. The table holds a
 * "bonus_list" and a "next" flag. Each list entry becomes a DaniBonus pairing its "bonus_param"
 * (type and dani level) with its converted "reward" array. Only a missing root table is tolerated,
 * and it yields null. Inside the root, every reader throws on bad data, and treasure parsing for
 * each reward is handed to ItemHeaderReceiveUtil with the whole reward table.
 */
using System.Collections;
using System.Linq;
using MJM.Item;
using MJM.Network.Playdata;

namespace MJM.Network.Internal
{
    internal static class DaniBonusReceiveUtil
    {
        public static GameResultReceiveData.DaniBonusResultData CreateDaniBonusListFromJson(Hashtable json)
        {
            // The lenient reader is used only for the root; when it yields null, the method
            // returns null instead of throwing.
            var daniBonusRootTable = JSONUtil.NoExeption.GetTableFromJSON(json, "dani_bonus_event");
            if(daniBonusRootTable == null) return null;
            var daniBonusList = CreateDaniBonusListFromDaniBonusJson(daniBonusRootTable);
            var has_next = JSONUtil.GetBooleanFromJSON(daniBonusRootTable, "next");
            return new GameResultReceiveData.DaniBonusResultData(daniBonusList, has_next);
        }

        private static GameResultReceiveData.DaniBonusResultData.DaniBonus[] CreateDaniBonusListFromDaniBonusJson(Hashtable json)
        {
            // ToArray(typeof(Hashtable)) requires every element of bonus_list to be a Hashtable,
            // and otherwise throws InvalidCastException.
            var hashtablesInArray = JSONUtil.GetArrayFromJSON(json, "bonus_list").ToArray(typeof(Hashtable)) as Hashtable[];
            // Select is lazy, so the per-entry conversions and any exceptions they raise run at
            // the ToArray call below.
            var convertedList = hashtablesInArray.Select(table => new GameResultReceiveData.DaniBonusResultData.DaniBonus(
                CreateBonusParamFromBonusParamJson(table), 
                CreateRewardListFromRewardJson(table)));
            return convertedList.ToArray();
        }

        private static GameResultReceiveData.DaniBonusResultData.BonusParam CreateBonusParamFromBonusParamJson(Hashtable json)
        {
            var bonusParamTable = JSONUtil.GetTableFromJSON(json, "bonus_param");
            // The JSON number is cast to int first and then to the enum.
            var type = (Result.ResultDaniBonus.DaniBonusDefines.DaniType)(int)JSONUtil.GetNumberFromJSON(bonusParamTable, "type");
            var dani = (DaniLevel)(int)JSONUtil.GetNumberFromJSON(bonusParamTable, "dani");

            return new GameResultReceiveData.DaniBonusResultData.BonusParam(type, dani);
        }

        private static GameResultReceiveData.DaniBonusResultData.Reward[] CreateRewardListFromRewardJson(Hashtable json)
        {
            // The same cast rule applies as for bonus_list: each element of "reward" must be a
            // Hashtable.
            var hashtablesInArray = JSONUtil.GetArrayFromJSON(json, "reward").ToArray(typeof(Hashtable)) as Hashtable[];
            var convertedList = hashtablesInArray.Select(CreateRewardFromJson);

            return convertedList.ToArray();
        }
        private static GameResultReceiveData.DaniBonusResultData.Reward CreateRewardFromJson(Hashtable json)
        {
            uint itemLocationID = (uint)JSONUtil.GetNumberFromJSON(json, "location_id");
            ItemLocationType itemLocationType = (ItemLocationType)(int)JSONUtil.GetNumberFromJSON(json, "location_type");

            TreasureItemType emergeItemKind = (TreasureItemType)(int)JSONUtil.GetNumberFromJSON(json, "item_type");
            bool defaultShowTreasureBox = JSONUtil.GetBooleanFromJSON(json, "show_tbox");
            // tbox_type is optional. If present it is cast to int, and if the lenient reader
            // yields null the kind defaults to 1.
            TreasureBoxKind treasureBoxKind = (TreasureBoxKind)(JSONUtil.NoExeption.GetNumberFromJSON(json, "tbox_type") is double ? (int)JSONUtil.NoExeption.GetNumberFromJSON(json, "tbox_type") : 1);

            ITreasureData emergeTreasureData = MJM.Network.Internal.ItemHeaderReceiveUtil.CreateTreasureDataFromJSONObject(json);

            // Only the location ID and type come from JSON; the remaining ItemLocation arguments
            // are zeros and empty strings.
            var itemLocation = new ItemLocation(itemLocationID, itemLocationType, 0, 0, string.Empty, string.Empty);
            var reward = new GameResultReceiveData.DaniBonusResultData.Reward(itemLocation, emergeItemKind, defaultShowTreasureBox, treasureBoxKind, emergeTreasureData);
            return reward;
        }
    }
}
