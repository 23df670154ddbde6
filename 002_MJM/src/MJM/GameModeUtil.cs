/*
 * Maps game modes to and from integer codes and answers questions about the mode the user has
 * chosen. Two hand-kept dictionaries hold the mapping, one keyed by GameMode and one keyed by the
 * code, so every entry added to one must be mirrored in the other. The current mode and its
 * attribute are not held here. Each read fetches them from UserDataManager, and both properties
 * throw InvalidOperationException until a value is stored there. IsMultiPlay classifies a mode
 * with an explicit switch, and its parameterless form combines it with CurrentGameMode, turning
 * the missing-mode exception into false.
 */
namespace MJM
{

    using System;
    using System.Collections.Generic;

    public static partial class GameModeUtil
    {

        #region <<< ディクショナリ >>>

        /// <summary>
        /// Forward lookup from a mode to its integer code. Codes fall into bands by enum name
        /// prefix: 1xx for the OfficialDani, OfficialEvent and OfficialHighRank modes, 2xx for
        /// FreeMulti, FreePV and FreePvMLeague, 3xx for the OfficialSP modes, and 5xx for
        /// OfficialEventC and OfficialEventD. Entries need not be in numeric order because lookups
        /// go by key; the last block, for example, lists 368 to 370 before 362 to 367. The
        /// FreeSingle and FreeTraining modes have no entry. A duplicated key here would throw while
        /// the class is first initialized, which breaks every member of GameModeUtil.
        /// </summary>
        private static readonly Dictionary<GameMode, int> modeNumberTable = new Dictionary<GameMode, int>
        {
            { GameMode.FreeMulti4NinTonpu, 211 },
            { GameMode.FreeMulti3NinHanchan, 212 },

            { GameMode.FreePV4NinTonpu, 241 },
            { GameMode.FreePV3NinHanchan, 242 },
            { GameMode.FreePV4NinHanchan, 243 },

            { GameMode.OfficialDani4NinTonpu, 111 },
            { GameMode.OfficialDani3NinHanchan, 112 },
            { GameMode.OfficialDani4NinHanchan, 113 },

            { GameMode.OfficialEvent4NinTonpu, 131 },
            { GameMode.OfficialEvent3NinHanchan, 132 },
            { GameMode.OfficialEvent4NinHanchan, 133 },

            { GameMode.OfficialHighRank4NinTonpu, 141 },
            { GameMode.OfficialHighRank3NinHanchan, 142 },
            { GameMode.OfficialHighRank4NinHanchan, 143 },

            { GameMode.OfficialSPKuitanNashi4NinTonpu, 301 },
            { GameMode.OfficialSPKuitanNashi3NinHanchan, 302 },
            { GameMode.OfficialSPKuitanNashi4NinHanchan, 303 },
            { GameMode.OfficialSPDeflation4NinTonpu, 304 },
            { GameMode.OfficialSPDeflation3NinHanchan, 305 },
            { GameMode.OfficialSPDeflation4NinHanchan, 306 },
            { GameMode.OfficialSPMJ4NinTonpu, 307 },
            { GameMode.OfficialSPMJ3NinHanchan, 308 },
            { GameMode.OfficialSPMJ4NinHanchan, 309 },
            { GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem, 310 },
            { GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem, 311 },
            { GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem, 312 },
            { GameMode.OfficialSPDeflation4NinTonpuWithCardItem, 313 },
            { GameMode.OfficialSPDeflation3NinHanchanWithCardItem, 314 },
            { GameMode.OfficialSPDeflation4NinHanchanWithCardItem, 315 },
            { GameMode.OfficialSPMJ4NinTonpuWithCardItem, 316 },
            { GameMode.OfficialSPMJ3NinHanchanWithCardItem, 317 },
            { GameMode.OfficialSPMJ4NinHanchanWithCardItem, 318 },
            { GameMode.OfficialSPDoubleDora4NinTonpu, 319 },
            { GameMode.OfficialSPDoubleDora3NinHanchan, 320 },
            { GameMode.OfficialSPDoubleDora4NinHanchan, 321 },
            { GameMode.OfficialSpAka2Mai4NinTonpu, 322 },
            { GameMode.OfficialSpAka2Mai3NinHanchan, 323 },
            { GameMode.OfficialSpAka2Mai4NinHanchan, 324 },
            { GameMode.OfficialSpAka2MaiDoubleDora4NinTonpu, 325 },
            { GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan, 326 },
            { GameMode.OfficialSpAka2MaiDoubleDora4NinHanchan, 327 },
            { GameMode.OfficialSPDoubleDora4NinTonpuWithCardItem, 328 },
            { GameMode.OfficialSPDoubleDora3NinHanchanWithCardItem, 329 },
            { GameMode.OfficialSPDoubleDora4NinHanchanWithCardItem, 330 },
            { GameMode.OfficialSpAka2Mai4NinTonpuWithCardItem, 331 },
            { GameMode.OfficialSpAka2Mai3NinHanchanWithCardItem, 332 },
            { GameMode.OfficialSpAka2Mai4NinHanchanWithCardItem, 333 },
            { GameMode.OfficialSpAka2MaiDoubleDora4NinTonpuWithCardItem, 334 },
            { GameMode.OfficialSpAka2MaiDoubleDora3NinHanchanWithCardItem, 335 },
            { GameMode.OfficialSpAka2MaiDoubleDora4NinHanchanWithCardItem, 336 },
            { GameMode.OfficialSPInflation4NinTonpu, 337 },
            { GameMode.OfficialSPInflation4NinTonpuWithCardItem, 338 },
            { GameMode.OfficialSPWareme4NinTonpu, 339 },
            { GameMode.OfficialSPWareme4NinTonpuWithCardItem, 340 },
            { GameMode.OfficialSPMJ4NinTonpu2, 341 },
            { GameMode.OfficialSPMJ3NinHanchan2, 342 },
            { GameMode.OfficialSPMJ4NinHanchan2, 343 },
            { GameMode.OfficialSPMJ4NinTonpu2WithCardItem, 344 },
            { GameMode.OfficialSPMJ3NinHanchan2WithCardItem, 345 },
            { GameMode.OfficialSPMJ4NinHanchan2WithCardItem, 346 },
            { GameMode.OfficialSP10Manmochi4NinTonpu, 347 },
            { GameMode.OfficialSP10Manmochi3NinHanchan, 348 },
            { GameMode.OfficialSPDoubleDora3NinHanchan2, 349 },
            { GameMode.OfficialSpAka2Mai3NinHanchan2,350 },
            { GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan2, 351 },
            { GameMode.OfficialSPInflation3NinHanchan, 352 },
            { GameMode.OfficialSPInflation3NinHanchan2, 353 },
            { GameMode.OfficialSPDoraZoushoku3NinHanchan, 354 },
            { GameMode.OfficialSPDoraZoushoku3NinHanchan2, 355 },
            { GameMode.OfficialSPChip3NinHanchan, 356 },
            { GameMode.OfficialSPChip3NinHanchan2, 357 },
            { GameMode.OfficialSPChip3NinDoraZ, 358 },
            { GameMode.OfficialSPChip3NinDoraZ2, 359 },
            { GameMode.OfficialSPChip3NinBakuDora, 360 },
            { GameMode.OfficialSPChip3NinBakuDora2, 361 },

            { GameMode.OfficialEventCMJRuleTonpu, 501 },
            { GameMode.OfficialEventCMJRuleSanma, 502 },
            { GameMode.OfficialEventCChipCompetitionTonpu, 503 },
            { GameMode.OfficialEventCChipCompetitionSanma, 504 },
            { GameMode.OfficialEventCGentenKoubouTonpu, 505 },
            { GameMode.OfficialEventCGentenKoubouSanma, 506 },
            { GameMode.OfficialEventCIkkyoku4Nin, 507 },
            { GameMode.OfficialEventCIkkyoku3Nin, 508 },
            { GameMode.OfficialEventCDoubleupTonpu, 509 },
            { GameMode.OfficialEventCDoubleupSanma, 510 },
            { GameMode.OfficialEventC4Kyokusen, 511 },
            { GameMode.OfficialEventC3Kyokusen, 512 },
            { GameMode.OfficialEventCIkkyokuDoubleDora4Nin, 513 },
            { GameMode.OfficialEventCIkkyokuDoubleDora3Nin, 514 },
            { GameMode.OfficialEventCIkkyokuAka2Mai4Nin, 515 },
            { GameMode.OfficialEventCIkkyokuAka2Mai3Nin,516 },
            { GameMode.OfficialEventCIkkyokuBakuDora4Nin, 517 },
            { GameMode.OfficialEventCIkkyokuBakuDora3Nin,518 },
            { GameMode.OfficialEventCDoubleupDoubleDora3Nin, 519 },
            { GameMode.OfficialEventCDoubleupAka2Mai3Nin, 520 },
            { GameMode.OfficialEventCDoubleupBakuDora3Nin, 521 },
            { GameMode.OfficialEventCDoubleupDoraZoushoku3Nin, 522 },
            { GameMode.OfficialEventCDoubleupInflation3Nin, 523 },

            { GameMode.OfficialDani3NinTonpu, 114 },
            { GameMode.FreePvMLeague4NinHanchan, 245 },
            { GameMode.OfficialSPChipWareme3NinHanchan, 368 },
            { GameMode.OfficialSPChipWareme3NinHanchan2, 369 },
            { GameMode.OfficialSPChipWareme3NinHanchan3, 370 },
            { GameMode.OfficialSPInflation3NinHanchan3, 362 },
            { GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3, 363 },
            { GameMode.OfficialSPDoraZoushoku3NinHanchan3, 364},
            { GameMode.OfficialSPChip3NinDoraZ3, 365},
            { GameMode.OfficialSPChip3NinBakuDora3, 366 },
            { GameMode.OfficialSPChip3NinHanchan3, 367 },
            { GameMode.OfficialEventDIkkyokuDoubleDora3Nin, 524 },
            { GameMode.OfficialEventDIkkyokuAka2Mai3Nin, 525 },
            { GameMode.OfficialEventDIkkyokuBakuDora3Nin, 526 }
        };

