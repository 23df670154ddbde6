/*
 * Builds the menu node for the official high-rating mode and the chain of sequences that prepares
 * it. Create wraps a new node in decorators for addon download, loading the GAME_ONLINE file set,
 * sound download, mode data, reload and official-info buttons. Once the node runs, CreateButtons
 * lays out the high-rank mode buttons that are open, an optional limit window, league info, and
 * online-only item and data buttons on the base image. OnEntry opens the ticket window and may
 * request league notices, and OnUpdate ticks the league info. OnExit copies the ticket choice back
 * to the parent and disposes every window that was created.
 */
using AEU = DraveBex;
using DraveBex;
using AEWidget.Footage;
using MJM;
using MJM.CardItem;
using MJM.Delivery;
using static MJM.LeagueUtil;
using MJM.OfficialInfo;
using MJM.Sequence;
using Sound;
using System.Collections.Generic;
using UnityEngine;
using FileSets = DraveBex.FileSets;

namespace Menu
{
    /// <summary>
    /// 公式高レーティング対戦モードメニューシーケンス
    /// </summary>
    class OfficialHighRankModeMenu : Menu.Internal.MenuNode
    {
        /// <summary>
        /// 制限有り時の表示用ウィンドウ
        /// </summary>
        AEPlayer limitWindow = null;

