/*
 * Builds the tournament event-select screen. For each of the two tournament types, setupSelectUnit
 * looks up schedule and entry data and picks what to place at the layer named by a prefix: a
 * navigation button, a warning-only button, a stage result sprite or a "not held" sprite.
 * CreateButtons joins those per-type buttons with a help button and the bottom-bar buttons, and
 * widgets that are not returned as MenuButtons are tracked in button_list and parts_list so that
 * OnExit can dispose them. The help button opens a WebView when one is supported and a browser
 * otherwise, using the path from makeHelpURI. Create wraps the menu in a chain of data, sound and
 * file decorators, while CreateFromLowerMenu adds only the reload and official-info decorators.
 */
using System;
using System.Collections.Generic;

using MJM.Sequence;

using StageID  = Tournament.StageID;
using AEU = DraveBex;

namespace Menu
{
	/// <summary>
	/// トーナメント2： 種目選択
	/// </summary>
	class TournamentV2TopMenu : Menu.Internal.MenuNode
	{
		/// <summary>
		/// Display priority shared by every sprite and button this menu creates, so they all sit on
		/// one layer above the base image.
		/// </summary>
		private readonly int BASE_PRIORITY = 2;

		//////////////////////////////////////////////////////////////////////
		///                              Data                              ///
		//////////////////////////////////////////////////////////////////////
		// HACK: WebView は一時的に表示したい場合は並列表示だと Depth が効かないため、表示のオーバーヘッドが許されるなら手動で生成と破棄を行うようにする
		MJM.WebViewWithSkin webView;


		//////////////////////////////////////////////////////////////////////
		///                            Resource                            ///
		//////////////////////////////////////////////////////////////////////
		private List<AEWidget.TouchableBase> button_list = new List<AEWidget.TouchableBase>();
		/// <summary>
		/// Together with button_list, holds the widgets created here that are not returned as
		/// MenuButtons, such as result and "not held" sprites and the help button; OnExit disposes
		/// every entry in both lists.
		/// </summary>
		private List<DraveBex.AEPlayer> parts_list = new List<DraveBex.AEPlayer>();


		private static AEWidget.EventHandler help_button_push_listener;
		private static AEWidget.EventHandler help_button_push_anim_end_listener;


		//////////////////////////////////////////////////////////////////////
		///                              API                               ///
		//////////////////////////////////////////////////////////////////////
		private TournamentV2TopMenu(MenuSequenceManager parent) : base(parent)
		{
		}


