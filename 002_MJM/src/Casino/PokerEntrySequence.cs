/*
 * Bootstraps a poker session. OnEntry starts a coroutine that waits until the parent poker manager
 * reports that all init tasks are finished. It then builds the player status, the rule and bet
 * config, and the display base from the parent's session data. After that it chooses the following
 * sequence from the casino API's recovery mode: it resumes in the main game or double-up when one
 * is reported and falls back to attract mode otherwise. The sequence counts as finished only once
 * the coroutine has set next, and OnExit stops the coroutine if it is still running.
 */
using System.Collections;
using BribeVex;
using MJM.Sequence;
using UnityEngine;

using Casino;

namespace Casino
{
    /// <summary>
    /// ポーカー用のシーケンス
    /// </summary>
    class PokerEntrySequence : CasinoPlaySequenceBase
    {
        /// <summary>
        /// Stays null until the polling coroutine reaches its end; assigning it is what makes
        /// IsFinish_Derived report this sequence as finished.
        /// </summary>
        SequenceBase<CasinoSequenceManager> next;

        int m_bet;

        /// <summary>
        /// Uses an as cast, so it returns null when parent is not a PokerSequenceManager.
        /// </summary>
        PokerSequenceManager parent_as_poker_manager { get { return parent as PokerSequenceManager; } }

        /// <summary>
        /// コントラクタ
        /// </summary>
        /// <param name="bet">今回のベット</param>
        /// <param name="parent">親マネージャ</param>
        public PokerEntrySequence(int bet, PokerSequenceManager parent)
            : base(parent)
        {
            // Goes into the config's BetParam alongside the session's win limit and double-up
            // limit.
            m_bet = bet;
        }
      
        public override SequenceBase<CasinoSequenceManager> CreateNextSequence_Derived()
        {
            return next;
        }

        public override bool IsFinish_Derived()
        {
            return next != null;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            // The coroutine handle is kept so OnExit can stop it if the sequence is left before
            // the coroutine completes.
            m_casino_session_data_polling_task = CoroutineBeh.StartCoroutine(casinoSessionDataPollingTask());
        }

        Coroutine m_casino_session_data_polling_task;

        /// <summary>
        /// 各Miscの初期化が終わるまで待機するタスク
        /// </summary>
        /// <returns></returns>
        IEnumerator casinoSessionDataPollingTask() {
            // Checks once per frame at end of frame; session data is read only after this loop
            // exits, so nothing below runs before the manager's init tasks are done.
            while(! parent_as_poker_manager.IsAllInitTaskFinished) {
                yield return new WaitForEndOfFrame();
            }
            CasinoAPI.spSessionData sessionData = parent.MySpSessionData;


            // ステータスの作成
            CasinoDisp.Defines.CasinoPlayerStatus player_status = new CasinoDisp.Defines.CasinoPlayerStatus(
                new CasinoDisp.Defines.Fundage(sessionData.mjchip, sessionData.gold, sessionData.cchip),
                sessionData.level,
                sessionData.win
                );
            // Rule and bet settings; the display base below is built from the same game rule, cast
            // to PokerRule.
            CasinoDisp.Card.Poker.PokerConfig config = new CasinoDisp.Card.Poker.PokerConfig(
                (MJM.Casino.PokerRule)parent.GameRule.Rule,
                new CasinoDisp.Card.Poker.PokerConfig.BetParam(sessionData.winLimit, sessionData.doubleupLimit, m_bet)
                );
            CasinoDisp.Card.Poker.PokerDispBase disp_base = new CasinoDisp.Card.Poker.PokerDispBase(
                parent.CasinoCommonDisp,
                player_status,
                (MJM.Casino.PokerRule)parent_as_poker_manager.GameRule.Rule
                );
            // 念のため、DispBaseの初期化が終わるまで待つ
            while(! disp_base.IsInitTaskEnd) {
                // General status is built only after the display base reports its own init task
                // ended, because the status takes the display base as an argument.
                yield return new WaitForEndOfFrame();
            }
            CasinoDisp.Card.Poker.PokerGeneralStatus general_status = new CasinoDisp.Card.Poker.PokerGeneralStatus(config, player_status, disp_base);

            // 終了処理を登録
            parent.SetExitAction(
                delegate()
                {
                    // Runs as the parent's exit action and disposes the display base created in
                    // this coroutine.
                    if (disp_base != null)
                        disp_base.Dispose();
                }
            );

            {
                var api = GlobalSceneManager.GetCasinoAPI();
                var target = api.GetSpRecoveryMode();
                // When there is no recovery record, or the mode is anything other than the four
                // listed, next stays null and the check below picks attract mode.
                if (target != null)     //NULL(0)チェック
                {
                    switch ((CasinoAPI.PokerRecoveryMode)target.mode)
                    {
                        // Both main-game recovery modes, deal and result, resume in the main game
                        // sequence.
                        case CasinoAPI.PokerRecoveryMode.MainDeal:
                        case CasinoAPI.PokerRecoveryMode.MainResult:
                            next = new PokerMainGameSequence(general_status, parent_as_poker_manager);
                            break;
                        // Both double-up recovery modes resume in the double-up sequence with the
                        // freshly built status.
                        case CasinoAPI.PokerRecoveryMode.DoubleDeal:
                        case CasinoAPI.PokerRecoveryMode.DoubleResult:
                            next = new PokerDoubleUpSequence(general_status, parent_as_poker_manager);
                            break;
                        default:
                            break;
                    }
                }
            }

            // デフォルトはアトラクトモード
            if(next == null)
                next = new PokerAttractSequence(general_status, parent_as_poker_manager);            

            // 最後にポーリングルーチンの参照を削除
            m_casino_session_data_polling_task = null;
        }

        public override void OnExit()
        {
            // The coroutine clears this field as its last step, so it is non-null here only while
            // the coroutine has not yet chosen next.
            if (m_casino_session_data_polling_task != null)
            {
                CoroutineBeh.StopCoroutine(m_casino_session_data_polling_task);
                m_casino_session_data_polling_task = null;
            }

            base.OnExit();
        }

        /// <summary>
        /// 生成メソッド
        /// </summary>
        /// <returns></returns>
        public static SequenceBase<CasinoSequenceManager> Create(int bet, PokerSequenceManager manager)
        {
            // Factory that wraps the constructor and takes the bet for this round.
            return new PokerEntrySequence(bet,manager);
        }
    }
}
