/*
 * Entered when the purchase system is ready. If the plugin reports that payments can be made, it
 * only logs. Otherwise, if a purchased transaction is still pending, it sends a DefaultErrorEvent
 * naming this state so the machine starts over. If neither holds, it does nothing.
 */
using MJM.InAppPurchase.iOS.StateMachine.Event;
using MJM.InAppPurchase.iOS.StateMachine.Util;
using Prj.StateMachine.Event;
using Prj.StateMachine.State;

namespace MJM.InAppPurchase.iOS.StateMachine.State
{
    class ReadyForBusinessState : StateBase<PurchaseStateMachine>
    {
        // Use this for stateMachine initialization
        public override void OnEntry(IEvent e, PurchaseStateMachine machine)
        {
            if (machine.Plugin.CanMakePayments())
            {
                IAPLog.Write("営業可能状態：開始");
            }
            else if(InAppPurchaseManager.HasPurchasedTransaction())
            {
                string msg = string.Empty;
                IAPLog.Write("営業可能状態：未完了のトランザクションがあるため最初からやり直す");
                msg = "remain purchased transaction.";

                //エラーイベントを再送し最初からやり直す
                machine.ProcessEvent(new DefaultErrorEvent()
                {
                    Message = string.Format("{0} : {1}", this.GetType().Name, msg)
                });
            }
        }
	}
}
