using System.Net;

namespace MJM.Network.Keepalive
{
    //=========================================================
    /// <summary>
    /// Keepaliveリクエストデリゲート
    /// </summary>
    public delegate void ReceiveIndexCallback(
        HttpStatusCode statusCode);
}
