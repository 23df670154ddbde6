/*
 * Holds two copies of one hand's win result, built from the same yaku result: one as scored, and
 * one with the han from ura dora removed, so callers can compare the mangan count and han with and
 * without ura dora. The constructor fills both copies from the result, then strips ura dora from
 * the second copy only. Getters read each copy, and setters let callers overwrite either copy's
 * mangan count. On riichi wins only, the stripping step counts each match between a revealed ura
 * dora tile and the concealed hand, the called melds and, on ron, the winning tile. It then
 * recomputes the mangan count from the reduced han and the unchanged fu under the active deflation
 * rule.
 */
using BribeVex;

namespace NORLATEC
{
    /// <summary>
    /// 雀温オニ用の和了情報クラス
    /// </summary>
    public class UanAgariInfo
    {
        /// <summary>
        /// 裏ドラあり時の和了データ
        /// </summary>
        private Data agari;

        /// <summary>
        /// 裏ドラなし時の和了データ
        /// </summary>
        private Data un_agari;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="in_result">役情報</param>
        public UanAgariInfo(Game.YakuDisplayParam.YakuAgariResult in_result)
        {
            // Both copies start cleared, so a null result leaves them at MN_NULL and zero han.
            agari = new Data();
            un_agari = new Data();

            agari.SetResult(in_result);
            un_agari.SetResult(in_result);
            // This must run after SetResult, because it subtracts from the han that SetResult
            // loaded; only the second copy gets it, so agari keeps the scored values.
            un_agari.MakeUraNashiAgari(in_result);
        }

        /// <summary>
        /// 裏ドラ有りで和了った時の満貫数を取得する
        /// </summary>
        /// <returns>満貫数</returns>
        public ManganNum getAgariManganNum()
        {
            return agari.Mangan_Num;
        }

        /// <summary>
        /// Only the with-ura copy's mangan count is replaced; its han stays as loaded.
        /// </summary>
        public void setAgariManganNum(ManganNum mn)
        {
            agari.Mangan_Num = mn;
        }

        /// <summary>
        /// 裏ドラ有りで和了った時の飜数を取得する
        /// </summary>
        /// <returns>飜数</returns>
        public int getAgariHan()
        {
            return agari.Han;
        }

        /// <summary>
        /// 裏ドラなしで和了った時の満貫数を取得する
        /// </summary>
        /// <returns>満貫数</returns>
        public ManganNum getUnAgariManganNum()
        {
            return un_agari.Mangan_Num;
        }

        public void setUnAgariManganNum(ManganNum mn)
        {
            un_agari.Mangan_Num = mn;
        }

        /// <summary>
        /// 裏ドラなしで和了った時の飜数を取得する
        /// </summary>
        /// <returns>飜数</returns>
        public int getUnAgariHan()
        {
            return un_agari.Han;
        }
        
        /// <summary>
        /// 和了データクラス
        /// </summary>
        private class Data
        {
            /// <summary>
            /// フィールド
            /// </summary>
            private ManganNum mangan_num;
            private int han;
            private int fu;
            /// <summary>
            /// Count of tile matches against ura dora found by MakeUraNashiAgari; Clear resets it
            /// to zero.
            /// </summary>
            private int nb_uradora;
            
            public Data()
            {
                Clear();
            }

            public ManganNum Mangan_Num
            {
                get { return mangan_num; }
                set { mangan_num = value; }
            }

            /// <summary>
            /// The han is read-only from outside; only SetResult and MakeUraNashiAgari change it.
            /// </summary>
            public int Han
            {
                get { return han; }
            }

            public void Clear()
            {
                mangan_num = ManganNum.MN_NULL;
                han = 0;
                fu = 0;
                nb_uradora = 0;
            }

            /// <summary>
            /// 役情報から和了データを作る
            /// </summary>
            /// <param name="in_result">役情報</param>
            public void SetResult(Game.YakuDisplayParam.YakuAgariResult in_result)
            {
                // A null result leaves the previous values untouched, including fu, which nothing
                // in this class recalculates.
                if (in_result != null)
                {
                    mangan_num = in_result.manganNum;
                    han = in_result.han;
                    fu = in_result.fu;
                }
            }
            
