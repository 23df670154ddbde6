/*
 * Builds the ranked (dani) mode menu for either the four-player or the three-player variant,
 * chosen by the isSanma flag given at creation. CreateButtons does the setup: it creates the
 * requirement windows and the ticket window, adds the mode buttons that IsOpen reports as open,
 * switches the 3-player or 4-player base art, fills the rate line and the league panel, and adds
 * the shared menu buttons. OnUpdate keeps the league panel animated. OnExit copies the ticket
 * choice back to the parent and disposes every part it created. Create wraps a new instance in the
 * download, reload and file-load decorators.
 */
using System.Collections.Generic;
using UnityEngine;
using MJM.Sequence;
using MJM;

using DraveBex;
using DraveBex.FileManage;
using AEW = AEWidget;
using AEF = AEWidget.Footage;
using AEU = DraveBex;
using FileSets = DraveBex.FileSets;

namespace Menu
{
	/// <summary>
	/// 段位戦モードのメニュー
	/// </summary>
	internal class OfficialDaniModeMenu : Menu.Internal.MenuNode
	{
		/// <summary>
		/// Extra players created in CreateButtons and released in OnExit; each stays null when its
		/// part was not created.
		/// </summary>
		TicketWindow ticketWindow;
		AEPlayer limitWindow_Low;
		AEPlayer limitWindow_High;
		ModeMenuLeagueInfo leagueInfo;

		/// <summary>
		/// True selects the three-player variant: its buttons, base art and league data.
		/// </summary>
		bool isSanma;

