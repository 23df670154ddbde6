using MJM.BunpuGraph;

namespace MJM
{
    /// <summary>
    /// Values are consecutive from 0 and each inline comment number is the value plus one, so new
    /// modes go just before Max to keep stored or transmitted values stable.
    /// </summary>
    public enum GameMode
    {
        FreeSingle4NinTonpu = 0,             // 1:東風戦
        FreeSingle3NinHanchan = 1,           // 2:三麻半荘戦
        FreeSingle4NinHanchan = 2,           // 3:半荘戦
        
        FreeMulti4NinTonpu = 3,              // 4:CPUなし 東風戦
        FreeMulti3NinHanchan = 4,            // 5:CPUなし 三麻半荘戦
        
        FreePV4NinTonpu = 5,	             // 6:プライベート 東風戦
        FreePV3NinHanchan = 6,               // 7:プライベート 三麻半荘戦
        FreePV4NinHanchan = 7,               // 8:プライベート 半荘戦
        
        OfficialDani4NinTonpu = 8,           // 9:段位認定 東風戦
        /// <summary>
        /// The comment's own numbering runs one ahead of the enum value: 9 here is numbered 10.
        /// </summary>
        OfficialDani3NinHanchan = 9,         // 10:三麻段位認定 半荘戦(12月25日で終了　8月29日から復活)
        OfficialDani4NinHanchan = 10,        // 11:段位認定 半荘戦
        
        OfficialEvent4NinTonpu = 11,         // 12:段位認定 復興支援イベント 東風戦（現在リリースされていない）
        OfficialEvent3NinHanchan = 12,       // 13:三麻段位認定 復興支援イベント 半荘戦（現在リリースされていない）
        OfficialEvent4NinHanchan = 13,       // 14:段位認定 復興支援イベント 半荘戦（現在リリースされていない）
        
        OfficialHighRank4NinTonpu = 14,      // 15:段位認定 高レートルール 東風戦(12月25日で終了 未定)
        OfficialHighRank3NinHanchan = 15,    // 16:三麻段位認定 高レートルール 半荘戦(12月25日で終了 未定)
        OfficialHighRank4NinHanchan = 16,    // 17:段位認定 高レートルール 半荘戦

        OfficialSPKuitanNashi4NinTonpu = 17,      // 18:てんほう杯 食い断ナシ 東風戦
        OfficialSPKuitanNashi3NinHanchan = 18,    // 19:百人 食い断ナシ 半荘戦
        OfficialSPKuitanNashi4NinHanchan = 19,    // 20:天鳳犬 食い断ナシ 半荘戦
        
        OfficialSPDeflation4NinTonpu = 20,        // 21:てんほう杯 供託補填 東風戦
        OfficialSPDeflation3NinHanchan = 21,      // 22:百人 供託補填 半荘戦
        OfficialSPDeflation4NinHanchan = 22,      // 23:天鳳犬  供託補填 半荘戦
        
        OfficialSPMJ4NinTonpu = 23,               // 24:てんほう杯 MJルール 東風戦
        OfficialSPMJ3NinHanchan = 24,             // 25:百人 MJルール 半荘戦
        OfficialSPMJ4NinHanchan = 25,             // 26:天鳳犬 MJルール 半荘戦
        
        OfficialSPKuitanNashi4NinTonpuWithCardItem = 26,      // 27:てんほう杯 食い断ナシ 手作りカード 東風戦
        OfficialSPKuitanNashi3NinHanchanWithCardItem = 27,    // 28:百人 食い断ナシ 手作りカード 半荘戦
        OfficialSPKuitanNashi4NinHanchanWithCardItem = 28,    // 29:天鳳犬 食い断ナシ 手作りカード 半荘戦
        
        OfficialSPDeflation4NinTonpuWithCardItem = 29,        // 30:てんほう杯 供託補填 手作りカード 東風戦
        OfficialSPDeflation3NinHanchanWithCardItem = 30,      // 31:百人 供託補填 手作りカード 半荘戦
        OfficialSPDeflation4NinHanchanWithCardItem = 31,      // 32:天鳳犬  供託補填 手作りカード 半荘戦
        