		// ボタンのセットアップ
		private List<Menu.Internal.MenuButton> setupSelectUnit(DraveBex.AEPlayer baseImagePlayer, string prefix, Tournament.TournamentV2Type tournamentType)
		{
			// Only MoveSequenceButton_GrayMarker navigation buttons go into this returned list;
			// every other widget made here is tracked in button_list or parts_list instead.
			List<Menu.Internal.MenuButton> buttons = new List<Menu.Internal.MenuButton>();

			// 開始判定
			bool isStarted = false;
			// 終了判定
			bool isFinished = false;
			TournamentV2ModeMenuData data;
			TournamentV2ModeMenuParam param;
			// When the lookup fails, isStarted stays false and the type is shown as not held;
			// param and data are null-checked further down before the entry layers and the season
			// text are set.
			if (Tournament.Util.GetTournamentModeDatas(tournamentType, out data, out param))
			{
				isStarted = true;

				// 節が終了しているなら終了と判定
				if (data.Schedule.IsStageFinished)
				{
					isFinished = true;
				}
			}

			// 未開催（「終了」ではない）
			bool noSchedule = false;
			if (!isStarted)
			{
				// スケジュールが未設定
				noSchedule = true;
			}
			else if (isFinished)
			{
				// 結果を表示するステージの番号を算出
				int showStageNum = 0;
				// Maps the current stage to a 1-based number, e.g. Stage3 gives 3 and Final gives
				// 4; any other ID leaves 0, which falls back to the "not held" display.
				switch(data.Schedule.CurrentStageID)
				{
					case StageID.Stage1: showStageNum = 1; break;
					case StageID.Stage2: showStageNum = 2; break;
					case StageID.Stage3: showStageNum = 3; break;
					case StageID.Final:  showStageNum = 4; break;
					default: break;
				}

				// 節が終了しているならステージの結果を表示する
				if (showStageNum == 0)
				{
					noSchedule = true;
				}
				else
				{
					string resultSpriteName;
					Tournament.StageResult stageResult = Tournament.StageResult.Unknown;
					// ResultList is indexed by stage number minus one: for Final, showStageNum is
					// 4 and ResultList[3] is read only when at least four results exist; otherwise
					// the result stays Unknown.
					if (data.UserData.ResultList.Count >= showStageNum)
					{
						stageResult = data.UserData.ResultList[showStageNum - 1];
					}

					// 成績はスプライトの切り替えで表示
					if (stageResult == Tournament.StageResult.Lose)
					{
						// Sprite names carry the stage number, e.g. stage 2 lost gives
						// "MAP2_LOSE".
						resultSpriteName   = string.Format("MAP{0}_LOSE", showStageNum); // 敗北
					}
					else
					{
						// Both Win and Unknown use the WIN sprite; the Unknown case is relabeled
						// just below.
						resultSpriteName   = string.Format("MAP{0}_WIN", showStageNum); // 敗北を除く残り
					}
					DraveBex.AEPlayer sprite = DraveBex.AEItemCreator.CreateAEPlayar(resultSpriteName, DraveBex.FileSets.MENU.GAME_ONLINE.FileSet, Menu.Internal.MenuAEManager.Instance.UserScreenManager);
					// For any result other than Win or Lose, such as Unknown from a short result
					// list, the WIN text is replaced so that the sprite only says the stage has
					// ended.
					if (stageResult != Tournament.StageResult.Win && stageResult != Tournament.StageResult.Lose)
					{
						sprite.FindTextLayer("WIN__TEXT").Text = "終了"; // 「WIN」文字を切り替えるだけなので下手に英単語にすると大文字にしにくい
					}
					sprite.priority                        = BASE_PRIORITY;
					sprite.wrapMode                        = AEU.WrapMode.Loop;
					sprite.Play();
					// The sprite is snapped onto the per-type position layer, e.g. "TON_BTN__POS"
					// for the Tonpu prefix.
					DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, prefix+"_BTN__POS", sprite);
					parts_list.Add(sprite);

					// 枠を非表示にする
					DraveBex.AEFunctions.SetVisibleLayerSwitch(baseImagePlayer.composition, prefix+"_BTN_WAKU", false);
				}
			}
			else
			{
				// 各ステージ毎のボタンを表示する
				string btnImageName;
				// Unlike the finished branch above, an unrecognized stage here falls to the
				// default case and uses the stage-1 button image.
				switch (data.Schedule.CurrentStageID)
				{
					case StageID.Stage1: default: btnImageName = "MAP1_BTN"; break;
					case StageID.Stage2: btnImageName = "MAP2_BTN"; break;
					case StageID.Stage3: btnImageName = "MAP3_BTN"; break;
					case StageID.Final:  btnImageName = "MAP4_BTN"; break;
				}

				// Stays null when the entry status matches none of the three branches below, and
				// in that case no button is placed.
				AEU.SpriteBase aeBase = null;
				if(param.EntryStatus == TournamentV2ModeMenuParam.EntryStat.JOINED)
				{
					// A joined player's button leads to the mode menu for this tournament type and
					// shows the remaining-days text.
					MoveSequenceButton_GrayMarker button = new MoveSequenceButton_GrayMarker(baseImagePlayer, parent, BaseImageFileSet, btnImageName, BASE_PRIORITY, TournamentV2ModeMenu.Create(parent, tournamentType));
					button.Button.aePlayer.FindTextLayer("MAPMES__TEXT").Text = data.Schedule.RemainDay;
					buttons.Add(button);

					aeBase = button.Button.aeItem;
				}
				else if(param.EntryStatus == TournamentV2ModeMenuParam.EntryStat.NONE || param.EntryStatus == TournamentV2ModeMenuParam.EntryStat.OUT_OF_QUALIFY)
				{
					// Players who have not entered, or who are out of qualification, are sent to
					// the entry menu instead.
					MoveSequenceButton_GrayMarker button = new MoveSequenceButton_GrayMarker(baseImagePlayer, parent, BaseImageFileSet, btnImageName, BASE_PRIORITY,TournamentV2EntryMenu.Create(parent, tournamentType));
					button.Button.aePlayer.FindTextLayer("MAPMES__TEXT").Text = data.Schedule.RemainDay;
					buttons.Add(button);

					aeBase = button.Button.aeItem;
				}
				else if(param.EntryStatus == TournamentV2ModeMenuParam.EntryStat.OUT_OF_SCHEDULE)
				{
					// Outside the entry window the button leads nowhere: it only plays a sound and
					// shows a warning. Because it is not a MenuButton, it is kept in button_list
					// so that OnExit disposes it.
					AEWidget.LoopPushMarkerButton button = new AEWidget.LoopPushMarkerButton(BaseImageFileSet, btnImageName, BASE_PRIORITY, Menu.Internal.MenuAEManager.Instance.UserScreenManager);
					button.OnPush.AddEventListener(
						(object o) =>
						{
							SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3);
							MJM.Item.ItemDispUtil.requestWarnDialog("受付時間外です");
						}
					);
					button.aePlayer.FindTextLayer("MAPMES__TEXT").Text = data.Schedule.RemainDay;
					button_list.Add(button);

					aeBase = button.aeItem;
				}