		private OfficialDaniModeMenu(MenuSequenceManager parent, bool isSanma) : base(parent)
		{
			this.isSanma = isSanma;
		}

		
		protected override DraveBex.FileManage.CompData BaseImageCompName
		{
			get { return FileSets.MENU.GAME_ONLINE.CompList.DANININTEI_MENU; }
		}

		
		protected override AEAuthFileSet BaseImageFileSet
		{
			get { return FileSets.MENU.GAME_ONLINE.FileSet; }
		}

		
		protected override string BackButtonLabel
		{
			get { return "MainMenu"; }
		}

		
		protected override AEWidget.LoopPushMarkerButton CreateBackButton()
		{
			return new MainMenuButton();
		}

		
		protected override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
		{
			return MainMenu.Create(parent);
		}

		
		protected override List<Menu.Internal.MenuButton> CreateButtons(AEPlayer baseImagePlayer)
		{
			List<Menu.Internal.MenuButton> buttons = new List<Menu.Internal.MenuButton>();
			{
				MJM.GameMode[] modes = new GameMode[] {
					GameMode.OfficialDani4NinTonpu,
					GameMode.OfficialDani3NinHanchan,
					GameMode.OfficialHighRank4NinTonpu,
					GameMode.OfficialHighRank3NinHanchan,
				};
				// Looks up the mode settings from the parent for the listed modes.
				MJM.Network.Playdata.GameModeSetting gameMode = parent.gameModeSettings.Find(x => x.GameMode == modes[0]);
				for (int i = 1; i < modes.Length; i++)
				{
					var targetMode = parent.gameModeSettings.Find(x => x.GameMode == modes[i]);
				}
			}


			// オプション表示
			//
			{
				MJM.DaniModeRequirement reqitem;
				// A requirement window is created only when the file set has the LIMIT_BASE
				// composition, the requirement data exists and its display text is non-empty;
				// otherwise limitWindow_Low stays null.
				if (this.BaseImageFileSet.Contain("LIMIT_BASE") && MJM.UserDataManager.GetData<MJM.DaniModeRequirement>(MJM.UserDataType.DaniModeRequirement, out reqitem) && !string.IsNullOrEmpty(reqitem.disp_str))
				{
					limitWindow_Low = createMenuParts("LIMIT_BASE", "LIMIT_BASE_LOW__POS", baseImagePlayer, 3);
					AEF.FontFootage limitLayer_Low = limitWindow_Low.FindTextLayerByPath("LIMIT2__TEXT");
					limitLayer_Low.Text = reqitem.disp_str;
				}
				MJM.HighRankModeRequirement reqitem_h;
				if (this.BaseImageFileSet.Contain("LIMIT_BASE") && MJM.UserDataManager.GetData<MJM.HighRankModeRequirement>(MJM.UserDataType.HighRankModeRequirement, out reqitem_h) && !string.IsNullOrEmpty(reqitem_h.disp_str))
				{
					// Reuses the same LIMIT_BASE composition as the low window, placed at the HI
					// position layer instead.
					limitWindow_High = createMenuParts("LIMIT_BASE", "LIMIT_BASE_HI__POS", baseImagePlayer, 3);
					AEF.FontFootage limitLayer_High = limitWindow_High.FindTextLayerByPath("LIMIT2__TEXT");
					limitLayer_High.Text = reqitem_h.disp_str;
				}
				// Starts from the parent's ticket count, availability and current use-ticket
				// choice; OnExit writes the choice back.
				ticketWindow = new TicketWindow(MainModeType.OfficialDani, parent.ModePlayTicket, parent.CanUseTicket, parent.UsePlayTicket);
			}

			if (!isSanma)
			{
				// A mode whose IsOpen check fails gets no button, so its position layer is left
				// empty.
				if (IsOpen(GameMode.OfficialDani4NinTonpu, GameModeAttribute.Normal))
				{
					buttons.Add(
						new DaniModeMenuButton
						(GameMode.OfficialDani4NinTonpu,
						FileSets.MENU.GAME_ONLINE.CompList.DANININTEI_BTN_TON,
						"DANININTEI_BTN_1__POS",
						baseImagePlayer,
						parent,
						BaseImageFileSet));
				}

				if (IsOpen(GameMode.OfficialHighRank4NinTonpu, GameModeAttribute.Normal))
				{
					buttons.Add(
						new HighRankModeMenuButton
						(GameMode.OfficialHighRank4NinTonpu,
						FileSets.MENU.GAME_ONLINE.CompList.DANININTEI_BTN_TON,
						"DANININTEI_BTN_2__POS",
						baseImagePlayer,
						parent,
						BaseImageFileSet));
				}

				if (IsOpen(GameMode.OfficialDani4NinHanchan, GameModeAttribute.Normal))
				{
					// Unlike the other two mode buttons, this one also receives the parent's
					// play-ticket value.
					buttons.Add(
						new DaniModeHanchanMenuButton
						(GameMode.OfficialDani4NinHanchan,
						FileSets.MENU.GAME_ONLINE.CompList.DANININTEI_BTN_HAN,
						"DANININTEI_BTN_3__POS",
						baseImagePlayer,
						parent,
						BaseImageFileSet,
						parent.ModePlayTicket));
				}

			}
			else if (isSanma)
			{
				if (IsOpen(GameMode.OfficialDani3NinHanchan, GameModeAttribute.Normal))
				{
					buttons.Add(
						new DaniModeMenuButton
						(GameMode.OfficialDani3NinHanchan,
						FileSets.MENU.GAME_ONLINE.CompList.DANININTEI_BTN_3MA,
						"DANININTEI_BTN_1__POS",
						baseImagePlayer,
						parent,
						BaseImageFileSet));

				}

				if (IsOpen(GameMode.OfficialHighRank3NinHanchan, GameModeAttribute.Normal))
				{
					buttons.Add(
						new HighRankModeMenuButton
						(GameMode.OfficialHighRank3NinHanchan,
						FileSets.MENU.GAME_ONLINE.CompList.DANININTEI_BTN_3MA,
						"DANININTEI_BTN_2__POS",
						baseImagePlayer,
						parent,
						BaseImageFileSet));
				}

				if (IsOpen(GameMode.OfficialDani3NinTonpu, GameModeAttribute.Normal))
				{
					// The callback runs when the button invokes it and reads ticketWindow at that
					// moment, clearing the ticket choice.
					buttons.Add(
						new DaniModeHalfSanmaMenuButton
						(GameMode.OfficialDani3NinTonpu,
						FileSets.MENU.GAME_ONLINE.CompList.DANININTEI_BTN_3MAH,
						"DANININTEI_BTN_3__POS",
						baseImagePlayer,
						parent,
						BaseImageFileSet,
						()=>ticketWindow.UseTicket = false));
				}
			}

			// Shows exactly one of the two base layers to match isSanma; a layer missing from the
			// base image is skipped.
			var base3ma = DraveBex.AEFunctions.FindLayer(baseImagePlayer, "BASE_3MA");
			if (base3ma != null)
			{
				DraveBex.AEFunctions.SetVisibleAllLayerSwitch(base3ma.sourceItem as AE.IComposition, isSanma);
			}
			var base4ma = DraveBex.AEFunctions.FindLayer(baseImagePlayer, "BASE_4MA");
			if (base4ma != null)
			{
				DraveBex.AEFunctions.SetVisibleAllLayerSwitch(base4ma.sourceItem as AE.IComposition, !isSanma);
			}

			// The rate line always uses the four-player dani settings, even in the three-player
			// variant.
			MJM.Network.Playdata.GameModeSetting daniSetting = parent.gameModeSettings.Find(x => x.GameMode == MJM.GameMode.OfficialDani4NinTonpu);
			var rateText = baseImagePlayer.FindTextLayer("ALL_RATE__TEXT");
			if (rateText != null)
			{
				// Example: Rate 0 and Fee 10 gives the no-rate line; Rate 5 and Deposit 0 gives
				// the rate 5G line with "---" as the deposit; Rate 0 and Fee 0 leaves the text
				// empty.
				if (daniSetting.Rate > 0 || daniSetting.Fee > 0)
				{
					if (daniSetting.Rate == 0 && daniSetting.Fee > 0)
					{
						rateText.Text = string.Format("ノーレート / TOP 場代0G");
					}
					else
					{
						string rateStr = string.Format("レート {0}G", daniSetting.Rate);
						string depositStr = daniSetting.Deposit > 0 ? daniSetting.Deposit.ToString() : "---";

						rateText.Text = string.Format("{0} / 参加資格 {1}G", rateStr, depositStr);
					}
				}
				else
				{
					rateText.Text = string.Empty;
				}

			}

			MJM.PlayerProfileData pdata;
			// The league panel needs online mode and a stored player profile; otherwise leagueInfo
			// stays null and OnUpdate skips it.
			if (!MJM.GameModeUtil.IsOfflineMode() && MJM.UserDataManager.GetData<MJM.PlayerProfileData>(MJM.UserDataType.PlayerProfile, out pdata))
			{
				if (!isSanma)
				{
					leagueInfo = new ModeMenuLeagueInfo(false, baseImagePlayer, pdata.League4nin);
				}
				else if (isSanma)
				{
					leagueInfo = new ModeMenuLeagueInfo(true, baseImagePlayer, pdata.League3nin);
				}
			}

			// The return button on the base image opens the sanma select menu sequence and is
			// snapped to BTN_RETURN__POS.
			BackSequenceButton backButton = new BackSequenceButton(baseImagePlayer, parent, BaseImageFileSet, "BUTTON_RETURN", 2, OfficialDaniSanmaSelectMenu.Create(parent));

			AEFunctions.SnapToAELayer(baseImagePlayer, "BTN_RETURN__POS", backButton.Button.aeItem);
			buttons.Add(backButton);

			if (!MJM.GameModeUtil.IsOfflineMode())
			{
				{
					buttons.Add(new Menu.Item.MenuMyItemButton(parent));
				}
				{
					buttons.Add(new Menu.Item.MenuShopButton(parent));
				}
				{
					buttons.Add(new Menu.Item.MenuGachaButton(parent, parent.GachaNoticeMessage));
				}
			}

			if (!MJM.GameModeUtil.IsOfflineMode())
			{
				// Each of these buttons gets its own new sequence for this menu, built with the
				// same isSanma flag.
				buttons.Add(new MenuMyDataButton(OfficialDaniModeMenu.Create(parent, isSanma), parent));
				buttons.Add(new MenuMailBoxButton(OfficialDaniModeMenu.Create(parent, isSanma), parent));
				buttons.Add(new Replay.MenuReplayButton(parent));
			}
			buttons.Add(new ConfigButton(parent, OfficialDaniModeMenu.Create(parent, isSanma)));

			return buttons;
		}

