/*
 * Builds the casino mode-select menu. Create stacks decorators around a CasinoModeMenu node, so
 * the casino file sets are loaded and the casino menu data is fetched from the server before the
 * node starts. The fetch callback passes modes, limits, casino level and fundage to
 * SetCasinoMenuData, and OnEntry and CreateButtons then read them. CreateButtons makes one Button
 * per mode, up to seven; each maps its game rule to a composition and leads to a
 * CasinoPlayAuthSequence. It also adds ranking and help buttons that open pages in a browser, and
 * OnExit disposes those two.
 */
using System.Collections.Generic;
using AE;
using Menu.Internal;
using MJM;
using MJM.Casino;
using MJM.Network.CasinoMenu;
using MJM.OfficialInfo;
using MJM.Sequence;
using System;
using AEU = DraveBex;
using DraveBex;
using AEWidget;
using MJM.Network;
using static CasinoDisp.Defines;
using FileSets = DraveBex.FileSets;

namespace Menu
{
	/// <summary>
	/// Wraps a help button that plays the type-2 button sound and opens the casino help page of the
	/// application server in a browser.
	/// </summary>
	public class CasinoMenuHelpButton : IDisposable
	{
		LoopPushMarkerButton helpButton;

		public AEU.SpriteBase aeItem { get { return helpButton.aeItem;  } }

		public CasinoMenuHelpButton()
		{
			// ボタンを生成
			helpButton = new LoopPushMarkerButton(FileSets.CASINO.CASINO_MENU.FileSet, "HELP_BTN", 28, AEFunctions.GetAEManager(AEScreens.User));

			helpButton.OnPush.AddEventListener(sender =>
			{
				SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);

				NetworkUtil.OpenBrowser(Settings.ApplicationServerURL + "casino_help_view/index");

			});
		}

