/*
 * Builds a paged menu for choosing a pro player in one tournament type, with four slots per page.
 * CreateButtons reads the tournament mode data, shows the layers for game mode and current stage,
 * loads an avatar plate for each pro in the list and creates the slots, then draws the first page
 * with refresh(0). refresh fills the slots from m_start_id onward and rebuilds the arrow buttons,
 * which move by one page. In each slot, the selected pro gets a CHANGE_NOW marker and, when
 * selection is allowed, any other pro gets a change button that sends a select request to the
 * server. The result comes back through OnSelectResultReceived, which stores the chosen id and
 * redraws the same page; OnUpdate runs the plate loader every frame and OnExit releases
 * everything.
 */
using UnityEngine;
using System.Collections.Generic;

using AEU = DraveBex;
using DraveBex;
using AEWidget;

namespace Menu {
	/**
	* @brief トーナメント：プロ選択メニュー
	*/
	class TournamentV2ProSelector : Menu.Internal.MenuNode {
		/** @brief トーナメント種別 */
		readonly Tournament.TournamentV2Type tournamentType;
		/** @brief 基本のAE Player priority */
		readonly int BASE_PRIORITY;
		MJM.WebViewWithSkin webView;
		/// <summary>
		/// Created in CreateButtons, run by OnUpdate, and disposed and set to null in OnExit.
		/// </summary>
		Tournament.AvatarPlateLoader_Advanced m_loader;
		/// <summary>
		/// Kept from CreateButtons so that the arrow buttons, which are rebuilt later, can snap to
		/// its PRO_SEL_ARROW position layers.
		/// </summary>
		DraveBex.AEPlayer m_base_image_player;
		AEWidget.LoopPushMarkerButton m_left_arrow;
		AEWidget.LoopPushMarkerButton m_right_arrow;
		/// <summary>
		/// Index of the plate shown in the first slot; with 10 plates the page starts are 0, 4 and
		/// 8.
		/// </summary>
		int m_start_id;
		List<AEWidget.TouchableBase> button_list = new List<AEWidget.TouchableBase>();
		List<DraveBex.AEPlayer> parts_list = new List<DraveBex.AEPlayer>();
		/// <summary>
		/// Every plate returned by the loader; refresh shows a window of at most NUM_OF_CONTENTS of
		/// them.
		/// </summary>
		List<Tournament.TournamentAvatarPlate> m_avatar_plate_list = new List<Tournament.TournamentAvatarPlate>();
		/// <summary>
		/// Number of slots on screen, and the step both arrows page by.
		/// </summary>
		readonly int NUM_OF_CONTENTS = 4;
		/// <summary>
		/// CreateButtons fills this with NUM_OF_CONTENTS slots; slot i uses position layer
		/// TOUR_PRO{i+1}__POS.
		/// </summary>
		List<AvatarUnit> m_avatar_unit_list = new List<AvatarUnit>();

		/// <summary>
		/// Private; instances are made through Create, which wraps them in decorators.
		/// </summary>
		private TournamentV2ProSelector(MenuSequenceManager parent, Tournament.TournamentV2Type tournamentType) : base(parent) {
			this.tournamentType = tournamentType;
			this.BASE_PRIORITY = 2;
		}

		protected override DraveBex.FileManage.CompData BaseImageCompName { get { return DraveBex.FileSets.MENU.GAME_ONLINE.CompList.TOUR_PRO_SEL; } }
		protected override AEAuthFileSet BaseImageFileSet { get { return DraveBex.FileSets.MENU.GAME_ONLINE.FileSet; } }
		protected override string BackButtonLabel { get { return "MainMenu" ; } }
		protected override AEWidget.LoopPushMarkerButton CreateBackButton() {
			return new MainMenuButton();
		}
		protected override MJM.Sequence.SequenceBase<MenuSequenceManager> CreatePreviousSequence() {
			return MainMenu.Create(this.parent);
		}

		/// <summary>
		/// Detaches and hides each plate and deactivates each slot, which also disposes its change
		/// controls, so refresh starts from an empty screen. Null plates are skipped.
		/// </summary>
		void clearContents() {
			foreach (var plate in m_avatar_plate_list) {
				if (plate == null) {
					continue;
				}

				plate.transform.parent = null;
				plate.ReqVisible(false);
			}
			foreach (var avatar_unit in m_avatar_unit_list) {
				avatar_unit.IsActive = false;
			}
		}