		/// <summary>
		/// ボタンコンポーネントを生成
		/// </summary>
		static Menu.Internal.MenuButton createGameModeButton(AEPlayer baseImagePlayer, AEAuthFileSet baseImageFileSet, MenuSequenceManager manager, string buttonCompName, GameMode decideGameMode)
		{
			// The position layer name is the composition name plus "__POS", e.g. "BTN_X" becomes
			// "BTN_X__POS".
			ModeMenuButtonSimple modeMenuButton
				= new ModeMenuButtonSimple
				( decideGameMode
				, GameModeAttribute.Normal
				, buttonCompName
				, buttonCompName + "__POS"
				, baseImagePlayer
				, manager
				, baseImageFileSet );

			return modeMenuButton;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			// Notice checks run only while no menu notice demo is busy; the league notice check is
			// passed to the tournament result check as its callback.
			if (DispUtil.IsMenuNoticeDemosBusy() == false)
			{
				Menu.TournamentResult.Notice.CheckAndRequest
				( () => MJM.LeagueUtil.LeagueNotice.CheckAndRequest() );
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (leagueInfo != null)
			{
				leagueInfo.Update();
			}
		}

		public override void OnExit()
		{
			base.OnExit();

			// The use-ticket choice is read before the window is disposed, so the parent keeps the
			// player's last selection.
			if (ticketWindow != null)
			{
				parent.UsePlayTicket = ticketWindow.UseTicket;
				ticketWindow.Dispose();
				ticketWindow = null;
			}

			if (limitWindow_Low != null)
			{
				limitWindow_Low.Dispose();
				limitWindow_Low = null;
			}
			if (limitWindow_High != null)
			{
				limitWindow_High.Dispose();
				limitWindow_High = null;
			}

			if (leagueInfo != null)
			{
				leagueInfo.Dispose();
				leagueInfo = null;
			}
		}


		public static SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent, bool isSanma)
		{
			// Decorators nest from the inside out: info button, reload button, mode data fetch,
			// file-list observation restart, then sound asset download. The reload factory
			// rebuilds the menu with the same isSanma flag.
			SequenceDecorator<MenuSequenceManager> sequence =
				Sound.SoundUtil.CreateAssetSoundsDownloadDecorator(
					new DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(
						new GetModeDataSequenceDecorator(
							new MJM.ReloadButtonDecorator<MenuSequenceManager>(
								new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
									new OfficialDaniModeMenu(parent, isSanma),
									() => Create(parent, isSanma),
									parent
								),
								parent.playerInfoWindow,
								parent
							),
							MainModeType.OfficialDani,
							parent
						),
						parent
					),
					parent
				);
			List<AEFileSetManager> fileSetManagerList = new List<AEFileSetManager>();
			fileSetManagerList.Add(FileSets.MENU.GAME_ONLINE.Manager);

