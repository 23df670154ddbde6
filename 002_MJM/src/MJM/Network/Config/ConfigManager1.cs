using UnityEngine;
using System.Net;
using System.Security.Cryptography;
using MJM;
using MJM.Delivery;
namespace MJM.Network.Config
{
    //=========================================================
    /// <summary>
    /// デリバリーダウンロードリストAPIレスポンスデリゲート
    /// </summary>
    internal delegate void ReceiveDownloadListCallback(
        bool success,
        HttpStatusCode statusCode,
        DeliveryFileManager.Data[] downloadList,
        bool useUnityHTTP);
}