            /// <summary>
            /// 表示用の和了情報から雀温オニ用の和了データを作る(裏ドラ無しで和了)
            /// </summary>
            /// <param name="in_result">表示用の和了情報</param>
            public void MakeUraNashiAgari(Game.YakuDisplayParam.YakuAgariResult in_result)
            {
                if (in_result == null)
                {
                    return;
                }

                //リーチ和了時のみ裏ドラ加算
                if ((in_result.ura_dora != null) && (in_result.isReach == true))
                {
                    //表示した裏ドラと加算されたドラを比較し、一致数を取得
                    foreach (MJM.PaiNum ura_paiNum in in_result.ura_dora)
                    {
                        // Each tile is counted once for every matching ura entry, so if a tile
                        // number appears twice in ura_dora, each copy of it in the hand adds two.
                        foreach (MJM.PaiData tehai_pai in in_result.Tehai)
                        {
                            if (tehai_pai.paiNum == ura_paiNum)
                            {
                                ++nb_uradora;
                            }
                        }

                        foreach (MJM.TehaiNaki naki_tehai in in_result.naki)
                        {
                            foreach (MJM.PaiData pai in naki_tehai.pai)
                            {
                                if (pai.paiNum == ura_paiNum)
                                {
                                    ++nb_uradora;
                                }
                            }
                        }

                        //ロンした時は和了牌で裏ドラ判定
                        if (in_result.IsTsumo == false)
                        {
                            // On tsumo the winning tile is not checked here; only a ron win checks
                            // RonAgariPai.
                            if (in_result.RonAgariPai.paiNum == ura_paiNum)
                            {
                                ++nb_uradora;
                            }
                        }
                    }
                }

                //裏ドラ無し和了では再計算
                if (nb_uradora > 0)
                {
                    // Example: 4 han with one match gives 3 han, and the mangan count is redone
                    // for 3 han at the same fu.
                    han -= nb_uradora;
                    if (han <= 0)
                    {
                        // This is the fallback when removal leaves no han. For example, 2 han with
                        // 2 matches gives 0, so Clear and SetResult restore the original han, fu
                        // and mangan count and zero the match count, which makes this copy equal
                        // the with-ura copy.
                        Clear();
                        SetResult(in_result);
                    }
                    else
                    {
                        bool isDef = false; //デフレルールか？

                        //リプレイデフレ
                        if (SpAPI.IsReplayGSE())
                        {
                            // In replay, only the DEFLATION rule turns deflation on; every other
                            // listed rule and any unlisted value leaves it off.
                            switch (SpAPI.GetReplayRule())
                            {
                                case SpAPI.ReplayRule.DEFLATION:
                                    isDef = true;
                                    break;

                                case SpAPI.ReplayRule.MJ:
                                case SpAPI.ReplayRule.KUITAN_NASHI:
                                case SpAPI.ReplayRule.INFLATION:
                                case SpAPI.ReplayRule.CHIP:
                                case SpAPI.ReplayRule.WAREME:
                                case SpAPI.ReplayRule.DORA2:
                                case SpAPI.ReplayRule.AKA2:
                                case SpAPI.ReplayRule.AKA2DORA2:
                                case SpAPI.ReplayRule.IKKYOKU:
                                case SpAPI.ReplayRule.ZOUSHOKU:
                                case SpAPI.ReplayRule.M_LEAGUE:
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // Outside replay, the current game mode decides whether deflation
                            // applies.
                            isDef = MJM.GameModeUtil.IsDeflationRule();
                        }
                        
                        // The kazoe flag is also computed from the reduced han, together with the
                        // result's yakuman value, so a hand can drop out of kazoe once ura dora is
                        // removed.
                        mangan_num = Utility.GET_MANGAN_NUM(han, fu, isDef, Utility.IS_KAZOE_YAKUMAN(han, in_result.yakuman));
                    }
                }
            }
        }
    }
}
