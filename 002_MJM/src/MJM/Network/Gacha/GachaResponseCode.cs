  using System.Security.Cryptography;
using MJM.Item;
namespace MJM.Network.Gacha
{
    //=========================================================
    /// <summary>
    /// レスポンスコード
    /// </summary>
    public enum GachaResponseCode
    {
        /// <summary>
        /// Unknown is the default zero value, so a response code that was never set reads as
        /// Unknown rather than as success.
        /// </summary>
        Unknown,
        SUCCESS,        // 成功
        SUCCESS_FROM_LOG, // リクエストカウンタが不一致　かつ　ガチャの再挑戦回数＋１コイン済み
        ERROR_COUNTER_INVALID,  // リクエストカウンタが不一致
        ERROR_INSUFFICIENT_FUNDS,   // ガチャコイン不足
    }
}
