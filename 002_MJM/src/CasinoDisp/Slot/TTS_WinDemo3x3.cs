/*
 * Shows the win for the latest 3x3 main-mode result and then hands over to the next sequence.
 * OnEntry builds its own reel unit aligned to LatestResult_MainMode and copies AfterWinNum into
 * PlayerStatus. Update blinks the winning cells, shows a jackpot or win message with a jingle, and
 * holds for at least DEMO_MIN_TIME. It then waits until the jingle ends or a tap has occurred. The
 * next sequence is chosen from NextNextSequence, which is consumed by resetting it to NONE.
 */
using UnityEngine;
using AEU = DraveBex;
using FileSets = DraveBex.FileSets;
using DraveBex;
using CasinoSound;

namespace CasinoDisp.Slot
{
    /// <summary>
    /// 通常時3x3システムの当選配当デモ用クラス
    /// </summary>
    public class TTS_WinDemo3x3 : SlotSubSequenceBase
    {
        /// <summary>
        /// Minimum number of seconds the blink stays up before a tap or the end of the jingle can
        /// end it.
        /// </summary>
        private readonly float DEMO_MIN_TIME = 1.5f;

        private ReelUnit3x3 m_reel_unit = null;

        /// <summary>
        /// サブシーケンス用ステート
        /// </summary>
        private enum SubMode
        {
            JUDGE,
            WAIT_BLINK,
            MOVE_NEXT
        }
        private SubMode m_sub_mode;
        private float m_demo_timer = 0.0f;
        /// <summary>
        /// Set by the skip mask's tap callback. It only takes effect once the minimum time has
        /// passed.
        /// </summary>
        private bool m_is_demo_skipped = false;

        private TTS_GeneralStatus m_general_status;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="in_parent"></param>
        public TTS_WinDemo3x3(SlotDispBase in_parent, TTS_GeneralStatus in_general_status)
            : base(in_parent)
        {
            m_general_status = in_general_status;
        }

        /// <summary>
        /// Entry後に呼ばれる
        /// </summary>
        public override void OnEntry()
        {
            // リール用意
            m_reel_unit = new ReelUnit3x3(ReelUnit3x3.Usage.MainMode,
                                                ReelUnit3x3.BgType.MainMode,
                                                m_general_status.Reel,
                                                m_general_status.Config.Bet.BaseBet);
            AEFunctions.SnapToAELayer(m_parent.BaseAuth, "SLOT_9BASE", m_reel_unit.BaseAuth);
            m_reel_unit.StartupReel();
            m_reel_unit.AdjustForResult(m_general_status.LatestResult_MainMode.Spin);

            // ここで払い戻しフラグを折っておきましょ
            Defines.CasinoPlayerStatus oldStatus = m_general_status.PlayerStatus;
            // Only WinNum changes, while fundage and level are carried over from the old status.
            // The new object replaces the old one before SetWinNum reports the value to the
            // parent.
            Defines.CasinoPlayerStatus temp = new Defines.CasinoPlayerStatus(oldStatus.CurrentFundage, oldStatus.CasinoLevel, m_general_status.LatestResult_MainMode.AfterWinNum);
            m_general_status.PlayerStatus = temp;
            m_parent.SetWinNum(m_general_status.PlayerStatus.WinNum); // WinNumが変わった事を伝える（払い戻しと混ぜるから）

            // 初期ステートの設定
            m_sub_mode = SubMode.JUDGE;
        }

