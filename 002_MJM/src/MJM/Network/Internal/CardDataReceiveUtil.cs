/*
 * Turns server JSON hashtables for one card into a CardItemHeader through a builder. The
 * equip-card entry unwraps "card_data" and the optional "user_data". The card-data step checks
 * that item_type is Card and unwraps "item_data". The item-data step then fills the header fields
 * shared by both kinds and dispatches on card_type to the bingo or challenge builder. userData
 * carries per-user progress and may be null. The two outer entry points turn any exception into a
 * null result, while the item-data level lets errors reach its caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MJM.Item;
using MJM.CardItem;

namespace MJM.Network.Internal
{
    internal static class CardDataReceiveUtil
    {
        //カードデータ作成系
        public static CardItemHeader CreateCardItemHeaderFromEquipCardJSONObject(Hashtable equipCard)
        {
            // A null input returns null before the try block, so it never reaches the catch.
            if(equipCard == null) return null;
            try {
                var cardData = JSONUtil.GetTableFromJSON(equipCard, "card_data");
                var userData = JSONUtil.GetTableFromJSON(equipCard, "user_data");
                // A null user_data is passed on as is; only a missing card_data stops the
                // conversion here.
                if(cardData == null) return null;
                return CreateCardItemHeaderFromCardDataJSONObject(cardData, userData);
            }
            catch( Exception ) {
                return null;
            } 
        }
        public static CardItemHeader CreateCardItemHeaderFromCardDataJSONObject(Hashtable cardData, Hashtable userData)
        {
            if(cardData == null) return null;
            try {
                var kind = (TreasureItemType)JSONUtil.GetNumberFromJSON(cardData, "item_type");
                if(kind != TreasureItemType.Card) {
                    // This exception is caught just below, so a non-card item gives null like any
                    // other parse failure.
                    throw new ApplicationException("item type expected \"Card\" but " + kind);
                }
                var itemData = JSONUtil.GetTableFromJSON(cardData, "item_data");
                if(itemData == null) return null;
                return CreateCardItemHeaderFromItemDataJSONObject(itemData, userData);
            }
            catch( Exception ) {
                return null;
            } 
        }
        /// <summary>
        /// Not wrapped in a try block: an unknown card_type throws ArgumentException, and any
        /// reader error propagates. When called through the two methods above, both become a null
        /// result.
        /// </summary>
        public static CardItemHeader CreateCardItemHeaderFromItemDataJSONObject(Hashtable itemData, Hashtable userData)
        {
            var cardType = (CardType)JSONUtil.GetNumberFromJSON(itemData, "card_type");
            switch(cardType)
            {
                case CardType.Bingo:
                    var bingoHeader = new CardItemBingoBuilder();
                    setBaseHeaderData(itemData, bingoHeader);
                    return createCardItemBingoFromJSONObject(itemData, userData, bingoHeader);
                case CardType.Challenge:
                    var challengeHeader = new CardItemChallengeBuilder();
                    setBaseHeaderData(itemData, challengeHeader);
                    return createCardItemChallengeFromJSONObject(itemData, userData, challengeHeader);
                default:
                    throw new ArgumentException(string.Format("CardDataReceiveUtil : unknown CardItem.CardType({0})", cardType));
            }
        }
        /// <summary>
        /// Fills the fields common to bingo and challenge cards. ucard_uid, update_time and
        /// difficulty use the lenient reader and fall back to 0, an empty string and 0 when it
        /// yields null. Every other key uses the throwing reader and so is required.
        /// </summary>
        static void setBaseHeaderData(Hashtable itemData, CardItemHeaderBuilder builder)
        {
            builder.CardID = (int)JSONUtil.GetNumberFromJSON(itemData, "card_id");
            builder.UCardUID = (ulong)(JSONUtil.NoExeption.GetNumberFromJSON(itemData, "ucard_uid") ?? 0);
            // card_type is read again here and matches the value already used to choose the
            // builder.
            builder.Type = (CardType)JSONUtil.GetNumberFromJSON(itemData, "card_type");
            builder.Name = JSONUtil.GetStringFromJSON(itemData, "card_name");
            builder.ShortName = JSONUtil.GetStringFromJSON(itemData, "card_name_short");
            builder.Rarity = (ItemRarity)JSONUtil.GetNumberFromJSON(itemData, "rarity");
            builder.Mode = (TargetMode)JSONUtil.GetNumberFromJSON(itemData, "target");
            builder.TradeinPrice = (int)JSONUtil.GetNumberFromJSON(itemData, "tradein_price");
            builder.UpdateTime = JSONUtil.NoExeption.GetStringFromJSON(itemData, "update_time") ?? string.Empty;
            builder.Difficulty = (CardDifficulty)(JSONUtil.NoExeption.GetNumberFromJSON(itemData, "difficulty") ?? 0);
            builder.IsGoldItem = JSONUtil.GetBooleanFromJSON(itemData, "is_gold");
        }
        static CardItemHeader createCardItemBingoFromJSONObject(Hashtable itemData, Hashtable userData, CardItemBingoBuilder builder)
        {
            // Exactly nine numbers are copied from "data". A longer array has its extra entries
            // ignored, and a shorter one throws IndexOutOfRangeException.
            var data = new int[9];
            var itemArrayData = JSONUtil.GetNumberArrayFromJSON(itemData, "data").Select(elem=>(int)elem).ToArray();
            for(int i=0; i<data.Length;i++)
            {
                data[i] = itemArrayData[i];
            }
            // When now_bingo_flag is absent, eight false flags are used.
            var nowBingoFlag = JSONUtil.NoExeption.GetBooleanArrayFromJSON(itemData, "now_bingo_flag") ?? new bool[8];
            
            builder.BingoType = (BingoType)JSONUtil.GetNumberFromJSON(itemData, "bingo_type");
            builder.Data = data;
            builder.TreasureBoxes = JSONUtil.GetNumberArrayFromJSON(itemData, "treasurebox_color").Select(elem=>(TreasureBoxKind)elem).ToArray();
            builder.NowBingoFlag = nowBingoFlag;
            builder.BaseGameNum = (int)JSONUtil.GetNumberFromJSON(itemData, "base_game_num");
            
            //userData が NullならitemDataを使う
            //userData が Nullでないなら table["is_fill"], table["used_game_num"] にuserDataを使う
            var inputData = (userData == null) ? itemData : userData;
            
            // is_fill is copied the same way as "data": the first nine entries are taken, and
            // fewer than nine throws.
            var filldata = new bool[9];
            var tempData = JSONUtil.GetBooleanArrayFromJSON(inputData, "is_fill");
            for(int i=0; i<filldata.Length;i++)
            {
                filldata[i] = tempData[i];
            }
            builder.IsFill = filldata;
            // used_game_num comes from the same source as is_fill, which is userData when present
            // and itemData otherwise.
            builder.UsedGameNum = (int)JSONUtil.GetNumberFromJSON(inputData, "used_game_num");
            
            return builder.ToCardItemHeader();
        }
        /// <summary>
        /// ChallengeType is assigned first because both factories below are keyed on it. Without
        /// userData, ScoreHistory and UsedGameNum keep whatever the builder starts with.
        /// </summary>
        static CardItemHeader createCardItemChallengeFromJSONObject(Hashtable itemData, Hashtable userData, CardItemChallengeBuilder builder)
        {
            builder.ChallengeType = (ChallengeType)JSONUtil.GetNumberFromJSON( itemData, "theme_no");
            builder.BaseGameNum = (int)JSONUtil.GetNumberFromJSON(itemData, "base_game_num");
            builder.ThemeString = JSONUtil.GetStringFromJSON(itemData, "theme_string");
            builder.ThumbnailText = JSONUtil.GetStringFromJSON(itemData, "thumbnail_text");
            // The current game score starts as a fresh factory-made score for this challenge type,
            // not one read from JSON.
            builder.CurrentGameScore = CardItem.ChallengeScore.ScoreFactory.Create(builder.ChallengeType);
            builder.Contents = CardItem.ChallengeContents.ContentsFactory.Create(builder.ChallengeType, JSONUtil.GetNumberArrayFromJSON(itemData, "var"));

            // Rewards are expanded into one entry per box. For example, [{reward_num 2, color A},
            // {reward_num 1, color B}] becomes [A, A, B]. Entries that are not tables are skipped,
            // and a null list gives an empty array.
            var rewards = JSONUtil.GetArrayFromJSON(itemData, "reward");
            if(rewards != null) {
                var treasureBoxes = new List<TreasureBoxKind>();
                foreach(var reward in rewards) {
                    var rewardData = reward as Hashtable;
                    if(rewardData == null) continue;
                    var reward_num = (int)JSONUtil.GetNumberFromJSON(rewardData, "reward_num");
                    var reward_kind = (TreasureBoxKind)JSONUtil.GetNumberFromJSON(rewardData, "treasurebox_color");
                    for(int i = 0; i < reward_num; i++) {
                        treasureBoxes.Add(reward_kind);
                    }
                }
                builder.Rewards = treasureBoxes.ToArray();
            }else {
                builder.Rewards = new TreasureBoxKind[0];
            }
            if(userData != null) {
                // data_json is JSON text nested inside the JSON and is decoded separately. Only an
                // array of score tables yields a history, and entries that are not tables are
                // skipped.
                var jsonText = JSONUtil.GetStringFromJSON(userData, "data_json");
                if(!string.IsNullOrEmpty(jsonText)) {
                    var json = NewJSON.JsonDecode(jsonText);
                    if(json != null) {
                        var scorerHistoryAraay = json as ArrayList;
                        if(scorerHistoryAraay != null) {
                            var scoreHistories = new List<CardItem.ChallengeScore.IScore>();
                            foreach(var scoreHistory in scorerHistoryAraay) {
                                var scoreHistoryData = scoreHistory as Hashtable;
                                if(scoreHistoryData == null) continue;
                                scoreHistories.Add(CardItem.ChallengeScore.ScoreFactory.Create(builder.ChallengeType, scoreHistoryData));
                            }
                            builder.ScoreHistory = scoreHistories.ToArray();
                        }
                    }
                }
                // Whenever userData is given, ScoreHistory is non-null: an empty data_json or one
                // that is not an array leaves it as an empty array.
                if(builder.ScoreHistory == null) builder.ScoreHistory = new CardItem.ChallengeScore.IScore[0];
                builder.UsedGameNum = (int)JSONUtil.GetNumberFromJSON(userData, "used_game_num");
            }
            return builder.ToCardItemHeader();
        }
    }
}
