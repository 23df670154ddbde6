  using System.Security.Cryptography;
using System.Net;
using MJM;

namespace MJM.Network.ChangeNickname
{
    //=========================================================
    /// <summary>
    /// ニックネーム変更情報取得レスポンスデリゲート
    /// </summary>
    public delegate void ReceiveGetChangeNicknameInfoCallback(
        bool success,  //成功フラグ
        HttpStatusCode statusCode,     //HTTPステータスコード
        int priceToChange   //ニックネーム変更の必要ゴールド数
    );
}
