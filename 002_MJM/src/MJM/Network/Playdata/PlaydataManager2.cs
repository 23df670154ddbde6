using System.Net;
using MJM;
using Menu;

namespace MJM.Network.Playdata
{
	//=========================================================
	/// <summary>
	/// プレイ開始実行結果コールバック
	/// </summary>
	public delegate void ReceiveGameStartCallback (
		bool success,       //成功フラグ
		HttpStatusCode statusCode);

	//=========================================================
	/// <summary>
	/// 復旧情報取得実行結果コールバック
	/// </summary>
	public delegate void ReceiveRecoveryDataCallback (
		bool success,       //成功フラグ
		HttpStatusCode statusCode, //HTTPステータスコード
		byte[] binData      //バイナリデータ
	);

	//=========================================================
	/// <summary>
	/// パイ授受データ取得レスポンスデリゲート
	/// </summary>
	internal delegate void ReceiveApplyResultCallback (
		bool success,
		HttpStatusCode statusCode,
		ApplyResult.ApplyResultData resultData);

}
