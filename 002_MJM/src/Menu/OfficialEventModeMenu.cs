/*
 * Builds the event mode menu from the list of currently open events. For each open event mode,
 * CreateButtons adds a button when some open event uses that rule; when none does, it shows an
 * inert plate. It adds a group button when the first event is a group event, adds help and shared
 * buttons, and shows seed tickets that match the player's profile. It also hides the TC_BAR layer
 * and keeps a setter that OnUpdate calls each frame to show or hide it. OnEntry creates the ticket
 * window and OnExit destroys the plates, ticket window and seed players.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MJM;
using MJM.Event;
using MJM.Sequence;
using UnityEngine;
using DraveBex;
using DraveBex.FileManage;
using AEW = AEWidget;
using AEF = AEWidget.Footage;
using AEU = DraveBex;
using FileSets = DraveBex.FileSets;

namespace Menu
{
	/// <summary>
	/// イベントモードのメニュー
	/// </summary>
	internal class OfficialEventModeMenu : Menu.Internal.MenuNode
	{
		/// <summary>
		/// Players and the visibility setter created during CreateButtons; the plates and seeds are
		/// released in OnExit.
		/// </summary>
		TicketWindow ticketWindow;
		AEPlayer plateTonPlayer;
		AEPlayer plate3maPlayer;
		Action<bool> setTraningChanceVisible;

		/// <summary>
		/// Seed ticket players created by setupDispSeed; OnExit disposes them, then sets the list
		/// to null.
		/// </summary>
		List<AEPlayer> seedPlayers = new List<AEPlayer>();

		private OfficialEventModeMenu(MenuSequenceManager parent) : base(parent)
		{
		}

		
		protected override DraveBex.FileManage.CompData BaseImageCompName
		{
			get { return FileSets.EVENT.EVENT_MENU.CompList.EVENT_MENU; }
		}

		
		protected override AEAuthFileSet	BaseImageFileSet
		{
			get { return FileSets.EVENT.EVENT_MENU.FileSet; }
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

			// Taken once and reused for the button checks, the group check and the seed display.
			var eventInfos = MJM.Event.EventManager.GetOpenEventInfoList();
			if (IsOpen(GameMode.OfficialEvent4NinTonpu, GameModeAttribute.Normal))
			{
				// The mode can be open while no open event uses the tonpu rule; then an inert plate takes
				// the button's place at the same position.
				bool needDisp = false;
				foreach (var info in eventInfos)
				{
					foreach(var sys in info.SyumokuSettings)
					{
						if (sys.GameRule == Game.Rule.Type.TONPUU)
						{
							needDisp = true;
						}
					}
				}

				if (needDisp)
				{
					buttons.Add(
						new ModeMenuButton
						(GameMode.OfficialEvent4NinTonpu,
						GameModeAttribute.Normal,
						"EVENT_BTN_TON",
						baseImagePlayer,
						parent,
						BaseImageFileSet));
				}
				else
				{
					plateTonPlayer = createPlate("EVENT_PLT_TON", "EVENT_BTN_TON", baseImagePlayer);
				}
			}
			if (IsOpen(GameMode.OfficialEvent3NinHanchan, GameModeAttribute.Normal))
			{
				// Same test as the tonpu block, looking for a SANMA rule in any open event.
				bool needDisp = false;
				foreach (var info in eventInfos)
				{
					foreach (var sys in info.SyumokuSettings)
					{
						if (sys.GameRule == Game.Rule.Type.SANMA)
						{
							needDisp = true;
						}
					}
				}

				if (needDisp)
				{
					buttons.Add(
						new ModeMenuButton
						(GameMode.OfficialEvent3NinHanchan,
						GameModeAttribute.Normal,
						"EVENT_BTN_3MA",
						baseImagePlayer,
						parent,
						BaseImageFileSet));
				}
				else
				{
					plate3maPlayer = createPlate("EVENT_PLT_3MA", "EVENT_BTN_3MA", baseImagePlayer);
				}
			}


			// 団体ランキング（メニュー時は、参加している団体ランキングのみ）
			{
				// Only the first open event decides whether the group button is shown.
				if (eventInfos != null && eventInfos.Count() > 0 && eventInfos.First().IsDantai)
				{
					if (BaseImageFileSet.Contain("GROUP_BTN"))
					{
						Menu.Internal.MenuButton groupButton = null;
						// If building the group button throws, the error is logged and the menu
						// continues without it.
						try
						{
							groupButton = new EventGroupButton
							(Create(parent),
								parent,
								FileSets.EVENT.EVENT_MENU.CompList.GROUP_BTN,
								baseImagePlayer,
								BaseImageFileSet);
						}
						catch
						{
							Debug.LogError("団体参加ボタンの生成に失敗");
							groupButton = null;
						}
						if (groupButton != null)
						{
							buttons.Add(groupButton);
						}
					}
					else
					{
						Debug.LogError("BaseImageFileSetでGROUP_BTNコンポジションが見つから無い");
					}

				}
			}

			if (!GameModeUtil.IsOfflineMode())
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

			// ヘルプボタンを表示
			{
				// The help button is added only when the base file set contains HELP_BTN.
				if (BaseImageFileSet.Contain("HELP_BTN"))
				{
					buttons.Add(new MenuHelpButton(HelpType.OfficialEventMode, Create(parent), parent, "HELP_BTN", baseImagePlayer, BaseImageFileSet));
				}
			}



			if (!GameModeUtil.IsOfflineMode())
			{
				buttons.Add(new MenuMyDataButton(OfficialEventModeMenu.Create(parent), parent));
				buttons.Add(new MenuMailBoxButton(OfficialEventModeMenu.Create(parent), parent));
				buttons.Add(new Replay.MenuReplayButton(parent));
			}
			// The config button always gets its own new event menu sequence, in online and offline
			// mode alike.
			buttons.Add(new ConfigButton(parent, OfficialEventModeMenu.Create(parent)));



			// シード券表示
			if (eventInfos != null && eventInfos.Count() > 0)
			{
				setupDispSeed(Enumerable.First(eventInfos), baseImagePlayer);
			}



			var tcBar = DraveBex.AEFunctions.FindLayer(baseImagePlayer, "TC_BAR");
			if (tcBar != null)
			{
				// The bar starts hidden; OnUpdate sets it through the stored closure, and stays
				// idle if the layer is missing.
				tcBar.videoActive = false;
				setTraningChanceVisible = (bool visible) => { tcBar.videoActive = visible; };
			}


			return buttons;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			// Created on every entry from the parent's current ticket state, rather than in
			// CreateButtons as in the dani menu.
			ticketWindow = new TicketWindow(MainModeType.OfficialEvent, parent.ModePlayTicket, parent.CanUseTicket, parent.UsePlayTicket);

			if (DispUtil.IsMenuNoticeDemosBusy() == false)
			{
				Menu.TournamentResult.Notice.CheckAndRequest
				( () => MJM.LeagueUtil.LeagueNotice.CheckAndRequest() );
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (setTraningChanceVisible != null)
			{
				// Polled every frame, so the bar follows the treasure chance notice state without
				// extra events.
				setTraningChanceVisible(EventManager.IsNeedDispTreasureChanceNotice());
			}
		}

		public override void OnExit()
		{
			base.OnExit();
			if (plateTonPlayer != null)
			{
				// Plates are released with DestroyAEPlayer, while the seed players below use
				// Dispose.
				AEItemCreator.DestroyAEPlayer(plateTonPlayer);
				plateTonPlayer = null;
			}
			if (plate3maPlayer != null)
			{
				AEItemCreator.DestroyAEPlayer(plate3maPlayer);
				plate3maPlayer = null;
			}

			if (ticketWindow != null)
			{
				// Copies the ticket choice to the parent before disposal, so the next menu keeps
				// it.
				parent.UsePlayTicket = ticketWindow.UseTicket;
				ticketWindow.Dispose();
				ticketWindow = null;
			}

			if (seedPlayers != null)
			{
				seedPlayers.ForEach(p => p.Dispose());
				seedPlayers.Clear();
				seedPlayers = null;
			}
		}

		public static SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent)
		{
			SequenceDecorator<MenuSequenceManager> sequence =
				Sound.SoundUtil.CreateAssetSoundsDownloadDecorator(
					new DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(
						new GetModeDataSequenceDecorator(
							new MJM.ReloadButtonDecorator<MenuSequenceManager>(
								new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
									new OfficialEventModeMenu(parent), 
									() => Create(parent), 
									parent
								), 
								parent.playerInfoWindow, 
								parent
							), 
							MainModeType.OfficialEvent, 
							parent
						), 
						parent
					),
					parent
				);

			//ここで必要な素材をロードする
			List<AEFileSetManager> fileSetManagerList = new List<AEFileSetManager>();
			// Loads both the shared online menu files and the event menu files before the menu
			// runs.
			fileSetManagerList.Add(FileSets.MENU.GAME_ONLINE.Manager);
			fileSetManagerList.Add(FileSets.EVENT.EVENT_MENU.Manager);

			return DLFileList.SequenceUtil<MenuSequenceManager>
				.CreateUpdatedAddonsDownloadDecorator(
					new LoadAEFileDecorator<MenuSequenceManager>(sequence, fileSetManagerList, parent),
					MainMenu.Create(parent),
					parent
				);
		}

		/// <summary>
		/// ボタンコンポーネントを生成
		/// </summary>
		private AEPlayer createPlate(string compName, string buttonCompName, AEPlayer baseImagePlayer)
		{
			// Plates sit at priority 2 at the same position layer the matching button would use,
			// anchored at the centre.
			AEPlayer plate = AEItemCreator.CreateAEPlayar(compName, BaseImageFileSet, Menu.Internal.MenuAEManager.Instance.UserScreenManager);
			plate.wrapMode = AEU.WrapMode.Loop;
			plate.priority = 2;
			plate.Play();
			AEFunctions.SetAnchorPoint(plate, AEU.LayoutPivot.MiddleCenter);
			AEFunctions.SnapToAELayer(baseImagePlayer, buttonCompName + "__POS", plate.transform);

			return plate;
		}

		/// <summary>
		/// シード券最新情報取得GetData
		/// </summary>
		private void setupDispSeed(MJM.Event.EventInfo info, AEPlayer baseImagePlayer)
		{
			// With no stored profile, no seed ticket is shown.
			MJM.PlayerProfileData? profitem = MJM.UserDataManager.GetNullableData<MJM.PlayerProfileData>(MJM.UserDataType.PlayerProfile);
			if (profitem == null)
			{
				return;
			}

			var dispSeedTon = false;
			var dispSeed3ma = false;


			//現在または次のイベントが関連していたら表示
			if (info.ID != 0 && info.ID == profitem.Value.SeedEventIDTonpu
			||	info.NextEventID != 0 && info.NextEventID == profitem.Value.SeedEventIDTonpu)
			{
				dispSeedTon = true;
			}
			if (info.ID != 0 && info.ID == profitem.Value.SeedEventIDSanma
			||	info.NextEventID != 0 && info.NextEventID == profitem.Value.SeedEventIDSanma)
			{
				dispSeed3ma = true;
			}

			// Seed players go on the user screen at priority 3 and are snapped to the composition
			// name plus "__POS"; their anchor point is not changed.
			Func<string,AEPlayer> dispSeedCreate = (string compName) =>
			{
				AEPlayer seedPlayer = AEItemCreator.CreateAEPlayar(compName, BaseImageFileSet, AEScreens.User);
				seedPlayer.wrapMode = AEU.WrapMode.Loop;
				seedPlayer.priority = 3;
				seedPlayer.Play();
				AEFunctions.SnapToAELayer(baseImagePlayer, compName + "__POS", seedPlayer.transform);
				return seedPlayer;
			};

			if(dispSeedTon)
			{
				seedPlayers.Add(dispSeedCreate(FileSets.EVENT.EVENT_MENU.CompList.TICKET_SEED_TON));
			}
			if(dispSeed3ma)
			{
				seedPlayers.Add(dispSeedCreate(FileSets.EVENT.EVENT_MENU.CompList.TICKET_SEED_3MA));
			}
		}
	}
}
