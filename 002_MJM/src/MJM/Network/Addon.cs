/*
 * Holds three mutable, program-wide static network settings: two boolean switches, defaulting to
 * false and true, and a 60-second timeout.
 */
#region Using
using MJM;
using UnityEngine;
#endregion
namespace MJM.Network
{
	/// <summary>
	/// アドオンクラス
	/// </summary>
	public static class Addon
	{
		public static bool is_use_webclient = false;	// 基本的にWWWを利用するので、デフォルトはfalse

		public static bool is_use_webclient_bin_only = true;

		public static float timeout_seconds = 60.0f;		//304エラーにならないように60秒でココだけ設定
	}
}
