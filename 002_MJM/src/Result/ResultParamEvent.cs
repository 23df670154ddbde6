using System.Linq;
using MJM;
using MJM.Event;

namespace Result
{
	/// <summary>
	/// Result param event. 対局結果画面に必要なデータの保持を行なうクラスです。
	/// </summary>
	public static class ResultParamEvent
	{
		/// <summary>
		/// Mode no.
		/// </summary>
		private enum ModeNo
		{
			Mode4NinTonpu,		// 四人東風
			Mode3NinHanchan,	// 三人半荘
			Mode4NinHanchan,	// 四人半荘
			
			Max,
		}
		
		private static EventSyumokuResult?[] results;	// イベントの値を保持します。
		
		static ResultParamEvent()
		{
			// Has one slot per mode; Max is the array length and also serves as the marker for a
			// mode with no slot.
			results = new EventSyumokuResult?[(int)ModeNo.Max];
			ResetParam();
		}
		
		
		/// <summary>
		/// Resets the param.
		/// 保持しているパラメータをリセットします。
		/// </summary>
		public static void ResetParam()
		{
			for (int i = 0; i < results.Length; ++i) {
				results[i] = null;
			}
		}
		
		/// <summary>
		/// Sets the param.
		/// 指定ゲームモードに指定データをセットします。
		/// </summary>
		/// <param name="mode">Mode.</param>
		/// <param name="result">Result.</param>
		public static void SetParam(GameMode mode, EventSyumokuResult result)
		{
			// Game modes other than the three official event modes are ignored without any error.
			ModeNo modeNo = getGameMode2ModeNo(mode);
			if (modeNo == ModeNo.Max) {
				return;
			}
			
			// Stores a new value built from the fields of the one passed in, so later changes to
			// the caller's variable do not affect the stored value.
			results[(int)modeNo] = new EventSyumokuResult(result.eventId, result.syumokuNo, result.playerData, result.resultData, result.scoreVariation, result.bestScoreVariation, result.treasureChanceResult, result.scoreDetail, result.scoreType);
		}
		
		/// <summary>
		/// Gets the param.
		/// 指定ゲームモードに設定されているデータを取得します。
		/// </summary>
		/// <returns>The param.</returns>
		/// <param name="mode">Game mode.</param>
		public static EventSyumokuResult? GetParam(GameMode mode)
		{
			ModeNo modeNo = getGameMode2ModeNo(mode);
			if (modeNo == ModeNo.Max) {
				// Unmapped modes return null, the same as a mapped mode that has no result set
				// yet.
				return null;
			}
			return results[(int)modeNo];
		}
		
		/// <summary>
		/// Gets the game mode2 mode no.
		/// ゲームモードを対応する結果画面のモードに変換します。
		/// </summary>
		/// <returns>The game mode2 mode no.</returns>
		/// <param name="mode">Mode.</param>
		private static ModeNo getGameMode2ModeNo(GameMode mode)
		{
			// Max is the default result, so any mode not listed below gets no slot.
			ModeNo retModeNo = ModeNo.Max;
			
			switch (mode) {
			case GameMode.OfficialEvent4NinTonpu:
				retModeNo = ModeNo.Mode4NinTonpu;
				break;
			case GameMode.OfficialEvent3NinHanchan:
				retModeNo = ModeNo.Mode3NinHanchan;
				break;
			case GameMode.OfficialEvent4NinHanchan:
				retModeNo = ModeNo.Mode4NinHanchan;
				break;
			default:
				break;
			}
			
			return retModeNo;
		}
	}
}
