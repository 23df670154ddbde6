  using System.Security.Cryptography;
using System.Net;
using MJM;


namespace MJM.Network.Report
{
    //=========================================================
    /// <summary>
    /// アプリケーションエラー報告デリゲート
    /// </summary>
    public delegate void ReceiveAppErrorCallback(
        bool success,  //成功フラグ
        HttpStatusCode statusCode     //HTTPステータスコード
    );
}
