/*
 * Declares the logout result code and its callback. This ReceiveIndexCallback is a separate type
 * from the delegates of the same name in other MJM.Network namespaces, so a file importing two of
 * them must qualify the name.
 */
using System.Net;
using MJM;
  using System.Security.Cryptography;

namespace MJM.Network.Logout
{
    //=========================================================
    /// <summary>
    /// ログアウト実行結果ステータス
    /// </summary>
    public enum LogoutStatusCode
    {
        /// <summary>
        /// Value 0 and the default; OK is 1, and the ERROR_ codes are 2 and 3.
        /// </summary>
        Unknown,
        OK,
        ERROR_SESSION,  // セッションキーが一致しない
        ERROR_STATUS,   // 所持ゴールド、ＩＤ、メダル数が一致しない
    }

    //=========================================================
    /// <summary>
    /// ログアウトリクエストデリゲート
    /// </summary>
    public delegate void ReceiveIndexCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,   //HTTPステータスコード
        LogoutStatusCode logoutStatus   //ログアウト結果ステータス
    );
}
