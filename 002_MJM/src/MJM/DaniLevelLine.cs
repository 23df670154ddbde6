/*
 * Marks the start and end values of each DaniLevel tier. Each MAX equals the next START, so the
 * ranges read as half-open: KYU covers 0 to 9, and value 10 is already DAN_1.
 */
namespace MJM {
    public enum DaniLevelLine {
                                                         //　10 級 
        KYU_START                          = 0,
        KYU_MAX                            = 10,
////////////////////////////////////////////
                                                         //　10 段 
        DAN_START                          = 10,
        DAN_MAX                            = 20,
////////////////////////////////////////////
        UPPER_START                        = 20,
        /// <summary>
        /// MONO_START repeats UPPER_START at 20, so ToString on that value may give either name.
        /// </summary>
        MONO_START                         = 20,                            //　者
        MONO_MAX                           = 24,
////////////////////////////////////////////
        KING_START                         = 24,                            //　王
        KING_MAX                           = 28,
////////////////////////////////////////////
        RYU_START                          = 28,                            //　竜
        RYU_MAX                            = 32,
////////////////////////////////////////////
        GOD_START                          = 32,                            //　神
        GOD_MAX                            = 36,
////////////////////////////////////////////
        JYAN_START                         = 36,                            //　じゃん
        JYAN_MAX                           = 40,
////////////////////////////////////////////
        SAIKYOUI_START                     = 40,
        /// <summary>
        /// SAIKYOUI_MAX is 139, the same as DaniLevel.MAX. Under the half-open reading, SAIKYOUI
        /// spans 40 to 138, though only 40 is named in DaniLevel.
        /// </summary>
        SAIKYOUI_MAX                       = 139,  //　最強位
    }
}
