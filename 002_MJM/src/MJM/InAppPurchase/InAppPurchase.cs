/*
 * Declares the event kinds of the in-app purchase plugin and the callback delegate types for the
 * product request, payment transaction and purchase completion or failure.
 */
using MJM.Item;


namespace MJM.InAppPurchase
{
	/// <summary>
	/// The values count up from 0 in declaration order, so inserting a member shifts the numbers of
	/// all later members.
	/// </summary>
	public enum PluginEvent
	{
		ProductsRequestCompleted,
		ProductsRequestInvalid,
		PaymentTransactionPurchasing,
		PaymentTransactionPurchased,
		PaymentTransactionFailed,
	};

	/// <summary>Invalid状態になった時に発行されるイベントハンドラ</summary>
	public delegate void ProductsRequestInvalidEventHandler();
	
	/// <summary>取扱商品を購入したときに発行されるイベントハンドラ</summary>
	public delegate void PaymentTransactionPurchasedEventHandler();

	/// <summary>取扱商品購入処理に失敗したときに発行されるイベントハンドラ</summary>
	public delegate void PaymentTransactionFailedEventHandler( TransactionID transactionID );

	/// <summary>要求された商品の情報を取得し終わったときに発行されるイベントハンドラ</summary>
	public delegate void ProductsRequestCompletedEventHandler( ProductInfo[] products );
	
	/// <summary>購入処理が終わったときに発行されるイベントハンドラ</summary>
	public delegate void BuyProductCompletedEventHandler( ProductID buyProductID, int totalGold );

	/// <summary>購入処理が失敗したときに発行されるイベントハンドラ</summary>
	public delegate void BuyProductFailedEventHandler( ProductID buyProductID );
}
