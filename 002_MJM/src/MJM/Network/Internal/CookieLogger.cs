/*
 * Defines a logging hook for cookies sent or received. Log has an empty body, so calls to it have
 * no effect.
 */
using System.Net;

namespace MJM.Network.Internal
{
    internal static class CookieLogger
    {
        public enum CommunicateType
        {
            Send,
            Recv,
        }


        public static void Log(string url, CookieCollection cookies, CommunicateType communicateType, System.Type communicateObjType)
        {
        }
    }
}
