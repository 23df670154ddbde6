/*
 * Declares a disposable render task with a name, a disposed flag and an IEnumerator step that
 * Unity can run as a coroutine.
 */
using MJM;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MJM.RenderServer
{
	interface IRenderTask : IDisposable
	{
		string Name { get; }

		bool IsDisposed{ get; }

		IEnumerator RenderTaskExec ();
	}
}
