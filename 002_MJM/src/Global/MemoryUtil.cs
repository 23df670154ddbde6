/*
 * Frees memory over several frames. A coroutine first waits for Resources.UnloadUnusedAssets to
 * finish, then forces a full garbage collection. Callers poll IsBusy, and Dispose cancels the work
 * early.
 */
using System.Collections;
using System;


using UnityEngine;
using ResourceUnloadAsync = UnityEngine.AsyncOperation;

namespace Global
{
	public static class MemoryUtil
	{

		public class MemoryCollector : IDisposable
		{
			Coroutine m_task;

			public MemoryCollector()
			{
				// Set before the coroutine starts so a caller polling right after construction
				// sees the collector as busy.
				IsBusy = true;
				m_task = CoroutineBeh.StartCoroutine(this.mainTask());
			}

			public bool IsBusy { get; private set; }

			public void Dispose()
			{
				if (m_task != null)
				{
					// Stopping mid-unload leaves the unload operation running, but the garbage
					// collection steps are skipped.
					CoroutineBeh.StopCoroutine(m_task);
					m_task = null;
				}

				IsBusy = false;
			}

			IEnumerator mainTask()
			{
				long before = System.GC.GetTotalMemory(false);
				ResourceUnloadAsync async_op = Resources.UnloadUnusedAssets();
				while (!async_op.isDone)
				{
					yield return null;
				}
				// The second Collect reclaims objects whose finalizers ran during
				// WaitForPendingFinalizers.
				System.GC.Collect();
				System.GC.WaitForPendingFinalizers();
				System.GC.Collect();
				long after = System.GC.GetTotalMemory(false);
				long diff = before - after;
				IsBusy = false;

			}
		}
	}
}
