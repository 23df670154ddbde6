using ExtensionMethods;
using MJM.Item;
using Opt.Http;
using Opt.Json;
using System.Net;
using AddFunctionToHashtable;
using MJM;
using MJM.CardItem;
using MJM.Promotion;
using MJM.Announce;

namespace MJM.Network.Admin.ItemData
{
    /// <summary>
    /// treasure carries the item described by the requested header ID.
    /// </summary>
    public delegate void ReceiveGetItemHeaderIdCallback(
        bool success,
        HttpStatusCode statusCode,
        ITreasureData treasure);

    /// <summary>
    /// totalCount is the server-side total, which may differ from the length of itemList when
    /// results are paged.
    /// </summary>
    public delegate void ReceiveGetCardHeaderCallback(
        bool success,
        HttpStatusCode statusCode,
        CardBinderCardItem[] itemList,
        int totalCount);
}

namespace MJM.Network.Admin.LoginStamp
{
    /// <summary>
    /// ログインスタンプのスケジュールデータ取得のコールバックです
    /// </summary>
    /// <param name="statusCode">ステータスコード</param>
    public delegate void ReceiveLoginStampScheduleDataCallback(
        bool success,
        HttpStatusCode statusCode,
        LoginStampScheduleData loginStampScheduleData);
}
