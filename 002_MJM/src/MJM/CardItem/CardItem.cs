using UnityEngine;
using MJM;
using MJM.CardItem.BingoScore;
using MJM.CardItem.ChallengeScore;
using MJM.Item;
using Casino = MJM.Casino;
#if UNITY_EDITOR
using UnityEditor;
#endif
using DraveBex;
using AEWidget;

namespace MJM.CardItem
{
    /// <summary>
    /// 1枚のカードの表示状態
    /// </summary>
    public enum CardDisplayType
    {
        GameActive,
        GameGray,
        Result,
        Menu,
    }

    /// <summary> ゲーム中(table)かゲーム後(result)かタイトル後(menu)か
    /// matchingやコレクション用ではない。
    /// </summary>
    public enum CardPosition
    {
        None = 0,
        Game,				// table
        Result,				// result
        Score,				// menu
    };

    public enum BingoType
    {
        Unknown = 0,
        AgariHai = 1,
        Yaku = 2,
    }

    public enum CardDifficulty
    {
        Unknown = 0,
        _1 = 1,
        _2 = 2,
        _3 = 3,
        _4 = 4,
        _5 = 5,
    }

    public enum CardType
    {
        Unknown = 0,
        Bingo = 1,
        Challenge = 2,
    }

    public enum ChallengeType
    {
        Unknown = 0,
        AgariCount = 1,
        AgariChain = 2,
        AgariHan = 3,
        HaipaiDoraCount = 4,
        Rank1stCount = 5,
        Rank1stChain = 6,
        NoFurikomi = 7,
        NoRankLast = 8,
        NoRankUnder3rd = 9,
        Average = 10,
        Chicha = 11,
        Rank1stWithTobi = 12,
        AgariMangan = 13,
    }

    public enum DisplayStampType
    {
        BOOL = 0,
        MAI = 1,
        RANK = 2,
        KAI = 3,
    }

    public enum FillNowStatus
    {
        Non = 0,
        Game = 1,
        Kyoku = 2,
    }
}
