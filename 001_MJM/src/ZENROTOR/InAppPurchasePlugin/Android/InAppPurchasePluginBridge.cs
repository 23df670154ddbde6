/*
 * Implements the in-app purchase interface on Android by forwarding each call over JNI to a Java
 * billing plugin object, which it fetches from the current Unity activity. Product IDs are added
 * first, product info is requested by binding the billing service, and purchases are made, read
 * back and consumed by transaction ID. If the plugin object could not be fetched, every call
 * except CanMakePayments does nothing or returns null.
 */
using System.Diagnostics;
using UnityEngine;
using MJM.InAppPurchasePlugin;

namespace ZENROTOR.InAppPurchasePlugin.Android
{
	//====================================================================
	public class InAppPurchasePluginBridge : IInAppPurchasePlugin
	{
		//----------------
		AndroidJavaObject	iabPluginObj = null;

		//--------------------------------
		public InAppPurchasePluginBridge( string delegatorClassName )
		{
			// Any exception while reaching the activity or the plugin is caught and leaves the
			// plugin object null, so construction does not fail.
			try
			{
				AndroidJavaClass ajcUnityPlayer = new AndroidJavaClass( "jp.co.dorbetor.vellavio.mjmobile.ExtendedUnityPlayerActivity" );
				AndroidJavaObject ajoActivity = ajcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				iabPluginObj = ajoActivity.Call<AndroidJavaObject>("GetInAppBillingPlugin");
			}
			catch
			{
				iabPluginObj = null;
			}
		}

		//--------------------------------
		[System.Diagnostics.Conditional("USE_PRJ_DEBUG")]
		static void TraceFuncName(string funcName, params string[] args)
		{
		}

		#region IInAppPurchasePlugin メンバ
		
		//--------------------------------
		public void AddProductID( string productIDStr )
		{
			if (iabPluginObj != null)
			{
				iabPluginObj.Call("AddProductID", productIDStr);
			}
		}

		//--------------------------------
		public void ClearProductsIdentifier()
		{
			if (iabPluginObj != null)
			{
				iabPluginObj.Call("ClearProductID");
			}
		}

		//--------------------------------
		public bool CanMakePayments()
		{
			// Calls a static Java method rather than the plugin object, so this works even when
			// the constructor could not fetch the plugin; any JNI exception raised here is not
			// caught.
			AndroidJavaClass ajc = new AndroidJavaClass("jp.co.dorbetor.vellavio.mjmobile.purchase.InAppBillingPlugin");
			return ajc.CallStatic<bool>("IsBillingAvailable");
		}

		//--------------------------------
		public void RequestProductsInfo()
		{
			if (iabPluginObj != null)
			{
				// Requesting product info maps to binding the billing service on the Java side,
				// and this method returns nothing.
				iabPluginObj.Call("BindService");
			}
		}

		//--------------------------------
		public void CancelRequestProductsInfo()
		{
		}

		//--------------------------------
		public string GetProductTitle( string productIDStr )
		{
			return iabPluginObj == null ? null : iabPluginObj.Call<string>("GetProductTitle", productIDStr);
		}

		//--------------------------------
		public string GetProductPrice( string productIDStr )
		{
			return iabPluginObj == null ? null : iabPluginObj.Call<string>("GetProductPrice", productIDStr);
		}

		//--------------------------------
		public string GetProductContent( string productIDStr )
		{
			return iabPluginObj == null ? null : iabPluginObj.Call<string>("GetProductContent", productIDStr);
		}

		//--------------------------------
		public string GetPurchasedTransaction()
		{
			// Returns an owned product's order ID from the Java plugin; the transaction-ID methods
			// below pass their argument to that plugin unchanged.
			return iabPluginObj == null ? null : iabPluginObj.Call<string>("GetOwnedProductOrderID");
		}

		//--------------------------------
		public string GetProductIdentifier( string transactionIDStr )
		{
			return iabPluginObj == null ? null : iabPluginObj.Call<string>("GetProductID", transactionIDStr);
		}

		//--------------------------------
		public void BuyProduct( string productIDStr )
		{
			if (iabPluginObj != null)
			{
				iabPluginObj.Call("BuyProduct", productIDStr);
			}
		}

		//--------------------------------
		public string GetTransactionReceipt(string transactionIDStr)
		{
			return iabPluginObj == null ? null : iabPluginObj.Call<string>("GetInAppPurchaseData", transactionIDStr);
		}

		//--------------------------------
		public string GetTransactionSignature(string transactionIDStr)
		{
			return iabPluginObj == null ? null : iabPluginObj.Call<string>("GetSignature", transactionIDStr);
		}

		//--------------------------------
		public void FinishTransaction( string transactionIDStr )
		{
			if (iabPluginObj != null)
			{
				// Finishing a transaction consumes the purchase on the Java side.
				iabPluginObj.Call("ConsumePurchase", transactionIDStr);
			}
		}

		//--------------------------------
		public void RestoreTransactions()
		{
			if (iabPluginObj != null)
			{
			}
		}

		#endregion IInAppPurchasePlugin メンバ

	}
};