        /// <summary>
        /// チケットウィンドウ
        /// </summary>
        TicketWindow ticketWindow;
        /// <summary>
        /// リーグ情報
        /// </summary>
        ModeMenuLeagueInfo leagueInfo;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parent">親階層</param>
        OfficialHighRankModeMenu(MenuSequenceManager parent)
            : base(parent)
        {
        }
		#region implemented abstract members of MenuNode
		/// <summary>
		/// ベース画像のコンポーネント名を返す
		/// </summary>
        protected override DraveBex.FileManage.CompData BaseImageCompName
        {
			get
			{
                // The base image is the HIDANI_MENU composition in the GAME_ONLINE file set, and
                // the mode buttons and the limit window are taken from that same set.
                return FileSets.MENU.GAME_ONLINE.CompList.HIDANI_MENU;
			}
		}
		/// <summary>
		/// ベース画像のファイルセットを返す
		/// </summary>
        protected override AEAuthFileSet BaseImageFileSet
        {
			get
			{
                return FileSets.MENU.GAME_ONLINE.FileSet;
			}
		}
		/// <summary>
		/// 戻るボタンのラベルを返す
		/// </summary>
        protected override string BackButtonLabel
        {
			get
			{
				return "MainMenu";
			}
		}
		/// <summary>
		/// 戻るボタンを作成する
		/// </summary>
		/// <returns>作成したボタン</returns>
		protected override AEWidget.LoopPushMarkerButton CreateBackButton()
		{
            // The back button and CreatePreviousSequence both lead to MainMenu.
            return new MainMenuButton();
		}
		/// <summary>
		/// 前のシーケンスを作成する
		/// </summary>
		/// <returns>作成したシーケンス</returns>
		protected override MJM.Sequence.SequenceBase<MenuSequenceManager> CreatePreviousSequence()
		{
			return MainMenu.Create(parent);
		}
		/// <summary>
		/// ボタンを作成する
		/// </summary>
		/// <param name="baseImagePlayer">ベース画像の再生を管理するプレイヤー</param>
		/// <returns>作成したボタン一覧</returns>
		protected override List<Menu.Internal.MenuButton> CreateButtons(AEPlayer baseImagePlayer)
		{
			// The order of the Add calls below is the order in which the buttons are listed.
			List<Menu.Internal.MenuButton> ret = new List<Menu.Internal.MenuButton>();
			
			// 公式の四麻東風戦
			if (IsOpen(GameMode.OfficialHighRank4NinTonpu, GameModeAttribute.Normal)) {
				// Each mode button is added only when IsOpen reports that mode open for the Normal
				// attribute, so between zero and three mode buttons can appear.
				ret.Add(
					new HighRankModeMenuButton(GameMode.OfficialHighRank4NinTonpu,
					                 FileSets.MENU.GAME_ONLINE.CompList.HIDANI_BTN_TON, baseImagePlayer, parent, BaseImageFileSet));
			}
			// 公式の三麻半荘戦
			if (IsOpen(GameMode.OfficialHighRank3NinHanchan, GameModeAttribute.Normal)) {
				ret.Add(new HighRankModeMenuButton(GameMode.OfficialHighRank3NinHanchan,
				                    FileSets.MENU.GAME_ONLINE.CompList.HIDANI_BTN_3MA, baseImagePlayer, parent, BaseImageFileSet));
			}
			// 公式の四麻半荘戦
			if (IsOpen(GameMode.OfficialHighRank4NinHanchan, GameModeAttribute.Normal)) {
				ret.Add(new HighRankModeMenuButton(GameMode.OfficialHighRank4NinHanchan,
				                    FileSets.MENU.GAME_ONLINE.CompList.HIDANI_BTN_HAN, baseImagePlayer, parent, BaseImageFileSet));
			}
			HighRankModeRequirement requirement;
			// The limit window is built only when the file set has a LIMIT_BASE composition, the
			// requirement user data exists, and its disp_str is not empty. Otherwise limitWindow
			// stays null and OnExit skips it.
			if (BaseImageFileSet.Contain("LIMIT_BASE")
			    && UserDataManager.GetData<HighRankModeRequirement>(UserDataType.HighRankModeRequirement, out requirement)
			    && !string.IsNullOrEmpty(requirement.disp_str))
			{
				// The window gets priority 3 and is placed at the LIMIT_BASE__POS layer of the
				// base image.
				limitWindow = createMenuParts("LIMIT_BASE",
				                              "LIMIT_BASE__POS", baseImagePlayer, 3);
				// The requirement text from the server replaces the text of the LIMIT2__TEXT
				// layer.
				FontFootage footage = limitWindow.FindTextLayerByPath("LIMIT2__TEXT");
				footage.Text = requirement.disp_str;
			}

			PlayerProfileData pf;
			// League info is created only online and only when a profile is available, and it
			// always uses League4nin. Otherwise leagueInfo stays null, and OnUpdate and OnExit
			// skip it.
			if(!GameModeUtil.IsOfflineMode() && UserDataManager.GetData<PlayerProfileData>(UserDataType.PlayerProfile, out pf)){
				leagueInfo = new ModeMenuLeagueInfo(false, baseImagePlayer, pf.League4nin);
			}

			// オフライン時以外
			if (!GameModeUtil.IsOfflineMode()) {

				// The item, shop and gacha buttons are added only in online mode.
				ret.Add(new Menu.Item.MenuMyItemButton(parent));
				ret.Add(new Menu.Item.MenuShopButton(parent));
				ret.Add(new Menu.Item.MenuGachaButton(parent, parent.GachaNoticeMessage));
			}

			// オフライン時以外
			if (!GameModeUtil.IsOfflineMode()) {
				// マイデータを追加
				ret.Add(new MenuMyDataButton(Create(parent), parent));
				// メールボックスを追加
				ret.Add(new MenuMailBoxButton(Create(parent), parent));
				// 対戦結果一覧を追加
				ret.Add(new MenuPlayDataButton(Create(parent), parent));
			}
			// オフライン時もあるらしい
			// コンフィグボタン
			ret.Add(new ConfigButton(parent, Create(parent)));
			// Each of the three data buttons and the config button gets a fresh Create(parent)
			// chain as the sequence that rebuilds this menu.
			return ret;
		}
		#endregion
		/// <summary>
		/// ゲームモードボタン作成
		/// </summary>
		static Menu.Internal.MenuButton createGameModeButton(AEPlayer baseImagePlayer, 
		AEAuthFileSet baseImageFileSet, MenuSequenceManager manager, string buttonCompName, GameMode decideGameMode) {
			// The position layer is the button's composition name plus "__POS", so "BTN_X" is
			// placed by "BTN_X__POS".
			ModeMenuButtonSimple b = new ModeMenuButtonSimple(decideGameMode, GameModeAttribute.Normal, buttonCompName, buttonCompName + "__POS", 
				baseImagePlayer, manager, baseImageFileSet);
			return b;
		}
        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void OnEntry()
        {
            // The base class runs first, before the sequence recorder entry and the ticket window.
            base.OnEntry();
			Global.GlobalSequenceRecorder.write("Menu.ModeMenu");
			// チケット処理
            ticketWindow = new TicketWindow(MainModeType.OfficialHighRank, parent.ModePlayTicket, parent.CanUseTicket, parent.UsePlayTicket);

			// リーグ情報の更新
			if(!DispUtil.IsMenuNoticeDemosBusy()){
				// The league notice request is skipped while menu notice demos are busy.
				LeagueNotice.CheckAndRequest();
			}
		}
        /// <summary>
        /// フレーム毎の更新処理
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
			if(leagueInfo != null){
				// League info is ticked every frame while it exists.
				leagueInfo.Update();
			}
        }

