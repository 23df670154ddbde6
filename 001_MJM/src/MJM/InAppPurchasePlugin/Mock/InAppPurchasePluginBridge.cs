#if UNITY_EDITOR || START_WITHOUT_PLUGIN
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MJM.System.Reflection;
using Prj.Constant;
using Prj.Controls;
using Prj.Decorator;
using Prj.Managers;

namespace MJM.InAppPurchasePlugin.Mock {
    //////////////////////////////////////////////////////////////////////////////////

    [DontStripAll()]
    [DoNotObfuscateClass()]
    public class InAppPurchasePluginBridge : IInAppPurchasePlugin
    {
        //======================================================================
        static readonly Dictionary<string, Prj.Tuple<string, string, string>> productSettings = new Dictionary<string, Prj.Tuple<string, string, string>>() {
        	{ "jp.co.dorbetor.vellavio.mjmobile.mock_90G", Prj.TupleUtil.Make("90G", "￥120", "90G")},
        	{ "jp.co.dorbetor.vellavio.mjmobile.mock_320G", Prj.TupleUtil.Make("320G", "￥360", "320G")},
        	{ "jp.co.dorbetor.vellavio.mjmobile.mock_460G", Prj.TupleUtil.Make("460G", "￥480", "460G")},
        	{ "jp.co.dorbetor.vellavio.mjmobile.mock_1000G", Prj.TupleUtil.Make("1,000G", "￥960", "1,000G")},
        	{ "jp.co.dorbetor.vellavio.mjmobile.mock_2640G", Prj.TupleUtil.Make("2,640G", "￥2,400", "2,640G")},
        	{ "jp.co.dorbetor.vellavio.mjmobile.mock_4080G", Prj.TupleUtil.Make("4,080G", "￥3,600", "4,080G")},
        	{ "jp.co.dorbetor.vellavio.mjmobile.mock_5760G", Prj.TupleUtil.Make("5,760G", "￥4,800", "5,760G")},
        	{ "jp.co.dorbetor.vellavio.mjmobile.mock_10920G", Prj.TupleUtil.Make("10,920G", "￥8,400", "10,920G")}
        };
        
        public static IInAppPurchaseEventHandler PluginBeh_ForUnityEditorOnly;

        List<string> productIDList = new List<string>();
        Dictionary<string, Guid> transactions = new Dictionary<string, Guid>();
        
        public InAppPurchasePluginBridge(string delegatorClassName)
        {
            // dummy //
        }

        public void AddProductID(string productIDStr)
        {
            if (productIDList.Contains(productIDStr)) return;
            productIDList.Add(productIDStr);
        }
        
        public void ClearProductsIdentifier()
        {
            productIDList.Clear();
        }
        
        public bool CanMakePayments()
        {
            return PluginBeh_ForUnityEditorOnly != null;
        }

        public void RequestProductsInfo()
        {
            // relay event //
            if(PluginBeh_ForUnityEditorOnly != null) PluginBeh_ForUnityEditorOnly.OnDelegateHandler(String.Format(
    			"{{\"event_name\":\"ProductsRequestCompleted\"}}"));
        }
        
        public void CancelRequestProductsInfo()
        {
            // dummy //
        }

        public string GetProductTitle(string productIDStr)
        {
            if (productSettings.ContainsKey(productIDStr)) return productSettings[productIDStr].Item1;
            return null;
        }
        
        public string GetProductPrice(string productIDStr)
        {
            if (productSettings.ContainsKey(productIDStr)) return productSettings[productIDStr].Item2;
            return null;
        }
        
        public string GetProductContent(string productIDStr)
        {
            if (productSettings.ContainsKey(productIDStr)) return productSettings[productIDStr].Item3;
            return null;
        }

        public string GetPurchasedTransaction()
        {
            if (transactions.Count > 0) return transactions.First().Value.ToString();
            return null;
        }
        
        public string GetProductIdentifier(string transactionIDStr)
        {
        	IEnumerable<KeyValuePair<string, Guid>> value = transactions.Where((t) => (t.Value.ToString() == transactionIDStr));
        	if (value.Count() == 0) return null;
			return value.First().Key;
        }

        public void BuyProduct(string productIDStr)
        {
            if (transactions.ContainsKey(productIDStr)) {
                PluginBeh_ForUnityEditorOnly.OnDelegateHandler(String.Format(
    			    "{{\"event_name\":\"PaymentTransactionFailed\", \"transaction_id\":\"\"}}"));
            } else {
                transactions.Add(productIDStr, Guid.NewGuid());
                PluginBeh_ForUnityEditorOnly.OnDelegateHandler(String.Format(
    			    "{{\"event_name\":\"PaymentTransactionPurchased\"}}"));
            }
        }
        
        public string GetTransactionReceipt(string transactionIDStr)
        {
            if (GetProductIdentifier(transactionIDStr) != null) return "receipt." + transactionIDStr;
            return null;
        }
        
        public string GetTransactionSignature(string transactionIDStr)
        {
            if (GetProductIdentifier(transactionIDStr) != null) return "signature." + transactionIDStr;
            return null;
        }
        
        public void FinishTransaction(string transactionIDStr)
        {
        	string productIDStr = GetProductIdentifier(transactionIDStr);
            if (productIDStr != null) transactions.Remove(productIDStr);
        }
        
        public void RestoreTransactions()
        {
            // dummy //
        }
    }

    //////////////////////////////////////////////////////////////////////////////////
}
#endif
