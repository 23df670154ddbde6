  using System.Security.Cryptography;
using System.Net;
using MJM;

namespace MJM.Network.Config
{
    //=========================================================
    /// <summary>
    /// ホストURL取得レスポンスデリゲート
    /// </summary>
    public delegate void ReceiveGetHostURLCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode   //HTTPステータスコード
    );
}
