/*
 * Runs a chain of coroutine steps as one IEnumerator. Each step is a Routine delegate that builds
 * an IEnumerator from a continuation only when its turn comes. MoveNext drives that iterator to
 * the end, then builds and drives the next one, exposing the inner Current to the caller.
 * ContinueWith overloads append a step and return a new Task that shares the same routines list
 * and copies the completion handlers and interrupters registered so far. Results travel through
 * the Result of the Task whose setter the step received, and are read lazily as the next step's
 * parameter.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Prj.Coroutine
{
    public class Argument
    {
        /// <summary>
        /// Holds one value of any type until Get casts it.
        /// </summary>
        private object value;

        public Argument(object obj)
        {
            value = obj;
        }

        public T Get<T>()
        {
            // A direct cast, so asking for a type other than the stored one throws
            // InvalidCastException.
            return (T)value;
        }
    }

    /// <summary>
    /// Task内でTaskを追加したい場合はContinueWith系列のメソッドを使ってください。
    /// </summary>
    public abstract class TaskBase : IEnumerator
    {
        protected delegate IEnumerator Routine();

        /// <summary>
        /// Every task made by ContinueWith from this one is given this same list object, so the
        /// whole chain appends to and runs from one list.
        /// </summary>
        protected List<Routine> routines = new List<Routine>();
        private List<Interrupter> interrupters = new List<Interrupter>();

        /// <summary>
        /// Delegates are immutable, so the += in ContinueWith copies only the handlers present at
        /// that moment.
        /// </summary>
        private Action taskCompletedEvent;
        /// <summary>
        /// Null until the first MoveNext starts the chain; afterwards it points at the routine that
        /// is running.
        /// </summary>
        private IEnumerator<Routine> routineIterator = null;
        /// <summary>
        /// The current routine's iterator; null before a routine starts and between routines.
        /// </summary>
        private IEnumerator processIterator = null;
        private Argument argument;

        protected TaskBase() { }

        public Exception Error { get; private set; }

        /// <summary>
        /// 処理先にタスクを追加する
        /// メソッドチェーンとしても利用可能
        /// </summary>
        public Task ContinueWith(Continuation nextCont)
        {
            var nextTask = Task.Create();
            // Because the list is shared, calling ContinueWith twice on the same task adds both
            // steps to one sequence instead of branching.
            nextTask.routines = routines; //リストのポインタを渡す
            nextTask.routines.Add(
                CreateRoutine(nextCont)
            );
            // Handlers registered on this task after this call do not reach nextTask.
            nextTask.taskCompletedEvent += taskCompletedEvent; //イベント登録
            nextTask.interrupters.AddRange(interrupters);
            return nextTask;
        }

        /// <summary>
        /// 処理先に結果取得用のタスクを追加する
        /// メソッドチェーンとしても利用可能
        /// </summary>
        public Task<NextResultType> ContinueWith<NextResultType>(Continuation<NextResultType> nextCont)
        {
            var nextTask = Task<NextResultType>.Create();
            // The lambda captures nextTask, so when the continuation calls the setter its value
            // lands in nextTask.Result.
            System.Action<NextResultType> result = (NextResultType res) =>
            {
                nextTask.Result = res;
            };
            nextTask.routines = routines; //リストのポインタを渡す
            nextTask.routines.Add(
                CreateRoutine<NextResultType>(nextCont, result) //ここに結果を代入するアクションを渡す
            );
            nextTask.taskCompletedEvent += taskCompletedEvent; //イベント登録
            nextTask.interrupters.AddRange(interrupters);
            return nextTask;
        }

        /// <summary>
        /// 引数付きの処理先にタスクを追加する
        /// メソッドチェーンとしても利用可能
        /// </summary>
        public Task ContinueWith<NextParamType>(ContinuationWithParam<NextParamType> nextCont)
        {
            var nextTask = Task.Create();
            nextTask.routines = routines;
            // The parameter getter is built now, from this task's state at chaining time; see
            // createGetParamDelegate.
            nextTask.routines.Add(
                CreateRoutine<NextParamType>(nextCont, createGetParamDelegate<NextParamType>(this))
            ); 
            nextTask.taskCompletedEvent += taskCompletedEvent; //イベント登録
            nextTask.interrupters.AddRange(interrupters);
            return nextTask;
        }

        /// <summary>
        /// 引数付きの処理先に結果取得用のタスクを追加する
        /// メソッドチェーンとしても利用可能
        /// </summary>
        public Task<NextResultType> ContinueWith<NextParamType, NextResultType>(ContinuationWithParam<NextParamType, NextResultType> nextCont)
        {
            var nextTask = Task<NextResultType>.Create();
            System.Action<NextResultType> result = (NextResultType res) =>
            {
                nextTask.Result = res;
            };
            nextTask.routines = routines;
            nextTask.routines.Add(
                CreateRoutine<NextParamType, NextResultType>(nextCont, createGetParamDelegate<NextParamType>(this), result)
            ); 
            nextTask.taskCompletedEvent += taskCompletedEvent; //イベント登録
            nextTask.interrupters.AddRange(interrupters);
            return nextTask;
        }

        /// <summary>
        /// 引数付きの処理先に引数を代入して結果取得用のタスクを追加する
        /// メソッドチェーンとしても利用可能
        /// </summary>
        public Task<NextResultType> ContinueWith<NextParamType, NextResultType>(ContinuationWithParam<NextParamType> nextCont)
        {
            var nextTask = Task<NextResultType>.Create();
            nextTask.routines = routines;
            nextTask.routines.Add(
                CreateRoutine<NextParamType>(nextCont, createGetParamDelegate<NextParamType>(this))
            ); 
            nextTask.taskCompletedEvent += taskCompletedEvent; //イベント登録
            nextTask.interrupters.AddRange(interrupters);
            return nextTask;
        }

        protected void SetArgument(Argument arg)
        {
            argument = arg;
        }

        /// <summary>
        /// 注: setterは与えないので明示的にArgumentクラスを利用した代入を行ってください。
        /// </summary>
        protected static Func<NextParamType> createGetParamDelegate <NextParamType>(TaskBase selfBase)
        {
            Func<NextParamType> getter;
            // A pending Argument takes priority over a previous result. It is read at chaining
            // time and then cleared, so only the next ContinueWith receives it.
            if (selfBase.argument != null) //引数が登録されていたら利用する
            {
                // Get casts here, so an Argument whose value does not fit NextParamType throws
                // during ContinueWith, not when the step runs.
                var argValue = selfBase.argument.Get<NextParamType>();
                selfBase.argument = null; //引数はTask内では一つまで
                getter = () => { 
                    return argValue; 
                };
            }
            else if (selfBase is Task<NextParamType>) //戻り値が指定されていたら利用する
            {
                // Result is read when the step runs, not now, so the step sees what the previous
                // step set: if a Task<int> step called its setter with 5, the next step receives
                // 5.
                var self = (Task<NextParamType>)selfBase;
                getter = () =>
                {
                    return self.Result;
                };
            }
            else
            {
                getter = () =>
                {
                    // With neither source the step gets the type's default, e.g. 0 for int or null
                    // for a reference type.
                    return default(NextParamType);
                };
            }

            return getter;
        }

        protected static Routine CreateRoutine(Continuation cont)
        {
            var scheduled = new Routine(delegate {
                // A null continuation yields a null iterator; MoveNext then throws on it inside
                // its try, so the chain ends with Error set.
                if (cont == null) { return null; }
                return cont(); //callback instance
            });
            return scheduled;
        }

        protected static Routine CreateRoutine<ResultType>(Continuation<ResultType> cont, Action<ResultType> resultSetter)
        {
            var scheduled = new Routine(delegate {
                if (cont == null) { return null; }
                return cont(resultSetter); //callback instance
            });
            return scheduled;
        }

        protected static Routine CreateRoutine<ParamType>(ContinuationWithParam<ParamType> cont, Func<ParamType> getParam)
        {
            var scheduled = new Routine(delegate {
                if (cont == null) { return null; }
                return cont(getParam()); //callback instance
            });
            return scheduled;
        }

        protected static Routine CreateRoutine<ParamType, ResultType>(ContinuationWithParam<ParamType, ResultType> cont, Func<ParamType> getParam, Action<ResultType> resultSetter)
        {
            var scheduled = new Routine(delegate {
                if (cont == null) { return null; }
                return cont(getParam(), resultSetter); //callback instance
            });
            return scheduled;
        }

        /// <summary>
        /// 注: このメソッドは内部実装利用のためにprotectedになっていますので、公開メソッドとしてはラップしたものを利用してください
        /// 完了時に処理を行いたい場合はこのメソッドを利用してください
        /// TaskがentryになっているRoutineが実行される前にイベントハンドラを登録するならこっち(Task側ではなく, Task配列を保持するもう片方を使う)を使ってください
        /// Routinesのentry前に記入するとちゃんと動きません。
        /// </summary>
        protected IEnumerator OnComplete(Action<TaskBase> callback)
        {
            // The callback is wrapped so it receives this task when completion fires.
            taskCompletedEvent += () =>
            {
                callback(this);   
            };
            // Returning this lets a caller register a handler and use the task as the enumerator
            // in one expression.
            return this;
        }

        /// <summary>
        /// 注: このメソッドは内部実装利用のためにprotectedになっていますので、公開メソッドとしてはラップしたものを利用してください
        /// 完了時に処理を行いたい場合はこのメソッドを利用してください
        /// TaskがentryになっているRoutineが実行される前にイベントハンドラを登録するならこっち(Task側ではなく, Task配列を保持するもう片方を使う)を使ってください
        /// Routinesのentry前に記入するとちゃんと動きません。
        /// </summary>
        public IEnumerator OnComplete(Action callback)
        {
            taskCompletedEvent += callback;
            return this;
        }

        protected void AddInterrupter(Interrupter interrupter)
        {
            this.interrupters.Add(interrupter);
        }

        //==Implementing IEnumerator==
        public object Current
        {
            get
            {
                if (processIterator != null)
                    return processIterator.Current;
                return null;
            }
        }
        
        public void Reset() // IEnumerator.Reset
        {
            throw new NotSupportedException();
        }

        public bool MoveNext()
        {
            // Checked at every step, including those entered through the recursive call below. A
            // true result fires completion, drops the current iterator and clears the shared
            // routines list, so every task on that list sees it empty.
            if (interrupters.Any((Interrupter interrupter) => { return interrupter(); }))
            {
                if (taskCompletedEvent != null) taskCompletedEvent();
                processIterator = null;
                routines.Clear();
                return false;
            }

            if (routineIterator == null)
            {
                // With no routines, completion fires at once and nothing runs.
                if (false == start()) //routinesが無い時
                {
                    if (taskCompletedEvent != null) taskCompletedEvent();
                    return false;
                }

                if (routineIterator == null) //routineイテレータが無い
                    return false;
            }

            bool result = false;
            try
            {
                // A routine's iterator is created only when it is first advanced, which is why
                // parameter getters see results set by earlier steps.
                if (processIterator == null)
                {
                    processIterator = routineIterator.Current();
                }

                result = processIterator.MoveNext();
            }
            catch (Exception e)
            {
                // Error is stored before the handlers run so they can inspect it; MoveNext then
                // returns false.
                Error = e;
                if (taskCompletedEvent != null) taskCompletedEvent();
                return false;
            }

            if (false == result)
            {
                // Moves to the next routine; when none is left, the chain is finished.
                if (false == routineIterator.MoveNext()) 
                {
                    if (taskCompletedEvent != null) taskCompletedEvent();
                    return false;
                }
                processIterator = null;
                // Recursing starts the next routine within this same call, so the caller never
                // gets an empty step between routines.
                return MoveNext();
            }
            return true;
        }

        private bool start()
        {
            if (routines.Count > 0)
            {
                // The List enumerator is taken on the first MoveNext; changing the list afterwards
                // invalidates it, so a step appended after that point makes its next MoveNext
                // throw InvalidOperationException.
                routineIterator = routines.GetEnumerator();
                return routineIterator.MoveNext();
            }
            return false;
        }
    }
}
