using System;
using System.Net;

namespace MJM.Network.Mock
{
	/// <summary>
	/// サーバーに送らずに応答を作るリクエスト（StartReceiveMockで呼ぶ）
	/// </summary>
	public interface IHttpPostBaseMock<SendType, RecvType>
	{
		/// <summary>
		/// 応答までの待ち時間
		/// </summary>
		TimeSpan CallTimeSpan { get; }

		/// <summary>
		/// 応答のステータスコード
		/// </summary>
		HttpStatusCode StatusCode { get; }

		/// <summary>
		/// エラー時のメッセージ
		/// </summary>
		string MessageOnError { get; }

		/// <summary>
		/// 応答を受け取るコールバック
		/// </summary>
		HttpPostBase_MockExtensionMethods.ReceiveMockCallback<RecvType> Receiver { get; }

		/// <summary>
		/// 応答データを作る
		/// </summary>
		RecvType MakeRecvData();
	}
}