        /// <summary>
        /// 毎フレーム呼ばれる
        /// </summary>
        public override void Update()
        {
            SpinResult3x3 resultSpin = m_general_status.LatestResult_MainMode.Spin;
            switch (m_sub_mode)
            {
                // Runs for a single frame: it starts the blink, message and jingle, arms the timer
                // and the skip mask, and moves to WAIT_BLINK.
                case SubMode.JUDGE:
                    //当選配当ビジュアル点灯
                    m_reel_unit.RequestBlink(resultSpin);

                    int win_num = m_general_status.PlayerStatus.WinNum;
                    if (m_general_status.LatestResult_MainMode.IsJackpot)
                    {
                        m_parent.ReplaceMainMessage(AEItemCreator.CreateAEPlayar(FileSets.CASINO.CASINO_SLOT.CompList.TEXT_JACKPOT, AEScreens.User), AEU.WrapMode.Loop);
                    }
                    else
                    {
                        m_parent.ReplaceMainMessage(AEItemCreator.CreateAEPlayar(FileSets.CASINO.CASINO_SLOT.CompList.TEXT_WIN_WIN_WIN, AEScreens.User), AEU.WrapMode.Loop);
                    }
                    // 当選結果の当選サウンド
                    Casino.Functions.RequestWinJingle(win_num, m_general_status.LatestResult_MainMode.IsJackpot);

                    m_demo_timer = DEMO_MIN_TIME;
                    m_sub_mode = SubMode.WAIT_BLINK;


                    // スキップするための透明マスク(点灯時間が長くて戦略性が生まれる場合があるので、１秒未満では取れないようにしたい)
                    Casino.Functions.CreateSkipTouchMask(() =>
                    {
                        m_is_demo_skipped = true;
                    });

                    break;
                case SubMode.WAIT_BLINK:
                    // 点灯時間を制限する
                    m_demo_timer -= Time.deltaTime;
                    if (m_demo_timer > 0)
                    {
                        break;
                    }
                    // After the minimum time, the demo ends if the player has tapped at any point
                    // or the jingle is no longer playing; otherwise it stays here. For example, a
                    // tap at 0.5 seconds ends it at 1.5 seconds.
                    if (m_is_demo_skipped || !Casino.Functions.IsWinJingleBusy)
                    {
                        m_reel_unit.StopBlink();

                        // スキップする透明マスクを消す
                        Casino.Functions.DisposeSkipTouchMask();

                        // 次のステートへ
                        m_sub_mode = SubMode.MOVE_NEXT;
                    }
                    break;

                case SubMode.MOVE_NEXT:
                    // 次回シーケンスを確認して飛ぶだけ
                    TTS_GeneralStatus.SlotSequence tmp = m_general_status.NextNextSequence;
                    // NextNextSequence is cleared before routing. A later frame in this state
                    // therefore reads NONE and leaves m_next_seq as it was already set.
                    m_general_status.NextNextSequence = TTS_GeneralStatus.SlotSequence.NONE;
                    switch (tmp)
                    {
                        case TTS_GeneralStatus.SlotSequence.COLLECT:
                            // 払いだしへ
                            m_next_seq = new TTS_Collect3x3(m_parent, m_general_status);

                            break;
                        case TTS_GeneralStatus.SlotSequence.DOUBLE_UP:
                            // ダブルアップ演出へ
                            m_next_seq = new TTS_DoubleUp(m_parent, m_general_status);
                            break;
                        case TTS_GeneralStatus.SlotSequence.FREE_SPIN:
                            // フリースピンへ
                            m_next_seq = new TTS_FreeSpin(m_parent, m_general_status);
                            break;
                        case TTS_GeneralStatus.SlotSequence.ATTRACT:
                            m_next_seq = new TTS_Attract(m_parent, m_general_status);
                            break;
                        default:
                            break;
                    }
                    break;
            }
            // リールの動作
            if (m_reel_unit != null)
            {
                m_reel_unit.Update();
            }
        }

        /// <summary>
        /// シーケンスを破棄する前に呼ばれる
        /// </summary>
        public override void Dispose()
        {
            // スキップするための透明マスクを消す
            Casino.Functions.DisposeSkipTouchMask();
            // 突然の終了でサウンドが残ってしまうことがあるので、ここで終了する（同時押しなのでタイミング調整しないとフリーやドーアップで露骨に残るかも）
            Casino.Functions.StopWinJingle();
            // ランプの消去
            m_general_status.Reel.TurnOff();

            // スロットリール処理
            if (m_reel_unit != null)
            {
                // Setting the field to null after Dispose stops Update from driving a disposed
                // reel unit.
                m_reel_unit.Dispose();
                m_reel_unit = null;
            }
        }
    }
}