        /// <summary>
        /// 終了時の処理
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            // チケット処理
            if (ticketWindow != null)
            {
                // The ticket choice is copied to the parent before the window is disposed, so the
                // choice outlives this node.
                parent.UsePlayTicket = ticketWindow.UseTicket;
                ticketWindow.Dispose();
                ticketWindow = null;
            }
            if(limitWindow != null)
			{
                // The window is nulled after disposal so that a repeated OnExit does not dispose
                // it twice.
                limitWindow.Dispose();
                limitWindow = null;
            }
			if(leagueInfo != null){
				// League info follows the same dispose-then-null order.
				leagueInfo.Dispose();
				leagueInfo = null;
			}
        }

        /// <summary>
		/// 実行できるメニューノードを作成する
        /// </summary>
		/// <returns>実行できるメニューノード</returns>
		/// <param name="parent">親階層</param>
        public static SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent)
        {
            // このメニューで必要なアドオンを列挙
			DownloadList addonList = DeliveryFileUtil.CreateDownloadList(
                DeliveryFileSettings.AddonFileCategory.MultiPlay |
                DeliveryFileSettings.AddonFileCategory.Dani |
                DeliveryFileSettings.AddonFileCategory.FreeVS |
                DeliveryFileSettings.AddonFileCategory.Official |
                DeliveryFileSettings.AddonFileCategory.Item |
                DeliveryFileSettings.AddonFileCategory.TreasureBox |
                DeliveryFileSettings.AddonFileCategory.HighDani);

            // Reading from the outside in, the chain is sound download, mode data for
            // OfficialHighRank, reload button with the player info window, and official info
            // button around the node. The official info decorator gets a factory that rebuilds the
            // whole chain through Create.
            SequenceDecorator<MenuSequenceManager> next = SoundUtil.CreateAssetSoundsDownloadDecorator(
                new GetModeDataSequenceDecorator(
                new ReloadButtonDecorator<MenuSequenceManager>(
                new OfficialInfoButtonDecorator<MenuSequenceManager>(
                    new OfficialHighRankModeMenu(parent),
                    () => Create(parent), parent),
				parent.playerInfoWindow,
                parent),
                MainModeType.OfficialHighRank, parent),
                parent);

            // 使用ファイルのセットを登録。これは事前にロードしないと使えず、サウンドよりも先に初期化しておく必要あり
            List<DraveBex.FileManage.AEFileSetManager> list = new List<DraveBex.FileManage.AEFileSetManager>();
            // GAME_ONLINE is the only file set loaded, and it must be loaded before the sound
            // decorator inside the chain is used.
            list.Add(FileSets.MENU.GAME_ONLINE.Manager);

            // AEファイルを読み込む
            LoadAEFileDecorator<MenuSequenceManager> decolater = new LoadAEFileDecorator<MenuSequenceManager>(next, list, parent);

            // ダウンロードシーケンスを作って、そこにデコレータをかませる
            // アドオンダウンロード
            DownloadAddonResourceDecorator<MenuSequenceManager> downloadSequence = new DownloadAddonResourceDecorator<MenuSequenceManager>(decolater, MainMenu.Create(parent), addonList, parent);

            // The addon download is the outermost layer, so the node is reached only through it.
            // MainMenu.Create(parent) is passed to it as a second sequence.
            return downloadSequence;
        }

        /// <summary>
        /// モード選択メニューユーザー情報表示パーツ作成
        /// </summary>
        /// <param name="compName">パーツのコンポーネント名</param>
        /// <param name="positionCompName">パーツの配置を基準にするレイヤーのコンポーネント名</param>
        /// <param name="baseImagePlayer">ベース画像の再生を管理するプレイヤー</param>
        /// <param name="priority">プライオリティ</param>
        /// <returns>AEPlayer</returns>
        private AEPlayer createMenuParts(string compName, string positionCompName, AEPlayer baseImagePlayer, int priority)
        {
            // 流れでこのプレイヤーを使いまわすと問題が発生するから、ここで作る
            AEPlayer basePartsPlayar = AEItemCreator.CreateAEPlayar(compName, BaseImageFileSet, Menu.Internal.MenuAEManager.Instance.UserScreenManager);
            // The part loops with the given priority on a player of its own, apart from the base
            // image player.
            basePartsPlayar.wrapMode = AEU.WrapMode.Loop;
            basePartsPlayar.priority = priority;
            basePartsPlayar.Play();
            // パーツ位置をAEで指定可能に
            DraveBex.AEFunctions.SetAnchorPoint(basePartsPlayar, AEU.LayoutPivot.MiddleCenter);
            // The anchor is centred first so that snapping puts the part's centre on the named
            // layer of the base image.
            DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, positionCompName, basePartsPlayar.transform);
            return basePartsPlayar;
        }
    }
}
