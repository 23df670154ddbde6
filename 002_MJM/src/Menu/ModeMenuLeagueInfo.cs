/*
 * Places a league info button on a layer of the given base animation, showing promotion or
 * demotion color, the grade image and the rank. Update has to run regularly. It disposes the
 * league web window once that window reports finished. When the static IsLeagueDataUpdated flag is
 * set, it rebuilds the button from the stored player profile and clears the flag. Pushing the
 * button opens the window after the push animation ends.
 */
using System;

using UnityEngine;

using AEWidget.Footage;

using MJM;
using DraveBex;
using AEWidget;

namespace Menu {

	public class ModeMenuLeagueInfo : IDisposable {
		private DraveBex.AEPlayer m_base_auth;

		private LoopPushPauseMarkerButton m_league_button;

		private bool m_is_sanma;
		
		// 段位戦WEBウインドウ
		private MenuLeagueInfoWindow m_window;

		/// <summary>
		/// The flag is static, so any code can raise it and all instances share it; the constructor
		/// clears it.
		/// </summary>
		public static bool IsLeagueDataUpdated {
			get; set;
		}

		public ModeMenuLeagueInfo(bool in_is_sanma, DraveBex.AEPlayer in_base_auth, PlayerLeagueData in_league_data) {
			IsLeagueDataUpdated = false;
			// m_base_auth has to be set before createButton, which reads its priority and
			// transform.
			m_base_auth = in_base_auth;
			m_league_button = createButton(in_league_data, in_is_sanma);
			m_is_sanma = in_is_sanma;
		}

		public void Update() {

			// ウインドウが閉じられたら破棄する
			if (m_window != null && m_window.IsFinish()) {
				m_window.Dispose();
				m_window = null;
			}

			if (IsLeagueDataUpdated) {
				if (m_league_button != null) {
					m_league_button.Dispose();
					m_league_button = null;
				}
				PlayerProfileData profile_data;
				if( UserDataManager.GetData<PlayerProfileData>( UserDataType.PlayerProfile, out profile_data ) ) {
					// League4nin is used when m_is_sanma is false and League3nin when it is true;
					// if the matching entry is null, the button stays removed.
					if( !m_is_sanma && profile_data.League4nin != null ) {
						m_league_button = createButton( profile_data.League4nin, m_is_sanma );
					}
					if( m_is_sanma && profile_data.League3nin != null  ) {
						m_league_button = createButton( profile_data.League3nin, m_is_sanma );
					}
				}
				IsLeagueDataUpdated = false;
			}
		}

		public void Dispose() {

			if (m_league_button != null) {
				m_league_button.Dispose();
				m_league_button = null;
			}

			if( m_window != null ) {
				m_window.Dispose();
				m_window = null;
			}
		}


		// -----------------------
		// 内部処理
		// -----------------------

		private LoopPushPauseMarkerButton createButton( PlayerLeagueData in_league_data, bool in_is_sanma ) {
			// 昇降格に応じた色にする
			string layer_name = "LEAGUE_INFO__POS";
			string comp_name = "LEAGUE_INFO_";
			// Promotion selects the RED composition, otherwise Demotion selects BLUE, otherwise
			// WHITE; if both flags are set, Promotion wins.
			if( in_league_data.Promotion ) {
				comp_name += "RED";
			} else if( in_league_data.Demotion ) {
				comp_name += "BLUE";
			} else {
				comp_name += "WHITE";
			}

			// The button is drawn one priority above the base animation and is parented to the
			// base animation's transform.
			LoopPushPauseMarkerButton league_button = new LoopPushPauseMarkerButton(DraveBex.FileSets.MENU.GAME_ONLINE.FileSet, comp_name, m_base_auth.priority + 1, DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.User));
			DraveBex.AEFunctions.SnapToAELayer(m_base_auth, layer_name, league_button.aeItem);
			league_button.transform.parent = m_base_auth.transform;
            league_button.OnPush.AddEventListener((sender) => {
				// Button_Type2の押したときのSEのまま（2018/11/7の時点）
				SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);
			});
            // A window opens only when none is held; Update clears m_window once the window
            // finishes, so a later push can open a new one.
            league_button.OnPushAnimEnded.AddEventListener((sender) => {
				// 押した後のアニメーションが終わって初めて処理する
				if( m_window == null ) {
					if( in_is_sanma ) {
						m_window = new MenuLeagueInfoWindow( MenuLeagueInfoWindow.Mode.SANMA_LEAGUE_PLAY_DATA );
					} else {
						m_window = new MenuLeagueInfoWindow( MenuLeagueInfoWindow.Mode.TONPU_LEAGUE_PLAY_DATA );
					}
				}
			});

			// 段位レベル表示
			Texture league_grade_tex = LeagueUtil.GetLeagueGradeTexture( in_league_data.Grade );
			if( league_grade_tex != null ) {
				AE.ILayer layer_grade = league_button.aePlayer.composition.FindLayerByName("LEAGUE__POS");
				m_base_auth.OverrideLayer(layer_grade, league_grade_tex);
				layer_grade.videoActive = true;
			}

			FontFootage font_footage_rank = league_button.aePlayer.FindTextLayer("JUNNI__TEXT");
			// An absent rank shows as ---; a rank of 3, for example, shows as 3位.
			if( ! in_league_data.Rank.HasValue ) {
				font_footage_rank.Text = "---";
			} else {
				font_footage_rank.Text = in_league_data.Rank + "位";
			}
			font_footage_rank.Layer.videoActive = true;

			return league_button;
		}
	}
}
