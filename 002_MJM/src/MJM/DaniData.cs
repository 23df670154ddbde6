/*
 * Holds a player's rank as a DaniLevel and moves it up or down one step, clamped to the enum's
 * range. Static helpers sort a rank into a type, a class and a display color by testing the
 * integer value of the level against inclusive ranges between named members. These tests, the
 * comparer and the text table all rely on DaniLevel members being declared in ascending order.
 * ToString returns the rank's name from a fixed table; every rank from SAIKYOUI up shares one
 * name, followed by "Lv" and a number.
 */
using System.Collections;

namespace MJM
{
    /***********************************************************/
    /// <summary>
    /// 段位データクラス
    /// </summary>
    public class DaniData
    {
        /// <summary>
        /// Starts as NULL; both constructors set it again explicitly.
        /// </summary>
        public DaniLevel daniLevel = DaniLevel.NULL;

        /***********************************************/
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DaniData()
        {
            this.daniLevel = DaniLevel.NULL;
        }

        /***********************************************/
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DaniData(DaniLevel daniLevel)
        {
            this.daniLevel = daniLevel;
        }
        
        /***********************************************/
        /// <summary>
        /// 段位を１上げる
        /// </summary>
        public void DaniUp()
        {
            // Steps up by one but never reaches MAX; at MAX-1 the level stays at MAX-1.
            int intLevel = (int)this.daniLevel;
            intLevel ++;
            if(intLevel >= (int)DaniLevel.MAX)
            {
                intLevel = (int)DaniLevel.MAX-1;
            }

            this.daniLevel = (DaniLevel)intLevel;
        }

        /***********************************************/
        /// <summary>
        /// 段位を１下げる
        /// </summary>
        public void DaniDown()
        {
            // Steps down by one, with integer value 0 as the lowest level that can be reached.
            int intLevel = (int)this.daniLevel;
            intLevel --;
            if(intLevel < 0)
            {
                intLevel = 0;
            }

            this.daniLevel = (DaniLevel)intLevel;
        }

        /***********************************************/
        /// <summary>
        /// 初段かどうか
        /// </summary>
        public bool IsMinCap()
        {
            // True only for KYU_10; every other level, NULL included, returns false.
            if( this.daniLevel == DaniLevel.KYU_10 )
            {
                return true;
            }

            return false;
        }

        /***********************************************/
        /// <summary>
        /// 文字列変換
        /// </summary>
        public override string ToString()
        {
            return daniLevelToString(this.daniLevel);
        }

        /// <summary>
        /// Levels that fall in neither range, such as NULL or MAX, return DaniType.NULL.
        /// </summary>
        static public DaniType GetDaniType(DaniLevel level)
        {
            DaniType daniType = DaniType.NULL;
            int intNum = (int)level;
            // Both ends of each range are inclusive.
            if (intNum >= (int)DaniLevel.KYU_10 &&
                intNum <= (int)DaniLevel.DAN_10)
            {
                daniType = DaniType.NORMAL;
            }
            else if (intNum >= (int)DaniLevel.MONO_TSUWAMONO &&
                intNum <= (int)DaniLevel.MAX - 1)
            {
                daniType = DaniType.UPPER;
            }

            return daniType;
        }

        /// <summary>
        /// Each class covers an inclusive range of levels; the SAIKYOUI range stops below MAX, so
        /// MAX and NULL map to DaniClass.NULL.
        /// </summary>
        static public DaniClass GetDaniClass(DaniLevel level)
        {
            var daniClass = DaniClass.NULL;
            int intNum = (int)level;
            if (intNum >= (int)DaniLevel.KYU_10 &&
                intNum <= (int)DaniLevel.KYU_1)
            {
                daniClass = DaniClass.KYU;
            }
            else if (intNum >= (int)DaniLevel.DAN_1 &&
                intNum <= (int)DaniLevel.DAN_10)
            {
                daniClass = DaniClass.DAN;
            }
            else if (intNum >= (int)DaniLevel.MONO_TSUWAMONO &&
                intNum <= (int)DaniLevel.MONO_HAJYA)
            {
                daniClass = DaniClass.MONO;
            }
            else if (intNum >= (int)DaniLevel.KING_TOUOU &&
                intNum <= (int)DaniLevel.KING_HAOU)
            {
                daniClass = DaniClass.KING;
            }
            else if (intNum >= (int)DaniLevel.RYU_FUKURYU &&
                intNum <= (int)DaniLevel.RYU_SINRYU)
            {
                daniClass = DaniClass.RYU;
            }
            else if (intNum >= (int)DaniLevel.GOD_FUJIN &&
                intNum <= (int)DaniLevel.GOD_MAJIN)
            {
                daniClass = DaniClass.GOD;
            }
            else if (intNum >= (int)DaniLevel.JYAN_JYANROU &&
                intNum <= (int)DaniLevel.JYAN_JYANSEI)
            {
                daniClass = DaniClass.JYAN;
            }
            else if (intNum >= (int)DaniLevel.SAIKYOUI &&
                intNum < (int)DaniLevel.MAX)
            {
                daniClass = DaniClass.SAIKYOUI;
            }

            return daniClass;
        }

