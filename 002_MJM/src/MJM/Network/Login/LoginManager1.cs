/*
 * Declares the status enums of the login requests and the callbacks that return a login/index,
 * login/postLogin or recovery response to the caller. Each of the three callbacks starts with a
 * transport success flag and the HTTP status, then passes the decoded fields. The server's own
 * verdict travels as a separate status enum value, apart from those two. The enums take implicit
 * values from their order, so inserting a member shifts the value of every member after it.
 */
using System;
using System.Net;
using MJM;
using MJM.Delivery;
using UnityEngine;
using System.Security.Cryptography;

namespace MJM.Network.Login
{
    #region ERRORCODES ////////
    //=========================================================
    /// <summary>
    /// index実行結果ステータス
    /// </summary>
    public enum LoginStatusCode
    {
        /// <summary>
        /// Value 0 and the default, so an unset login status reads as Unknown, never as OK.
        /// </summary>
        Unknown,
        /// <summary>
        /// OK is 1; each later member names a way the login did not go through.
        /// </summary>
        OK,
        /// <summary>
        /// The two ERROR_ members, 2 and 3, are version mismatches between the client and the
        /// server or the account.
        /// </summary>
        ERROR_VER_OLD,                /// クライアントが古い
        ERROR_ACCOUNT_FUTURE_VER,     /// アカウント作成時のバージョンが現在のバージョンよりも新しい
        /// <summary>
        /// The NG_ members, 4 onward, reject the credentials, the account's state, the server's
        /// availability or a duplicate session.
        /// </summary>
        NG_ID_PASS,                   /// ＩＤ・パスワードが間違っている
        NG_ID_STOP,                   /// ＩＤが利用停止中
        NG_MAINTENANCE,               /// メンテナンス中
        NG_OVER_LOGIN,                /// 最大ログイン数重複
        NG_OTHER_LOGIN,                /// 他のデバイスで重複ログイン
        /// <summary>
        /// The index callback also carries a licenseAgreeKey alongside this status.
        /// </summary>
        NG_LICENSE_AGREEMENT,        /// 利用規約に同意されていない
        NG_SEGAID_LOGIN_FAILED,      /// SEGAIDログイン失敗
    }

    //=========================================================
    /// <summary>
    /// playAuth実行結果ステータス
    /// </summary>
    [Obsolete("PlayAuthのレスポンスで文字列で返るようになるので廃止予定")]
    public enum PlayAuthStatus
    {
        /// <summary>
        /// This enum has no Unknown member, so OK is 0 and an unset value reads as OK, unlike every
        /// other status enum here. Obsolete is set without its error flag, so references still
        /// build but raise a warning.
        /// </summary>
        OK,
        Cancel,
        NG,
    }

    //=========================================================
    /// <summary>
    /// postLogin実行結果ステータス
    /// </summary>
    public enum PostLoginStatusCode
    {
        /// <summary>
        /// Value 0 and the default for an unset post-login status.
        /// </summary>
        Unknown,                /// 不明
        /// <summary>
        /// Members 1 to 9 all describe a completed login and differ in the play state they report;
        /// WARNING_PLAY_NOW, 6, is the only one among them without the OK_ prefix.
        /// </summary>
        OK,                      /// 正常
        OK_PENALTY,              /// ペナルティゲーム中
        OK_NO_PLAYDATA,          /// プレイデータが見つからない(初回ログイン時)
        OK_PLAY_READY,           /// プレイ準備状態(ゲームはまだ開始されていない)
        OK_PLAY_NOW,             /// プレイ中
        WARNING_PLAY_NOW,        /// プレイ中(おかしな状態)
        /// <summary>
        /// The three casino states take 7 to 9 at the end of the list, so appending a member leaves
        /// every earlier value unchanged.
        /// </summary>
        OK_PLAY_CASINO_READY,    /// カジノ:プレイ準備状態
        OK_PLAY_CASINO_NOW,      /// カジノ:プレイ中
        OK_PLAY_CASINO_END,      /// カジノ:終了未完了
    }
    #endregion

    //=========================================================
    /// <summary>
    /// login/index 送信レスポンスデリゲート
    /// </summary>
    public delegate void ReceiveIndexCallback(
        bool success,                //成功フラグ
        HttpStatusCode statusCode,   //HTTPステータスコード
        LoginStatusCode loginStat,   //ゲームサーバーログインステータス
        int userID,              //プレイヤー識別ID
        string sessionKey,        //セッションID
        string uniqueID,         //プレイヤー識別IDのもととなる文字列
        string mjmID,            //mjmID
        string licenseAgreeKey,  //利用規約同意キー
        string message           //メッセージ
    );

    //=========================================================
    /// <summary>
    /// login/postLogin 送信レスポンスデリゲート
    /// </summary>
    public delegate void ReceivePostLoginCallback(
        bool success,                   //成功フラグ
        HttpStatusCode statusCode,      //HTTPステータスコード
        string nickname,                    //プレイヤーのニックネーム
        Region region,                      //プレイヤーの地域情報
        CharacterAvatar avatarData,         //アバターデータ
        PostLoginStatusCode postLoginStatus,//ログイン後ステータス
        string statusMessage,               //ログイン後ステータス
        string loginInfoURL,                //おしらせ情報更新時はここからWebViewを開く
        uint playCount,                      //最後のプレイカウント
        uint gameID,                         //実行中ゲームタイプ
        uint casinoGameID,                   //実行中ゲームタイプ(キャラ)
        uint gameServer,                     //実行中ゲームサーバー
        uint gameMode,                       //実行中ゲームモード
        MJM.CardItem.CardItemHeader cardItemHeader , // カードアイテム情報
        string loginMessage,            //おしらせメッセージ
        RecvPlayLog recvPlayLog,            //送信実績復旧情報
        RecoveryData recoveryData,          //復旧情報
        int nextReportCount,                //次のレポート送信カウント
        RequireMemory requireMemory,        //プレロード要求メモリ量
        bool preallocMemory,                //事前メモリ確保が必要
        bool loadMemory,                    //間接ロードUIロード直後のメモリ確保
        string settingUpdateTime,           //設定更新日時
        string casinoAuthKey,               //カジノ認証キー
        string casinoMSHost,                //カジノホスト
        uint distKey,                       //ディストキー
        uint roomKey,                       //ルームキー
        uint weekKey,                       //曜日キー
        uint bootID                         //呼び出しバナー
    );

    //=========================================================
    /// <summary>
    /// cancel/login 送信レスポンスデリゲート
    /// </summary>
    public delegate void ReceiveRecoverStatusCallback(
        bool success,                //成功フラグ
        HttpStatusCode statusCode,   //HTTPステータスコード
        RecoverStatusCode recoverStatus,           //ステータス
        string oneTimeKey);

    //=========================================================
    public enum RecoverStatusCode
    {
        /// <summary>
        /// Unknown is 0, ERROR 1, NO_COUNT 2, FORCE_END 3 and FORCE_RESULT 4; the callback passes
        /// this code together with a one-time key.
        /// </summary>
        Unknown,
        ERROR,      /// エラー
        NO_COUNT,   /// プレイ中断で次回カウントなし
        FORCE_END,   /// ゲーム強制終了済み
        FORCE_RESULT    /// ゲーム強制結果終了済み
    }

}
