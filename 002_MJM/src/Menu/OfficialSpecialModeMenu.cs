/*
 * Official special-rule mode menu node and its per-mode buttons. Create wraps the node in a chain
 * of sequence decorators that fetch mode data, file lists, sounds and skins first, so the node is
 * reached only through that chain. CreateButtons reads the SpecialModeSetting user data to lay out
 * up to four mode buttons and an optional ranking button, followed by the common item, shop,
 * gacha, config, mail, my-page and replay buttons. Pressing a mode button writes the chosen mode,
 * attribute, table ID and schedule ID into user data, then moves on to
 * FinishSelectGameModeSequence. OnEntry creates a TicketWindow, and OnExit releases it along with
 * the ranking widgets.
 */
using FileSets = DraveBex.FileSets;
using OfficialInfo = MJM.OfficialInfo;
namespace Menu
{
	using System.Collections.Generic;
	using MJM.Network;
	using MJM.Network.Playdata;
	using MJM.Sequence;
	using MJM.SpMode;
	using DraveBex;
	using DraveBex.FileManage;
	using MJM;
	using AE;
	using Menu.Internal;
	using Menu.Item;
	using Menu.Replay;
	using Sound;
	using AEWidget;

	// オフィシャル特殊ルールメニュー
	internal class OfficialSpecialModeMenu : MenuNode
	{
		// プレイチケットウインドウ
		private TicketWindow ticketWindow;

		// ランキングボタン関連
		private AEWidget.LoopPushMarkerButton	rankingButton;
		/// <summary>
		/// Created on the first ranking press and reused while it is alive. OnExit disposes it
		/// together with the ranking button.
		/// </summary>
		private WebViewWithSkin					rankingWebView;

		// ボタンの個数の上限
		private static int ModeButtonMax = 4;

		/// <summary>
		/// 構築関数
		/// </summary>
		/// <param name="parent">親となるメニューシーケンスマネージャ</param>
		private OfficialSpecialModeMenu(MenuSequenceManager parent)
			: base(parent)
		{
		}

		protected override DraveBex.FileManage.CompData BaseImageCompName {
			get {
				return DraveBex.FileSets.SPECIALMODE.SPECIALMODE_MENU.CompList.MENU;
			}
		}

		protected override AEAuthFileSet BaseImageFileSet {
			get {
				return DraveBex.FileSets.SPECIALMODE.SPECIALMODE_MENU.FileSet;
			}
		}

		protected override string BackButtonLabel {
			get {
				return "MainMenu";
			}
		}

		protected override AEWidget.LoopPushMarkerButton CreateBackButton()
		{
			return new MainMenuButton();
		}

		protected override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
		{
			return MainMenu.Create(parent);
		}

		protected override List<MenuButton> CreateButtons(DraveBex.AEPlayer baseImagePlayer)
		{
			List<MenuButton> buttons = new List<MenuButton>();

			// オフラインの場合はボタンなし
			if (GameModeUtil.IsOfflineMode()) {
				// Offline, the list stays empty, so not even the common item, shop or config
				// buttons are added.
				return buttons;
			}

			SpecialModeSetting spSettings;
			if (UserDataManager.GetData<SpecialModeSetting>(UserDataType.SpecialModeSettings, out spSettings) && spSettings != null) {
				// j counts the mode buttons added so far. It supplies the component names BTN_1 to
				// BTN_4 and ends the scan once it reaches ModeButtonMax. Entries that IsOpen
				// rejects take no slot: for a list of rejected, accepted, accepted, the accepted
				// entries get BTN_1 and BTN_2.
				int j = 0;
				for (int i = 0; i < spSettings.ModeDataList.Length && j < ModeButtonMax; i++) {
					if (IsOpen(spSettings.ModeDataList[i].Mode, spSettings.ModeDataList[i].Attribute)) {
						buttons.Add(new SpecialModeMenuButton(spSettings.ModeDataList[i], "BTN_" + (++j), baseImagePlayer, parent));
					}
				}

				// The ranking button is built only when a ranking URL is set and the skin contains
				// the BTN_RANKING component. It is not put in the returned list, so this node
				// itself owns and disposes it.
				if (spSettings.RankingURL != null && FileSets.SPECIALMODE.SPECIALMODE_MENU.FileSet.Contain(FileSets.SPECIALMODE.SPECIALMODE_MENU.CompList.BTN_RANKING))
				{
					this.rankingButton = new LoopPushMarkerButton(FileSets.SPECIALMODE.SPECIALMODE_MENU.FileSet
						, FileSets.SPECIALMODE.SPECIALMODE_MENU.CompList.BTN_RANKING
						, 2, MenuAEManager.Instance.UserScreenManager);
					AEFunctions.SnapToAELayer(baseImagePlayer, "BTN_RANKING__POS", this.rankingButton.transform);
					rankingButton.OnPush.AddEventListener((sender) =>
					{
						SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE3); // ボタン押下
					});
					rankingButton.OnPushAnimEnded.AddEventListener((sender) =>
					{
						// Where web views are supported, one live instance is reused; a new one is
						// created only if none exists or the old one was disposed. Otherwise the
						// URL opens in the external browser.
						if (WebView.IsWebViewSupported)
						{
							if (this.rankingWebView == null || this.rankingWebView.IsDisposed)
							{
								this.rankingWebView = new WebViewWithSkin(spSettings.RankingURL);
							}
						}
						else
						{
							NetworkUtil.OpenBrowser(spSettings.RankingURL);
						}
					});
				}
			}

