  using System.Security.Cryptography;
using System.Net;
using MJM;

namespace MJM.Network.ChangeNickname
{
    //=========================================================
    /// <summary>
    /// ニックネーム変更デリゲート
    /// </summary>
    public delegate void ReceiveChangeNicknameCallback(
        bool success,  //成功フラグ
        HttpStatusCode statusCode,     //HTTPステータスコード
        string message, //サーバーからのメッセージ
         int afterGold, //ニックネーム変更後の持ちゴールド数
        bool changed    //ニックネーム変更をしたのか
    );
}
