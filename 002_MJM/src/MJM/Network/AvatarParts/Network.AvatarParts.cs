/*
 * Declares the callbacks for avatar parts tar downloads and pai color info requests, each
 * receiving success and the HTTP status first.
 */
using System.Net;
using Prj.Tar;
using MJM.Item.Treasure.TreasureProperty;
using MJM.Item.Treasure.TreasureDisp;
using MJM.Item;
using MJM;

namespace MJM.Network.AvatarParts
{
	/// <summary>
	/// 着せ替え用Tarファイルダウンロードのコールバックです
	/// </summary>
	/// <param name="statusCode">ステータスコード</param>
	public delegate void ReceiveDownloadAvatarPartsTarCallback (
		bool success, 
		HttpStatusCode statusCode, 
		TarFile tarFile);

    /// <summary>
    /// Receives the content as text rather than as a TarFile.
    /// </summary>
    public delegate void RequestDownloadPaiColorInfoTarCallback(
        bool success,
        HttpStatusCode statusCode,
        string contentText);
}
