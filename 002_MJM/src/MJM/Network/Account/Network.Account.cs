using MJM.Item;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using MJM;

namespace MJM.Network.Account
{
    /// <summary>
    /// プレイデータを作る最初のリクエストです
    /// </summary>
    /// <param name="statusCode">ステータスコード</param>
    /// <param name="created">
    /// 成功時、作成したかを返す。無論データを持ってくる場合もある。
    /// </param>
    public delegate void ReceiveCreatePlayDataCallback(
        bool success,
        HttpStatusCode statusCode,
        bool created,
        bool isFoxEnable);

    /// <summary>
    /// 初期アバターを入手する最初のリクエストです
    /// </summary>
    /// <param name="statusCode">ステータスコード</param>
    public delegate void ReceiveFindInitAvatarCallback(
        bool success,
        HttpStatusCode statusCode,
        List<string> imageURLs, List<CharacterAvatar> avatars);

    /// <summary>
    /// ニックネームが利用可能かをチェックする
    /// </summary>
    /// <param name="statusCode">ステータスコード</param>
    /// <param name="valid">成功時、有効かを返す</param>
    public delegate void ReceiveCheckNicknameCallback(
        bool success,
        HttpStatusCode statusCode,
        bool valid);

    /// <summary>
    /// 各サーバの ID/Password を取得する
    /// </summary>
    /// <param name="statusCode">ステータスコード</param>
    public delegate void ReceiveGenerateCallback(
        bool success,
        HttpStatusCode statusCode,
        string mjmID,
        string password);
}
