/*
 * Shared payout flow for the collect steps. A subclass calls base.OnEntry, which shows the win and
 * creates a timeout tracker, and then calls startCollectTask. The coroutine waits for the collect
 * result, stores the returned fundage and level, and counts the payout up on screen, which a touch
 * can skip. It then requests a level-up demo if the level changed, reports the status, clears the
 * win and sets TTS_Attract as the next step. Dispose stops the coroutine and removes the skip mask
 * and the count-up sound.
 */
namespace CasinoDisp.Slot
{
    using System.Collections;
    using Casino;
    using BribeVex;
    using UnityEngine;

    public class TTS_CollectBase : SlotSubSequenceBase
    {
        protected TTS_GeneralStatus m_general_status;

        /// <summary>
        /// Created in OnEntry, so startCollectTask must come after base.OnEntry, or the polling
        /// loop has no tracker.
        /// </summary>
        private CasinoAPI.CheckTimeout checkTimeout;
        private Coroutine m_collect_task;

        public TTS_CollectBase(SlotDispBase in_parent, TTS_GeneralStatus in_general_status) : base(in_parent)
        {
            m_general_status = in_general_status;
        }

        public override void OnEntry()
        {
            m_parent.SetWinNum(m_general_status.PlayerStatus.WinNum);
            checkTimeout = new CasinoAPI.CheckTimeout();
        }

        protected void startCollectTask()
        {
            // The handle is kept so that Dispose can stop the coroutine if the step ends early.
            m_collect_task = CoroutineBeh.StartCoroutine(collectBaseTask());
        }

        private IEnumerator collectBaseTask()
        {
            // Win, chips and level are captured before the result overwrites PlayerStatus. The
            // count-up starts from the old chip count, and a level-up is found by comparing
            // against the old level.
            int win_num = m_general_status.PlayerStatus.WinNum;
            int old_chip = m_general_status.PlayerStatus.CurrentFundage.MjChip;
            int old_level = m_general_status.PlayerStatus.CasinoLevel;

            //配当金受け取り
            {
                var casino = GlobalSceneManager.GetCasinoAPI();

                var result = casino.GetSpCollectResult();
                // If the result is not ready, a busy indicator is reserved and the result is
                // polled each frame. On timeout the parent's timeout action runs and the coroutine
                // ends without setting m_next_seq.
                if (result == null)
                {
                    m_parent.ReserveDispBusyAuth();
                    while (true)
                    {
                        result = casino.GetSpCollectResult();
                        if (result != null)
                            break;

                        if (checkTimeout.IsTimeout())
                        {
                            m_parent.ExecTimeoutAction();
                            yield break;
                        }

                        yield return new WaitForEndOfFrame();
                    }
                    m_parent.CancelDispBusyAuth();
                }

                // NOTE: fundage は結果で差し戻される
                {
                    // The new status takes fundage and level from the result but keeps the current
                    // win count, which is reset only after the count-up.
                    var from = m_general_status.PlayerStatus;
                    var item = new Defines.CasinoPlayerStatus(
                            new Defines.Fundage(result.mjchip, result.gold, result.cchip),
                            result.level,
                            from.WinNum
                    );

                    m_general_status.PlayerStatus = item;
                }

                // 確認用
                var diff = m_general_status.PlayerStatus.CurrentFundage.MjChip - old_chip;
                if (diff != win_num)
                {
                }
            }

            // The paid display starts at 0 before counting begins.
            m_parent.SetPaidNumDisp("0");

            // 精算演出
            bool is_skip = false;
            // Both the count-up speed and the sound depend on the size of the win.
            float countup_speed = Functions.GetCollectSpeedPerSecond(win_num);
            Functions.RequestCoinCountUpSE(win_num);

            // A touch only sets the flag; on the next frame the count jumps to the full win.
            Casino.Functions.CreateSkipTouchMask(() =>
            {
                is_skip = true;
            });

            var current_fundage = m_general_status.PlayerStatus.CurrentFundage;

            float paid_float = 0f;
            // Each frame adds speed times frame time, capped at win_num. Example: a win of 100 at
            // 200 per second with 0.1 s frames shows 20, 40, 60, 80, 100, and the chip display is
            // the ceiling of the old chips plus that value. A win of 0 still waits one frame,
            // because the test comes after the body.
            do
            {
                yield return new WaitForEndOfFrame();

                if (is_skip)
                {
                    paid_float = win_num;
                }
                else
                {
                    paid_float = Mathf.Min(win_num, paid_float + (countup_speed * Time.deltaTime));
                }

                m_parent.SetPaidNumDisp(Mathf.CeilToInt(paid_float).ToString());

                int chip = Mathf.CeilToInt(old_chip + paid_float);
                m_parent.CommonDisp.OverwriteFundage(new Defines.Fundage(
                        chip,
                        current_fundage.Gold,
                        current_fundage.CasinoChip));
            } while (paid_float < win_num);

            // WebのAPIから返ってきた値をセット
            m_parent.CommonDisp.OverwriteFundage(m_general_status.PlayerStatus.CurrentFundage);

            // By this point the counted-up display has been replaced with the result's fundage;
            // the count-up sound stops here.
            Functions.StopCoinCountUpSE();

            {
                // レベルアップ演出出来るならばリクエストする
                if (m_general_status.PlayerStatus.CasinoLevel != old_level)
                {
                    m_parent.CommonDisp.RequestLevelUpDemo(m_general_status.PlayerStatus.CasinoLevel);
                }
            }

            // The status is reported while the win count is still set; it is set to zero only
            // afterwards.
            m_parent.ExecSessionDataUpdateAction(m_general_status.PlayerStatus);

            if (!is_skip)
            {
                // A quarter-second pause follows a count-up that ran in full; after a skip the
                // flow moves on at once.
                yield return new WaitForSeconds(0.25f);
            }

            // 勝ちメダルの数をリセットする
            {
                var from = m_general_status.PlayerStatus;
                var item = new Defines.CasinoPlayerStatus(
                        from.CurrentFundage,
                        from.CasinoLevel,
                        0
                );

                m_general_status.PlayerStatus = item;
            }

            // The next step is set only after the win is cleared, so TTS_Attract starts with a
            // zero win.
            m_next_seq = new TTS_Attract(m_parent, m_general_status);
            m_collect_task = null;
        }

        public override void Dispose()
        {
            if (m_collect_task != null)
            {
                CoroutineBeh.StopCoroutine(m_collect_task);
                m_collect_task = null;
            }

            // The skip mask and sound are cleared here even when the coroutine finished normally,
            // because the coroutine itself never removes the mask.
            Casino.Functions.DisposeSkipTouchMask();
            Functions.StopCoinCountUpSE();
        }
    }
}
