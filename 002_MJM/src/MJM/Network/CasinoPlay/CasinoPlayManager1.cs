using System.Security.Cryptography;
using System.Net;
using RENVOFEN.ZENROTOR;
using RENVOFEN.ZENROTOR.Casino;
using MJM.Delivery;

namespace MJM.Network.CasinoPlay
{
    //=========================================================
    /// <summary>
    /// recovery取得レスポンスデリゲート
    /// </summary>
    internal delegate void ReceiveRecoveryCallback(
        bool success,
        HttpStatusCode statusCode,
        RecoveryStatus recoveryStatus,
        string resetKey);

    /// <summary>
    /// end送信レスポンスデリゲート
    /// </summary>
    internal delegate void ReceiveEndCallback(
        bool success,
        HttpStatusCode statusCode,
        bool endOK);

    /// <summary>
    /// reset送信レスポンスデリゲート
    /// </summary>
    internal delegate void ReceiveResetCallback(
        bool success,
        HttpStatusCode statusCode,
        bool resetOK);

    //=========================================================
    /// <summary>
    /// 復旧状態
    /// </summary>
    internal enum RecoveryStatus
    {
        /// <summary>待ち</summary>
        RECOVERY_WAIT,

        /// <summary>終了</summary>
        RECOVERY_END,

        /// <summary>カウントなし</summary>
        RECOVERY_NOCOUNT
    }
}
