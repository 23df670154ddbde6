/*
 * Declares AssertException for assertion failures and PrjDebug, a static facade for assert, trap,
 * trace, warning, pause and hook-setting calls. Every PrjDebug method is marked
 * Conditional("USE_PRJ_DEBUG"), so when that symbol is undefined while the calling code is
 * compiled, the compiler drops the call and its argument expressions, including any formatting or
 * side effects in them. Callers therefore must not depend on those arguments being evaluated. The
 * conditional methods all return void, as that attribute requires.
 */
using System;
using System.Diagnostics;

namespace ZENROTOR
{
    /// <summary>
    /// Assert例外クラス
    /// </summary>
    public class AssertException : Exception
    {
        public AssertException() : base() { }
        /// <summary>
        /// ToString is called on message first, so a null message throws NullReferenceException; a
        /// string argument binds to the string overload instead.
        /// </summary>
        public AssertException(object message) : base(message.ToString()) { }
        public AssertException(string message) : base(message) { }
    }

    /// <summary>
    /// デバッグ用クラス
    /// </summary>
    public static class PrjDebug
    {
        static PrjDebug()
        {
        }

        /// <summary>
        /// ASSERT
        /// </summary>
        [Conditional("USE_PRJ_DEBUG")]
        public static void Assert(bool condition)
        {
        }

        /// <summary>
        /// ASSERT
        /// </summary>
        [Conditional("USE_PRJ_DEBUG")]
        public static void Assert(bool condition, object message)
        {
        }

        /// <summary>
        /// TRAP
        /// </summary>
        [Conditional("USE_PRJ_DEBUG")]
        public static void Trap(object message)
        {
        }

        /// <summary>
        /// LOG
        /// </summary>
        [Conditional("USE_PRJ_DEBUG")]
        public static void Trace(object message)
        {
        }

        /// <summary>
        /// WARNING
        /// </summary>
        [Conditional("USE_PRJ_DEBUG")]
        public static void Warning(object message)
        {
        }

        /// <summary>
        /// ASSERT
        /// </summary>
        [Conditional("USE_PRJ_DEBUG")]
        public static void AssertFormat(bool condition, string format, params object[] args)
        {
        }

        /// <summary>
        /// TRAP
        /// </summary>
        [Conditional("USE_PRJ_DEBUG")]
        public static void TrapFormat(string format, params object[] args)
        {
        }

        /// <summary>
        /// LOG
        /// </summary>
        [Conditional("USE_PRJ_DEBUG")]
        public static void TraceFormat(string format, params object[] args)
        {
        }

        /// <summary>
        /// プレイ停止
        /// </summary>
        [Conditional("USE_PRJ_DEBUG")]
        public static void Pause()
        {
        }

        /// <summary>
        /// ログファンクション
        /// </summary>
        [Conditional("USE_PRJ_DEBUG")]
        public static void SetLogFunc(Action<object> normal = null, Action<object> error = null)
        {
        }

        /// <summary>
        /// 中断ファンクション
        /// </summary>
        [Conditional("USE_PRJ_DEBUG")]
        public static void SetPauseFunc(Action func)
        {
        }
    }
}
