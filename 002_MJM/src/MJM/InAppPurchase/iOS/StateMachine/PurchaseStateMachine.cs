/*
 * State machine for the purchase flow: it fetches the product list, then product info, then either
 * opens for business or verifies receipts while a purchased transaction is pending. It holds the
 * plugin for its states and raises buy completed or failed events to handlers added through
 * InAppPurchaseManager. Any of the four working states falls into DefaultErrorState on a
 * DefaultErrorEvent, and only a RestartEvent leads back to the product list.
 */
using System;
using Prj.StateMachine;
using MJM.InAppPurchasePlugin;
using MJM.InAppPurchase.iOS.StateMachine.State;
using MJM.InAppPurchase.iOS.StateMachine.Event;

namespace MJM.InAppPurchase.iOS.StateMachine
{
	internal class PurchaseStateMachine : StateMachineBase<PurchaseStateMachine> {
		public PurchaseStateMachine (IInAppPurchasePlugin plugin)
		{
			this.Plugin = plugin;
		}
		protected override System.Type InitialStateType {
			get {
                // The machine begins here, so starting it kicks off the product list request.
                return typeof(RequestProductListState);
			}
		}
		public IInAppPurchasePlugin Plugin {get; private set;}
		public event BuyProductCompletedEventHandler BuyProductCompletedEventListener;
		public event BuyProductFailedEventHandler BuyProductFailedEventListener;
		public void OnBuyProductCompletedEvent(ProductID buyID, int totalGold)
		{
			// Passes the bought product and the total gold to every registered handler; does
			// nothing when none are registered.
			if(BuyProductCompletedEventListener != null)
			{
				BuyProductCompletedEventListener(buyID,totalGold);
			}
		}

		public void OnBuyProductFailedEvent(ProductID buyID)
		{
			if(BuyProductFailedEventListener != null)
			{
				BuyProductFailedEventListener(buyID);
			}
		}

		protected override TransitionTable<PurchaseStateMachine> transitionTable {
			get {

				// Each read builds a new table. Each guarded pair shares a source and event and
				// asks HasPurchasedTransaction with opposite results, so whether a transaction is
				// pending at the moment of the event picks the branch.
				return new TransitionTable<PurchaseStateMachine> (
                    
                    //商品リスト取得 ⇒ 商品情報取得
                    new TransitionRow<PurchaseStateMachine, RequestProductListState, ProductListRequestCompletedEvent, RequestProductsInfoState>(), 

                    //商品情報取得完了後-課金履歴無し ⇒ 購入画面
                    new TransitionRowWithGuard<PurchaseStateMachine, RequestProductsInfoState, ProductInfoListRequestCompletedEvent, ReadyForBusinessState>((ev)=>
                        {
                            return !InAppPurchaseManager.HasPurchasedTransaction();
                        }),

                    //商品情報取得完了後-課金履歴有り ⇒ レシートバリデート
                    new TransitionRowWithGuard<PurchaseStateMachine, RequestProductsInfoState, ProductInfoListRequestCompletedEvent, RequestVerifyReceipt>((ev)=>
                        {
                            return InAppPurchaseManager.HasPurchasedTransaction();
                        }),

                    //レシートバリデート完了後-課金履歴無し ⇒ 購入画面
                    new TransitionRowWithGuard<PurchaseStateMachine, RequestVerifyReceipt, VerifyReceiptCompletedEvent, ReadyForBusinessState>((ev)=>
                        {
                            return !InAppPurchaseManager.HasPurchasedTransaction();
                        }),

                    //レシートバリデート完了後-課金履歴有り ⇒ 再度レシートバリデート
                    new TransitionRowWithGuard<PurchaseStateMachine, RequestVerifyReceipt, VerifyReceiptCompletedEvent, RequestVerifyReceipt>((ev)=>
                        {
                            return InAppPurchaseManager.HasPurchasedTransaction();
                        }),

                    //購入開始 ⇒ レシートバリデート
                    new TransitionRow<PurchaseStateMachine, ReadyForBusinessState, PaymentTransactionPurchasedEvent, RequestVerifyReceipt>(), 

                    //商品リストリクエスト失敗
                    new TransitionRow<PurchaseStateMachine, RequestProductListState, DefaultErrorEvent, DefaultErrorState>(),

                    //商品情報リクエスト失敗
                    new TransitionRow<PurchaseStateMachine, RequestProductsInfoState, DefaultErrorEvent, DefaultErrorState>(),

                    //購入時エラー
                    new TransitionRow<PurchaseStateMachine, ReadyForBusinessState, DefaultErrorEvent, DefaultErrorState>(),

                    //バリデートリクエスト失敗
                    new TransitionRow<PurchaseStateMachine, RequestVerifyReceipt, DefaultErrorEvent, DefaultErrorState>(),

                    new TransitionRow<PurchaseStateMachine, DefaultErrorState, RestartEvent, RequestProductListState>() //エラー時のリスタート
                );
			}
		}
	}
}