        OfficialSPMJ4NinTonpuWithCardItem = 32,               // 33:てんほう杯 MJルール 手作りカード 東風戦
        OfficialSPMJ3NinHanchanWithCardItem = 33,             // 34:百人 MJルール 手作りカード 半荘戦
        OfficialSPMJ4NinHanchanWithCardItem = 34,             // 35:天鳳犬 MJルール 手作りカード 半荘戦

        OfficialSPDoubleDora4NinTonpu = 35,               // 36:てんほう杯 ドラ激増 東風戦
        OfficialSPDoubleDora3NinHanchan = 36,             // 37:百人 ドラ激増　半荘戦
        OfficialSPDoubleDora4NinHanchan = 37,             // 38:天鳳犬 ドラ激増　半荘戦

        OfficialSpAka2Mai4NinTonpu = 38,                  // 39:てんほう杯 赤牌追加 東風戦
        OfficialSpAka2Mai3NinHanchan = 39,                // 40:百人 赤牌追加 半荘戦
        OfficialSpAka2Mai4NinHanchan = 40,                // 41:天鳳犬 赤牌追加 半荘戦

        OfficialSpAka2MaiDoubleDora4NinTonpu = 41,        // 42:てんほう杯 ドラ激増×赤牌追加 東風戦
        OfficialSpAka2MaiDoubleDora3NinHanchan = 42,      // 43:百人 ドラ激増×赤牌追加 半荘戦
        OfficialSpAka2MaiDoubleDora4NinHanchan = 43,      // 44:天鳳犬 ドラ激増×赤牌追加 半荘戦

        OfficialSPDoubleDora4NinTonpuWithCardItem = 44,               // 45:てんほう杯 ドラ激増 手作りカード 東風戦
        OfficialSPDoubleDora3NinHanchanWithCardItem = 45,             // 46:百人 ドラ激増　手作りカード 半荘戦
        OfficialSPDoubleDora4NinHanchanWithCardItem = 46,             // 47:天鳳犬 ドラ激増　手作りカード 半荘戦

        OfficialSpAka2Mai4NinTonpuWithCardItem = 47,                  // 48:てんほう杯 赤牌追加 手作りカード 東風戦
        OfficialSpAka2Mai3NinHanchanWithCardItem = 48,                // 49:百人 赤牌追加 手作りカード 半荘戦
        OfficialSpAka2Mai4NinHanchanWithCardItem = 49,                // 50:天鳳犬 赤牌追加 手作りカード 半荘戦

        OfficialSpAka2MaiDoubleDora4NinTonpuWithCardItem = 50,        // 51:てんほう杯 ドラ激増×赤牌追加 手作りカード 東風戦
        OfficialSpAka2MaiDoubleDora3NinHanchanWithCardItem = 51,      // 52:百人 ドラ激増×赤牌追加 手作りカード 半荘戦
        OfficialSpAka2MaiDoubleDora4NinHanchanWithCardItem = 52,      // 53:天鳳犬 ドラ激増×赤牌追加 手作りカード 半荘戦

        OfficialSPWareme4NinTonpu = 53,                               // 54:将星杯 割れ目の流れ 東風戦
        OfficialSPInflation4NinTonpu = 54,                            // 55:将星杯 供託インフレ 東風戦
        OfficialSPWareme4NinTonpuWithCardItem = 55,                   // 56:将星杯 割れ目の流れ 手作りカード 東風戦
        OfficialSPInflation4NinTonpuWithCardItem = 56,                // 57:将星杯 供託インフレ 手作りカード 東風戦

        OfficialSPMJ4NinTonpu2 = 57,               // 58:将星杯　MJルール 東風戦
        OfficialSPMJ3NinHanchan2 = 58,             // 59:百人　MJルール 半荘戦
        OfficialSPMJ4NinHanchan2 = 59,             // 60:天鳳犬　MJルール 半荘戦
        OfficialSPMJ4NinTonpu2WithCardItem = 60,	   // 61:将星杯　MJルール 手作りカード 東風戦
        OfficialSPMJ3NinHanchan2WithCardItem = 61,	   // 62:百人　MJルール 手作りカード 半荘戦
        OfficialSPMJ4NinHanchan2WithCardItem = 62,	   // 63:天鳳犬　MJルール 手作りカード 半荘戦

        /// <summary>
        /// A free mode sits between official values 62 and 64, so "Official" modes do not form one
        /// contiguous range.
        /// </summary>
        FreeTraining4NinTonpu = 63,        // 64:プレイ講座

