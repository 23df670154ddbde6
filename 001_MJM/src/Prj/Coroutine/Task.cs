/*
 * Typed coroutine tasks built on TaskBase: Task runs a continuation with no result, and
 * Task<ResultType> stores its continuation's result in Result, so later continuations and code
 * outside the coroutine can read it. Each Create overload that takes a continuation adds one
 * routine built by CreateRoutine, and the parameterless ones add none. Overloads that take a
 * parameter store the Argument with SetArgument and pass a getter made by createGetParamDelegate
 * for that same task. OnComplete and InterruptOn return the concrete type, so calls can be
 * chained.
 */
using UnityEngine;
using System.Collections;
using System;

//---------------------------------------------------------------------------
// Taskを拡張して、次のTaskを返すことで、次のTaskを開始できるようにしたクラス
// 注意：Taskとは型が違うので注意
// Result：前のTaskの結果を継続に渡すのに使う（コルーチンの外でも参照できる）
//---------------------------------------------------------------------------
using ZENROTOR;

namespace Prj.Coroutine {
	// 戻り値なし
	public class Task : TaskBase {
		private Task() {}
		
		private Task( Continuation cont ) {
			routines.Add ( CreateRoutine( cont ) );
		}
	
		public static Task Create() {
			return new Task();
		}
		
		public static Task Create( Continuation cont ) {
			return new Task( cont );
		}
		
		public static Task Create<ParamType>( ContinuationWithParam<ParamType> cont , Argument arg ) {
			Task task = new Task();
			task.SetArgument( arg );
			task.routines.Add( CreateRoutine( cont, createGetParamDelegate<ParamType>( task ) ) );
			return task;
		}
		
		public new IEnumerator OnComplete( Action<Task> callback ) {
			return base.OnComplete( taskBase => { callback( taskBase as Task); } );
		}
		
		public Task InterruptOn( Interrupter interrupter ) {
			base.AddInterrupter( interrupter );
			return this;
		}
	}
	
	// 戻り値あり
	public class Task<ResultType> : TaskBase {
		private Task() {}
		
		private Task( Continuation<ResultType> cont ) {
			// This setter lambda is the only path by which the routine's value reaches Result.
			routines.Add ( CreateRoutine( cont, (ResultType res)=>Result=res ) );
		}
		
		public ResultType Result{ get; set; }
		
		public static Task<ResultType> Create() {
			return new Task<ResultType>();
		}
		
		public static Task<ResultType> Create( Continuation<ResultType> cont ) {
			return new Task<ResultType>( cont );
		}

		public static Task<ResultType> Create<ParamType>( ContinuationWithParam<ParamType,ResultType> cont , Argument arg ) {
			Task<ResultType> task = new Task<ResultType>();
			task.SetArgument( arg );
			// The lambda captures task, so the result lands on the instance being returned.
			task.routines.Add( CreateRoutine( cont, createGetParamDelegate<ParamType>( task ), (ResultType res)=>task.Result=res ) );
			return task;
		}
		
		/// <summary>
		/// A continuation without a result produces a plain Task; this forwards to the inherited
		/// generic ContinueWith with ResultType as the parameter type.
		/// </summary>
		public Task ContinueWith( ContinuationWithParam<ResultType> nextCont ) {
			return ContinueWith<ResultType>( nextCont );
		}
		
		public Task<NextResultType> ContinueWith<NextResultType>( ContinuationWithParam<ResultType,NextResultType> nextCont ) {
			return ContinueWith<ResultType,NextResultType>( nextCont );
		}

		public new IEnumerator OnComplete( Action<Task<ResultType>> callback ) {
			return base.OnComplete( taskBase => { callback( taskBase as Task<ResultType>); } );
		}
		
		public Task<ResultType> InterruptOn( Interrupter interrupter ) {
			base.AddInterrupter( interrupter );
			return this;
		}
	}
}
