using System.Net;

namespace MJM.Network.Config {
	//=========================================================
	/// <summary>
	/// Fox 設定情報取得機能デリゲート
	/// </summary>
	public delegate void ReceiveFoxSettingCallback (
		bool success,                //成功フラグ
		HttpStatusCode statusCode,   //HTTPステータスコード
		bool enableFox);
}
