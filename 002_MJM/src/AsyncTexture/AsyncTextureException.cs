/*
 * Defines the exception type for AsyncTexture operations; the object overload builds its message
 * with ToString, so passing null throws a NullReferenceException there instead.
 */
using System;

namespace AsyncTexture
{
    /// <summary>
    /// AsyncTexture 操作時に発生する可能性がある例外です。
    /// </summary>
    public class AsyncTextureException : Exception
    {
        public AsyncTextureException()
            : base()
        {
        }

        public AsyncTextureException(object message)
            : base(message.ToString())
        {
        }

        public AsyncTextureException(string message)
            : base(message)
        {
        }
    }

}
