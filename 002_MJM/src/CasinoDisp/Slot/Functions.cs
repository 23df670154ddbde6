/*
 * Shared slot-display helpers: choosing and stopping the coin count-up sound, pacing the credit
 * count-up, scaling win numbers by digit count, building a resting reel layout and choosing the
 * joker kind for a rule. Only the sound helpers share state. RequestCoinCountUpSE stores the sound
 * ID that StopCoinCountUpSE later stops.
 */
using System.Linq;
using System.Collections.Generic;

namespace CasinoDisp.Slot
{
	public class Functions
	{
		/// <summary>
		/// Zero means no count-up sound is held. StopCoinCountUpSE resets both IDs to zero, so
		/// calling it twice is harmless.
		/// </summary>
		static int s_coin_countup_se_id = 0;
		static int s_coin_countup_bgm_id = 0;


		public static void RequestCoinCountUpSE (int in_win_chip)
		{
			var threshold_finder = new []{
				Prj.TupleUtil.Make( 200, CasinoSound.Defines.CASINO_SE_CREDIT_COUNT1 ),//コインカウント１
				Prj.TupleUtil.Make( 1000, CasinoSound.Defines.CASINO_SE_CREDIT_COUNT2 ),//コインカウント2
				Prj.TupleUtil.Make( 5000, CasinoSound.Defines.CASINO_SE_CREDIT_COUNT3 )//コインカウント３
			};
			
			// Thresholds are ascending and the first one above the win is used. For example, 150
			// gives COUNT1, 999 gives COUNT2 and 4999 gives COUNT3. A negative win gives COUNT1,
			// and 5000 or more falls through to COUNT3 below.
			foreach( var pair in threshold_finder ){
				if( in_win_chip < pair.Item1 ){
					s_coin_countup_se_id = SoundManager.requestSceneSE( pair.Item2, SoundManager.SourceCategory.SE_2D );
					return;
				}
			}
			s_coin_countup_se_id = SoundManager.requestSceneSE( CasinoSound.Defines.CASINO_SE_CREDIT_COUNT3, SoundManager.SourceCategory.SE_2D );
			return;
		}
		public static void StopCoinCountUpSE()
		{
			if( s_coin_countup_se_id != 0 ){
				SoundManager.stopSE( s_coin_countup_se_id );
				s_coin_countup_se_id = 0;
			}
			if( s_coin_countup_bgm_id != 0 ){
				SoundManager.stopBGM();
				s_coin_countup_bgm_id = 0;
			}
		}

		/// <summary>
		/// Keeps a count-up between MinimumCollectTime and MaximumCollectTime seconds. 30 chips
		/// would take 0.1 s at 300/s, so the speed becomes 30 / 0.25 = 120. 3000 chips would take
		/// 10 s, so it becomes 3000 / 3 = 1000. A total of 0 returns 0.
		/// </summary>
		public static float GetCollectSpeedPerSecond( int in_total_value )
		{
			float speed = SlotInnerConfig.CollectCountPerSecond;
			if( UnityEngine.Mathf.Abs(in_total_value / speed) < SlotInnerConfig.MinimumCollectTime ){
				speed = in_total_value / SlotInnerConfig.MinimumCollectTime;
			}else if( UnityEngine.Mathf.Abs(in_total_value / speed) > SlotInnerConfig.MaximumCollectTime ){
				speed = in_total_value / SlotInnerConfig.MaximumCollectTime;
			}
			return speed;
		}
		public static float GetCommonDispWinFontScale (int in_num)
		{
			float scale = 1.0f;
			int digit = 1;
			// Zero and negative numbers count as one digit.
			if (in_num > 0) {
				digit = (int)UnityEngine.Mathf.Log10 (in_num) + 1;
			}
			// Up to 3 digits gives 1.1, 4 to 6 digits gives 1.0 and 7 digits gives 0.95. Beyond
			// that the scale shrinks with length; for example, 12345678 has 8 digits, giving 0.95
			// × 7/8 ≈ 0.831.
			if (digit < 4) {
				scale = 1.1f;
			} else if (digit < 7) {
				scale = 1.0f;
			} else if (digit == 7) {
				scale = 0.95f;
			} else {
				scale = 0.95f * (7.0f / digit);
			}
			return scale;
		}
		
		/// <summary>
		/// Uses the same digit bands as GetCommonDispWinFontScale, but 7 digits gives 0.82, so 8
		/// digits gives 0.82 × 7/8 = 0.7175.
		/// </summary>
		public static float GetDoubleUpResultWindowFontScale (int in_num)
		{
			float scale = 1.0f;
			int digit = 1;
			if (in_num > 0) {
				digit = (int)UnityEngine.Mathf.Log10 (in_num) + 1;
			}
			if (digit < 4) {
				scale = 1.1f;
			} else if (digit < 7) {
				scale = 1.0f;
			} else if (digit == 7) {
				scale = 0.82f;
			} else {
				scale = 0.82f * (7.0f / digit);
			}
			return scale;
		}
		/// <summary>
		/// Entry i of select_list is the wanted symbol for reel i, so the matrix needs at least
		/// nine non-empty reels. Each reel stops at the first occurrence of its symbol, or at a
		/// random index when the symbol is absent. Nothing is lit and there are no line results.
		/// </summary>
		public static SpinResult3x3 CreateDefaultReelResult( List<List<SlotDefines.SymbolID>> in_reel_symbol_matrix )
		{
			var select_list = new List<SlotDefines.SymbolID>{
				SlotDefines.SymbolID.JOKER,		// 0
				SlotDefines.SymbolID.BLANK,		// 1
				SlotDefines.SymbolID.BARx3,		// 2
				SlotDefines.SymbolID.BARx3,		// 3
				SlotDefines.SymbolID.BARx2,	// 4
				SlotDefines.SymbolID.BLANK,		// 5
				SlotDefines.SymbolID.BLANK,		// 6
				SlotDefines.SymbolID.BARx1,	// 7
				SlotDefines.SymbolID.BLUE7,		// 8
			};

			
			var reel_result_list = new List<ReelResult>();
			foreach( var pair in select_list.Select( (symbol,i)=>new{symbol,i}) ){
				var list = in_reel_symbol_matrix[ pair.i ];
				int stop_idx = list.IndexOf( pair.symbol );
				if( stop_idx == -1 ){ stop_idx = UnityEngine.Random.Range( 0, list.Count ); }
				reel_result_list.Add( new ReelResult( stop_idx, list[stop_idx], false ) );
			}

			return new SpinResult3x3( reel_result_list, new List<LineResult>() );
		}

		/// <summary>
		/// TimeToSpinWild and any rule not listed give WILD. Extreme, Double and Rush give DOUBLE.
		/// </summary>
		public static JokerSymbol.JokerType GetJokerTypeForRule(MJM.Casino.SlotRule in_rule)
		{
			switch(in_rule){
			case MJM.Casino.SlotRule.TimeToSpinWild:
				return JokerSymbol.JokerType.WILD;

			case MJM.Casino.SlotRule.TimeToSpinExtreme:
			case MJM.Casino.SlotRule.TimeToSpinDouble:
			case MJM.Casino.SlotRule.TimeToSpinRush:
				return JokerSymbol.JokerType.DOUBLE;
			}
			return JokerSymbol.JokerType.WILD;
		}
	}
}
