/*
 * Keeps one player's mahjong hand: the concealed tiles in pais, up to four called sets in naki
 * with nb_naki counting the filled slots, closed and riichi state, and the kuikae list of tile
 * values barred after a call. The Chk*Enable methods read the concealed tiles and return candidate
 * NakiPattern sets without changing anything. Pon, Chi, Minkan, Ankan and Kakan take a chosen
 * pattern, write it into naki[nb_naki], remove the used tiles from pais and advance nb_naki. When
 * SpAPI reports a network game and this client is not the acting player, they skip matching and
 * drop tiles from the front of pais. Other helpers count tiles, sum fu from called sets and pack
 * the hand into an int array.
 */
using BribeVex;
using NORLATEC;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace MJM
{
    public class Tehai
    {    
        /// <summary>
        /// 0 means not in riichi; Reach sets 1, or 2 when no discard has been made. Any value above
        /// 0 makes ChkPonEnable, ChkChiEnable, ChkMinkanEnable and ChkKakanEnable return no
        /// candidates, and makes ChkReachEnable fail.
        /// </summary>
        private int is_reach;
        /// <summary>
        /// Cleared by Pon, Chi and Minkan; Ankan and Kakan leave it as it is. ChkReachEnable
        /// requires it to be true.
        /// </summary>
        private bool is_menzen = true;
        /// <summary>
        /// Number of used slots in naki and also the index of the next free one; each call method
        /// writes naki[nb_naki] before incrementing it, so entries at or above this index are not
        /// part of the hand.
        /// </summary>
        public int nb_naki;

        /// <summary>
        /// Sizes keep here and the flgs arrays in Pon and Chi, which are indexed by position in
        /// pais.
        /// </summary>
        public static int TehaiMax = 14;

        /// <summary>
        /// Concealed tiles only; tiles used in a call are removed from here and held in naki
        /// instead.
        /// </summary>
        private List<PaiData> pais;
        public Tehai.TehaiDebug dbg;

        /// <summary>
        /// All four slots are allocated in both constructors, so Copy and the call methods can
        /// write their fields without null checks.
        /// </summary>
        public TehaiNaki[] naki = new TehaiNaki[4];
        
        // 喰い替え対象牌
        private List<PaiData> kuikae;

        /// <summary>
        /// Tile indexes recorded at each Add. Only Add refreshes it, so after Remove, a call or
        /// OverWrite it still reflects the hand as it was at the last Add.
        /// </summary>
        int[] keep = new int[TehaiMax];     // 牌インデックス格納用配列
        /// <summary>
        /// How many entries of keep are valid; Add sets it to pais.Count.
        /// </summary>
        int nb_keep = TehaiMax;             // 牌インデックス格納数

        public Tehai(List<PaiData> src)
        {
            // A new list, so later Add or Remove on this hand leaves the caller's list unchanged.
            pais = new List<PaiData>(src);
            kuikae = new List<PaiData>();
            
            is_menzen = true;
            is_reach = 0;
            nb_naki = 0;

            for (int i = 0; i < 4; i++)
                naki[i] = new TehaiNaki();

            dbg = new TehaiDebug(ref pais);
        }

        /// <summary>
        /// Resets state and allocates the naki slots before calling Copy, because Copy writes into
        /// those existing slots rather than creating them.
        /// </summary>
        public Tehai(Tehai src)
        {
            pais = new List<PaiData>();
            kuikae = new List<PaiData>();

            is_menzen = true;
            is_reach = 0;
            nb_naki = 0;

            for (int i = 0; i < 4; i++)
                naki[i] = new TehaiNaki();

            Copy(src);
            dbg = new TehaiDebug(ref pais);
        }

        /// <summary>
        /// Deep copies concealed tiles and kuikae tiles into new PaiData objects, and the tiles of
        /// each called set into this hand's own naki arrays. A null source leaves this hand
        /// unchanged.
        /// </summary>
        public void Copy(Tehai src)
        {   
            if (src != null)
            {
                is_menzen = src.is_menzen;
                is_reach = src.is_reach;
                nb_naki = src.nb_naki;

                // All four slots are copied, not just the first nb_naki, so unused slots also take
                // the source's contents.
                for (int i = 0; i < 4; i++)
                {
                    naki[i].type = src.naki[i].type;
                    naki[i].kaze = src.naki[i].kaze;
                    naki[i].index = src.naki[i].index;
                    // Fills this slot's existing pai array, so the destination array must be at
                    // least as long as the source's.
                    src.naki[i].pai.CopyTo(naki[i].pai, 0);
                }
	
                // Clearing first makes the result match src exactly instead of appending to the
                // current tiles.
                if (pais != null) 
                    pais.Clear();              

                for (int i = 0; i < src.pais.Count; i++)
                {
                    PaiData pai = new PaiData();
                    pai.paiNum = src.pais[i].paiNum;
                    pai.aka = src.pais[i].aka;
                    pai.rinshan = src.pais[i].rinshan;
                    pais.Add(pai);
                }
                
                if (kuikae != null)
                    kuikae.Clear();

                for (int i = 0; i < src.kuikae.Count; i++)
                {
                    PaiData pai = new PaiData();
                    pai.paiNum = src.kuikae[i].paiNum;
                    pai.aka = src.kuikae[i].aka;
                    pai.rinshan = src.kuikae[i].rinshan;
                    kuikae.Add(pai);
                }
            }
        }

        /// <summary>
        /// Replaces the concealed tiles only when pd has the same length as the hand; any other
        /// length leaves the hand unchanged with no signal. keep and nb_keep are not refreshed
        /// here.
        /// </summary>
        public void OverWrite(PaiData[] pd)
        {
            if (pd.Length == this.pais.Count)
            {
                this.pais.Clear();              
                for(int i = 0; i < pd.Length; i++){
					PaiData data = new PaiData();
                    data.paiNum = pd[i].paiNum;
                    data.aka = pd[i].aka;
                    data.rinshan = pd[i].rinshan;
                    this.pais.Add(data);
				}
			}
        }
		
        public int Count
        {
            get { return pais.Count; }
        }
        /// <summary>
        /// Read-only view by position in the concealed list; an index outside 0..Count-1 makes List
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        public PaiData this[int index]
        {
            get { return pais[index]; }
        }

        public void Sort()
        {
            // The order comes entirely from PaiData.Comparer.
            pais.Sort(new PaiData.Comparer());
        }

        /// <summary>
        /// Puts the elements pais holds into dst; TehaiWrightBack does the reverse, so the pair can
        /// save and restore the concealed tiles.
        /// </summary>
        public void TehaiCopy(List<PaiData> dst)
        {
            dst.Clear();
            for(int i=0; i < pais.Count; i++){
                dst.Add(pais[i]);
			}
        }

        public void TehaiWrightBack(List<PaiData> src)
        {
            // Only the concealed list is replaced; naki, nb_naki, the flags and keep are left as
            // they are.
            this.pais.Clear();
            for(int i=0; i < src.Count; i++){
                this.pais.Add(src[i]);
			}
        }
        
		
		/// <summary>
        /// id => 0:player ,1...:enemy
        /// </summary>
        public int[] MakeTehaiArray(int id)
        {
			// Layout: 1014, GSEmu.INV_CMD_TEHAI, id, concealed count, nb_naki, one index per
			// concealed tile, then five ints per call (type and four tile indexes). For example,
			// 11 concealed tiles and one call give 5 + 11 + 5 = 21 ints.
			List<int> list = new List<int>();
            
            list.Add(1014);
            list.Add(GSEmu.INV_CMD_TEHAI);
            list.Add(id);

            list.Add(pais.Count);
			list.Add(nb_naki);
			
			for(int i = 0; i < pais.Count; i++){
				list.Add(SpAPI.Paidata2Idx(pais[i]));
			}

			for(int i = 0; i < nb_naki; i++)
            {
				list.Add((int)naki[i].type);
				// Four indexes are written for every call, even for a pon or chi whose fourth slot
				// is empty, so each call takes a fixed stride of five and a reader can step
				// through using nb_naki.
				for(int j = 0; j < 4; j++)
                {
					list.Add(SpAPI.Paidata2Idx(naki[i].pai[j]));
                }
			}
			return list.ToArray();
		}

        /// <summary>
        ///  牌の追加
        /// </summary>
        /// <param name="pai"></param>
        public void Add(PaiData pai)
        {   
            // Appends the tile and then rebuilds all of keep from the current hand, not just the
            // new entry.
            pais.Add(pai);
			
			nb_keep = pais.Count;

            // keep has TehaiMax slots, so this loop needs the hand to hold no more than TehaiMax
            // tiles.
            for (int i = 0; i < nb_keep; i++)
			{
                keep[i] = SpAPI.Paidata2Idx(this[i]);
			}
        }

        /// <summary>
        ///  牌の削除
        /// </summary>
        /// <param name="pai"></param>
        public void Remove(PaiData pai)
        {
            // List.Remove drops only the first element equal to pai and does nothing if none is
            // found; its result is ignored, so a missing tile goes unnoticed.
            pais.Remove(pai);
        }

        public void RemoveAt(int idx)
        {
            // Throws ArgumentOutOfRangeException when idx is not a valid position.
            pais.RemoveAt(idx);
        }
		
		/// <summary>
		///  13枚内包しているか
		/// </summary>
		public void CheckRemovePai(int chk){
		}

        /// <summary>
        /// 手牌取得
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<PaiData> GetTehai()
        {
            // The caller cannot modify the list through this wrapper but still sees later changes
            // to the hand.
            return pais.AsReadOnly();
        }

        public override string ToString()
        {
            // Each tile is preceded by " | " and one more is appended; tiles A and B give " | A |
            // B | ", and an empty hand gives " | ".
            return pais.Aggregate(string.Empty, (str, pai) => str + " | " + pai.ToString()) + " | ";
        }

        /// <summary>
        /// A public GetEnumerator lets foreach run over a Tehai directly.
        /// </summary>
        public IEnumerator<PaiData> GetEnumerator()
        {
            return pais.GetEnumerator();
        }
        
        public bool IsMenzen
        {
            get { return is_menzen; }
            set { this.is_menzen = value; }
        }

        public int IsReach
        {
            get { return is_reach; }
            set { this.is_reach = value; }
        }
        
        public bool IsTumoPaiContain()
        {
            // Count mod 3 is 2 when the hand holds the extra drawn tile: 14 gives 2 (true), 13
            // gives 1 (false), and 11 after one call gives 2 (true). A remainder of 0, such as 12,
            // also gives false.
            int chk = pais.Count % 3;
            if (chk == 1) {
                return false;
            } else if(chk == 2){
                return true;
			}
            return false;
        }  
      
        /// <summary>
        /// 喰い替え
        /// </summary>
        public void KuikaeClear()
        {
            // Empties the barred values so that restrictions from an earlier call do not carry
            // over.
            kuikae.Clear();
        }

        /// <summary>
        /// 喰い替え設定ポン
        /// </summary>
        /// <param name="pai"></param>
        public void KuikaeSetPon(PaiData pai)
        {
            // A pon bars only the called tile's own value.
            kuikae.Add(pai);
        }

        /// <summary>
        /// 喰い替え設定チー
        /// </summary>
        /// <param name="pai"></param>
        public void KuikaeSetChi(PaiData pai, NakiPattern pattern)
        {
            // Finds where the taken tile sits in the pattern by value alone, taking the first
            // match; -1 when absent, which falls to default and bars nothing. ChkChiEnable builds
            // patterns in ascending order, so 0 is the low end and 2 the high end.
            int chi_pai_no = -1;
            for(int i=0; i < 4; i++){
				if(pattern.pai[i].paiNum == pai.paiNum){
                    chi_pai_no = i;
                    break;
				}
			}
            switch (chi_pai_no)
            {
                // Taken tile at the low end also bars the value three above when its number is
                // below 7. For example, taking 3 in 3-4-5 bars 3 and 6, while taking 7 in 7-8-9
                // bars only 7.
                case 0:
                    kuikae.Add(pai);
                    if (Utility.GET_NUM(pai.paiNum) < 7) {
                        PaiData new_pai = new PaiData();
                        // The added entry sets only paiNum, which is all KuikaeCheck compares.
                        new_pai.paiNum = pai.paiNum + 3;
                        kuikae.Add(new_pai);
                    }
                    break;
                case 1:
                    kuikae.Add(pai);
                    break;
                // Taken tile at the high end also bars the value three below when its number is
                // above 3. For example, taking 7 in 5-6-7 bars 7 and 4, while taking 3 in 1-2-3
                // bars only 3.
                case 2:
                    kuikae.Add(pai);
                    if (Utility.GET_NUM(pai.paiNum) > 3) {
                        PaiData new_pai = new PaiData();
                        new_pai.paiNum = pai.paiNum - 3;
                        kuikae.Add(new_pai);
                    }
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// True when the tile's value matches any barred entry; red status is ignored, so a red 5
        /// and a normal 5 are treated alike.
        /// </summary>
        public bool KuikaeCheck(PaiData chk_pai)
        {
            bool kuikae_flg = false;
            for (int i = 0; i < kuikae.Count; i++)
            {
                if (chk_pai.paiNum == kuikae[i].paiNum)
                {
                    kuikae_flg = true;
                    break;
                }
            }
            return kuikae_flg;
        }

        public List<PaiData> GetAllPaiList()
        {
            // Concealed tiles come first, then the tiles of the first nb_naki called sets,
            // skipping PN_NULL slots such as the empty fourth slot of a pon or chi.
            List<PaiData> all_pai = new List<PaiData>();
            for(int i=0; i<pais.Count; i++){
                all_pai.Add(pais[i]);
            }
			for(int i = 0; i < nb_naki; i++)
            {
				for(int j = 0; j < 4; j++)
                {
                    if (naki[i].pai[j].paiNum != PaiNum.PN_NULL) {
                        all_pai.Add(naki[i].pai[j]);
                    }
                }
            }
            return all_pai;
        }

        public int GetPaiColNumInTehai(PaiCol col)
        {
            // Counts across concealed and called tiles through GetAllPaiList;
            // GetPaiColNumInMenzenTehai below counts the concealed tiles only.
            int widget_count = 0;
            List<PaiData> all_pai = GetAllPaiList();
            for(int i=0; i < all_pai.Count; i++){
                if (Utility.GET_COL(all_pai[i].paiNum) == (int)col) {
                    widget_count++;
                }
            }
            return widget_count;
        }
        
        public int GetPaiColNumInMenzenTehai(PaiCol col)
        {
            int widget_count = 0;
            for(int i=0; i < pais.Count; i++){
                if (Utility.GET_COL(pais[i].paiNum) == (int)col) {
                    widget_count++;
                }
            }
            return widget_count;
        }

        public PaiCol GetGoodPatternPaiCol()
        {
            // Checks man, then pin, then sou. For each suit it counts how many of the five values
            // starting at 3 are present, and returns the first suit with at least four; PC_MAX if
            // none. For example, holding man 3, 4, 5 and 7 returns PC_MANZU even if pin also
            // qualifies.
            PaiCol ret_pai_col = PaiCol.PC_MAX;
            Hmap hmap = new Hmap(this, false);
            int pattern_count = 0;
            // The loop assumes the suit's values 3 through 7 are five consecutive PaiNum values.
            for (PaiNum i = PaiNum.PN_MAN_3; i < PaiNum.PN_MAN_3 + 5; i++) {
                if(hmap.GetHave(i) > 0){
                    pattern_count += 1;
                }  
            }
            if(pattern_count >= 4){
                return PaiCol.PC_MANZU;
            }
            
            pattern_count = 0;
            for (PaiNum i = PaiNum.PN_PIN_3; i < PaiNum.PN_PIN_3 + 5; i++) {
                if(hmap.GetHave(i) > 0){
                    pattern_count += 1;
                }  
            }
            if(pattern_count >= 4){
                return PaiCol.PC_PINZU;
            }
            
            pattern_count = 0;
            for (PaiNum i = PaiNum.PN_SOU_3; i < PaiNum.PN_SOU_3 + 5; i++) {
                if(hmap.GetHave(i) > 0){
                    pattern_count += 1;
                }  
            }
            if(pattern_count >= 4){
                return PaiCol.PC_SOUZU;
            }
            return ret_pai_col;
        }
        
        /// <summary>
        /// pai num がTehaiに何個あるか
        /// </summary>
        /// <param name="chk_pai_num">手牌パイ</param>
        /// <returns></returns>
        int ChkPaiNumMenzen(PaiNum chk_pai_num)
        {
            // Matches by value only, so red and normal copies are counted together.
            int chk_count = 0;
            for (int i = 0; i < pais.Count; i++)
            {
                if (pais[i].paiNum == chk_pai_num)
                {
                    chk_count++;
                }
            }
            return chk_count;
        }

        int ChkPaiNumMenzen(PaiNum chk_pai_num, int aka)
        {
            // aka 0 counts only normal tiles; any other value counts only red ones.
            int chk_count = 0;
            for (int i = 0; i < pais.Count; i++)
            {
                if (aka == 0)
                {
                    if (pais[i].aka == true) continue;
                }
                else
                {
                    if (pais[i].aka == false) continue;
                }
                if (pais[i].paiNum == chk_pai_num)
                {
                    chk_count++;
                }
            }
            return chk_count;
        }

        PaiData GetPaiDataMenzen(PaiNum chk_pai_num, int aka)
        {
            // Returns a new PaiData with the fields of the first concealed tile matching value and
            // red status. When none matches, the fresh PaiData is returned as created;
            // ChkChiEnable treats a PN_NULL paiNum in the result as not found.
            PaiData ret_pai_data = new PaiData();
            for (int i = 0; i < pais.Count; i++)
            {
                if (aka == 0)
                {
                    if (pais[i].aka == true) continue;
                }
                else
                {
                    if (pais[i].aka == false) continue;
                }
                if (pais[i].paiNum == chk_pai_num)
                {
                    ret_pai_data.paiNum = pais[i].paiNum;
                    ret_pai_data.aka = pais[i].aka;
                    ret_pai_data.rinshan = pais[i].rinshan;
                    break;
                }
            }
            return ret_pai_data;
        }

        public bool ChkReachEnable()
        {
            // Checks only the closed and not-in-riichi flags; it does not look at the tiles.
            if (is_menzen == false)
            {
                return false;
            }
            if (is_reach > 0)
            {
                return false;
            }
            return true;
        }

        public bool Reach(int sute_cnt)
        {
            bool ret = false;
            if (!ChkReachEnable())
            {
                return ret;
            }
            // Riichi is set only when the count is not at the drawn-tile remainder, that is, after
            // the discard. For example, 13 tiles with sute_cnt 0 gives is_reach 2 and true, while
            // 14 tiles returns false and leaves state unchanged.
            if (!IsTumoPaiContain())
            {
                if (sute_cnt == 0)
                {
                    is_reach = 2;   // ダブルリーチ
                }
                else
                {
                    is_reach = 1;   // リーチ
                }
                ret = true;
            }
            return ret;
        }

        public List<NakiPattern> ChkKakanEnable()
        {
            // Offers at most one pattern per pon: its three called tiles plus the first concealed
            // tile of the same value as the fourth. Riichi returns an empty list.
            List<NakiPattern> kakanpattern = new List<NakiPattern>();
            if (is_reach > 0) {
                return kakanpattern;
            }
            
            for (int i = 0; i < nb_naki; i++)
            {
                if (naki[i].type != NORLATEC.NakiType.PON) {
                    continue;
                }
                for (int j = 0; j < pais.Count; j++)
                {
                    if (pais[j].paiNum != naki[i].pai[0].paiNum) {
                        continue;
                    }
                    NakiPattern new_kakanpattern = new NakiPattern();
                    for (int k = 0; k < 3; k++){
                        new_kakanpattern.pai[k] = naki[i].pai[k];
					}
                    new_kakanpattern.pai[3] = pais[j];
                    kakanpattern.Add(new_kakanpattern);
                    break;
                }
            }
            return kakanpattern;
        }

        public bool Kakan(NakiPattern pattern)
        {
            if (SpAPI.IsVsNetwork() && !SpAPI.IsActionPlayer())
            {
                // Network, non-acting path: upgrades the first pon of the pattern's value using
                // pattern.pai[0] as the fourth tile. If no pon matches, nothing is upgraded, yet
                // it still returns true.
                for (int n = 0; n < nb_naki; n++)
                {
                    if (naki[n].type == NORLATEC.NakiType.PON && naki[n].pai[0].paiNum == pattern.pai[0].paiNum)
                    {
                        naki[n].type = NORLATEC.NakiType.KAKAN;
                        naki[n].pai[3] = pattern.pai[0];
                        break;
                    }
                }
                // Removes the front concealed tile whatever its value.
                this.pais.RemoveAt(0);
                return true;
            }

            bool ret = false;
            List<PaiData> pais_inc_naki = new List<PaiData>();
            // Only the first concealed tile of the value is needed; with none, it returns false
            // and nothing changes.
            for (int n = 0; n < pais.Count; n++)
            {
                if (pais[n].paiNum == pattern.pai[0].paiNum)
                {
                    pais_inc_naki.Add(pais[n]);
                    break;
                }
            }
            if(pais_inc_naki.Count == 0)
            {
                return ret;
            }

            for (int i = 0; i < nb_naki; i++)
            {
                if (naki[i].type != NORLATEC.NakiType.PON)
                {
                    continue;
                }
                if (naki[i].pai[0].paiNum != pattern.pai[0].paiNum)
                {
                    continue;
                }
                // The fourth tile stored is pattern.pai[3], as ChkKakanEnable builds it, while the
                // tile removed is the one found in pais above. If no pon of that value exists, it
                // returns false and the concealed tile stays.
                naki[i].pai[3] = pattern.pai[3];
                naki[i].type = NORLATEC.NakiType.KAKAN;
                Remove(pais_inc_naki[0]);
                CheckRemovePai(1);
                ret = true;
                break;
            }            
            return ret;
        }

        /// <summary>
        /// Concealed kan: needs four copies of the tile in hand. Neither branch touches is_menzen,
        /// as a concealed kan keeps the hand closed.
        /// </summary>
        public bool Ankan(MahjongDefine.Kaze tag_kaze, NakiPattern pattern)
        {
            if (SpAPI.IsVsNetwork() && !SpAPI.IsActionPlayer())
            {
                // Writes naki[nb_naki] with no free-slot check, so nb_naki must be below 4 here.
                // It drops the first four concealed tiles regardless of value.
                naki[nb_naki].type = NORLATEC.NakiType.ANKAN;
                naki[nb_naki].kaze = tag_kaze;
                for(int i=0; i < 4; i++){
                    naki[nb_naki].pai[i] = pattern.pai[i];
                }
                pais.RemoveAt(0);
                pais.RemoveAt(0);
                pais.RemoveAt(0);
                pais.RemoveAt(0);
                nb_naki++;
                return true;
            }
            
            bool ret = false;
            // Collects every concealed copy of the value; the pattern supplies only the value, and
            // the stored tiles are the hand's own objects.
            List<PaiData> pais_inc_naki = new List<PaiData>();
            for (int n = 0; n < pais.Count; n++)
            {
                if (pais[n].paiNum == pattern.pai[0].paiNum)
                {
                    pais_inc_naki.Add(pais[n]);
                }
            }
            // Fewer than four copies returns false with no change.
            if(pais_inc_naki.Count < 4)
            {
                return ret;
            }
            if(pais_inc_naki.Count > 4)
            {
                // More than four copies pauses the Unity editor through Debug.Break, then goes on
                // using the first four found.
                UnityEngine.Debug.Break();
            }

            // 晒し情報格納
            if (nb_naki <= naki.Length - 1)
            {
                // Reached only while a slot is free; with four calls already recorded it returns
                // false and the hand is unchanged. Ankan does not set index.
                naki[nb_naki].type = NORLATEC.NakiType.ANKAN;
                naki[nb_naki].kaze = tag_kaze;
                for(int i=0; i < 4; i++){
                    naki[nb_naki].pai[i] = pais_inc_naki[i];
                }
                // Each Remove matches by equality, so the four collected tiles are removed one
                // after another.
                Remove(pais_inc_naki[0]);
                Remove(pais_inc_naki[1]);
                Remove(pais_inc_naki[2]);
                Remove(pais_inc_naki[3]);
                CheckRemovePai(1);
                nb_naki++;
                ret = true;
            }
            return ret;
        }

        public List<NakiPattern> ChkPonEnable(PaiData pon_pai)
        {
            List<NakiPattern> ponpattern = new List<NakiPattern>();
            if (is_reach > 0) {
                return ponpattern;
            }
            // At least two concealed copies of the value are required, counting red and normal
            // together.
            if (ChkPaiNumMenzen(pon_pai.paiNum) >= 2)
            {
                // Works on an Hmap copy of the hand with every copy of the value deleted; if
                // nothing is left, a pon would leave no other tile, so no pattern is offered.
                Hmap hmap_tehai = new Hmap(this, false);
                if(Utility.CHK_PN(pon_pai.paiNum)){
                    hmap_tehai.DelPnAll(pon_pai.paiNum);
                }
                if(hmap_tehai.GetPaiCnt() == 0){
                    return ponpattern;
                }
                PaiData pai_normal = new PaiData();
                PaiData pai_red = new PaiData();
                // One candidate per red/normal mix the hand can supply. For example, two normal 5s
                // and one red 5 give [5, 5, taken] and [5, red 5, taken]; two red 5s are needed
                // for the third form.
                pai_normal = GetPaiDataMenzen(pon_pai.paiNum, 0);
                pai_red = GetPaiDataMenzen(pon_pai.paiNum, 1);
                int pai_num_cnt_normal = ChkPaiNumMenzen(pon_pai.paiNum, 0);
                int pai_num_cnt_red = ChkPaiNumMenzen(pon_pai.paiNum, 1);
                if (pai_num_cnt_normal >= 2)
                {
                    NakiPattern new_ponpattern = new NakiPattern();
                    new_ponpattern.pai[0] = pai_normal;
                    new_ponpattern.pai[1] = pai_normal;
                    new_ponpattern.pai[2] = pon_pai;
                    ponpattern.Add(new_ponpattern);
                }
                if (pai_num_cnt_red >= 1 && pai_num_cnt_normal >= 1)
                {
                    NakiPattern new_ponpattern = new NakiPattern();
                    new_ponpattern.pai[0] = pai_normal;
                    new_ponpattern.pai[1] = pai_red;
                    new_ponpattern.pai[2] = pon_pai;
                    ponpattern.Add(new_ponpattern);
                }
                if (pai_num_cnt_red >= 2)
                {
                    NakiPattern new_ponpattern = new NakiPattern();
                    new_ponpattern.pai[0] = pai_red;
                    new_ponpattern.pai[1] = pai_red;
                    new_ponpattern.pai[2] = pon_pai;
                    ponpattern.Add(new_ponpattern);
                }
            }
            if(ponpattern.Count > 0)
            {
                // 進行方向から手牌にある孤立牌を重ねてポンする場合は除く
                Hmap hmap_tehai = new Hmap(this, false);
                // This second test uses Hmap's count of the value instead of ChkPaiNumMenzen, and
                // clears every candidate when it is below two.
                if(hmap_tehai.GetHave(pon_pai.paiNum) < 2){
                    ponpattern.Clear();
                }
            }         
            return ponpattern;
        }

        public bool Pon(MahjongDefine.Kaze tag_kaze, PaiData pon_pai, NakiPattern pattern)
        {
            if (SpAPI.IsVsNetwork() && !SpAPI.IsActionPlayer())
            {
                // Network, non-acting path: stores the pattern's first three tiles as given and
                // drops the first two concealed tiles regardless of value.
                naki[nb_naki].type = NORLATEC.NakiType.PON;
                naki[nb_naki].kaze = tag_kaze;
                is_menzen = false;
                naki[nb_naki].index = 0;
                for(int i=0; i < 3; i++){
                    naki[nb_naki].pai[i] = pattern.pai[i];
                }
                pais.RemoveAt(0);
                pais.RemoveAt(0);
                nb_naki++;
                return true;
            }

            bool ret = false;
            List<PaiData> pais_inc_naki = new List<PaiData>();
            // flgs marks positions in pais already matched, so one concealed tile is never used
            // twice; removal waits until after matching so the positions stay valid.
            int[] flgs = new int[TehaiMax];
            bool is_pon_pai = false;
            for (int i = 0; i < TehaiMax; i++) {
                flgs[i] = 0;
            }
            
            for (int i = 0; i < 4; i++)
            {
                if (pattern.pai[i].paiNum == PaiNum.PN_NULL)
                {
                    continue;
                }
                // The first pattern entry equal in value and red status to pon_pai counts as the
                // taken tile and is skipped; each later entry must match a distinct concealed
                // tile. For example, pattern [5, red 5, 5] with a normal pon_pai 5 skips the first
                // entry and takes a red 5 and a normal 5 from the hand.
                if(pon_pai.paiNum == pattern.pai[i].paiNum && pon_pai.aka == pattern.pai[i].aka)
                {
                    if(!is_pon_pai){
	                    is_pon_pai = true;
	                    continue;
					}
                }
                for (int n = 0; n < pais.Count; n++)
                {
                    if (pais[n].paiNum == pattern.pai[i].paiNum)
                    {
                        if ((pais[n].aka == pattern.pai[i].aka) && (flgs[n] == 0)) {
                            pais_inc_naki.Add(pais[n]);
                            flgs[n] = 1;
                            break;
                        }
                    }
                }
            }

            // Fails with no change when pon_pai is not in the pattern or fewer than two concealed
            // matches were found.
            if (!is_pon_pai) {
                return ret;
            }

            if (pais_inc_naki.Count < 2) {
                return ret;
            }
            // 晒し情報格納
            if (nb_naki <= naki.Length - 1)
            {
                naki[nb_naki].type = NORLATEC.NakiType.PON;
                naki[nb_naki].kaze = tag_kaze;
                // The taken tile always goes in slot 0 whatever the pattern order, and index is 0.
                naki[nb_naki].pai[0] = pon_pai;
                naki[nb_naki].pai[1] = pais_inc_naki[0];
                naki[nb_naki].pai[2] = pais_inc_naki[1];
                naki[nb_naki].index = 0;
                Remove(pais_inc_naki[0]);
                Remove(pais_inc_naki[1]);
                CheckRemovePai(2);
                SpAPI.swrDebugPrint("    Remove:" + pais_inc_naki[0].paiNum);
                SpAPI.swrDebugPrint("    Remove:" + pais_inc_naki[1].paiNum);
                nb_naki++;
                is_menzen = false;
                ret = true;
            }
            return ret;
        }

        public NakiPattern ChkMinkanEnable(PaiData minkan_pai)
        {
            // Returns null rather than an empty pattern when a kan is not possible, including
            // during riichi.
            NakiPattern minkanpattern = null;
            if (is_reach > 0) {
                return minkanpattern;
            }
            if (ChkPaiNumMenzen(minkan_pai.paiNum) >= 3)
            {
                int idx = 0;
                minkanpattern = new NakiPattern();
                // Slot 0 holds the taken tile, followed by the first three concealed copies; the
                // loop stops once four slots are filled.
                minkanpattern.pai[idx++] = minkan_pai;
                for (int i = 0; i < pais.Count; i++)
                {
                    if (pais[i].paiNum == minkan_pai.paiNum)
                    {
                        minkanpattern.pai[idx++] = pais[i];
                        if(idx >= 4){
                            break;
                        }
                    }
                }
            }
            return minkanpattern;
        }

        /// <summary>
        /// The pais parameter hides the field, so the hand's own tiles are reached through
        /// this.pais throughout.
        /// </summary>
        public bool Minkan(MahjongDefine.Kaze tag_kaze, PaiData minkan_pai, PaiData[] pais, bool my_simu)
        {
            bool ret = false;

            if (SpAPI.IsVsNetwork())
            {
                // Only a non-acting network client that is not simulating takes this path: it
                // stores the three tiles from the pais argument after minkan_pai and drops the
                // first three concealed tiles regardless of value. Every other case falls through
                // to the local check.
                if (!SpAPI.IsActionPlayer() && !my_simu)
                {
                    naki[nb_naki].type = NORLATEC.NakiType.MINKAN;
                    naki[nb_naki].kaze = tag_kaze;
                    is_menzen = false;
                    naki[nb_naki].index = 0;
                    naki[nb_naki].pai[0] = minkan_pai;
                    for (int i = 0; i < 3; i++)
                    {
                        naki[nb_naki].pai[i+1] = pais[i];
                    }
                    this.pais.RemoveAt(0);
                    this.pais.RemoveAt(0);
                    this.pais.RemoveAt(0);
                    nb_naki++;
                    ret = true;
                }
            }

            if (ret)
            {
                return true;
            }

            ret = false;
			// Checks the hand again through ChkMinkanEnable, so this path fails during riichi or
			// with fewer than three copies.
			if(ChkMinkanEnable(minkan_pai) == null){
                return ret;
			}
            // 晒し情報格納
            if (nb_naki <= naki.Length - 1)
            {
                // 手牌にある同じ牌
                List<PaiData> pais_inc_naki = new List<PaiData>();
                for (int i = 0; i < this.pais.Count; i++)
                {
                    if (this.pais[i].paiNum == minkan_pai.paiNum)
                    {
                        pais_inc_naki.Add(this.pais[i]);
                        if(pais_inc_naki.Count >= 3){
                            break;
                        }
                    }
                }
                if (pais_inc_naki.Count != 3)
                {
                    return ret;
                }
                pais_inc_naki.Add(minkan_pai);
                naki[nb_naki].type = NORLATEC.NakiType.MINKAN;
                naki[nb_naki].kaze = tag_kaze;
                // The taken tile goes in slot 0 and the three concealed copies follow; only those
                // three are removed from the hand.
                naki[nb_naki].pai[0] = minkan_pai;
                naki[nb_naki].pai[1] = pais_inc_naki[0];
                naki[nb_naki].pai[2] = pais_inc_naki[1];
                naki[nb_naki].pai[3] = pais_inc_naki[2];
                naki[nb_naki].index = 0;
                Remove(pais_inc_naki[0]);
                Remove(pais_inc_naki[1]);
                Remove(pais_inc_naki[2]);
                CheckRemovePai(1);
                nb_naki++;
                is_menzen = false;
                ret = true;                
            }
            return ret;
        }

        public PaiData[] GetMinkanPai(PaiNum pai)
        {
            // Collects up to three concealed tiles of the value in hand order; unfilled slots keep
            // the array's default value. The result has the three-entry shape that Minkan reads
            // from its pais argument.
            PaiData[] ret_paidata = new PaiData[3];
            int cnt = 0;
            for(int i=0; i < pais.Count; i++){
                if(pais[i].paiNum == pai){
                    ret_paidata[cnt++] = pais[i];
                }
                if(cnt >= 3)
                    break;
            }
            return ret_paidata;
        }


        public List<NakiPattern> ChkChiEnable(PaiData chi_pai)
        {
            List<NakiPattern> chipattern = new List<NakiPattern>();
            PaiNum[] paiNumTable = new PaiNum[2];
            // No chi is offered with three players, during riichi, or for honour tiles.
            if((Game.Rule.GetPlayers() == 3)) {
                return chipattern;
            }
            if (is_reach > 0) {
                return chipattern;
            }
            if (Utility.IS_JIHAI(chi_pai.paiNum)) {
                return chipattern;
            }
            // Shape with the taken tile on top, n-2 and n-1 from the hand, needs number 3 or more.
            // The Hmap copy loses one of each partner plus all copies of n and n-3, the values
            // KuikaeSetChi would bar, and the shape is skipped when nothing else is left. Each
            // shifted value is passed to Hmap only when Utility.CHK_PN accepts it.
            if (Utility.GET_NUM(chi_pai.paiNum) >= 3) {
                Hmap hmap_tehai = new Hmap(this, false);
                if(Utility.CHK_PN(chi_pai.paiNum - 1)){
                    hmap_tehai.Del(chi_pai.paiNum - 1);
                }
                if(Utility.CHK_PN(chi_pai.paiNum - 2)){
                    hmap_tehai.Del(chi_pai.paiNum - 2);
                }
                if(Utility.CHK_PN(chi_pai.paiNum)){
                    hmap_tehai.DelPnAll(chi_pai.paiNum);
                }
                if(Utility.CHK_PN(chi_pai.paiNum - 3)){
                    hmap_tehai.DelPnAll(chi_pai.paiNum - 3);
                }
                if(hmap_tehai.GetPaiCnt() != 0){
                    paiNumTable[0] = chi_pai.paiNum - 2;
                    paiNumTable[1] = chi_pai.paiNum - 1;
                    // Variant 0 uses normal tiles only. In variant 1 a partner numbered 5 is
                    // fetched as red, and the variant is kept only if some partner is red. For
                    // example, taking 4 with normal 5, red 5 and 6 in hand gives [4, 5, 6] and [4,
                    // red 5, 6] from the bottom shape.
                    for(int i = 0; i < 2; i++){
                        NakiPattern new_chipattern = new NakiPattern();
                        PaiData[] tmp_pai = new PaiData[2];
                        for (int j=0; j < 2; j++){
                            if(Utility.GET_NUM(paiNumTable[j]) == 5 ){
                                tmp_pai[j] = GetPaiDataMenzen(paiNumTable[j], i);
                            } else {
                                tmp_pai[j] = GetPaiDataMenzen(paiNumTable[j], 0);
                            }
                        }
                        // Either partner missing, reported by GetPaiDataMenzen as PN_NULL, drops
                        // this variant.
                        if(tmp_pai[0].paiNum == PaiNum.PN_NULL || 
                           tmp_pai[1].paiNum == PaiNum.PN_NULL){
                            continue;
                        }
                        if(i == 1){
                            if(!tmp_pai[0].aka && !tmp_pai[1].aka){
                                continue;
                            }
                        }
                        new_chipattern.pai[0] = tmp_pai[0];
                        new_chipattern.pai[1] = tmp_pai[1];
                        new_chipattern.pai[2] = chi_pai;
                        chipattern.Add(new_chipattern);
                    }
                }
            }
            // Middle shape, partners n-1 and n+1, for numbers 2 through 8; only copies of n itself
            // are removed as barred, since KuikaeSetChi bars nothing extra for a middle tile.
            if (Utility.GET_NUM(chi_pai.paiNum) >= 2 && Utility.GET_NUM(chi_pai.paiNum) <= 8) {
                Hmap hmap_tehai = new Hmap(this, false);
                if(Utility.CHK_PN(chi_pai.paiNum - 1)){
                    hmap_tehai.Del(chi_pai.paiNum - 1);
                }
                if(Utility.CHK_PN(chi_pai.paiNum + 1)){
                    hmap_tehai.Del(chi_pai.paiNum + 1);
                }
                if(Utility.CHK_PN(chi_pai.paiNum)){
                    hmap_tehai.DelPnAll(chi_pai.paiNum);
                }
                if(hmap_tehai.GetPaiCnt() != 0){
                    paiNumTable[0] = chi_pai.paiNum - 1;
                    paiNumTable[1] = chi_pai.paiNum + 1;
                    for(int i = 0; i < 2; i++){
                        NakiPattern new_chipattern = new NakiPattern();
                        PaiData[] tmp_pai = new PaiData[2];
                        for (int j=0; j < 2; j++) {
                            if(Utility.GET_NUM(paiNumTable[j]) == 5 ){
                                tmp_pai[j] = GetPaiDataMenzen(paiNumTable[j], i);
                            } else {
                                tmp_pai[j] = GetPaiDataMenzen(paiNumTable[j], 0);
                            }
                        }
                        if(tmp_pai[0].paiNum == PaiNum.PN_NULL || 
                           tmp_pai[1].paiNum == PaiNum.PN_NULL){
                            continue;
                        }
                        if(i == 1){
                            if(!tmp_pai[0].aka && !tmp_pai[1].aka){
                                continue;
                            }
                        }
                        new_chipattern.pai[0] = tmp_pai[0];
                        new_chipattern.pai[1] = chi_pai;
                        new_chipattern.pai[2] = tmp_pai[1];
                        chipattern.Add(new_chipattern);
                    }
                }
            }
            // Bottom shape, partners n+1 and n+2, for numbers up to 7, also removing copies of n
            // and n+3. Patterns are stored in ascending order here as in the other shapes, which
            // is the position order KuikaeSetChi relies on.
            if (Utility.GET_NUM(chi_pai.paiNum) <= 7) {
                Hmap hmap_tehai = new Hmap(this, false);
                if(Utility.CHK_PN(chi_pai.paiNum + 1)){
                    hmap_tehai.Del(chi_pai.paiNum + 1);
                }
                if(Utility.CHK_PN(chi_pai.paiNum + 2)){
                    hmap_tehai.Del(chi_pai.paiNum + 2);
                }
                if(Utility.CHK_PN(chi_pai.paiNum)){
                    hmap_tehai.DelPnAll(chi_pai.paiNum);
                }
                if(Utility.CHK_PN(chi_pai.paiNum + 3)){
                    hmap_tehai.DelPnAll(chi_pai.paiNum + 3);
                }
                if(hmap_tehai.GetPaiCnt() == 0){
                    return chipattern;
                }
                paiNumTable[0] = chi_pai.paiNum + 1;
                paiNumTable[1] = chi_pai.paiNum + 2;
                for(int i = 0; i < 2; i++){
                    NakiPattern new_chipattern = new NakiPattern();
                    PaiData[] tmp_pai = new PaiData[2];
                    for (int j=0; j < 2; j++){
                        if(Utility.GET_NUM(paiNumTable[j]) == 5 ){
                            tmp_pai[j] = GetPaiDataMenzen(paiNumTable[j], i);
                        } else {
                            tmp_pai[j] = GetPaiDataMenzen(paiNumTable[j], 0);
                        }
                    }
                    if(tmp_pai[0].paiNum == PaiNum.PN_NULL || 
                       tmp_pai[1].paiNum == PaiNum.PN_NULL){
                        continue;
                    }
                    if(i == 1) {
                        if(!tmp_pai[0].aka && !tmp_pai[1].aka){
                            continue;
                        }
                    }
                    new_chipattern.pai[0] = chi_pai;
                    new_chipattern.pai[1] = tmp_pai[0];
                    new_chipattern.pai[2] = tmp_pai[1];
                    chipattern.Add(new_chipattern);
                }
            }
            return chipattern;
        }

        public bool Chi(MahjongDefine.Kaze tag_kaze, PaiData chi_pai, NakiPattern pattern)
        {
            if (SpAPI.IsVsNetwork() && !SpAPI.IsActionPlayer())
            {
                // Network, non-acting path: copies the pattern's three tiles, sets index to the
                // slot holding the taken value, and drops the first two concealed tiles regardless
                // of value.
                naki[nb_naki].type = NORLATEC.NakiType.CHI;
                naki[nb_naki].kaze = tag_kaze;
                is_menzen = false;
                for(int i=0; i < 3; i++){
                    naki[nb_naki].pai[i] = pattern.pai[i];
                    if(pattern.pai[i].paiNum == chi_pai.paiNum) {
                        naki[nb_naki].index = i;
                    }
                }
                pais.RemoveAt(0);
                pais.RemoveAt(0);
                nb_naki++;
                return true;
            }
            
            bool ret = false;
            List<PaiData> pais_inc_naki = new List<PaiData>();
            int[] flgs = new int[TehaiMax];
            bool is_chi_pai = false;
            for (int i = 0; i < TehaiMax; i++) {
                flgs[i] = 0;
            }
            
            for (int i = 0; i < 4; i++)
            {
                if (pattern.pai[i].paiNum == PaiNum.PN_NULL)
                {
                    continue;
                }
                // Same matching as Pon: the first pattern entry equal to chi_pai in value and red
                // status is the taken tile, and the other entries are matched to distinct
                // concealed tiles through flgs.
                if(chi_pai.paiNum == pattern.pai[i].paiNum && chi_pai.aka == pattern.pai[i].aka)
                {
                    if(!is_chi_pai){
	                    is_chi_pai = true;
	                    continue;
					}
                }
                for (int n = 0; n < pais.Count; n++)
                {
                    if (pais[n].paiNum == pattern.pai[i].paiNum)
                    {
                        if ((pais[n].aka == pattern.pai[i].aka) && (flgs[n] == 0)) {
                            pais_inc_naki.Add(pais[n]);
                            flgs[n] = 1;
                            break;
                        }
                    }
                }
            }

            if(!is_chi_pai){
                return ret;
			}

            if (pais_inc_naki.Count < 2) {
                return ret;
            }
            // 晒し情報格納
            if (nb_naki <= naki.Length - 1)
            {
                naki[nb_naki].type = NORLATEC.NakiType.CHI;
                naki[nb_naki].kaze = tag_kaze;
                // Unlike Pon, tiles are stored in pattern order, and index records where the taken
                // tile sits, 0 to 2.
                for(int i=0; i < 3; i++){
                    naki[nb_naki].pai[i] = pattern.pai[i];
                }
                for(int i=0; i < 3; i++) {
                    if(pattern.pai[i].paiNum == chi_pai.paiNum) {
                        naki[nb_naki].index = i;
                        break;
                    }
                }
                Remove(pais_inc_naki[0]);
                Remove(pais_inc_naki[1]);
                CheckRemovePai(2);
                nb_naki++;
                is_menzen = false;
                ret = true;
            }
            return ret;
        }

        public int GetNakiFu(ref string str_fu, ref string str_mentsu, bool debug)
        {
            // Sums fu from called sets only: pon 2, minkan or kakan 8, ankan 16, each doubled when
            // the set's first tile is a yaochu tile; chi adds nothing. For example, a yaochu pon
            // plus a simple ankan gives 4 + 16 = 20.
            int calc_fu = 0;
            for(int i = 0; i < nb_naki; i++){
                switch(naki[i].type){
                    case NORLATEC.NakiType.PON:
                        if(Utility.IS_YAOCHU_HAI(naki[i].pai[0].paiNum)){
                            calc_fu += 2 * 2;
                        } else {
                            calc_fu += 2;
                        }
                        break;
                    case NORLATEC.NakiType.CHI:
                        break;
                    case NORLATEC.NakiType.MINKAN:
                    case NORLATEC.NakiType.KAKAN:
                        if(Utility.IS_YAOCHU_HAI(naki[i].pai[0].paiNum)){
                            calc_fu += 8 * 2;
                        } else {
                            calc_fu += 8;
                        }
                        break;
                    case NORLATEC.NakiType.ANKAN:
                        if(Utility.IS_YAOCHU_HAI(naki[i].pai[0].paiNum)){
                            calc_fu += 16 * 2;
                        } else {
                            calc_fu += 16;
                        }
                        break;
                    default: break;
                }
            }
            return calc_fu;
        }

        bool ChkPaiNaki(PaiNum chk_pai_num, NORLATEC.NakiType type)
        {
            bool ret = false;
            // Chi is always false. Otherwise the first nb_naki sets are checked by type and first
            // tile; an upgraded pon carries type KAKAN, so ChkPaiNumNakiPon no longer finds it.
            if (type == NORLATEC.NakiType.CHI) return ret;

            for (int i = 0; i < nb_naki; i++)
            {
                if (naki[i].type != type) {
                    continue;
                }
                if (naki[i].pai[0].paiNum != chk_pai_num) {
                    continue;
                }
                ret = true;
                break;
            }

            return ret;
        }

        public bool ChkPaiNumNakiPon(PaiNum chk_pai_num)
        {
            return ChkPaiNaki(chk_pai_num, NORLATEC.NakiType.PON);
        }
        public bool ChkPaiNumNakiMinkan(PaiNum chk_pai_num)
        {
            return ChkPaiNaki(chk_pai_num, NORLATEC.NakiType.MINKAN);
        }
        public bool ChkPaiNumNakiAnkan(PaiNum chk_pai_num)
        {
            return ChkPaiNaki(chk_pai_num, NORLATEC.NakiType.ANKAN);
        }
        public bool ChkPaiNumNakiKakan(PaiNum chk_pai_num)
        {
            return ChkPaiNaki(chk_pai_num, NORLATEC.NakiType.KAKAN);
        }

        public int GetYaochuNum()
        {
            // Counts yaochu tiles among the concealed tiles and in every entry of all four naki
            // slots, not only the first nb_naki, unlike GetAllPaiList.
            int yaochu_num = 0;

            // 手牌に含まれる
            foreach(PaiData pai in pais)
            {
                if(Utility.IS_YAOCHU_HAI(pai.paiNum))
                {
                    yaochu_num++;
                }
            }

            // 鳴きに含まれる
            foreach(TehaiNaki naki_pai in naki)
            {
                foreach(PaiData pai in naki_pai.pai)
                {
                    if(Utility.IS_YAOCHU_HAI(pai.paiNum))
                    {
                        yaochu_num++;
                    }
                }
            }

            return yaochu_num;
        }
        
        /// <summary>
        /// All three flags start false, and SendRequestFlag always returns false.
        /// </summary>
        public class TehaiDebug
        {
            private bool _dbgSw = false;
            private bool _dbgReAction = false;
            private bool _dbgOpeEnable = false;

            public TehaiDebug(ref List<PaiData> src)
            {

            }

            public bool DbgSw { get { return _dbgSw; } }
            public bool DbgReAction { 
                get {return _dbgReAction;} 
                set {_dbgReAction = false; }
            }

            public bool DbgOpeEnable
            {
                get { return _dbgOpeEnable; }
                set { _dbgOpeEnable = false; }
            }

            public bool SendRequestFlag { get { return false; } }

            public void DebugPaiInput(string status)
            {
                
            }
        }
    }


}
