using System.Net;

namespace MJM.Network.Userdata
{
	//=========================================================
	/// <summary>
	/// アバター送信レスポンスデリゲート
	/// </summary>
	public delegate void ReceiveUploadAvatarCallback (
		bool success,           // API通信が成功したかどうか
		HttpStatusCode statusCode,              // HTTPステータスコード
		bool uploadSuccess      // アバター保存が成功したかどうか
	);

	//=========================================================
	/// <summary>
	/// アバター受信レスポンスデリゲート
	/// </summary>
	public delegate void ReceiveDownloadAvatarCallback (
		bool success,           // API通信が成功したかどうか
		HttpStatusCode statusCode,              // HTTPステータスコード
		byte[] imageData        // アバターのバイナリ
	);

}
