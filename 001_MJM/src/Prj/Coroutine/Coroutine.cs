/*
 * Declares delegate shapes for coroutine steps: continuations that return IEnumerator, optionally
 * taking an input parameter and a result callback, plus an Interrupter that returns bool.
 */
using System.Collections;
using System;


namespace Prj.Coroutine
{
	// Coroutineの処理が成功したかを判定するための Interrupter 関数を返す。
	public delegate IEnumerator Continuation();
	public delegate IEnumerator ContinuationWithParam<ParamType>(ParamType param);
	public delegate IEnumerator ContinuationWithParam<ParamType, ResultType>(ParamType param, Action<ResultType> callback);
	public delegate IEnumerator Continuation<ResultType>(Action<ResultType> callback);
	public delegate bool Interrupter();
}
