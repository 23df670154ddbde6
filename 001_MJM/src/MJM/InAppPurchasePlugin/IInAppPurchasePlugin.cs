namespace MJM.InAppPurchasePlugin
{
	/// <summary>
	/// Receives native purchase events, each packed into one string message.
	/// </summary>
	public interface IInAppPurchaseEventHandler
	{
		void OnDelegateHandler(string message);
	}

	/// <summary>
	/// Platform-neutral purchase contract. GetTransactionSignature may return null; the iOS bridge
	/// always does.
	/// </summary>
	public interface IInAppPurchasePlugin
	{
	#region 購入可否判定
		/// <summary>
		/// プロダクトID格納
		/// </summary>
		/// <param name='productIDStr'>
		/// プロダクトID
		/// </param>
		void AddProductID(string productIDStr);
		/// <summary>
		/// プロダクトID初期化
		/// </summary>
		void ClearProductsIdentifier();
		/// <summary>
		/// 課金可否判定
		/// </summary>
		/// <returns>
		/// 可否
		/// true 許可
		/// false 不許可
		/// </returns>
		bool CanMakePayments();
		/// <summary>
		/// プロダクト情報取得
		/// </summary>
		void RequestProductsInfo();
		/// <summary>
		/// プロダクト情報取得キャンセル
		/// </summary>
		void CancelRequestProductsInfo();
	#endregion
	#region 購入情報取得
		/// <summary>
		/// プロダクトタイトル取得
		/// </summary>
		/// <returns>
		/// プロダクトタイトル
		/// </returns>
		/// <param name='productIDStr'>
		/// プロダクトID
		/// </param>
		string GetProductTitle(string productIDStr);
		/// <summary>
		/// プロダクト価格取得
		/// </summary>
		/// <returns>
		/// プロダクト価格
		/// </returns>
		/// <param name='productIDStr'>
		/// プロダクトID
		/// </param>
		string GetProductPrice(string productIDStr);
		/// <summary>
		/// プロダクト詳細取得
		/// </summary>
		/// <returns>
		/// プロダクト説明
		/// </returns>
		/// <param name='productIDStr'>
		/// プロダクトID
		/// </param>
		string GetProductContent(string productIDStr);
	#endregion
	#region 購入
		/// <summary>
		/// 購入済みトランザクション取得
		/// </summary>
		/// <returns>
		/// トランザクション識別子
		/// </returns>
		string GetPurchasedTransaction();
		/// <summary>
		/// プロダクトID取得
		/// </summary>
		/// <returns>
		/// プロダクトID
		/// </returns>
		/// <param name='transactionIDStr'>
		/// トランザクション識別子
		/// </param>
		string GetProductIdentifier(string transactionIDStr);
		/// <summary>
		/// 商品購入
		/// </summary>
		/// <param name='productIDStr'>
		/// プロダクトID
		/// </param>
		void BuyProduct(string productIDStr);
		/// <summary>
		/// 購入レシート取得
		/// </summary>
		/// <returns>
		/// 購入結果
		/// </returns>
		/// <param name='transactionIDStr'>
		/// トランザクション識別子
		/// </param>
		string GetTransactionReceipt(string transactionIDStr);
	#endregion
	#region トランザクション管理
		/// <summary>
		/// トランザクション終了処理
		/// </summary>
		/// <param name='transactionIDStr'>
		/// トランザクション識別子
		/// </param>
		void FinishTransaction(string transactionIDStr);
		/// <summary>
		/// リストア
		/// </summary>
		void RestoreTransactions();
	#endregion
		/// <summary>
		/// 購入済みトランザクション署名取得
		/// </summary>
		/// <param name='transactionIDStr'>
		/// トランザクション識別子
		/// </param>
		string GetTransactionSignature(string transactionIDStr);
	}
}
