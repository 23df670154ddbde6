  using System.Security.Cryptography;
using System.Net;
using MJM;


namespace MJM.Network.Report
{
    //=========================================================
    /// <summary>
    /// インデックス送信デリゲート
    /// </summary>
    public delegate void ReceiveIndexCallback(
      bool success,  //成功フラグ
      HttpStatusCode statusCode,     //HTTPステータスコード
      int nextReportCount,  //次の集計報告カウント数
      bool clearOK   //集計報告完了フラグ
    );
}
