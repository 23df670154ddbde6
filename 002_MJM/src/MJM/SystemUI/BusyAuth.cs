using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DraveBex;

namespace MJM.SystemUI
{
	/// <summary>
	/// Busy indicator (NowLoading): while at least one BusyAuth plays, a full-screen touch mask on
	/// the System screen blocks every touch below it and the WAITING animation loops at the centre.
	/// Each instance is one request, named for the log; Dispose ends it.
	/// </summary>
	public class BusyAuth : IDisposable
	{
		/// <summary>
		/// A request made with is_20seconds_timeout stops itself after this many seconds of play.
		/// </summary>
		private const float TimeoutSeconds = 20f;

		private static readonly List<BusyAuth> playing = new List<BusyAuth>();
		private static TouchMask touchMask = null;
		private static AEPlayer cursor = null;
		private static Coroutine timeoutTask = null;

		private readonly string name;
		private readonly bool isTimeout;
		private float playStartTime;
		private bool disposed = false;

		/// <param name="name">Name of the request, for the log</param>
		/// <param name="isAlwaysDispCursor">Shows the indicator from the start; false makes it stopped, for a later Play</param>
		/// <param name="is_20seconds_timeout">Stops by itself after 20 seconds of play</param>
		public BusyAuth(string name, bool isAlwaysDispCursor = true, bool is_20seconds_timeout = false)
		{
			this.name = name;
			this.isTimeout = is_20seconds_timeout;
			if (isAlwaysDispCursor)
			{
				Play();
			}
		}

		public string Name
		{
			get { return name; }
		}

		public bool IsPlaying
		{
			get { return playing.Contains(this); }
		}

		public void Play()
		{
			if (disposed || IsPlaying) return;
			playStartTime = Time.realtimeSinceStartup;
			playing.Add(this);
			updateDisp();
		}

		public void Stop()
		{
			if (!playing.Remove(this)) return;
			updateDisp();
		}

		public void Dispose()
		{
			if (disposed) return;
			Stop();
			disposed = true;
		}

		/// <summary>
		/// Shows the mask and the cursor while any request plays, and removes them with the last.
		/// </summary>
		private static void updateDisp()
		{
			if (playing.Count > 0)
			{
				if (touchMask == null)
				{
					touchMask = new TouchMask("BusyAuth", TouchWrapper.TouchAreaGroupName.System, (int)SystemUIPriority.BusyAuth);
				}
				if (cursor == null && DraveBex.FileSets.SYSTEM.MESSAGE.IsLoaded)
				{
					cursor = AEItemCreator.CreateAEPlayar(DraveBex.FileSets.SYSTEM.MESSAGE.CompList.WAITING_M, AEScreens.System);
					if (cursor != null)
					{
						cursor.wrapMode = DraveBex.WrapMode.Loop;
						cursor.priority = (int)SystemUIPriority.BusyAuth + 1;
						cursor.Play();
						AEFunctions.ConnectToLayoutPivot(cursor.gameObject, AEFunctions.GetAEManager(AEScreens.System), LayoutBase.MIDDLE_CENTER, LayoutMode.SAFE_AREA);
					}
				}
				if (timeoutTask == null && playing.Exists(auth => auth.isTimeout))
				{
					timeoutTask = CoroutineBeh.StartCoroutine(timeoutWatch());
				}
			}
			else
			{
				if (cursor != null)
				{
					AEItemCreator.DestroyAEPlayer(cursor);
					cursor = null;
				}
				if (touchMask != null)
				{
					touchMask.Dispose();
					touchMask = null;
				}
			}
		}

		/// <summary>
		/// Runs while a request with the timeout plays, and stops each one that has played too long.
		/// </summary>
		private static IEnumerator timeoutWatch()
		{
			while (playing.Exists(auth => auth.isTimeout))
			{
				foreach (var auth in playing.FindAll(a => a.isTimeout && Time.realtimeSinceStartup - a.playStartTime >= TimeoutSeconds))
				{
					Debug.LogWarning(string.Format("BusyAuth : {0} timed out", auth.name));
					auth.Stop();
				}
				yield return null;
			}
			timeoutTask = null;
		}
	}
}