        OfficialSP10Manmochi4NinTonpu = 64,       // 65:天鳳犬名人戦 1000万持ち+++60→+++50 東風戦
        OfficialSP10Manmochi3NinHanchan = 65,     // 66:百人名人戦 1000万持ち+++60→+++50 半荘戦
        OfficialEventCMJRuleTonpu = 66,           // 67:決勝戦 MJRule
        OfficialEventCMJRuleSanma = 67,           // 68:決勝戦 MJRule
        OfficialEventCChipCompetitionTonpu = 68,           // 69:決勝戦 チップ戦
        OfficialEventCChipCompetitionSanma = 69,           // 70:決勝戦 チップ戦
        OfficialEventCGentenKoubouTonpu = 70,           // 71:決勝戦 原点考慮
        OfficialEventCGentenKoubouSanma = 71,           // 72:決勝戦 原点考慮
        OfficialEventCIkkyoku4Nin = 72,         // 73:決勝戦 一局戦
        OfficialEventCIkkyoku3Nin = 73,           // 74:決勝戦 一局戦
        OfficialEventCDoubleupTonpu = 74,           // 75:決勝戦 DoubleUp
        OfficialEventCDoubleupSanma = 75,           // 76:決勝戦 DoubleUp

        OfficialSPDoubleDora3NinHanchan2 = 76,                        // 77:百人 ドラ激増　半荘戦
        OfficialSpAka2Mai3NinHanchan2 = 77,                           // 78:百人 赤牌追加 半荘戦
        OfficialSpAka2MaiDoubleDora3NinHanchan2 = 78,                 // 79:百人 ドラ激増×赤牌追加 半荘戦

        OfficialSPInflation3NinHanchan = 79,                          // 80:百人 供託インフレ 半荘戦
        OfficialSPInflation3NinHanchan2 = 80,                         // 81:百人 供託インフレ 手作りカード 半荘戦

        OfficialSPDoraZoushoku3NinHanchan = 81,                       // 82:百人 ドラ増殖 半荘戦
        OfficialSPDoraZoushoku3NinHanchan2 = 82,                      // 83:百人 ドラ増殖 手作りカード 半荘戦

        OfficialSPChip3NinHanchan = 83,                               // 84:百人 チップ戦 半荘戦
        OfficialSPChip3NinHanchan2 = 84,                              // 85:百人 チップ戦 手作りカード 半荘戦
        
        OfficialSPChip3NinDoraZ = 85,                                 // 86:百人 チップ戦×ドラZ 半荘戦
        OfficialSPChip3NinDoraZ2 = 86,                                // 87:百人 チップ戦×ドラZ 手作りカード 半荘戦

        OfficialSPChip3NinBakuDora = 87,                              // 88:百人 チップ戦×爆“ドラ”こうかとん 半荘戦
        OfficialSPChip3NinBakuDora2 = 88,                             // 89:百人 チップ戦×爆“ドラ”こうかとん 手作りカード 半荘戦

        OfficialEventC4Kyokusen = 89,                                 // 90:決勝戦 4局戦
        OfficialEventC3Kyokusen = 90,                                 // 91:決勝戦 4局戦
        
        OfficialEventCIkkyokuDoubleDora4Nin = 91,                     // 92:決勝戦 一局戦 ドラ激増　東風戦
        OfficialEventCIkkyokuDoubleDora3Nin = 92,                     // 93:決勝戦 一局戦 ドラ激増　半荘戦

        OfficialEventCIkkyokuAka2Mai4Nin = 93,                         // 94:決勝戦 一局戦 赤牌追加あり 東風戦
        OfficialEventCIkkyokuAka2Mai3Nin = 94,                         // 95:決勝戦 一局戦 赤牌追加あり 半荘戦

        OfficialEventCIkkyokuBakuDora4Nin = 95,                         // 96:決勝戦 一局戦 爆“ドラ”こうかとん 東風戦
        OfficialEventCIkkyokuBakuDora3Nin = 96,                         // 97:決勝戦 一局戦 爆“ドラ”こうかとん 半荘戦

