/*
 * Verifies a purchased store transaction with the application server and then finishes it. The
 * coroutine takes the pending transaction and picks the account ID to credit: first one saved for
 * this transaction, then one reserved at purchase time, then the logged-in session's. It records
 * that pairing in TransactionDataFile so a later retry uses the same ID. It then reads the price,
 * waits up to 30 seconds for a receipt, sends it with the transaction signature, and retries over
 * growing windows until onReceive reports success. On a definite server answer it finishes the
 * transaction, waits for it to clear, deletes the record and reports the result; otherwise it goes
 * to the error state.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Galtavex;
using MJM.InAppPurchase.iOS.Internal;
using MJM.InAppPurchase.iOS.StateMachine.Event;
using MJM.InAppPurchase.iOS.StateMachine.Util;
using MJM.Network;
using MJM.Network.Payment;
using Prj.StateMachine.Event;
using Prj.StateMachine.State;
using UnityEngine;

namespace MJM.InAppPurchase.iOS.StateMachine.State
{
    class RequestVerifyReceipt : StateBase<PurchaseStateMachine>
    {
        private static readonly int CVID = 4018;

        enum Status
        {
            Unknown,
            Completed,
            Failed
        }
        /// <summary>
        /// Written by onReceive and read by requestTask; 0 is Status.Unknown.
        /// </summary>
        Status currentStatus = 0;
        /// <summary>
        /// Starts as NG, so if no reply ever arrives on a fresh instance, the switch at the end
        /// takes the NG branch.
        /// </summary>
        PurchaseStatusCode purchaseStatus = PurchaseStatusCode.NG;
		int totalGold = 0;

        //サーバーにレシートを投げた結果を受け取る
        private void onReceive(bool success, System.Net.HttpStatusCode statusCode, PurchaseStatusCode purchaseStatusCode, int giveGold, int totalGold)
        {
            // 成功だったらステートを変更する
            if (success)
            {
                currentStatus = Status.Completed;
            }
            else
            {
                currentStatus = Status.Failed;
            }

            purchaseStatus = purchaseStatusCode;
            this.totalGold = totalGold;
        }

        public override void OnEntry(IEvent e, PurchaseStateMachine machine)
        {
            IAPLog.Write("アプリサーバへのベリファイ待ち状態：開始");
            GlobalSceneManager.StartGlobalCoroutine(requestTask(machine));
        }
		System.Collections.IEnumerator requestTask(PurchaseStateMachine psm)
		{
            TransactionID? tid = InAppPurchaseManager.GetPurchasedTransaction();
            // With no pending purchased transaction there is nothing to verify, so this goes
            // straight to the error state.
            if (tid == null)
            {
                IAPLog.Write("アプリサーバへのベリファイ待ち状態：トランザクションが取得できないのでベリファイできない");
                psm.ProcessEvent(new DefaultErrorEvent()
                {
                    Message = string.Format("{0} : no transaction!", this.GetType().Name)
                });
                yield break;
            }
            IAPLog.Write("アプリサーバへのベリファイ待ち状態：トランザクションIDは\"{0}\"", tid.Value.ID);
			// The fallback ID is the session's, or empty when there is no session; the data file
			// can override it below.
			string targetMJMID = (NetworkSessionManager.sessionData != null) ? NetworkSessionManager.sessionData.MJMID : string.Empty;

			/*
			* - 起動時に「トランザクション持ってるけどサーバーに記録した情報がない」（過去に行われた未完了トランザクション） 
			* →こっそり完了させる
			* 
			* - 購入に行ったユーザーで情報のチェック（トランザクションはある、MJMIDもある。文字列かチェック
			* トランザクションもMJMIDもないけど、info.datにはある。存在する場合文字列かチェック
			* - 両方ないか文字列じゃなかったらあきらめる
			* 
			* - 購入に行ったユーザーのIDと記録されているIDをチェック
			* 　
			*/

			TransactionDataFile datafile = new TransactionDataFile();
			// Read loads the saved transaction-to-ID pairs and the reserved ID before one is
			// chosen.
			datafile.Read();

			// A saved pairing means this transaction was tried before, so that ID is reused even
			// if a different account is logged in now.
			if (datafile.HasData(tid.Value))
			{
				// トランザクションが取得できて、トランザクションIDとMJMIDが紐付いていたのでこれでいく。
				IAPLog.Write("アプリサーバへのベリファイ待ち状態：このベリファイはリトライのようだ（トランザクションIDがMJM-IDに紐付けて保存されていたので）");
				targetMJMID = datafile[tid.Value];
				if (string.IsNullOrEmpty(targetMJMID))
				{
					IAPLog.Write("アプリサーバへのベリファイ待ち状態：トランザクションIDに紐付いてるMJM-IDが空っぽだったのでエラー状態にする");
					// An empty saved ID can never verify, so the pairing is dropped before
					// erroring, which lets the next attempt choose an ID again.
					datafile.Remove(tid.Value);
					psm.ProcessEvent(new DefaultErrorEvent()
					{
						Message = string.Format("{0} : targetMJMID is empty.", this.GetType().Name)
					});
					yield break;
				}
			}
			else if (!string.IsNullOrEmpty(datafile.ReservedMJMIDForPurchase))
			{
				// 購入前のMJM-IDがとれたので、これでいく
				IAPLog.Write("アプリサーバへのベリファイ待ち状態：購入リクエスト時に保存しておいたMJM-IDを使用");
				targetMJMID = datafile.ReservedMJMIDForPurchase;
				// The reserved ID is moved onto this transaction and cleared, and Write saves
				// that. A later purchase cannot pick it up again, and a retry of this one takes
				// the first branch.
				datafile[tid.Value] = targetMJMID;
				datafile.ReservedMJMIDForPurchase = null;
				datafile.Write();
			}
			else if (!string.IsNullOrEmpty(targetMJMID))
			{
				// セッションがそもそもそのMJM-IDで行われているので弾かれないはず。
				IAPLog.Write("アプリサーバへのベリファイ待ち状態：購入リクエスト時のMJM-IDが不明なのでログイン中のMJM-ID:{0}を使用", targetMJMID);
				// The session ID is saved against the transaction so a retry after a restart or a
				// logout still uses it.
				datafile[tid.Value] = targetMJMID;
				datafile.Write();
			}
			else
			{
				// MJM-IDがわからないのでベリファイできません。。。
				IAPLog.Write("アプリサーバへのベリファイ待ち状態：MJM-IDが不明なのでベリファイできない…");
				psm.ProcessEvent(new DefaultErrorEvent()
				{
					Message = string.Format("{0} : failed to get MJM-ID", this.GetType().Name)
				});
				yield break;
			}


			IAPLog.Write("アプリサーバへのベリファイ待ち状態：\"{0}\"に対してベリファイする", targetMJMID);

			// 金額取得
            ProductID product = InAppPurchaseManager.GetProductID(tid.Value);
            ProductInfo info = InAppPurchaseManager.GetProductInfo(product);
            // The price is turned into an int once; it is sent to the server as a string and
            // reused for the tracking event.
            int price = InAppPurchaseManager.PriceStringToInt(info.Price);
            IAPLog.Write("アプリサーバへのベリファイ待ち状態：購入するプロダクトIDは{0}で金額は{1}", product.ID, info.Price);

            //レシートを取得
            IAPLog.Write("アプリサーバへのベリファイ待ち状態：レシートを取得");
            // Receipt data can be null at first, so it is fetched again each frame for up to 30
            // seconds before giving up.
            Receipt receipt = tid.Value.GetReceipt();
            //レシートが取れないことがあるようなので
            //ここはタイムアウト付きでループする
            if (receipt.Data != null)
            {
                IAPLog.Write("アプリサーバへのベリファイ待ち状態：レシート取得成功");
            }
            else
            {
                DateTime waitStartTime = DateTime.Now;
                TimeSpan timeoutLimit = new TimeSpan(0, 0, 30);
                while (true)
                {
                    if ((DateTime.Now - waitStartTime) > timeoutLimit)
                    {
                        IAPLog.Write("アプリサーバへのベリファイ待ち状態：レシート取得できるまで待ってみたけど断念（タイムアウト）");
                        psm.ProcessEvent(new DefaultErrorEvent()
                        {
                            Message = string.Format("{0} : GetReceipt timed out", this.GetType().Name)
                        });
                        yield break;
                    }

                    receipt = tid.Value.GetReceipt();
                    if (receipt.Data == null)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                    else
                    {
                        IAPLog.Write("アプリサーバへのベリファイ待ち状態：ちょっと待ったらレシート取得できた");
                        break;
                    }
                }
            }

            //アプリケーションサーバーにレシートを送る
            IAPLog.Write("アプリサーバへのベリファイ待ち状態：アプリサーバにベリファイをリクエスト");
            string signature = InAppPurchaseManager.GetTransactionSignature(tid.Value);
            // onReceive is the callback for this and every retried request; it fills
            // currentStatus, purchaseStatus and totalGold.
            ApplicationServerAPI.RequestPurchase(receipt, signature, targetMJMID, price.ToString(), onReceive);

            //レシートのリクエストを送り返事を受け取る時間を管理する
            Queue<TimeSpan> retryTimeSpans = new Queue<TimeSpan>(new TimeSpan[]{
                new TimeSpan(0, 0, 15),
                new TimeSpan(0, 0, 30),
                new TimeSpan(0, 1, 0),
                new TimeSpan(0, 1, 30),
                new TimeSpan(0, 2, 0)
            });
            // The windows of 15, 30, 60, 90 and 120 seconds allow up to five requests. As in the
            // product info state, a reply of either kind ends a window early, and the rest of the
            // window is waited out before a retry.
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
                    IAPLog.Write("アプリサーバへのベリファイ待ち状態：レスポンス受信{0}...", currentStatus == Status.Failed ? "失敗" : "タイムアウト");
                    if (0 < retryTimeSpans.Count)
                    {
                        // レシートをアプリケーションサーバーに送った結果がより増したら、再リクエストする
                        TimeSpan pastTime = DateTime.Now - startTime;
                        if (pastTime < span)
                        {
                            IAPLog.Write("アプリサーバへのベリファイ待ち状態：{0}秒後に取得リクエストをリトライ", (span - pastTime).TotalSeconds);
                            yield return new WaitForSeconds((float)(span - pastTime).TotalSeconds);
                        }

                        // The retry number is 5 minus the windows left, so it runs from 1 to 4.
                        IAPLog.Write("アプリサーバへのベリファイ待ち状態：ベリファイリクエスト送信(リトライ{0}回目)", 5 - retryTimeSpans.Count);
                        // The status is reset before resending so the next window waits for this
                        // request's reply.
                        currentStatus = Status.Unknown;
                        ApplicationServerAPI.RequestPurchase(receipt, signature, targetMJMID, price.ToString(), onReceive);
                    }
                    else
                    {
                        IAPLog.Write("アプリサーバへのベリファイ待ち状態：ベリファイを諦めた…");
                    }
                }
                else
                {
                    // レスポンスが帰ってきたならチェックをやめる
                    IAPLog.Write("アプリサーバへのベリファイ待ち状態：レスポンス受信成功！({0})", purchaseStatus);
                    break;
                }
            }

            ProductID productID = InAppPurchaseManager.GetProductID(tid.Value);
			
			// Only OK is sent to the tracking event; OK_EXIST and NG are not.
			if (purchaseStatus == PurchaseStatusCode.OK) {
				FoxEvent g = FoxEvent.makePurchase("purchase", CVID, price, "JPY");
				g.buid = targetMJMID;
				g.itemName = "Gold";
				g.quantity = 1;

				Fox.trackEvent(g);
			}

            switch (purchaseStatus)
            {
                case PurchaseStatusCode.OK:
                case PurchaseStatusCode.OK_EXIST:
                case PurchaseStatusCode.NG:
                    //完了したかチェック
                    IAPLog.Write("アプリサーバへのベリファイ待ち状態：トランザクションを完了させるようにプラグインに要求");
                    // OK, OK_EXIST and NG are all answers from the server, so the transaction is
                    // finished in each case and no longer counts as pending. Unknown and any other
                    // code leave it pending.
                    InAppPurchaseManager.FinishTransaction(tid.Value);

                    {
                        DateTime waitStartTime = DateTime.Now;
                        TimeSpan timeoutLimit = new TimeSpan(0, 0, 30);
                        while (true)
                        {
                            if ((DateTime.Now - waitStartTime) > timeoutLimit)
                            {
                                IAPLog.Write("アプリサーバへのベリファイ待ち状態：トランザクション完了待ちタイムアウト…");
                                psm.ProcessEvent(new DefaultErrorEvent()
                                {
                                    Message = string.Format("{0} : FinishTransaction timed out!", this.GetType().Name)
                                });
                                yield break;
                            }

                            TransactionID? tmp = InAppPurchaseManager.GetPurchasedTransaction();
                            // The loop waits until the pending transaction is gone or is a
                            // different one, checking once a frame for up to 30 seconds.
                            if (tmp.HasValue && (tmp.Value.Equals(tid.Value)))
                            {
                                yield return new WaitForEndOfFrame();
                            }
                            else
                            {
                                // 完了した。
                                break;
                            }
                        }
                    }




					// トランザクション処理を完了したのでMJM-IDとの紐付けデータを削除すっぞー
					IAPLog.Write("アプリサーバへのベリファイ待ち状態：トランザクションを完了させたのでMJM-IDとの紐付けデータを削除");
					// The pairing is removed only after the transaction has cleared. On a timeout
					// above it stays, so a retry reuses the same ID.
					datafile.Remove(tid.Value);
					datafile.Write();


					// ここでイベントをそれぞれ再度投げる
					psm.ProcessEvent(new VerifyReceiptCompletedEvent());

                    // NG reports the product as failed; OK and OK_EXIST pass on the server's total
                    // gold.
                    if (purchaseStatus == PurchaseStatusCode.NG)
                    {
                        // エラー系の処理
                        psm.OnBuyProductFailedEvent(productID);
                    }
                    else
                    {
                        // 購入個数を渡してくる
                        psm.OnBuyProductCompletedEvent(productID, totalGold);
                    }
                    break;
                // Unknown keeps the transaction and its pairing for another attempt and asks for a
                // 10 second restart instead of the 60 second default, while still reporting
                // failure.
                case PurchaseStatusCode.Unknown:
                    psm.ProcessEvent(new DefaultErrorEvent()
                    {
                        RestartSecond = 10f,
                        Message = string.Format("{0} : requestTask failed ({1})", this.GetType().Name, currentStatus)
                    });

                    psm.OnBuyProductFailedEvent(productID);
                    break;

                // Any other code goes to the error state with the default delay and reports
                // failure, leaving the transaction unfinished.
                default:
                    psm.ProcessEvent(new DefaultErrorEvent()
                    {
                        Message = string.Format("{0} : Unknown status!", this.GetType().Name)
                    });

                    psm.OnBuyProductFailedEvent(productID);
                    break;
            }
		}
	}
}
