/*
 * Asks the store plugin for product info and turns the outcome into a machine event. OnEntry
 * resets the status and starts a global coroutine, which registers two handlers with
 * InAppPurchaseManager, sends the request, and checks each frame for the status those handlers
 * set. It waits through five growing windows of 6, 12, 24, 48 and 60 seconds. After a failure or
 * timeout with windows left, it waits out the rest of the window, cancels the request and sends it
 * again. A completed response sends ProductInfoListRequestCompletedEvent with the products; any
 * other outcome sends DefaultErrorEvent with the last status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MJM.InAppPurchase.iOS.StateMachine.Event;
using MJM.InAppPurchase.iOS.StateMachine.Util;
using Prj.StateMachine.Event;
using Prj.StateMachine.State;
using UnityEngine;

namespace MJM.InAppPurchase.iOS.StateMachine.State
{
    class RequestProductsInfoState : StateBase<PurchaseStateMachine>
    {
        private PurchaseStateMachine psm;

        enum Status
        {
            Unknown,
            Completed,
            Failed
        }
        /// <summary>
        /// 0 is Status.Unknown. The handlers set this field from plugin callbacks, and requestTask
        /// reads it each frame.
        /// </summary>
        Status currentStatus = 0;
        ProductInfo[] products = null;
        void productsRequestCompletedEventHandler(ProductInfo[] products)
        {
            currentStatus = Status.Completed;
            this.products = products;
        }
        void productsRequestInvalidEventHandler()
        {
            currentStatus = Status.Failed;
        }

		// Use this for stateMachine initialization
		public override void OnEntry(IEvent e, PurchaseStateMachine machine)
		{
            // The status is reset on every entry so that a result from an earlier visit does not
            // end the wait at once.
            currentStatus = Status.Unknown;
            psm = machine;
            IAPLog.Write("商品リストの情報取得状態：取得開始");
            GlobalSceneManager.StartGlobalCoroutine(requestTask());
        }
        IEnumerator requestTask()
        {
            //イベントを登録
            InAppPurchaseManager.AddProductsRequestCompletedEventHandler(productsRequestCompletedEventHandler);
            InAppPurchaseManager.AddProductsRequestInvalidEventHandler(productsRequestInvalidEventHandler);

            IAPLog.Write("商品リストの情報取得状態：プロダクト情報をiTunesStoreにリクエスト");
            psm.Plugin.RequestProductsInfo();


            Queue<TimeSpan> retryTimeSpans = new Queue<TimeSpan>(new TimeSpan[]{
                new TimeSpan(0, 0, 6),
                new TimeSpan(0, 0, 12),
                new TimeSpan(0, 0, 24),
                new TimeSpan(0, 0, 48),
                new TimeSpan(0, 1, 0)
            });
            while (retryTimeSpans.Count > 0)
            {
                TimeSpan span = retryTimeSpans.Dequeue();
                DateTime startTime = DateTime.Now;

                // 指定した待ち時間が過ぎるまでループ
                while (currentStatus == Status.Unknown && (DateTime.Now - startTime) < span)
                {
                    // 1フレーム待つ
                    yield return new WaitForEndOfFrame();
                }

                if (currentStatus != Status.Completed)
                {
                    IAPLog.Write("商品リストの情報取得状態：レスポンス受信{0}...", currentStatus == Status.Failed ? "失敗" : "タイムアウト");
                    if (0 < retryTimeSpans.Count)
                    {
                        // プロダクト情報のリクエストがより増したら、再リクエストする
                        TimeSpan pastTime = DateTime.Now - startTime;
                        // A Failed reply can arrive before the window ends; the rest of the window
                        // is then waited out to keep the schedule. For example, a failure after 2
                        // s in the 6 s window waits 4 s more.
                        if (pastTime<span)
                        {
                            IAPLog.Write("商品リストの情報取得状態：{0}秒後に取得リクエストをリトライ", (span - pastTime).TotalSeconds);
                            yield return new WaitForSeconds((float)(span - pastTime).TotalSeconds);
                        }

                        // Count is read after Dequeue: after the first window 4 remain, so this
                        // logs retry 1, and after the fourth window it logs retry 4. The fifth
                        // window has no retry, so there are at most five requests.
                        IAPLog.Write("商品リストの情報取得状態：取得リクエストを送信(リトライ{0}回目)", 5 - retryTimeSpans.Count);
                        // The pending request is cancelled and the status reset before the new
                        // request, so the next window waits only for this attempt's reply.
                        psm.Plugin.CancelRequestProductsInfo();
                        currentStatus = Status.Unknown;
                        psm.Plugin.RequestProductsInfo();
                    }
                    else
                    {
                        IAPLog.Write("商品リストの情報取得状態：商品リストの情報取得を諦めた…");
                    }
                }
                else
                {
                    // レスポンスが帰ってきたならチェックをやめる
                    IAPLog.Write("商品リストの情報取得状態：レスポンス受信成功！");
                    break;
                }

            }


            // Unknown here means the last window timed out, and Failed means the last reply was
            // invalid; both go to the error state.
            switch (currentStatus)
            {
                case Status.Completed:
                    psm.ProcessEvent(new ProductInfoListRequestCompletedEvent()
                    {
                        Products = products
                    });
                    break;
                case Status.Unknown:
                case Status.Failed:
                    psm.ProcessEvent(new DefaultErrorEvent()
                    {
                        Message = string.Format("{0} : failed. ({1})", this.GetType().Name, currentStatus)
                    });
                    break;

                default:
                    psm.ProcessEvent(new DefaultErrorEvent()
                    {
                        Message = string.Format("{0} : Unknown status!", this.GetType().Name)
                    });
                    break;
            }
        }
	}
}