        OfficialEventCDoubleupDoubleDora3Nin = 97,                     // 98:決勝戦 DoubleUp ドラ激増 半荘戦
        OfficialEventCDoubleupAka2Mai3Nin = 98,                        // 99:決勝戦 DoubleUp 赤牌追加 半荘戦
        OfficialEventCDoubleupBakuDora3Nin = 99,                       // 100:決勝戦 DoubleUp 爆“ドラ”こうかとん 半荘戦
        OfficialEventCDoubleupDoraZoushoku3Nin = 100,                  // 101:決勝戦 DoubleUp ドラ増殖 半荘戦
        OfficialEventCDoubleupInflation3Nin = 101,                     // 102:決勝戦 DoubleUp 供託インフレ 半荘戦

        /// <summary>
        /// The three-player tonpu certified mode was appended late as 102, so certified modes are
        /// not contiguous with 8 to 10.
        /// </summary>
        OfficialDani3NinTonpu = 102,                                  // 103:三麻段位認定 東風戦 明日新人戦から追加
        FreePvMLeague4NinHanchan = 103,      //みんなのﾌﾟﾚｲﾘｽﾄ/ﾘｰｸﾞﾀﾝﾆﾝ/104:プレイスト/リーグ戦 天鳳位を目指そう/四人打ち/半荘戦

        OfficialSPChipWareme3NinHanchan = 104,                          // 105:三麻割レ目女王戦　半荘戦
        OfficialSPChipWareme3NinHanchan2 = 105,                          // 106:百人 三麻割レ目女王戦　手作りカード　半荘戦
        OfficialSPChipWareme3NinHanchan3 = 106,                          // 107:オープン杯 三麻割レ目女王戦　手作りカード　半荘戦
        OfficialSPInflation3NinHanchan3 = 107,                          // 108:オープン杯 供託インフレ杯　手作りカード　半荘戦
        OfficialSpAka2MaiDoubleDora3NinHanchan3 = 108,                  // 109:オープン杯 赤牌追加杯　手作りカード　半荘戦
        OfficialSPDoraZoushoku3NinHanchan3 = 109,                       // 110:オープン杯 天鳳ドラごとくたし杯　手作りカード　半荘戦
        OfficialSPChip3NinDoraZ3 = 110,                                 // 111:オープン杯 割ドら杯　手作りカード　半荘戦
        OfficialSPChip3NinBakuDora3 = 111,                              // 112:オープン杯 爆クドラこうかとん杯　手作りカード　半荘戦
        OfficialSPChip3NinHanchan3 = 112,                               // 113:オープン杯チップ勝負　手作りカード　半荘戦

        OfficialEventDIkkyokuDoubleDora3Nin = 113,                     // 114:決勝戦 一局戦 ドラ激増　半荘戦
        OfficialEventDIkkyokuAka2Mai3Nin = 114,                         // 115:決勝戦 一局戦 赤牌追加あり 半荘戦
        OfficialEventDIkkyokuBakuDora3Nin = 115,                      // 116:決勝戦 一局戦 爆“ドラ”こうかとん 半荘戦

        /// <summary>
        /// Max equals the number of defined modes (116), usable as an array length or loop bound.
        /// </summary>
        Max
    }

    /// <summary>
    /// Kept separate from GameMode so any mode can be combined with the slow-play attribute.
    /// </summary>
    public enum GameModeAttribute
    {
        Normal,
        SlowGame				// のんびり打ちたいじゃんね、ってこと
    }

    /// <summary>
    /// アバターの服の名前リスト, TreasureItemType.CustomizeItemの中で使用する
    /// このカテゴリは、pso_avatars_master_ex.jsonを見たほうが速いと思う
    /// </summary>
    public enum ItemCategory
    {
        /// <summary>
        /// Values 0 to 20 are explicit, so reordering members would not change any stored value.
        /// </summary>
        Waku = 0,           // 枠

        BG = 1,             // 背景
        Head = 2,           // 頭
        Acce = 3,           // アクセサリ
        Face = 4,           // 顔
        Deco = 5,           // デコレーション

        Outer = 6,          // 服（アウター）
        Inner = 7,          // 服（インナー）

        BGM = 8,            // BGM
        Wrist = 9,          // 手首
        Ring = 10,          // 指輪
        Nail = 11,          // 爪

        BG_EX = 12,         // 背景
        Telop = 13,         // テロップ
        Chat = 14,          // チャット

        Waku_EX = 15,       // マイコレクションフレーム

        Surface = 16,

        Character = 17,         // キャラクター
        Voice = 18,             // ボイス
        PaiColor = 19,          // 牌色
        AgariEffect = 20,       // 上がり演出
    }

