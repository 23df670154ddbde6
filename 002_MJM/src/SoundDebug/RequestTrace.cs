using UnityEngine;

namespace SoundDebug
{
	/// =================================================================
	/// <summary>
	/// サウンドの追跡を行うクラス
	/// </summary>
	public class RequestTrace
	{

		/// =========================================================
		/// <summary>
		/// ログ出力を行います
		/// </summary>
		[System.Diagnostics.Conditional("USE_SOUND_REQUEST_TRACE")]
		public static void Log(string message)
		{
		}
	}

}//SoundDebug
