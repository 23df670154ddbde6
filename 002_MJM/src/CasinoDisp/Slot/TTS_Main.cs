/*
 * Runs one normal-mode spin of the 3x3 slot as a per-frame state machine. OnEntry builds the reel
 * unit and then either rebuilds a recovered result at once or waits in WAIT_RESULT, where Update
 * polls the casino API. createGameResult writes reel, line, player and next-sequence data into the
 * shared TTS_GeneralStatus, and the reels are then started, stopped and judged. A joker result or
 * a clock on the centre cell adds a timed pause, and the joker animation plays before judging. The
 * follow-up sequence goes into m_next_seq, and Dispose releases the mask, sounds, lamps, reels and
 * joker.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using AEU = DraveBex;
using FileSets = DraveBex.FileSets;
using DraveBex;
using CasinoSound;
using BribeVex;

namespace CasinoDisp.Slot
{
    /// <summary>
    /// 通常時3x3システムのメインシーケンスクラス
    /// </summary>
    public class TTS_Main : SlotSubSequenceBase
    {
        /// <summary>
        /// Reel display created in OnEntry and driven at the end of every Update. Dispose releases
        /// it and sets it to null, and the null check in Update relies on that.
        /// </summary>
        private ReelUnit3x3 m_reel_unit = null;

        /// <summary>
        /// Joker animation. It is created only in the JOKER_ACTION state and then polled through
        /// IsBusy in WAIT_JOKER_ACTION.
        /// </summary>
        private JokerSymbol m_joker = null;

        public bool IsError = false;

        /// <summary>
        /// サブシーケンス用ステート
        /// </summary>
        private enum SubMode
        {
            WAIT_RESULT,
            SPINNING,
            WAIT_STOP,
            WAIT_CLOCK,
            JOKER_ACTION,
            WAIT_JOKER_ACTION,
        }
        /// <summary>
        /// Backing field for m_sub_mode. Its default is WAIT_RESULT because that is the first enum
        /// member, and the recovery branch of OnEntry leaves it at that default.
        /// </summary>
        private SubMode _subMode;
        private SubMode m_sub_mode
        {
            get { return _subMode; }
            set { _subMode = value; }
        }
        /// <summary>
        /// Countdown in seconds shared by WAIT_CLOCK and JOKER_ACTION. Both set it to
        /// SlotInnerConfig.JokerDelay and subtract Time.deltaTime each frame until it reaches zero
        /// or below.
        /// </summary>
        private float m_demo_timer = 0.0f;

        private TTS_GeneralStatus m_general_status;

        /// <summary>
        /// Created anew in OnEntry on both paths and checked on every frame spent waiting for the
        /// API result.
        /// </summary>
        private CasinoAPI.CheckTimeout checkTimeout;
        /// <summary>
        /// Set when OnEntry restored a recovered result. The first result then handled in
        /// WAIT_RESULT skips the expectation effect and clears this flag.
        /// </summary>
        private bool m_isRecovery;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="in_parent"></param>
        public TTS_Main(SlotDispBase in_parent, TTS_GeneralStatus in_general_status)
            : base(in_parent)
        {
            m_general_status = in_general_status;
        }

        /// <summary>
        /// Entry後に呼ばれる
        /// </summary>
        public override void OnEntry()
        {
            checkTimeout = new CasinoAPI.CheckTimeout();

            CasinoAPI capi = GlobalSceneManager.GetCasinoAPI();

            //リカバリ演出
            CasinoAPI.spRecoveryMode recoveryMode = capi.GetSpRecoveryMode();
            // A recovery record with mode 1 means a result already exists. It is rebuilt
            // immediately instead of being polled for in WAIT_RESULT.
            if (recoveryMode != null && recoveryMode.mode == 1)
            {

                CasinoAPI.spGameResult result = capi.GetSpGameResult();

                createGameResult(result);
                // createGameResult has just replaced PlayerStatus, so the recovered fundage is
                // written directly rather than animated from an older amount.
                m_parent.CommonDisp.OverwriteFundage(m_general_status.PlayerStatus.CurrentFundage);

                // レベル設定
                m_parent.CommonDisp.AvatarPlate.CasinoLevel = m_general_status.PlayerStatus.CasinoLevel;
                m_parent.ExecSessionDataUpdateAction(m_general_status.PlayerStatus);

                m_reel_unit = new ReelUnit3x3(ReelUnit3x3.Usage.MainMode,
                                                ReelUnit3x3.BgType.MainMode,
                                                m_general_status.Reel,
                                                m_general_status.Config.Bet.BaseBet);
                AEFunctions.SnapToAELayer(m_parent.BaseAuth, "SLOT_9BASE", m_reel_unit.BaseAuth);
                m_reel_unit.StartupReel();

                // A successful joker is replayed by putting the joker symbol on the centre cell,
                // which is ReelList[4] of the nine. MoveReelToSymbol also realigns the reels. For
                // any other result this branch does not adjust the reels.
                SpinResult_MainMode latestResult = m_general_status.LatestResult_MainMode;
                if (latestResult.Joker == SlotDefines.JokerResult.SUCCESS)
                {
                    MoveReelToSymbol(SlotDefines.ReelPlacement3x3.MiddleCenter, SlotDefines.SymbolID.JOKER, latestResult.Spin.ReelList[4].IsLit);
                }

                // スピンオートをアンタッチャブルにしておく
                m_parent.SetupUntouchableAutoSpinButton(false);

                // 次のシーケンスを決める
                decideNextSequence();
                // The recovery record is deleted only after the result, reels and next sequence
                // have been set up from it.
                capi.DeleteSpRecoveryMode();

                // m_sub_mode stays at WAIT_RESULT, so the next result polled there is handled
                // without the expectation effect.
                m_isRecovery = true;
            }
            else
            {
                // リール用意
                m_reel_unit = new ReelUnit3x3(ReelUnit3x3.Usage.MainMode,
                                                    ReelUnit3x3.BgType.MainMode,
                                                    m_general_status.Reel,
                                                    m_general_status.Config.Bet.BaseBet);
                AEFunctions.SnapToAELayer(m_parent.BaseAuth, "SLOT_9BASE", m_reel_unit.BaseAuth);
                m_reel_unit.StartupReel();
                // Outside recovery the reels are aligned to the previously stored spin. The board
                // therefore shows the last outcome until the new result arrives.
                m_reel_unit.AdjustForResult(m_general_status.LatestResult_MainMode.Spin);

                // ビジー開始
                m_parent.ReserveDispBusyAuth();

                // 初期ステートの設定
                m_sub_mode = SubMode.WAIT_RESULT;

            }

        }

        /// <summary>
        /// 毎フレーム呼ばれる
        /// </summary>
        public override void Update()
        {
            // 切りづらいのでのキャッシュ用
            SpinResult_MainMode latestResult = m_general_status.LatestResult_MainMode;
            switch (m_sub_mode)
            {
                // Polls the API every frame. A timeout triggers ExecTimeoutAction, but polling
                // still continues in this frame and in later frames.
                case SubMode.WAIT_RESULT:
                    // 時間切れチェック
                    if (checkTimeout.IsTimeout())
                    {
                        //time out
                        m_parent.ExecTimeoutAction();
                    }

                    {
                        // API結果取得
                        CasinoAPI capi = GlobalSceneManager.GetCasinoAPI();
                        // A null result means the game result has not arrived yet, and the state
                        // is kept for the next frame.
                        CasinoAPI.spGameResult result = capi.GetSpGameResult();

                        // 結果が帰ってきてたら
                        if (result != null)
                        {
                            // 通信終了を通知
                            m_parent.CancelDispBusyAuth();

                            //演出生成前に現在フタンシ金額を取得し、それを演出開始時金額とする
                            Defines.CasinoPlayerStatus temp = m_general_status.PlayerStatus;

                            // temp still holds the status from before this call, because
                            // createGameResult assigns a new PlayerStatus object. The level check
                            // and the fundage effect below compare old with new and rely on this
                            // order. For example, a level of 3 before and 4 after requests the
                            // level-up demo for 4.
                            createGameResult(result);

                            // Outside recovery the expectation effect runs here, after
                            // createGameResult, so it compares the new chance zone with the stored
                            // ZoneLevel.
                            if (!m_isRecovery)
                            {
                                // チャンスゾーン更新
                                updateExpectaionEffect(result);
                            }
                            else
                            {
                                m_isRecovery = false;
                            }

                            // レベルが上がってたら演出処理に行く
                            if (temp.CasinoLevel != m_general_status.PlayerStatus.CasinoLevel)
                            {
                                m_parent.CommonDisp.RequestLevelUpDemo(m_general_status.PlayerStatus.CasinoLevel);
                            }

                            // フタンシ更新
                            m_parent.CommonDisp.UpdateAndRequestFundageEffect(temp.CurrentFundage, m_general_status.PlayerStatus.CurrentFundage);

                            //API更新
                            m_parent.ExecSessionDataUpdateAction(m_general_status.PlayerStatus);

                            // リール演出ほ開始要請
                            m_reel_unit.RequestStart();

                            // スロット回転音再生
                            SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_BGM_REEL_SPINNING, SoundManager.SourceCategory.BGM, 0.5f);

                            // メインメッセージをグッドラック中に
                            m_parent.ReplaceMainMessage(AEItemCreator.CreateAEPlayar(FileSets.CASINO.CASINO_SLOT.CompList.TEXT_GOOD_LUCK, AEScreens.User), AEU.WrapMode.ClampForever);

                            // 次のステートへ
                            m_sub_mode = SubMode.SPINNING;
                        }

                    }

                    break;
                // Waits until the reel unit can accept a stop. The stop target is the spin that
                // createGameResult built.
                case SubMode.SPINNING:
                    // タイミングがあっていたら
                    if (m_reel_unit.IsReadyForStop())
                    {
                        // 停止要請
                        m_reel_unit.RequestStop(m_general_status.LatestResult_MainMode.Spin);

                        // スキップするための透明マスク
                        Casino.Functions.CreateSkipTouchMask(() =>
                        {
                            // Tapping the transparent mask asks for a fast stop and removes the
                            // mask at once, so a second tap has nothing to hit.
                            m_reel_unit.RequestFastStop = true;
                            Casino.Functions.DisposeSkipTouchMask();
                        });
                        m_sub_mode = SubMode.WAIT_STOP;
                    }
                    break;
                // Runs once the reels are ready for judging. The mask is removed again in case no
                // tap occurred, the BGM and the lit fundage effect stop, and then the branch is
                // chosen.
                case SubMode.WAIT_STOP:
                    // タイミングがあっていたら
                    if (m_reel_unit.IsReadyForJudge())
                    {
                        // スキップする透明マスクを消す
                        Casino.Functions.DisposeSkipTouchMask();

                        // BGM終了
                        SoundManager.stopBGM();

                        // 升目光らせるのやめて
                        m_parent.CommonDisp.StopFundageLitEffect();

                        // Any joker result other than NONE, success or failure, goes through the
                        // joker animation after a JokerDelay pause. A clock on the centre cell
                        // waits the same delay and then decides, and anything else decides at
                        // once.
                        if (latestResult.Joker != SlotDefines.JokerResult.NONE)
                        {
                            m_demo_timer = SlotInnerConfig.JokerDelay; // 盤面揃った後に少し間を開けるのでタイマーセット
                            m_sub_mode = SubMode.JOKER_ACTION;
                        }
                        else if (m_general_status.LatestResult_MainMode.Spin.ReelList[4].SymbolID == SlotDefines.SymbolID.CLOCK)
                        {
                            m_demo_timer = SlotInnerConfig.JokerDelay;
                            m_sub_mode = SubMode.WAIT_CLOCK;
                        }
                        else
                        {
                            // 次のシーケンスへ
                            decideNextSequence();
                        }
                    }
                    break;

                // Once the timer reaches zero or below, decideNextSequence runs. For example, a
                // delay of 0.5 seconds at a steady 60 frames per second ends on about the 30th
                // frame.
                case SubMode.WAIT_CLOCK:
                    // リールが止まってからしばらく経過させる
                    m_demo_timer -= Time.deltaTime;
                    if (m_demo_timer > 0)
                    {
                        break;
                    }

                    // 次のシーケンスへ
                    decideNextSequence();

                    break;

                // Waits out the same delay. The joker is then created only once, because the state
                // moves to WAIT_JOKER_ACTION in the same frame.
                case SubMode.JOKER_ACTION:
                    // リールが止まってからしばらく経過させる
                    m_demo_timer -= Time.deltaTime;
                    if (m_demo_timer > 0)
                    {
                        break;
                    }

                    // ジョーカー作成
                    JokerSymbol.JokerType jokerType = Functions.GetJokerTypeForRule(m_general_status.Config.Rule);
                    // The callback places the joker's player on the REEL09__POS layer inside the
                    // reel unit with a fixed draw priority.
                    m_joker = new JokerSymbol(jokerType, (aep) =>
                    {
                        aep.priority = -38;
                        AEFunctions.SnapToAELayer(m_reel_unit.BaseAuth, "REEL09__POS", aep);
                    });
                    // SUCCESS chains the appear, agree and wink actions. FAILED_LONG uses the long
                    // not-appear action, while FAILED and any other value use the short one.
                    switch (latestResult.Joker)
                    {
                        case SlotDefines.JokerResult.SUCCESS:
                            m_joker.AddAction(JokerSymbol.JokerAction.APPEAR).AddAction(JokerSymbol.JokerAction.AGREE).AddAction(JokerSymbol.JokerAction.WINK).StartAction();
                            break;
                        case SlotDefines.JokerResult.FAILED:
                            m_joker.AddAction(JokerSymbol.JokerAction.NOT_APPEAR).StartAction();
                            break;
                        case SlotDefines.JokerResult.FAILED_LONG:
                            m_joker.AddAction(JokerSymbol.JokerAction.NOT_APPEAR_LONG).StartAction();
                            break;

                        default:
                            m_joker.AddAction(JokerSymbol.JokerAction.NOT_APPEAR).StartAction();
                            break;
                    }
                    // 中央図柄の書き換え
                    MoveReelToSymbol(SlotDefines.ReelPlacement3x3.MiddleCenter, SlotDefines.SymbolID.BLANK, latestResult.Spin.ReelList[4].IsLit);

                    // ジョーカー音
                    SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_BGM_JOKER_COMING, SoundManager.SourceCategory.BGM, 0);

                    // 次のステートへ
                    m_sub_mode = SubMode.WAIT_JOKER_ACTION;
                    break;

                case SubMode.WAIT_JOKER_ACTION:
                    if (m_joker.IsBusy == false)
                    {
                        // ジョーカー音終了
                        SoundManager.stopBGM();

                        // On success the win demo follows directly, without consulting
                        // NextNextSequence. Other results go through decideNextSequence.
                        if (latestResult.Joker == SlotDefines.JokerResult.SUCCESS)
                        {
                            // 中央の図柄をジョーカーに切り替え（払いだし結果表示までやっとく）
                            MoveReelToSymbol(SlotDefines.ReelPlacement3x3.MiddleCenter, SlotDefines.SymbolID.JOKER, latestResult.Spin.ReelList[4].IsLit);

                            // 払出しディスプレイへ
                            m_next_seq = new TTS_WinDemo3x3(m_parent, m_general_status);
                        }
                        else
                        {
                            // 次のシーケンスへ
                            decideNextSequence();
                        }
                    }
                    break;
            }
            // リールの動作
            if (m_reel_unit != null)
            {
                // The reel unit is updated after the state logic on every frame, including a frame
                // in which the state has just changed.
                m_reel_unit.Update();
            }
        }

        /// <summary>
        /// Maps NextNextSequence to the next sub-sequence. ATTRACT goes straight to the attract
        /// sequence. FREE_SPIN, DOUBLE_UP and COLLECT all go first to the win demo, which reads
        /// NextNextSequence again to route onward. Any other value leaves m_next_seq unchanged.
        /// </summary>
        private void decideNextSequence()
        {
            switch (m_general_status.NextNextSequence)
            {
                case TTS_GeneralStatus.SlotSequence.ATTRACT:
                    m_next_seq = new TTS_Attract(m_parent, m_general_status);
                    break;
                case TTS_GeneralStatus.SlotSequence.FREE_SPIN:
                case TTS_GeneralStatus.SlotSequence.DOUBLE_UP:
                case TTS_GeneralStatus.SlotSequence.COLLECT:
                    // 当選金額のデモへ
                    m_next_seq = new TTS_WinDemo3x3(m_parent, m_general_status);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// シーケンスを破棄する前に呼ばれる
        /// </summary>
        public override void Dispose()
        {
            // スキップするための透明マスクを消す
            Casino.Functions.DisposeSkipTouchMask();

            // スロットの音を止める
            SoundManager.stopBGM();

            // 点灯終了
            m_parent.CommonDisp.StopFundageLitEffect();

            // Lamps on the shared reel data are turned off before the reel unit itself is
            // disposed.
            m_general_status.Reel.TurnOff();

            // スロットリール処理
            if (m_reel_unit != null)
            {
                // Setting the field to null after Dispose stops Update from driving a disposed
                // reel unit.
                m_reel_unit.Dispose();
                m_reel_unit = null;
            }

            // ジョーカーの開放
            if (m_joker != null)
            {
                m_joker.Dispose();
                m_joker = null;
            }

        }

        /// <summary>
        /// 指定箇所の図柄を変更し、ストップ情報とリールアニメイクを当てておく
        /// </summary>
        /// <param name="in_placement"></param>
        /// <param name="in_target_symbol_id"></param>
        private void MoveReelToSymbol(SlotDefines.ReelPlacement3x3 in_placement, SlotDefines.SymbolID in_target_symbol_id, bool in_is_lit)
        {
            SpinResult_MainMode latestResult = m_general_status.LatestResult_MainMode;

            int stopIndex;
            // Proceeds only if the reel unit finds a stop index that shows the target symbol at
            // the placement. If none is found, the result and the reels stay as they are.
            if (m_reel_unit.TryGetStopIndexForSymbol(in_placement, in_target_symbol_id, out stopIndex))
            {
                SpinResult3x3 newSpin = latestResult.Spin.OverwriteStopInfo(in_placement, stopIndex, in_target_symbol_id, in_is_lit);
                // SpinResult_MainMode is rebuilt rather than edited. The joker, fundage, win,
                // jackpot and free-spin fields carry over unchanged, and the reels are then
                // realigned to the new spin.
                m_general_status.LatestResult_MainMode = new SpinResult_MainMode(newSpin, latestResult.Joker, latestResult.AfterFundage, latestResult.AfterWinNum, latestResult.IsJackpot, latestResult.NextFreeSpinNum);
                m_reel_unit.AdjustForResult(m_general_status.LatestResult_MainMode.Spin);
            }
            else
            {
            }
        }

        /// <summary>
        /// 通信結果を使ってゲーム結果を作り、通常時MainModeをいっぱいいっぱい再現して、次のシーケンスをを決定する
        /// </summary>
        /// <param name="result"></param>
        private void createGameResult(CasinoAPI.spGameResult in_result)
        {
            // 念のためストップ図柄と図柄情報のサイズがあってるかチェック
            if (in_result.stop.Count != in_result.symbols.Count)
            {
            }

            // ランプの位置情報正規化
            List<bool> lightList = new List<bool>(new bool[9]); // 正規化の変換テーブル（ランプのない位置情報は無視する）
            // positions lists the indices of the nine cells whose lamps are lit. For example,
            // positions {0, 4} marks cells 0 and 4 true and leaves the other seven false.
            foreach (var pos in in_result.positions)
            {
                // 範囲外の指定はエラー
                if (pos >= 0 && pos >= lightList.Count)
                {
                }

                lightList[pos] = true;
            }

            // ジョーカー結果変換
            SlotDefines.JokerResult joker = ConvertFunctions.SlotSymbolToJokerResullt(in_result.symbols[4]);


            //各リール図柄リスト情報の作成
            List<ReelResult> reelResultList = new List<ReelResult>();
            // Builds one ReelResult per stop entry, pairing stop index i with symbols[i] converted
            // to a SymbolID and with lightList[i]. The centre entry, symbols[4], also decides the
            // joker result above.
            for (int i = 0; i < in_result.stop.Count; ++i)
            {
                reelResultList.Add(new ReelResult(in_result.stop[i],
                                                                            ConvertFunctions.SlotSymbolToSymbolID(in_result.symbols[i]),
                                                                            lightList[i]));
            }
            // 各ライン賞結果リスト情報の作成
            List<LineResult> lineResultList = new List<LineResult>();
            {
                // Holds one flag per UnitLine value, and each index in lines sets its flag, so a
                // repeated index changes nothing. The LineResult list gets exactly one entry per
                // UnitLine value, in enum order.
                bool[] resultList = new bool[Enum.GetValues(typeof(SlotDefines.UnitLine)).Length];
                foreach (var line in in_result.lines)
                {
                    resultList[line] = true;
                }

                foreach (var line in resultList)
                {
                    lineResultList.Add(new LineResult(line));
                }
            }

            // Status生成
            Defines.Fundage fundage = new Defines.Fundage(in_result.mjchip, in_result.gold, in_result.cchip);
            // PlayerStatus is replaced by a new object built from the three currency amounts, the
            // level and the win. Callers that need the old values must capture them before calling
            // this method.
            m_general_status.PlayerStatus = new Defines.CasinoPlayerStatus(fundage, in_result.level, in_result.win);

            // 結果生成
            if (m_general_status.Config.Rule == MJM.Casino.SlotRule.TimeToSpinRush)
            {
                // 大目に見て、タイトルチェック
                if (in_result.chance == CasinoAPI.ChanceZoneLevel.None)
                {
                    // とりあえずハードコードで対応。。。
                    m_parent.CommonDisp.CreateTitle("TIME_TO_SPIN_R");
                }
                else
                {
                    // とりあえずハードコードで対応。。。
                    m_parent.CommonDisp.CreateTitle("TITLE_CHANCE");

                }
                // ついでにチャンス背景の着せ替え
                m_parent.changeChanceZoneSkin(in_result.chance);
            }
            // AfterFundage is taken from the new PlayerStatus. AfterWinNum, the jackpot flag and
            // the free-spin count come straight from the API result.
            m_general_status.LatestResult_MainMode = new SpinResult_MainMode(new SpinResult3x3(reelResultList, lineResultList), joker, m_general_status.PlayerStatus.CurrentFundage, in_result.win, in_result.jackpot, in_result.nb_free);

            // Turn遷移
            m_general_status.NextNextSequence = ConvertFunctions.GetHeadSequence(in_result.next_mode, false);
        }

        /// <summary>
        /// デモに必要な情報を通信結果から作ってあげて、次回に備える
        /// </summary>
        /// <param name="result"></param>
        private void updateExpectaionEffect(CasinoAPI.spGameResult in_result)
        {
            // THESルール
            if (m_general_status.Config.Rule == MJM.Casino.SlotRule.TimeToSpinRush)
            {
                // Under TimeToSpinRush, a Blue or Purple zone that differs from the stored
                // ZoneLevel requests a vibration only. The same zone as before does nothing, and
                // any other zone runs the sound lottery. ZoneLevel is then overwritten, so the
                // next result compares against this one. For example, stored Blue with new Purple
                // vibrates, stored Purple with new Purple is silent, and new None tries the sound.
                bool is_demo1 = false;
                bool is_demo2 = true;

                // 前回のゾーンが高異常で、今回と違う時
                if (in_result.chance == CasinoAPI.ChanceZoneLevel.Blue || in_result.chance == CasinoAPI.ChanceZoneLevel.Purple)
                {
                    if (m_general_status.LatestResult_MainMode != null && m_general_status.ZoneLevel != in_result.chance)
                    {
                        is_demo1 = true;
                    }
                    else
                    {
                        is_demo2 = false;
                    }
                }

                if (is_demo1)
                {
                    // 演出達
                    MJM.Device.VibrateUtil.RequestVibration(MJM.Device.VibrateUtil.Level.LOW, 0);
                }
                else if (is_demo2)
                {
                    // 出目演出
                    PlayExpectationEffectSE(in_result);
                }

                // 最新結果とチャンスゾーンを上書きしておく
                m_general_status.ZoneLevel = in_result.chance;

            }
            //　デビルルール
            if (m_general_status.Config.Rule == MJM.Casino.SlotRule.TimeToSpinExtreme)
            {
                // Under TimeToSpinExtreme the sound lottery always runs, with no zone comparison.
                PlayExpectationEffectSE(in_result);

            }
        }

        /// <summary>
        /// Only a result whose win is above zero can play the sound. The chance is 40 percent when
        /// the centre symbol is a joker or a clock success, 25 percent when win is at least twice
        /// BaseBet, and 12.5 percent otherwise. For example, BaseBet 10 and win 30 with any other
        /// centre symbol tests rand &lt;= 0.25.
        /// </summary>
        private void PlayExpectationEffectSE(CasinoAPI.spGameResult in_result)
        {
            if (in_result.win > 0)
            {
                // 枚数補正付き判定に引っかかったら鳴らす
                float rand = UnityEngine.Random.Range(0.0f, 1.0f);
                bool answer = false;
                if (in_result.symbols[4] == CasinoAPI.SlotSymbol.SYMBOL_JOKER || in_result.symbols[4] == CasinoAPI.SlotSymbol.SYMBOL_CLOCK_SUCCESS)
                {
                    answer = rand <= 0.4f ? true : false;
                }
                else if (in_result.win >= (m_general_status.Config.Bet.BaseBet * 2))
                {
                    answer = rand <= 0.25f ? true : false;
                }
                else
                {
                    answer = rand <= 0.125f ? true : false;
                }

                if (answer)
                {
                    // On a hit, the sound and a low vibration are requested together. The sound's
                    // completion callback does nothing.
                    SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_SE_DOUBLE_JOKER, SoundManager.SourceCategory.SE_2D, 0, () =>
                    {
                        // NOP : 他特になし
                    });
                    MJM.Device.VibrateUtil.RequestVibration(MJM.Device.VibrateUtil.Level.LOW, 0);
                }


            }
        }
    }
}
