/*
 * Shows the shanten count of the seat-0 player in a console panel. The constructor spawns the
 * panel hidden and records its default position from the "SHANTEN__POS" layer of a temporary
 * bottom-right layout part. updateShantenNumLayer, gated by IsDispActive, raises the panel by the
 * hand window height and reads the count through getCurrentShantenNum. It redraws only when the
 * panel appears or the count changes: 0 plays the TENPAI layer on its LOOP marker range with a
 * sound, and 1 to 6 shows a paused number frame.
 */
using System;
using AEU = DraveBex;
using UnityEngine;
using MJM;
using MJM.Item;
using DraveBex;

namespace Game.Console
{
	public class ShantenDisp : System.IDisposable
	{
		public		ShantenDisp() {
			m_shanten_disp			= GameConsole.spawnConsoleParts2D("SHANTEN");
			m_shanten_disp.wrapMode	= AEU.WrapMode.Loop;
			m_shanten_disp.Pause();
			m_shanten_disp.priority	= 9;
			m_shanten_disp.videoActive = false;

			AEPlayer layout_parts2d	= GameConsole.spawnConsoleParts2D("LAYOUT_BR");
			// If the layout part can't be spawned, the default position stays at zero.
			if(layout_parts2d == null)	return;
			
			AEFunctions.SetAnchorPoint(layout_parts2d.gameObject, LayoutPivot.BottomRight);
			GameConsole.ConnectToLayoutPivot(layout_parts2d.gameObject, AEScreens.GameConsole, DraveBex.LayoutBase.BOTTOM_RIGHT, LayoutMode.SAFE_AREA);
			AEFunctions.SnapToAELayer(layout_parts2d, "SHANTEN__POS", m_shanten_disp.transform);
			m_default_lpos			= m_shanten_disp.transform.localPosition;

			layout_parts2d.Dispose();
			UnityEngine.GameObject.Destroy(layout_parts2d.gameObject);
		}

		public bool	IsDispActive
		{
			get;set;
		}

		/// <summary>
		/// The before-discard calculation is used while the hand holds a drawn pai, and the
		/// after-discard one otherwise. Returns false with 0 while the KANDORA cut-in is showing,
		/// while sp_ctrl is unfinished, or when the count falls outside 0 to 6. For example, a
		/// count of 3 gives true and 3, while 7 gives false and 0.
		/// </summary>
		public static bool getCurrentShantenNum(out int out_shanten)  {
			Game.Player.PlayerBase	pb	= DispManager.getRefPlayerBySeat(0);
			if(pb != null && pb.tehai != null && pb.bakyou != null) {
				NORLATEC.ShantenWork	work	= null;
				if(pb.tehai.IsTumoPaiContain()) {
					work	= pb.norlatecCalcShantenBeforeDahai.shanten_work;
				} else {
					work	= pb.norlatecCalcShantenAfterDahai.shanten_work;
				}
				
				if (OverlayCutin.isCutinDisplayed(OverlayCutin.Type.KANDORA))
				{
					out_shanten = 0;
					return false;
				}

				if(work != null) {
					if( work.sp_ctrl != null && work.sp_ctrl.finished == false) {
						out_shanten = 0;
						return false;
					}
					if(work.shanten >= 0 && work.shanten < 10 ) {
						if(work.shanten <= 6 ) {
							out_shanten	= work.shanten;
							return true;
						}
					}
				}
			}

			out_shanten				= 0;
			return false;
		}

		public void updateShantenNumLayer() {
			if(m_shanten_disp == null)		return;

			if(IsDispActive)
			{
				// The offset is recomputed from the stored default on every call, so it follows
				// the hand window height without building up.
				float tehaiWindowHeight = GameConsole.GetTehaiWindowHeight();
				var vector = m_default_lpos;
				vector.y += tehaiWindowHeight;
				m_shanten_disp.transform.localPosition = vector;
				int cur_shanten		= 0;
				bool getFlag = getCurrentShantenNum(out cur_shanten);
				if(!getFlag)
				{
					// When no reading is available, the last count is kept on screen rather than
					// hiding the panel. A hidden panel stays hidden until a count is available.
					if(!m_shanten_disp.videoActive)	return;
					cur_shanten		= m_current_shanten;
				}

				bool	is_disp	= m_shanten_disp.videoActive;
				m_shanten_disp.videoActive	= true;
				// Redrawing only when the panel appears or the count changes keeps the tenpai
				// animation and sound from restarting every frame.
				if(!is_disp || cur_shanten != m_current_shanten) {
					if(cur_shanten == 0) {
						//	聴牌だけ出す。
						AEFunctions.SetVisibleLayerSwitch(m_shanten_disp.composition, "TENPAI",				true);
						AEFunctions.SetVisibleLayerSwitch(m_shanten_disp.composition, "SHANTEN",			false);
						AEFunctions.SetVisibleLayerSwitch(m_shanten_disp.composition, "SHANTEN_NUM",		false);
						AEFunctions.SetTimeRangeByMarker(m_shanten_disp, "LOOP");
						m_shanten_disp.Seek(0f);
						m_shanten_disp.Play();
						SoundManager.requestSceneSE(Sound.SoundDefines.GAME_SE_TENPAI_TELOP, SoundManager.SourceCategory.SE_2D);
					} else {
						//	何向聴の文字と、数字を出す。
						AEFunctions.SetVisibleLayerSwitch(m_shanten_disp.composition, "TENPAI",				false);
						AEFunctions.SetVisibleLayerSwitch(m_shanten_disp.composition, "SHANTEN",			true);
						AEFunctions.SetVisibleLayerSwitch(m_shanten_disp.composition, "SHANTEN_NUM",		true);
						// Shows the child layer named by the count's digits, for example "4".
						ItemDispUtil.selectSingleChildLayer(m_shanten_disp.composition, "SHANTEN_NUM", cur_shanten.ToString());
					
					
						AEFunctions.RestTimeRange(m_shanten_disp);
						m_shanten_disp.Seek(0f);
						m_shanten_disp.Pause();
					}
					m_current_shanten	= cur_shanten;
				}
			}else{
				m_shanten_disp.videoActive = false;
			}
		}

		public void Dispose() {
			if(m_shanten_disp != null) {
				m_shanten_disp.Dispose();
				m_shanten_disp	= null;
			}
		}

		/// <summary>
		/// Because the panel is hidden here, the next reading counts as the panel appearing, so it
		/// is redrawn even if it equals the reset count of 0.
		/// </summary>
		public void clear() {
			if(m_shanten_disp != null) {
				m_shanten_disp.videoActive	= false;
			}
			m_current_shanten = 0;
		}

		private AEPlayer	m_shanten_disp;
		private int			m_current_shanten;
		private Vector3		m_default_lpos		= Vector3.zero;

	}

}