				// ボタンのスナップ
				if(aeBase != null)
				{
					DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, prefix+"_BTN__POS", aeBase);
				}
			}

			// Reached when there is no schedule, or when a finished stage could not be mapped to a
			// stage number.
			if (noSchedule)
			{
				DraveBex.AEPlayer sprite = DraveBex.AEItemCreator.CreateAEPlayar("MAP0_BTN", DraveBex.FileSets.MENU.GAME_ONLINE.FileSet, Menu.Internal.MenuAEManager.Instance.UserScreenManager);
				sprite.priority = BASE_PRIORITY;
				sprite.wrapMode = AEU.WrapMode.Loop;
				sprite.Play();
				DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, prefix+"_BTN__POS", sprite);
				sprite.FindTextLayer("MAPMES__TEXT").Text = "未開催";
				parts_list.Add(sprite);

				// 枠を非表示にする
				DraveBex.AEFunctions.SetVisibleLayerSwitch(baseImagePlayer.composition, prefix+"_BTN_WAKU", false);
			}

			// Exactly one of the ENTRY and NOT_ENTRY layers is shown; a null param counts as not
			// entered.
			bool isEntried = param != null && param.EntryStatus == TournamentV2ModeMenuParam.EntryStat.JOINED;
			DraveBex.AEFunctions.SetVisibleLayerSwitch(baseImagePlayer.composition, prefix+"_ENTRY",     isEntried);
			DraveBex.AEFunctions.SetVisibleLayerSwitch(baseImagePlayer.composition, prefix+"_NOT_ENTRY", !isEntried);

			// 節と開催日程
			string seasonNumText;
			string inSesssionDateText;
			// Without data, the season shows placeholder dashes and the date text is left blank.
			if (data != null)
			{
				seasonNumText = string.Format("第{0}節", data.Schedule.SeasonNum);
				inSesssionDateText = data.Schedule.InSessionDate;
			}
			else
			{
				seasonNumText = "第---節";
				inSesssionDateText = string.Empty;
			}

			baseImagePlayer.FindTextLayer(prefix + "_SETSU__TEXT").Text = seasonNumText;
			baseImagePlayer.FindTextLayer(prefix + "_DATE__TEXT").Text  = inSesssionDateText;

			return buttons;
		}


		protected override DraveBex.FileManage.CompData                 BaseImageCompName { get { return DraveBex.FileSets.MENU.GAME_ONLINE.CompList.TOUR_MODE_SEL; } }
		protected override AEAuthFileSet                              BaseImageFileSet  { get { return DraveBex.FileSets.MENU.GAME_ONLINE.FileSet;                } }
		protected override string                                     BackButtonLabel   { get { return "MainMenu";                                              } }


		protected override AEWidget.LoopPushMarkerButton CreateBackButton()
		{
			return new MainMenuButton();
		}


		protected override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
		{
			return MainMenu.Create(parent);
		}


		protected override List<Menu.Internal.MenuButton> CreateButtons(DraveBex.AEPlayer baseImagePlayer)
		{
			// The returned order is the Tonpu buttons, then the Sanma buttons, then the bottom
			// bar; the help button is not in this list and is tracked in button_list.
			List<Menu.Internal.MenuButton> buttonList = new List<Menu.Internal.MenuButton>();

			// 種目ボタンのセットアップ
			buttonList.AddRange(setupSelectUnit(baseImagePlayer, "TON", Tournament.TournamentV2Type.Tonpu));
			buttonList.AddRange(setupSelectUnit(baseImagePlayer, "3MA", Tournament.TournamentV2Type.Sanma));

			// トーナメントルール
			AEWidget.LoopPushMarkerButton helpButton = new AEWidget.LoopPushMarkerButton(BaseImageFileSet, "TOUR_HELP_BTN", BASE_PRIORITY, Menu.Internal.MenuAEManager.Instance.UserScreenManager);
			DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, "TOUR_HELP_BTN__POS", helpButton.aeItem);

			helpButton.OnPush.AddEventListener(
				(object sender) => {
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
				}
			);
			// The help page opens only once the push animation has ended; the push itself only
			// plays the sound.
			helpButton.OnPushAnimEnded.AddEventListener(
				(object obj) =>
				{
					if (MJM.WebView.IsWebViewSupported)
					{
						// WebView の上に WebView を表示しようとすると下の WebView が全面に描画されてしまうので確認する
						if (webView == null || webView.IsDisposed)
						{
							// A new WebView is built only when no live one exists, so repeated
							// presses do not stack views. It is given the server URL plus the
							// relative help path, while the browser fallback passes only the
							// relative path.
							webView = new MJM.WebViewWithSkin(
								MJM.Network.Settings.ApplicationServerURL + makeHelpURI(MJM.Network.NetworkSessionManager.sessionData), true);
						}
					}
					else
					{
						// 対応していない場合はブラウザを開く
						MJM.Network.NetworkUtil.OpenAPIWithBrowser(makeHelpURI(MJM.Network.NetworkSessionManager.sessionData));
					}
				}
			);


			// Tracked here for disposal in OnExit, because it is not part of the returned
			// MenuButton list.
			button_list.Add(helpButton);

			buttonList.AddRange(CreateBottomBarButtons(parent, baseImagePlayer));

			return buttonList;
		}


		public override void OnEntry()
		{
			base.OnEntry();
		}


		public override void OnUpdate()
		{
			base.OnUpdate();
		}


		public override void OnExit()
		{
			base.OnExit();

			// Closes any warning dialog, such as the one raised by the out-of-schedule button,
			// before the WebView and the tracked widgets are released.
			MJM.Item.ItemDispUtil.disposeWarnDialog();

			if (webView != null)
			{
				if (!webView.IsDisposed)
				{
					webView.Dispose();
				}
				// Cleared so that a later help press creates a fresh WebView rather than seeing a
				// disposed one.
				webView = null;
			}

			foreach(var button in button_list)
			{
				button.Dispose();
			}

			foreach(var parts in parts_list)
			{
				parts.Dispose();
			}
		}


		public static SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent)
		{
			// The decorators nest from the inside out. The menu first gets official-info and
			// reload buttons, then mode data for MainModeType.TournamentV2 is fetched, then
			// file-list observation restarts and asset sounds are downloaded. The factory handed
			// to the official-info decorator rebuilds this whole chain through Create.
			SequenceDecorator<MenuSequenceManager> sequence =
				Sound.SoundUtil.CreateAssetSoundsDownloadDecorator(
					new DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(
						new GetModeDataSequenceDecorator(
							new MJM.ReloadButtonDecorator<MenuSequenceManager>(
								new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
									new TournamentV2TopMenu(parent),
									() => { return TournamentV2TopMenu.Create(parent); },
									parent
								),
								parent.playerInfoWindow,
								parent
							),
							MainModeType.TournamentV2,
							parent
						),
						parent
					),
					parent
				);

			// アドオン対応
			List<DraveBex.FileManage.AEFileSetManager> fileSetManagerList = new List<DraveBex.FileManage.AEFileSetManager>();
			// The outermost wrapper loads this single file set and handles updated addons; it is
			// also handed a new MainMenu sequence.
			fileSetManagerList.Add(DraveBex.FileSets.MENU.GAME_ONLINE.Manager);

			return
				DLFileList.SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator(
					new LoadAEFileDecorator<MenuSequenceManager>(
						sequence,
						fileSetManagerList,
						parent
					),
					MainMenu.Create(parent),
					parent
				);
		}

		/// <summary>
		/// Skips the mode-data, sound, file-list and file-load decorators that Create adds, but its
		/// official-info factory still rebuilds through the full Create chain.
		/// </summary>
		public static SequenceBase<MenuSequenceManager> CreateFromLowerMenu(MenuSequenceManager parent)
		{
			return
				new MJM.ReloadButtonDecorator<MenuSequenceManager>(
					new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
						new TournamentV2TopMenu(parent),
						() => { return TournamentV2TopMenu.Create(parent); },
						parent
					),
					parent.playerInfoWindow,
					parent
				);
		}


		// 下部バーのボタンを生成
		public static List<Menu.Internal.MenuButton> CreateBottomBarButtons(MenuSequenceManager parent, DraveBex.AEPlayer baseImagePlayer)
		{
			List<Menu.Internal.MenuButton> buttonList = new List<Menu.Internal.MenuButton>();
			// The config, mailbox and my-data buttons each receive their own freshly built Create
			// sequence for this menu.
			buttonList.Add(new ConfigButton(parent, Create(parent)));
			buttonList.Add(new MenuMailBoxButton(Create(parent), parent));
			buttonList.Add(new MenuMyDataButton(Create(parent), parent));
			buttonList.Add(new Menu.Replay.MenuReplayButton(parent));
			buttonList.Add(new Menu.Item.MenuMyItemButton(parent));
			buttonList.Add(new Menu.Item.MenuShopButton(parent));
			buttonList.Add(new Menu.Item.MenuGachaButton(parent, parent.GachaNoticeMessage));
			return buttonList;
		}


		// ヘルプを開く時の URI 生成
		private string makeHelpURI(MJM.Network.NetworkSessionManager.SessionData sessionData)
		{
			// A null session yields an empty string, so the WebView URL becomes just the server
			// URL and the browser call gets an empty path.
			if(sessionData != null)
			{
				// POST で URL を作成しているのは Android 向けにリクエストが POST になるように揃えているため

				System.Collections.Specialized.NameValueCollection postParam = new System.Collections.Specialized.NameValueCollection();
				postParam.Add("ver", MJM.PrjConfig.AppVersion);

				// URLエンコード
				string query = MJM.Network.Internal.HttpPostUtil.EncodeHttpPostQuery(postParam);

				// The result is relative: the path tournament_view/help, then "?", then the
				// encoded ver parameter holding the app version.
				return string.Format("{0}?{1}", "tournament_view/help", query);
			}
			return string.Empty;
		}
	}
}
