  using System.Security.Cryptography;
using System.Net;
using MJM;

namespace MJM.Network.Report
{
    //=========================================================
    /// <summary>
    /// デバイス情報報告デリゲート
    /// </summary>
    public delegate void ReceiveUploadDeviceInfoCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode                        //HTTPステータスコード
    );

    //=========================================================
    /// <summary>
    /// メモリ不足報告
    /// </summary>
    public delegate void ReceiveMemWarnCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode                        //HTTPステータスコード
    );
}
