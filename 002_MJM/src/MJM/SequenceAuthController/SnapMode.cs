using UnityEngine;
using UnityEngine.UI;
using MJM;
using MJM.Item;
using MJM.Event;
using MJM.Network.Playdata;
using MJM.Network.UserCustomize;
using Menu;

namespace MJM.SequenceAuthController
{
	/// <summary>
	/// カメラのスナップに関する設定値
	/// </summary>
	public enum SnapMode
	{
		/// <summary>
		/// カメラを戻さない
		/// </summary>
		None,

		/// <summary>
		/// カメラを戻す
		/// </summary>
		Snap,

		/// <summary>
		/// SnapPermanentを実行する
		/// </summary>
		SnapPermanent
	}
}
