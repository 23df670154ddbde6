/*
 * Keeps one seat's discarded tiles in a fixed 24-slot array, spawning a tile object on add and
 * placing the objects under the seat's discard layout anchor in rows of six. Slots fill from index
 * 0 upward, so the highest occupied index is the newest discard, and the offset lookups walk down
 * from index 23 with offset 0 as that newest tile. recalcTranslation lays out every row, while
 * setPastSutehaiFreezed followed by recalcFreezedTranslation marks older tiles as frozen and then
 * closes gaps in one chosen row. The motion, frozen and sideways flags on each slot decide which
 * objects the array getters return, and layout calls refresh touch areas when assist is enabled,
 * except for a cut-in instance.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ObjDisp {
	public class PaiSeatSUTEHAI {
		private const int DISP_SUTEHAI_MAX = 24; // 捨て牌の最大数
		/// <summary>
		/// Seat index used for the layout anchor lookup and compared with the reached seat in
		/// reqAssistMark_Genbutsu.
		/// </summary>
		private int m_seat;
		/// <summary>
		/// The array must exist before clear() runs, because clear() walks every slot; the cut-in
		/// flag picks the CUTIN_SPACE layout in add and the layout methods, and turns off
		/// touch-area handling.
		/// </summary>
		public PaiSeatSUTEHAI( int in_seat , bool in_is_for_cutin ) {
			//front の要素数の宣言はコンストラクタ内に記述しないとエラーになる
			front = new DispSutehai[ DISP_SUTEHAI_MAX ];
			m_seat = in_seat;
			m_is_for_cutin = in_is_for_cutin;
			clear();
		}
		/// <summary>
		/// Allocates no array and sets no seat.
		/// </summary>
		private PaiSeatSUTEHAI()
		{
		}

		//開始と同じタイミングで呼ばないと予測のつかない不具合が発生するので、注意
		public void clear()
		{
			//入れ替え前の古い牌のゲームオブジェクトが残っていると2重に動きがかかる
			for( int i = 0 ; i < DISP_SUTEHAI_MAX ; ++i ) {
				if( front[i] != null ) {
					// A slot whose object is already gone is only emptied, with nothing to
					// destroy.
					if( front[i].disp_pai.gobj != null ) {
						front[i].disp_pai.m_pai_touch.disableTouchArea();
						UnityEngine.Object.Destroy( front[i].disp_pai.gobj );
					}
					front[i] = null;
				}
			}
			// A cleared seat also leaves the sideways period.
			m_is_sideway_period = false;
		}

		//捨て牌追加
		public void add( MJM.PaiNum in_painum , bool in_is_sideways )
		{
			//すべて埋まってる時
			if( front[23] != null ) {
				return;
			}
			// next_idx ends as the lowest index of the trailing run of empty slots: with slots 0
			// to 4 filled the scan stops at 4 and gives 5, with all empty it gives 0, and an empty
			// slot below a filled one is not reused.
			int next_idx = -1;
			for( int i = 23 ; i >= 0 ; --i ) {
				if( front[i] != null ) {
					break;
				}
				next_idx = i;
			}

			if( next_idx == -1 ) {
				return;
			}

			GameObject spawned_pai = null;
			//分かりやすさの為、丸ごとコピー
			if( m_is_for_cutin ) {
				// The spawned object gets its place under the seat anchor only when
				// recalcTranslation runs.
				spawned_pai = PaiSpawner.spawn( in_painum , Posture.OPEN_FACE , DispConfig.LayoutID.CUTIN_SPACE );

			} else {
				spawned_pai = PaiSpawner.spawn( in_painum , Posture.OPEN_FACE , DispConfig.LayoutID.DEFAULT_SPACE );

			}
			// If spawning fails nothing is stored and the slot stays empty.
			if( spawned_pai == null ) {
				return;
			}
			DispPai obj = new DispPai( spawned_pai , in_painum , PaiUsage.USAGE_SUTEHAI );
			//捨て牌での生成時はリーチフラグをtrueにする
			obj.Status.SetReachFlag();

			//EX(鳴き赤ドラ) - 手動有効化が必要な牌はこのタイミングで
			if( PaiControlUtil.isPassiveDoraLitActive() ) {
				//鳴き赤ドラの有効化
				obj.IsDoraPai = PaiControlUtil.isDoraLitTarget( in_painum , true );
			}

			// The slot index is kept as the entry's id.
			front[next_idx] = new DispSutehai( obj , next_idx , in_is_sideways );
		}

		/// <summary>
		/// Takes the newest discard (highest occupied slot) out of the array without destroying its
		/// object and hands it to the caller; isStatic is cleared because recalcTranslation marks
		/// placed tiles static.
		/// </summary>
		public DispPai pickup_last_sutehai()
		{
			for( int i = 23 ; i >= 0 ; --i ) {
				if( front[i] != null ) {
					DispPai ret = front[i].disp_pai;
					ret.m_pai_touch.disableTouchArea();
					ret.gobj.isStatic = false;
					front[i] = null;
					return ret;
				}
			}
			return null;
		}

		//指定したオフセットの捨て牌ゲームオブジェクトを取得
		public GameObject get_last_sutehai_object( int count = 0 )
		{
			// count 0 is the newest occupied slot, 1 the one before it; empty slots are not
			// counted, and null comes back when count goes past the oldest.
			int cnt = 0;
			for( int i = 23 ; i >= 0 ; --i ) {
				if( front[i] != null ) {
					if( count != cnt ) {
						++cnt;
						continue;
					}
					return front[i].disp_pai.gobj;
				}
			}
			return null;
		}

		//いわゆる横捨て期間
		private bool m_is_sideway_period;
		/// <summary>
		/// The period flag is only stored; add takes sideways placement from its own argument, not
		/// from this flag.
		/// </summary>
		public void beginSidewayPeriod()
		{
			m_is_sideway_period = true;
		}
		public void endSidewayPeriod()
		{
			m_is_sideway_period = false;
		}
		public bool checkSidewayPeriod()
		{
			return m_is_sideway_period;
		}

		//横向き牌が存在するかチェック
		public bool isExistSidewayPai()
		{
			// Looks at every occupied slot, including entries whose object has been destroyed.
			for( int i = 23 ; i >= 0 ; --i ) {
				if( front[i] == null ) {
					continue;
				}
				if( front[i].m_is_sideways ) {
					return true;
				}
			}
			return false;
		}

		//位置の再計算
		public void recalcTranslation()
		{
			GameObject handle;
			if( m_is_for_cutin ) {
				handle = DispConfig.getLayoutSutehai( m_seat , DispConfig.LayoutID.CUTIN_SPACE );
			} else {
				handle = DispConfig.getLayoutSutehai( m_seat , DispConfig.LayoutID.DEFAULT_SPACE );
			}
			// Without an anchor for this seat nothing is moved and touch areas are left as they
			// were.
			if( handle == null ) {
				return;
			}

			Vector3 pai_size = DispConfig.getPaiSize();
			float pai_size_x = pai_size.x;
			float pai_size_z = pai_size.z;

			// Placement starts at the anchor origin raised half a tile height and runs toward
			// negative x, with each new row further along +z.
			Vector3 trans = new Vector3( 0.0f , pai_size.y*0.5f , 0.0f );

			Quaternion rot = Quaternion.Euler( 0.0f , 0.0f , 0.0f );
			Quaternion rot_90 = Quaternion.Euler( 0.0f , 90.0f , 0.0f );

			int column_sute_num = 0;

			for( int i = 0 ; i < DISP_SUTEHAI_MAX ; ++i ) {
				if( front[i] != null ) {
					GameObject go = front[i].disp_pai.gobj;
					if( go != null ) {
						go.transform.parent = handle.transform;
						//捨て牌の登録時で牌の向きが管理されているのでここで適用
						if( front[i].m_is_sideways ) {
							//横向き
							Vector3 new_trans = trans;
							// A sideways tile is centred half its depth from the slot edge instead
							// of half its width: with width 1 and depth 1.4 its centre sits at
							// trans.x - 0.2, and the cursor then moves 1.4 instead of 1.
							new_trans.x += pai_size_x;
							new_trans.x -= pai_size_x*0.5f + pai_size_z*0.5f;
							go.transform.localPosition = new_trans;
							go.transform.localRotation = rot_90;
							trans.x -= pai_size_z;
						} else {
							//通常
							go.transform.localPosition = trans;
							go.transform.localRotation = rot;
							trans.x -= pai_size_x;
						}
						go.transform.localScale = Vector3.one;

						// Placed tiles are marked static; pickup_last_sutehai clears this before
						// handing a tile out.
						go.isStatic = true;
					}
				} else {
					//nullの時はx方向だけ詰める
					trans.x -= pai_size_x;
				}

				// Rows wrap by slot count with empty slots included, so a gap still uses up a
				// place in its row.
				if( ( ++column_sute_num ) == 6 ) {
					column_sute_num = 0;
					trans.x = 0.0f;
					trans.z += pai_size_z;
				}
			}

			updateTouchArea();
		}

		//捨て牌凍結位置を再計算
		public float recalcFreezedTranslation( int in_sute_h )
		{
			// Re-packs only row in_sute_h: frozen tiles are laid from x 0 toward negative x at
			// their current z, and the unfrozen tiles after them are pushed toward +x by the
			// distance the last frozen tile moved, capped to stay 0.5 short of the frozen tiles'
			// lowest edge; that push is returned, or 0 when there is no anchor.
			GameObject handle;
			if( m_is_for_cutin ) {
				handle = DispConfig.getLayoutSutehai( m_seat , DispConfig.LayoutID.CUTIN_SPACE );
			} else {
				handle = DispConfig.getLayoutSutehai( m_seat , DispConfig.LayoutID.DEFAULT_SPACE );
			}
			if( handle == null ) {
				return 0.0f;
			}

			//牌のサイズを取得
			Vector3 pai_size = DispConfig.getPaiSize();
			float pai_size_x = pai_size.x;
			float pai_size_z = pai_size.z;

			//牌の初期位置
			Vector3 trans = new Vector3( 0.0f , pai_size.y*0.5f , 0.0f );

			//通常の牌向き
			Quaternion rot = Quaternion.Euler( 0.0f , 0.0f , 0.0f );
			//横向きの牌向き
			Quaternion rot_90 = Quaternion.Euler( 0.0f , 90.0f , 0.0f );

			int column_sute_num = 0;
			int column_sute_h = 0;

			//凍結の末尾までの距離
			float shift_total = 0.0f;

			//共通のシフト値
			float shift_com = 0.0f;

			//横向き牌削りフラグ
			bool is_need_sideway_offset = false;

			//初めの捨て牌の横向きの削り代測定の為の変数
			float first_sute_sideway_remover = 10000.0f;

			//捨て牌配置ループ
			for( int i = 0 ; i < DISP_SUTEHAI_MAX ; ++i ) {

				//捨て牌が無い場合は以下のチェックを素通りさせる為のcontinue
				if( front[i] == null ) {
					// These continues skip the row counter at the bottom, so unlike
					// recalcTranslation rows here count only slots holding an object.
					continue;
				}
				if( front[i].disp_pai == null ) {
					continue;
				}

				GameObject go = front[i].disp_pai.gobj;

				if( go == null ) {
					continue;
				}

				//行が変わったら位置を補正
				if( column_sute_num == 0 ) {
					//z座標の初期位置を合わせる
					trans.z = go.transform.localPosition.z;
				}

				//指定した高さの行からスタート
				if( column_sute_h == in_sute_h ) {

					if( front[i].m_is_freezed == true ) {
						go.transform.parent = handle.transform;

						Vector3 new_trans = trans;
						//捨て牌の登録時で牌の向きが管理されているのでここで適用
						if( front[i].m_is_sideways ) {
							//横向き
							new_trans.x += pai_size_x;
							new_trans.x -= pai_size_x*0.5f + pai_size_z*0.5f;

							trans = new_trans;

							// shift_com is how far this frozen tile moved in x; the last frozen
							// tile's value is the one later unfrozen tiles use.
							shift_com = trans.x - go.transform.localPosition.x;

							new_trans.z = go.transform.localPosition.z;
							go.transform.localPosition = new_trans;
							go.transform.localRotation = rot_90;

							// first_sute_sideway_remover keeps the smallest low-x edge among
							// placed frozen tiles; a positive shift_com needs a frozen tile first,
							// so its 10000 start is replaced before the cap uses it.
							first_sute_sideway_remover = Mathf.Min( trans.x - pai_size_z*0.5f , first_sute_sideway_remover );

							// Together with the +x offset above this moves the cursor by the tile
							// depth, as in recalcTranslation.
							trans.x -= pai_size_x*0.5f + pai_size_z*0.5f;
						} else {
							//通常

							shift_com = new_trans.x - go.transform.localPosition.x;

							new_trans.z = go.transform.localPosition.z;
							go.transform.localPosition = new_trans;
							go.transform.localRotation = rot;

							first_sute_sideway_remover = Mathf.Min( trans.x - pai_size_x*0.5f , first_sute_sideway_remover );

							trans.x -= pai_size_x;
						}
						go.transform.localScale = Vector3.one;

						go.isStatic = true;
					} else {

						//凍結牌の移動が発生していて、なおかつ初期化が終わっていない場合
						if( is_need_sideway_offset == false && shift_com > 0.0f ) {
							// Computed once, at the first unfrozen tile after frozen tiles moved
							// toward +x; later unfrozen tiles in the row reuse the same
							// shift_total.
							shift_total = shift_com;

							Vector3 new_trans = go.transform.localPosition;

							float sideway_limit;
							if( front[i].m_is_sideways ) {
								//初めて登場した牌が横牌だった場合
								sideway_limit = first_sute_sideway_remover - 0.5f - ( new_trans.x + pai_size_z*0.5f );
							} else {
								// Example: lowest frozen edge -3.0 and an unfrozen tile of width 1
								// centred at -5.0 give -3.0 - 0.5 - (-4.5) = 1.0, so the push is
								// capped at 1.0.
								sideway_limit = first_sute_sideway_remover - 0.5f - ( new_trans.x + pai_size_x*0.5f );
							}

							//移動量は凍結牌との隙間を超えないようにする
							shift_total = Mathf.Min( shift_total , sideway_limit );

							is_need_sideway_offset = true;
						}

						//牌のシフト
						if( shift_total > 0.0f ) {
							Vector3 translation = go.transform.localPosition;
							translation.x += shift_total;
							go.transform.localPosition = translation;
						}

						//trans値を更新
						if( front[i].m_is_sideways ) {
							//横牌の実際の原点
							trans.x = go.transform.localPosition.x + pai_size_z*0.5f + 0.5f;
						} else {
							//通常牌の実際の原点
							trans.x = go.transform.localPosition.x + pai_size_x*0.5f + 0.5f;
						}
					}
				}

				// Every six counted tiles x returns to 0, and z is re-read from the first tile of
				// the next row.
				if( ( ++column_sute_num ) == 6 ) {
					column_sute_num = 0;

					++column_sute_h;

					//軸を整える
					trans.x = 0.0f;
				}
			}

			updateTouchArea();

			//牌の削り代
			return shift_total;
		}

		/// <summary>
		/// Counts occupied slots even when their object is gone; getNumOfVisibleSutehai skips
		/// those.
		/// </summary>
		public int getNumOfSutehai()
		{
			int cnt = 0;
			foreach( DispSutehai sutehai in front ) {
				if( sutehai == null ) {
					continue;
				}
				++cnt;
			}
			return cnt;
		}
		public int getNumOfVisibleSutehai()
		{
			int cnt = 0;
			foreach( DispSutehai sutehai in front ) {
				if( sutehai == null ) {
					continue;
				}
				if( sutehai.disp_pai.gobj == null ) {
					continue;
				}
				++cnt;
			}
			return cnt;
		}
		/// <summary>
		/// This and the array getters below return entries in slot order, oldest first, skipping
		/// empty slots and destroyed objects.
		/// </summary>
		public DispPai[] getDispPaiArray()
		{
			List <DispPai> ret = new List <DispPai>();
			foreach( DispSutehai sutehai in front ) {
				if( sutehai == null ) {
					continue;
				}
				if( sutehai.disp_pai.gobj == null ) {
					continue;
				}
				ret.Add( sutehai.disp_pai );
			}
			return ret.ToArray();
		}
		public GameObject[] getGameObjectArray()
		{
			List <GameObject> ret = new List <GameObject>();
			foreach( DispSutehai sutehai in front ) {
				if( sutehai == null ) {
					continue;
				}
				if( sutehai.disp_pai.gobj == null ) {
					continue;
				}

				ret.Add( sutehai.disp_pai.gobj );
			}
			return ret.ToArray();
		}
		//モーション中の捨て牌のゲームオブジェクト
		public GameObject[] getGameObjectArray_InMotion()
		{
			List <GameObject> ret = new List <GameObject>();
			foreach( DispSutehai sutehai in front ) {
				if( sutehai == null ) {
					continue;
				}
				if( sutehai.disp_pai.gobj == null ) {
					continue;
				}
				if( sutehai.m_motion_now == false ) {
					continue;
				}

				ret.Add( sutehai.disp_pai.gobj );
			}
			return ret.ToArray();
		}
		//モーション中の牌を除く捨て牌のゲームオブジェクト
		public GameObject[] getGameObjectArray_WithoutMotion()
		{
			List <GameObject> ret = new List <GameObject>();
			foreach( DispSutehai sutehai in front ) {
				if( sutehai == null ) {
					continue;
				}
				if( sutehai.disp_pai.gobj == null ) {
					continue;
				}
				if( sutehai.m_motion_now == true ) {
					continue;
				}

				ret.Add( sutehai.disp_pai.gobj );
			}
			return ret.ToArray();
		}
		//公開していい牌候補のみのゲームオブジェクト
		public GameObject[] getGameObjectArray_MotionCandidate()
		{
			List <GameObject> ret = new List <GameObject>();
			foreach( DispSutehai sutehai in front ) {
				if( sutehai == null ) {
					continue;
				}
				if( sutehai.disp_pai.gobj == null ) {
					continue;
				}
				// Frozen tiles and tiles in motion are left out.
				if( sutehai.m_is_freezed == true ) {
					continue;
				}
				if( sutehai.m_motion_now == true ) {
					continue;
				}

				ret.Add( sutehai.disp_pai.gobj );
			}
			return ret.ToArray();
		}
		//凍結している牌の配列
		public GameObject[] getGameObjectArray_Freezed()
		{
			List <GameObject> ret = new List <GameObject>();
			foreach( DispSutehai sutehai in front ) {
				if( sutehai == null ) {
					continue;
				}
				if( sutehai.disp_pai.gobj == null ) {
					continue;
				}
				if( sutehai.m_is_freezed == false ) {
					continue;
				}

				ret.Add( sutehai.disp_pai.gobj );
			}
			return ret.ToArray();
		}

		//モーション中の牌がある場合は最後の牌を除いた捨て牌のゲームオブジェクト
		public GameObject[] getGameObjectArray_ForShadow()
		{
			GameObject[] ret_go;
			bool is_ok_locate_prefab = false;
			List <GameObject> ret = new List <GameObject>();

			foreach( DispSutehai sutehai in front ) {
				if( sutehai == null ) {
					continue;
				}
				if( sutehai.disp_pai.gobj == null ) {
					continue;
				}
				if( sutehai.m_motion_now == true ) {
					is_ok_locate_prefab = true;
				}
				ret.Add( sutehai.disp_pai.gobj );
			}

			// When any tile is in motion the last collected object is dropped, which is the newest
			// visible tile and not necessarily the one flagged as moving.
			if( is_ok_locate_prefab ) {
				ret.RemoveAt( ret.Count - 1 );
			}
			ret_go = ret.ToArray();

			return ret_go;
		}

		/// <summary>
		/// Offset 0 is the newest slot with a live object; only such slots are counted, and null
		/// comes back past the oldest.
		/// </summary>
		public DispPai getPastSutehai( int in_offset = 0 )
		{
			int cnt = 0;
			for( int i = 23 ; i >= 0 ; --i ) {
				if( front[i] == null ) {
					continue;
				}
				if( front[i].disp_pai.gobj == null ) {
					continue;
				}
				if( cnt == in_offset ) {
					return front[i].disp_pai;
				}
				++cnt;
			}
			return null;
		}

		//指定した番目の牌は横向きか
		public bool isPastSutehaiLocatedSideways( int in_offset = 0 )
		{
			// Same walk as getPastSutehai; an out-of-range offset also yields false.
			int cnt = 0;
			for( int i = 23 ; i >= 0 ; --i ) {
				if( front[i] == null ) {
					continue;
				}
				if( front[i].disp_pai.gobj == null ) {
					continue;
				}
				if( cnt == in_offset ) {
					return front[i].m_is_sideways;
				}
				++cnt;
			}
			return false;
		}

		/// <summary>
		/// Unlike getPastSutehai this offset counts occupied slots even if their object is gone, so
		/// the same offset can reach a different tile after an object is destroyed; an out-of-range
		/// offset changes nothing.
		/// </summary>
		public void setPastSutehaiMotionFlag( int in_offset = 0 , bool in_flag = true )
		{
			int cnt = 0;
			for( int i = 23 ; i >= 0 ; --i ) {
				if( front[i] == null ) {
					continue;
				}
				if( cnt == in_offset ) {
					front[i].m_motion_now = in_flag;
				}
				++cnt;
			}
		}

		public void clearPastSutehaiMotionFlag()
		{
			for( int i = 0 ; i < DISP_SUTEHAI_MAX ; ++i ) {
				if( front[i] == null ) {
					continue;
				}
				front[i].m_motion_now = false;
			}
		}

		/// <summary>
		/// Freezes every slot with a live object except the highest-index one, the latest discard,
		/// so a single visible tile ends unfrozen; flags already set on other slots are left as
		/// they are.
		/// </summary>
		public void setPastSutehaiFreezed()
		{
			//最後に捨てられた捨て牌を特定
			int top_valid_sute_index = -1;
			for( int i = 0 ; i < DISP_SUTEHAI_MAX ; ++i ) {
				if( front[i] == null ) {
					continue;
				}
				if( front[i].disp_pai.gobj == null ) {
					continue;
				}
				//凍結フラグを立てる
				front[i].m_is_freezed = true;

				//最後に捨てられた捨て牌を特定
				top_valid_sute_index = i;
			}

			//先頭の捨て牌だけが凍結しないように
			if( top_valid_sute_index != -1 ) {
				front[top_valid_sute_index].m_is_freezed = false;
			}
		}

		/// <summary>
		/// Skipped for cut-in instances and when assist is off; otherwise an enabled area is
		/// resized to the current object and a disabled one is enabled.
		/// </summary>
		public void updateTouchArea()
		{
			if( m_is_for_cutin ) {
				return;
			}

			if( DispConfig.checkAssistEnable() ) {
				for( int i = 0 ; i < DISP_SUTEHAI_MAX ; ++i ) {
					if( front[i] == null ) {
						continue;
					}
					DispPai target = front[i].disp_pai;
					if( target == null ) {
						continue;
					}
					if( target.gobj == null ) {
						continue;
					}
					PaiTouchArea touch = target.m_pai_touch;
					if( touch.isTouchAreaEnable() ) {
						touch.resizeTouchArea( target.gobj , null );
					} else {
						touch.enableTouchArea( target.gobj , null , null , null , null , null );
					}
				}
			}
		}

		/// <summary>
		/// Passes the SAME_PAI assist type and the tile's number to each visible tile's touch area,
		/// with the same cut-in and assist checks as updateTouchArea.
		/// </summary>
		public void OnUpdate()
		{
			if( m_is_for_cutin ) {
				return;
			}

			//通常アシスト対象を増やすのはこちら
			if( DispConfig.checkAssistEnable() ) {
				for( int i = 0 ; i < DISP_SUTEHAI_MAX ; ++i ) {
					if( front[i] == null ) {
						continue;
					}
					DispPai target = front[i].disp_pai;
					if( target == null ) {
						continue;
					}
					if( target.gobj == null ) {
						continue;
					}
					PaiTouchArea touch = target.m_pai_touch;

					touch.OnUpdate_WithAssist( new PaiTouchArea.AssistType[]{ PaiTouchArea.AssistType.SAME_PAI } , target.painum );

				}
			}
		}



		/// <summary>
		/// Marks every visible tile when this seat is the reached seat, otherwise only tiles whose
		/// status carries that seat's reach flag; tiles already marked are returned again.
		/// </summary>
		public System.Collections.Generic.List<DispPai> reqAssistMark_Genbutsu( int in_reached_seat )
		{
			System.Collections.Generic.List<DispPai> changed_pai_list = new System.Collections.Generic.List<DispPai>();

			DispPai[] dpai_list = getDispPaiArray();

			foreach( DispPai disp_pai in dpai_list ) {
				//リーチをかけたseatか、そのseatのリーチ宣言された牌に対するフラグ
				if( m_seat == in_reached_seat || disp_pai.Status.GetReachFlag( in_reached_seat ) ) {
					disp_pai.IsGenbutsu = true;
					changed_pai_list.Add( disp_pai );
				}
			}

			return changed_pai_list;
		}

		/// <summary>
		/// Index is discard order with 0 the oldest; null marks an empty slot.
		/// </summary>
		private DispSutehai[] front;
		private bool m_is_for_cutin;
		/// <summary>
		/// Per-slot record of the tile, its slot index and the sideways, in-motion and frozen flags
		/// read by the layout and getter methods.
		/// </summary>
		private class DispSutehai {
			public DispPai disp_pai;
			public int id;
			public bool m_is_sideways;
			public bool m_motion_now;
			public bool m_is_freezed;
			public DispSutehai( DispPai in_dpai , int in_id , bool in_is_sideways ) {
				disp_pai = in_dpai;
				id = in_id;
				m_is_sideways = in_is_sideways;
				m_motion_now = false;
				m_is_freezed = false;
			}
			private DispSutehai()
			{
			}
		}
	}
}
