/*
 * Converts a C# FoxEvent into the Java event object. The constructor picks the Java constructor by
 * ltvPointId. When the name is usable, it then copies the remaining fields, the JSON event info
 * and the extra parameters, and getFoxEventJavaObject hands that object to the caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galtavex.Android
{
    // FoxEvent用のアダプター（変換）クラス.
    public class AndroidFoxEventClient
    {
        private AndroidJavaObject foxEvent;

        public AndroidFoxEventClient (FoxEvent e){
			// A positive id uses the two-argument form and zero uses the name only. A negative id,
			// or a null or empty name, returns early and leaves foxEvent null for the caller.
			if (0 < e.ltvPointId && e.eventName != null && 0 < e.eventName.Length) {
                foxEvent = new AndroidJavaObject ("co.cyberz.fox.service.FoxEvent", e.eventName, e.ltvPointId);
			}else if (e.ltvPointId == 0 && e.eventName != null && 0 < e.eventName.Length) {
                foxEvent = new AndroidJavaObject ("co.cyberz.fox.service.FoxEvent", e.eventName);
			}else {
				return;
			}

			createFoxEvent (e);
        }

		// サーバ送信用のJavaFoxEventを作成する.
		public AndroidJavaObject getFoxEventJavaObject (){
			return foxEvent;
        }

		// UnityFoxEventの情報をJavaFoxEventに変換する.
		private void createFoxEvent (FoxEvent e){
			// 購入金額、通貨単位.
			if (0 < e.price) {
				foxEvent.Set<double> ("price", e.price);
			} else {
				// Non-positive amounts are written as 0; for example, a price of -5 is sent as 0.
				// Value and quantity follow the same rule.
				foxEvent.Set<double> ("price", 0);
			}

			if (e.sku != null) {
				foxEvent.Set<String> ("sku", e.sku);
			}

			if (e.currency != null) {
				foxEvent.Set<String> ("currency", e.currency);
			}

			// BUID.
			if (e.buid != null) {
				foxEvent.Set<String> ("buid", e.buid);
			}

			// サーバ送信用の値.
			if (0 < e.value) {
				foxEvent.Set<int> ("value", e.value);
			} else {
				foxEvent.Set<int> ("value", 0);
			}

			// オーダーID、アイテム名、アイテム数.
			if (e.orderId != null) {
				foxEvent.Set<String> ("orderId", e.orderId);
			}

			if (e.itemName != null) {
				foxEvent.Set<String> ("itemName", e.itemName);
			}

			if (0 < e.quantity) {
				foxEvent.Set<int> ("quantity", e.quantity);
			} else {
				foxEvent.Set<int> ("quantity", 0);
			}

			addEventInfo (e);
			addParams (e);
		}

		// フォーマットJSON形式の文字列を登録する.
		private void addEventInfo (FoxEvent e){
			if (e.eventInfo != null && 0 < e.eventInfo.Length) {
                // The string must be valid JSON, since the org.json constructor throws on
                // malformed text.
                AndroidJavaObject eventObject = new AndroidJavaObject ("org.json.JSONObject", e.eventInfo);
				foxEvent.Set<AndroidJavaObject> ("eventInfo", eventObject);
			}
		}

		// keyValueObject型のパラメータを登録する.
		private void addParams (FoxEvent e){
			Dictionary<String, String> eventParams = e.getParams ();
			if (eventParams == null) {
				return;
			}

			foreach (String key in eventParams.Keys) {
				// Each entry becomes one addExtraInfo call on the Java side.
				foxEvent.Call<AndroidJavaObject> ("addExtraInfo", key, eventParams [key]);
			}
		}
	}

}
