/*
 * Runs the bet selection screen of a casino game. It shows the looping background, the title, the
 * help button and the logo. A coroutine then waits for the player's session data and the bet
 * table, and builds up to eight bet buttons placed on background layers. Pressing a button sends
 * its index and bet to the casino API: other games decide the bet at once, while SelnoLix holds it
 * in selectedBetValue until OnUpdate sees the JanQ API enable the bet rate or the 30-second
 * countdown sets the manager's timeout flag. The sequence ends on a decided bet or on the casino
 * menu button, moving to InitialSequence with the bet or to CasinoPlayCancelSequence. OnExit stops
 * the coroutine and disposes everything the screen created.
 */
using System.Collections;
using System;
using UnityEngine;
using MJM;
using MJM.Casino;
using MJM.Sequence;
using MJM.SystemUI;
using MJM.Item;
using MJM.Network;
using System.Collections.Generic;
using System.Linq;
using MJM.Network.CasinoPlay;
using AEU = DraveBex;

namespace Casino {
    /// <summary>
    /// ベット数選択シーケンス
    /// </summary>
    internal class BetMenu : CasinoPlaySequenceBase {
        /// <summary>
        /// Holds the SelnoLix bet that has been sent but not yet confirmed by the server; it is cleared
        /// on confirmation or on timeout.
        /// </summary>
        int? selectedBetValue = null;
        /// <summary>
        /// The bet that ends this sequence and is passed to InitialSequence. A button push sets it
        /// directly for games other than SelnoLix; for SelnoLix, OnUpdate promotes it from
        /// selectedBetValue.
        /// </summary>
        int? decideBetValue = null;
        /// <summary>
        /// Number of seconds that a SelnoLix bet may wait for IsEnableBetRate before the sequence is
        /// marked as timed out.
        /// </summary>
        readonly float BET_RESPONSE_TIME_LIMIT = 30f;
        /// <summary>
        /// Seconds left before a pending SelnoLix bet times out. It is reloaded to
        /// BET_RESPONSE_TIME_LIMIT on each SelnoLix push and only counts down while
        /// selectedBetValue is set.
        /// </summary>
        float betResponseTimer = 0.0f;
        /// <summary>
        /// Set by the casino menu button callback registered in the polling coroutine. It finishes
        /// the sequence and selects CasinoPlayCancelSequence as the next one, even when no bet has
        /// been decided.
        /// </summary>
        bool isBack = false;
        Menu.CasinoMenuHelpButton helpButton = null;
        /// <summary>
        /// Objects owned by this screen, namely the background player and every bet button, which
        /// OnExit disposes together.
        /// </summary>
        List<IDisposable> disposableObjects = new List<IDisposable>();

        /// <summary>
        /// Busy indicator held only while this screen waits for session data and the bet table. It
        /// is separate from the base class's reconnect indicator, which is private there.
        /// </summary>
        private BusyAuth busyAuth = null;
        /// <summary>
        /// Created on the first SelnoLix bet push to block further touches while the server
        /// responds. Whether it exists also decides whether OnExit undoes the loading effect.
        /// </summary>
        TouchMask touchMask = null;

        /// <summary>
        /// The shared last sound effect id goes back to 0 whenever a bet menu is built, before any
        /// of its buttons can be pushed.
        /// </summary>
        private BetMenu( CasinoSequenceManager parent ) : base( parent ) {
            LastBetButtonSE_ID = 0;
        }

        /// <summary>
        /// Replaces rather than reuses the indicator: any indicator still held is disposed first,
        /// so at most one exists, labelled with the step being waited on.
        /// </summary>
        void requestBusyAuth( string in_name )	{
            disposeBusyAuth();
            busyAuth = new BusyAuth( in_name, isAlwaysDispCursor : true );
        }
        void disposeBusyAuth() {
            if ( busyAuth != null ) {
                busyAuth.Dispose();
                busyAuth = null;
            }
        }

