using MJM.Item;
using MJM;
using System.Net;
using UnityEngine;
using Menu;

namespace MJM.Network.Playdata
{
	/// 【playdata/Cancel レスポンスデリゲート】
	public delegate void ReceivePlayCancelCallback (
		bool success,       //成功フラグ
		HttpStatusCode statusCode, //HTTPステータスコード
		PlayCancelStatusCode playCancelStatusCode   //playdata/Cancel API処理結果状態
	);

	//=========================================================
	/// <summary>
	/// フリースコア取り消し実行結果コールバック
	/// </summary>
	public delegate void ReceiveCancelFreeScoreCallback (
		bool success,       //成功フラグ
		HttpStatusCode statusCode, //HTTPステータスコード
		int afterTotalScore,       //取り消し後の合計スコア
		string resultMessage       //結果メッセージ
	);

}
