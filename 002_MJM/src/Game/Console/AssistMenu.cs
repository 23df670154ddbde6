/*
 * Builds a side assist panel of three hold buttons on a looping base window and drives them every
 * frame. The constructor spawns the base window and snaps it to the side of the top-left layout.
 * It then creates the daiso, gyakuten and anzenhai buttons through setupHoldButton, and each
 * button is snapped to its layer in the base window and starts disabled. update advances each
 * button, and while the gyakuten button is pushed it requests the current gyakuten display.
 * Dispose releases the buttons, then the base window, and drops the spawner reference.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using ButtonFeedbackDelegate = GameConsole.ButtonFeedbackDelegate;
using AEU = DraveBex;

namespace Game.Console
{
	// 支援メニューに関する関連。オプションメニューとも関連が深い
	public class AssistMenu : IDisposable
	{
		ConsoleSpawnerBase			m_spawner	= null;
		DraveBex.AEPlayer				m_base_window = null;//ベースウインドウ
		ActionButton				m_daiso_disp = null;//大相ボタン
		ActionButton				m_gyakuten_disp = null;//逆転ボタン
		ActionButton				m_anzenhai_disp = null;//安牌ボタン

		public AssistMenu( ConsoleSpawnerBase in_spawner )
		{
			m_spawner = in_spawner;
			m_base_window = GameConsole.spawnConsoleParts2D("ASSIST_BASE");

			// ベースウインドウ
			m_base_window.wrapMode = AEU.WrapMode.Loop;
			m_base_window.anchorPoint = Vector3.zero;
			m_base_window.priority = -1	;

			Util.setupConsoleTransform( m_base_window.gameObject, AEU.LayoutPivot.MiddleLeft, "LAYOUT_TL", "ASSIST_BASE__POS", Util.SnapMode.SNAP_TO_SIDELINE );

			//【大相】
			// 大相ボタンを作る
			m_daiso_disp = setupHoldButton( "ASSIST_DAISO", "DAISO__POS", delegate( bool flag,bool is_touched )
			{
                // Only a false flag opens the daiuchi start dialog; a true flag is ignored.
                if (flag) {
				}
                else {

                    DispManager.RequestDaiuchStartDialog();
                }
			} );
            m_daiso_disp.changeEnableCondition(false);

			//【逆転】
			// 逆転ボタンを作る
			m_gyakuten_disp = setupHoldButton( "ASSIST_TOP", "TOP__POS" );

			//【安全牌】
			// 安牌ボタンを作る
			m_anzenhai_disp = setupHoldButton( "ASSIST_ANZENHAI", "ANZENHAI__POS", delegate( bool flag,bool is_touched )
			{
				// The assist reads the player at seat 0, and it does nothing if that player or its
				// bakyou is missing.
				Game.Player.PlayerBase man = DispManager.getRefPlayerBySeat( 0 );
				if( man == null || man.bakyou == null )
					return;

				if( flag ) {
					// 100%安全牌アシストを表示する
					List<MJM.PaiNum> safe_pais = man.bakyou.kanzen_anpai;

					// On a true flag, every existing assist mark is erased before the kanzen_anpai
					// marks are drawn. On a false flag, only the anzenhai marks are erased.
					GameConsole.eraseAssistMark();
					GameConsole.reqAssistMark_Anzenhai( safe_pais );
				}
				else {
					GameConsole.eraseAssistMark_Anzenhai();
				}
			});
		}
		private ActionButton setupHoldButton( string in_key_str, string in_snap_layer_name, ButtonFeedbackDelegate	in_feedback_func = null ) {

			// Asset keys come from the prefix, so "ASSIST_TOP" gives "ASSIST_TOP_ON_LOOP",
			// "ASSIST_TOP_ON_PUSH" and "ASSIST_TOP_DISABLE"; the loop and push names are each
			// passed twice.
			ActionButton disp = new ActionButton(ActionButton.Type.HOLD,
				m_spawner, in_key_str + "_ON_LOOP", in_key_str + "_ON_PUSH", in_key_str + "_ON_LOOP", in_key_str + "_ON_PUSH", in_key_str + "_DISABLE", false, null);
			disp.activate();
			disp.changeEnableCondition(false);
			DraveBex.AEFunctions.SnapToAELayer( m_base_window, in_snap_layer_name, disp.getGameObject().transform );

			// ボタンSE
			disp.setEffectFunc( delegate( bool flag,bool is_touched ) {
				// The button sound plays only on a true flag, separately from any feedback
				// function set below.
				if (flag) {
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
				}
			});
			// 機能
			if( in_feedback_func != null ) {
				disp.setFeedbackFunc( in_feedback_func );
			}

			return disp;
		}

		public void Dispose() {
			// Each field is set to null after it is disposed, so a second Dispose call does
			// nothing.
			if( m_anzenhai_disp != null ) {
				m_anzenhai_disp.Dispose();
				m_anzenhai_disp = null;
			}
			if( m_gyakuten_disp != null ) {
				m_gyakuten_disp.Dispose();
				m_gyakuten_disp = null;
			}
			if( m_daiso_disp != null ) {
				m_daiso_disp.Dispose();
				m_daiso_disp = null;
			}
			if( m_base_window != null ) {
				m_base_window.Dispose();
				m_base_window = null;
			}

			m_spawner	= null;
		}

		public void update() {

			if( m_daiso_disp != null ) {
				m_daiso_disp.update();
			}

			if( m_gyakuten_disp != null ) {
				m_gyakuten_disp.update();

				// 現在保存されている逆転局面は出力する
				if( m_gyakuten_disp.getState() == ActionButton.State.ON_PUSHED )
					GameConsole.reqCurrentGyakutenDisp();
			}

			if( m_anzenhai_disp != null ) {
				m_anzenhai_disp.update();
			}
		}

		// 大相ボタンを表示する
		public bool changeEnableDaisoDisp( bool in_flag ) {
			if( m_daiso_disp == null )
				return false;

			return m_daiso_disp.changeEnableCondition( in_flag );
		}

		// 逆転ボタンを表示する
		public bool changeEnableGyakutenDisp( bool in_flag ) {
			if( m_gyakuten_disp == null )
				return false;

			return m_gyakuten_disp.changeEnableCondition( in_flag );
		}

		// 安牌ボタンを表示する
		public bool changeEnableAnzenhaiDisp( bool in_flag ) {
			if( m_anzenhai_disp == null )
				return false;

			return m_anzenhai_disp.changeEnableCondition( in_flag );
		}

		// 安牌ボタンが押下状態かを返す
		public bool isHoldingAnzenhaiButton() {
			if( m_anzenhai_disp == null )
				return false;

			// Only the ON_PUSHED state counts as held; every other state returns false.
			if( m_anzenhai_disp.getState() != ActionButton.State.ON_PUSHED )
				return false;

			return true;
		}

		/// <summary>
		/// This does the same as changeEnableDaisoDisp.
		/// </summary>
		public bool changeEnableDaisouDisp(bool in_flag)
		{
			if( m_daiso_disp == null )
				return false;

			return m_daiso_disp.changeEnableCondition( in_flag );
		}
	}
};