        /// <summary>
        /// Reverse lookup from an integer code to its mode, holding the same pairs as
        /// modeNumberTable with key and value swapped. The two tables are kept in step by hand. A
        /// pair added to or changed in only one of them makes a round trip from mode to code and
        /// back fail, or land on a different mode. Codes must be unique here, so two modes can
        /// never share a number; giving 370 to a second mode, for example, would make this
        /// initializer throw.
        /// </summary>
        private static readonly Dictionary<int, GameMode> gameModeTable = new Dictionary<int, GameMode>()
        {
            { 211, GameMode.FreeMulti4NinTonpu },
            { 212, GameMode.FreeMulti3NinHanchan},

            { 241, GameMode.FreePV4NinTonpu },
            { 242, GameMode.FreePV3NinHanchan},
            { 243, GameMode.FreePV4NinHanchan},

            { 111, GameMode.OfficialDani4NinTonpu},
            { 112, GameMode.OfficialDani3NinHanchan},
            { 113, GameMode.OfficialDani4NinHanchan},

            { 131, GameMode.OfficialEvent4NinTonpu},
            { 132, GameMode.OfficialEvent3NinHanchan},
            { 133, GameMode.OfficialEvent4NinHanchan},

            { 141, GameMode.OfficialHighRank4NinTonpu},
            { 142, GameMode.OfficialHighRank3NinHanchan},
            { 143, GameMode.OfficialHighRank4NinHanchan},

            { 301, GameMode.OfficialSPKuitanNashi4NinTonpu },
            { 302, GameMode.OfficialSPKuitanNashi3NinHanchan },
            { 303, GameMode.OfficialSPKuitanNashi4NinHanchan }, 
            { 304, GameMode.OfficialSPDeflation4NinTonpu },
            { 305, GameMode.OfficialSPDeflation3NinHanchan },
            { 306, GameMode.OfficialSPDeflation4NinHanchan }, 
            { 307, GameMode.OfficialSPMJ4NinTonpu },
            { 308, GameMode.OfficialSPMJ3NinHanchan },
            { 309, GameMode.OfficialSPMJ4NinHanchan },
            { 310, GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem },
            { 311, GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem },
            { 312, GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem }, 
            { 313, GameMode.OfficialSPDeflation4NinTonpuWithCardItem },
            { 314, GameMode.OfficialSPDeflation3NinHanchanWithCardItem },
            { 315, GameMode.OfficialSPDeflation4NinHanchanWithCardItem }, 
            { 316, GameMode.OfficialSPMJ4NinTonpuWithCardItem },
            { 317, GameMode.OfficialSPMJ3NinHanchanWithCardItem },
            { 318, GameMode.OfficialSPMJ4NinHanchanWithCardItem },
            { 319, GameMode.OfficialSPDoubleDora4NinTonpu },
            { 320, GameMode.OfficialSPDoubleDora3NinHanchan },
            { 321, GameMode.OfficialSPDoubleDora4NinHanchan },
            { 322, GameMode.OfficialSpAka2Mai4NinTonpu },
            { 323, GameMode.OfficialSpAka2Mai3NinHanchan },
            { 324, GameMode.OfficialSpAka2Mai4NinHanchan },
            { 325, GameMode.OfficialSpAka2MaiDoubleDora4NinTonpu },
            { 326, GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan },
            { 327, GameMode.OfficialSpAka2MaiDoubleDora4NinHanchan },
            { 328, GameMode.OfficialSPDoubleDora4NinTonpuWithCardItem },
            { 329, GameMode.OfficialSPDoubleDora3NinHanchanWithCardItem },
            { 330, GameMode.OfficialSPDoubleDora4NinHanchanWithCardItem },
            { 331, GameMode.OfficialSpAka2Mai4NinTonpuWithCardItem },
            { 332, GameMode.OfficialSpAka2Mai3NinHanchanWithCardItem },
            { 333, GameMode.OfficialSpAka2Mai4NinHanchanWithCardItem },
            { 334, GameMode.OfficialSpAka2MaiDoubleDora4NinTonpuWithCardItem },
            { 335, GameMode.OfficialSpAka2MaiDoubleDora3NinHanchanWithCardItem },
            { 336, GameMode.OfficialSpAka2MaiDoubleDora4NinHanchanWithCardItem },
            { 337, GameMode.OfficialSPInflation4NinTonpu },
            { 338, GameMode.OfficialSPInflation4NinTonpuWithCardItem },
            { 339, GameMode.OfficialSPWareme4NinTonpu },
            { 340, GameMode.OfficialSPWareme4NinTonpuWithCardItem},
            { 341, GameMode.OfficialSPMJ4NinTonpu2 },
            { 342, GameMode.OfficialSPMJ3NinHanchan2 },
            { 343, GameMode.OfficialSPMJ4NinHanchan2 },
            { 344, GameMode.OfficialSPMJ4NinTonpu2WithCardItem },
            { 345, GameMode.OfficialSPMJ3NinHanchan2WithCardItem },
            { 346, GameMode.OfficialSPMJ4NinHanchan2WithCardItem },
            { 347, GameMode.OfficialSP10Manmochi4NinTonpu },
            { 348, GameMode.OfficialSP10Manmochi3NinHanchan },
            { 349, GameMode.OfficialSPDoubleDora3NinHanchan2 },
            { 350, GameMode.OfficialSpAka2Mai3NinHanchan2 },
            { 351, GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan2 },
            { 352, GameMode.OfficialSPInflation3NinHanchan },
            { 353, GameMode.OfficialSPInflation3NinHanchan2 },
            { 354, GameMode.OfficialSPDoraZoushoku3NinHanchan },
            { 355, GameMode.OfficialSPDoraZoushoku3NinHanchan2 },
            { 356, GameMode.OfficialSPChip3NinHanchan },
            { 357, GameMode.OfficialSPChip3NinHanchan2 },
            { 358, GameMode.OfficialSPChip3NinDoraZ },
            { 359, GameMode.OfficialSPChip3NinDoraZ2 },
            { 360, GameMode.OfficialSPChip3NinBakuDora },
            { 361, GameMode.OfficialSPChip3NinBakuDora2 },

            { 501, GameMode.OfficialEventCMJRuleTonpu },
            { 502, GameMode.OfficialEventCMJRuleSanma },
            { 503, GameMode.OfficialEventCChipCompetitionTonpu },
            { 504, GameMode.OfficialEventCChipCompetitionSanma },
            { 505, GameMode.OfficialEventCGentenKoubouTonpu },
            { 506, GameMode.OfficialEventCGentenKoubouSanma },
            { 507, GameMode.OfficialEventCIkkyoku4Nin },
            { 508, GameMode.OfficialEventCIkkyoku3Nin },
            { 509, GameMode.OfficialEventCDoubleupTonpu },
            { 510, GameMode.OfficialEventCDoubleupSanma },
            { 511, GameMode.OfficialEventC4Kyokusen },
            { 512, GameMode.OfficialEventC3Kyokusen },
            { 513, GameMode.OfficialEventCIkkyokuDoubleDora4Nin },
            { 514, GameMode.OfficialEventCIkkyokuDoubleDora3Nin },
            { 515, GameMode.OfficialEventCIkkyokuAka2Mai4Nin },
            { 516, GameMode.OfficialEventCIkkyokuAka2Mai3Nin },
            { 517, GameMode.OfficialEventCIkkyokuBakuDora4Nin },
            { 518, GameMode.OfficialEventCIkkyokuBakuDora3Nin },
            { 519, GameMode.OfficialEventCDoubleupDoubleDora3Nin },
            { 520, GameMode.OfficialEventCDoubleupAka2Mai3Nin },
            { 521, GameMode.OfficialEventCDoubleupBakuDora3Nin },
            { 522, GameMode.OfficialEventCDoubleupDoraZoushoku3Nin },
            { 523, GameMode.OfficialEventCDoubleupInflation3Nin },

            { 114, GameMode.OfficialDani3NinTonpu },
            { 245, GameMode.FreePvMLeague4NinHanchan },
            { 368, GameMode.OfficialSPChipWareme3NinHanchan },
            { 369, GameMode.OfficialSPChipWareme3NinHanchan2 },
            { 370, GameMode.OfficialSPChipWareme3NinHanchan3 },
            { 362, GameMode.OfficialSPInflation3NinHanchan3 },
            { 363, GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3 },
            { 364, GameMode.OfficialSPDoraZoushoku3NinHanchan3 },
            { 365, GameMode.OfficialSPChip3NinDoraZ3 },
            { 366, GameMode.OfficialSPChip3NinBakuDora3 },
            { 367, GameMode.OfficialSPChip3NinHanchan3 },
            { 524, GameMode.OfficialEventDIkkyokuDoubleDora3Nin },
            { 525, GameMode.OfficialEventDIkkyokuAka2Mai3Nin },
            { 526, GameMode.OfficialEventDIkkyokuBakuDora3Nin }
        };

