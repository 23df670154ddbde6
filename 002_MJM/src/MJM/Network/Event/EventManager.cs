  using System.Security.Cryptography;
using System.Net;
using MJM.Event;

namespace MJM.Network.Event
{
    //=========================================================
    /// <summary>
    /// イベント情報取得レスポンスデリゲート
    /// </summary>
    public delegate void ReceiveGetEventInfoCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,  //HTTPステータスコード
        EventInfo[] events,
        DownloadData[] downloads,
        AnnounceData[] announces
    );
}