        /// <summary>
        /// 別のシーンに遷移させる
        /// </summary>
        public override SequenceBase<CasinoSequenceManager> CreateNextSequence_Derived() {
			// A back request takes priority over a decided bet, and that path skips stopping the
			// BGM.
			if ( isBack ) {
				return CasinoPlayCancelSequence.Create( parent );
			}
            SoundManager.stopPlayingBGM();

            // Relies on IsFinish_Derived: with isBack false, this sequence can only finish with
            // decideBetValue set, and otherwise Value would throw InvalidOperationException.
            return new InitialSequence( decideBetValue.Value, parent );
        }

        /// <summary>
        /// 終了できるか
        /// </summary>
        public override bool IsFinish_Derived() {
            // A pending SelnoLix bet alone does not end the screen; only a decided bet or a back
            // request does.
            return this.decideBetValue.HasValue || isBack;
        }

        /// <summary>
        /// 入場時
        /// </summary>
        public override void OnEntry() {
			base.OnEntry();

            Global.GlobalSequenceRecorder.write( string.Format( "{0}_{1}", parent.GameRule.Game, parent.GameRule.Rule ) );
            
            //ちゃんと作成しています
            DraveBex.AEPlayer bgCreator = createBGPlayer();
            // The background is created first because the help button, the logo and every bet
            // button take their layout from it.
            disposableObjects.Add( bgCreator );

            Sound.SoundUtil.requestMenuBGM_IfIsNotPlaying();

            //タイトルを生成します
            parent.CasinoCommonDisp.CreateTitle( getTitleCompName( parent.GameRule ) );

            //ヘルプボタンのレイアウトをセット
            helpButton = new Menu.CasinoMenuHelpButton();
            // The help button is placed at the background's BTN_HELP__POS layer.
            DraveBex.AEFunctions.SnapToAELayer( bgCreator, "BTN_HELP__POS", helpButton.aeItem );

            //CRIのロゴの表示/非表示設定
            parent.CasinoCommonDisp.SetVisibleCRILogo(
                in_bet_menu_auth : bgCreator,
                in_visible : ( parent.GameRule.Game == MJM.Casino.CasinoGame.SelnoLix ) );

            // casino_statsが返ってくるまで待つ
            m_casino_stats_polling_task = CoroutineBeh.StartCoroutine(
                casinoStatsPollingTask( bgCreator ) );
		}

        /// <summary>
        /// Handle of the running polling coroutine, kept so OnExit can stop it. The coroutine
        /// clears it itself when it completes.
        /// </summary>
        Coroutine m_casino_stats_polling_task = null;

