/*
 * Counts how many of each of 37 tile kinds a hand holds, indexed by (int)PaiNum. The decomposition
 * code reads and edits these counts as it takes groups out and puts them back. The Tehai
 * constructor fills the counts, Add and Del change one kind, and the scans walk all 37 slots.
 */
using UnityEngine;
using System.Collections.Generic;

using MJM;

// パイの種類ごとに枚数を記録する(4枚使いを1枚目~4枚目に分けるなどしない)
namespace NORLATEC
{
    public class Hmap
    {
        /// <summary>
        /// Add, Del and GetHave index this without range checks, so a value outside 0..36 throws.
        /// </summary>
        public int[] nb_pai = new int[37];

        // constructor
        public Hmap()
        {
            for (int i = 0; i < nb_pai.Length; i++)
            {
                nb_pai[i] = 0;
            }
        }
        /// <summary>
        /// src needs at least 37 elements; only the first 37 are read.
        /// </summary>
        public Hmap(int[] src)
        {
            for (int i = 0; i < nb_pai.Length; i++)
            {
                nb_pai[i] = src[i];
            }
        }
        public Hmap(Hmap src)
        {
            for (int i = 0; i < nb_pai.Length; i++)
            {
                nb_pai[i] = src.nb_pai[i];
            }
        }
        /// <summary>
        /// With all set it counts tehai.GetAllPaiList(); otherwise it counts the indexed tiles up
        /// to tehai.Count. A null hand is logged and leaves every count at zero. A tile failing
        /// CHK_PN is logged and skipped.
        /// </summary>
        public Hmap(Tehai tehai, bool all)
        {
            PaiNum pn;
            int pn_int;
            if (tehai == null)
            {
                BribeVex.SpAPI.swrDebugPrint("Hmap Error:tehai is null");
                return;
            }
            if (all == true)
            {
                var list = tehai.GetAllPaiList();
                for (int i = 0; i < list.Count; i++)
                {
                    pn = list[i].paiNum;
                    if (Utility.CHK_PN(pn) == false)
                    {
                        pn_int = (int)pn;
                        BribeVex.SpAPI.swrDebugPrint("Hmap all Error:invalid pai name[" + i + "] " + pn_int);
                    }
                    else
                    {
                        nb_pai[(int)pn]++;
                    }
                }
            }
            else
            {
                for (int i = 0; i < tehai.Count; i++)
                {
                    pn = tehai[i].paiNum;
                    if (Utility.CHK_PN(pn) == false)
                    {
                        pn_int = (int)pn;
                        BribeVex.SpAPI.swrDebugPrint("Hmap Error:invalid pai name[" + i + "] " + pn_int);
                    }
                    else
                    {
                        nb_pai[(int)pn]++;
                    }
                }
            }
        }
        public void Add(PaiNum pn)
        {
            nb_pai[(int)pn]++;
        }

        public void Del(PaiNum pn)
        {
            // There is no floor, so deleting an absent tile makes the count negative.
            nb_pai[(int)pn]--;
        }
        public void DelPnAll(PaiNum pn)
        {
            nb_pai[(int)pn] = 0;
        }

        public int GetHave(PaiNum pn)
        {
            return nb_pai[(int)pn];
        }

        /// <summary>
        /// Lists each kind with at least one tile once, in ascending index order.
        /// </summary>
        public List<PaiNum> GetAmariList()
        {
            var list = new List<PaiNum>();
            for (int n = 0; n < 37; n++)
            {
                var pn = (PaiNum)n;
                if (GetHave(pn) > 0) list.Add(pn);
            }
            return list;
        }
        public int GetPaiCnt()
        {
            int num = 0;
            for (int n = 0; n < 37; n++)
            {
                var pn = (PaiNum)n;
                num+=GetHave(pn);
            }
            return num;
        }


        /// <summary>
        /// True if any kind holds exactly four.
        /// </summary>
        public bool Chk4MaiTukai()
        {
            bool cnt = false;
            for (int n = 0; n < 37; n++)
            {
                if (nb_pai[n] == 4) cnt = true;
            }
            return cnt;
        }
    }
}
