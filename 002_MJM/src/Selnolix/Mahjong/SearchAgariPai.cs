/*
 * Finds which tile ids would complete a hand of up to 13 tiles and returns 34 flags indexed by
 * tile id. SearchAgari counts the tiles and fills PaiIndex with the sorted distinct ids. It then
 * tries thirteen orphans, seven pairs and a brute-force split into one pair plus triplets and
 * runs. Each split leaves a residue that checAgari reads as a wait and marks in Agaripai. The
 * helpers read and write these two static arrays, so they only make sense during a SearchAgari
 * call, and each call assigns fresh arrays to both.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Selnolix.Mahjong
{
    /// <summary>
    /// 入力した13牌から、次に引いたら上がれる牌を検索
    /// </summary>
    public class SearchAgariPai
    {
        /// <summary>
        /// Distinct tile ids in the hand in ascending order, padded with 9999; every scan stops at
        /// the first entry &gt;= JanPai.TYPE_MAX.
        /// </summary>
        static int[]    PaiIndex;
        /// <summary>
        /// Holds one flag per tile id, true when drawing that id completes the hand; this is the
        /// array returned, and the next call assigns a new one rather than clearing it.
        /// </summary>
        static bool[]   Agaripai;

        static public bool[] SearchAgari( Pai[] check_pai )
        {
            //入力された牌を牌IDごとに何枚あるかにカウント
            int[]   seach_counter   = Enumerable.Repeat( 0, 34 ).ToArray();
            PaiIndex                = Enumerable.Repeat( 9999, 14 ).ToArray();
            Agaripai                = Enumerable.Repeat ( false, 34 ).ToArray();
            int paicount_type       = 0;
            foreach ( var pai in check_pai ) {
                // Blank tiles are skipped, so they count toward neither seach_counter nor
                // paicount_type.
                if ( pai.mPaiId != PaiId.BLANK_ID ) {
                    seach_counter[(int)pai.mPaiId]++;
                    // An id is appended only on its first copy, so paicount_type ends as the
                    // number of distinct ids.
                    if ( seach_counter[(int)pai.mPaiId] == 1 ) {
                        PaiIndex[paicount_type] = (int)pai.mPaiId;
                        paicount_type++;
                    }
                }
            }

            // Sorting moves the 9999 padding behind the real ids and puts the ids in ascending
            // order, so kotu and juntu take the lowest matching id first.
            Array.Sort( PaiIndex );

            int[]   chk_pai         = null;

            // Thirteen orphans needs at least 12 distinct ids. One copy of each terminal and honor
            // is removed, and blank_index keeps the last of them that had no copy.
            if ( paicount_type >= 12 ) {
                //13枚の中に么九牌を何種類使っているか
                chk_pai                 = (int[])seach_counter.Clone();
                int[]   jihai_ids       = {
                    (int)PaiId.TON,
                    (int)PaiId.NAN,
                    (int)PaiId.SHAH,
                    (int)PaiId.PE,
                    (int)PaiId.HAKU,
                    (int)PaiId.HATU,
                    (int)PaiId.CYUN,
                    
                    (int)PaiId.SOZU_1,
                    (int)PaiId.SOZU_9,
                    (int)PaiId.MANZU_1,
                    (int)PaiId.MANZU_9,
                    (int)PaiId.PINZU_1,
                    (int)PaiId.PINZU_9,
                };
                int blank_index = 0;
                foreach ( var jihai_id in jihai_ids ) {
                    if ( 0 < chk_pai[jihai_id] ) {
                        chk_pai[jihai_id]--;
                    } else {
                        blank_index = jihai_id;
                    }
                }
                int pai_num = GetResiduePai( chk_pai );
                // The hand fits when at most one tile is left and every leftover is among the
                // thirteen ids. Example: all thirteen once leaves 0, so all thirteen win; two TON
                // and no CYUN leaves one TON, so only CYUN wins.
                if ( pai_num <= 1 && jihai_ids.Sum( id => chk_pai[id] ) == pai_num ) {
                    if ( 0 == pai_num ) {
                        foreach ( var jihai_id in jihai_ids ) {
                            Agaripai[jihai_id] = true;
                        }
                    } else if ( 1 == pai_num ) {
                        Agaripai[blank_index] = true;
                    }

                    // A match returns at once; a failed check falls through to the searches below.
                    return Agaripai;
                }
            }

            //七対子チェック
            if ( paicount_type == 7 ) {
                //全ての組に対して対子を抜いていく
                chk_pai       = (int[])seach_counter.Clone();
                // With seven distinct ids, six pairs plus a single leave one tile after a pair is
                // taken from each, and checAgari marks that single id.
                for ( int i = 0; i < paicount_type; ++i ) {
                    toitu( chk_pai, i );
                }
                checAgari( chk_pai );
            }

            // i picks the pair and j <= k <= l pick where runs start in PaiIndex. Each combination
            // tries five splits, from four triplets down to four runs. A helper that finds nothing
            // leaves the counts as they are, so a split can end with fewer sets than it names.
            for ( int i = 0; i < paicount_type; ++i ) {
                for ( int j = 0; j < paicount_type; ++j ) {
                    for ( int k = j; k < paicount_type; ++k ) {
                        for ( int l = k; l < paicount_type; ++l ) {

                            //全ての組に対して対子を抜いていく
                            chk_pai       = (int[])seach_counter.Clone();
                            toitu( chk_pai, i );
                            kotu( chk_pai );

                            kotu( chk_pai );

                            kotu( chk_pai );

                            kotu( chk_pai );

                            checAgari( chk_pai );

                            chk_pai       = (int[])seach_counter.Clone();
                            toitu( chk_pai, i );
                            juntu( chk_pai, j );

                            kotu( chk_pai );

                            kotu( chk_pai );

                            kotu( chk_pai );

                            checAgari( chk_pai );

                            chk_pai       = (int[])seach_counter.Clone();
                            toitu( chk_pai, i );
                            juntu( chk_pai, j );
                            juntu( chk_pai, k );

                            kotu( chk_pai );

                            kotu( chk_pai );

                            checAgari( chk_pai );

                            chk_pai       = (int[])seach_counter.Clone();
                            toitu( chk_pai, i );
                            juntu( chk_pai, j );
                            juntu( chk_pai, k );
                            juntu( chk_pai, l );

                            kotu( chk_pai );

                            checAgari( chk_pai );

                            chk_pai       = (int[])seach_counter.Clone();
                            toitu( chk_pai, i );
                            juntu( chk_pai, j );
                            juntu( chk_pai, k );
                            juntu( chk_pai, l );

                            // The fourth run is searched from the first id rather than from a loop
                            // position.
                            juntu( chk_pai );

                            checAgari( chk_pai );
                        }
                    }
                }
            }

            //既に４枚使われているものをＮＧにする
            for ( int i = 0; i < Agaripai.Length; ++i ) {
                // The hand already holds four copies of this id, so it cannot be drawn, and the
                // flag is cleared even if a split marked it.
                if ( Agaripai[i] && ( 4 <= seach_counter[i] ) ) {
                    Agaripai[i]     = false;
                }
            }

            return Agaripai;
        }

        static void toitu( int[] pai, int index = 0 )
        {
            // index is a position in PaiIndex, not a tile id. A padding entry makes the call a
            // no-op, as does a count below 2.
            int pai_id = PaiIndex[index];
            if ( JanPai.TYPE_MAX <= pai_id ) {
                return;
            }
            if ( 2 <= pai[pai_id] ) {
                pai[pai_id] -= 2;
            }
        }

        static void kotu( int[] pai, int index = 0 )
        {
            // Removes one triplet from the first id at or after position index that holds three or
            // more, then stops.
            for ( int i = index; i < PaiIndex.Length; ++i ) {
                int pai_id = PaiIndex[i];
                if ( JanPai.TYPE_MAX <= pai_id ) {
                    break;
                }
                if ( 3 <= pai[pai_id] ) {
                    pai[pai_id] -= 3;
                    break;
                }
            }
        }

        static void juntu( int[] pai, int index = 0 )
        {
            for ( int i = index; i < PaiIndex.Length; ++i ) {
                int pai_id = PaiIndex[i];
                if ( JanPai.TYPE_MAX <= pai_id ) {
                    break;
                }
                // A run needs a suit id below TON whose position id % 9 is at most 6, so id+1 and
                // id+2 stay in the same block of nine; one copy of each of the three is removed.
                if ( pai_id < (int)PaiId.TON && pai_id % 9 < 7 && 0 < pai[pai_id] && pai[pai_id + 1] != 0 && pai[pai_id + 2] != 0 ) {
                    pai[pai_id]--;
                    pai[pai_id + 1]--;
                    pai[pai_id + 2]--;
                    break;
                }
            }
        }


        static void checAgari( int[] pai )
        {
            int pai_num = GetResiduePai( pai );
            // A residue above 2 means the split did not reach a wait, and nothing is marked.
            if ( pai_num <= 2 ) {
                if ( pai_num <= 1 ) {
                    // With one tile left, that id is a single wait; with zero left, nothing is
                    // marked.
                    foreach ( int pai_id in PaiIndex ) {
                        if ( JanPai.TYPE_MAX <= pai_id ) {
                            break;
                        }
                        if ( 0 < pai[pai_id] ) {
                            Agaripai[pai_id] = true;
                            break;
                        }
                    }
                } else {
                    foreach ( int pai_id in PaiIndex ) {
                        if ( JanPai.TYPE_MAX <= pai_id ) {
                            break;
                        }

                        // With two left, a pair marks its own id as a wait for a third copy.
                        if ( 2 == pai[pai_id] ) {
                            Agaripai[pai_id] = true;
                            break;
                        } else if ( pai_id < (int)PaiId.TON && pai_id % 9 < 8 && 0 < pai[pai_id] ) {
                            // Two neighbours in a suit wait on both ends, skipping any end outside
                            // the block. Example: positions 2 and 3 mark 1 and 4, positions 0 and
                            // 1 mark only 2, and positions 3 and 5 take the branch below and mark
                            // 4.
                            if ( 0 < pai[pai_id + 1] ) {
                                if ( pai_id % 9 != 0 ) {
                                    Agaripai[pai_id - 1] = true;
                                }
                                if ( pai_id % 9 != 7 ) {
                                    Agaripai[pai_id + 2] = true;
                                }
                                break;
                            } else if ( pai_id % 9 < 7 && 0 < pai[pai_id + 2] ) {
                                Agaripai[pai_id + 1] = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        static int GetResiduePai( int[] pai )
        {
            int pai_num = 0;
            // Only ids in PaiIndex are summed, which covers every tile left because the helpers
            // only ever subtract from counts.
            foreach ( int pai_id in PaiIndex ) {
                if ( JanPai.TYPE_MAX <= pai_id ) {
                    break;
                }
                pai_num += pai[pai_id];
            }

            return pai_num;
        }
    }
}