		/// <summary>
		/// Shows plates from in_start_id up to four further, clamped to the list length. Example:
		/// 10 plates with start 8 gives plate_end = min(12, 10) = 10, so two slots are filled and
		/// two stay inactive; has_left is true and has_right is false. If the mode data can't be
		/// read, everything stays hidden and neither m_start_id nor the arrows change.
		/// </summary>
		void refresh(int in_start_id) {
			clearContents();

			TournamentV2ModeMenuData in_mode_menu_data;
			TournamentV2ModeMenuParam in_mode_menu_param;
			if (!Tournament.Util.GetTournamentModeDatas(tournamentType, out in_mode_menu_data, out in_mode_menu_param)) {
				return;
			}

			m_start_id = in_start_id;
			int plate_end = Mathf.Min(m_start_id + NUM_OF_CONTENTS, m_avatar_plate_list.Count);
			for (int snap_id = 0; snap_id < plate_end - m_start_id; ++snap_id) {
				// snap_id picks the slot; m_start_id + snap_id picks the plate.
				AvatarUnit avatar_unit = m_avatar_unit_list[snap_id];
				Tournament.TournamentAvatarPlate plate = m_avatar_plate_list[m_start_id + snap_id];

				avatar_unit.IsActive = true;
				plate.ReqVisible(true);

				avatar_unit.SnapAvatarPlate(plate, in_mode_menu_data, in_mode_menu_param);
			}

			bool has_left = (m_start_id > 0);
			bool has_right = (plate_end < m_avatar_plate_list.Count);
			setLeftArrow(has_left);
			setRightArrow(has_right);
		}

		/// <summary>
		/// Always disposes the old arrow first, so repeated refreshes never stack buttons; with
		/// false it only removes the arrow, which OnExit relies on.
		/// </summary>
		void setLeftArrow(bool in_flag) {
			if (m_left_arrow != null) {
				m_left_arrow.Dispose();
				m_left_arrow = null;
			}
			if (!in_flag) {
				return;
			}
			LoopPushMarkerButton button = new AEWidget.LoopPushMarkerButton(
					BaseImageFileSet, "PRO_SEL_ARROW", BASE_PRIORITY,
					Menu.Internal.MenuAEManager.Instance.UserScreenManager);
			button.OnPush.AddEventListener(delegate(object o) {
				SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);
				// Goes back one page, clamped at zero: start 4 gives 0, and so does start 2.
				refresh(Mathf.Max(0, m_start_id - NUM_OF_CONTENTS));
			});
			DraveBex.AEFunctions.SnapToAELayer(m_base_image_player, "PRO_SEL_ARROW_L__POS", button.aeItem);
			m_left_arrow = button;
		}

