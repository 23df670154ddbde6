/*
 * Runs the free-spin display of a slot as a per-frame state machine. OnEntry builds the reel unit
 * and joker and picks a starting sub-mode. Update then loops through waiting for a button, sending
 * a bet, polling for the server result, stopping the reels, blinking the win and counting it into
 * the total. Each round either returns to the joker wink or ends by handing a TTS_WinDemo3x3 to
 * m_next_seq. All sub-modes share the TTS_GeneralStatus from the constructor: createGameResult
 * overwrites its PlayerStatus and LatestResult_FreeSpin after every server reply, and later
 * sub-modes read them. Update relies on OnEntry having created the reel unit and joker, and
 * Dispose stops the coroutines that OnEntry and Update start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MJM.Casino;
using BribeVex;
using CasinoSound;
using AEU = DraveBex;
using FileSets = DraveBex.FileSets;
using DraveBex;

namespace CasinoDisp.Slot {

	/**
	 * スロットでフリースピンディスプレイを構成するクラス
	 */
	public class TTS_FreeSpin : SlotSubSequenceBase
	{
        /// <summary>
        /// Created in OnEntry; Update ticks it after the state switch every frame, so the null
        /// check there covers frames before OnEntry.
        /// </summary>
        private ReelUnit3x3 m_reel_unit = null;
        private JokerSymbol m_joker = null;

        /// <summary>
        /// Seconds between increments of the remaining-spin counter during the opening count-up.
        /// </summary>
        private readonly float GAME_COUNTUP_FREQ = 0.25f;
        /// <summary>
        /// Blink on and off time, in seconds, for the remaining-spin text while it counts up on
        /// entry.
        /// </summary>
        private readonly float GAME_COUNTUP_BLINK_FREQ = 0.1f;
        private readonly float GAME_COUNTDOWN_BLINK_FREQ = 0.25f;

        /// <summary>
        /// Remaining spins shown on screen. Null means the count is unknown and is shown as "？"
        /// (Extreme rule with a question result). It starts at 0 so a normal entry counts up from 0
        /// to m_game_count_max.
        /// </summary>
        private int? m_game_count = 0;
        private SubMode _subMode;
        private float m_demo_timer;
        /// <summary>
        /// WinNum as it stood before the free spins; WAIT_COUNTDOWN adds it to the server's
        /// TotalFreeWinNum to form the final win.
        /// </summary>
        private int m_original_win = 0;
        /// <summary>
        /// Win of the latest spin that has not yet been moved into m_free_win_num_total;
        /// addTotalTask drains it to 0.
        /// </summary>
        private int m_free_win_num = 0;
        private int m_free_win_num_total = 0;
        private TTS_GeneralStatus m_general_status;
        /// <summary>
        /// Target of the opening count-up, taken from NextFreeSpinNum of either the main-mode
        /// result or the recovered free-spin result.
        /// </summary>
        private int m_game_count_max;
        /// <summary>
        /// Set only by the touch-mask callback from beginSkipDemoByTouchScreen; addTotalTask and
        /// the WAIT_BLINK and WAIT_COUNTDOWN sub-modes read it.
        /// </summary>
        private bool m_is_demo_skip_requested;
        private CasinoAPI.CheckTimeout checkTimeout;
        /// <summary>
        /// Set by the free-spin button callbacks. It makes addTotalTask jump to the final value and
        /// lets WAIT_WINK and WAIT_COUNTDOWN go straight to SEND_ACTION.
        /// </summary>
        private bool m_is_quick_restart_spin_requested;
        /// <summary>
        /// Non-null while addTotalTask runs; the coroutine clears it itself, and that is what
        /// releases WAIT_WIN_ACTION.
        /// </summary>
        private Coroutine m_add_total_task = null;
        /// <summary>
        /// One handle shared by the remaining-spin and win-count blinks, so starting either blink
        /// stops whichever one is running.
        /// </summary>
        private Coroutine m_text_blink_task = null;



        private SubMode m_sub_mode
        {
            get { return _subMode; }
            set { _subMode = value; }
        }

        // フリースピン終了かどうかを判定する
        bool isFreeSpinEnd(int? in_game_count)
        {
            // A null (unknown) count never ends the free spins; only a value of exactly 0 does,
            // and any other number, including a negative one, counts as continuing.
            if (in_game_count == null)
            {
                return false;
            }

            if (in_game_count.GetValueOrDefault() != 0)
            {
                return false;
            }

            return true;
        }

        void beginSkipDemoByTouchScreen()
        {
            // Cleared before the mask is created so that a tap left over from an earlier demo
            // cannot skip this one.
            m_is_demo_skip_requested = false;
            Casino.Functions.CreateSkipTouchMask(() =>
            {
                // The mask removes itself on the first tap, so a single touch raises the flag
                // once.
                Casino.Functions.DisposeSkipTouchMask();
                m_is_demo_skip_requested = true;
            });
        }

        void endSkipDemoByTouchScreen()
        {
            Casino.Functions.DisposeSkipTouchMask();
            m_is_demo_skip_requested = false;
        }

        bool isDemoSkipRequested()
        {
            return m_is_demo_skip_requested;
        }

        void requestQuickRestartSpin()
        {
            m_is_quick_restart_spin_requested = true;
        }

        void clearQuickRestartSpinRequest()
        {
            m_is_quick_restart_spin_requested = false;
        }

        bool isQuickRestartSpinRequested()
        {
            return m_is_quick_restart_spin_requested;
        }

        /// <summary>
        /// In FreeSpin recovery mode, the game state is rebuilt from the server's stored result and
        /// fundage and level are pushed to the display. The count-up target then comes from the
        /// recovered free-spin result; otherwise it comes from the main-mode result.
        /// </summary>
        public TTS_FreeSpin(
            SlotDispBase in_parent,
            TTS_GeneralStatus in_general_status
            )
			:base(in_parent)
		{
            m_general_status = in_general_status;

            CasinoAPI api = GlobalSceneManager.GetCasinoAPI();
            var checkResult = api.GetSpRecoveryMode();
            bool is_recovery = checkResult != null && checkResult.mode == (int)CasinoAPI.RecoveryMode.FreeSpin;
            if (is_recovery)
            {
                CasinoAPI.spGameResult in_result = api.GetSpGameResult();
                createGameResult(in_result);

                m_parent.CommonDisp.OverwriteFundage(m_general_status.PlayerStatus.CurrentFundage);
                m_parent.CommonDisp.AvatarPlate.CasinoLevel = m_general_status.PlayerStatus.CasinoLevel;
                m_parent.ExecSessionDataUpdateAction(m_general_status.PlayerStatus);

                m_game_count_max = in_general_status.LatestResult_FreeSpin.NextFreeSpinNum;

                var tmp = m_general_status.PlayerStatus;
                // createGameResult set WinNum to the spin's win; replacing it with orig_win makes
                // m_original_win below hold the win from before the free spins.
                m_general_status.PlayerStatus = new Defines.CasinoPlayerStatus(tmp.CurrentFundage, tmp.CasinoLevel, in_result.orig_win);
                m_free_win_num = 0;

                // Restores the running total so the total text resumes where the interrupted
                // session left off.
                m_free_win_num_total = m_general_status.LatestResult_FreeSpin.TotalFreeWinNum;
            }
            else
            {
                m_game_count_max = in_general_status.LatestResult_MainMode.NextFreeSpinNum;
            }

            m_parent.SetWinNum(m_general_status.PlayerStatus.WinNum);
            m_original_win = m_general_status.PlayerStatus.WinNum;
		}

		
        /**
         * オーバーライド関数
         */
		public override void  OnEntry()
		{
            // タイトルを破棄
            m_parent.CommonDisp.DisposeTitle();

            // ANM切り替え
            AEFunctions.SetVisibleLayerSwitch(m_parent.BaseAuth.composition, "FREE_SPIN", true);

			//チャンスゾーンのハンドティカーを初期化
			if (m_general_status.Config.Rule == SlotRule.TimeToSpinRush)
			{
				// スキン変更
				m_parent.changeChanceZoneSkin(CasinoAPI.ChanceZoneLevel.None);
			}

			// 残り回数 初期化
			changeGameCount(m_game_count);
			// スピン獲得数 初期化
			changeSpinWinCount(m_free_win_num);
			// 総獲得数 初期化
			changeSpinTotalWinCount(m_free_win_num_total);

			// リール再生成
			m_reel_unit = new ReelUnit3x3(
				ReelUnit3x3.Usage.FreeSpin,
				ReelUnit3x3.BgType.FreeSpin,
				m_general_status.Reel,
				m_general_status.Config.Bet.BaseBet
				);
			// Places the new reel unit on the SLOT_9BASE layer of the parent composition.
			AEFunctions.SnapToAELayer(m_parent.BaseAuth, "SLOT_9BASE", m_reel_unit.BaseAuth);

			// リール回し始め
			m_reel_unit.StartupReel();
			// ジョーカー再生成
			createJokerSymbol();


			CasinoAPI api = GlobalSceneManager.GetCasinoAPI();
			CasinoAPI.spRecoveryMode   recovery_data = api.GetSpRecoveryMode(              );

			// The constructor reads the same recovery record; it is deleted only below, so both
			// reads see it.
			bool      is_recovery  =     (recovery_data != null)    && (recovery_data.mode == (int)CasinoAPI.RecoveryMode.FreeSpin); // リカバリーモードを取得。そもそもnullならfalseになる

			if (is_recovery == true) {
				m_parent.SetupUntouchableAutoSpinButton(false);


				// 停止結果を変更
				m_reel_unit.AdjustForResult(m_general_status.LatestResult_FreeSpin.Spin);
				// 回数変更
				m_game_count = m_general_status.LatestResult_FreeSpin.NextFreeSpinNum;
				// Under the Extreme rule a question result hides the count, so null is stored and
				// shown as "？".
				if (m_general_status.LatestResult_FreeSpin.IsQuestion && m_general_status.Config.Rule == SlotRule.TimeToSpinExtreme)
				{
					m_game_count = null;
				}
				changeGameCount(m_game_count);
				// 初期状態によって処理を分ける
				if (isFreeSpinEnd(m_game_count))
				{
					// フリースピンが残っていない場合
					m_sub_mode = (SubMode.FINAL_RECOVERY);

					// リカバリーセーブを削除
					api.DeleteSpRecoveryMode();
					// With no spins left, BGM, message and button setup are skipped;
					// FINAL_RECOVERY moves directly to the closing countdown.
					return;
				}
				else
				{// リカバリーを通った時に入る場所
					// リカバリーセーブを削除
					api.DeleteSpRecoveryMode();
				}
			}
			else 
			{
				// 停止結果を変更
				m_reel_unit.AdjustForResult(m_general_status.LatestResult_MainMode.Spin);
            }

            // BGMを再生
            SoundManager.requestSceneAddonSound(
                CasinoSound.Defines.CASINO_BGM_FREE_SPIN,
                SoundManager.SourceCategory.BGM,
                0.5f,
                null,
                true
                );

            //メッセージ差し替え
            m_parent.ReplaceMainMessage( AEItemCreator.CreateAEPlayar( FileSets.CASINO.CASINO_SLOT.CompList.TEXT_FREE_SPIN, AEScreens.User ), AEU.WrapMode.Loop );

			// 残り回数カウント関連 初期化
			m_demo_timer = 0.0f;


			// オートモードなら停止する
			if (m_parent.IsAutoSpin == true)
			{
				// オート無効化
				m_parent.AutoSpinButton.DisableTouch(false);
				// オート解除のタイプ別対応
				m_parent.RequestMessageDialog(
					"フリースピンに突入しました\n" +
					"オートスピンを停止します");
			}
            

			// A count-up runs only for a known count below the maximum. For example, a normal
			// entry starts at 0 with a maximum of 5, so it shows 1 through 5 at 0.25 s steps while
			// blinking. On recovery, m_game_count and the maximum both come from NextFreeSpinNum,
			// so it goes straight to FIRST_WINK.
			if (m_game_count.HasValue)
			{
				if (m_game_count < m_game_count_max)
				{
					// 残り回数表示実行
					startBlinkGameCount(GAME_COUNTUP_BLINK_FREQ);

					m_sub_mode = SubMode.FIRST_COUNTUP;
				}
				else
				{
					// そのまま次へ
					m_sub_mode = SubMode.FIRST_WINK;
				}
            }
            else
            {
                // そのまま次へ
                m_sub_mode = SubMode.FIRST_WINK;
            }
        }

        /**
         * ジョーカーを生成する
         */
		void createJokerSymbol()
		{
			JokerSymbol.JokerType joker_type = Functions.GetJokerTypeForRule(m_general_status.Config.Rule);

            // The joker animation is attached to the REEL09__POS layer of the reel unit's
            // composition.
            m_joker = new JokerSymbol(joker_type, (aep) =>
            {
                aep.priority = -38;
                AEFunctions.SnapToAELayer(m_reel_unit.BaseAuth, "REEL09__POS", aep);
            });
		}

        /**
         * オーバーライド関数
         */
        public override void Update()             // オーバーライドすることを普通にできる
        {
			// Each case does at most one step per frame; waiting cases simply break until their
			// condition holds.
			switch (m_sub_mode) {
			case SubMode.FIRST_COUNTUP:
				// Time builds up across frames and is reset after each increment. Going from 0 to
				// 3 takes three increments at about 0.25, 0.5 and 0.75 s, then one more 0.25 s
				// tick that stops the blink.
				m_demo_timer += Time.deltaTime;
				if (m_demo_timer > GAME_COUNTUP_FREQ)
				{
					if (m_game_count < m_game_count_max)
					{
						// カウントアップ
						changeGameCount(++m_game_count);

						// デモタイマー初期化
						m_demo_timer = 0.0f;
					}
					else
					{
						// 点滅を終了する
						stopBlinkGameCount();
						m_sub_mode = SubMode.FIRST_WINK;
					}
				}
				break;
			case SubMode.FIRST_WINK:
				m_joker.AddAction( JokerSymbol.JokerAction.WINK );
				m_joker.StartAction();
				m_sub_mode = SubMode.WAIT_WINK;
				break;
			case SubMode.WAIT_WINK:
				// リスタート要求でジョーカーの動き終了
				if (isQuickRestartSpinRequested())
				{
					clearQuickRestartSpinRequest();
					m_joker.Skip();
					m_sub_mode = SubMode.SEND_ACTION;
					
				}
				// ジョーカーの動きが終わっているならボタン生成へ
				else if (m_joker.IsBusy == false) {
					m_sub_mode = SubMode.INIT_BUTTON;
				}
				break;
			// The button's callback only moves the state to SEND_ACTION; WAIT_BUTTON does nothing
			// until that callback runs.
			case SubMode.INIT_BUTTON:
				// ボタンインスタンス生成
				m_parent.CreateFreeSpinButton(() => {
					
					
					m_sub_mode = SubMode.SEND_ACTION;
				} );
				
				// ボタン待ちへ移行
				m_sub_mode = SubMode.WAIT_BUTTON;
				break;
			case SubMode.WAIT_BUTTON:
				break;
			// checkTimeout must be created here before WAIT_RESULT reads it on the following
			// frames.
			case SubMode.SEND_ACTION:
				// ボタンを破棄
				m_parent.DisposeFreeSpinButton();
				
				CasinoAPI api;
				api = GlobalSceneManager.GetCasinoAPI();
				
				// サーバーに送信
				api.sendActionBet(m_general_status.Config.Bet.BaseBet);
				// タイムアウトハンドラー生成
				checkTimeout = new CasinoAPI.CheckTimeout();
				
				// 通信中を発光
				m_parent.ReserveDispBusyAuth();
				
				// 結果待ち状態へ移行
				m_sub_mode = SubMode.WAIT_RESULT;
				break;
			case SubMode.WAIT_RESULT:
				// タイムアウトなら終了
				if(checkTimeout.IsTimeout())
				{
					// サーバータイムアウト時の処理
					m_parent.ExecTimeoutAction();
				}
				
				// 結果取得
				CasinoAPI.spGameResult result = null;
				
				CasinoAPI recv_api;
				recv_api = GlobalSceneManager.GetCasinoAPI();
				
				// サーバーから結果が戻ってきたら
				result = recv_api.GetSpGameResult();
				if (result != null) {
					// 通信中消去
					m_parent.CancelDispBusyAuth();
					
					// The old status is kept because createGameResult replaces PlayerStatus; it is
					// compared for a level change and used as the start of the fundage effect.
					Defines.CasinoPlayerStatus original_status = m_general_status.PlayerStatus;
					
					// ゲーム結果 生成
					createGameResult(result);
					
					// レベルアップの確認
					if (original_status.CasinoLevel != m_general_status.PlayerStatus.CasinoLevel)
					{
						// レベルアップデモ要求
						m_parent.CommonDisp.RequestLevelUpDemo(m_general_status.PlayerStatus.CasinoLevel);
					}
					
					// 賞金アップデート
					m_parent.CommonDisp.UpdateAndRequestFundageEffect(
						original_status.CurrentFundage,
						m_general_status.PlayerStatus.CurrentFundage
						);
					
					// アバター更新
					m_parent.ExecSessionDataUpdateAction(m_general_status.PlayerStatus);
					
					// リール回し始め
					m_reel_unit.RequestStart();
					
					//メッセージ差し替え
					m_parent.ReplaceMainMessage( AEItemCreator.CreateAEPlayar( FileSets.CASINO.CASINO_SLOT.CompList.TEXT_GOOD_LUCK, AEScreens.User ), AEU.WrapMode.ClampForever );
					
					// ジョーカーを不可視に
					m_joker.IsVisible = false;
					
					// スピン中へ
					m_sub_mode = SubMode.SPINNING;
				}
				break;
			// Stopping is requested with the spin from the newest free-spin result. A tap on the
			// mask then asks for a fast stop and removes the mask.
			case SubMode.SPINNING:
				// リール停止可能かどうか
				if (m_reel_unit.IsReadyForStop()) {
					// リール止める要求
					m_reel_unit.RequestStop(m_general_status.LatestResult_FreeSpin.Spin);
					
					// リール早く止める処理受付へ
					Casino.Functions.CreateSkipTouchMask(() => {
						m_reel_unit.RequestFastStop = true;
						
						Casino.Functions.DisposeSkipTouchMask();
					});
					
					// 止め終わり待ちへ
					m_sub_mode = SubMode.WAIT_STOP;
				}
				break;
			case SubMode.WAIT_STOP:
				// リール止まり終わったなら次へ
				if (m_reel_unit.IsReadyForJudge()) {
					// 高速スキップタッチマスク破棄
					Casino.Functions.DisposeSkipTouchMask();
					

					//  賞金表示点灯終了
					m_parent.CommonDisp.StopFundageLitEffect();
					
					// 判定状態へ
					m_sub_mode = SubMode.JUDGE;
				}
				break;
			// Runs for a single frame. It starts the blinks, jingle and touch skip, sets a minimum
			// display time of 1 s, and loads the spin's win into m_free_win_num.
			case SubMode.JUDGE:
				
				// リールを光らせる
				m_reel_unit.RequestBlink(m_general_status.LatestResult_FreeSpin.Spin);
				
				// 獲得数点滅開始
				startBlinkSpinWinCount();
				
				
				
				//メッセージ差し替え
				m_parent.ReplaceMainMessage( AEItemCreator.CreateAEPlayar( FileSets.CASINO.CASINO_SLOT.CompList.TEXT_WIN_WIN_WIN, AEScreens.User ), AEU.WrapMode.Loop );
				
				// フリースピン獲得数変更
				m_free_win_num = m_general_status.LatestResult_FreeSpin.AfterWinNum;
				changeSpinWinCount(m_free_win_num);
				
				// 当たり音
				Casino.Functions.RequestWinJingle_WithoutJackpot(m_free_win_num);
				
				// タッチスクリーンからスキップ可能
				beginSkipDemoByTouchScreen();
				
				// 演出時間を設定
				m_demo_timer = 1.0f;
				
				// 当たり時間待ちへ移行
				m_sub_mode = SubMode.WAIT_BLINK;
				break;
			case SubMode.WAIT_BLINK:
				
				// 残り時間を減らす
				m_demo_timer -= Time.deltaTime;
				
				// スキップがリクエストされるか、残り時間が0以下ならフリースピン進行へ
				if (isDemoSkipRequested() || ((m_demo_timer <= 0.0f) && !Casino.Functions.IsWinJingleBusy))
				{
					// タッチスキップを破棄
					endSkipDemoByTouchScreen();
					
					// リールの点滅を消してジョーカーを表示する
					m_reel_unit.StopBlink();
					stopBlinkSpinWinCount();
					m_joker.IsVisible = true;
					
					// ジョーカーを動かす
					m_joker.AddAction( JokerSymbol.JokerAction.HEADBANK );
					m_joker.StartAction();
					
					// 総獲得金額に足していく処理を開始
					m_add_total_task = CoroutineBeh.StartCoroutine(addTotalTask());
					
					// リスタート要求をクリア
					clearQuickRestartSpinRequest();
					
					// さらに継続するか判断
					bool is_continue;
					// The server's NextFreeSpinNum decides whether a new-spin button is offered
					// now or only a touch-skip mask.
					is_continue = !isFreeSpinEnd(m_general_status.LatestResult_FreeSpin.NextFreeSpinNum);
					if (m_general_status.Config.Rule == SlotRule.TimeToSpinExtreme)
					{// 今引きだったらさらに判定する
						// m_game_count still holds the count shown before this spin, so this draw
						// applies when that count was unknown. Random.Range(0,1) at or below 0.2
						// gives about a one-in-five chance of offering no button here.
						if (!m_game_count.HasValue)
						{
							float lottery = UnityEngine.Random.Range(0.0f, 1.0f);
							if (lottery <= 0.2f)
							{// 当たりのときだけfalseにする
								is_continue = false;
							}
						}
					}
					// This button's callback sets the restart flag; addTotalTask then finishes at
					// once and WAIT_COUNTDOWN goes straight to SEND_ACTION.
					if (is_continue)
					{
						// ボタン生成登録
						m_parent.CreateFreeSpinButton(() => {
							// スピン開始要求
							requestQuickRestartSpin();
							
							// ボタン破棄
							m_parent.DisposeFreeSpinButton();
						});
					}
					else
					{
						// タッチスキップ生成
						beginSkipDemoByTouchScreen();
					}
					
					// 勝利アクション待ちへ
					m_sub_mode = SubMode.WAIT_WIN_ACTION;
				}
				
				break;
			case SubMode.WAIT_WIN_ACTION:
				
				// 総獲得金額に足し込みが終わっているなら次の段階へ
				if (m_add_total_task != null) {
					break;
				}
				
				
				// タッチスキップ終了
				endSkipDemoByTouchScreen();
				// ジョーカーをスキップ
				m_joker.Skip();
				
				// フリースピン回数変更
				m_game_count = m_general_status.LatestResult_FreeSpin.NextFreeSpinNum;
				if (m_general_status.LatestResult_FreeSpin.IsQuestion && m_general_status.Config.Rule == SlotRule.TimeToSpinExtreme)
				{
					m_game_count = null;
				}
				changeGameCount(m_game_count);
				
				// オートモードならボタンが起動していて続行不可の状態へ
				if (m_parent.IsAnyBetButtonActive == true) {
					// 演出時間を設定
					m_demo_timer = 1.0f;
					// 点滅開始
					startBlinkGameCount(GAME_COUNTDOWN_BLINK_FREQ);
				}
				// まだフリースピンが残っているなら
				else if( !isFreeSpinEnd(m_game_count) )
				{
					// 演出時間を設定
					m_demo_timer = 1.0f;
					// 点滅開始
					startBlinkGameCount(GAME_COUNTDOWN_BLINK_FREQ);
					// タッチスクリーンからスキップ可能
					beginSkipDemoByTouchScreen();
				}
				else
				{
					// 演出時間を設定
					m_demo_timer = 0.5f;
					// タッチスクリーンからスキップ可能
					beginSkipDemoByTouchScreen();
				}
				
				// 勝利時間待ちへ移行
				m_sub_mode = SubMode.WAIT_COUNTDOWN;
				
				break;
			// A zero timer makes WAIT_COUNTDOWN finish on the next frame, so a recovery with no
			// spins left moves straight to the final payout.
			case SubMode.FINAL_RECOVERY:
				// 演出時間を設定
				m_demo_timer = 0.0f;
				// 終了待ちへ移行
				m_sub_mode = SubMode.WAIT_COUNTDOWN;
				break;
			case SubMode.WAIT_COUNTDOWN:
				
				// デモタイマーを減らす
				m_demo_timer -= Time.deltaTime;
				
                // デモスキップがリクエストされたか
                if (isDemoSkipRequested() || isQuickRestartSpinRequested() || (m_demo_timer <= (0.0f)))
                {
                    endSkipDemoByTouchScreen();
					
					// 点滅を終了する
					stopBlinkGameCount();
					
					
					// フリースピン獲得額計算
					int fs_result = m_general_status.LatestResult_FreeSpin.TotalFreeWinNum + m_original_win;

					// 次にフリースピンを継続するかを取得
					if (!isFreeSpinEnd(m_game_count))
					{
						// リールスタート可能な状態にするリクエストを送る
						m_reel_unit.RequestReadyForSpin();
						
						//メッセージ差し替え
						m_parent.ReplaceMainMessage( AEItemCreator.CreateAEPlayar( FileSets.CASINO.CASINO_SLOT.CompList.TEXT_FREE_SPIN, AEScreens.User ), AEU.WrapMode.Loop );
						
						// オートモードなら次に進む
						if (!m_parent.IsAnyBetButtonActive)
						{
							// ボタン生成登録
							m_parent.CreateFreeSpinButton(() => {
								// スピン開始要求
								requestQuickRestartSpin();
								
								// ボタン破棄
								m_parent.DisposeFreeSpinButton();
							});
						}
						
						// リスタート要求で次へ進む
						if (isQuickRestartSpinRequested())
						{
							// リスタート要求をクリア
							clearQuickRestartSpinRequest();
							// スピン結果演出状態に移行
							m_sub_mode = SubMode.SEND_ACTION;
						}
						else
						{
							// ジョーカーの動きを初期化
							// ジョーカーを動かす
							m_joker.AddAction( JokerSymbol.JokerAction.WINK );
							m_joker.StartAction();
							// 結果終了状態へ
							m_sub_mode = SubMode.WAIT_WINK;
						}
					}
					else
					{
						// さらに分けて取得
						Defines.CasinoPlayerStatus original_status = m_general_status.PlayerStatus;
						// 表示賞金計算
						Defines.CasinoPlayerStatus after_status = new Defines.CasinoPlayerStatus(original_status.CurrentFundage, original_status.CasinoLevel, fs_result);
						
						// ジョーカーが停止した状態に変更
						m_general_status.PlayerStatus = after_status;
						SpinResult_FreeSpin fs_spin_result = m_general_status.LatestResult_FreeSpin;
						int joker_pos;
						// Only when a JOKER stop index exists on main reel 4 is a main-mode result
						// built, with the joker forced into the middle-center cell and a win of
						// fs_result. The free-spin result and zone level are also cleared only
						// then. The win demo is queued in either case.
						if (m_general_status.Reel.MainGameReelList[4].TryGetStopIndexForSymbol(SlotDefines.SymbolID.JOKER, out joker_pos))
						{
							SpinResult3x3 main_result = fs_spin_result.Spin.OverwriteStopInfo(SlotDefines.ReelPlacement3x3.MiddleCenter, joker_pos, SlotDefines.SymbolID.JOKER, m_general_status.LatestResult_FreeSpin.Spin.ReelList[4].IsLit);
							m_general_status.LatestResult_MainMode = new SpinResult_MainMode(main_result, SlotDefines.JokerResult.NONE, m_general_status.PlayerStatus.CurrentFundage, fs_result, fs_spin_result.IsJackpot, 0);
							m_general_status.LatestResult_FreeSpin = null;
							
							// ゾーン演出無効化
							m_general_status.ZoneLevel = CasinoAPI.ChanceZoneLevel.None;
						}

						// 勝利デモ実行
						m_next_seq = new TTS_WinDemo3x3( m_parent, m_general_status);

					}
					
				}
				
				break;
			}



            // The reel unit is advanced every frame regardless of sub-mode, including all waiting
            // states.
            if (m_reel_unit != null)
            {
                m_reel_unit.Update();
            }

        }

		/// <summary>
		/// Moves m_free_win_num into the displayed total at the collect speed while counting the
		/// spin-win text down by the same amount. At the end it commits the totals and clears the
		/// handle that WAIT_WIN_ACTION watches.
		/// </summary>
		private IEnumerator addTotalTask()
		{
			// コインカウントアップSE再生
			Functions.RequestCoinCountUpSE(m_free_win_num);


			// カウントアップ速度
			float countup_speed = Functions.GetCollectSpeedPerSecond(
					m_free_win_num);

			// Fractional progress builds up here, and CeilToInt shows at least 1 on the first
			// frame. For example, a speed of 200/s and a 0.016 s frame give 3.2, which displays 4
			// moved.
			float offset_float = 0.0f;
			int offset_count = 0;

			while (true)
			{
				// スキップ要求があるか、リスタート要求があるか
				if (isDemoSkipRequested() || isQuickRestartSpinRequested())
				{
					// カウントアップを最終値にしてカウントアップ終了
					offset_count = m_free_win_num;
				}
				else
				{
					offset_float += countup_speed * Time.deltaTime;
					// Clamped so the displayed transfer never passes the spin's win; a win of 0
					// ends the loop on its first pass.
					offset_count = Mathf.Min(m_free_win_num, Mathf.CeilToInt(offset_float));
				}

				// 獲得数変更
				changeSpinWinCount(m_free_win_num - offset_count);
				// 総獲得数変更
				changeSpinTotalWinCount(m_free_win_num_total + offset_count);


				// カウントアップが終わったか
				if (offset_count >= m_free_win_num)
				{
					// 終了
					break;
				}
				else
				{
					// 1フレーム待ち
					yield return new WaitForEndOfFrame();
				}
			}

			// 総獲得数に計算
			m_free_win_num_total += m_free_win_num;
			// 獲得数を0にする
			m_free_win_num = 0;

			// コインカウントアップSE停止
			Functions.StopCoinCountUpSE();


			// スキップしていなかったら演出待ちを行う
			if (isDemoSkipRequested() || isQuickRestartSpinRequested())
			{
				// 待たない
			}
			else
			{
				// ちょっと待つ
				yield return new WaitForSeconds(0.5f);
			}

			// タスクを無効に
			m_add_total_task = null;
		}

        /**
         * オーバーライド関数
         */
		public override void Dispose()            // オーバーライドすることを普通にできる
		{
			// 総獲得金額に足していくタスク破棄
			if (m_add_total_task != null) {
				// Stopping the coroutine skips its own reset, so the handle is cleared here.
				CoroutineBeh.StopCoroutine(m_add_total_task);
				m_add_total_task = null;
			}

			// タッチスクリーンからスキップを破壊
			endSkipDemoByTouchScreen();



			// 当たり音停止
			Casino.Functions.StopWinJingle();
			// コインカウントアップSE停止
			Functions.StopCoinCountUpSE();
			
			// BGMを停止
			SoundManager.stopBGM();

			//  賞金表示点灯終了
			m_parent.CommonDisp.StopFundageLitEffect();



			

            // リール消去
            m_general_status.Reel.TurnOff();
            if (m_reel_unit != null)
            {
                m_reel_unit.Dispose();
                m_reel_unit = null;
            }


			// ジョーカー破棄
			if (m_joker != null) {
				m_joker.Dispose();
				m_joker = null;
			}

			// ボタン破棄
			m_parent.DisposeFreeSpinButton();


			// タイトル挿入
			if (m_general_status.Config.Rule == SlotRule.TimeToSpinDouble)
			{
				m_parent.CommonDisp.CreateTitle("TIME_TO_SPIN_D");
			}
			else if (m_general_status.Config.Rule == SlotRule.TimeToSpinWild)
			{
				m_parent.CommonDisp.CreateTitle("TIME_TO_SPIN_W");
			}
			else if (m_general_status.Config.Rule == SlotRule.TimeToSpinRush)
			{
				m_parent.CommonDisp.CreateTitle("TIME_TO_SPIN_R");
			}
			else if (m_general_status.Config.Rule == SlotRule.TimeToSpinExtreme)
			{
				m_parent.CommonDisp.CreateTitle("TIME_TO_SPIN_E");
			}

            // フリースピン表示用レイヤーを非表示に切り替える
            AEFunctions.SetVisibleLayerSwitch(m_parent.BaseAuth.composition, "FREE_SPIN", false);

			// 回数点滅 終了
			stopBlinkGameCount();
			// 獲得数点滅 終了
			stopBlinkSpinWinCount();
		}

		/**
		 * 回数を変更する
		 */
		void changeGameCount(int? in_num)
		{
			// フリースピンテキスト変更
			AEWidget.Footage.FontFootage ff = m_parent.BaseAuth.FindTextLayer("F_SPIN__TEXT");
			// If the text layer is not found, nothing is shown and no error is raised.
			if( ff != null )
			{
				if( in_num != null )
				{
					ff.Text = string.Format("{0}", in_num.Value );
				}
				else
				{
					// A null count, the unknown count under the Extreme rule, is shown as a
					// question mark.
					ff.Text = "？";
				}
			}
		}

		/**
		 * 獲得金額を変更する
		 */
		void changeSpinWinCount(int in_num)
		{
			// フリースピンスピン獲得金額テキスト変更
			AEWidget.Footage.FontFootage ff = m_parent.BaseAuth.FindTextLayer("F_SPIN_WIN__TEXT");
			if( ff != null )
			{
				ff.Text = string.Format("{0}", in_num);
			}

		}

		/**
		 * 総獲得金額を変更する
		 */
		void changeSpinTotalWinCount(int in_num)
		{
			// フリースピン総獲得金額テキスト変更
			AEWidget.Footage.FontFootage ff = m_parent.BaseAuth.FindTextLayer("F_SPIN_TOTAL__TEXT");
			if (ff != null)
			{
				ff.Text = string.Format("{0}", in_num);
			}
		}

		/**
		 * 回数を点滅を開始する
		 */
		private void startBlinkGameCount(float freq)
		{
			// The same frequency is used for both the visible and hidden phases.
			startTextBlinkTask(m_parent.BaseAuth.FindTextLayer("F_SPIN__TEXT"), freq, freq);
		}

		/**
		 * 回数を点滅を終了する
		 */
		private void stopBlinkGameCount()
		{
			stopTextBlinkTask(m_parent.BaseAuth.FindTextLayer("F_SPIN__TEXT"));
		}

		/**
		 * 獲得金額を点滅を開始する
		 */
		private void startBlinkSpinWinCount()
		{
			// The on and off times come from SlotInnerConfig rather than from the constants above.
			startTextBlinkTask(m_parent.BaseAuth.FindTextLayer("F_SPIN_WIN__TEXT"), SlotInnerConfig.YakuBlinkTime_On, SlotInnerConfig.YakuBlinkTime_Off);
		}

		/**
		 * 獲得金額を点滅を終了する
		 */
		private void stopBlinkSpinWinCount()
		{
			stopTextBlinkTask(m_parent.BaseAuth.FindTextLayer("F_SPIN_WIN__TEXT"));
		}

		/**
		 * フォントを点滅させるタスクを開始
		 */
		private void startTextBlinkTask(AEWidget.Footage.FontFootage footage, float lit_time, float interval)
		{
			// 点滅タスクを破棄する（ダブル登録させないため）
			stopTextBlinkTask(footage);


			// 点滅タスクを開始する
			m_text_blink_task = CoroutineBeh.StartCoroutine(textBlinkTask(footage, lit_time, interval));
		}

		/**
		 * フォントを点滅を終了する
		 */
		private void stopTextBlinkTask(AEWidget.Footage.FontFootage footage)
		{
			// The shared handle is stopped whatever footage is passed, because only one blink runs
			// at a time.
			if (m_text_blink_task != null)
			{
				CoroutineBeh.StopCoroutine(m_text_blink_task);
				m_text_blink_task = null;
			}

			// 可能をアクティブにする。
			if (footage != null) {
				// Leaves the text visible, so stopping never strands it in the hidden phase of the
				// blink.
				footage.Layer.videoActive = true;
			}
		}


		/**
		 * フォントの点滅タスクを回すコルーチン
		 */
		private IEnumerator textBlinkTask(AEWidget.Footage.FontFootage footage, float lit_time, float interval)
		{
			// 名前の無いフォントを指定したらとりあえず終了する
			if (footage == null) {
				yield break;
			}


			// Runs until stopped: shown for lit_time seconds, then hidden for interval seconds.
			while (true)
			{
				yield return new WaitForSeconds(lit_time);
				footage.Layer.videoActive = false;
				yield return new WaitForSeconds(interval);
				footage.Layer.videoActive = true;
			}
		}

		/**
		 * ゲーム結果からスロット用のゲーム結果クラスを作成する
		 */
		void createGameResult(CasinoAPI.spGameResult in_result)
		{
			// A mismatch is only logged; the loop below still walks stop.Count entries.
			if (in_result.stop.Count != in_result.symbols.Count)
			{
				UnityEngine.Debug.LogError("シンボルの数が停止結果の数と合いません。" +
					"停止結果の数:" + in_result.stop.Count +
					" / シンボルリストの数:" + in_result.symbols.Count
					
					);
			}

			// ポジションを生成
			bool[] bool_position_arr = new bool[9];
			// Each server position is a cell index in the 3x3 grid, 0 to 8; its flag is passed to
			// the ReelResult at the same index.
			foreach (int in_pos in in_result.positions)
			{
				if (in_pos < 0 || in_pos >= bool_position_arr.Length)
				{
					UnityEngine.Debug.LogError("想定外の位置情報です。" +
						"想定範囲:0~" + (bool_position_arr.Length - 1) +
						" / 受信数値:" + in_pos
						
						);
				}

				// 位置情報を作成
				bool_position_arr[in_pos] = true;
			}

			// リールの結果を生成
			List<ReelResult> reel_result_list = new List<ReelResult>();
			for (int i = 0; i < in_result.stop.Count; i++)
			{
				reel_result_list.Add(new ReelResult(in_result.stop[i],ConvertFunctions.SlotSymbolToSymbolID(in_result.symbols[i]), bool_position_arr[i]));
			}

			// ラインの結果を生成
			List<LineResult> line_result_list = new List<LineResult>();
			// There is one flag per UnitLine enum value. Each line index from the server sets its
			// flag, so the list always holds one LineResult per line, in enum order.
			bool[] line_bool = new bool[System.Enum.GetValues(typeof(SlotDefines.UnitLine)).Length];
			foreach (int i in in_result.lines)
			{
				line_bool[i] = true;
			}
			foreach (bool line_flag in line_bool)
			{
				line_result_list.Add(new LineResult(line_flag));
			}

			// プレイヤーの所持品情報を作成
			Defines.Fundage fundage = new Defines.Fundage(
				in_result.mjchip,
				in_result.gold,
				in_result.cchip
				);

			// プレイヤーのステータスを更新
			m_general_status.PlayerStatus = new Defines.CasinoPlayerStatus(
				fundage,
				in_result.level,
				in_result.win
				);


			// Under the Rush rule the chance-zone skin is reset to None on every result.
			if (m_general_status.Config.Rule == SlotRule.TimeToSpinRush)
			{
				// スキン変更
				m_parent.changeChanceZoneSkin(CasinoAPI.ChanceZoneLevel.None);
			}

			// あとで使う結果を更新
			m_general_status.LatestResult_FreeSpin = new SpinResult_FreeSpin(
				new SpinResult3x3(reel_result_list, line_result_list),
				m_general_status.PlayerStatus.CurrentFundage,
				in_result.win,
				in_result.jackpot,
				in_result.total_win,
				in_result.nb_free,
				in_result.question
				);


			// 次のシーケンスを登録する
			m_general_status.NextNextSequence = ConvertFunctions.GetHeadSequence(in_result.next_mode, false);
		}

		/**
		 * サブモード定義列挙体
		 * リールを回し終えた状態から
		 * 当たり演出をして
		 * リスタートするまでを定義
		 */
        private enum SubMode
        {
			FIRST_COUNTUP, // 最初のカウントアップ
			FIRST_WINK, // 最初のウィンク
			WAIT_WINK, // ウインク待ち
			INIT_BUTTON, // ボタン初期化
			WAIT_BUTTON, // ボタン押下待ち
			SEND_ACTION, // ボタンアクション中列の開始
			WAIT_RESULT, // ボタンアクション中列の終了待ち
			SPINNING, // 停止中
			WAIT_STOP, // リール停止待ち
			JUDGE, // 当たり判定
			WAIT_BLINK, // 当たり点滅待ち
			WAIT_WIN_ACTION, // 勝利アクション（ヘッドバンクとか）の開始待ち
			FINAL_RECOVERY, // 最終回でリカバリーからの復帰
			WAIT_COUNTDOWN, // カウントダウン演出
        }
	}

}