        #endregion

        /// <summary>
        /// The mode the user has chosen, fetched from UserDataManager under UserDataType.GameMode
        /// on every read; nothing is cached in this class.
        /// </summary>
        public static GameMode CurrentGameMode
        {
            // Each read performs a new lookup, so two reads in a row can differ if the stored
            // value is replaced between them.
            get
            {
                GameMode gameMode;
                // GetData reports through its return value whether a value was found, and the out
                // value is used only when it reports success.
                if (UserDataManager.GetData(UserDataType.GameMode, out gameMode))
                {
                    // Nothing here restricts which GameMode value comes back. A mode without a
                    // code, such as FreeTraining4NinTonpu, would be returned unchanged.
                    return gameMode;
                }
                else
                {
                    // Reading before a mode is stored is treated as a caller error. A caller that
                    // needs a soft answer, as IsMultiPlay() does, catches this exception type.
                    throw new InvalidOperationException("ゲームモードが決定されていない状態でCurrentGameModeを取得しようとした");
                }
            }
        }

        /// <summary>
        /// Companion value read under UserDataType.GameModeAttribute, with the same failure rule as
        /// CurrentGameMode. The two values are looked up independently, and nothing here checks
        /// that both are set or that they agree.
        /// </summary>
        public static GameModeAttribute CurrentGameModeAttribute
        {
            get
            {
                GameModeAttribute gameModeAttribute;
                // Uses the same out-parameter pattern as CurrentGameMode: the boolean result
                // decides between returning the value and throwing.
                if (UserDataManager.GetData(UserDataType.GameModeAttribute, out gameModeAttribute))
                {
                    return gameModeAttribute;
                }
                else
                {
                    // Thrown under the same condition as in CurrentGameMode, but the message names
                    // this property, so the two failures can be told apart.
                    throw new InvalidOperationException("ゲームモードが決定されていない状態でCurrentGameModeAttributeを取得しようとした");
                }
            }
        }