		void setRightArrow(bool in_flag) {
			if (m_right_arrow != null) {
				m_right_arrow.Dispose();
				m_right_arrow = null;
			}
			if (!in_flag) {
				return;
			}
			LoopPushMarkerButton button = new AEWidget.LoopPushMarkerButton(
					BaseImageFileSet, "PRO_SEL_ARROW_REV", BASE_PRIORITY,
					Menu.Internal.MenuAEManager.Instance.UserScreenManager);
			button.OnPush.AddEventListener(delegate(object o) {
				SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);
				// Goes forward one page, clamped to the last plate index: with 10 plates, start 4
				// gives min(9, 8) = 8.
				refresh(Mathf.Min(m_avatar_plate_list.Count - 1, m_start_id + NUM_OF_CONTENTS));
			});
			DraveBex.AEFunctions.SnapToAELayer(m_base_image_player, "PRO_SEL_ARROW_R__POS", button.aeItem);
			m_right_arrow = button;
		}

		/// <summary>
		/// Returns the back and bottom bar buttons even when the mode data is missing; in that case
		/// no plates, slots or arrows are built. The back button opens TournamentV2ModeMenu for the
		/// same type, while CreatePreviousSequence goes to MainMenu.
		/// </summary>
		protected override List<Menu.Internal.MenuButton> CreateButtons(DraveBex.AEPlayer baseImagePlayer) {
			bool isActive = true;
			List<Menu.Internal.MenuButton> list = new List<Menu.Internal.MenuButton>();

			BackSequenceButton backButton = new BackSequenceButton(baseImagePlayer, this.parent, this.BaseImageFileSet,
				"BUTTON_RETURN",
				this.BASE_PRIORITY,
				TournamentV2ModeMenu.Create(parent, tournamentType));
			AEFunctions.SnapToAELayer(baseImagePlayer, "BTN_RETURN__POS", backButton.Button.aeItem);
			list.Add(backButton);

			list.AddRange(TournamentV2TopMenu.CreateBottomBarButtons(this.parent, baseImagePlayer));

			TournamentV2ModeMenuData ModeData;
			TournamentV2ModeMenuParam ModeParam;
			if (!Tournament.Util.GetTournamentModeDatas(tournamentType, out ModeData, out ModeParam)) {
				return list;
			}

			m_base_image_player = baseImagePlayer;
			AE.IComposition composition = baseImagePlayer.composition;
			var is_sanma = MJM.GameModeUtil.IsSanma(ModeData.Schedule.GameMode);
			// TON and 3MA are shown exclusively of each other; because isActive is true, the 3MA
			// test equals is_sanma.
			AEFunctions.SetVisibleLayerSwitch(composition, "TON", is_sanma != true);
			AEFunctions.SetVisibleLayerSwitch(composition, "3MA", is_sanma == isActive);

			Tournament.StageID current_id = ModeData.Schedule.CurrentStageID;
			// At most one of STG1 to STG4 is visible, and Final maps to STG4.
			AEFunctions.SetVisibleLayerSwitch(composition, "STG1", current_id == Tournament.StageID.Stage1);
			AEFunctions.SetVisibleLayerSwitch(composition, "STG2", current_id == Tournament.StageID.Stage2);
			AEFunctions.SetVisibleLayerSwitch(composition, "STG3", current_id == Tournament.StageID.Stage3);
			AEFunctions.SetVisibleLayerSwitch(composition, "STG4", current_id == Tournament.StageID.Final);

			baseImagePlayer.FindTextLayer("SETSU__TEXT").Text = string.Format("第{0}節", ModeData.Schedule.SeasonNum);

			m_loader = new Tournament.AvatarPlateLoader_Advanced(true, 5f);
			List<int> user_ids = new List<int>();
			foreach (TournamentV2ModeMenuData.TournamentV2SelectProData.Element element in ModeData.SelectProData.ProList) {
				user_ids.Add(element.UserID);
			}

			// Replaces the list outright; the plates come from the loader and are then updated by
			// the loop below.
			m_avatar_plate_list = m_loader.CreateProAvatars(user_ids, ModeData.Schedule.TournamentID);

			foreach (var plate in m_avatar_plate_list) {
				// One priority above the base image; the name is taken from the first ProList
				// entry with the same UserID, and is left unchanged when there is none.
				plate.Priority = BASE_PRIORITY + 1;

				foreach (TournamentV2ModeMenuData.TournamentV2SelectProData.Element element in ModeData.SelectProData.ProList) {
					if (plate.UserID != element.UserID) {
						continue;
					}
					plate.NameLabel = element.NickName;
					break;
				}

				plate.KatagakiVisible = false;
			}

			for (int i = 0; i < NUM_OF_CONTENTS; ++i) {
				m_avatar_unit_list.Add(new AvatarUnit(baseImagePlayer, i, OnSelectResultReceived, BASE_PRIORITY));
			}

			refresh(0);

			return list;
		}

		/// <summary>
		/// Called by a slot after the server replies. The id is stored only on success, but the
		/// page is redrawn either way, so CHANGE_NOW and the change buttons follow the stored
		/// SelectedProUserID.
		/// </summary>
		void OnSelectResultReceived(bool in_is_select_success, int in_selected_pro_user_id) {
			TournamentV2ModeMenuData in_mode_menu_data;
			TournamentV2ModeMenuParam in_mode_menu_param;
			if (in_is_select_success && Tournament.Util.GetTournamentModeDatas(tournamentType, out in_mode_menu_data, out in_mode_menu_param)) {
				in_mode_menu_param.SelectedProUserID = in_selected_pro_user_id;
				Tournament.Util.SetTournamentModeParam(tournamentType, in_mode_menu_param);
			}

			refresh(m_start_id);
		}

		override public void OnEntry() {
			base.OnEntry();
		}

		override public void OnUpdate() {
			base.OnUpdate();
			// The loader is null until CreateButtons reaches valid mode data.
			if (m_loader != null) {
				m_loader.Update();
			}
		}

		override public void OnExit() {
			base.OnExit();
			MJM.Item.ItemDispUtil.disposeWarnDialog();
			if (webView != null) {
				if (!webView.IsDisposed) {
					webView.Dispose();
				}
				webView = null;
			}
			foreach (AEWidget.TouchableBase touchable in button_list) {
				touchable.Dispose();
			}
			button_list.Clear();
			foreach (DraveBex.AEPlayer player in parts_list) {
				player.Dispose();
			}
			parts_list.Clear();
			// Slots are disposed before the arrows and the loader; disposing a slot also clears
			// the touch block and removes its loading effects.
			foreach (var avatar_unit in m_avatar_unit_list) {
				avatar_unit.Dispose();
			}
			m_avatar_unit_list.Clear();
			setLeftArrow(false);
			setRightArrow(false);
			// Replaced with a new empty list, so a later refresh finds no plates.
			m_avatar_plate_list = new List<Tournament.TournamentAvatarPlate>();
			if (m_loader != null) {
				m_loader.Dispose();
				m_loader = null;
			}
		}

		/**
		 * @brief Create
		 */
		public static MJM.Sequence.SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent, Tournament.TournamentV2Type tournamentType) {
			return new MJM.ReloadButtonDecorator<MenuSequenceManager>(
				new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
					new TournamentV2ProSelector(parent, tournamentType),
					delegate () {
						// The decorator receives a factory that builds a fresh selector for the
						// same parent and tournament type.
						return Create(parent, tournamentType);
					},
					parent
				),
				parent.playerInfoWindow,
				parent
			);
		}

		//-------------------------------------

		class AvatarUnit {
			/// <summary>
			/// One on-screen slot: a looping TOUR_PRO player snapped to the base image, into which
			/// refresh places a plate and a change control drawn at BASE_PRIORITY + 2.
			/// </summary>
			readonly int BASE_PRIORITY;
			DraveBex.AEPlayer m_base_auth;
			AEWidget.LoopPushMarkerButton m_change_button;
			DraveBex.AEPlayer m_dummy_change_button;
			/// <summary>
			/// Invoked with (success, pro id) after the server reply; in this file it is
			/// OnSelectResultReceived.
			/// </summary>
			System.Action<bool, int> m_on_pro_changed;
			MJM.SystemUI.MessageDialog m_dialog;
			/// <summary>
			/// Counts the loading effects this slot has added and not yet removed, so Dispose can
			/// remove exactly that many.
			/// </summary>
			int m_nb_loading_effect;
			/// <summary>
			/// Set once by Dispose; every button and network callback checks it first, so events
			/// that arrive late do nothing.
			/// </summary>
			bool m_is_disposed;

			public AvatarUnit(DraveBex.AEPlayer baseImagePlayer, int in_snap_id, System.Action<bool, int> in_on_pro_changed, int base_priority) {
				BASE_PRIORITY = base_priority;
				m_on_pro_changed = in_on_pro_changed;

				AEPlayer auth = AEItemCreator.CreateAEPlayar(
					DraveBex.FileSets.MENU.GAME_ONLINE.CompList.TOUR_PRO, DraveBex.AEScreens.User);
				auth.priority = BASE_PRIORITY;
				auth.wrapMode = DraveBex.WrapMode.Loop;
				auth.Play();
				// in_snap_id counts from zero while the layers count from one: slot 0 uses
				// TOUR_PRO1__POS.
				DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, string.Format("TOUR_PRO{0}__POS", in_snap_id + 1), auth);

				m_base_auth = auth;
				m_base_auth.FindTextLayer("TOUR_CHIP__TEXT").Text = string.Empty;

				IsActive = false;
			}

			void disposeDialog() {
				if (m_dialog != null) {
					m_dialog.Dispose();
					m_dialog = null;
				}
			}
						
			/// <summary>
			/// Disposes the previous controls, then picks one case: the selected pro gets a
			/// CHANGE_NOW marker that does nothing on touch; otherwise, if selection is available,
			/// a change button; otherwise nothing is placed at that position.
			/// </summary>
			public void SnapAvatarPlate(Tournament.TournamentAvatarPlate in_plate, TournamentV2ModeMenuData in_mode_menu_data, TournamentV2ModeMenuParam in_mode_menu_param) {
				DraveBex.AEFunctions.SnapToAELayer(m_base_auth, "PRO_AVT__POS", in_plate.aeItem);
				disposeButtons();

				if (in_plate.UserID == in_mode_menu_param.SelectedProUserID) {
					// 選択中のプロの場合はCHANGE_NOWを表示する
					AEPlayer change_now = AEItemCreator.CreateAEPlayar(
						DraveBex.FileSets.MENU.GAME_ONLINE.CompList.PRO_CHANGE_NOW, DraveBex.AEScreens.User);
					change_now.priority = BASE_PRIORITY + 2;
					change_now.wrapMode = DraveBex.WrapMode.Loop;
					change_now.Play();

					DraveBex.AEFunctions.SnapToAELayer(m_base_auth, "PRO_CHANGE_BTN__POS", change_now);
					m_dummy_change_button = change_now;
				}
				else if (in_mode_menu_data.SelectProData.IsAvailableSelect) {
					// 選択可能なプロの場合はCHANGEボタンを表示

					LoopPushMarkerButton button = new AEWidget.LoopPushMarkerButton(
						DraveBex.FileSets.MENU.GAME_ONLINE.FileSet, "PRO_CHANGE_BTN", BASE_PRIORITY + 2,
						Menu.Internal.MenuAEManager.Instance.UserScreenManager);
					button.OnPush.AddEventListener(delegate (System.Object sender) {
						if (m_is_disposed) {
							return;
						}

						SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D);
						// Touches stay blocked from the push until the server reply or Dispose
						// clears the block.
						TouchWrapper.TouchManager.IsIgnoreTouches = true;
					});

					// The request is sent only after the push animation ends.
					button.OnPushAnimEnded.AddEventListener(delegate(object o) {
						if (m_is_disposed) {
							return;
						}

						MJM.Item.ItemDispUtil.addNowLoadingEffect(1);
						m_nb_loading_effect++;
						MJM.Network.ApplicationServerAPI.RequestTournamentV2SelectPro(in_mode_menu_data.Schedule.TournamentID, in_mode_menu_data.Schedule.CurrentStageID, in_plate.UserID, 
							delegate (bool success, System.Net.HttpStatusCode status, bool isSelectSuccess, int proUserID) {
							if (m_is_disposed) {
								return;
							}

							// Touches are re-enabled whatever the result; if the slot was disposed
							// first, Dispose has already done this.
							TouchWrapper.TouchManager.IsIgnoreTouches = false;
							if (success && isSelectSuccess) {
								SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_SELECT_OK, SoundManager.SourceCategory.SE_2D);

							} else {
								MJM.Item.ItemDispUtil.requestWarnDialog("変更失敗しました");
							}

							if (m_on_pro_changed != null) {
								// proUserID is passed even on failure; OnSelectResultReceived
								// ignores it then.
								m_on_pro_changed(success && isSelectSuccess, proUserID);
							}

							// The guard keeps the counter from going below zero after Dispose has
							// reset it.
							if (m_nb_loading_effect > 0) {
								MJM.Item.ItemDispUtil.decNowLoadingEffect(1);
								m_nb_loading_effect--;
							}
						});
					});
					DraveBex.AEFunctions.SnapToAELayer(m_base_auth, "PRO_CHANGE_BTN__POS", button.aeItem);
					m_change_button = button;
				}

				// "---" stays when the plate's pro is not in ProList.
				ChipText = "---";
				foreach (TournamentV2ModeMenuData.TournamentV2SelectProData.Element element in in_mode_menu_data.SelectProData.ProList) {
					if (element.UserID == in_plate.UserID) {
						ChipText = string.Format("{0}", element.RewardChip);
						break;
					}
				}
			}

			string ChipText {
				set {m_base_auth.FindTextLayer("TOUR_CHIP__TEXT").Text = value;}
			}

			/// <summary>
			/// Write-only. Hiding a slot disposes its change controls; showing it does not recreate
			/// them, only SnapAvatarPlate does.
			/// </summary>
			public bool IsActive {
				set {
					m_base_auth.videoActive = value;
					if (!value) {
						disposeButtons();
					}
				}
			}

			/// <summary>
			/// Safe to call twice. Example: with one request still pending, it calls
			/// decNowLoadingEffect(1) and clears the touch block, because that reply is then
			/// ignored.
			/// </summary>
			public void Dispose() {
				if (m_is_disposed) {
					return;
				}

				TouchWrapper.TouchManager.IsIgnoreTouches = false;
				
				m_is_disposed = true;
				disposeButtons();
				if (m_base_auth != null) {
					m_base_auth.Dispose();
					m_base_auth = null;
				}

				disposeDialog();

				MJM.Item.ItemDispUtil.decNowLoadingEffect(m_nb_loading_effect);
				m_nb_loading_effect = 0;
			}

			void disposeButtons() {
				if (m_change_button != null) {
					m_change_button.Dispose();
					m_change_button = null;
				}
				if (m_dummy_change_button != null) {
					m_dummy_change_button.Dispose();
					m_dummy_change_button = null;
				}
			}
		}
	}
}
