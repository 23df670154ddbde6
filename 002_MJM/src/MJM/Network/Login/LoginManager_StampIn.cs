using System.Net;
using System.Security.Cryptography;

namespace MJM.Network.Login
{
    //=========================================================
    /// <summary>
    /// スタンプログイン レスポンスデリゲート
    /// </summary>
    public delegate void ReceiveStampCallback(
        bool success,                //成功フラグ
        HttpStatusCode statusCode,   //HTTPステータスコード
        LoginStampData loginStampData);

}
