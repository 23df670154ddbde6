using System.Security.Cryptography;
using MJM;
using MJM.Item;
namespace MJM.Network.Playdata 
{
    //=========================================================
    /// <summary>
    /// playdata/play, playdata/free コード
    /// </summary>
    public enum PlayAuthStatusCode {
        /// <summary>
        /// Unknown is zero. Only OK and OK_TICKET allow play; any other member is a refusal or an
        /// error.
        /// </summary>
        Unknown,
        OK,                         /// GameInfoないでプレイOK
        OK_TICKET,                  /// ゲット済みプレイチケットでプレイOK
        ERROR_SESSION,              /// セッションエラー
        ERROR_VER_OLD,              /// クライアントが古い
        ERROR_STATUS,               /// ぺあ入りルームのリーダーを先に応募しろエラー、ペアのリーダーを配信サーバーから先に応募しろエラー
        ERROR_OTHER_LOGIN,          /// 重複ログイン
        ERROR_SERVER_UPDATE,        /// サーバーデータ更新中エラー
        ERROR_WUP_ILLEGAL_MODE,     /// 週替わり以下のエラー
        ERROR_WUP_QUALIFY,          /// 週替わり参加資格エラー
        NG_OVERTIME,                /// チケット期限オーバー
        NG_CHIP,                    /// ゲームに必要なチップがもうない
        NG_QUALIFY,                 /// 参加資格ナシ
        NG_OVER_PLAY,               /// プレイ回数がマックス
        NG_TICKET_TYPE,             /// ゲットしていないチケットでゲームをしようとした
        NG_TICKET_EXPIRE,           /// チケット期限切れ
        NG_TICKET_NOTFOUND,         ///GameInfoなしでおかしい。
        NG_GROUP_NOT_FOUND,         /// フリーの入り待ちだった場合、ペア入りの相手が見つからない。(ペア入りモード)
        NG_GROUP_PASSWORD_DIFFER,   /// フリーの入り待ちだった場合、ペア入りの相手との合言葉入力が間違っている(ペア入りモード)
        NG_TOURNAMENT_ILLEGAL_ID,   /// トーナメントID不正
        NG_TOURNAMENT_DONE,         /// トーナメント終了済み
        NG_EVENT_FINAL_QUALIFY,     /// 決勝戦用イベントに進出していない
    }

    /// 【PLayDataManager プレイキャンセル理由】
    public enum PlayCancelReason
    {
        /// <summary>
        /// Unknown is zero, so a cancel with no reason set is sent as Unknown.
        /// </summary>
        Unknown,
        USER,       /// ユーザーがプレイ中断
        RECOVERY,   /// ユーザーが復旧
        QUIT,       /// ユーザーがタイトルに戻る
        SLEEP,      /// ユーザーがバックグラウンドに移行
        MATCHING_TIMEOUT,   /// マッチングタイムアウト
        ERROR_SPHINGO,  /// スフィンゴシーン遷移エラー
        ERROR_FILE_IO,  /// ファイル入出力エラー
        ERROR_CREATE_AVATAR,    /// アバター生成失敗
        ERROR_GAME_INFO,    /// ゲームモード情報違い
    }

    /// 【playdata/Cancel API処理結果状態】
    public enum PlayCancelStatusCode
    {
        /// <summary>
        /// Unknown is zero, so an unset result never reads as OK.
        /// </summary>
        Unknown,        /// 不明　
        OK,             /// 正常終了
        ERROR_SESSION,  /// セッションキーが一致しない 
        ERROR_STATUS,   /// 不正なリクエスト。
        ERROR_OTHER_LOGIN,  /// 他のデバイスで重複ログイン。
        ERROR_VER_OLD,  /// クライアントが古い。
    }
}
