/*
 * Declares a single callback that receives a web view message as a string.
 */
namespace MJM.Internal
{
	/// <summary>
	/// WebViewのメッセージプラグインを受け取るインターフェース
	/// </summary>
	public interface IWebViewMessageReceiver
	{
		void OnReceiveMessage(string message);
	}
}