			// The GAME_ONLINE file set is loaded around the whole chain; the outer add-on download
			// decorator is also given a main-menu sequence.
			return DLFileList.SequenceUtil<MenuSequenceManager>
				.CreateUpdatedAddonsDownloadDecorator(
					new LoadAEFileDecorator<MenuSequenceManager>(sequence, fileSetManagerList, parent),
					MainMenu.Create(parent),
					parent
				);
		}

		/// <summary>
		/// 各ボタンパーツの生成
		/// </summary>
		private AEPlayer createMenuParts(string compName, string positionCompName, AEPlayer baseImagePlayer, int priority)
		{
			// Creates a looping player from the base file set on the user screen, centres its
			// anchor and snaps it onto the named position layer of the base image.
			AEPlayer ptParts;
			ptParts = AEItemCreator.CreateAEPlayar(compName, BaseImageFileSet, Menu.Internal.MenuAEManager.Instance.UserScreenManager);
			ptParts.wrapMode = AEU.WrapMode.Loop;
			ptParts.priority = priority;
			ptParts.Play();

			AEFunctions.SetAnchorPoint(ptParts, LayoutPivot.MiddleCenter);
			AEFunctions.SnapToAELayer(baseImagePlayer, positionCompName, ptParts.transform);
			return ptParts;
		}
	}
}
