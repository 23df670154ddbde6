/*
 * Simulates a server reply for a mock post. StartReceiveMock queues work on the thread pool that
 * sleeps for the mock's CallTimeSpan. It then schedules the Receiver callback on the main thread
 * with the mock's status code, generated data and error message.
 */
using UnityEngine;
using System;
using System.Net;
using System.Threading;

namespace MJM.Network.Mock
{
	public static class HttpPostBase_MockExtensionMethods
	{
		public delegate void ReceiveMockCallback<RecvType>(HttpStatusCode statusCode, RecvType result, string message);

		// ExtensionMethodをJIT出来なかった人への救済
		public static void StartReceiveMock<SendType, RecvType>(this IHttpPostBaseMock<SendType, RecvType> post)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(callReceiveMock<SendType, RecvType>), post);
		}

		private static void callReceiveMock<SendType, RecvType> (System.Object selfObj)
		{
			var self = selfObj as IHttpPostBaseMock<SendType, RecvType>;
			if(self != null)
			{
				Thread.Sleep(self.CallTimeSpan);
				
				ApplicationServerAPI.AddMainThreadTask(() => {
					self.Receiver(self.StatusCode, self.MakeRecvData(), self.MessageOnError);
				});
			}
			else
			{
			}
		}
	}
}
