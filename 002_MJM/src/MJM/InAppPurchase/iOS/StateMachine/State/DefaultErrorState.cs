/*
 * Waits for a while after an error and then restarts the purchase system. OnEntry stores the
 * machine and takes the delay from the entering DefaultErrorEvent, or uses 30 seconds if the event
 * is of another type. It logs any message and starts a global coroutine. That coroutine sleeps for
 * the delay and then sends a RestartEvent to the stored machine.
 */
using MJM.InAppPurchase.iOS.StateMachine.Event;
using MJM.InAppPurchase.iOS.StateMachine.Util;
using Prj.StateMachine.Event;
using Prj.StateMachine.State;
using UnityEngine;

namespace MJM.InAppPurchase.iOS.StateMachine.State
{
    class DefaultErrorState : IState<PurchaseStateMachine>
    {
        private PurchaseStateMachine psm;
        private float waitForRestartSec;

		// Use this for stateMachine initialization
		public void OnEntry(IEvent e, PurchaseStateMachine sm)
		{
            IAPLog.Write("エラー状態：エラー状態開始");
            psm=sm;

            DefaultErrorEvent evt = e as DefaultErrorEvent;
            if (evt == null)
            {
                // Any other entering event gets a 30 second wait, half the DefaultErrorEvent
                // default.
                waitForRestartSec = 30f;
            }
            else
            {
                waitForRestartSec = evt.RestartSecond;
                if(!string.IsNullOrEmpty(evt.Message))
                {
                    IAPLog.Write("エラー状態：エラーメッセージ「{0}」", evt.Message);
                }
            }

            IAPLog.Write("エラー状態：{0}秒後に課金システムを再起動", waitForRestartSec);
			GlobalSceneManager.StartGlobalCoroutine(waitForRestart());
		}

		// Use this for stateMachine end
		public void OnExit(IEvent e, PurchaseStateMachine sm)
		{
		}
		
		System.Collections.IEnumerator waitForRestart()
		{
			// WaitForSeconds counts scaled time, so a time scale of zero holds the restart back.
			yield return new WaitForSeconds(waitForRestartSec);

			IAPLog.Write("エラー状態：課金システムを再起動します");
            if (psm != null)
            {
                psm.ProcessEvent(new RestartEvent());
            }
		}
	}
}
