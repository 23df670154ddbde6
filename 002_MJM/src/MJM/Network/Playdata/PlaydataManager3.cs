/*
 * Declares the result codes and callbacks for the second tournament version's entry-ticket
 * purchase, ticket spending and pro-character selection, and for the game-result upload and the
 * group-matching lookup. The purchase callback and the spend callback each return the ticket count
 * after the operation. The purchase callback also returns the gold and chip balances after it,
 * plus a string for displaying the result. The group-matching callback takes
 * GetGroupInfoStatusCode, which is declared elsewhere in this same namespace.
 */
using MJM;
using System.Net;

namespace MJM.Network.Playdata
{
    /// <summary>
    /// Unknown is 0 and SUCCESS is 1; NG_REQUEST_MISMATCH, NG_INSUFFICIENT_FUNDS and
    /// NG_OUT_OF_SCHEDULE are 2 to 4, and ERROR_ALREADY_ENTRIED is 5.
    /// </summary>
    public enum TournamentV2BuyEntryTicketResponseCode
    {
        Unknown,
        SUCCESS,
        NG_REQUEST_MISMATCH,
        NG_INSUFFICIENT_FUNDS,
        NG_OUT_OF_SCHEDULE,
        ERROR_ALREADY_ENTRIED
    }

    //=========================================================
    /// <summary>
    /// トーナメントver2 エントリチケット購入実行結果コールバック
    /// </summary>
    public delegate void ReceiveTournamentV2BuyEntryTicketCallback(
       bool success,                    //成功フラグ
       HttpStatusCode statusCode,       //HTTPステータスコード
       TournamentV2BuyEntryTicketResponseCode responseCode, //購入実行結果
       int afterTicketNum,              //エントリチケット枚数
       int afterGoldNum,                //所持ゴールド
       int afterChipNum,                //所持チップ
       string resultStatusStr           //結果ステータス表示用文字列
    );

    //=========================================================
    /// <summary>
    /// トーナメントver2 エントリチケット消費実行結果コールバック
    /// </summary>
    public delegate void ReceiveTournamentV2SpendEntryTicketCallback(
        bool success,                    //成功フラグ
        HttpStatusCode statusCode,       //HTTPステータスコード
        bool isSpendSuccess,             //消費成功
        int afterTicketNum,              //エントリチケット枚数
        string resultStatus              //結果ステータス表示用文字列
    );
    //=========================================================
    /// <summary>
    /// トーナメントver2 プロキャラ登録コールバック
    /// </summary>
    public delegate void ReceiveTournamentV2SelectProCallback(
        bool success,                    //成功フラグ
        HttpStatusCode statusCode,       //HTTPステータスコード
        bool isSelectSuccess,            //成功フラグ
        int proUserID                    //プロキャラユーザーID                
    );

    /// <summary>
    /// Unknown is 0, SUCCESS 1, NO_COUNT 2 and FAILED 3; the delegate for the upload reports a
    /// boolean isApply and a receive-data object rather than this enum.
    /// </summary>
    public enum UploadGameResultStatusCode
    {
        /// 不明
        Unknown,
        /// 成功
        SUCCESS,
        NO_COUNT,
        FAILED
    };

    //=========================================================
    /// <summary>
    /// ゲーム結果リクエストデリゲート
    /// </summary>
    public delegate void ReceiveUploadGameResultCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,   //HTTPステータスコード
        bool isApply,                //適用可能かどうか
        GameResultReceiveData receiveData
    );

    //=========================================================
    /// <summary>
    /// PV用グループ化マッチング取得レスポンスデリゲート
    /// </summary>
    public delegate void ReceiveGetGroupInfoCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,  //HTTPステータスコード
        GetGroupInfoStatusCode responseCode,    //取得結果
        PVGroupMatchInfo groupInfo,   //グループ化マッチング情報
        string message //グループ化マッチング用メッセージ
    );
}
