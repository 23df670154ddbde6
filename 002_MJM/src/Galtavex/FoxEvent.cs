/*
 * Carries one conversion event's data for the tracking bridge. Either constructor sets the name
 * and the LTV point id, with 0 meaning none. makePurchase adds price and currency, and addParam
 * chains extra key-value pairs.
 */
using System;
using System.Collections.Generic;

namespace Galtavex {
	public class FoxEvent
	{
		// LTV ポイントID.
		public int ltvPointId;

		// 購入情報.
	    public double price;
		public String sku;
		public String currency;

		// BUID.
		public String buid;

		// コンバージョンイベント名.
        public String eventName;

		// コンバージョン設定時にセットした値.
		public int value;

		// 注文ID、固有の値が望ましい.
		public String orderId;

		// アイテム名.
		public String itemName;

		// アイテム数.
		public int quantity;

		// ユーザの状態を表す任意の入力.
		// JSONオブジェクトを文字列型に変換した値をセットする.
		// e.g. {"level": "3", "gender":"male" }
		public String eventInfo;

		private Dictionary<String, String> eventParams;

		public FoxEvent (String eventName) {
			this.eventName = eventName;
			this.ltvPointId = 0;
		}

		public FoxEvent (String eventName, int ltvPointId) {
			this.eventName = eventName;
			this.ltvPointId = ltvPointId;
		}

		// 購入コンバージョンイベントを作成.
        public static FoxEvent makePurchase (String eventName, int ltvPointId, double price, String currency) {
			FoxEvent purchase = new FoxEvent (eventName, ltvPointId);
			purchase.price = price;
			purchase.currency = currency;
			return purchase;
        }

		// コンバージョンイベントのパラメータを追加する.
		public FoxEvent addParam (String key, String value) {
			// Pairs with a null or empty key or value are silently dropped. The dictionary is
			// created on the first accepted pair, so getParams returns null until then, and
			// Dictionary.Add throws on a repeated key.
			if (key != null && 0 < key.Length
				&& value != null && 0 < value.Length) {
				if (eventParams == null) {
					eventParams = new Dictionary<String, String> ();
				}

				eventParams.Add (key, value);
			}

			return this;
		}

		// コンバージョンイベントのパラメータを取得する.
		public Dictionary<String, String> getParams (){
			return eventParams;
		}
	}
}