        /// <summary>
        /// KYU, DAN and unclassified levels all map to NON.
        /// </summary>
        static public DaniClassColor GetDaniClassColor(DaniLevel level)
        {
            var dl = GetDaniClass(level);
            if (dl == DaniClass.MONO || dl == DaniClass.KING)
            {
                return DaniClassColor.BLUE;
            }
            else if (dl == DaniClass.RYU || dl == DaniClass.GOD)
            {
                return DaniClassColor.RED;
            }
            else if (dl == DaniClass.JYAN)
            {
                return DaniClassColor.PURPLE;
            }
            else if (dl == DaniClass.SAIKYOUI)
            {
                return DaniClassColor.GOLD;
            }
            else
            {
                return DaniClassColor.NON;
            }
        }

        static public int GetSaikyouiLevel(DaniLevel dani)
        {
            // Counts levels from SAIKYOUI starting at 1: for example, SAIKYOUI gives 1 and
            // SAIKYOUI+2 gives 3, while a level one below SAIKYOUI gives 0.
            int cLv = (int)dani - (int)DaniLevel.SAIKYOUI + 1;//(ToString()内)
            // Every level below SAIKYOUI ends up as 0.
            if (cLv < 1) cLv = 0;//レーティング取得不可の場合。
            return cLv;
        }
        /***********************************************/
        /// <summary>
        /// IComparer
        /// </summary>
        public class DaniCompare : IComparer
        {
            public DaniCompare()
            {

            }

            /// <summary>
            /// コンペアメソッド
            /// </summary>
            public int Compare(DaniData lDani,DaniData rDani)
            {
                // The result is negative, zero or positive as the left level is lower than, equal
                // to or higher than the right one.
                return (int)lDani.daniLevel - (int)rDani.daniLevel;
            }

            /// <summary>
            /// コンペアメソッド
            /// </summary>
            public int Compare( object lObj , object rObj )
            {
                DaniData lDani = lObj as DaniData;
                DaniData rDani = rObj as DaniData;

                // A null or non-DaniData argument compares as equal to anything, so such items
                // keep no defined order in a sort.
                if( lDani == null || rDani == null )
                {
                    return 0;
                }

                return (int)lDani.daniLevel - (int)rDani.daniLevel;
            }
        }
        /***********************************************/


        /***********************************************/
        /// <summary>
        /// 段位をStringに変換
        /// </summary>
        private string daniLevelToString(DaniLevel level)
        {
            // Indexed by (int)level for levels below SAIKYOUI, so its order must match the
            // DaniLevel declaration order; the last entry is the shared SAIKYOUI name.
            string[] text = new string[]
            {
                "十級", "九級", "八級", "七級",
                "六級", "五級", "四級", "三級",
                "二級", "一級", "初段", "二段",
                "三段", "四段", "五段", "六段",
                "七段", "八段", "九段", "十段",
                "強者", "賢者", "王者", "覇者",
                "闘王", "賢王", "帝王", "覇王",
                "伏龍", "昇龍", "飛龍", "神龍",
                "風神", "雷神", "鬼神", "魔神",
                "雀狼", "雀将", "雀帝", "雀聖",
                "最強位"
            };
            // NULL and MAX have no entry and produce an empty string.
            if (level == DaniLevel.NULL ||
                level == DaniLevel.MAX)
            {
                return "";
            }
            else if ((int)level >= (int)DaniLevel.SAIKYOUI)
            {
                // For example, SAIKYOUI+2 produces the SAIKYOUI entry followed by "Lv3".
                return text[(int)DaniLevel.SAIKYOUI] + "Lv" + GetSaikyouiLevel(level);
            }
            else
            {
                return text[(int)level];
            }
        }

    }
}
