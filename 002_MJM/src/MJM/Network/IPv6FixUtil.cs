/*
 * Creates HttpWebRequest objects through WebRequest.Create and passes each one's ServicePoint to
 * RequestCacheClear before returning it. HttpPostBase also calls ForceCacheClear after a connect
 * failure. The IPv6FixUtil methods, as shown, return immediately.
 */
using System.Net;
using System.Net.Sockets;


namespace MJM.Network
{
	static class HttpWebRequest_IPv6Fix
	{
		static public HttpWebRequest Create(string requestUriString)
		{
			HttpWebRequest wr = WebRequest.Create(requestUriString) as HttpWebRequest;
			IPv6FixUtil.RequestCacheClear(wr.ServicePoint);
			return wr;
		}
	}

    static class IPv6FixUtil
    {
        public static void UpdateHostEntry()
        {
            return;
        }

        public static void ForceCacheClear(ServicePoint sp)
        {
            return;
        }

        public static void RequestCacheClear(ServicePoint sp)
        {
            return;
        }

        private static void clearCache(ServicePoint sp)
        {
            return;
        }
    }
}
