using System.Net;
using MJM.Item;

namespace MJM.Network.ItemData
{
    //=========================================================
    /// <summary>
    /// アイテムヘッダ一覧のレスポンスデリゲート
    /// </summary>
    public delegate void ReceiveGetItemHeaderCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode, 
        int totalItemCount,
        ItemHeader[] headers);
}
