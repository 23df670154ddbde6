using System;
using System.Collections;
using UnityEngine;

namespace MJM.Internal
{
	/**
	 * WebViewプラグイン用のインターフェース
	 */
	public interface IWebViewPlugin: IDisposable
	{
		/**
		 * URL指定
		 */
		void LoadRequest(string url);

		/**
		 * ローカルファイル指定
		 */
		void LoadRequestLocal(string name, string ext, string path);

		/**
		 * ホームページ表示
		 */
		void LoadHTMLString(string htmlString, string baseURL);

		/**
		 * 表示
		 */
		void OpenView(Rect rect);

		/**
		 * 非表示
		 */
		void CloseView();

		/**
		 * ローディング中かの判定
		 */
		bool IsLoading();

		/**
		 * 戻れる判定
		 */
		bool CanGoBack();

		/**
		 * 進める判定
		 */
		bool CanGoForward();

		/**
		 * 戻る
		 */
		void GoBack();

		/**
		 * 進む
		 */
		void GoForward();

		/**
		 * 再読み込み
		 */
		void Reload();

		/**
		 * キャッシュ削除
		 */
		void RemoveCache();

		/**
		 * 非表示状態の設定
		 */
		void SetHidden(bool isHidden);

		/**
		 * 現在のURLを取得
		 */
		string GetCurrentURL();

		/**
		 * WebView上のメッセージを取得する
		 */
		string GetMessage();

		/**
		 * JavaScriptを実行
		 */
		void RequestEvalJavaScript(string jsText);

		/**
		 * JavaScriptの実行が完了したか
		 */
		bool IsFinishEvalJavaScript{get;}

		/**
		 * JavaScriptの実行待ちか
		 */
		bool IsWaitingEvalJavaScript{get;}

		/**
		 * JavaScriptの実行結果
		 */
		string EvalJavaScriptResult{get;}

		/**
		 * ViewのBG色設定
		 */
		void SetBGColor(Color bgColor);

		/**
		 * WebView上からのメッセージを受け取る
		 * @param message WebView上のDOMから送られたメッセージはHashtableで配列化される。
		 */
		void OnReceivePluginMessage(Hashtable message);
	}
}
