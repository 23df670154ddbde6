/*
 * Lays out and drives a row of up to Tehai.TehaiMax Tehai2D slots under one root GameObject, in a
 * discard mode or a naki-selection mode. New contents arrive through setArray, setTehaiFromMJM or
 * addTsumohai, and all of them go through setArrayInner. That method positions each pai, reparents
 * it under the root and, for GAME_CONSOLE usage, wires the touch callbacks. Touches are routed by
 * mode and slot state: a first touch pops a pai up and may request a machi window, and a touch on
 * the popped pai discards it through discardTehai and OnDecidePai. In naki mode, touches narrow
 * two index-aligned selection lists until getFinalNakiSelection can answer, while update runs per
 * frame for touch assist, pending machi requests and rescaling.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Linq;
using ObjDisp;
using Game.Player;
using PlayerBase = Game.Player.PlayerBase;
using MJM;
using NORLATEC;
using DraveBex;
using AEU = DraveBex;

namespace Game.Console
{
	public class TehaiArea2D
	{
		/// <summary>
		/// DEFAULT routes a touch on a resting slot to pop-up and discard handling; NAKI_SELECT
		/// routes it to naki selection and keeps the naki lists alive.
		/// </summary>
		public enum Mode
		{
			DEFAULT,
			NAKI_SELECT
		}


		/// <summary>
		/// GAME_CONSOLE adds balloons, a 16-unit resting offset, touch areas, the base plate and
		/// pop-up handling. DISP_ONLY only lays pai out through setTehaiForDispOnly.
		/// </summary>
		public enum Usage
		{
			GAME_CONSOLE,
			DISP_ONLY
		}


		private Usage m_usage = Usage.GAME_CONSOLE;
		private Mode m_mode = Mode.DEFAULT;
		/// <summary>
		/// Replaced by the constructor with TehaiMax filled slots. The shown code clears slots but
		/// never replaces them, so index i keeps meaning the i-th laid-out position.
		/// </summary>
		private Tehai2D[] m_front = new Tehai2D[Tehai.TehaiMax];
		/// <summary>
		/// Index of the popped-up slot waiting for a second touch, or TEHAI_SELECT_ID_NONE.
		/// resetCursor clears it, and setArrayInner pops that slot again after a relayout.
		/// </summary>
		private int m_sute_cursor;
		private GameObject m_root_gobj;
		/// <summary>
		/// Created by reqTehaiBase only for GAME_CONSOLE; while it is null, the height getters
		/// return 0.
		/// </summary>
		private TehaiAreaBasePlate m_area_base;
		private AEU.SpriteBase m_rainbow_effect;
		private TehaiBalloon[] m_balloon;

		/// <summary>
		/// Resting y of every pai. popUp adds 20 to it and selectAsNakihai adds 20% of the default
		/// pai height.
		/// </summary>
		private float m_tehai_ofs_y;
		/// <summary>
		/// Last safe-area size applied by update. It starts at zero, so the first landscape update
		/// with a non-zero safe area computes the scale.
		/// </summary>
		private Vector2 m_safe_area_size;
		private Vector2 m_base_scale;
		private bool m_is_seat0_active;
		/// <summary>
		/// Touch padding for ordinary slots: 20 units above and below and none at the sides (left,
		/// right, top, bottom order).
		/// </summary>
		RectOffset m_tehai_touch_rect_offset = new RectOffset (0, 0, 20, 20);

		/// <summary>
		/// Struck-out working list: removePaiFromReactionNakiSelections sets chosen pai to PN_NULL
		/// here, and calcNakiUnselection reads it to decide which slots stay selectable.
		/// </summary>
		private List<GameConsole.NakiSelection> m_naki_selections;
		/// <summary>
		/// Built in the same loop as m_naki_selections and pruned at the same indexes, so entry i
		/// matches in both. Only this list is returned by getFinalNakiSelection.
		/// </summary>
		private List<GameConsole.NakiSelection> m_naki_selections_original;

		private List<MachiOnSutehai> m_machi_on_sutehai_list;
		/// <summary>
		/// Pai whose machi calcMachiRequest should look up. PN_NULL means nothing is pending.
		/// </summary>
		private PaiNum m_machi_calc_pai;
		private bool m_is_machi_calc_pai_tsumogiri;
		/// <summary>
		/// Set by a pop-up or by requestMachiWindowOnPoppedTehai. calcMachiRequest consumes it, so
		/// each request opens the window at most once.
		/// </summary>
		private bool m_is_disp_machi_requested;
		private bool m_is_approaching_think_time_out; ///<制限時間終了に近づいているか

		public readonly static int TEHAI_SELECT_ID_NONE = -1;

		/// <summary>
		/// Called by discardTehai with the slot index and the pai to send, and only when seat 0 has
		/// a player with a tehai.
		/// </summary>
		public Action<int, PaiData> OnDecidePai;

		/// <summary>
		/// Blocks construction without a Usage.
		/// </summary>
		private TehaiArea2D ()
		{
		}

		/// <summary>
		/// Every slot gets an empty Tehai2D here, so later code can index m_front without creating
		/// entries. The root object is created for both usages.
		/// </summary>
		public TehaiArea2D (Usage in_usage)
		{
			m_usage = in_usage;
			m_mode = Mode.DEFAULT;
			m_front = new Tehai2D[Tehai.TehaiMax];
			for( int i = 0; i < Tehai.TehaiMax; ++i ){
				m_front[i] = new Tehai2D();
			}

			m_sute_cursor = TEHAI_SELECT_ID_NONE;
			if( m_usage == Usage.GAME_CONSOLE ){
				m_tehai_ofs_y = 16.0f;
				createBalloons();
			} else {
				m_tehai_ofs_y = 0.0f;
			}
			m_base_scale = Vector2.one;
			m_safe_area_size = Vector2.zero;

			// Anchored bottom-left. setArrayInner reparents pai under it, and update rescales and
			// recentres it.
			m_root_gobj = GameConsole.createChildGameObject( "TEHAI_ROOT", LayoutBase.BOTTOM_LEFT );
			m_is_seat0_active = false;

			enableDahai = false;
			hasTsumohai = false;
			
			m_naki_selections = new List<GameConsole.NakiSelection> ();
			m_naki_selections_original = new List<GameConsole.NakiSelection> ();
			m_machi_on_sutehai_list = new List<MachiOnSutehai> ();
			// No target yet, so calcMachiRequest returns early until a pai is popped.
			clearMachiCalcTargetPai ();
			m_is_disp_machi_requested = false;
			this.ForbidTsumohaiMachiDisp = false;
		}

		/// <summary>
		/// Gates the discard on the second touch, machi target updates and calcMachiRequest.
		/// Outside reach, the first-touch pop-up does not check it.
		/// </summary>
		public bool enableDahai { get; set; } ///<自分の捨て牌操作ができるかどうか

		// MachiOnSutehaiは捨て牌エフェクトの表示状態ももっているので、手牌面クラスで保持するのは本来の責務外
		// ※捨て牌デモへの対応を入れるためにやむなくここで保持
		public List<MachiOnSutehai> MachiOnSutehaiList
		{
			get { return m_machi_on_sutehai_list; }
			set { m_machi_on_sutehai_list = value; }
		}

		/// <summary>
		/// 待ち計算を行う牌、手牌内のINDEX、該当の牌がツモ切りかのセット
		/// </summary>
		private void updateMachiCalcTargetPai (PaiNum in_painum, int in_id, bool in_is_reserved_pop = false)
		{
			m_machi_calc_pai = in_painum;
			m_is_machi_calc_pai_tsumogiri = false;
			
			// Tsumogiri is flagged only when discards are allowed and in_id is the last index of
			// the reference tehai. For example, with 14 pai, in_id 13 is tsumogiri.
			if(enableDahai) {
				Tehai my_tehai = DispManager.getMyRefPlayerTehai();
				if (my_tehai != null) {
					if (in_id == (my_tehai.Count - 1)) {
						m_is_machi_calc_pai_tsumogiri = true;
					}
					else if (my_tehai.IsReach == 0) {
						if (in_is_reserved_pop == false) {
							//予約ポップでない場合はツモ牌の待ち表示禁止を解除する
							this.ForbidTsumohaiMachiDisp = false;
						}
					}
				}
			}
		}
		private void clearMachiCalcTargetPai ()
		{
			m_machi_calc_pai = PaiNum.PN_NULL;
			m_is_machi_calc_pai_tsumogiri = false;
		}
		private PaiNum getMachiCalcTargetPai ()
		{
			return m_machi_calc_pai;
		}
		private bool isMachiCalcTargetPaiTsumogiri ()
		{
			return m_is_machi_calc_pai_tsumogiri;
		}
		/// <summary>
		/// ツモ牌を対象にした待ち計算表示を禁止するか
		/// </summary>
		/// <value><c>true</c> if forbid tsumohai machi disp; otherwise, <c>false</c>.</value>
		public bool ForbidTsumohaiMachiDisp { get; set; }

		/// <summary>
		/// Ignored while already in NAKI_SELECT, so a running selection is not overwritten.
		/// resetCursor runs first so that no discard pop-up survives into naki mode.
		/// </summary>
		public void reqNakiselMode( List<GameConsole.NakiSelection> in_naki_selections )
		{
			if( m_mode == Mode.NAKI_SELECT ){ return; }
			
			resetCursor();
			m_mode = Mode.NAKI_SELECT;
			if(m_naki_selections == null) {
				m_naki_selections = new List<GameConsole.NakiSelection>();
			}
			m_naki_selections.Clear();
			if(m_naki_selections_original == null) {
				m_naki_selections_original = new List<GameConsole.NakiSelection>();
			}
			m_naki_selections_original.Clear();
			// Builds two new NakiSelection objects per entry from the same type and pattern, one
			// for each list, which keeps the lists index-aligned.
			for(int i = 0; i < in_naki_selections.Count; ++i) {
				GameConsole.NakiSelection selection = in_naki_selections[i];
				GameConsole.NakiSelection copied = new GameConsole.NakiSelection(selection.m_naki_type, selection.m_pattern);
				this.m_naki_selections.Add(copied);
				
				GameConsole.NakiSelection copied2 = new GameConsole.NakiSelection(selection.m_naki_type, selection.m_pattern);
				this.m_naki_selections_original.Add(copied2);
			}
			
			// The last sutehai's pai is struck out of the PON, CHI and MINKAN patterns before the
			// slots are marked. That pai alone therefore does not keep a matching slot selectable.
			PaiNum pai_num = DispManager.getLastSutehaiPaiNum();
			removePaiFromReactionNakiSelections(m_naki_selections, pai_num);
			calcNakiUnselection();
		}


		public bool isNakiselMode()
		{
			if( m_mode == Mode.NAKI_SELECT ){ return true; }
			return false;
		}

		/// <summary>
		/// In each pattern of the given type, only the first pai equal to in_painum is set to
		/// PN_NULL, written into the pattern's PaiData array in place. A PON pattern of three equal
		/// pai therefore loses one and keeps two.
		/// </summary>
		private void removePaiFromNakiSelectionsInner(List<GameConsole.NakiSelection> in_list, NakiType in_naki_type, PaiNum in_painum)
		{
			for(int i = 0; i < in_list.Count; ++i) {
				if(in_list[i].m_naki_type != in_naki_type) {
					continue;
				}
				
				MJM.PaiData[] paiList = in_list[i].m_pattern.pai;
				for(int j = 0; j < paiList.Length; ++j) {
					if(ObjDispUtil.getPaiNum(paiList[j]) == in_painum) {
						paiList[j].paiNum = PaiNum.PN_NULL;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Pai in patterns of any other naki type are left as they are.
		/// </summary>
		private void removePaiFromReactionNakiSelections(List<GameConsole.NakiSelection> in_list, PaiNum in_painum)
		{
			removePaiFromNakiSelectionsInner(in_list, NakiType.PON, in_painum);
			removePaiFromNakiSelectionsInner(in_list, NakiType.CHI, in_painum);
			removePaiFromNakiSelectionsInner(in_list, NakiType.MINKAN, in_painum);
		}

		/// <summary>
		/// 鳴きの対象にならなかった牌を判定し、鳴きの対象外の牌にする
		/// </summary>
		public void calcNakiUnselection()
		{
			if( m_mode != Mode.NAKI_SELECT ){ return; }

			// 各牌が鳴き対象かどうか
			int[] state = new int[42];
			
			for(int i = 0; i < 42; ++i) {
				state[i] = 0;
			}
			
			for(int i = 0; i < m_naki_selections.Count; ++i) {
				PaiData[] paiList = m_naki_selections[i].m_pattern.pai;
				for(int j = 0; j < paiList.Length; ++j) {
					state[(int)ObjDispUtil.getPaiNum(paiList[j])] = 1;
				}
			}
			
			for(int i = 0; i < Tehai.TehaiMax; ++i) {
				
				if( m_front[i] == null ){ continue; }
				if( m_front[i].m_pai == null ){ continue; }
				
				if( m_front[i].m_state == Tehai2D.State.SELECTED || m_front[i].m_state == Tehai2D.State.UNSELECTED ){
					continue;
				}
				
				PaiNum pai = m_front[i].m_pai.getPaiNum();
				if( state[(int)pai] == 0 ){
					// 鳴いてはいけない！
					unselectAsNakihai( m_front[i] );
				}
			}
		}

		/// <summary>
		/// 鳴きの対象牌を厳密に判定し、それ以外の牌の選択肢を潰す
		/// </summary>
		public void calcOnNakiSelection(PaiNum in_selected_pai)
		{
			if( m_mode != Mode.NAKI_SELECT ){ return; }

			for(int i = m_naki_selections.Count - 1; i >= 0; --i) {
				
				if(m_naki_selections.Count == 1) {
					break;
				}
				
				bool erase = false;
				PaiData[] paiArray = this.m_naki_selections[i].m_pattern.pai;
				for(int j = 0; j < paiArray.Length; ++j) {
					if(ObjDispUtil.getPaiNum(paiArray[j]) == in_selected_pai) {
						erase = true;
						break;
					}
				}

				if(erase == false) {
					this.m_naki_selections.RemoveAt(i);
					this.m_naki_selections_original.RemoveAt(i);
				}
			}
			
			removePaiFromReactionNakiSelections(this.m_naki_selections, in_selected_pai);
			
			calcNakiUnselection();
		}

		/// <summary>
		/// 鳴きの選択を決める
		/// </summary>
		public GameConsole.NakiSelection getFinalNakiSelection(bool is_timeout)
		{
			if( m_mode != Mode.NAKI_SELECT ){ return null; }

			if(m_naki_selections_original == null) {
				return null;
			}

			if(m_naki_selections_original.Count < 1) {
				return null;
			}

			if(!is_timeout && m_naki_selections_original.Count > 1) {
				return null;
			}

			return m_naki_selections_original[0];
		}

		/// <summary>
		/// Sets both naki lists to null. The naki methods check the mode before touching them, and
		/// reqNakiselMode recreates them.
		/// </summary>
		public void reqSutehaiMode()
		{
			if( m_mode == Mode.DEFAULT ){ return; }

			resetCursor();

			m_mode = Mode.DEFAULT;
			m_naki_selections = null;
			m_naki_selections_original = null;
		}


		public void OnInitAgariRyukyoku()
		{
			eraseBalloon();
		}


		/// <summary>
		/// Balloons and slots are released before the root object is destroyed.
		/// </summary>
		public void OnDestroy()
		{
			disposeBalloons();
			clear();

			if( m_root_gobj != null ){
				UnityEngine.Object.Destroy( m_root_gobj );
				m_root_gobj = null;
			}
			disposeRainbowEffect();
			if( m_area_base != null ){
				m_area_base.Dispose();
			}
		}


		/// <summary>
		/// Empties every slot and resets the tsumohai flag and machi target. The mode, cursor and
		/// naki lists are left as they are.
		/// </summary>
		public void clear()
		{
			for( int i = 0; i < Tehai.TehaiMax; ++i ){
				if( m_front[i] == null ){ continue; }
				m_front[i].clear();
			}
			hasTsumohai = false;
			clearMachiCalcTargetPai ();
		}


		/// <summary>
		/// GAME_CONSOLE only. The plate is created once under the root and shown in Default mode.
		/// The rainbow effect is created once and hidden, so repeated calls reuse both objects.
		/// </summary>
		public void reqTehaiBase()
		{
			if( m_usage == Usage.GAME_CONSOLE ){
				m_is_seat0_active = false;

				if( m_area_base == null ){
					m_area_base = new TehaiAreaBasePlate( m_root_gobj );
				}
				m_area_base.ChangeMode( TehaiAreaBasePlate.Mode.Default );

				createRainbowEffect();
				toggleRainbowEffect( false );
			}
		}


		/// <summary>
		/// True shows the Active plate. False shows the Default plate and also hides the rainbow
		/// effect.
		/// </summary>
		public void changeTehaiBaseActiveFlag( bool in_flag )
		{
			m_is_seat0_active = in_flag;

			if( m_area_base != null ){
				if( in_flag ){
					m_area_base.ChangeMode( TehaiAreaBasePlate.Mode.Active );
				} else {
					m_area_base.ChangeMode( TehaiAreaBasePlate.Mode.Default );
				}
			}

			if( in_flag == false ){
				toggleRainbowEffect( false );
			}
		}
		/// <summary>
		/// Setting true switches the plate to NoTime only from Default or Active, so a plate put in
		/// None by sleepTehaiBase stays hidden. Setting false only stores the flag.
		/// </summary>
		public bool IsApproachingThinkTimeOut 
		{
			get { return m_is_approaching_think_time_out; }
			set 
			{
				m_is_approaching_think_time_out = value;
				if( value && m_area_base != null ){
					if( m_area_base.CurrentDispMode == TehaiAreaBasePlate.Mode.Default
					    || m_area_base.CurrentDispMode == TehaiAreaBasePlate.Mode.Active ){
					    	m_area_base.ChangeMode( TehaiAreaBasePlate.Mode.NoTime );
					}
				}
			}
		}
		public bool isSeat0Active()
		{
			return m_is_seat0_active;
		}


		/// <summary>
		/// Hides the plate and rainbow effect, clears the seat-0 active flag and resets
		/// DispManager's seat-0 render flag.
		/// </summary>
		public void sleepTehaiBase()
		{
			if( m_area_base != null ){
				m_area_base.ChangeMode( TehaiAreaBasePlate.Mode.None );
			}
			m_is_seat0_active = false;
			toggleRainbowEffect( false );
			DispManager.resetRenderActiveFlag_Seat0();
		}


		/// <summary>
		/// Packs the pai of the occupied slots in slot order, appends the new pai and lays out the
		/// whole row again. Gaps are closed: slots 0-12 with slot 5 cleared give 12 pai plus the
		/// new one. It returns false, changing nothing, when all TehaiMax slots are occupied.
		/// </summary>
		public bool addTsumohai( PaiData in_pd )
		{
			//リーチしていなくてツモ和了がある場合は通常TehaiArea2Dにはツモ牌の情報が入らないのが前提
			//手牌の配置のみを反映するために TehaiArea2D.addTsumohai() を使用しているため、リーチしていない場合はIsReach情報に頼らなくて良い。
			if(!DispManager.isMyRefPlayerReached()) {
				// Runs before the capacity check, so the machi is cleared even when the add is
				// refused.
				GameConsole.clearCurrentMachi();
			}
			
			PaiNum[] temp = new PaiNum[Tehai.TehaiMax];
			int add_cnt = 0;
			
			for(int i = 0; i < Tehai.TehaiMax; ++i) {
				if(m_front[i].isEmpty()) continue;
				temp[add_cnt] = m_front[i].m_pai.getPaiNum();
				add_cnt ++;
			}
			
			if(add_cnt >= Tehai.TehaiMax) {
				//TEHAI about to exceed upper limit when add operation is tried!
				return false;
			}
			
			temp[add_cnt++] = ObjDispUtil.getPaiNum( in_pd );
			
			PaiNum[] new_array = new PaiNum[add_cnt];
			for(int i = 0; i < add_cnt; ++i) {
				new_array[i] = temp[i];
			}
			
			setArrayInner( new_array );
			return true;
		}


		public void setArray( PaiData[] in_pd_array )
		{
			setArrayInner( ObjDispUtil.getPaiNumArray( in_pd_array ) );
		}


		/// <summary>
		/// Lays out min(length, TehaiMax) pai left to right and clears the slots beyond them. With
		/// a root object, the scale is set on the root and each pai keeps scale 1. Without one,
		/// each pai is scaled directly, and the step width is scaled and rounded up to whole units.
		/// </summary>
		private void setArrayInner( PaiNum[] in_painum_array )
		{
			int max = in_painum_array.Length;
			// 14枚を越える分は捨てる
			if( max > Tehai.TehaiMax ){ max = Tehai.TehaiMax; }

			float cursorX = 0.0f;
			float deltaX = PaiSpawner2D.getDefaultPaiSize().x;
			if( m_root_gobj != null ){
				m_root_gobj.transform.localScale = new Vector3( m_base_scale.x, m_base_scale.y, 1.0f );
			} else {
				deltaX *= m_base_scale.x;
				deltaX = Mathf.Ceil( deltaX );
			}

			for( int i = 0; i < Tehai.TehaiMax; ++i ){
				if( i >= max ){
					m_front[i].clear();
				} else {
					Vector2 ofs = new Vector2( cursorX, m_tehai_ofs_y );
					if( m_usage == Usage.DISP_ONLY ){
						m_front[i].setTehaiForDispOnly( in_painum_array[i], ofs, i );
					} else {
						bool tmp_is_nakinashi = false;
						PlayerBase player = DispManager.getRefPlayerBySeat( 0 );

						if( player != null ){
							tmp_is_nakinashi = player.actionButton.IsNakiNashi;
						}

						bool flag_tsumohai = false;
						// Only the last laid-out slot is flagged as the tsumohai, and only while
						// hasTsumohai is set.
						if( m_usage == Usage.GAME_CONSOLE
						   && hasTsumohai == true && i == max - 1 ){
							flag_tsumohai = true;
						}
						m_front[i].setTehai( in_painum_array[i], ofs, i, tmp_is_nakinashi, flag_tsumohai );
					}
					GameObject pai_gobj = m_front[i].m_pai.getGameObject();
					// A pai without a GameObject skips reparenting, touch setup and the x advance,
					// so the next pai takes its position.
					if( pai_gobj == null ){ continue; }

					GameObject naki_on_gobj = null;
					if( m_front[i].m_base_naki_on != null ){
						naki_on_gobj = m_front[i].m_base_naki_on.gameObject;
					}

					GameObject naki_off_gobj = null;
					if( m_front[i].m_base_naki_off != null ){
						naki_off_gobj = m_front[i].m_base_naki_off.gameObject;
					}


					if( m_root_gobj != null ){
						// Setting transform.parent keeps the world position, so the local position
						// is saved and restored to keep setTehai's offset relative to the root.
						Vector3 saved_pos = pai_gobj.transform.localPosition;
						pai_gobj.transform.parent = m_root_gobj.transform;
						pai_gobj.transform.localPosition = saved_pos;
						pai_gobj.transform.localScale = Vector3.one;

						if( naki_on_gobj != null ){
							saved_pos = naki_on_gobj.transform.localPosition;
							naki_on_gobj.transform.parent = m_root_gobj.transform;
							naki_on_gobj.transform.localPosition = saved_pos;
							naki_on_gobj.transform.localScale = Vector3.one;
						}

						if( naki_off_gobj != null ){
							saved_pos = naki_off_gobj.transform.localPosition;
							naki_off_gobj.transform.parent = m_root_gobj.transform;
							naki_off_gobj.transform.localPosition = saved_pos;
							naki_off_gobj.transform.localScale = Vector3.one;
						}
					} else {
						pai_gobj.transform.localScale = new Vector3( m_base_scale.x, m_base_scale.y, 1.0f );

						if( naki_on_gobj != null ){
							naki_on_gobj.transform.localScale = new Vector3( m_base_scale.x, m_base_scale.y, 1.0f );
						}
						if( naki_off_gobj != null ){
							naki_off_gobj.transform.localScale = new Vector3( m_base_scale.x, m_base_scale.y, 1.0f );
						}
					}

					if( m_usage == Usage.GAME_CONSOLE ){
						RectOffset use_touch_offset = this.m_tehai_touch_rect_offset;
						if( hasTsumohai && (i == max - 1) ){
							// The tsumohai slot's touch area reaches 10 units to the left, into
							// the wider gap before it.
							use_touch_offset = new RectOffset(10, 0, 20, 20);
						}
						m_front[i].m_pai.enableTouchArea( use_touch_offset,
						                                  OnTouchBegin, // OnTouchBegin
						                                  OnTouchMove, // OnTouchMove
						                                  OnTouchEnd, // OnTouchEnd
						                                  new PaiTouchArea.Identifier( m_front[i].m_pai.getPaiNum(), 0, i ) );
					}

					// The step before the last slot is 1.5 pai widths. With a 40-unit pai and 14
					// pai, slot 13 lands at 12*40+60 = 540 instead of 520.
					if( i == max - 2 && hasTsumohai == true ){ // ツモ牌の手前は間隔を空ける
						cursorX += deltaX * 1.5f;
					} else {
						cursorX += deltaX;
					}
				}
			}

			if( m_usage != Usage.GAME_CONSOLE ){
				return;
			}

			// During replay the cursor is not popped again and balloons are left as they are.
			if(BribeVex.SpAPI.IsReplayGSE()) {
				return;
			}
			
			// The new layout placed the selected pai at the resting y, so it is popped up again.
			if( m_sute_cursor != TEHAI_SELECT_ID_NONE ){
				if( m_front[m_sute_cursor] != null ){
					popUp( m_front[m_sute_cursor] );
				} else {
					m_sute_cursor = TEHAI_SELECT_ID_NONE;
				}
			}
			
			eraseBalloon();
		}


		public void closeAll( bool in_flag )
		{
			for( int i = 0; i < Tehai.TehaiMax; ++i ){
				if( m_front[i] == null ){ continue; }
				m_front[i].close( in_flag );
			}
		}


		public GameObject getRootGameObject()
		{
			return m_root_gobj;
		}


		/// <summary>
		/// Returns null for an out-of-range index or an empty slot.
		/// </summary>
		public GameObject getPaiGameObject( int in_id )
		{
			if( in_id < 0 || in_id >= Tehai.TehaiMax ){ return null; }
			if( m_front[in_id] == null ){ return null; }
			if( m_front[in_id].m_pai == null ){ return null; }
			return m_front[in_id].m_pai.getGameObject();
		}


		public float getRootScaleX()
		{
			if( m_root_gobj == null ){ return 1.0f; }
			return m_root_gobj.transform.localScale.x;
		}


		/// <summary>
		/// stateReset returns every occupied slot to the resting y and scale 1, which undoes pop-up
		/// and selection visuals before a new pop.
		/// </summary>
		public void resetCursor()
		{
			foreach( Tehai2D tehai in m_front ){
				if( tehai == null ){ continue; }
				stateReset( tehai );
			}
			m_sute_cursor = TEHAI_SELECT_ID_NONE;
		}


		/// <summary>
		/// id must lie in 0..TehaiMax-1. A slot that already has an arrow keeps it, so repeated
		/// calls do not stack arrows.
		/// </summary>
		public void addTenpaiArrow( int id )
		{
			if( m_front[id] == null ){ return; }
			if( m_front[id].m_arrow != null ){ return; }
			m_front[id].reqArrow();
		}


		public void clearTenpaiArrow()
		{
			foreach( Tehai2D tehai in m_front ){
				if( tehai == null ){ continue; }
				tehai.deleteArrow();
			}
		}


		public void changeGetaColor( bool in_is_nakinashi )
		{
			foreach( Tehai2D tehai in m_front ){
				if( tehai == null ){ continue; }
				tehai.selectGetaColor( in_is_nakinashi );
			}
		}


		// private


		private void createBalloons()
		{
			// One balloon per TehaiBalloon.Type, stored at its enum value's index. All start
			// hidden.
			m_balloon = new TehaiBalloon[3];
			if( m_balloon != null ){
				m_balloon[(int)TehaiBalloon.Type.CENTER] = new TehaiBalloon( PaiNum.PN_MAN_1, TehaiBalloon.Type.CENTER );
				m_balloon[(int)TehaiBalloon.Type.LEFT]   = new TehaiBalloon( PaiNum.PN_MAN_1, TehaiBalloon.Type.LEFT );
				m_balloon[(int)TehaiBalloon.Type.RIGHT]  = new TehaiBalloon( PaiNum.PN_MAN_1, TehaiBalloon.Type.RIGHT );
				eraseBalloon();
			}
		}


		private void disposeBalloons()
		{
			if( m_balloon == null ){ return; }
			for( int i = 0; i < m_balloon.Length; ++i ){
				if( m_balloon[i] == null ){ continue; }
				m_balloon[i].onDispose();
				m_balloon[i] = null;
			}
			m_balloon = null;
		}


		/// <summary>
		/// Shows exactly one balloon and hides the rest: LEFT for slot 0, RIGHT for slot TehaiMax-1
		/// and CENTER otherwise, so with TehaiMax 14 and 13 pai, slot 12 gets CENTER. Outside the
		/// playable kyoku sequence nothing changes, not even hiding.
		/// </summary>
		private void reqBalloon( int in_tehai_id )
		{
			if( m_balloon == null ){ return; }
			if( m_front[in_tehai_id] == null || m_front[in_tehai_id].m_pai == null ){
				eraseBalloon();
				return;
			}
			if( GameConsole.isInKyokuPlayableSequence() == false ){ return; }

			// どのバルーンを表示するかを計算
			TehaiBalloon.Type id = TehaiBalloon.Type.CENTER;

			if( in_tehai_id == 0 ){
				id = TehaiBalloon.Type.LEFT;
			} else if( in_tehai_id == Tehai.TehaiMax - 1 ){
				id = TehaiBalloon.Type.RIGHT;
			}

			for( int i = 0; i < m_balloon.Length; ++i ){
				if( m_balloon[i] == null ){ continue; }

				if( i == (int)id ){
					m_balloon[i].setVisibleFlag( true );
					m_balloon[i].getStatusFromParentPai( m_front[in_tehai_id].m_pai );
				} else {
					m_balloon[i].setVisibleFlag( false );
				}
			}
		}


		private void eraseBalloon()
		{
			if( m_balloon == null ){ return; }
			foreach( var balloon in m_balloon ){
				if( balloon == null ){ continue; }
				balloon.setVisibleFlag( false );
			}
		}
		
		/// <summary>
		/// Simulates a touch begin and end on a slot. It pops a resting pai, or discards an already
		/// popped one, under the same checks as a real touch. The handlers read only m_id, so the
		/// pai number in the identifier does not matter.
		/// </summary>
		public void dummyTouch(int in_id) {
			if( DispManager.isHaipaiDemoFinished() == false ) { return; } //配牌デモ終了待ち

			if(in_id < 0 || in_id > m_front.Length - 1) {
				return;
			}

			if(m_front[in_id] == null) {
				return;
			}

			PaiTouchArea.Identifier id = new PaiTouchArea.Identifier(PaiNum.PN_CHUN, 0, in_id);

			OnTouchBegin(id);
			OnTouchEnd(id);
		}
		
		// Touch イベント


		private void OnTouchBegin( PaiTouchArea.Identifier in_identifier )
		{
			if( DispManager.isHaipaiDemoFinished() == false ) { return; } //配牌デモ終了待ち

			if( in_identifier == null ){ return; }

			int id = in_identifier.m_id;
			
			if( id < 0 || id >= m_front.Length ){ return; }
			if( m_front[id] == null ){ return; }
			
			switch( m_front[id].m_state ){
			case Tehai2D.State.DEFAULT:
				if( m_mode == Mode.NAKI_SELECT ){
					OnNakiselTouchBegin_DEFAULT( in_identifier );
				} else {
					OnSutehaiTouchBegin_DEFAULT( in_identifier );
				}
				break;
			case Tehai2D.State.POPUP:
				OnSutehaiTouchBegin_POPUP( in_identifier );
				break;
			default:
				break;
			}
		}


		/// <summary>
		/// Dragging onto a resting slot in DEFAULT mode pops it as if touched, so sliding along the
		/// row moves the pop-up. In naki mode a drag selects nothing.
		/// </summary>
		private void OnTouchMove( PaiTouchArea.Identifier in_identifier )
		{
			if( in_identifier == null ){ return; }
			
			int id = in_identifier.m_id;

			if( m_front[id] == null ){ return; }
			if( m_front[id].m_pai == null ){ return; }
			
			switch( m_front[id].m_state ){
			case Tehai2D.State.DEFAULT:
				if( m_mode == Mode.DEFAULT ){
					OnSutehaiTouchBegin_DEFAULT( in_identifier );
				}
				break;
			case Tehai2D.State.POPUP:
			default:
				break;
			}
		}


		private void OnTouchEnd( PaiTouchArea.Identifier in_identifier )
		{
			eraseBalloon();
		}

		/// <summary>
		/// Under reach, only the last index may pop, and only while discards are allowed. Before
		/// reach, a pai for which KuikaeCheck is true shows the KUIKAE warning for 1.8 and is not
		/// popped.
		/// </summary>
		private void OnSutehaiTouchBegin_DEFAULT( PaiTouchArea.Identifier in_identifier )
		{
			int id = in_identifier.m_id;

			PlayerBase player = DispManager.getRefPlayerBySeat( 0 );
			if( player == null ){ return; }
			
			Tehai my_tehai = DispManager.getMyRefPlayerTehai();
			if (my_tehai != null) {
				if (my_tehai.IsReach > 0) {
					//リーチ済みの場合は自由な牌の捨て選択操作はなし。
					if (this.enableDahai == false) {
						return;
					}
					
					if (id != my_tehai.Count - 1) {
						return;
					}
				} else {
					ReadOnlyCollection<PaiData> paiDataArray = my_tehai.GetTehai();
					if( id >= 0 && id < paiDataArray.Count ){
						PaiData sute_pai = paiDataArray[ id ];
						if( my_tehai.KuikaeCheck( sute_pai ) ){
							GameConsole.reqWarnWindow( WarnWindow.Type.KUIKAE, 1.8f );
							return; 
						}
					}
				}
			}
			
			// The cursor is set before the replay check, so in replay the selection is recorded
			// without visuals, sound or balloon.
			resetCursor();
			m_sute_cursor = id;

			if(BribeVex.SpAPI.IsReplayGSE()) {
				return;
			}

			m_front[id].m_state = Tehai2D.State.POPUP;
			popUp( m_front[id] );

			SoundManager.requestSceneSE( Sound.SoundDefines.GAME_SE_TEHAI2D_POPUP,
			                             SoundManager.SourceCategory.SE_2D );

			reqBalloon( id );
			
			// Queues the machi request and processes it at once. calcMachiRequest opens the window
			// only when seat 0's shanten is at most 0.
			if(this.enableDahai) {
				if( m_front[id].m_pai != null ){
					this.updateMachiCalcTargetPai( m_front[id].m_pai.getPaiNum(), id, false );
					m_is_disp_machi_requested = true;
	                this.calcMachiRequest();
				}
			}
		}


		/// <summary>
		/// A touch on a popped pai discards it. With auto-agari on, the touch is ignored unless the
		/// ANKAN button is active or the last action was RINSHAN_TSUMO, PON or CHI.
		/// </summary>
		private void OnSutehaiTouchBegin_POPUP( PaiTouchArea.Identifier in_identifier )
		{
			int id = in_identifier.m_id;

			if(this.enableDahai == false) {
				return;
			}
			
			// 抜きドラ演出中にオートあがりを押下されるとこのルートに来る
			if( DispManager.isAutoAgariEventIsBusy() ){
				return;
			}
			
			PlayerBase player = DispManager.getRefPlayerBySeat( 0 );
			if( player == null ){ return; }

			if( player.actionButton != null && player.actionButton.IsAutoAgari ){
				bool return_flag = true;

				{
					DispManager.DispAction dispAction = DispManager.getMyLastAction();
					if( dispAction == DispManager.DispAction.RINSHAN_TSUMO
					    || dispAction == DispManager.DispAction.PON
					    || dispAction == DispManager.DispAction.CHI ){
						return_flag = false;
					}
				}

				if( GameConsole.isButtonActive( ActionSelector2D.ButtonID.ANKAN ) ){
						return_flag = false;
					} else {
						DispManager.DispAction dispAction = DispManager.getMyLastAction();
						if( dispAction == DispManager.DispAction.RINSHAN_TSUMO
						   || dispAction == DispManager.DispAction.PON
						   || dispAction == DispManager.DispAction.CHI ){
							return_flag = false;
						}
					}

				if( return_flag ){
					return;
				}
			}

			Tehai my_tehai = DispManager.getMyRefPlayerTehai();

			if( my_tehai == null ){ return; }
			if( id >= my_tehai.Count ){ return; }

			// Under reach, touching any popped slot other than the last moves the pop-up to the
			// last slot without discarding. Only a touch on that slot discards.
			if( my_tehai.IsReach > 0 ){
				int tsumohai_index = my_tehai.Count - 1;
				if( id != tsumohai_index ){
					// 自動でツモ切りさせるため、常にツモ牌を対象にする
					resetCursor();
					if(!BribeVex.SpAPI.IsReplayGSE()) {
						m_front[ tsumohai_index ].m_state = Tehai2D.State.POPUP;
						popUp( m_front[ tsumohai_index ] );
					}
					m_sute_cursor = tsumohai_index;

					return;
				}
			}

			// 切る牌の決定
			GameConsole.writePlayLog( GameConsole.LogCommand.SUTE, my_tehai[id] );
			// Logs and discards the pai the reference tehai holds at this index, not the pai shown
			// in the slot.
			discardTehai( id, my_tehai[id] );
		}


		/// <summary>
		/// The reach-request flag is reset first so an old value never carries over. It is set
		/// again only if the discard happens before reach while the reach button is lit. The slot
		/// is then marked DECIDED and cleared, and onMyTurnEnd runs even when no player was found.
		/// </summary>
		private void discardTehai( int in_id, PaiData in_pd )
		{
			if(!BribeVex.SpAPI.IsReplayGSE()) {
				GameConsole.clearCurrentMachi ();
			}

			DispManager.IsMyDahaiForReachRequest = false;

			PlayerBase player = DispManager.getRefPlayerBySeat( 0 );
			if( player != null && player.tehai != null ){
				// 捨て牌送信
				if( OnDecidePai != null ){
					OnDecidePai(in_id, in_pd);
				}

				if( player.tehai.IsReach == 0 ){
					if( GameConsole.isReachButtonLighting() ){
						DispManager.IsMyDahaiForReachRequest = true;
					}
				}
			}

			resetCursor();
			m_front[in_id].m_state = Tehai2D.State.DECIDED;
			m_front[in_id].clear();
			eraseBalloon();

			DispManager.onMyTurnEnd();
		}


		/// <summary>
		/// Shrinks and raises the touched slot, then narrows the selections by its pai.
		/// calcOnNakiSelection then masks the slots that no longer fit.
		/// </summary>
		private void OnNakiselTouchBegin_DEFAULT( PaiTouchArea.Identifier in_identifier )
		{
			int id = in_identifier.m_id;

			m_front[id].m_state = Tehai2D.State.SELECTED;
			selectAsNakihai( m_front[id] );

			calcOnNakiSelection( m_front[id].m_pai.getPaiNum() );

			SoundManager.requestSceneSE( Sound.SoundDefines.GAME_SE_TEHAI2D_POPUP, 
			                             SoundManager.SourceCategory.SE_2D );
		}

		/// <summary>
		/// Re-requests the machi for the popped slot as a reserved pop, so this call does not lift
		/// ForbidTsumohaiMachiDisp. Nothing happens without a cursor.
		/// </summary>
		public void requestMachiWindowOnPoppedTehai ()
		{
			
			if (m_sute_cursor == TEHAI_SELECT_ID_NONE) {
				return;
			}
			if (m_front [m_sute_cursor].m_pai == null) {
				return;
			}
			
			this.updateMachiCalcTargetPai( m_front[m_sute_cursor].m_pai.getPaiNum(), m_sute_cursor, true );
			m_is_disp_machi_requested = true;
			this.calcMachiRequest();
		}

		public void update()
		{
			if( DispConfig.checkAssistEnable() ){
				for( int i = 0; i < Tehai.TehaiMax; ++i ){
					if( m_front[i] == null ){ continue; }
					if( m_front[i].m_pai == null ){ continue; }
					if( m_front[i].m_pai.m_pai_touch == null ){ continue; }
					// Touch assist runs only in DEFAULT mode, with SAME_PAI as its only rule.
					if( m_mode != Mode.DEFAULT ){ continue; }

					float old_time = m_front[i].m_pai.m_pai_touch.pushedTime;
					PaiTouchArea.AssistType[] assist_rules
						= { PaiTouchArea.AssistType.SAME_PAI };
					m_front[i].m_pai.m_pai_touch.OnUpdate_WithAssist( assist_rules,
					                                                  m_front[i].m_pai.getPaiNum() );

					// The press counts as long when pushedTime crosses 0.4 during this slot's
					// OnUpdate_WithAssist. Comparing before and after hides the balloon once, not
					// every frame.
					if( old_time < 0.4f
					    && m_front[i].m_pai.m_pai_touch.pushedTime >= 0.4f ){
						// 長押しになったらバルーンを消す
						eraseBalloon();
						continue;
					}
				}
			}

			// Pending machi requests are handled every frame outside replay. Without a target pai,
			// calcMachiRequest returns at once.
			if(!BribeVex.SpAPI.IsReplayGSE()) {
				calcMachiRequest ();
			}

			if( ScreenUtil.TARGET_WIDTH < ScreenUtil.TARGET_HEIGHT ){
				return; // 縦持ち時はサイズ更新を行わない
			} else if( ScreenUtil.SAFE_AREA.width != m_safe_area_size.x
			    || ScreenUtil.SAFE_AREA.height != m_safe_area_size.y ){

				// Runs only when the safe-area size changes. The root gets the new uniform scale
				// and an x offset of the centering offset divided by the resolution scale, and
				// each occupied slot's touch area is resized with m_tehai_touch_rect_offset.
				float baseScale = ScreenUtil.getTehaiBaseScale();
				m_base_scale = new Vector2( baseScale, baseScale );

				if( m_root_gobj ){ 
					m_root_gobj.gameObject.transform.localScale = new Vector3( m_base_scale.x, m_base_scale.y, 1.0f ); 

					float centerOffset = ScreenUtil.getTehaiCenteringOffset();
					centerOffset /= ScreenUtil.getResolutionScale();
					m_root_gobj.gameObject.transform.localPosition = new Vector3( centerOffset, 0.0f, 0.0f );
				}

				m_safe_area_size.x = ScreenUtil.SAFE_AREA.width;
				m_safe_area_size.y = ScreenUtil.SAFE_AREA.height;

				for( int i = 0; i < Tehai.TehaiMax; ++i ){
					if( m_front[i] == null ){ continue; }
					if( m_front[i].m_pai == null ){ continue; }

					m_front[i].m_pai.resizeTouchArea( m_tehai_touch_rect_offset );
				}
			}
		}


		private void stateReset( Tehai2D in_tehai )
		{
			if( in_tehai == null ){ return; }
			if( in_tehai.m_pai == null ){ return; }

			// The slot's own reset runs first, then the pai keeps its x and returns to the resting
			// y at scale 1.
			in_tehai.stateReset();
			Vector3 savedPos = in_tehai.m_pai.getPosition();
			in_tehai.m_pai.setPosition( savedPos.x, m_tehai_ofs_y );
			in_tehai.m_pai.setScale( 1.0f, 1.0f );
		}


		private void popUp( Tehai2D in_tehai )
		{
			if( in_tehai == null ){ return; }
			if( in_tehai.m_pai == null ){ return; }
			Vector3 savedPos = in_tehai.m_pai.getPosition();
			// Lifts the pai 20 units above the resting y and marks the slot POPUP. Other slots are
			// not reset here.
			in_tehai.m_pai.setPosition( savedPos.x, m_tehai_ofs_y + 20.0f );
			in_tehai.m_state = Tehai2D.State.POPUP;
		}


		private void selectAsNakihai( Tehai2D in_tehai )
		{
			if( in_tehai == null ){ return; }
			if( in_tehai.m_pai == null ){ return; }

			stateReset( in_tehai );

			// After a reset, the pai shrinks to 0.8 and rises by 20% of the default pai height (12
			// units for a 60-unit pai), then gets the naki mask.
			float scale = 0.8f;
			in_tehai.m_pai.setScale( scale, scale );
			Vector3 savedPos = in_tehai.m_pai.getPosition();
			in_tehai.m_pai.setPosition( savedPos.x, m_tehai_ofs_y + PaiSpawner2D.getDefaultPaiSize().y * 0.2f );
			in_tehai.reqNakiMask();
			in_tehai.m_state = Tehai2D.State.SELECTED;
		}


		/// <summary>
		/// Stays at rest with the naki mask. The UNSELECTED state makes calcNakiUnselection skip it
		/// later.
		/// </summary>
		private void unselectAsNakihai( Tehai2D in_tehai )
		{
			if( in_tehai == null ){ return; }
			if( in_tehai.m_pai == null ){ return; }

			stateReset( in_tehai );
			in_tehai.reqNakiMask();
			in_tehai.m_state = Tehai2D.State.UNSELECTED;
		}


		public void popUpDEBUG( int in_id )
		{
			if( in_id >= m_front.Length ){ return; }
			if( m_front[in_id] == null ){ return; }

			popUp( m_front[in_id] );
		}
		
		/// <summary>
		/// The width covers slots up to the last occupied one, gaps included, plus a margin. The
		/// margin is half a pai when the count mod 3 is 2 (14 pai: 14w + ceil(0.5w)) and 1.5 pai
		/// otherwise (13 pai: 13w + ceil(1.5w)). The height is one pai, and no root scale is
		/// applied.
		/// </summary>
		public Vector2 getDispSize_WithoutScaling()
		{
			Vector2 result = new Vector2( 0.0f, 0.0f );
			int loop_max = 0;
			
			for(int i = 0; i < m_front.Length; ++i) {
				if( m_front[i] == null ){ continue; }
				if( m_front[i].m_pai == null ){ continue; }
				loop_max = i + 1;
			}
			
			Vector2 unitSize = PaiSpawner2D.getDefaultPaiSize();
			result.x = unitSize.x * loop_max;
			if((loop_max % 3) == 2) {
				result.x += Mathf.Ceil(unitSize.x * 0.5f);
			}
			else {
				result.x += Mathf.Ceil(unitSize.x * 1.5f);
			}
			result.y = unitSize.y;
			
			return result;
		}
		
		
		/// <summary>
		/// Plate height times the current tehai base scale, rounded up. It is 0 until reqTehaiBase
		/// creates the plate.
		/// </summary>
		public int getWindowHeight()
		{
			if( m_area_base == null ){ return 0; }
			float base_height = m_area_base.contentSize.y;
			base_height *= ScreenUtil.getTehaiBaseScale();
			return Mathf.CeilToInt( base_height );
		}


		/// <summary>
		/// Same as getWindowHeight, but uses the original base scale instead of the current one.
		/// </summary>
		public int getOriginalWindowHeight()
		{
			if( m_area_base == null ){ return 0; }
			float base_height = m_area_base.contentSize.y;
			base_height *= ScreenUtil.getTehaiOriginalBaseScale();
			return Mathf.CeilToInt( base_height );
		}


		public List<Pai2D> getPai2D_Array()
		{
			List<Pai2D> result = new List<Pai2D>();
			for( int i = 0; i < m_front.Length; ++i ){
				if( m_front[i] == null ){ continue; }
				if( m_front[i].m_pai == null ){ continue; }
				result.Add( m_front[i].m_pai );
			}
			return result;
		}


		/// <summary>
		/// Read by setArrayInner to widen the gap before the last pai and give it the tsumohai
		/// touch area, so set it before laying out.
		/// </summary>
		public bool hasTsumohai { get; set; } // ツモ牌状態フラグ


		public int currentSelectIndex
		{
			get { return m_sute_cursor; }
			// Out-of-range or empty-slot indexes are ignored, and -1 always clears. Only the index
			// changes; pop-up visuals are untouched.
			set
			{
				if( value != TEHAI_SELECT_ID_NONE ){
					if( value < 0 || value >= m_front.Length ){ return; }
					if( m_front[value] == null ){ return; }
				}
				m_sute_cursor = value;
			}
		}
		

		/// <summary>
		/// A null tehai leaves the display as it is. hasTsumohai is not changed here.
		/// </summary>
		public void setTehaiFromMJM( Tehai in_tehai )
		{
			if( in_tehai == null ){ return; }
			
			ReadOnlyCollection<PaiData> dataArray = in_tehai.GetTehai();
			PaiData[] data = new PaiData[dataArray.Count];
			for( int i = 0; i < dataArray.Count; ++i ){
				data[i] = dataArray[i];
			}
			setArray( data );
		}
		
		/// <summary>
		/// Discards through discardTehai without the touch-path checks (reach, auto-agari,
		/// KuikaeCheck). It returns false only for an invalid index or an empty slot.
		/// </summary>
		public bool remoteDiscardTehai(int selectedIndex, PaiData in_pd) {
			if( selectedIndex < 0 || selectedIndex >= Tehai.TehaiMax ) {
				return false;
			}
			
			Tehai2D front = m_front[ selectedIndex ];
			if( front == null || front.m_pai == null ) {
				return false;
			}
			
			discardTehai( selectedIndex, in_pd );
			
			return true;
		}
		
		/// <summary>
		/// Same checks as remoteDiscardTehai, without side effects.
		/// </summary>
		public bool isRemoteDiscardTehaiReady(int selectedIndex) {
			if( selectedIndex < 0 || selectedIndex >= Tehai.TehaiMax ) {
				return false;
			}
			
			Tehai2D front = m_front[ selectedIndex ];
			if( front == null || front.m_pai == null ) {
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Picks the discard index when time runs out: the last index under reach, otherwise the
		/// selected index if KuikaeCheck is false for it, otherwise the highest index that passes.
		/// It returns -1 if nothing qualifies or there is no player or tehai. Example: 14 pai, no
		/// cursor, and 13 and 12 fail, so 11 is returned.
		/// </summary>
		public int getSuteIndexOnLimitTimeEnd() {
			PlayerBase player = DispManager.getRefPlayerBySeat( 0 );
			if( player == null ){
				return TEHAI_SELECT_ID_NONE;
			}
			
			Tehai myTehai = DispManager.getMyRefPlayerTehai();
			if ( myTehai == null ) {
				return TEHAI_SELECT_ID_NONE;
			}
			
			if ( myTehai.IsReach > 0 ) {
				return myTehai.Count - 1;
			}
			
			ReadOnlyCollection<PaiData> paiDataArray = myTehai.GetTehai();
			int selectedIndex = this.currentSelectIndex;
			if ( selectedIndex >= 0 && selectedIndex < paiDataArray.Count ) {
				// 選択中の牌が食い替えにならなければそれを切る
				PaiData sute_pai = paiDataArray[ selectedIndex ];
				if( myTehai.KuikaeCheck( sute_pai ) == false ) {
					return selectedIndex;
				}
			}
			
			// 末尾から探索し、食い替えにならない牌を探す
			for( int idx = paiDataArray.Count - 1; idx >= 0; --idx ) {
				PaiData sute_pai = paiDataArray[ idx ];
				if( myTehai.KuikaeCheck( sute_pai ) == false ) {
					return idx;
				}
			}
			return TehaiArea2D.TEHAI_SELECT_ID_NONE;
		}
		
		/// <summary>
		/// Past the early returns, when seat 0 is tenpai and assist data is present, it rebuilds
		/// m_machi_on_sutehai_list and opens the target pai's machi window if the request survives
		/// the auto-agari and tsumohai-ban checks. Any path past the early returns that opens no
		/// window clears it. If assist data is missing, the target is kept and the next update
		/// retries.
		/// </summary>
		private void calcMachiRequest ()
		{
			if(BribeVex.SpAPI.IsReplayGSE()) {
				return;
			}

			if( this.getMachiCalcTargetPai() == PaiNum.PN_NULL ) {
				return;
			}
			if( this.enableDahai == false ) {
				return;
			}
			bool is_reserved_req = false;
			
			PlayerBase player = DispManager.getRefPlayerBySeat(0);
			//プレイヤーが存在しない場合や待ちを表示しない場合は、末尾で表示をクリアする
			if (player != null) {
				bool ignores_dangerous_naki = false;
				ShantenWork shanten_work = DispManager.getShantenWork(0, ignores_dangerous_naki);
				//テンパイしていない場合は待ち計算をしない
				if (shanten_work == null || shanten_work.shanten > 0) {
					this.clearMachiCalcTargetPai();
					m_is_disp_machi_requested = false;
				}
				else {
					bool assist_data_lost = false;
					if (shanten_work.sp_ctrl != null && shanten_work.isExistAssistData() == false) {
						assist_data_lost = true;
					}
					if (assist_data_lost == false) {
						bool ignores_auto_agari_button = false;
						if (player.tehai.IsReach != 0 || GameConsole.isReachButtonLighting()) {
							ignores_auto_agari_button = true;
						}
						m_machi_on_sutehai_list = MachiDispUtil.createMachiList(player, shanten_work, ignores_auto_agari_button, false);
						MachiOnSutehai machiData = MachiDispUtil.getMachiOnSutehai(m_machi_on_sutehai_list, this.getMachiCalcTargetPai());
						if( m_is_disp_machi_requested ){
						    if( player.actionButton.IsAutoAgari ){
						        m_is_disp_machi_requested = false;
						    }else if( this.ForbidTsumohaiMachiDisp && this.isMachiCalcTargetPaiTsumogiri() ){
						        // ツモ牌の待ち表示が禁止されている場合は表示しない
						        m_is_disp_machi_requested = false;
						    }
						}
						
			            if( m_is_disp_machi_requested ){
			                m_is_disp_machi_requested = false;
							if(machiData.isMachiExist()) {
								is_reserved_req = true;
								reqMyMachiWindow( machiData, false );
							}
						}
						// Cleared after each calculation, so one touch yields one calculation.
						this.clearMachiCalcTargetPai();
					}
				}
			}
			if(is_reserved_req == false) {
				GameConsole.clearMachiWindow(0);
			}		
		}

		/// <summary>
		/// Opens the seat-0 machi window with pai at half scale, held for 1.0, or 1000 for a hold
		/// request. y is the negated agari-button offset, raised 125 when the agari buttons show.
		/// With the action selector open, more than 5 pai shift left by half the extra width; 13
		/// counts as 7. For example, 8 pai at a 40-unit width: 40*0.5*1.2 = 24, shifted
		/// ceil(24*3*0.5) = 36.
		/// </summary>
		public void reqMyMachiWindow( MachiOnSutehai in_machi, bool in_is_hold_request )
		{
			if(BribeVex.SpAPI.IsReplayGSE()) {
				return;
			}

			float pai_scale = 0.5f;
			float close_btn_scale = 0.20f;
			float hold_time = 1.0f;
			if( in_is_hold_request ){ hold_time = 1000.0f; }
			GameObject machi_gobj = GameConsole.reqMachiWindow( 0, 
			                                                    in_machi.DispMachihai, 
			                                                    in_machi.IsFuriten, 
			                                                    true, 
			                                                    hold_time, 
			                                                    pai_scale, 
			                                                    close_btn_scale );
			if( machi_gobj != null ){
				Vector2 pai_size = PaiSpawner2D.getDefaultPaiSize();
				float tehai_width = pai_size.x * pai_scale * (1.0f + close_btn_scale);
				int pos_x = 0;
				int pos_y = GameConsole.GetAgariButtonOffsetY();
				
				if( GameConsole.isAgariButtonsActive() ){
					pos_y -= 125;
				} else if( GameConsole.isActionSelectorOpen() ) {
					int machi_count = in_machi.DispMachihai.Count;
					if( machi_count == 13 ){
						machi_count = 7;
					}
					if( machi_count > 5 ){
						pos_x -= Mathf.CeilToInt( tehai_width * (machi_count - 5) * 0.5f );
					}
				}
				
				machi_gobj.transform.localPosition = new Vector3( pos_x, 
				                                                  -pos_y, 
				                                                  0.0f );
				machi_gobj.transform.localScale = Vector3.one;
			}
		}

		/// <summary>
		/// Loads the prefab only once and pins it bottom-centre, scaled to the original main-view
		/// width. Its height is 116 times the base scale plus the space between the safe-area top
		/// and the main view. When that extra is non-zero, _StretchY shrinks in proportion: base
		/// 116 with extra 58 gives STRETCH_Y_DEFAULT*116/174 and height 174.
		/// </summary>
		private void createRainbowEffect()
		{
			if( m_rainbow_effect != null ){ return; }

			UnityEngine.Object resource = Resources.Load( "ObjDispPrefabs/ScrollRainbow/ScrollRainbow" );
			if( resource == null ){ return; }

			GameObject game_obj = UnityEngine.Object.Instantiate( resource ) as UnityEngine.GameObject;
			if( game_obj == null ){}
			m_rainbow_effect = game_obj.GetComponent<AEU.SpriteBase>();
			if( m_rainbow_effect == null ){}

			m_rainbow_effect.priority = 4;
			GameConsole.ConnectToLayoutPivot( m_rainbow_effect.gameObject,
			                                  AEScreens.GameConsole,
			                                  LayoutBase.BOTTOM_CENTER,
			                                  LayoutMode.MAIN_VIEW );
			AEFunctions.SetAnchorPoint( m_rainbow_effect.gameObject, AEU.LayoutPivot.BottomCenter );
			float default_height = 116 * ScreenUtil.getTehaiBaseScale();
			float additional_height = ScreenUtil.MAINVIEW_HEIGHT - ScreenUtil.SAFE_AREA.yMax;
			if(additional_height != 0) {
				
				float fix_scroll = SpriteScrollRainbow.STRETCH_Y_DEFAULT * (default_height) / (default_height + additional_height);
				Material material = m_rainbow_effect.GetComponent<AEAuthSprite>().material;
				if( material != null ){
					material.SetFloat( "_StretchY", fix_scroll);
				}
				
				default_height += additional_height;
			}
			
			m_rainbow_effect.transform.localScale = new Vector2( 
				ScreenUtil.ORIGINAL_MAINVIEW_WIDTH / m_rainbow_effect.contentSize.x,
				default_height / m_rainbow_effect.contentSize.y );
		}


		private void disposeRainbowEffect()
		{
			if( m_rainbow_effect != null ){
				UnityEngine.Object.Destroy( m_rainbow_effect.gameObject );
				m_rainbow_effect = null;
			}
		}


		private void toggleRainbowEffect( bool is_visible )
		{
			if( m_rainbow_effect != null ){
				m_rainbow_effect.gameObject.SetActive( is_visible );
			}
		}


		public void requestRainbowEffect()
		{
			toggleRainbowEffect( true );
		}


		public void eraseRainbowEffect()
		{
			toggleRainbowEffect( false );
		}
	}
}
