/*
 * Declares the group-lookup result code and the callbacks for play authorization and play-log
 * upload. The play-auth callback keeps the request's outcome apart from the authorization's
 * outcome: each is its own flag, and a PlayAuthStatusCode comes beside them.
 */
using System.Security.Cryptography;
using System.Net;
using MJM;
using MJM.Item;
using MJM.SpMode;
using MJM.DoubleupMode;
using Menu;

namespace MJM.Network.Playdata
{
	/// <summary>
	/// OK is 1 after Unknown at 0. NG_GROUP_NOT_FOUND is 2 and NG_GROUP_PASSWORD_DIFFER is 3 here,
	/// but the same names are 17 and 18 in PlayAuthStatusCode, so turning one enum into the other
	/// needs a mapping by name, not a cast.
	/// </summary>
	public enum GetGroupInfoStatusCode
	{
		Unknown,
		OK,                         /// 正常終了
		NG_GROUP_NOT_FOUND,         /// フリーの入り待ち(マッチング検索中の状態)で、有効なグループが見つからない
		NG_GROUP_PASSWORD_DIFFER,   /// 合言葉が違う
	}

	//=========================================================
	/// <summary>
	/// マッチング情報取得
	/// </summary>
	public delegate void ReceivePlayAuthCallback (
		bool isRequestSucces, //リクエストに成功したか
		HttpStatusCode statusCode,  //HTTPステータスコード
		bool isAuthSuccess,   // プレイ成功フラグ
		uint playCount,      // プレイ毎のカウント
		string playSerial,   // プレイ毎のシリアルキー
		int serverTime,   // サーバー時間
		int randID,
		int motion_skip,
		int chk_interval,
		string msIPAddress,   // 接続サーバーIPアドレス
		int nowChainOfWin,    // ドカ勝ちモード現在の連勝数
		PlayAuthStatusCode playAuthStatus,    // playAuth結果状態
		string message,   //おしらせ用メッセージ
		PVGroupMatchInfo? groupMatchInfo,    //グループ化マッチング情報
		string shopName,     //ショップ名
		string shopUrl //ショップURL
	);

	//=========================================================
	/// <summary>
	/// プレイログ送信実行結果コールバック
	/// </summary>
	public delegate void ReceiveSendPlayLogCallback (
		bool success,       //成功フラグ
		HttpStatusCode statusCode      //HTTPステータスコード
	);

}
