/*
 * Keeps the delivery download list in step with the application server. Start makes an empty list
 * and launches a coroutine loop. Each pass runs dlListTask, which requests the file list and, on
 * success, replaces DownloadList and sets HasValidSettings and UseUnityHTTPDownload. The loop then
 * idles frame by frame until Reacquire raises a flag. If the main task ever completes, including
 * by error, OnComplete logs it and starts a new main task, so requests resume.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using MJM.Network;
using System.Linq;
using Const = MJM.Delivery.DeliveryFileSettings;

namespace MJM.Delivery
{
	internal class DeliveryFileManager
	{
		/// <summary>
		/// Set by Reacquire and cleared only by the main loop, so several calls before the loop
		/// checks it collapse into one new request.
		/// </summary>
		private bool needReacquire = false;
		public DeliveryFileManager()
		{
		}

		/// <summary>
		/// Static, so it is shared by all instances, and it changes only on a successful response;
		/// a failed request keeps the previous value.
		/// </summary>
		public static bool UseUnityHTTPDownload { private set; get; }

		public DownloadList DownloadList { get; private set; }

		public bool IsWaitingDownloadListResponse { get; private set; }

		public bool HasValidSettings { private set; get; }

		public void Start()
		{
			WriteLog("DeliveryFileManager start.");

			DownloadList = new DownloadList();
			startMainTask();
		}

		private void startMainTask()
		{
			var coroutine = Prj.Coroutine.Task
				.Create(task)
				.OnComplete((t) =>
				{
					string resultLog = "main task completed";
					if (t.Error != null) { resultLog = resultLog + " by error : " + t.Error; }
					WriteLog(resultLog);
					WritePlayLog(resultLog);
					startMainTask();
				});

			CoroutineBeh.StartCoroutine(coroutine);
		}

		public void Reacquire()
		{
			needReacquire = true;
		}

		IEnumerator task()
		{
			WriteLog("main task start.");

			while (true)
			{
				WriteLog("sub tasks start.");

				// Captured by the lambda and set through dlListTask's endAction, which it calls on
				// both success and failure.
				bool isDone = false;
				CoroutineBeh.StartCoroutine(dlListTask(() => isDone = true));

				while (!isDone)
				{
					yield return null;
				}

				WriteLog("sub tasks done.");

				while (true)
				{
					// Checked once per frame after the sub task. A Reacquire that arrives while a
					// request is still running leaves the flag set, so the loop breaks at once and
					// requests again.
					if (needReacquire)
					{
						needReacquire = false;
						break;
					}

					yield return null;
				}
			}
		}


		public struct Data
		{
			public readonly string URL;
			public readonly string Expire;
			public readonly int FileSize;

			public Data(string url, string expire, int fileSize)
			{
				URL = url;
				Expire = expire;
				FileSize = fileSize;
			}

			public string SaveFileName {
				get
				{
					// Takes the last path segment, e.g. a URL whose path is /a/b/file.tar gives
					// "file.tar"; a URL with only a root path gives "/". A relative or malformed
					// URL makes the Uri constructor throw.
					var uri = new Uri(URL);
					if (uri != null && uri.Segments.Length > 0)
					{
						return uri.Segments[uri.Segments.Length - 1];
					}

					return string.Empty;
				}
			}

			public override string ToString()
			{
				// Doubled braces are string.Format escapes that produce the literal braces of the
				// JSON-like text.
				return string.Format("{{\"url\":\"{0}\", \"expire\":\"{1}\", \"size\":{2}}}", URL, Expire, FileSize);
			}
		}

		IEnumerator dlListTask(Action endAction)
		{
			WriteLog("  dlListTask start.");

			bool isBusy = true;
			Data[] dlFiles = null;

			// The server callback clears isBusy, and the loop below polls it once per frame until
			// the response arrives.
			IsWaitingDownloadListResponse = true;
			ApplicationServerAPI.RequestDownloadList((success, stat, list, useUnityHTTPDownload) =>
			{
				isBusy = false;

				if (success)
				{
					dlFiles = list;
					WriteLog("    dlListTask success. list size : {0}", list.Length);

					UseUnityHTTPDownload = useUnityHTTPDownload;
					WriteLog("    UseUnityHTTPDownload set to {0}", useUnityHTTPDownload);
				}
				else
				{
					WriteLog("    dlListTask failed. stat : {0}", stat);
				}
			});

			while (isBusy)
			{
				yield return null;
			}

			WriteLog("  dlListTask done.");
			IsWaitingDownloadListResponse = false;

			// A failed request signals the end before it throws, so the main task goes on to wait
			// for the next Reacquire, which asks again.
			if(dlFiles == null)
			{
				HasValidSettings = false;
				WriteLog("dlListTask throws exception.");
				endAction();
				throw new InterruptException("download list is empty.");
			}

			// A fresh list replaces the old one, so files the server no longer sends drop out;
			// entries sharing a save name keep only the first.
			this.DownloadList = new DownloadList();
			dlFiles.Select(file => new DownloadFileData(file.SaveFileName, file.URL, FileType.Delivery, file.FileSize))
					.ToList()
					.ForEach(file => this.DownloadList.AddDeliveryDownloadFile(file));

			HasValidSettings = true;
			endAction();
		}

		class InterruptException : ApplicationException
		{
			public InterruptException(string message) : base(message)
			{
			}
		}

		/// <summary>
		/// WriteLog discards its arguments; only WritePlayLog, which main task completion uses,
		/// writes under the "DELIVERY" tag and flushes on every call.
		/// </summary>
		static void WriteLog(string format, params object[] args)
		{
		}

		static void WritePlayLog(string format, params object[] args)
		{
			PlayLog.AppendLine("DELIVERY", string.Format(format, args));
			PlayLog.Flush();
		}
	}
}
