/*
 * Slot-side sequence manager whose start launches an initialization coroutine. The coroutine waits
 * for the inherited IsInitTaskFinished and logs errors when the session's win or double-up limit
 * reaches 1,000,000. It then polls the casino API each frame for the reel config and the double-up
 * odds, logs any odds entry of 1000 or more, and finally raises IsAllInitTaskFinished. The fetched
 * objects are exposed through SpReelConfig and SpDoubleUPOdds, which stay null until fetched.
 * onDestroy stops the coroutine if its handle is still set.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using MJM.Casino;
using BribeVex;
using Cute;

namespace Casino
{
	internal abstract class SlotSequenceManager : CasinoSequenceManager
	{
        protected SlotSequenceManager()
		{
		}
		#region Variables
		
		private CasinoAPI.spReelConfig reelConfig;
        public CasinoAPI.spReelConfig SpReelConfig { get { return this.reelConfig; } }

        
        private CasinoAPI.spDoubleUPOdds odds;
        public CasinoAPI.spDoubleUPOdds SpDoubleUPOdds { get { return this.odds; } }

		private Coroutine m_init_task;
        public bool IsAllInitTaskFinished { get { return this.isAllInitTaskFinished; } }
        private bool isAllInitTaskFinished = false;
        #endregion /Variables

        protected override void start()
        {
            base.start();
            this.m_init_task = CoroutineBeh.StartCoroutine(this.initTask());
        }

        private IEnumerator initTask()
        {
            while (!IsInitTaskFinished)
            {
                yield return new WaitForEndOfFrame();
            }

            #region DoubleUp倍率表示のための仕掛け
            // These limit checks only write error logs; initialization carries on whatever the
            // values are.
            if (this.sessionData.winLimit >= 1000000)
            {
                UFDebugLog.Print(UFDebugLog.Category.ERROR, UFDebugLog.Level.LARGE,
                    "勝利金超過", "最大賭け数が1,000,000を超えています!");
            }

            if (this.sessionData.doubleupLimit >= 1000000)
            {
                UFDebugLog.Print(UFDebugLog.Category.ERROR, UFDebugLog.Level.LARGE,
                    "バウンス超過", "最大賭け数が1,000,000を超えています!");
            }

            CasinoAPI casino = GlobalSceneManager.GetCasinoAPI();

            #region リソース取得
            {
                // Both fetch loops check the same CheckTimeout instance. When it reports a
                // timeout, IsTimeout is set and the coroutine ends without raising
                // IsAllInitTaskFinished, so that flag stays false.
                CasinoAPI.CheckTimeout checkTimeout = new CasinoAPI.CheckTimeout();
                while ((this.reelConfig = casino.GetSpRellConfig()) == null)
                {
                    if (checkTimeout.IsTimeout())
                    {
                        this.IsTimeout = true;
                        yield break;
                    }
                    yield return new WaitForEndOfFrame();
                }

                while ((this.odds = casino.GetSpDoubleUPOdds()) == null)
                {
                    if (checkTimeout.IsTimeout())
                    {
                        this.IsTimeout = true;
                        yield break;
                    }
                    yield return new WaitForEndOfFrame();
                }
            }
            #endregion /リソース取得

            // Each double-up odds entry is paired with its index, and entries at 1000 or above
            // only produce an error log.
            var enumerate = this.odds.odds.Select((doubleup_odds, idx) => new { doubleup_odds, idx });
            foreach (var elem in enumerate)
            {
                if (elem.doubleup_odds.odds >= 1000) {
                    UFDebugLog.Print(
                        UFDebugLog.Category.ERROR,
                        UFDebugLog.Level.LARGE,
                        @"対戦料が",
                        @"超っています!");
                }
            }
            #endregion /DoubleUp倍率表示のための仕掛け

            // Reached only when both resources were fetched before a timeout.
            isAllInitTaskFinished = true;
        }

        protected override void onDestroy()
        {
            #region 予約を破棄する
            if (this.m_init_task != null)
            {
                CoroutineBeh.StopCoroutine(this.m_init_task);
                this.m_init_task = null;
            }
            #endregion /予約を破棄する
            base.onDestroy();
        }
    }
}