			//　自分の持ちアイテム
			buttons.Add(new MenuMyItemButton(parent));

			// ショップ
			buttons.Add(new MenuShopButton(parent));

			// ガチャ
			buttons.Add(new MenuGachaButton(parent, parent.GachaNoticeMessage));

			// 設定
			buttons.Add(new ConfigButton(parent, Create(parent)));

			// メールボックス
			buttons.Add(new MenuMailBoxButton(Create(parent), parent));

			// マイページ
			buttons.Add(new MenuMyDataButton(Create(parent), parent));

			// 牌譜ドロワー
			buttons.Add(new MenuReplayButton(parent));

			return buttons;
		}

		/// <summary>
		/// 入場時処理
		/// </summary>
		public override void OnEntry()
		{
			base.OnEntry();
			// The window receives the parent's ticket info, availability flag and current use
			// flag. For MainModeType.OfficialSpecial, TicketWindow builds no visuals, since it
			// draws only for the OfficialDani, OfficialHighRank and OfficialEvent modes. It still
			// computes UseTicket.
			ticketWindow = new TicketWindow(MainModeType.OfficialSpecial, parent.ModePlayTicket, parent.CanUseTicket, parent.UsePlayTicket);
			// UseTicket is the requested flag ANDed with ticket availability. Writing it back
			// clears the parent's flag when no usable ticket exists.
			parent.UsePlayTicket = ticketWindow.UseTicket;
		}

		/// <summary>
		/// 退場時処理
		/// </summary>
		public override void OnExit()
		{
			// Each owned widget is released and its field nulled before base.OnExit runs.
			if (this.ticketWindow != null)
			{
				ticketWindow.Dispose();
				this.ticketWindow = null;
			}
			if (this.rankingButton != null)
			{
				this.rankingButton.Dispose();
				this.rankingButton = null;
			}
			if (this.rankingWebView != null)
			{
				this.rankingWebView.Dispose();
				this.rankingWebView = null;
			}
			base.OnExit();
		}

