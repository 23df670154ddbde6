/*
 * Declares internal callbacks for the casino menu fetch and for casino play auth and cancel
 * requests, each getting success and HTTP status first.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Casino = MJM.Casino;
using MJM;

namespace MJM.Network.CasinoMenu
{
    /// <summary>
    /// Internal, so only this assembly can supply or invoke it, and it carries a ReceiveGetData
    /// payload.
    /// </summary>
    internal delegate void
    ReceiveGetCallback(bool success, HttpStatusCode statusCode, ReceiveGetData receiveData);
}


namespace MJM.Network.CasinoPlay
{
    ///<summary>認定リクエストのコールバック</summary> 
    internal delegate void ReceiveAuthCallback(
        bool success,
        HttpStatusCode statusCode,
        bool authOK,
        string message,
        string authKey,
        string matchingServerHost,
        bool needLogout
    );

    ///<summary>認定キャンセルのコールバック</summary> 
    internal delegate void ReceiveCancelCallback(
        bool success,
        HttpStatusCode statusCode,
        bool cancelOK);
}
