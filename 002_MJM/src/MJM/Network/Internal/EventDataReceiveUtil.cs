/*
 * Converts an event result JSON into an EventSyumokuResult. The "record" block is required and
 * becomes PlayerData. "result", "treasure_chance_result", "score_detail" and both score variations
 * are optional and become null when absent. Each section has its own helper, and the optional ones
 * receive a table from the lenient reader. Nothing here turns a failure into null, so a missing
 * required key propagates to the caller.
 */
using System;
using System.Collections;
using System.Linq;
using MJM.Event;
using MJM.Item;


namespace MJM.Network.Internal
{
    internal static class EventDataReceiveUtil
    {
        /// <summary>
        /// These delegate types exist only to type the two series-building lambdas in
        /// createEventPlayerDataFromHashtable.
        /// </summary>
        private delegate int[] makeBestSeriesDelegater(Hashtable json);
        private delegate int[] makeCurrentSeriesDelegater (Hashtable json);

        public static EventSyumokuResult createEventSyumokuResultFromJson(Hashtable json)
        {
            var eventID = (int)JSONUtil.GetNumberFromJSON(json, "event_id");
            var syumokuNo = (int)JSONUtil.GetNumberFromJSON(json, "syumoku_no");
            // "record" goes through the throwing reader, so it is required, unlike the sections
            // read leniently below.
            var playerData = createEventPlayerDataFromHashtable(JSONUtil.GetTableFromJSON(json, "record"));
            var resultData = createEventResultDataFromHashtable(JSONUtil.NoExeption.GetTableFromJSON(json, "result"));
            // Each score variation is read leniently twice: a number becomes an int, and an absent
            // value becomes null.
            var scoreVariation = JSONUtil.NoExeption.GetNumberFromJSON(json, "score_variation") is double ? (int?)((int)JSONUtil.NoExeption.GetNumberFromJSON(json, "score_variation")) : null;
            var bestScoreVariation = JSONUtil.NoExeption.GetNumberFromJSON(json, "best_score_variation") is double ? (int?)((int)JSONUtil.NoExeption.GetNumberFromJSON(json, "best_score_variation")) : null;
            var treasureChanceResult = createTreasureChanceResultFromHashtable(JSONUtil.NoExeption.GetTableFromJSON(json, "treasure_chance_result"));
            var scoreDetailData = createScoreDetailDataFromHashTable(JSONUtil.NoExeption.GetTableFromJSON(json, "score_detail"));
            var scoreType = (EventSyumokuResult.ScoreAggregateType)(int)JSONUtil.GetNumberFromJSON(json, "score_type");
            return new EventSyumokuResult(eventID, syumokuNo, playerData, resultData, scoreVariation, bestScoreVariation, treasureChanceResult, scoreDetailData, scoreType);
        }

        //EventPlayerData関連
        private static PlayerData createEventPlayerDataFromHashtable(Hashtable json)
        {
            // The per-play statistics live in the nested event_record table, while event_id,
            // syumoku_no and user_rank are read from the outer record table.
            var eventRecordTable = JSONUtil.GetTableFromJSON(json, "event_record");
            // Reads best_series_1 through best_series_8 into an eight-element array, with index 0
            // holding best_series_1. All eight keys are required.
            var bestSeriesCallback = new makeBestSeriesDelegater((iJson) => {
                var bestSeriesList = new ArrayList();
                for (int count = 0; count < 8; count++) bestSeriesList.Add((int)JSONUtil.GetNumberFromJSON(iJson, "best_series_" + (count+1)));
                return (int[])bestSeriesList.ToArray(typeof(int));
            });
            var currentSeriesCallback = new makeCurrentSeriesDelegater((iJson) => {
                var currentSeriesList = new ArrayList();
                for (int count = 0; count < 8; count++) currentSeriesList.Add((int)JSONUtil.GetNumberFromJSON(iJson, "current_series_" + (count+1)));
				return (int[])currentSeriesList.ToArray(typeof(int));
			});
            // Arguments are positional and must match the PlayerData constructor order. mochikoshi
            // is the only optional value and becomes null when absent.
            return new PlayerData(
                (int)JSONUtil.GetNumberFromJSON(json, "event_id"), 
                (int)JSONUtil.GetNumberFromJSON(json, "syumoku_no"),
                (int)JSONUtil.GetNumberFromJSON(eventRecordTable, "play_id"),
                (int)JSONUtil.GetNumberFromJSON(eventRecordTable, "total_games"),
                (int)JSONUtil.GetNumberFromJSON(eventRecordTable, "best_score"),
                (int)JSONUtil.GetNumberFromJSON(eventRecordTable, "current_score"), 
                bestSeriesCallback(eventRecordTable),
                currentSeriesCallback(eventRecordTable),
                (int)JSONUtil.GetNumberFromJSON(json, "user_rank"),
                JSONUtil.NoExeption.GetNumberFromJSON(eventRecordTable, "mochikoshi") is double ? 
                    (int?)((int)JSONUtil.NoExeption.GetNumberFromJSON(eventRecordTable, "mochikoshi")) : null);
        }