		// このメニューノードを直接生成するのではなく、
		// ダウンロードシーケンスを経由しなければならないため、
		// メニューノードクラスにこのメソッドを定義している。
		public static SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent)
		{
			SpecialModeSetting spSettings;
			// Settings are read here only for the skin delivery file name; CreateButtons reads
			// them again separately.
			UserDataManager.GetData<SpecialModeSetting>(UserDataType.SpecialModeSettings, out spSettings);
			// Decorators wrap from the inside out. The node first gets the official-info button
			// decorator, whose factory calls Create again. Next come the reload button decorator,
			// the OfficialSpecial mode data fetch, the file list observation restart, and finally
			// the asset sound download.
			SequenceDecorator<MenuSequenceManager> menuSequence = SoundUtil.CreateAssetSoundsDownloadDecorator(
				new DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator( // 最新のファイル情報を取得
					new GetModeDataSequenceDecorator( // モードデータ取得
						new ReloadButtonDecorator<MenuSequenceManager>(
							new OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
								new OfficialSpecialModeMenu(parent), () => { return Create(parent); }, parent), parent.playerInfoWindow, parent)
						, MainModeType.OfficialSpecial, parent), parent), parent);

			// 特殊ルールスキン、オンラインゲーム用スキンをロード
			List<Prj.Tuple<DraveBex.FileManage.AEFileSetManager, string>> files = new List<Prj.Tuple<DraveBex.FileManage.AEFileSetManager, string>>() { // ※表示する順に配置
				Prj.TupleUtil.Make(FileSets.SPECIALMODE.SPECIALMODE_MENU.Manager, spSettings.DeliveryFileName)
				, Prj.TupleUtil.Make(FileSets.MENU.GAME_ONLINE.Manager, (string)null)
			};

			// Skins load in list order. The special-mode menu skin loads under its delivery file
			// name, then the online game skin, which holds the TicketWindow components, loads with
			// a null name. The add-on download decorator is the outermost layer and also receives
			// a main menu sequence.
			return DLFileList.SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator(  // サーバからメニュー画面追加コンテンツを取得
				new LoadAEFileDecorator<MenuSequenceManager>(menuSequence, files, parent) // 増強ファイルのロード
				, MainMenu.Create(parent), parent);
		}
	}

	/// <summary>
	/// 特殊モード専用ボタン
	/// </summary>
	internal class SpecialModeMenuButton : MenuButton
	{
		/// <summary>
		/// Visual widget. After its press animation ends, it also stores the selected mode in user
		/// data.
		/// </summary>
		private ButtonImpl impl;
		private SequenceBase<MenuSequenceManager> dest;

		public SpecialModeMenuButton(SpecialModeData spModeData, string compName, DraveBex.AEPlayer baseImagePlayer, MenuSequenceManager manager)
			: base(baseImagePlayer, manager)
		{
			this.impl = new ButtonImpl(spModeData, compName, compName + "__POS", baseImagePlayer
				, FileSets.SPECIALMODE.SPECIALMODE_MENU.FileSet);
			// The destination is built once per button, at construction.
			this.dest = new FinishSelectGameModeSequence(this.Manager);
		}

		// ボタンを押された時の処理をOnPushで行わなければならない。
		public override SequenceBase<MenuSequenceManager> Destination { get { return dest; } }

		public override AEWidget.EventHandlerObject OnPush { get { return impl.OnPushAnimEnded; } }

		public override void Dispose()
		{
			impl.Dispose();
		}

		private class ButtonImpl : AEWidget.LoopPushMarkerButton
		{
			public ButtonImpl(SpecialModeData spModeData, string buttonCompName, string positionLayerName, DraveBex.AEPlayer baseImagePlayer, AEAuthFileSet fileSet)
				: base(fileSet, buttonCompName, 2, MenuAEManager.Instance.UserScreenManager)
			{
				// Centres the anchor before snapping the widget to its position layer, e.g.
				// BTN_2__POS for the BTN_2 component.
				DraveBex.AEFunctions.SetAnchorPoint(this.aePlayer, LayoutPivot.MiddleCenter);
				AEFunctions.SnapToAELayer(baseImagePlayer, positionLayerName, this.transform);

				// One-shot listener. The first completed press stores the mode, attribute, table
				// ID and schedule ID in UserDataManager.
				OnPushAnimEnded.AddOnceEventListener((sender) =>
				{
					UserDataManager.SetData<GameMode>(UserDataType.GameMode, spModeData.Mode);
					UserDataManager.SetData<GameModeAttribute>(UserDataType.GameModeAttribute, spModeData.Attribute);
					UserDataManager.SetData<int>(UserDataType.SpecialModeTableId, spModeData.TableID);
					UserDataManager.SetData<int>(UserDataType.SpecialModeScheduleId, spModeData.ScheduleID);
				});

				OnPush.AddEventListener((sender) =>
				{
					SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE3); // ボタン押下
				});
			}
		}
	}
}
