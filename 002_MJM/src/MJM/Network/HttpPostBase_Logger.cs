/*
 * Extension methods on HttpPostBase that turn a request send, a response, a web exception or any
 * other exception into a Hashtable record. Each record is tagged with a type and the API's class
 * name. All four hand the record to one private formatter, which stamps it with the local time and
 * encodes it as JSON.
 */
using UnityEngine;
using System;
using System.Net;
using System.Collections;

namespace MJM.Network
{
	/// <summary>
	/// Http post base.
	/// </summary>
	internal static class HttpPostBase_Logger
	{
		/// <summary>
		/// The save directory.
		/// </summary>
		public static string SaveDirectory = string.Empty;

		/// <summary>
		/// Http通信のログを出力する。
		/// </summary>
		/// <param name="log">Log.</param>
		private static void outputLog(Hashtable log)
		{
			// Time of day to the second only, with no date part.
			var now = DateTime.Now.ToString ("HH:mm:ss");
			var str = string.Format ("{0}: {1}", now, global::NewJSON.JsonEncode (log));
		}

		/// <summary>
		/// SendType only constrains Sender; the logged payload comes from sender.ToJSON().
		/// </summary>
		public static void outputLog_SendRequest<Sender, SendType>(this HttpPostBase self, System.IAsyncResult result, Sender sender)
			where Sender : IRequestSender<SendType>
			where SendType : class
		{
			// The request is read back from the async state, so the call that started the request
			// must have passed its HttpWebRequest as the state object for the uri to be read.
			var state = result.AsyncState as HttpWebRequest;

			var log = new Hashtable () {
				{ "type", "Send" },
				{ "api", self.GetType().Name },
				{ "uri", state.Address.ToString() },
				{ "payload", sender.ToJSON() },
			};

			outputLog (log);
		}

		public static void outputLog_ReceiveResponse<RecvType>(this HttpPostBase self, System.IAsyncResult result, HttpStatusCode stat, RecvType res)
		{
			var state = result.AsyncState as HttpWebRequest;
			
			// The response body is parsed from res.ToString() back into a Hashtable so it nests as
			// an object in the JSON record rather than as a quoted string; if it does not decode
			// to a Hashtable the payload entry is null.
			var log = new Hashtable () {
				{ "type", "Recv" },
				{ "api", self.GetType().Name },
				{ "uri", state.Address.ToString() },
				{ "statusCode", (int)stat },
				{ "status", stat.ToString() },
				{ "payload", global::NewJSON.JsonDecode(res.ToString()) as Hashtable },
			};

			outputLog (log);
		}

		public static void outputLog_WebException(this HttpPostBase self, WebException e)
		{
			var log = new Hashtable () {
				{ "type", "WebException" },
				{ "api", self.GetType().Name },
				{ "message", e.Message },
				{ "stackTrace", e.StackTrace },
			};

			// Only a protocol error carries an HTTP response, so status code, status name and uri
			// are added just in that case; other statuses log message and stack trace only.
			if (e.Status == WebExceptionStatus.ProtocolError) {
				var resp = e.Response as HttpWebResponse;
				log ["statusCode"] = (int)resp.StatusCode;
				log ["status"] = resp.StatusCode.ToString ();
				log ["uri"] = resp.ResponseUri.ToString ();
			}

			outputLog (log);
		}

		public static void outputLog_Exception(this HttpPostBase self, Exception e)
		{
			var log = new Hashtable () {
				{ "type", "Exception" },
				{ "api", self.GetType().Name },
				{ "message", e.Message },
				{ "stackTrace", e.StackTrace },
			};

			outputLog (log);
		}
	}
}