        //EventResult関連
        private static ResultData? createEventResultDataFromHashtable(Hashtable eventResultDataTable)
        {
            // A missing "result" section gives a null ResultData; once the section is present, all
            // its keys are required.
            if(eventResultDataTable == null) return null;
            return new ResultData(
                (int)JSONUtil.GetNumberFromJSON(eventResultDataTable, "event_id"), 
                (int)JSONUtil.GetNumberFromJSON(eventResultDataTable, "syumoku_no"), 
                createEventBordersFromArray(JSONUtil.GetArrayFromJSON(eventResultDataTable, "event_border")), 
                createEventScoreDistributionFromHashtable(JSONUtil.GetTableFromJSON(eventResultDataTable, "event_score_dist"))
            );
        }

        /// <summary>
        /// A null border list returns null. An entry that is not a table becomes
        /// default(EventBorder) in its position, so the output keeps the input length.
        /// </summary>
        private static EventBorder[] createEventBordersFromArray(ArrayList eventRewardBordersArrayList)
        {
            if(eventRewardBordersArrayList != null)
            {
                try{                    
                    return eventRewardBordersArrayList.ToArray().Select(obj => {
                        Hashtable eventRewardBorderTable = obj as Hashtable;
                        if(eventRewardBorderTable != null)
                        {
                            return new EventBorder(
                                (int)JSONUtil.GetNumberFromJSON(eventRewardBorderTable, "reward_no"),
                                JSONUtil.GetStringFromJSON(eventRewardBorderTable, "name"),
                                (int)JSONUtil.GetNumberFromJSON(eventRewardBorderTable, "border_score"),
                                JSONUtil.NoExeption.GetBooleanFromJSON(eventRewardBorderTable, "disp_border_score"));
                        }
                        else return default(EventBorder);
                    }
                ).ToArray();}
                catch(Exception e){throw e;}
            }
            return null;
        }
        
        /// <summary>
        /// Every field is required. update_time goes through DateTime.Parse, which uses the current
        /// culture and throws on text it cannot parse.
        /// </summary>
        private static EventScoreDistribution createEventScoreDistributionFromHashtable(Hashtable eventScoreDistributionTable)
        {
            return new EventScoreDistribution(
                (int)JSONUtil.GetNumberFromJSON(eventScoreDistributionTable, "min_score"), 
                (int)JSONUtil.GetNumberFromJSON(eventScoreDistributionTable, "max_score"),
                JSONUtil.GetNumberArrayFromJSON(eventScoreDistributionTable, "user_count").ToArray().Select(obj=>(int)obj).ToArray(),
                JSONUtil.GetNumberArrayFromJSON(eventScoreDistributionTable, "border").ToArray().Select(obj=>(int)obj).ToArray(),
                DateTime.Parse(JSONUtil.GetStringFromJSON(eventScoreDistributionTable, "update_time")));
        }

        //TreasureChanceResult関連
        private static TreasureChanceResult? createTreasureChanceResultFromHashtable(Hashtable treasureChanceResultTable)
        {
            // A null table gives a null result. reward_data is optional and stays null when
            // absent, while treasure_box_kind is required.
            if(treasureChanceResultTable == null) return null;
            MJM.Item.RewardData rewardData = null;
            Hashtable rewardTable = JSONUtil.NoExeption.GetTableFromJSON(treasureChanceResultTable, "reward_data");
            if(rewardTable != null)
            {
                rewardData = MJM.Network.Internal.ItemHeaderReceiveUtil.CreateRewardDataFromJSONObject(rewardTable);
            }
            return new TreasureChanceResult((TreasureBoxKind)JSONUtil.GetNumberFromJSON(treasureChanceResultTable, "treasure_box_kind"), rewardData);
        }

        //ScoreDetailData関連
        private static ScoreDetailData? createScoreDetailDataFromHashTable(Hashtable scoreDetailDataTable)
        {
            // All four score-detail values are required once the section is present.
            if(scoreDetailDataTable == null) return null;
            return new ScoreDetailData(
                (int)JSONUtil.GetNumberFromJSON(scoreDetailDataTable, "tenbou"),
                (int)JSONUtil.GetNumberFromJSON(scoreDetailDataTable, "base_score"),
                (int)JSONUtil.GetNumberFromJSON(scoreDetailDataTable, "rank"),
                (int)JSONUtil.GetNumberFromJSON(scoreDetailDataTable, "rank_score")
            );
        }      
    }
}
