using System.Runtime.InteropServices;

namespace MJM.InAppPurchasePlugin.iOS
{
	/// <summary>
	/// Thin iOS wrapper: each member forwards to a native function linked into the app binary
	/// ("__Internal"). Returned strings are copied and the native buffer freed by the marshaler, so
	/// native code must return a heap-allocated copy.
	/// </summary>
	public class InAppPurchasePluginBridge : IInAppPurchasePlugin
	{		
	#region プラグイン (インポート)
		#region 初期化/解放
		/// <summary>
		/// デリゲートを呼び出すインスタンスを生成します。
		/// </summary>
		/// <param name="delegator">
		/// 課金デリゲートを保持しているクラス名を渡す
		/// </param>
		[DllImport ("__Internal")]
		private static extern void CreateInAppPurchase_(string delegator);
		#endregion
		#region 購入可否判定
		/// <summary>
		/// プロダクトID初期化
		/// </summary>
		[DllImport ("__Internal")]
		private static extern void ClearProductsIdentifier_();
		/// <summary>
		/// プロダクトID格納
		/// </summary>
		/// <param name='productsID'>
		/// プロダクトID
		/// </param>
		[DllImport ("__Internal")]
		private static extern void AddProductsIdentifier_(string productsID);
		/// <summary>
		/// プロダクト情報取得
		/// </summary>
		[DllImport ("__Internal")]
		private static extern void RequestProductsInfo_();
		/// <summary>
		/// プロダクト情報取得キャンセル
		/// </summary>
		[DllImport ("__Internal")]
		private static extern void CancelRequestedProductsInfo_();
		#endregion		
		#region 購入情報取得
		/// <summary>
		/// プロダクト価格取得
		/// </summary>
		/// <returns>
		/// プロダクト価格
		/// </returns>
		/// <param name='productsID'>
		/// プロダクトID
		/// </param>
		[DllImport ("__Internal")]
		private static extern string GetProductInfoPrice_(string productsID);
		/// <summary>
		/// プロダクトタイトル取得
		/// </summary>
		/// <returns>
		/// プロダクトタイトル
		/// </returns>
		/// <param name='productsID'>
		/// プロダクトID
		/// </param>
		[DllImport ("__Internal")]
		private static extern string GetProductInfoTitle_(string productsID);
		/// <summary>
		/// プロダクト説明取得
		/// </summary>
		/// <returns>
		/// プロダクト説明
		/// </returns>
		/// <param name='productsID'>
		/// プロダクトID
		/// </param>
		[DllImport ("__Internal")]
		private static extern string GetProductInfoContent_(string productsID);
		#endregion
		#region 購入
		/// <summary>
		/// 商品購入
		/// </summary>
		/// <param name='productsID'>
		/// プロダクトID
		/// </param>
		[DllImport ("__Internal")]
		private static extern void BuyProduct_(string productsID);
		/// <summary>
		/// 課金可否判定
		/// </summary>
		/// <returns>
		/// 可否
		/// true 許可
		/// false 不許可
		/// </returns>
		[DllImport ("__Internal")]
		private static extern bool CanMakePayments_();
		/// <summary>
		/// 購入済みトランザクション取得
		/// </summary>
		/// <returns>
		/// 購入済みトランザクション識別子
		/// </returns>
		[DllImport ("__Internal")]
		private static extern string GetPurchasedTransaction_();
		/// <summary>
		/// プロダクトID取得
		/// </summary>
		/// <returns>
		/// プロダクトID
		/// </returns>
		/// <param name='transactionID'>
		/// トランザクション識別子
		/// </param>
		[DllImport ("__Internal")]
		private static extern string GetProductIdentifier_(string transactionID);
		/// <summary>
		/// 購入レシート取得
		/// </summary>
		/// <returns>
		/// 購入結果
		/// </returns>
		/// <param name='transactionID'>
		/// トランザクション識別子
		/// </param>
		[DllImport ("__Internal")]
		private static extern string GetTransactionReceipt_(string transactionID);
		#endregion
		#region トランザクション管理
		/// <summary>
		/// トランザクション終了処理
		/// </summary>
		/// <param name='transactionID'>
		/// トランザクション識別子
		/// </param>
		[DllImport ("__Internal")]
		private static extern void FinishTransaction_(string transactionID);
		#endregion
		#region リベットメソッド
		/// <summary>
		/// 課金デリゲート設定を削除
		/// </summary>
		[DllImport ("__Internal")]
		private static extern void ResetPaymentQueueDelegate_();
		/// <summary>
		/// リストア
		/// </summary>
		[DllImport ("__Internal")]
		private static extern void RestoreTransactions_();
		#endregion
	#endregion

	#region プラグイン (ブリッジ API)
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="delegatorClassName">Delegatorクラス名</param>
		public InAppPurchasePluginBridge(string delegatorClassName)
		{
			// Creates the native instance; native callbacks go to the class named by
			// delegatorClassName.
			CreateInAppPurchase_(delegatorClassName);
		}
	#endregion
		/// <summary>
		/// 関数ログ：コンディショナル有効
		/// </summary>
		/// <param name='funcName'>
		/// ログ文字列
		/// </param>
		[System.Diagnostics.Conditional("USE_PRJ_DEBUG")]
		static private void TraceFuncName(string funcName, params string[] args)
		{
		}
	#region Implementation of IInAppPurchasePlugin
		/// <summary>
		/// Adds to the stored product IDs; ClearProductsIdentifier resets them.
		/// </summary>
		public void AddProductID(string productIDStr)
		{
			AddProductsIdentifier_(productIDStr);
		}
		public void ClearProductsIdentifier()
		{
			ClearProductsIdentifier_();
		}
		public bool CanMakePayments()
		{
			return CanMakePayments_();
		}
		/// <summary>
		/// Returns nothing; product details are read afterwards through the GetProduct methods.
		/// </summary>
		public void RequestProductsInfo()
		{
			RequestProductsInfo_();
		}
		public void CancelRequestProductsInfo()
		{
			CancelRequestedProductsInfo_();
		}
		/// <summary>
		/// Title, price and content are looked up by product ID and all returned as strings.
		/// </summary>
		public string GetProductTitle(string productIDStr)
		{
			return GetProductInfoTitle_(productIDStr);
		}
		public string GetProductPrice(string productIDStr)
		{
			return GetProductInfoPrice_(productIDStr);
		}
		public string GetProductContent(string productIDStr)
		{
			return GetProductInfoContent_(productIDStr);
		}
		/// <summary>
		/// Returns a transaction identifier to pass to GetProductIdentifier, GetTransactionReceipt
		/// and FinishTransaction.
		/// </summary>
		public string GetPurchasedTransaction()
		{
			return GetPurchasedTransaction_();
		}
		public string GetProductIdentifier(string transactionIDStr)
		{
			return GetProductIdentifier_(transactionIDStr);

		}
		/// <summary>
		/// Returns no result; the purchase outcome is not reported here.
		/// </summary>
		public void BuyProduct(string productIDStr)
		{
			BuyProduct_(productIDStr);
		}
		public string GetTransactionReceipt(string transactionIDStr)
		{
			return GetTransactionReceipt_(transactionIDStr);
		}
		/// <summary>
		/// Always null on this platform; no native signature call is made.
		/// </summary>
		public string GetTransactionSignature(string transactionIDStr)
		{
			return null;
		}
		public void FinishTransaction(string transactionIDStr)
		{
			FinishTransaction_(transactionIDStr);
		}
		public void RestoreTransactions()
		{
			RestoreTransactions_();
		}
	#endregion
	}
}
