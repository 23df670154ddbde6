/*
 * Runs render tasks one at a time through a queue driven by a global coroutine. The static
 * constructor runs on the first AddRenderTask call; it creates a QueueServer and starts its
 * Coroutine through GlobalSceneManager.
 */
using MJM.RenderServer.Impl;
using System;
using System.Collections;
using UnityEngine;


namespace MJM.RenderServer {
	internal static class RenderServer {
		static QueueServer queueServer;

		static RenderServer() {
			queueServer = new QueueServer();

			if( queueServer == null ) {
				throw new NullReferenceException( "RenderServer could not start up." );
			}

			GlobalSceneManager.StartGlobalCoroutine( queueServer.Coroutine() );
		}

		public static void AddRenderTask( IRenderTask task ) {
			queueServer.AddRenderTask( task );
		}
	}
}


namespace MJM.RenderServer.Impl
{
	using System.Collections.Generic;

	class QueueServer
	{
		public QueueServer() {
			queue = new Queue<QueueUnit>();
		}

		public bool ServerStop {
			get { return _serverStop; }
			set { _serverStop = value; }
		}

		public void AddRenderTask( IRenderTask task ) {
			queue.Enqueue( new QueueUnit( task ) );
		}

		/// <summary>
		/// Each pass runs at most one task to completion, yielding whatever it yields, then waits a
		/// frame before the next pass.
		/// </summary>
		public IEnumerator Coroutine() {
			while( true ) {
				var e = RunningQueue();

				while( e.MoveNext() ) {
					yield return e.Current;
				}

				yield return null;
			}
		}

		/// <summary>
		/// キューから実行するべきタスクを抽出します.
		/// エラーが発生した場合や, 参照がなくなったタスクはスキップします.
		/// </summary>
		/// <returns>タスク. もし見つからなかった場合はnull.</returns>
		IRenderTask GetTask() {
			IRenderTask task = null;


			// Skips entries whose task has been collected or disposed, and stops when the queue is
			// empty. It throws when a live target is not an IRenderTask.
			while( task == null ) {
				if( queue.Count <= 0 ) {
					break;
				}

				var unit = queue.Dequeue();
				if( unit == null ) {
					break;
				}

				if( !unit.weakReference.IsAlive ) {
					continue;
				}

				var tempTask = unit.weakReference.Target as IRenderTask;
				if( tempTask == null ) {
					throw new InvalidCastException( "[" + unit.name + "] is not render task." );
				}

				if( tempTask.IsDisposed ) {
					continue;
				}

				task = tempTask;
			}

			return task;
		}

		IEnumerator RunningQueue() {
			if( _serverStop ) {
				yield break;
			}

			if( queue.Count <= 0 ) {
				// Unloading unused assets and forcing a GC happens once, after a task has yielded
				// and the queue has emptied; isDirty is then cleared.
				if( isDirty ) {
					Resources.UnloadUnusedAssets();
					System.GC.Collect();
					isDirty = false;
				}

				yield break;
			}

			var task = GetTask();

			if( task == null ) {
				yield break;
			}

			var e = task.RenderTaskExec();
			while( e.MoveNext() ) {
				isDirty = true;
				yield return e.Current;
			}
		}


		/// <summary>
		/// Keeps only a weak reference, so a queued task can still be collected. The name is stored
		/// for the error message.
		/// </summary>
		class QueueUnit
		{
			public string name;
			public WeakReference weakReference;

			public QueueUnit( IRenderTask task ) {
				name = task.Name;
				weakReference = new WeakReference( task );
			}
		}

		bool isDirty = false;
		bool _serverStop = false;

		Queue<QueueUnit> queue;
	}
}
