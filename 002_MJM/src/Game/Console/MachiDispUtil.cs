/*
 * Builds the wait-tile display data for the player's discard choices. createMachiList walks each
 * discard candidate in a ShantenWork and decides whether that discard leaves the hand furiten. It
 * fills a MachiOnSutehai with the candidate's tsumo, ron and no-yaku waits, then finalizes it.
 * getMachiOnSutehai later looks an entry up by its discard tile, and createMachihaiListForDisp
 * separately reduces a tile list to sorted, unique values with red fives removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MJM;
using NORLATEC;

// 描画用(待ち一覧
namespace Game.Console
{
	/// <summary>
	/// 待ちのDispタイプ
	/// </summary>
	public class DispMachi
	{
		public enum Type
		{
			NONE,
			DEFAULT,		// 青字
			TSUMO_ONLY,		// 赤字
			YAKUNASHI,		// 灰字
		};

		public MJM.PaiNum m_painum;
		public Type m_type;

		public DispMachi( MJM.PaiNum in_painum, Type in_type )
		{
			m_painum = in_painum;
			m_type = in_type;
		}
	}

	public class MachiDispUtil
	{
		/// <summary>
		/// Red fives are mapped to their plain value before the duplicate check, so a red five and
		/// a normal five collapse into one entry. The result is sorted by PaiNum's enum order, and
		/// an empty input gives an empty list.
		/// </summary>
		public static List<PaiNum> createMachihaiListForDisp( List<PaiNum> in_src_list )
		{
			List<PaiNum> new_list = new List<PaiNum>();

			foreach( PaiNum paiNum in in_src_list ) {
				PaiNum work_num = ObjDisp.PaiControlUtil.getPaiNumWithoutRED5( paiNum );		// 以降全部赤ドラ除去

				if( !new_list.Contains( work_num ) ) {
					new_list.Add( work_num );
				}
			}
			new_list.Sort();

			return new_list;
		}

		static public List<MachiOnSutehai> createMachiList( Game.Player.PlayerBase in_player, ShantenWork in_shanten_work, bool in_is_reached, bool in_is_after_dahai = false )
		{
			List<MachiOnSutehai> list = new List<MachiOnSutehai>();

			bool is_must_tsumo = in_player.tehai.IsTumoPaiContain();		// ツモ牌が1枚でもある場合ロンができない

			// Only a shanten of zero or less produces entries; any higher value returns the empty
			// list.
			if( in_shanten_work.shanten > 0 ) {						// シャンテン出来なかった物はDisp情報に入らない
				return list;
			}
			for( int i = 0; i < in_shanten_work.apb.Count; ++i ) {						// 捨て牌
				AgariPatternBase apb = in_shanten_work.apb[i];
				
				// When in_is_after_dahai is true, neither the empty-discard skip nor the kuikae
				// skip applies, so every candidate in apb gets an entry.
				if( !in_is_after_dahai ){
					if( apb.amari_pai.paiNum == PaiNum.PN_NULL ) {
						continue;
					}
					if( is_must_tsumo && in_player.tehai.KuikaeCheck( apb.amari_pai ) ) {	// ロンが出来ない間は喰い替えならそもそも表示しない
						continue;
					}
				}

				MJM.PaiNum   sutehai = ObjDisp.ObjDispUtil.getPaiNum( apb.amari_pai );

				MachiOnSutehai machi_on_sutehai = new MachiOnSutehai( sutehai );

				// 同巡見逃し対応
				// 捨て牌に対する待ち一覧を見て、自分の捨て牌と一緒の待ちがあったら注意
				bool is_furitenn = false;
				// A discard is marked furiten in three cases: any pattern is flagged furiten; ron
				// is impossible and a wait equals the discard itself; or the board reports furiten
				// for any wait. The first hit ends the search.
				foreach( AgariPattern pattern in apb.all ) {
					if( pattern.result.furiten ) {							// 同巡フリテン
						is_furitenn = true;
						break;
					}

					if( is_must_tsumo ) {									// ロン不可能の中で待ち牌自信が捨て牌の場合
						foreach( PaiNum paiNum in pattern.machi_pai ) {
							if( paiNum == sutehai ) {		// 待ち牌に捨て牌が含まれている場合
								is_furitenn = true;
								break;
							}
						}

						if( is_furitenn ) {
							break;
						}
					}

					foreach( PaiNum machi in pattern.machi_pai ) {
						if( in_player.bakyou.ChkFuriten_ForMachiDisp( machi ) ) {
							is_furitenn = true;
							break;
						}
					}
					if( is_furitenn ) {
						break;
					}
				}

				if( is_furitenn ) {
					machi_on_sutehai.setFuriten();
				}

				// Before riichi, waits with no yaku are kept in their own list. finalize later
				// shows them only when no tsumo or ron result covers the same tile.
				if( !in_is_reached ) {
					List<PaiNum> yakunashi_machi = apb.GetYakuNashiMachiList();
					machi_on_sutehai.addYakuNashiMachihai( yakunashi_machi );
				}

				for( int i_tsumo = 0; i_tsumo < apb.tumo.Count; ++i_tsumo ) {
					if( !in_is_reached ) {
						if( isYakunashi( apb.tumo[i_tsumo].result) ) {		// 役が無い場合リーチがかけられないので表示しない
							continue;
						}
					}
					machi_on_sutehai.addTsumoMachihai( apb.tumo[i_tsumo].machi_pai );
				}
				for( int i_ron = 0; i_ron < apb.ron.Count; ++i_ron ) {
					if( !in_is_reached ) {
						if( isYakunashi( apb.ron[i_ron].result ) ) {		// 役が無い場合リーチがかけられないので表示しない
							continue;
						}
					}
					machi_on_sutehai.addRonMachihai( apb.ron[i_ron].machi_pai );
				}

				machi_on_sutehai.finalize();

				list.Add( machi_on_sutehai );
			}

			return list;
		}

		/// <summary>
		/// Returns true when every yaku in the result is haitei, houtei, rinshan or dora, and also
		/// when nb_yaku is zero. For example, haitei plus dora gives true, while any other yaku
		/// makes it return false at that entry.
		/// </summary>
		static bool isYakunashi( AgariResult in_result )
		{
			for( int i = 0; i < in_result.nb_yaku; ++i ) {
				AgariYaku yaku = in_result.yaku[i];
				switch( yaku.yaku ) {
					case YakuName.YN_HAITEI:
					case YakuName.YN_HOUTEI:
					case YakuName.YN_RINSHAN:
					case YakuName.YN_DORA:		// ドラのみ 
						break;
					default:
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the first entry whose discard matches. When none matches, it returns a fresh,
		/// cleared instance that is not added to the list, so callers always get a non-null object.
		/// </summary>
		public static MachiOnSutehai getMachiOnSutehai( List<MachiOnSutehai> in_list, MJM.PaiNum in_sutehai )
		{
			var query = from n in in_list
						where n.Sutehai == in_sutehai
						select n;

			var ret_list = query.ToList();
			if( ret_list.Count < 1 ) {

				MachiOnSutehai machi = new MachiOnSutehai( in_sutehai );

				machi.clear();
				return machi;
			}
				
			return ret_list[0];
		}
	}
}