    /// <summary>
    /// ボイスアイテムの種別
    /// </summary>
    public enum VoiceItemIconType
    {
        Unknown,
        Girl,
        Lady,
        Man,
    }

    /// <summary>
    /// Grades ascend with the value, from C3 at 1 to S1 at 12, so a higher number means a higher
    /// grade and 0 means unknown.
    /// </summary>
    public enum LeagueGrade
    {
        Unknown = 0,
        C3 = 1,
        C2 = 2,
        C1 = 3,
        B3 = 4,
        B2 = 5,
        B1 = 6,
        A3 = 7,
        A2 = 8,
        A1 = 9,
        S3 = 10,
        S2 = 11,
        S1 = 12,
    }

    /// <summary>
    /// Ranks ascend with the value; 0 means unknown.
    /// </summary>
    public enum MemberRank
    {
        Unknown = 0,
        Normal = 1,
        Silver = 2,
        Gold = 3,
        Diamond = 4,
    }

    /// <summary>
    /// PC_MAX is a count of suits plus honours (4), not a real suit.
    /// </summary>
    public enum PaiCol
    {
        PC_MANZU = 0,
        PC_SOUZU = 1,
        PC_PINZU = 2,
        PC_JIHAI = 3,
        PC_MAX = 4,
    }

    /// <summary>
    /// Each suit occupies a block of ten: suit offset plus face number, e.g. PN_SOU_5 = 10 + 5 =
    /// 15; the offset value itself is never a tile.
    /// </summary>
    public enum PaiNum
    {
        PN_NULL = 0,
        PN_MANZU_OFS = 0,
        PN_MAN_1 = 1,
        PN_MAN_2 = 2,
        PN_MAN_3 = 3,
        PN_MAN_4 = 4,
        PN_MAN_5 = 5,
        PN_MAN_6 = 6,
        PN_MAN_7 = 7,
        PN_MAN_8 = 8,
        PN_MAN_9 = 9,
        /// <summary>
        /// The _MAX of one suit equals the _OFS of the next, so a range check uses an exclusive
        /// upper bound, e.g. 10 &lt;= n &lt; 20 for souzu.
        /// </summary>
        PN_MANZU_MAX = 10,
        PN_SOUZU_OFS = 10,
        PN_SOU_1 = 11,
        PN_SOU_2 = 12,
        PN_SOU_3 = 13,
        PN_SOU_4 = 14,
        PN_SOU_5 = 15,
        PN_SOU_6 = 16,
        PN_SOU_7 = 17,
        PN_SOU_8 = 18,
        PN_SOU_9 = 19,
        PN_SOUZU_MAX = 20,
        PN_PINZU_OFS = 20,
        PN_PIN_1 = 21,
        PN_PIN_2 = 22,
        PN_PIN_3 = 23,
        PN_PIN_4 = 24,
        PN_PIN_5 = 25,
        PN_PIN_6 = 26,
        PN_PIN_7 = 27,
        PN_PIN_8 = 28,
        PN_PIN_9 = 29,
        /// <summary>
        /// PN_TON, PN_PINZU_MAX and PN_JIHAI all share 30, so a switch on PaiNum cannot list these
        /// aliases as separate cases.
        /// </summary>
        PN_TON = 30,
        PN_PINZU_MAX = 30,
        PN_JIHAI = 30,
        PN_NAN = 31,
        PN_SHA = 32,
        PN_PEI = 33,
        PN_HAKU = 34,
        PN_SANGEN = 34,
        PN_HATSU = 35,
        PN_CHUN = 36,
        /// <summary>
        /// Normal tiles are 1 to 36; 37 bounds arrays indexed by ordinary tile numbers.
        /// </summary>
        PN_JIHAI_MAX = 37,
        PN_PAI_MAX = 37,
        /// <summary>
        /// Red variants lie above PN_PAI_MAX, so arrays sized by PN_PAI_MAX cannot hold them; use
        /// PN_PAI_ALL_MAX (42).
        /// </summary>
        PN_MAN_5R = 38,
        PN_SOU_5R = 39,
        PN_PIN_5R = 40,
        PN_PEI_R = 41,
        PN_PAI_ALL_MAX = 42,
    }