        /// <summary>
        /// Returns false for the four modes in the first group and true for every mode in the
        /// second group. The switch names each mode explicitly instead of deriving the answer from
        /// the code tables. A GameMode value missing from both groups falls to the default branch
        /// and throws.
        /// </summary>
        public static bool IsMultiPlay(GameMode mode)
        {
            // Groups are formed by fall-through: several case labels share one block, and the
            // order of labels within a group has no effect on the result.
            switch (mode)
            {
                // Only these four modes give false, and none of them has an entry in either code
                // table.
                case GameMode.FreeSingle4NinTonpu:
                case GameMode.FreeSingle3NinHanchan:
                case GameMode.FreeSingle4NinHanchan:
                case GameMode.FreeTraining4NinTonpu:
                    {
                        // Example: FreeSingle3NinHanchan reaches this return and yields false
                        // without consulting UserDataManager or the tables.
                        return false;
                    }
                // Every mode that has a code in modeNumberTable is listed in this group. Any mode
                // that can be converted to or from a code therefore returns true;
                // FreePV3NinHanchan, code 242, is one example.
                case GameMode.FreeMulti4NinTonpu:
                case GameMode.FreeMulti3NinHanchan:
                case GameMode.FreePV4NinTonpu:
                case GameMode.FreePV3NinHanchan:
                case GameMode.FreePV4NinHanchan:
                case GameMode.OfficialDani4NinTonpu:
                case GameMode.OfficialDani3NinHanchan:
                case GameMode.OfficialDani4NinHanchan:
                case GameMode.OfficialEvent4NinTonpu:
                case GameMode.OfficialEvent3NinHanchan:
                case GameMode.OfficialEvent4NinHanchan:
                case GameMode.OfficialHighRank4NinTonpu:
                case GameMode.OfficialHighRank3NinHanchan:
                case GameMode.OfficialHighRank4NinHanchan:
                case GameMode.OfficialSPKuitanNashi4NinTonpu:
                case GameMode.OfficialSPKuitanNashi3NinHanchan:
                case GameMode.OfficialSPKuitanNashi4NinHanchan:
                case GameMode.OfficialSPDeflation4NinTonpu:
                case GameMode.OfficialSPDeflation3NinHanchan:
                case GameMode.OfficialSPDeflation4NinHanchan:
                case GameMode.OfficialSPMJ4NinTonpu:
                case GameMode.OfficialSPMJ3NinHanchan:
                case GameMode.OfficialSPMJ4NinHanchan:
                case GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem:
                case GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem:
                case GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem:
                case GameMode.OfficialSPDeflation4NinTonpuWithCardItem:
                case GameMode.OfficialSPDeflation3NinHanchanWithCardItem:
                case GameMode.OfficialSPDeflation4NinHanchanWithCardItem:
                case GameMode.OfficialSPMJ4NinTonpuWithCardItem:
                case GameMode.OfficialSPMJ3NinHanchanWithCardItem:
                case GameMode.OfficialSPMJ4NinHanchanWithCardItem:
                case GameMode.OfficialSPDoubleDora4NinTonpu:
                case GameMode.OfficialSPDoubleDora3NinHanchan:
                case GameMode.OfficialSPDoubleDora4NinHanchan:
                case GameMode.OfficialSpAka2Mai4NinTonpu:
                case GameMode.OfficialSpAka2Mai3NinHanchan:
                case GameMode.OfficialSpAka2Mai4NinHanchan:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpu:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchan:
                case GameMode.OfficialSPDoubleDora4NinTonpuWithCardItem:
                case GameMode.OfficialSPDoubleDora3NinHanchanWithCardItem:
                case GameMode.OfficialSPDoubleDora4NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2Mai4NinTonpuWithCardItem:
                case GameMode.OfficialSpAka2Mai3NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2Mai4NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpuWithCardItem:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchanWithCardItem:
                case GameMode.OfficialSPWareme4NinTonpu:
                case GameMode.OfficialSPInflation4NinTonpu:
                case GameMode.OfficialSPWareme4NinTonpuWithCardItem:
                case GameMode.OfficialSPInflation4NinTonpuWithCardItem:
                case GameMode.OfficialSPMJ4NinTonpu2:
                case GameMode.OfficialSPMJ3NinHanchan2:
                case GameMode.OfficialSPMJ4NinHanchan2:
                case GameMode.OfficialSPMJ4NinTonpu2WithCardItem:
                case GameMode.OfficialSPMJ3NinHanchan2WithCardItem:
                case GameMode.OfficialSPMJ4NinHanchan2WithCardItem:
                case GameMode.OfficialSP10Manmochi4NinTonpu:
                case GameMode.OfficialSP10Manmochi3NinHanchan:
                case GameMode.OfficialEventCMJRuleTonpu:
                case GameMode.OfficialEventCMJRuleSanma:
                case GameMode.OfficialEventCChipCompetitionTonpu:
                case GameMode.OfficialEventCChipCompetitionSanma:
                case GameMode.OfficialEventCGentenKoubouTonpu:
                case GameMode.OfficialEventCGentenKoubouSanma:
                case GameMode.OfficialEventCIkkyoku4Nin:
                case GameMode.OfficialEventCIkkyoku3Nin:
                case GameMode.OfficialEventCDoubleupTonpu:
                case GameMode.OfficialEventCDoubleupSanma:
                case GameMode.OfficialSPDoubleDora3NinHanchan2:
                case GameMode.OfficialSpAka2Mai3NinHanchan2:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan2:
                case GameMode.OfficialSPInflation3NinHanchan:
                case GameMode.OfficialSPInflation3NinHanchan2:
                case GameMode.OfficialSPDoraZoushoku3NinHanchan:
                case GameMode.OfficialSPDoraZoushoku3NinHanchan2:
                case GameMode.OfficialSPChip3NinHanchan:
                case GameMode.OfficialSPChip3NinHanchan2:
                case GameMode.OfficialSPChip3NinDoraZ:
                case GameMode.OfficialSPChip3NinDoraZ2:
                case GameMode.OfficialSPChip3NinBakuDora:
                case GameMode.OfficialSPChip3NinBakuDora2:
                case GameMode.OfficialEventC4Kyokusen:
                case GameMode.OfficialEventC3Kyokusen:
                case GameMode.OfficialEventCIkkyokuDoubleDora4Nin:
                case GameMode.OfficialEventCIkkyokuDoubleDora3Nin:
                case GameMode.OfficialEventCIkkyokuAka2Mai4Nin:
                case GameMode.OfficialEventCIkkyokuAka2Mai3Nin:
                case GameMode.OfficialEventCIkkyokuBakuDora4Nin:
                case GameMode.OfficialEventCIkkyokuBakuDora3Nin:
                case GameMode.OfficialEventCDoubleupDoubleDora3Nin:
                case GameMode.OfficialEventCDoubleupAka2Mai3Nin:
                case GameMode.OfficialEventCDoubleupBakuDora3Nin:
                case GameMode.OfficialEventCDoubleupDoraZoushoku3Nin:
                case GameMode.OfficialEventCDoubleupInflation3Nin:
                // From here to the end of the group, the cases match the last block of both code
                // tables: codes 114, 245, 368 to 370, 362 to 367 and 524 to 526.
                case GameMode.OfficialDani3NinTonpu:

                case GameMode.FreePvMLeague4NinHanchan:
                case GameMode.OfficialSPChipWareme3NinHanchan:
                case GameMode.OfficialSPChipWareme3NinHanchan2:
                case GameMode.OfficialSPChipWareme3NinHanchan3:
                case GameMode.OfficialSPInflation3NinHanchan3:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3:
                case GameMode.OfficialSPDoraZoushoku3NinHanchan3:
                case GameMode.OfficialSPChip3NinDoraZ3:
                case GameMode.OfficialSPChip3NinBakuDora3:
                case GameMode.OfficialSPChip3NinHanchan3:
                case GameMode.OfficialEventDIkkyokuDoubleDora3Nin:
                case GameMode.OfficialEventDIkkyokuAka2Mai3Nin:
                case GameMode.OfficialEventDIkkyokuBakuDora3Nin:
                    {
                        // Example: OfficialSPChip3NinBakuDora3, code 366, reaches this return and
                        // yields true.
                        return true;
                    }
                // Any value not named in either group lands here, including any GameMode member
                // not yet listed.
                default:
                    {
                        // ArgumentOutOfRangeException is not an InvalidOperationException. The
                        // parameterless IsMultiPlay() does not catch it, so it reaches that
                        // method's caller.
                        throw new System.ArgumentOutOfRangeException("対人戦かどうかの判定ができないゲームモードが渡された (mode : " + mode + ")");
                    }
            }
        }

        /// <summary>
        /// Convenience form for the stored mode: it returns false when no mode has been chosen yet,
        /// instead of throwing.
        /// </summary>
        public static bool IsMultiPlay()
        {
            try
            {
                // CurrentGameMode throws InvalidOperationException when UserDataManager has no
                // mode, and the catch below turns that into false. An exception from the switch
                // itself passes through unchanged.
                return IsMultiPlay(CurrentGameMode);
            }
            catch (InvalidOperationException) {

                // A missing mode gives the same result as a mode in the false group, so callers
                // cannot tell the two cases apart from the return value alone.
                return false;
            }
        }
    }
}
