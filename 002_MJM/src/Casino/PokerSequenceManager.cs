/*
 * Poker-side sequence manager. start calls the base start and then launches a coroutine through
 * CoroutineBeh. That coroutine polls once per frame until the inherited IsInitTaskFinished turns
 * true, then raises IsAllInitTaskFinished so callers know both stages are done. onDestroy stops
 * that coroutine if it is still pending before handing over to the base teardown.
 */
using System.Collections;
using CasinoDisp.Card.Poker;
using MJM.Casino;
using TouchWrapper;
using UnityEngine;

namespace Casino
{
    internal abstract class PokerSequenceManager : CasinoSequenceManager
    {
        protected PokerSequenceManager()
        {
        }
        #region Variables

        private Coroutine m_init_task;
        private bool isAllInitTaskFinished = false;
        public bool IsAllInitTaskFinished
        {
            get { return this.isAllInitTaskFinished; }
        }
        #endregion /Variables
        #region Methods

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

            this.isAllInitTaskFinished = true;

            // Clearing the handle lets onDestroy skip stopping a coroutine that has already ended.
            m_init_task = null;
            yield break;
        }

        protected override void onDestroy()
        {
            #region 予約を破棄する
            if (m_init_task != null)
            {
                CoroutineBeh.StopCoroutine(m_init_task);
                m_init_task = null;
            }
            #endregion /予約を破棄する
            
            base.onDestroy();
        }
        #endregion /Methods
    }
}