        /// <summary>
        /// Polls parent.MySpSessionData once per frame under a busy indicator. Once the data is
        /// present, it builds the menu button and the fundage and level display, then polls the bet
        /// config once per frame under a second indicator. It then creates the bet buttons and
        /// ends; the break after the buttons means the outer loop body completes at most once.
        /// </summary>
        IEnumerator casinoStatsPollingTask( DraveBex.AEPlayer bg ) {
            // いずれ casino_stats が返ってくる
            // 返ってきたらボタン表示を最新化できる
            requestBusyAuth( "Casino.BetMenu.casinoStatsPollingTask(session data)" );
            while (true) {
                BribeVex.CasinoAPI.spSessionData data;

                if ( ( data = parent.MySpSessionData ) != null ) {
                    disposeBusyAuth();

                    // The casino menu button appears only after session data exists, so isBack
                    // cannot be set before then.
                    parent.CasinoCommonDisp.BottomBar.CreateCasinoMenuButton(
                        () => { isBack = true; },
                        CasinoDisp.CasinoBottomBar.CasinoMenuButtonType.CASINO_MENU );

                    parent.CasinoCommonDisp.OverwriteFundage( new CasinoDisp.Defines.Fundage( data.mjchip, data.gold, data.cchip ) );
                    parent.CasinoCommonDisp.ChangeAvatarCasinoLevel( data.level );

                    // ベットボタンを所持MJCHIP数に反映させる
                    requestBusyAuth( "Casino.BetMenu.casinoStatsPollingTask(bet config)" );

                    BribeVex.CasinoAPI casino = GlobalSceneManager.GetCasinoAPI();

                    BribeVex.CasinoAPI.spBetConfig betTable;
                    // Waits one frame at a time with no limit; if the config never arrives, only
                    // OnExit stopping the coroutine ends this wait.
                    while ( ( betTable = casino.GetSpBetConfig() ) == null ) {
                        yield return new WaitForEndOfFrame(); // いずれ送られてくる
                    }

                    if ( betTable.betTable.Count > MAX_BUTTON_NUM ) {
                        // 表示の都合上ボタンの数を打ち切ってるのでこれはサーバーが異常な値を返している
                        // エラーハンドリングできる術はないのでおとなしく打ち切る
                    }
                    casino.sendSelectBetRate( -1, 0 );

                    disposeBusyAuth();
                    var casino_ = GlobalSceneManager.GetCasinoAPI();
                    // Pairs each table entry with its position, which selects the layout layer and
                    // is the index sent with the bet. With a 10-entry table, entry 8 reaches the
                    // break, so entries 8 and 9 get no button.
                    foreach ( var entry in betTable.betTable.Select( ( val, idx ) => new { val, idx } ) ) {
                        // ベットボタンの数値やレベルロックはCasinoPlayConfigから取る
                        // Config側は未使用のにも情報を送ってくる
                        if ( entry.idx >= MAX_BUTTON_NUM ) { break; }

                        // ベットボタン作成
                        int borderLevel = entry.val.borderLevel;
                        // A button is locked when its borderLevel exceeds the player's level. With
                        // borderLevel 5 and level 3 it is grayed and labelled with level 5; at
                        // level 5 or above it stays active.
                        BetButton betButton = ( borderLevel <= data.level  // 現在のレベルが閾値を超えているならロックしない
                            )
                            ? new BetButton( parent.GameRule.Game, entry.val.bet, entry.idx, bg )
                            : new BetButton( parent.GameRule.Game, entry.val.bet, entry.idx, bg ).WithLevelLimit( borderLevel );

                        //プッシュ時の処理登録
                        betButton.OnPushAnimEnded.AddOnceEventListener( (sender) => {
                            var pushedButton = sender as BetButton;

                            //決定したベットは保持しておく
                            if ( parent.GameRule.Game == CasinoGame.SelnoLix ) {
                                // SelnoLix does not finish immediately; OnUpdate promotes this value
                                // to decideBetValue after the server enables the bet rate.
                                this.selectedBetValue = pushedButton.Bet;
                                // Each SelnoLix push restarts the full countdown.
                                this.betResponseTimer = this.BET_RESPONSE_TIME_LIMIT;
                                // Paired with decNowLoadingEffect(1) in OnExit, which runs with
                                // the disposal of the mask made below.
                                ItemDispUtil.addNowLoadingEffect( 1 );
                                // However many pushes occur, only one mask is created.
                                if ( touchMask == null ) {
                                    touchMask = new TouchMask(
                                        in_name : "CasinoBetMenu touchmask",
                                        in_group_name : TouchWrapper.TouchAreaGroupName.ItemMenu,
                                        in_priority : 0
                                    );
                                }
                            } else {
                                // For other games the bet is final at once, so IsFinish_Derived
                                // returns true on its next check.
                                this.decideBetValue = pushedButton.Bet;
                            }
                            
                            // Sent for every game; Index is the button's position in the bet
                            // table.
                            casino_.sendSelectBetRate( pushedButton.Index, pushedButton.Bet );
                            
                            GlobalSceneManager.SetBetRate( pushedButton.Bet );//SEの選択のため
                        } );
                        // Buttons are disposed with the other owned objects in OnExit.
                        disposableObjects.Add( betButton );
                    }

                    // Leaves the outer polling loop after the one full pass.
                    break;
                }
                else {
                    yield return new WaitForEndOfFrame();
                    continue;
                }
            }

            // Cleared so that OnExit does not try to stop a coroutine that has already ended.
            m_casino_stats_polling_task = null;
        }

