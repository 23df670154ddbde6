/*
 * Runs the menu scene: it picks the first menu sequence, builds the shared menu state when the
 * sequence starts, updates the player info and purchase windows, and tears them down in Clear and
 * onDestroy. CreateInitialSequence reads two static one-shot values, the forced main menu request
 * and the last authorized game, and resets both. Otherwise it sends the stored game mode through
 * CreateModeMenu. When online, start chains the login bonus check, the avatar download, the
 * tournament result notice and the league notice through callbacks, and keeps an observer checking
 * the resource file list for updates. The Menu namespace adds a message dialog that takes over the
 * back key and three mode selection buttons that write the player's choice to user data when their
 * push animation ends.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using AEU = DraveBex;
using SystemUI = MJM.SystemUI;

using DraveBex;
using Delivery = MJM.Delivery;
using InAppPurchase = MJM.InAppPurchase;

using MJM;
using MJM.Banner;
using MJM.Event;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.Sequence;

using Global;
using Menu;
using Menu.Internal;
using Menu.Item;
using Menu.LoginBonus;
using Menu.TournamentResult;
using Menu.TrainingMode;
using Sound;
using DispUtil = MJM.DispUtil;

using Tournament;

using LeagueUtil = MJM.LeagueUtil;
using MJM.ApplyResult;
using FileSets = DraveBex.FileSets;
using AEWidgetFootage = AEWidget.Footage;

/// <summary>
/// ごく基本的なメニューのシーケンスを司ります。
/// </summary>
public class MenuSequenceManager : SequenceManager<MenuSequenceManager>
{
    /// <summary>最後に直接認証ゲームを起動したかどうか</summary>
    public enum LastPlayAutholizedGameType
    {
        NONE,       //なし（通常起動）
        MAHJONG,    //競技麻雀ゲームを起動
        CASINO,     //カジノゲームを起動
    }

    /// <summary>メニューをクリア済みかどうか</summary>
    private bool isCleared = false;

    /// <summary>
    /// プレイヤー情報ウィンドウ
    /// </summary>
    public Menu.PlayerInfoWindow playerInfoWindow;

    /// <summary>
    /// チップ・Gの購入ウィンドウ
    /// </summary>
    private Menu.PurchaseWindow purchaseWindow;

    /// <summary>プレイ可能なゲームモードのモード・アトリビュートの一覧</summary>
    public List<GameModeSetting> gameModeSettings;

    /// <summary>持ち物情報</summary>
    public MyItemInfo myItemInfo;

    /// <summary>読み込んだ台詞アイテム</summary>
    public LoadedVoiceItemDB loadedVoiceItemDB;

    /// <summary>メインメニューを通過したかどうか</summary>
    public bool IsPassedMainMenu;

    #region メニュー背景画像・デバイス端末向けメニュー背景画像

    /// <summary>背景画像（オフライン麻雀）</summary>
    private DraveBex.AEPlayer bgPlayer = null;

    #endregion

    #region ゲーム開始時

    /// <summary> ゲーム開始時の積み込み情報（お知らせ）の画像・プレイヤー </summary>
    private WebViewWithSkin loginInfoView = null;

    /// <summary>
    /// 次に起動するメニューを無視してメインメニューを起動するフラグ。
    /// </summary>
    private static bool isForceMainMenuRequested = false;

    #endregion

    /// <summary>
    /// 配布アバター一覧をDL中かどうか
    /// </summary>
    private static bool isNoticeDemoAvtarDownloading = false;
    /// <summary>
    /// Read-only view of the static flag. The login bonus callback in start sets it to true when
    /// the avatar download begins; the download's completion callback or Clear sets it back to
    /// false. Because the flag is static, callers can read it without a manager instance.
    /// </summary>
    public static bool IsNoticeDemoAvatarDownloading {
        get { return MenuSequenceManager.isNoticeDemoAvtarDownloading; }
    }

    /// <summary>配布アバター一覧DL中のタッチ抑止用マスク</summary>
    private SystemUI.FullScreenMaskSprite avatarDownloadingTouchMask = null;

    /// <summary>
    /// 資源ファイルリスト更新監視用オブザーバ
    /// </summary>
    private DLFileList.SoundFileListUpdateObserver soundFileListUpdateObserver = null;

    /// <summary>
    /// 資源ファイルリストの更新がかかっているか
    /// </summary>
    private bool isUpdateFileList = false;
    /// <summary>
    /// In offline mode this always reports false, whatever the field holds. The field is set only
    /// by the observer callback, and start creates the observer only when online.
    /// </summary>
    public bool IsUpdateFileList {
        get { return GameModeUtil.IsOfflineMode() ? false : isUpdateFileList; }
    }

    /// <summary>資源ファイルリストの更新を監視するオブザーバを開始する</summary>
    private void StartObserverUpdateFileList()
    {
        //初期化
        this.isUpdateFileList = false;

        //作成
        this.DisposeObserverUpdateFileList();
        // Disposing first means the manager never holds two observers at once. isUpdateFileList is
        // reset to false before the new observer reports, so a true value left from an earlier run
        // does not carry over.
        this.soundFileListUpdateObserver = new DLFileList.SoundFileListUpdateObserver();

        //開始
        this.soundFileListUpdateObserver.Start(
            (bool isUpdate) => {
                // When an update is reported, the flag stays true and no new observer is started.
                // When no update is reported, the restart creates a fresh observer, so the check
                // repeats until an update appears.
                this.isUpdateFileList = isUpdate;
                if (!this.isUpdateFileList) {
                    //更新がないなら、少し時間を空けて再度更新チェック
                    this.RestartObserverUpdateFileList();
                }
            }
        );
    }

    /// <summary>資源ファイルリストの更新を監視するオブザーバを破棄する</summary>
    private void DisposeObserverUpdateFileList()
    {
        // The null check and reset let both Clear and onDestroy call this without disposing the
        // same observer twice.
        if (this.soundFileListUpdateObserver != null)
        {
            this.soundFileListUpdateObserver.Dispose();
            this.soundFileListUpdateObserver = null;
        }
    }

    /// <summary>資源ファイルリストの更新監視を再度開始する</summary>
    public void RestartObserverUpdateFileList()
    {
        // The static wait-interval counter is restarted only when its previous run has finished,
        // so an interval already running is not cut short. A new observer is then created either
        // way.
        if (DLFileList.SoundFileListUpdateObserver.WaitIntervalCounter.IsFinish) {
            DLFileList.SoundFileListUpdateObserver.WaitIntervalCounter.Start();
        }
        this.StartObserverUpdateFileList();
    }

    /// <summary>
    /// Disposing any existing mask first leaves at most one touch-blocking mask on the item menu
    /// screen. The download callback in start removes it, and so does Clear.
    /// </summary>
    private void RequestAvatarDownloadingTouchMask()
    {
        this.DisposeAvatarDownloadingTouchMask();
        this.avatarDownloadingTouchMask = new SystemUI.FullScreenMaskSprite(
            30,
            AEScreens.ItemMenu);
    }

    private void DisposeAvatarDownloadingTouchMask()
    {
        if (this.avatarDownloadingTouchMask != null) {
            this.avatarDownloadingTouchMask.Dispose();
            this.avatarDownloadingTouchMask = null;
        }
    }

    /// <summary>
    /// 次に起動するメニューを無視してメインメニューを起動する。
    /// シングルトンのフィールドを使用して処理を伝達するなんて、考えようによっては恐ろしい処理だな。
    /// </summary>
    public static void RequestForceMainMenu()
    {
        // The flag is consumed and reset by the next CreateInitialSequence call, so one request
        // affects only one menu creation.
        isForceMainMenuRequested = true;
    }

    #region 通常対局用の方,チケット関連

    //次にプレイするモードで使用するチケット
    public MJM.Item.PlayTicket? ModePlayTicket
    {
        get;
        set;
    }

    //チケットを使用するかどうか
    public bool UsePlayTicket
    {
        get;
        set;
    }

    //チケットを使用できるかどうか
    //昇段戦・高レート戦を選択した状態で、クエストのPlayクエストを受託中かどうか
    public bool CanUseTicket
    {
        get;
        set;
    }

    #endregion

    #region GachaNotice関係

    /// <summary>
    /// Reads the stored message from user data on every access, so it reflects the current stored
    /// value until ResetGachaNoticeMessage removes it.
    /// </summary>
    public string GachaNoticeMessage
    {
        get
        {
            return MJM.UserDataManager.GetData<string>(MJM.UserDataType.GachaNoticeMessage);
        }
    }

    public void ResetGachaNoticeMessage()
    {
        MJM.UserDataManager.RemoveData<string>(MJM.UserDataType.GachaNoticeMessage);
    }

    #endregion

    /// <summary>最後に直接認証ゲームを起動したゲームの種類</summary>
    public static LastPlayAutholizedGameType LastAutholizedGame = LastPlayAutholizedGameType.NONE;

    /// <summary>
    /// 最初にプレイするシーケンスを返します。
    /// </summary>
    /// <returns></returns>
    protected override SequenceBase<MenuSequenceManager> CreateInitialSequence()
    {
        //安全性確保のため、次に起動するメニューの状態を取得して、フラグをすぐ元に戻す。
        if (isForceMainMenuRequested) {
            // The flag is cleared before returning, so later menu creations go back to the normal
            // routing.
            isForceMainMenuRequested = false;
            return Menu.MainMenu.Create(this);
        }

        //最後に起動したゲームの種類を参照して、次のメニューシーケンスを決める
        //後々コードが変更されて、起動するメニュー以上のエラーが起こらない様に、ここで値を事前に取得しておく
        var lastGame = LastAutholizedGame;
        // The value is copied and reset before any branching, so a single authorized game launch
        // steers only this one initial sequence.
        LastAutholizedGame = LastPlayAutholizedGameType.NONE;
        // Only CASINO has its own route. MAHJONG and NONE both fall through to the stored game
        // mode check.
        if (lastGame == LastPlayAutholizedGameType.CASINO) {
            //カジノ単体ゲームから直接こちらに来たら、選択メニューに飛ばす
            return Menu.CasinoModeMenu.Create(this);
        }

        //モードメニュー
        {
            GameMode gm;
            // A stored GameMode goes through CreateModeMenu with authFailed left false. With no
            // stored mode, the main menu opens.
            if (UserDataManager.GetData<GameMode>(UserDataType.GameMode, out gm))
            {
                return this.CreateModeMenu(gm);
            }
            else
            {
                //メインメニュー
                {
                    return Menu.MainMenu.Create(this);
                }
            }
        }
    }

    /// <summary>
    /// シーケンスが初めてUpdateする前の最初の処理となります。
    /// 必要な情報の解析等を行います。
    /// </summary>
    protected override void start()
    {
        // MenuAEManager is started first because the background player below and every mode button
        // take its UserScreenManager.
        MenuAEManager.Start();

        bgPlayer = DraveBex.AEItemCreator.CreateAEPlayar(
            DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.BG,
            DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet,
            MenuAEManager.Instance.UserScreenManager
        );
        // The offline background loops at the lowest priority for as long as the menu runs.
        bgPlayer.wrapMode = AEU.WrapMode.Loop;
        bgPlayer.priority = 0;
        bgPlayer.Play();

        if (!GameModeUtil.IsOfflineMode())
        {
            // The in-app purchase settings are started only online, matching the buy button
            // listener registered further down.
            InAppPurchase.InAppPurchaseSettingManager.Start();
        }

        //プレイヤー情報ウィンドウを生成
        PlayerProfileData pd;
        // With no stored profile, the window is built from PlayerProfileData.GuestData instead.
        if (!UserDataManager.GetData<PlayerProfileData>(UserDataType.PlayerProfile, out pd))
        {
            //正直guestDataじゃなくて初期化値って表記にしたかったなぁ
            pd = PlayerProfileData.GuestData;
        }
        playerInfoWindow = new PlayerInfoWindow(pd, MJM.CardItem.CardItemManager.GetCardItem());
        // Starting from a casino launch, the chip and G buttons must begin in the casino display
        // mode.
        if (LastAutholizedGame == LastPlayAutholizedGameType.CASINO)
        {
            //直接カジノゲームを呼ばれた場合、Chip/G購入ボタンはカジノモードでの表示で始めないといけない
            playerInfoWindow.changeDispMode(Menu.PlayerInfoWindow.DispMode.FOR_CASINO_MENU);
        }
        if (!GameModeUtil.IsOfflineMode())
        {
            //ボタンが押されたらダイアログを表示準備
            playerInfoWindow.OnBuyButtonPushed.AddEventListener(
                (sender) =>
                {
                    // The purchase window is created lazily, and only when none is open, so
                    // repeated pushes while it is open do nothing. update() later disposes it and
                    // switches the player window back to DEFAULT.
                    if (purchaseWindow == null)
                    {
                        purchaseWindow = new PurchaseWindow();
                        playerInfoWindow.changeDispMode(PlayerInfoWindow.DispMode.FOR_DIALOGUE);
                    }
                }
            );
        }

        #region お知らせ関係

        #region LoginBonus

        // These notice initializations run in both modes. The online-only CheckAndRequest below
        // depends on the login bonus demo having been initialized here.
        Menu.LoginBonus.LoginBonusDemo.Init();

        #endregion LoginBonus

        DispUtil.InitNoticeDemos();

        #endregion お知らせ関係

        // After this block gameModeSettings is never null: offline gives an empty list, and online
        // gives the stored list or an empty list. ModeMenuButton calls Find on it.
        if (GameModeUtil.IsOfflineMode())
        {
            gameModeSettings = new List<GameModeSetting>();
        }
        else if (!UserDataManager.GetData<List<GameModeSetting>>(
            UserDataType.GameModeSettings, out gameModeSettings))

        {
            gameModeSettings = new List<GameModeSetting>();
        }

        if (!GameModeUtil.IsOfflineMode())
        {
            //ログインボーナスが届いているか要チェック
            Menu.LoginBonus.LoginBonusDemo.CheckAndRequest(() => {
                // The flag is raised before the download starts, so anything reading
                // IsNoticeDemoAvatarDownloading sees the download as running even while the list
                // is still being built.
                isNoticeDemoAvtarDownloading = true;

                //アバター一覧をDLする
                RequestAvatarDownloadingTouchMask();
                var avatarList = MakeAvatarList();
                // The completion callback releases the mask and flag, then shows the tournament
                // result notice. The league notice is requested only after that notice's own
                // callback, so the notices appear one after another.
                Tournament.Util.DownloadAndCacheAvatarImage(avatarList, () => {
                    isNoticeDemoAvtarDownloading = false;
                    DisposeAvatarDownloadingTouchMask();

                    //大会結果のお知らせ
                    {
                        Menu.TournamentResult.Notice.CheckAndRequest(() =>
                        {
                            LeagueUtil.LeagueNotice.CheckAndRequest();
                        });
                    }
                }, true);
            });
        }

        // Both objects live until onDestroy, which releases them.
        myItemInfo = new MyItemInfo();
        loadedVoiceItemDB = new LoadedVoiceItemDB();

        Sound.SoundUtil.loadAndRequestMenuBGM_IfIsNotPlaying();

        // シーンで使用するSEとBGMをロードしておく必要がある。
        SoundManager.loadSceneSE(SoundDefines.MENU_SE_PATH);
        // The result and training BGM are loaded here as scene BGM, next to the menu SE, before
        // any menu sequence needs them.
        SoundManager.loadSceneBGM(SoundDefines.RESULT_BGM_PATH);
        SoundManager.loadSceneBGM(SoundDefines.TRAINING_BGM_PATH);

        Menu.Internal.MailBoxButton.ResetNotification();

        Global.StatusBar.FetchNews();

        // Collects the delivery files the menu refers to: event files when EventManager is ready,
        // banner files, and, online, the global delivery list. The whole list is then handed to
        // RemoveUnwantedDeliveryFiles.
        Delivery.DownloadList list = new Delivery.DownloadList();
        if (EventManager.IsReady)
        {
            var deliveryDownloadList
                = EventManager.CreateDownloadList();

            Delivery.DownloadFileData[] files
                = deliveryDownloadList.GetDownloadFiles();

            foreach (Delivery.DownloadFileData file in files)
            {
                list.AddDeliveryDownloadFile(file);
            }
        }

        //バナーの登録分を受信待機リストに登録する
        if (BannerInfoManager.Count > 0)
        {
            var infos = BannerInfoManager.BannerInfoList;
            foreach (var info in infos)
            {
                // Banner entries are added by save file name and download URL rather than as
                // DownloadFileData objects.
                list.AddDeliveryDownloadFile(info.SaveFileName, info.DownloadURL);
            }
        }

        if (!GameModeUtil.IsOfflineMode()
            && GlobalSceneManager.DeliveryDownloadList != null)
        {
            list.Concat(GlobalSceneManager.DeliveryDownloadList);
        }

        MJM.Delivery.DeliveryFileUtil.RemoveUnwantedDeliveryFiles(list);

        #region ゲーム開始時

        // The stored login info URL is used once: a WebView when supported, otherwise the external
        // browser. It is removed even when empty, so the next start does not act on it unless it
        // is stored again.
        if (UserDataManager.HasData(UserDataType.LoginInfoURL))
        {
            string URL;
            UserDataManager.GetData<string>(UserDataType.LoginInfoURL, out URL);

            if (!String.IsNullOrEmpty(URL))
            {
                if (WebView.IsWebViewSupported)
                {
                    loginInfoView = new WebViewWithSkin(URL, maskBack: true);
                }
                else
                {
                    NetworkUtil.OpenBrowser(URL);
                }
            }
            UserDataManager.RemoveData<string>(UserDataType.LoginInfoURL);
        }

        #endregion ゲーム開始時

        // The IsChallengeDoubleup flag is cleared on every menu start, so it never survives into a
        // later menu visit.
        UserDataManager.RemoveData<bool>(UserDataType.IsChallengeDoubleup);

        //対局アセットの更新を監視開始
        if (!GameModeUtil.IsOfflineMode()) {
            // Only online play starts the file list observer, consistent with IsUpdateFileList
            // always reporting false offline.
            this.StartObserverUpdateFileList();
        }
    }

    /// <summary>アバター一覧のリストを作り出す</summary>
    private List<Tournament.Util.AvatarData> MakeAvatarList()
    {
        // Builds the avatar list from the TournamentV2 stage results. For each result it adds the
        // player's own ID when a session exists, plus the result's pro user when that ID is
        // nonzero and not already listed for the same tournament. Example: own ID 7 with results
        // (tournament 5, pro 100) and (tournament 6, pro 0) gives (7,5), (100,5), (7,6).
        var list = new List<Tournament.Util.AvatarData>();

        // A myself value of 0 means no session data, and in that case no own-avatar entries are
        // added.
        UInt32 myself = 0;
        if (NetworkSessionManager.sessionData != null)
        {
            myself = (UInt32)NetworkSessionManager.sessionData.UserID;
        }

        ApplyResultData ard;
        bool hasApplyResult = UserDataManager.GetData<ApplyResultData>(UserDataType.ApplyResultData, out ard);
        if (hasApplyResult && ard.TournamentV2 != null)
        {
            foreach (var result in ard.TournamentV2.StageResults)
            {
                if (myself != 0)
                {
                    var data = new Tournament.Util.AvatarData((int)myself, result.TournamentID);
                    list.Add(data);
                }

                if (result.ProUserID != 0 && !Tournament.Util.IsAvatarContains(list, result.ProUserID, result.TournamentID))
                {
                    var data = new Tournament.Util.AvatarData(result.ProUserID, result.TournamentID);
                    list.Add(data);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// シーケンスのアクティブが切り替わった時に呼び出される
    /// オーバーライドすれば使用できます。
    /// </summary>
    protected override void onDestroy()
    {
        // myItemInfo gets its OnDestroy call but the field keeps its reference. The voice DB is
        // disposed and nulled so it cannot be disposed again.
        if (myItemInfo != null)
        {
            myItemInfo.OnDestroy();
        }
        if (loadedVoiceItemDB != null)
        {
            loadedVoiceItemDB.Dispose();
            loadedVoiceItemDB = null;
        }

        //資源ファイル更新監視破棄
        this.DisposeObserverUpdateFileList();

        //特訓サーフェースに関するグローバル情報初期化
            Menu.TrainingMode.GlobalTrainingStatus.OnExitMenuScene();

    }

    /// <summary>
    /// シーケンスのメニューの表示を閉じる処理
    /// </summary>
    public void Clear()
    {
        // isCleared is set first so that update() stops touching the windows being disposed below.
        isCleared = true;

        if (purchaseWindow != null)
        {
            purchaseWindow.Dispose();
            purchaseWindow = null;
        }
        if (playerInfoWindow != null)
        {
            playerInfoWindow.Dispose();
            playerInfoWindow = null;
        }

        // A view that already reports itself disposed is skipped.
        if (loginInfoView != null && !loginInfoView.IsDisposed)
        {
            loginInfoView.Dispose();
            loginInfoView = null;
        }

        //資源ファイル更新監視破棄
        this.DisposeObserverUpdateFileList();

        LeagueUtil.LeagueNotice.Dispose();
        Menu.LoginBonus.LoginBonusDemo.Dispose();

        Menu.TournamentResult.Notice.Dispose();
        
        DisposeAvatarDownloadingTouchMask();
        // Reset here so the static flag does not stay true when Clear runs in the middle of an
        // avatar download.
        isNoticeDemoAvtarDownloading = false;

        //終了時のお約束
        MenuAEManager.Reset();
        
        //故意にUnloadさせる
        DraveBex.FileSets.EVENT.EVENT_MENU.Unload();
        FileSets.SPECIALMODE.SPECIALMODE_MENU.Unload();
    }

    /// <summary>
    /// シーケンスの更新時に呼び出されます。
    /// </summary>
    protected override void update()
    {
        // Once Clear has run, update does nothing for the rest of this manager's life.
        if (isCleared)
        {
            return;
        }

        if (playerInfoWindow != null)
        {
            playerInfoWindow.Update();
        }
        if (purchaseWindow != null)
        {
            purchaseWindow.Update();
            // The purchase window closes either when it asks to close or when the player window's
            // chip/G button is no longer visible. In both cases the player window returns to
            // DEFAULT mode.
            if (purchaseWindow.IsCloseRequested ||
                !playerInfoWindow.isChipGoldButtonVisible())
            {
                //ダイアログを破棄して、裏に表示してたチップG立てを表示に戻す
                purchaseWindow.Dispose();
                purchaseWindow = null;
                if (playerInfoWindow != null) playerInfoWindow.changeDispMode(Menu.PlayerInfoWindow.DispMode.DEFAULT);
            }
        }
    }

    /// <summary>
    /// 選択したゲームモードに応じて次に起動するメニューを決める
    /// </summary>
    /// <param name="mode"></param>
    /// <returns></returns>
    public SequenceBase<MenuSequenceManager> CreateModeMenu(GameMode mode, bool authFailed=false)
    {
        // Branch order decides the result, because a mode is tested against each category in turn:
        // dani or high-rank first, then event C, event D, general event, special, PV, unofficial
        // multiplay and single play. Official multiplay that matches nothing earlier ends in the
        // main menu. beforeEntered records which main mode was entered, which sends dani or
        // high-rank play back to the right tournament menu.
        var beforeEntered = UserDataManager.GetNullableData<MainModeType>(UserDataType.EntryMainModeType);

        //mode毎に作る
        //とりあえず、段位認定戦への分岐
        //トーナメント用から飛んできた場合の分岐
        if (GameModeUtil.IsDani(mode) || GameModeUtil.IsHighRank(mode))
        {
            if (beforeEntered.HasValue && beforeEntered.Value == MainModeType.Tournament)
            {
                //v1 大会
                return MainMenu.Create(this);
            }
            else if (beforeEntered.HasValue && beforeEntered.Value == MainModeType.TournamentV2)
            {
                //v2 大会
                Tournament.TournamentV2Type type;
                // A sanma mode maps to the Sanma V2 type. Every other mode maps to Tonpu.
                if (GameModeUtil.IsSanma(mode))
                {
                    type = Tournament.TournamentV2Type.Sanma;
                }
                else
                {
                    type = Tournament.TournamentV2Type.Tonpu;
                }
                return TournamentV2ModeMenu.FullCreate(this, type);
            }
            else
            {
                return OfficialDaniModeMenu.Create(this, GameModeUtil.IsSanma(mode));
            }
        }
        else if (GameModeUtil.IsEventC(mode))
        {
            // The first DispUtil predicate that returns true chooses the event C menu. If none is
            // true, the code falls through to the main menu.
            if (DispUtil.IsGentenKoubouGame())
            {
                return Menu.GentenKoubouModeMenu.Create(this);
            }
            else if (DispUtil.IsChipCompetitionGame())
            {
                return Menu.ChipCompetitionModeMenu.Create(this);
            }
            else if (DispUtil.IsIkkyokuGame())
            {
                return Menu.IkkyokuModeMenu.Create(this, MainModeType.OfficialEventC);
            }
            else if (DispUtil.IsYonkyokuGame())
            {
                return YonkyokuModeMenu.Create(this);
            }
            else if (DispUtil.IsSankyokuGame())
            {
                return Menu.SankyokuModeMenu.Create(this);
            }
            else if (DispUtil.IsDoubleUpGame())
            {
                return WupChanceModeMenu.Create(this);
            }

            //ここきたらマズい
            return Menu.MainMenu.Create(this);
        }
        else if (GameModeUtil.IsEventD(mode))
        {
            return Menu.IkkyokuModeMenu.Create(this, MainModeType.OfficialEventD);
        }
        else if (GameModeUtil.IsEvent(mode))
        {
            return OfficialEventModeMenu.Create(this);
        }
        else if (GameModeUtil.IsSpecialMode(mode))
        {
            return OfficialSpecialModeMenu.Create(this);
        }
        else if (GameModeUtil.IsPV(mode))
        {
            // authFailed is passed on only to the PV menu. No other branch uses it.
            return FreePVModeMenu.Create(this, authFailed);
        }
        else if (GameModeUtil.IsMultiPlay(mode) && !GameModeUtil.IsOfficial(mode))
        {
            return FreeMultiModeMenu.Create(this);
        }
        else if(!GameModeUtil.IsMultiPlay(mode))
        {
            //訓練モードの場合、直前にブラウズした場所に戻る
            //              本のある場所に戻る  ブラウズしなかった場合は、本棚に戻る

            //訓練モードの起動要求だった場合
            if (GameModeUtil.IsTrainingRule())
            {
                // A valid bookmark resumes the training book at its saved chapter, step and page.
                // Without one, the book selection opens with no book chosen. This test uses the
                // training rule check with no argument, not the mode passed in.
                if (GlobalTrainingStatus.BookMark.IsValid)
                {
                    var bookMark = GlobalTrainingStatus.BookMark;
                    return TrainingModeMenu_Main.Create(this, bookMark.Chapter, bookMark.Step, bookMark.Page);
                }
                else
                {
                    return TrainingModeMenu_SelectBook.Create(this, GlobalTrainingStatus.BookName.None);
                }
            }
            else
            {
                return FreeSingleModeMenu.Create(this);
            }
        }
        else
        {
            return MainMenu.Create(this);
        }
    }

    /// <summary>
    /// 通常ログアウト後に更に安全のために念押しをしたい時に呼ぶ
    /// 言い換えれば「異常終了ですよ」ということをユーザに知らせる
    /// （通信エラーやら何やらが起こった上での、その後にログアウト用の通信も失敗した際の最終手段）
    /// </summary>
    public void SafetyLogout(string dialogText)
    {
        // 内部的には強制ログアウト用のこの処理を使ってユーザへの告知を行う
        safetyLogout(dialogText);
    }
}

namespace Menu
{
    #region SystemUI

    /// <summary>
    /// ボタン操作をキャンセルするメッセージダイアログ
    /// </summary>
    public class MessageDialog_IgnoreBackKey : SystemUI.MessageDialog
    {
        /// <summary>disposedかどうか</summary>
        private bool disposed = false;

        /// <summary>戻るキーの動作を乗っ取るオブジェクト</summary>
        private SystemUI.EmptyBackButtonReaction reaction = null;

        /// <summary>
        /// The EmptyBackButtonReaction created here takes over the back key for as long as the
        /// dialog exists and is released in Dispose.
        /// </summary>
        public MessageDialog_IgnoreBackKey(string message, params ButtonType[] buttonTypes)
            : base(message, buttonTypes)
        {
            this.reaction = new SystemUI.EmptyBackButtonReaction();
        }

        /// <summary>
        /// The disposed guard makes a second call a no-op. The back key reaction is released
        /// whether or not disposing is true, and then the base dialog is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed == true)
            {
                return;
            }

            if (disposing)
            {
            }

            this.disposed = true;

            if (this.reaction != null)
            {
                this.reaction.Dispose();
                this.reaction = null;
            }

            base.Dispose(disposing);
        }
    }

    #endregion SystemUI


    #region ModeMenuButton

    /// <summary>
    /// ゲームモード選択メニューのボタン
    /// </summary>
    internal class ModeMenuButton : MenuButton
    {
        /// <summary>ボタン実装</summary>
        private ButtonImpl buttonImpl = null;

        /// <summary>遷移先メニュー</summary>
        private SequenceBase<MenuSequenceManager> dest = null;

        /// <summary>AEファイル類</summary>
        private AEAuthFileSet fileSet = null;

        /// <summary>
        /// The position layer name is the button composition name plus "__POS", so "BTN_A" snaps to
        /// "BTN_A__POS". The destination is always a FinishSelectGameModeSequence. The deposit
        /// display comes from the first setting whose GameMode matches; for event modes its
        /// deposit, rate and fee are replaced with the event's own settings first.
        /// </summary>
        public ModeMenuButton(GameMode decideMode, GameModeAttribute decideAttribute, string buttonCompName, DraveBex.AEPlayer baseImagePlayer, MenuSequenceManager manager, AEAuthFileSet fileSet)
            : base(baseImagePlayer, manager)
        {
            this.fileSet = fileSet;

            buttonImpl = new ButtonImpl(decideMode, decideAttribute, buttonCompName, buttonCompName + "__POS", baseImagePlayer, this.fileSet);

            //次のメニューは意味が無いものを作っているので、いらない
            dest = new FinishSelectGameModeSequence(this.Manager);

            var gameModeSetting = manager.gameModeSettings.Find((x) => { return x.GameMode == decideMode; });
            if (GameModeUtil.IsEvent(decideMode)) {
                var item = EventManager.FindSyumokuSettingsByGameMode(decideMode);
                gameModeSetting.Deposit = item.Deposit;
                gameModeSetting.Rate = item.Rate;
                gameModeSetting.Fee = item.Fee;
            }
            buttonImpl.ToggleDepositDisp(gameModeSetting);
        }

        /// <summary>
        /// Fixed at construction, so every push leads to the same sequence instance.
        /// </summary>
        public override SequenceBase<MenuSequenceManager> Destination
        {
            get
            {
                return dest;
            }
        }

        /// <summary>
        /// Exposes the end-of-animation event, so menu listeners run after the push animation
        /// finishes, and after the mode has been stored by the once listener added in ButtonImpl.
        /// </summary>
        public override AEWidget.EventHandlerObject OnPush
        {
            get
            {
                return buttonImpl.OnPushAnimEnded;
            }
        }

        /// <summary>
        /// Only the inner button implementation holds resources that need releasing here.
        /// </summary>
        public override void Dispose(){
            buttonImpl.Dispose();
        }

        /// <summary>
        /// 実際のボタン実装
        /// </summary>
        private class ButtonImpl : AEWidget.LoopPushMarkerButton
        {
            public ButtonImpl(GameMode decideMode, GameModeAttribute decideAttribute, string buttonCompName, string positionLayerName, DraveBex.AEPlayer baseImagePlayer, AEAuthFileSet fileSet)
                : base(fileSet, buttonCompName, 2, MenuAEManager.Instance.UserScreenManager)
            {
                #region 初期化

                // The button is centered on its anchor and then snapped onto the matching position
                // layer of the base image, so the layout follows the base composition.
                DraveBex.AEFunctions.SetAnchorPoint(aePlayer, AEU.LayoutPivot.MiddleCenter);

                //各モード別位置決め用レイヤーを使用してスナップしている
                DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, positionLayerName, transform);

                #endregion 初期化

                #region 押下時

                // Runs a single time, when the push animation ends. It stores the mode and
                // attribute, and for single play it updates the CPU game count with the offline
                // flag; this check runs after the new mode has been stored.
                this.OnPushAnimEnded.AddOnceEventListener((sender) =>
                {
                    UserDataManager.SetData<GameMode>(UserDataType.GameMode, decideMode);
                    UserDataManager.SetData<GameModeAttribute>(UserDataType.GameModeAttribute, decideAttribute);

                    // フリー・昇段戦のみのチャレンジ回数
                    if (!GameModeUtil.IsMultiPlay())
                    {
                        CpuGameCount.GameCountInfo.Update(GameModeUtil.IsOfflineMode());
                    }
                });

                // Registered as a normal listener, so the button sound plays on every push, unlike
                // the once-only listener above.
                this.OnPush.AddEventListener((sender) =>
                {
                    SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D, false, 0.0f, null);
                });

                #endregion 押下時
            }

            /// <summary>
            /// A setting counts as paid when its deposit or fee is above zero; paid shows the PAY
            /// layer, and free shows FREE. The fee digits are written only when all three number
            /// compositions exist. The text shows the no-rate line when the rate is 0 and the fee
            /// is positive. Otherwise it shows the rate and deposit: rate 10, deposit 0, fee 5
            /// gives "レート 10G / 参加資格 ---G".
            /// </summary>
            public void ToggleDepositDisp(GameModeSetting setting)
            {
                AE.ILayer freeLayer = AEFunctions.FindLayer(aePlayer, "FREE");
                AE.ILayer payLayer = AEFunctions.FindLayer(aePlayer, "PAY");
                bool isPay = (setting.Deposit > 0 || setting.Fee > 0);
                freeLayer.videoActive = !isPay;
                payLayer.videoActive = isPay;
                if (isPay)
                {
                    Func<string, AE.IComposition> GetNumCompByPath = (name) => {
                        var layer = AEFunctions.FindLayerByPath(payLayer, name);
                        if (layer != null) return layer.sourceItem as AE.IComposition;
                        return null;
                    };
                    AE.IComposition[] fees = new[] {
                        GetNumCompByPath("SANKASHIKAKU__POS/NUM0"),
                        GetNumCompByPath("SANKASHIKAKU__POS/NUM00"),
                        GetNumCompByPath("SANKASHIKAKU__POS/NUM000"),
                    };
                    // If any of the three digit compositions is missing, the fee number is left as
                    // it is instead of being partly written.
                    if (fees.All((comp) => {return comp!=null;})){
                        AEFunctions.SetNumberLayer(setting.Fee, false, fees);
                    }
                }
                if (setting.Rate > 0 || setting.Fee > 0)
                {
                    AEWidgetFootage.FontFootage ff = aePlayer.FindTextLayer("RATEANDBADAI__TEXT");
                    if (setting.Rate == 0 && setting.Fee > 0)
                    {
                        ff.Text = string.Format("ノーレート / TOP 場代0G");
                    }
                    else
                    {
                        string rate = string.Format("レート {0}G", setting.Rate);
                        string deposit = (setting.Deposit > 0) ? setting.Deposit.ToString() : "---";
                        ff.Text = string.Format("{0} / 参加資格 {1}G", rate, deposit);
                    }
                }
                else if (!GameModeUtil.IsMultiPlay(setting.GameMode))
                {
                    AEWidgetFootage.FontFootage ff = aePlayer.FindTextLayer("RATEANDBADAI__TEXT");
                    ff.Text = string.Empty;
                }
            }
        }
    }

    #endregion

    #region ModeMenuButtonSimple
    /// <summary>
    /// ゲームモード選択メニューのボタン
    /// </summary>
    internal class ModeMenuButtonSimple : MenuButton
    {
        /// <summary>ボタン実装</summary>
        private ButtonImpl buttonImpl = null;

        /// <summary>遷移先メニュー</summary>
        private SequenceBase<MenuSequenceManager> dest = null;

        /// <summary>AEファイル類</summary>
        private AEAuthFileSet fileSet = null;

        /// <summary>
        /// Works like ModeMenuButton but takes the position layer name explicitly. It has no
        /// deposit display, and its push writes only the mode and attribute, with no CPU game count
        /// update.
        /// </summary>
        public ModeMenuButtonSimple(GameMode decideMode, GameModeAttribute decideAttribute,string buttonCompName,string positionCompName, DraveBex.AEPlayer baseImagePlayer, MenuSequenceManager manager, AEAuthFileSet fileSet)
            : base(baseImagePlayer, manager)
        {
            this.fileSet = fileSet;

            buttonImpl = new ButtonImpl(decideMode, decideAttribute, buttonCompName,positionCompName, baseImagePlayer, this.fileSet);

            //次のメニューは意味が無いものを作っているので、いらない
            dest = new FinishSelectGameModeSequence(this.Manager);
        }

        public override SequenceBase<MenuSequenceManager> Destination
        {
            get
            {
                return dest;
            }
        }

        public override AEWidget.EventHandlerObject OnPush
        {
            get
            {
                return buttonImpl.OnPushAnimEnded;
            }
        }

        public override void Dispose()
        {
            buttonImpl.Dispose();
        }

        /// <summary>
        /// 実際のボタン実装
        /// </summary>
        private class ButtonImpl : AEWidget.LoopPushMarkerButton
        {
            public ButtonImpl(GameMode decideMode, GameModeAttribute decideAttribute, string buttonCompName,string positionLayerName, DraveBex.AEPlayer baseImagePlayer, AEAuthFileSet fileSet)
                : base(fileSet, buttonCompName, 2, MenuAEManager.Instance.UserScreenManager)
            {
                #region 初期化

                DraveBex.AEFunctions.SetAnchorPoint(aePlayer, AEU.LayoutPivot.MiddleCenter);

                //位置合わせ用のレイヤ群から、現在の解像度に合わせた位置にスナップしている
                DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, positionLayerName, transform);

                #endregion 初期化

                #region 押下時

                this.OnPushAnimEnded.AddOnceEventListener((sender) =>
                {
                    // Written once, when the push animation ends, before the menu's OnPush
                    // listeners move on to the destination.
                    UserDataManager.SetData<GameMode>(UserDataType.GameMode, decideMode);
                    UserDataManager.SetData<GameModeAttribute>(UserDataType.GameModeAttribute, decideAttribute);
                });

                this.OnPush.AddEventListener((sender) =>
                {
                    SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D, false, 0.0f, null);
                });

                #endregion 押下時
            }
        }
    }
    #endregion

    #region 三麻選択ボタン
    /// <summary>
    /// 是非はさておき、三麻選択ボタン
    /// </summary>
    internal class DaniSanmaSelectMenuButton : MenuButton
    {
        /// <summary>ボタン実装</summary>
        private ButtonImpl buttonImpl = null;

        /// <summary>遷移先メニュー</summary>
        private SequenceBase<MenuSequenceManager> dest = null;

        /// <summary>AEファイル類</summary>
        private AEAuthFileSet fileSet = null;

        /// <summary>
        /// The destination dani menu for the given sanma flag is created here, at construction, not
        /// at push time. Pushing stores only the Normal attribute and leaves the stored GameMode
        /// unchanged.
        /// </summary>
        public DaniSanmaSelectMenuButton(bool isSanma, string buttonCompName, string positionLayerName, DraveBex.AEPlayer baseImagePlayer, MenuSequenceManager manager, AEAuthFileSet fileSet)
            : base(baseImagePlayer, manager)
        {
            this.fileSet = fileSet;

            buttonImpl = new ButtonImpl(buttonCompName, positionLayerName, baseImagePlayer, this.fileSet);

            dest = OfficialDaniModeMenu.Create(manager, isSanma);
        }

        public override SequenceBase<MenuSequenceManager> Destination
        {
            get
            {
                return dest;
            }
        }

        public override AEWidget.EventHandlerObject OnPush
        {
            get
            {
                return buttonImpl.OnPushAnimEnded;
            }
        }

        public override void Dispose()
        {
            buttonImpl.Dispose();
        }

        /// <summary>
        /// 実際のボタン実装
        /// </summary>
        private class ButtonImpl : AEWidget.LoopPushMarkerButton
        {
            public ButtonImpl(string buttonCompName, string positionLayerName, DraveBex.AEPlayer baseImagePlayer, AEAuthFileSet fileSet)
                : base(fileSet, buttonCompName, 2, MenuAEManager.Instance.UserScreenManager)
            {
                #region 初期化

                DraveBex.AEFunctions.SetAnchorPoint(aePlayer, AEU.LayoutPivot.MiddleCenter);

                //位置合わせ用のレイヤ群から、現在の解像度に合わせた位置にスナップしている
                DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, positionLayerName, transform);

                #endregion 初期化

                #region 押下時

                this.OnPushAnimEnded.AddOnceEventListener((sender) =>
                {
                    // Only the attribute is reset to Normal; the sanma choice travels through the
                    // destination menu created in the constructor.
                    UserDataManager.SetData<GameModeAttribute>(UserDataType.GameModeAttribute, GameModeAttribute.Normal);
                });

                this.OnPush.AddEventListener((sender) =>
                {
                    SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D, false, 0.0f, null);
                });
                #endregion 押下時
            }
        }
    }
    #endregion
}
