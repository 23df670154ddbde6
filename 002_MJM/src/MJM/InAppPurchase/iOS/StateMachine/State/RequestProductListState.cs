/*
 * First state of the purchase machine: on entry it starts a coroutine that waits until online,
 * requests the product list from the application server and retries within growing time windows.
 * The server callback only records the outcome in currentStatus and products; the coroutine reads
 * them and posts either ProductListRequestCompletedEvent with the IDs or DefaultErrorEvent. On
 * exit with the completion event, the received IDs replace those registered in
 * InAppPurchaseManager.
 */
using MJM.InAppPurchase.iOS.StateMachine.Event;
using MJM.InAppPurchase.iOS.StateMachine.Util;
using MJM.Network;
using MJM.Network.Payment;
using Prj.StateMachine.Event;
using Prj.StateMachine.State;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using UnityEngine;

namespace MJM.InAppPurchase.iOS.StateMachine.State
{
    /// <summary>
    /// 商品リスト取得するステート
    /// </summary>
    internal class RequestProductListState : StateBase<PurchaseStateMachine>
    {
        private enum Status
        {
            /// <summary>
            /// Unknown means no answer has arrived yet.
            /// </summary>
            Unknown,
            Completed,
            Failed
        }

        /// <summary>
        /// Set on entry, since the coroutine and OnExit post events through it.
        /// </summary>
        private PurchaseStateMachine psm;
        private Status currentStatus = Status.Unknown;
        private ProductID[] products;

        public RequestProductListState() : base() { }

        public override void OnEntry(IEvent e, PurchaseStateMachine machine)
        {
            psm = machine;
            IAPLog.Write("商品リストの取得状態：取得開始");
            GlobalSceneManager.StartGlobalCoroutine(requestTask());
        }

        public override void OnExit(IEvent e, PurchaseStateMachine machine)
        {
            ProductListRequestCompletedEvent completedEvent = e as ProductListRequestCompletedEvent;

            // Leaving on DefaultErrorEvent needs nothing; any other unexpected event posts a
            // DefaultErrorEvent of its own, naming both types.
            if (completedEvent == null)
            {
                if(e as DefaultErrorEvent != null)
                {
                    return;
                }

                string msg = string.Format("{0} : I don't know what to do for {1} event.", GetType().Name, e.GetType().Name);
                psm.ProcessEvent(new DefaultErrorEvent() { Message = msg });
                return;
            }

			// Clearing first leaves the manager and plugin with exactly the received list;
			// duplicates in it are skipped by AddProductID.
			InAppPurchaseManager.ClearProductIDs();
			foreach (ProductID productID in completedEvent.ProductIDs)
			{
				InAppPurchaseManager.AddProductID(productID);
			}
        }

        #region Task

        private void onReceive(bool succes, HttpStatusCode statusCode, ProductID[] products)
        {
            // Success stores the products and marks Completed; failure marks Failed. It may fire
            // after its window has timed out, and the coroutine still picks it up.
            if (succes)
            {
                this.products = products;
                this.currentStatus = Status.Completed;
            }
            else
            {
                this.currentStatus = Status.Failed;
            }
        }

        private IEnumerator requestTask()
        {
            while (true)
            {
                // Polls Settings.IsOnline every frame; nothing is sent until it is true.
                if (Settings.IsOnline)
                {
                    break;
                }
                yield return null;
            }
            IAPLog.Write("商品リストの取得状態：取得リクエストを送信！");
            ApplicationServerAPI.RequestProductList(onReceive);
            // Five waiting windows of 6, 12, 24, 48 and 60 seconds: the first covers the initial
            // request and each later one a retry, so at most five requests go out over about 150
            // seconds.
            var retryTimeSpans = new Queue<TimeSpan>(new TimeSpan[] { new TimeSpan(0, 0, 6), new TimeSpan(0, 0, 12), new TimeSpan(0, 0, 24), new TimeSpan(0, 0, 48), new TimeSpan(0, 1, 0) });
            while (retryTimeSpans.Count > 0)
            {
                var span = retryTimeSpans.Dequeue();
                var now = DateTime.Now;
                // Ends early as soon as any answer arrives.
                while (this.currentStatus == Status.Unknown && DateTime.Now - now < span)
                {
                    yield return new WaitForEndOfFrame();
                }

                if (this.currentStatus != Status.Completed)
                {
                    IAPLog.Write("商品リストの取得状態：レスポンス受信{0}...", this.currentStatus == Status.Failed ? "失敗" : "タイムアウト");
                    if (retryTimeSpans.Count > 0)
                    {
                        var pastTime = DateTime.Now - now;
                        // A quick failure waits out the rest of its window, e.g. a failure after 2
                        // s of the 12 s window waits 10 s more, so retries keep the window
                        // spacing.
                        if (pastTime < span)
                        {
                            IAPLog.Write("商品リストの取得状態：{0}秒後に取得リクエストをリトライ",(span - pastTime).TotalSeconds);
                            yield return new WaitForSeconds((float)(span - pastTime).TotalSeconds);
                        }

                        // The retry number is 5 minus the windows left: after the first window 4
                        // remain, giving retry 1.
                        IAPLog.Write("商品リストの取得状態：取得リクエストを送信(リトライ{0}回目)", 5 - retryTimeSpans.Count);
                        // Only Failed is reset; after a timeout the status stays Unknown, so an
                        // answer to the older request can still complete the next window.
                        if (this.currentStatus == Status.Failed)
                        {
                            this.currentStatus = Status.Unknown;
                        }
                        ApplicationServerAPI.RequestProductList(onReceive);
                    }
                    else
                    {
                        IAPLog.Write("商品リストの取得状態：商品リストの取得を諦めた…");
                    }
                }
                else
                {
                    IAPLog.Write("商品リストの取得状態：レスポンス受信成功！");
                    break;
                }
            }

            // Completed posts the IDs; Unknown, when every window timed out, or Failed, when the
            // last answer was a failure, posts DefaultErrorEvent with that status in the message.
            switch (this.currentStatus)
            {
                case Status.Completed:
                    psm.ProcessEvent(new ProductListRequestCompletedEvent() { ProductIDs = this.products });
                    break;
                case Status.Unknown:
                    {
                        psm.ProcessEvent(new DefaultErrorEvent() { Message = string.Format("{0} : requestTask ({1})", GetType().Name,currentStatus) });
                    }
                    break;
                case Status.Failed:
                    {
                        psm.ProcessEvent(new DefaultErrorEvent() { Message = string.Format("{0} : requestTask ({1})", GetType().Name,currentStatus) });
                    }
                    break;
                default:
                    {
                        psm.ProcessEvent(new DefaultErrorEvent() { Message = string.Format("{0} : requestTask Unknown status!", GetType().Name) });
                    }
                    break;
            }
        }
        #endregion
    }
}