        /// <summary>
        /// Number of layout slots, BET_BTN01__POS to BET_BTN08__POS; bet table entries beyond this
        /// are ignored.
        /// </summary>
        private static readonly int MAX_BUTTON_NUM = 8;

        /// <summary>
        /// SelnoLix、ベット数に応答有りのレスポンスタイムアウトを確認します
        /// </summary>
        public override void OnUpdate() {
            // The shared checks for logout, reconnect and timeout run first. A timeout flagged
            // below is therefore turned into a dialog by the base class on the next frame.
            base.OnUpdate();

            BribeVex.CasinoAPI casino_ = GlobalSceneManager.GetCasinoAPI();
            // Without a casino API nothing below runs, including the SelnoLix countdown.
            if (casino_ == null) {
                return;
            }

            //wifi_dialog作る
            if (casino_.IsGetAddrInfoError()) {
                // Called every frame while the error lasts; CreateWifiDialog builds a new dialog
                // only when none is open.
                CreateWifiDialog();
            }

            if ( parent.GameRule.Game == CasinoGame.SelnoLix ) {
                if ( selectedBetValue != null ) {
                    BribeVex.JanQAPI api = GlobalSceneManager.GetJanQAPI();
                    if ( api != null
                        && api.IsEnableBetRate() ) {
                        // The pending bet becomes the decided one, which finishes the sequence.
                        this.decideBetValue = this.selectedBetValue.Value;
                        this.selectedBetValue = null;
                    }
                    else {
                        // The countdown runs only while a SelnoLix bet is pending. At 30 fps, about
                        // 900 frames pass before the timeout.
                        this.betResponseTimer -= Time.deltaTime;
                        if ( this.betResponseTimer <= 0.0f ) {
                            //応答無しなのでキャンセルして前のシーンに戻す
                            this.selectedBetValue = null;

                            // Clearing selectedBetValue stops the countdown. The manager flag
                            // makes the base OnUpdate show the timeout dialog, whose OK leads to
                            // the login scene.
                            parent.IsTimeout = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 退場時
        /// </summary>
        public override void OnExit() {
            // The coroutine is stopped first so that it cannot create buttons or indicators after
            // the cleanup below.
            if ( m_casino_stats_polling_task != null ) {
                CoroutineBeh.StopCoroutine( m_casino_stats_polling_task ); m_casino_stats_polling_task = null;
            }
            disposeBusyAuth();

            if ( helpButton != null ) {
                helpButton.Dispose(); helpButton = null;
            }
            if ( touchMask != null ) {
                ItemDispUtil.decNowLoadingEffect(1);
                touchMask.Dispose(); touchMask = null;
            }

            this.parent.CasinoCommonDisp.BottomBar.DisposeCasinoMenuButton();

            // Disposes the background and all bet buttons.
            disposableObjects.ForEach( it => it.Dispose() );

			// The base exit runs last and releases the reconnect indicator and the timeout and
			// wifi dialogs.
			base.OnExit();
		}

		/// <summary>
		/// BGの生成
		/// </summary>
		/// <returns>生成したBG</returns>
		private static DraveBex.AEPlayer createBGPlayer() {
			// Creates the BET_MENU background on the User screen at priority -50; the bet buttons
			// are created at -49.
			var ae = DraveBex.AEItemCreator.CreateAEPlayar(
				DraveBex.FileSets.CASINO.CASINO_MENU.CompList.BET_MENU, 
				DraveBex.AEScreens.User);
			
			//設定
			ae.priority = -50;

			//再生
			ae.wrapMode = AEU.WrapMode.Loop;
			ae.Play();

			return ae;
		}

		/// <summary>
		/// シーケンスの作成
		/// </summary>
		/// <param name="parent">マネージャー</param>
		/// <returns>作成されたシーケンス</returns>
		public static SequenceBase<CasinoSequenceManager> Create( CasinoSequenceManager parent ) {
			return new BetMenu( parent );
		}

		/// <summary>
		/// Holds the id that requestSystemSE returned for the most recent bet button push; reset to
		/// 0 when a BetMenu is constructed.
		/// </summary>
		public static int LastBetButtonSE_ID{ get; private set; }

        /// <summary>
        /// タイトルに使用するコンポジションの取得
        /// </summary>
        /// <param name="gameRule">ルール</param>
        /// <returns>使用するコンポジション名</returns>
        private static String getTitleCompName(MJM.Casino.CasinoGameRule gameRule) {
            // Chooses the title composition from the game and its rule, casting Rule to that
            // game's rule enum. Any combination not listed, including an unlisted rule of a listed
            // game, falls through to NotSupportedException.
            switch ( gameRule.Game ) {
                case CasinoGame.Slot:
                    switch ( ( SlotRule ) gameRule.Rule ) {
                        case SlotRule.TimeToSpinDouble: return DraveBex.FileSets.CASINO.CASINO_CMN.CompList.TIME_TO_SPIN_D;
                        case SlotRule.TimeToSpinWild: return DraveBex.FileSets.CASINO.CASINO_CMN.CompList.TIME_TO_SPIN_W;
                        case SlotRule.TimeToSpinRush: return DraveBex.FileSets.CASINO.CASINO_CMN.CompList.TIME_TO_SPIN_R;
                        case SlotRule.TimeToSpinExtreme: return DraveBex.FileSets.CASINO.CASINO_CMN.CompList.TIME_TO_SPIN_E;
                    }
                    break;
                case CasinoGame.Poker:
                    switch ( ( PokerRule ) gameRule.Rule ) {
                        case PokerRule.JokersWild: return DraveBex.FileSets.CASINO.CASINO_CMN.CompList.JOKERS_WILD;
                        case PokerRule.JokersDouble: return DraveBex.FileSets.CASINO.CASINO_CMN.CompList.JOKERS_DOUBLE;
                    }
                    break;
                case CasinoGame.SelnoLix:
                    switch ( ( SelnoLixRule ) gameRule.Rule ) {
                        case SelnoLixRule.Default: return DraveBex.FileSets.CASINO.CASINO_CMN.CompList.SELNOLIX;
                    }
                    break;
            
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// ベット数選択ボタン
        /// </summary>
        class BetButton : AEWidget.LoopPushGrayMarkerButton {
            /// <summary>
            /// normal and gray hold the bet number layers for the active and locked states, and
            /// limit holds the level-lock notice; only one of normal and gray is visible at a time.
            /// </summary>
            AE.ILayer normal, gray, limit;
            public int Bet { get { return this.bet; } }
            public int Index { get { return this.index; } }
            private int bet, index;
            MJM.Casino.CasinoGame game; // コンポジション切り替えに使う

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="bet">ベット数</param>
            /// <param name="index">タイプ上の何番目か</param>
            public BetButton( CasinoGame game, int bet, int index, DraveBex.AEPlayer bg ) :
                base( DraveBex.FileSets.CASINO.CASINO_MENU.FileSet, makeCompName( game ), -49, DraveBex.AEFunctions.GetAEManager( DraveBex.AEScreens.User ) ) {
                // The button uses the composition from makeCompName for its game and is positioned
                // at the background layer for its index.
                this.bet = bet;
                this.index = index;
                this.game = game;

                DraveBex.AEFunctions.SetAnchorPoint( this.aePlayer, AEU.LayoutPivot.TopCenter );

                //パパから貰う座標を設定
                DraveBex.AEFunctions.SnapToAELayer( bg, makePosLayerName( index ), this.transform );

                //プッシュ時の処理登録
                OnPush.AddEventListener( (sender) => {
                    // Every push plays the button sound and stores its id in the static
                    // LastBetButtonSE_ID. This listener is separate from the menu's push-animation
                    // listener.
                    int soundID = SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BUTTON_TYPE3 );
                    LastBetButtonSE_ID = soundID;
                } );

                // SelnoLix buttons use three-digit number layers, while the other games use two.
                if ( this.game != MJM.Casino.CasinoGame.SelnoLix ) {
                    this.normal = this.FindLayerByName( "BET_NUM" );
                    this.gray = this.FindLayerByName( "BET_G_NUM" );
                }
                else {
                    this.normal = this.FindLayerByName( "BET_NUM3" );
                    this.gray = this.FindLayerByName( "BET_G_NUM3" );
                }
                this.limit = this.FindLayerByName( "BET_NG_LEVEL" );
                // A new button starts unlocked: the normal number is shown, and the gray number
                // and the lock notice are hidden.
                this.normal.videoActive = true;
                this.gray.videoActive = false;
                this.limit.videoActive = false;

                // Digit compositions for the bet number; SelnoLix adds a NUM000 slot for a third
                // digit.
                AE.IComposition[] numCompo;
                if ( this.game != MJM.Casino.CasinoGame.SelnoLix ) {
                    numCompo = new AE.IComposition[]{
			            this.normal.FindLayerByName("NUM0").sourceItem as AE.IComposition,
                        this.normal.FindLayerByName("NUM00").sourceItem as AE.IComposition,
                    };
                }
                else {
                    numCompo = new AE.IComposition[]{
			            this.normal.FindLayerByName("NUM0").sourceItem as AE.IComposition,
                        this.normal.FindLayerByName("NUM00").sourceItem as AE.IComposition,
                        this.normal.FindLayerByName("NUM000").sourceItem as AE.IComposition,
                    };
                }
                // Writes the bet into the digit compositions of the normal layer.
                DraveBex.AEFunctions.SetNumberLayer( this.bet, false, numCompo );
            }

            /// <summary>
            /// Locks the button: it grays it, switches visibility to the gray number layer, writes
            /// the bet into that layer's digits and shows the notice naming the unlock level. It
            /// returns the same button so the call can be chained after the constructor.
            /// </summary>
            public BetButton WithLevelLimit( int level ) {
                this.SetGray();
                this.normal.videoActive = false;
                this.gray.videoActive = true;
                AE.IComposition[] numCompo;
                if ( game != MJM.Casino.CasinoGame.SelnoLix ) {
                    numCompo = new AE.IComposition[]{
			            this.gray.FindLayerByName("NUM0").sourceItem as AE.IComposition,
                        this.gray.FindLayerByName("NUM00").sourceItem as AE.IComposition,
                    };
                }
                else {
                    numCompo = new AE.IComposition[]{
			            this.gray.FindLayerByName("NUM0").sourceItem as AE.IComposition,
                        this.gray.FindLayerByName("NUM00").sourceItem as AE.IComposition,
                        this.gray.FindLayerByName("NUM000").sourceItem as AE.IComposition,
                    };
                }
                DraveBex.AEFunctions.SetNumberLayer( this.bet, false, numCompo );
                this.limit.videoActive = true;
                this.FindTextLayer("CAJINO_LV__TEXT").Text = string.Format("カジノレベルLv.{0}で解放", level);
                return this;
            }

            /// <summary>
            /// コンポジション名から作成するアイテム名の取得
            /// </summary>
            /// <param name="game">ゲーム</param>
            /// <returns>アイテム名</returns>
            private static String makeCompName( CasinoGame game ) {
                // Any other game throws NotSupportedException, so buttons can only be built for
                // Slot, Poker and SelnoLix.
                switch ( game ) {
                    case CasinoGame.Slot: return "BTN_BET_SLOT";
                    case CasinoGame.Poker: return "BTN_BET_POKER";
                    case CasinoGame.SelnoLix: return "BTN_BET_SELNOLIX";
                }
                throw new NotSupportedException();
            }

            /// <summary>
            /// ボタンのポジションレイヤー名の取得
            /// </summary>
            /// <param name="index">Index</param>
            /// <returns>レイヤー名</returns>
            private static String makePosLayerName(int index) { 
                // Turns the zero-based index into a one-based, two-digit layer name: index 0 gives
                // BET_BTN01__POS and index 7 gives BET_BTN08__POS.
                return string.Format("BET_BTN{0:D2}__POS", index + 1);
            }
        
        
        }
    }
}
