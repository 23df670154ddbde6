/*
 * Numbers every rank from 0 to 40: ten kyu, ten dan, then four-member tiers for MONO, KING, RYU,
 * GOD and JYAN, with SAIKYOUI at 40 and NULL at -1 for no rank. The boundaries line up with
 * DaniLevelLine, whose START and MAX values mark where each tier begins.
 */
namespace MJM {
    public enum DaniLevel {
        NULL                            = -1,

        /// <summary>
        /// Kyu numbers fall as the value rises: KYU_10 is 0 and KYU_1 is 9, so comparing values
        /// orders KYU_10 &lt; KYU_9 &lt; … &lt; KYU_1 &lt; DAN_1; for example KYU_3 (7) compares
        /// greater than KYU_4 (6).
        /// </summary>
        KYU_10                          = 0, //　十級 
        KYU_9                           = 1, //　九級 
        KYU_8                           = 2, //　八級 
        KYU_7                           = 3, //　七級 
        KYU_6                           = 4, //　六級 
        KYU_5                           = 5, //　五級 
        KYU_4                           = 6, //　四級 
        KYU_3                           = 7, //　三級 
        KYU_2                           = 8, //　二級 
        KYU_1                           = 9, //　一級
///////////////////////////////////////////
        DAN_1                           = 10, //　一段 
        /// <summary>
        /// Dan numbers rise with the value, from DAN_1 at 10 to DAN_10 at 19.
        /// </summary>
        DAN_2                           = 11, //　二段 
        DAN_3                           = 12, //　三段 
        DAN_4                           = 13, //　四段 
        DAN_5                           = 14, //　五段 
        DAN_6                           = 15, //　六段 
        DAN_7                           = 16, //　七段 
        DAN_8                           = 17, //　八段 
        DAN_9                           = 18, //　九段 
        DAN_10                          = 19, //　十段
///////////////////////////////////////////
        MONO_TSUWAMONO                  = 20, //　ツワモノ
        MONO_KENJYA                     = 21, //　剣者
        MONO_OUJYA                      = 22, //　王者
        MONO_HAJYA                      = 23, //　覇者
///////////////////////////////////////////
        KING_TOUOU                      = 24, //　闘王
        KING_KENOU                      = 25, //　剣王
        KING_TEIOU                      = 26, //　帝王
        KING_HAOU                       = 27, //　覇王
///////////////////////////////////////////
        RYU_FUKURYU                     = 28, //　伏龍
        RYU_SYORYU                      = 29, //　昇龍
        RYU_HIRYU                       = 30, //　飛龍
        RYU_SINRYU                      = 31, //　深龍
///////////////////////////////////////////
        GOD_FUJIN                       = 32, //　風神
        GOD_RAIJIN                      = 33, //　雷神
        GOD_KIJIN                       = 34, //　鬼神
        GOD_MAJIN                       = 35, //　魔神
///////////////////////////////////////////
        JYAN_JYANROU                    = 36, //　雀狼
        JYAN_JYANSYO                    = 37, //　麻将
        JYAN_JYANTEI                    = 38, //　麻亭
        JYAN_JYANSEI                    = 39, //　麻聖
/////////////////////////////////////////////
        SAIKYOUI                        = 40, //　最強位
        
        /// <summary>
        /// MAX is 139, equal to DaniLevelLine.SAIKYOUI_MAX. Values 41 to 138 have no named member,
        /// and casting such an int gives an enum value that Enum.IsDefined reports as undefined.
        /// </summary>
        MAX                             = 139,
    }
}
