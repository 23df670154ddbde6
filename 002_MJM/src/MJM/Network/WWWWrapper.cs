/*
 * Wraps a Unity WWW request and adds a timeout that fires only when progress stalls. The
 * constructor starts the download and launches a watcher coroutine through GlobalSceneManager.
 * Reads pass straight through to the inner WWW, except error, which returns a fixed "timedout"
 * string once the watcher has set isTimedout. Dispose releases the WWW only once, and it also ends
 * the watcher without marking a timeout.
 */
#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion
namespace MJM.Network
{
	/// <summary>
	/// WWWクラス
	/// </summary>
	internal sealed class WWWWrapper : IDisposable
	{
		#region 変数定義
		private WWW www;
		private bool isDisposed;
		#endregion

		#region メソッド定義
		public WWWWrapper(string url) :
			this(url, new TimeSpan(0, 0, Settings.TimeoutTimeSec))
		{
		}


		/// <summary>
		/// URLにアクセスしデータを取ってくる
		/// </summary>
		/// <param name="url"></param>
		/// <param name="timeout"></param>
		public WWWWrapper(string url, TimeSpan timeout)
		{
			www = new WWW(url);

			GlobalSceneManager.StartGlobalCoroutine(timeoutTimer(timeout));
		}


		public AudioClip audioClip
		{
			get
			{


				return www.GetAudioClip();
			}
		}

		public byte[] bytes
		{
			get
			{
				return www.bytes;
			}
		}



		private static readonly string TimedoutMessage = "timedout";
		public string error
		{
			get
			{
				if (isTimedout)
				{
					return TimedoutMessage;
				}
				return www.error;
			}
		}

		public bool isDone
		{
			get
			{
				return www.isDone;
			}
		}

		public bool isTimedout
		{
			get;
			private set;
		}

		public float progress
		{
			get
			{
				return www.progress;
			}
		}

		public Texture2D texture
		{
			get
			{

				return www.texture;

			}
		}

		public AssetBundle assetBundle
		{
			get
			{


				return www.assetBundle;
			}
		}




		public void Dispose()
		{
			if (!isDisposed)
			{
				www.Dispose();
				isDisposed = true;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			www.LoadImageIntoTexture(tex);
		}



		/// <summary>
		/// The deadline restarts whenever progress rises more than 0.01 above its value at the last
		/// restart. With the default 15 seconds, a download that keeps advancing never times out.
		/// At the deadline it marks a timeout only if the request is neither done nor already
		/// reporting an error.
		/// </summary>
		private IEnumerator timeoutTimer(TimeSpan timeout)
		{
			var entryTime = DateTime.Now;
			var timeoutSpan = timeout;
			float last_progress = 0f;

			while (DateTime.Now - entryTime < timeoutSpan && !isDisposed)
			{
				if (progress - last_progress > 0.01f)
				{
					last_progress = progress;
					entryTime = DateTime.Now;
				}

				yield return new WaitForEndOfFrame();
			}

			if (!isDisposed && !isDone && String.IsNullOrEmpty(error))
			{
				isTimedout = true;
			}
		}


		#endregion
	}
}