    /// <summary>
    /// Prefectures are numbered in Japanese syllabary order, not geographic order; 0 is unset and
    /// 48 is everything else.
    /// </summary>
    public enum Region
    {
        Undecided = 0,
        Aichi = 1,
        Aomori = 2,
        Akita = 3,
        Ishikawa = 4,
        Ibaraki = 5,
        Iwate = 6,
        Ehime = 7,
        Oita = 8,
        Osaka = 9,
        Okayama = 10,
        Okinawa = 11,
        Kagawa = 12,
        Kagoshima = 13,
        Kanagawa = 14,
        Gifu = 15,
        Kyoto = 16,
        Kumamoto = 17,
        Gunma = 18,
        Kouchi = 19,
        Saitama = 20,
        Saga = 21,
        Shiga = 22,
        Shizuoka = 23,
        Shimane = 24,
        Chiba = 25,
        Tokyo = 26,
        Tokushima = 27,
        Tochigi = 28,
        Tottori = 29,
        Toyama = 30,
        Nagasaki = 31,
        Nagano = 32,
        Nara = 33,
        Niigata = 34,
        Hyougo = 35,
        Hiroshima = 36,
        Fukui = 37,
        Fukuoka = 38,
        Fukushima = 39,
        Hokkaido = 40,
        Mie = 41,
        Miyagi = 42,
        Miyazaki = 43,
        Yamagata = 44,
        Yamaguchi = 45,
        Yamanashi = 46,
        Wakayama = 47,
        Etc = 48,
    }

    /// <summary>
    /// Groups a Region by area; Etc is the last group at 7.
    /// </summary>
    public enum RegionGroup
    {
        Hokkaido_Tohoku = 0,
        Kanto = 1,
        Hokuriku_Shinetsu = 2,
        Tokai = 3,
        Kinki = 4,
        Chugoku_Shikoku = 5,
        Kyushyu = 6,
        Etc = 7,
    }

    /// <summary>
    /// Values 7 to 14 name mini-game scenes that match the casino SlotRule and PokerRule members.
    /// </summary>
    public enum SceneName
    {
        Boot = 0,
        Login = 1,
        Regist = 2,
        Menu = 3,
        Matching = 4,
        Game = 5,
        Result = 6,
        TimeToSpinDouble = 7,
        TimeToSpinWild = 8,
        TimeToSpinRush = 9,
        TimeToSpinExtreme = 10,
        JokersDouble = 11,
        JokersWild = 12,
        SelnolixGame = 13,
        SelnolixGameImpl = 14,
        Global = 15,
    }

    public enum UserAccountType
    {
        Normal = 0,
        Official = 1,
        Pro = 2,
    }

    /// <summary>
    /// Explicit values suggest these act as stable storage keys; add new ones at the end.
    /// </summary>
    public enum UserDataType
    {
        AvatarImage = 0,
        AvatarWaku = 1,
        AvatarBG = 2,
        AvatarSurface = 3,
        AvatarImage_NamePlate = 4,
        AvatarWaku_NamePlate = 5,
        AvatarBG_NamePlate = 6,
        AvatarSurface_NamePlate = 7,
        PlayerProfile = 8,
        GameMode = 9,
        GameModeSettings = 10,
        MainMenuOpenSetting = 11,
        ModeMenuScoreData = 12,
        GameModeAttribute = 13,
        LoginInfoURL = 14,
        BeginnerGuideSetting = 15,
        DaniModeRequirement = 16,
        PVGroupPassword = 17,
        PVGroupInfo = 18,
        HighRankModeRequirement = 19,
        SpecialModeSettings = 20,
        SpecialModeTableId = 21,
        SpecialModeScheduleId = 22,
        GachaNoticeMessage = 23,
        LeagueResult4nin = 24,
        LeagueResult3nin = 25,
        LoginStampData = 26,
        IsChallengeDoubleup = 27,
        DoubleupModeSetting = 28,
        DoubleupStraightVictories = 29,
        TournamentV2ModeMenuDataTon = 30,
        TournamentV2ModeMenuData3ma = 31,
        TournamentV2ModeMenuParamTon = 32,
        TournamentV2ModeMenuParam3ma = 33,
        EntryMainModeType = 34,
        ApplyResultData = 35,
        EventCSetting = 36,
        NewAccountLoginStampData = 37,
        LoginAnnounce = 38,
        PaiColorID = 39,
        AgariEffect = 40,
        EventDSetting = 41,
    }
}
