using System.Net;

namespace MJM.Network.Config {
	//=========================================================
	/// <summary>
	/// AssetBundleサウンドリストAPIのレスポンスデリゲート
	/// </summary>
	public delegate void ReceiveGetAssetBundleSoundListCallback (bool success, HttpStatusCode statusCode, byte[] bytes);
}
