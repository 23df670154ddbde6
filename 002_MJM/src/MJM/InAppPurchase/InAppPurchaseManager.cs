/*
 * Static front end over the platform purchase plugin: it keeps the registered product IDs,
 * forwards buy, finish and restore calls to the plugin, and routes plugin callbacks from
 * OnDelegateHandler to one-shot listeners and to a PurchaseStateMachine. Start must run first,
 * because it creates the plugin and the state machine; many other calls throw
 * InvalidOperationException or do nothing until then. The state machine calls back into
 * HasPurchasedTransaction in its guards. BuyProduct, OnPaymentTransactionPurchased and
 * OnPaymentTransactionFailed drive the waiting flag that IsBuying combines with the machine's
 * current state.
 */
using MJM.InAppPurchase.iOS.StateMachine;
using MJM.InAppPurchase.iOS.StateMachine.Event;
using MJM.InAppPurchase.iOS.StateMachine.State;
using MJM.InAppPurchasePlugin;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace MJM.InAppPurchase
{
	public static class InAppPurchaseManager
	{
		private static List<ProductID> productIDs = new List<ProductID>();
		private static IInAppPurchasePlugin plugin;
		private static PurchaseStateMachine stateMachine;

		/// <summary>
		/// Raised by BuyProduct and cleared when the plugin reports the payment purchased or
		/// failed; IsBuying reads it.
		/// </summary>
		private static bool isWaitingBuyProductFromAppStore = false;

		/// <summary>
		/// Adds the ID locally and forwards it to the plugin only when not already listed; the
		/// plugin must exist, so Start has to run first.
		/// </summary>
		public static void AddProductID(ProductID productID)
		{
			if(productIDs.Contains(productID) == false)
			{
				productIDs.Add(productID);
				plugin.AddProductID(productID.ID);
			}
			else
			{
			}
		}
		/// <summary>
		/// Empties both the local list and the plugin's identifiers, keeping the two in step.
		/// </summary>
		public static void ClearProductIDs()
		{
			productIDs.Clear();
            plugin.ClearProductsIdentifier();
		}
		/// <summary>
		/// Returns a read-only wrapper over the live list, so later adds and clears show through
		/// it.
		/// </summary>
		public static ICollection<ProductID> GetProductIDList()
		{
			return productIDs.AsReadOnly();
		}
        /// <summary>
        /// These four listener sets are one-shot: each is invoked once and then cleared by its
        /// handler below, so callers must add a handler again before every request or purchase.
        /// </summary>
        private static event ProductsRequestCompletedEventHandler productsRequestCompletedEventListener;
        private static event ProductsRequestInvalidEventHandler    productsRequestInvalidEventListener;
        private static event PaymentTransactionPurchasedEventHandler paymentTransactionPurchasedEventListener;
        private static event PaymentTransactionFailedEventHandler    paymentTransactionFailedEventListener;
        private static BuyProductCompletedEventHandler buyProductCompletedTask = null;
        private static BuyProductFailedEventHandler buyProductFailedTask = null;

		public static void AddProductsRequestCompletedEventHandler(ProductsRequestCompletedEventHandler handler)
		{
			productsRequestCompletedEventListener+=handler;
		}
		public static void AddProductsRequestInvalidEventHandler(ProductsRequestInvalidEventHandler handler)
		{
			productsRequestInvalidEventListener+=handler;
		}
		public static void AddPaymentTransactionPurchasedEventHandler(PaymentTransactionPurchasedEventHandler handler)
		{
			paymentTransactionPurchasedEventListener+=handler;
		}
		public static void AddPaymentTransactionFailedEventHandler(PaymentTransactionFailedEventHandler handler)
		{
			paymentTransactionFailedEventListener+=handler;
		}

		/// <summary>
		/// 購入が完了した時に動くイベント登録
		/// </summary>
		/// <param name="handler"></param>
		public static void AddBuyProductCompletedEventHandler(BuyProductCompletedEventHandler handler)
		{
			// Buy result handlers live on the state machine, not here, so registering before Start
			// is silently dropped, and a later Start that builds a new machine begins with only
			// the built-in dialog handlers.
			if(stateMachine != null)
			{
				stateMachine.BuyProductCompletedEventListener += handler;
			}
		}
		/// <summary>
		/// 購入に失敗した時に動くイベント登録
		/// </summary>
		/// <param name="handler"></param>
		public static void AddBuyProductFailedEventHandler(BuyProductFailedEventHandler handler)
		{
			if(stateMachine != null)
			{
				stateMachine.BuyProductFailedEventListener += handler;
			}
		}

		/// <summary>
		/// 購入が完了した時に動くイベント登録抹消
		/// </summary>
		/// <param name="handler"></param>
		public static void RemoveBuyProductCompletedEventHandler(BuyProductCompletedEventHandler handler)
		{
			if(stateMachine != null)
			{
				stateMachine.BuyProductCompletedEventListener -= handler;
			}
		}
		/// <summary>
		/// 購入に失敗した時に動くイベント登録抹消
		/// </summary>
		/// <param name="handler"></param>
		public static void RemoveBuyProductFailedEventHandler(BuyProductFailedEventHandler handler)
		{
			if(stateMachine != null)
			{
				stateMachine.BuyProductFailedEventListener -= handler;
			}
		}

        public static void Start()
        {
            plugin = new ZENROTOR.InAppPurchasePlugin.Android.InAppPurchasePluginBridge(typeof(InAppPurchaseBeh).Name);


            if (plugin != null)
            {
                // Starting the machine enters its initial RequestProductListState, which begins
                // fetching the product list once online.
                stateMachine = new PurchaseStateMachine(plugin);
                stateMachine.Start();

                // Registered after the machine exists, since the Add methods ignore calls while it
                // is null; these show a system dialog with the product's Gold.
                AddBuyProductCompletedEventHandler(onBuyProductCompleted);
                AddBuyProductFailedEventHandler(onBuyProductFailed);
            }
        }
		public static bool IsReadyForBusiness()
		{
            return stateMachine != null && stateMachine.CurrentState is ReadyForBusinessState;
		}
		/// <summary>
		/// An error state wins over everything; otherwise buying means either a purchase sent to
		/// the store and not yet answered, or receipt verification in progress.
		/// </summary>
		public static bool IsBuying()
		{
			if(stateMachine == null)
			{
				return false;
			}
			if(stateMachine.CurrentState is DefaultErrorState)
			{
				return false;
			}
			if(isWaitingBuyProductFromAppStore)
			{
				return true;
			}
            if (stateMachine.CurrentState is RequestVerifyReceipt)
			{
				return true;
			}
			return false;
		}

		public static bool IsErrorState()
		{
			if(stateMachine == null)
			{
				return false;
			}
            if (stateMachine.CurrentState is DefaultErrorState)
			{
				return true;
			}
			return false;
		}

		public static ProductInfo GetProductInfo(ProductID productID)
		{
			if(plugin == null)
			{
				throw new InvalidOperationException("not ready");
			}
			// Title, price and content are read separately from the plugin; price stays the
			// plugin's display string, which PriceStringToInt can turn into a number.
			string title = plugin.GetProductTitle(productID.ID);
			string price   = plugin.GetProductPrice(productID.ID);
			string content  = plugin.GetProductContent(productID.ID);
			return new ProductInfo(productID, title, price, content);
		}

		public static TransactionID? GetPurchasedTransaction ()
		{
			if(plugin == null)
			{
				throw new InvalidOperationException("not ready");
			}
			string transactionIDString = plugin.GetPurchasedTransaction();
			// Null or empty from the plugin means no pending purchased transaction, returned as
			// null.
			if(string.IsNullOrEmpty(transactionIDString))
			{
				return null;
			}
			else
			{
				return new TransactionID(transactionIDString);
			}
		}
		public static void BuyProduct(ProductID productID)
		{
			if(plugin == null)
			{
				throw new InvalidOperationException("not ready");
			}
			// The flag goes up before the plugin call, so IsBuying is true from the moment the
			// request goes out.
			isWaitingBuyProductFromAppStore = true;
			plugin.BuyProduct(productID.ID);

			//パスコードのスキップ
			var data = MJM.Network.NetworkSessionManager.sessionData;
			// With a session, reads the transaction data file, stores the session's MJMID as
			// ReservedMJMIDForPurchase and writes the file back; without a session the file is not
			// touched.
			if(data != null)
			{
				var tf = new InAppPurchase.iOS.Internal.TransactionDataFile();
				tf.Read();
				tf.ReservedMJMIDForPurchase = MJM.Network.NetworkSessionManager.sessionData.MJMID;
				tf.Write();
			}
			else
			{

			}
		}
		public static ProductID GetProductID(TransactionID transactionID)
		{
			var productIDStr = plugin.GetProductIdentifier(transactionID.ID);
			// Throws ArgumentException when the plugin knows no product for the transaction; when
			// the plugin's product is not among the registered IDs, First throws and a default
			// ProductID with null ID and Gold 0 is returned instead.
			if(productIDStr == null)
			{
				throw new System.ArgumentException("no product id found by "+transactionID.ID);
			}
			try{
				return productIDs.First((ProductID product)=>product.ID == productIDStr);
			}catch (Exception)
			{
				//見つからなかった(Exceptionはライブラリー外Exceptionも含む)
				return new ProductID();
			}
		}
		public static bool HasPurchasedTransaction()
		{
			return GetPurchasedTransaction().HasValue;
		}
		public static Receipt GetTransactionReceipt(TransactionID transactionID)
		{
			return new Receipt(plugin.GetTransactionReceipt(transactionID.ID));
		}
		public static string GetTransactionSignature(TransactionID transactionID)
		{
			return plugin.GetTransactionSignature(transactionID.ID);
		}
		public static void FinishTransaction(TransactionID transactionID)
		{
			if(plugin == null)
			{
				throw new InvalidOperationException("not ready");
			}
			// Finishes only the transaction the plugin currently reports as purchased; any other
			// ID, or no pending transaction, returns without telling the plugin.
			TransactionID? purchasedTransactionID = GetPurchasedTransaction ();
			if(purchasedTransactionID.HasValue)
			{
				if(purchasedTransactionID.Value.ID != transactionID.ID)
				{
					return;
				}
			}
			else
			{
				return;
			}
			plugin.FinishTransaction(transactionID.ID);
		}
		public static void RestoreTransactions()
		{
			if(plugin == null)
			{
				throw new InvalidOperationException("not ready");
			}
			plugin.RestoreTransactions();
		}
		/// <summary>
		/// 価格の文字(¥1234)をintに変換(1234)
		/// </summary>
		/// <param name="price"></param>
		/// <returns></returns>
		public static int PriceStringToInt (string price)
		{
			// Empty input, a first character that is not one of the three yen signs, or a
			// remainder that does not parse all give 0.
			if(string.IsNullOrEmpty(price))
			{
				return 0;
			}
			if( 
				//全角円マーク
				price[0] != '￥' &&
				//半角円マーク２種
				price[0] != '\\' && price[0] != '¥'
			)
			{
				return 0;
			}
			price = price.Substring(1);
			int result;
			// Example: "¥1,234" loses its sign to become "1,234", which parses to 1234 because
			// AllowThousands accepts the current culture's group separator; spaces, signs or
			// decimals in the rest make parsing fail and give 0.
			if(int.TryParse(price, System.Globalization.NumberStyles.AllowThousands, null, out result))
			{
				return result;
			}
			else
			{
				return 0;
			}
		}
		public static void OnDelegateHandler(PluginEvent pluginEvent, Hashtable json)
		{
			// Purchasing is ignored, and any event outside the five listed throws
			// NotImplementedException.
			switch(pluginEvent)
			{
			case PluginEvent.ProductsRequestCompleted:
				{
					OnProductsRequestCompleted();
				}
				break;
			case PluginEvent.ProductsRequestInvalid:
				{
					OnProductsRequestInvalid();
				}
				break;
			case PluginEvent.PaymentTransactionPurchasing:
				break;
			case PluginEvent.PaymentTransactionPurchased:
				{
					OnPaymentTransactionPurchased();
				}
				break;
			case PluginEvent.PaymentTransactionFailed:
				{
					// Only the failure event carries data: the transaction ID read from the json's
					// transaction_id key.
					string transactionIDString = JSONUtil.GetStringFromJSON(json, "transaction_id");
					OnPaymentTransactionFailed(new TransactionID(transactionIDString));
				}
				break;
			default:
				throw new NotImplementedException();
			}
		}
        private static void OnProductsRequestCompleted ()
		{
			// Builds ProductInfo for every registered ID in list order, then hands the array to
			// the listeners once.
			List<ProductInfo> productInfos = new List<ProductInfo>();
			foreach (ProductID productID in productIDs)
			{
				ProductInfo productInfo = GetProductInfo (productID);
				productInfos.Add (productInfo);
			}
			if(productsRequestCompletedEventListener != null)
			{
				productsRequestCompletedEventListener(productInfos.ToArray());
				productsRequestCompletedEventListener = null;
			}
		}
		private static void OnProductsRequestInvalid()
		{
			if(productsRequestInvalidEventListener != null)
			{
				productsRequestInvalidEventListener();
				productsRequestInvalidEventListener = null;
			}
		}
		private static void OnPaymentTransactionPurchased()
		{
			// The machine gets the event first, moving ReadyForBusinessState to
			// RequestVerifyReceipt, and the waiting flag is cleared last, so IsBuying stays true
			// across the handoff.
			stateMachine.ProcessEvent(new PaymentTransactionPurchasedEvent());
			if(paymentTransactionPurchasedEventListener != null)
			{
				paymentTransactionPurchasedEventListener();
				paymentTransactionPurchasedEventListener = null;
			}
			isWaitingBuyProductFromAppStore = false;
		}
		private static void OnPaymentTransactionFailed(TransactionID transactionID)
		{
			// Failure does not reach the state machine; it only notifies the one-shot listener and
			// clears the waiting flag.
			if(paymentTransactionFailedEventListener != null)
			{
				paymentTransactionFailedEventListener(transactionID);
				paymentTransactionFailedEventListener = null;
			}
			isWaitingBuyProductFromAppStore = false;
		}
		#region 買ったときのイベント周り

		/// <summary>
		/// Built-in buy handlers registered by Start; they show buyID.Gold in a system dialog and
		/// ignore totalGOLD.
		/// </summary>
		private static void onBuyProductCompleted(ProductID buyID,int totalGOLD)
		{
			MJM.Device.SystemDialog.ShowSystemDialog(string.Empty,string.Format("{0}G 購入しました。",buyID.Gold));
		}

		private static void onBuyProductFailed(ProductID buyID)
		{
			MJM.Device.SystemDialog.ShowSystemDialog(string.Empty,string.Format("{0}G の購入に失敗しました。",buyID.Gold));
		}
		#endregion
	}
	
}
