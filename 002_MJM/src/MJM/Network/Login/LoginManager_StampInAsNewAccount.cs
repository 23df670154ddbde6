using System.Net;
using System.Security.Cryptography;

namespace MJM.Network.Login
{
    //=========================================================
    /// <summary>
    /// スタンプ新規アカウント レスポンスデリゲート
    /// </summary>
    public delegate void ReceiveNewAccountStampCallback(
        bool success,                //成功フラグ
        HttpStatusCode statusCode,   //HTTPステータスコード
        LoginStampData loginStampData);
}