		/// <summary>
		/// Disposes the button only if it is not already disposed, then drops the reference, so a
		/// second call does nothing.
		/// </summary>
		public void Dispose()
		{
			if (helpButton != null)
			{
				if (!helpButton.IsDisposed) helpButton.Dispose();
				helpButton = null;
			}
		}
	}

	class CasinoModeMenu : MenuNode
	{
		static readonly int MAX_BUTTON_NUM = 7;
		/// <summary>
		/// Maps a button index to the number of its position layer: indexes 0 to 3 use layers 1, 3,
		/// 5, 7 and indexes 4 to 6 use 2, 4, 6. Its seven entries match MAX_BUTTON_NUM, which
		/// bounds the index.
		/// </summary>
		static readonly int[] BUTTON_POS_LIST = new int[] { 1, 3, 5, 7, 2, 4, 6 };

		/// <summary>
		/// Set by SetCasinoMenuData from the server response, then read when the node enters and
		/// builds its buttons.
		/// </summary>
		List<ModeData> modes;
		Limit limit;

		Fundage fundage;
		int casinoLevel;

		LoopPushMarkerButton ranking_button;
		CasinoMenuHelpButton helpButton;

		// インスタンス生成はcreateメソッドを通して行うこと
		private CasinoModeMenu(MenuSequenceManager parent) : base(parent)
		{
		}

		protected override DraveBex.FileManage.CompData BaseImageCompName
		{
			get { return FileSets.CASINO.CASINO_MENU.CompList.CASINO_MAIN_MENU; }
		}

		protected override AEAuthFileSet BaseImageFileSet
		{
			get
			{
				return FileSets.CASINO.CASINO_MENU.FileSet;
			}
		}

		protected override string BackButtonLabel
		{
			get { return "MainMenu"; }
		}

		protected override LoopPushMarkerButton CreateBackButton()
		{
			return new MainMenuButton();
		}

		protected override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
		{
			return MainMenu.Create(this.parent);
		}

		/// <summary>
		/// Switches the shared player info window to its casino display and shows the casino level
		/// and fundage received from the server.
		/// </summary>
		public override void OnEntry()
		{
			base.OnEntry();
			this.parent.playerInfoWindow.changeDispMode(PlayerInfoWindow.DispMode.FOR_CASINO_MENU);
			this.parent.playerInfoWindow.ChangeAvatarCasinoLevel(casinoLevel);
			this.parent.playerInfoWindow.OverwriteCasinoFundage(fundage);
		}

		/// <summary>
		/// Releases the ranking and help buttons made in CreateButtons. They are not part of the
		/// returned button list, so they are released here.
		/// </summary>
		public override void OnExit()
		{
			base.OnExit();

			if(ranking_button != null)
			{
				ranking_button.Dispose();
				ranking_button = null;
			}

			if(helpButton != null)
			{
				helpButton.Dispose();
				helpButton = null;
			}
		}

		protected override List<MenuButton> CreateButtons(DraveBex.AEPlayer baseImagePlayer)
		{
			// 制限表示を制御する
			var seigenWin = DraveBex.AEFunctions.FindLayer(baseImagePlayer, "SEIGEN_WIN");
			// The limit window is shown only when there is a player-count message or a rank border
			// above zero, and its texts are filled only in that case.
			seigenWin.videoActive = limit.NeedDispLimitWindow;
			if (limit.NeedDispLimitWindow)
			{
				// 人数制限
				var seigenNinzu = baseImagePlayer.FindTextLayer("SEIGEN_NINZU__TEXT");
				// 段位制限
				var seigenDani = baseImagePlayer.FindTextLayer("SEIGEN_DANI__TEXT");

				seigenNinzu.Text = limit.PlayerLimitMessage;
				seigenDani.Text = limit.DaniBorderText;
			}

			var buttons = new List<MenuButton>();

			// At most seven mode buttons are made. Modes beyond MAX_BUTTON_NUM get no button,
			// because BUTTON_POS_LIST has only seven positions.
			for (var ix = 0; ix < modes.Count && ix < MAX_BUTTON_NUM; ++ix)
			{
				buttons.Add(new Button(modes[ix], ix, baseImagePlayer, parent));
			}

			// カジノランキングボタン生成
			this.ranking_button = new LoopPushMarkerButton(FileSets.CASINO.CASINO_MENU.FileSet, "BTN_RANKING", 28, AEFunctions.GetAEManager(AEScreens.User));

			ranking_button.OnPush.AddEventListener(sender =>
			{
				SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);
				NetworkUtil.OpenBrowser(Settings.ApplicationServerURL + "casino_ranking/showCasinoSelectGame");
			});

			// Places the ranking button on the BTN_RANKING__POS layer of the base image.
			AEFunctions.SnapToAELayer(baseImagePlayer, "BTN_RANKING__POS", ranking_button.aeItem);

			// カジノ遊び方ボタン生成
			helpButton = new CasinoMenuHelpButton();

			AEFunctions.SnapToAELayer(baseImagePlayer, "BTN_HELP__POS", helpButton.aeItem);

			return buttons;
		}

		/// <summary>
		/// Stores the server data for this node. Create passes this method as the success callback
		/// of RequestCasinoMenuGetSequenceDecorator, which calls it before the node is entered.
		/// </summary>
		public void SetCasinoMenuData(List<ModeData> modes, Limit limit, int casinoLevel, Fundage fundage)
		{
			this.modes = modes;
			this.limit = limit;
			this.casinoLevel = casinoLevel;
			this.fundage = fundage;
		}

		/// <summary>
		/// Builds the decorator chain from the inside out. First comes the node with the
		/// official-info button, which recreates this menu through Create. Around it go the casino
		/// menu request, the loading of the CASINO_CMN and CASINO_MENU file sets, and the file-list
		/// observation restart. The outermost layer is the updated-addon download check, which is
		/// also given a MainMenu sequence.
		/// </summary>
		public static SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent)
		{
			var self = new CasinoModeMenu(parent);

			var sequence = new RequestCasinoMenuGetSequenceDecorator(
				new OfficialInfoButtonDecorator<MenuSequenceManager>(self, () => Create(parent), parent),
				(modes, limit, casinoLevel, fundage) => self.SetCasinoMenuData(modes, limit, casinoLevel, fundage),
				parent);

			var fileSetManagers = new List<DraveBex.FileManage.AEFileSetManager>
			{
				FileSets.CASINO.CASINO_CMN.Manager,
				FileSets.CASINO.CASINO_MENU.Manager,
			};

			return DLFileList.SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator(
				new DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(
					new LoadAEFileDecorator<MenuSequenceManager>(sequence, fileSetManagers, parent), parent),
				MainMenu.Create(parent),
				parent);
		}

		/// <summary>
		/// One selectable casino mode. id and configHash are sent with the play-auth request, and
		/// gameRule selects both the button composition and the game scene.
		/// </summary>
		public class ModeData
		{
			public readonly int id;
			public readonly CasinoGameRule gameRule;
			public readonly string configHash;

			public ModeData(int id, CasinoGameRule gameRule, string configHash)
			{
				this.id = id;
				this.gameRule = gameRule;
				this.configHash = configHash;
			}
		}


		/// <summary>
		/// Entry restrictions for the casino menu. Each text falls back to "----" when its part is
		/// not set.
		/// </summary>
		public class Limit
		{
			readonly string playerLimitMessage;
			readonly DaniData border;

			public Limit(string playerLimitMsg, DaniData border)
			{
				this.playerLimitMessage = playerLimitMsg;
				this.border = border;
			}

			public bool NeedDispLimitWindow
			{
				// True when a player-count message exists or the rank border is above zero. For
				// example, an empty message with daniLevel 0 gives false.
				get { return !string.IsNullOrEmpty(playerLimitMessage) || border.daniLevel > 0; }
			}

			public string PlayerLimitMessage
			{
				get { return !string.IsNullOrEmpty(playerLimitMessage) ? playerLimitMessage : "----"; }
			}

			public string DaniBorderText
			{
				// Formats border into the rank template only when its level is above zero.
				get { return border != null && border.daniLevel > 0 ? string.Format("段位：{0}以上", border) : "----"; }
			}
		}


		/// <summary>
		/// A mode button. Its image is the rule-specific composition, it sits on the position layer
		/// for its index, and pushing it leads to play authorization for its mode.
		/// </summary>
		private class Button : MenuButton
		{
			Impl impl;
			SequenceBase<MenuSequenceManager> dest;

			public Button(ModeData data, int index, DraveBex.AEPlayer baseImagePlayer, MenuSequenceManager manager) : base(baseImagePlayer, manager)
			{
				this.impl = new Impl(makeCompName(data), makePosLayerName(index), baseImagePlayer, FileSets.CASINO.CASINO_MENU.FileSet);
				this.dest = CasinoPlayAuthSequence.Create(data, manager);
			}

			public override SequenceBase<MenuSequenceManager> Destination
			{
				get { return dest; }
			}

			/// <summary>
			/// The menu receives the impl's OnPushAnimEnded event as this button's push.
			/// </summary>
			public override EventHandlerObject OnPush
			{
				get { return impl.OnPushAnimEnded; }
			}

			public override void Dispose()
			{
				impl.Dispose();
			}

			/// <summary>
			/// Picks the composition by game and rule. A Slot or Poker rule without a case breaks
			/// out of the switch and, like an unknown game, ends in NotImplementedException.
			/// EntryCasinoSequence maps the same rules to scenes, so a new rule needs a case in
			/// both places.
			/// </summary>
			private static string makeCompName(ModeData data)
			{
				switch (data.gameRule.Game)
				{
					case CasinoGame.Slot:
					{
						switch ((SlotRule)data.gameRule.Rule)
						{
							case SlotRule.TimeToSpinDouble: return "BTN_SPIN_D";
							case SlotRule.TimeToSpinWild: return "BTN_SPIN_W";
							case SlotRule.TimeToSpinRush: return "BTN_SPIN_R";
							case SlotRule.TimeToSpinExtreme: return "BTN_SPIN_E";
						}
					}
					break;

					case CasinoGame.Poker:
					{
						switch ((PokerRule)data.gameRule.Rule)
						{
							case PokerRule.JokersDouble: return "BTN_JOKERS_DOUBLE";
							case PokerRule.JokersWild: return "BTN_JOKERS";
						}
					}
					break;

					case CasinoGame.SelnoLix:
					{
						return "BTN_SELNOLIX";
					}
				}

				throw new NotImplementedException();
			}

			private static string makePosLayerName(int index)
			{
				// Index 0 gives TITLE_BTN01__POS and index 4 gives TITLE_BTN02__POS; D2 pads the
				// number to two digits.
				return string.Format("TITLE_BTN{0:D2}__POS", BUTTON_POS_LIST[index]);
			}

			/// <summary>
			/// ボタン
			/// </summary>
			private class Impl : LoopPushMarkerButton
			{
				/// <summary>
				/// Anchors the button at its middle right before snapping it onto the position
				/// layer, and plays the type-3 button sound on each push.
				/// </summary>
				public Impl(string compName, string posLayerName, DraveBex.AEPlayer baseImagePlayer, AEAuthFileSet fileSet)
						: base(fileSet, compName, 2, Menu.Internal.MenuAEManager.Instance.UserScreenManager, null)
				{
					DraveBex.AEFunctions.SetAnchorPoint(this.aePlayer, AEU.LayoutPivot.MiddleRight);
					DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, posLayerName, this.transform);

					OnPush.AddEventListener(sender => SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D));
				}
			}
		}
	}
}
