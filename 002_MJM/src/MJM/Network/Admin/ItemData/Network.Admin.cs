/*
 * Declares the callbacks for admin item data and login stamp requests. Each receives a success
 * flag and the HTTP status code before its payload.
 */
using MJM.Item;
using System.Net;
using MJM;
using MJM.CardItem;

namespace MJM.Network.Admin.ItemData
{
    /// <summary>
    /// The payload is a single ITreasureData.
    /// </summary>
    public delegate void ReceiveGetItemHeaderIdCallback(
        bool success,
        HttpStatusCode statusCode,
        ITreasureData treasure);

    /// <summary>
    /// The payload is the array of card binder items plus a separate totalCount.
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
