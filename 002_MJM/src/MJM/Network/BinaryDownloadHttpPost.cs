/*
 * Base class for POST requests whose response is raw bytes. The constructor stores the form
 * arguments, builds a request to the application server with cookies, and starts an asynchronous
 * request-stream call. When that call completes, the shared asyncPost in HttpPostBase writes the
 * body, reads the bytes and queues Receive with a byte array.
 */
using System;

using System.Net;
using System.Threading;
using System.Collections.Specialized;
using MJM.Network.Internal;

namespace MJM.Network
{
	abstract class BinaryDownloadHttpPost : HttpPostBase
	{
		#region フィールド

		// 送受信Object
		TextRequestSender sender = new TextRequestSender();
		BinaryResponseReceiver<byte[]> receiver = new BinaryResponseReceiver<byte[]>();

		#endregion

		#region コンストラクタ

		public BinaryDownloadHttpPost(string apiURI, NameValueCollection args)
			: base(apiURI)
		{
			sender.SendData = args;
			post(apiURI);
		}
		#endregion
		#region 抽象メソッドの実装

		private void post(string apiURI)
		{
			WebRequest httpWebRequest = sender.CreateWebRequest(Settings.ApplicationServerURL, apiURI, true);

			// 非同期POST通信開始
			AsyncCallback callback = new AsyncCallback(asyncPost);
			// The request object itself is passed as the async state, which the sender and
			// receiver read back to continue the same request.
			IAsyncResult c_result = httpWebRequest.BeginGetRequestStream(callback, httpWebRequest);

			// タイムアウト登録            
			ThreadPool.RegisterWaitForSingleObject(c_result.AsyncWaitHandle, onTimeout<string>, httpWebRequest, Settings.TimeoutTimeSec * 1000, true);
		}

		private void asyncPost(IAsyncResult result)
		{
			asyncPost<NameValueCollection, byte[], TextRequestSender, BinaryResponseReceiver<byte[]>>
						(sender, receiver, result);
		}
		#endregion
	}
}
