/*
 * Static helpers for the game console: logging wrappers, placing a GameObject at a position read
 * from a temporary layout player, and random checks that decide whether a god-hand or dora-reveal
 * cut-in effect plays. Each check reads an effect frequency from the device config, falling back
 * to MIDDLE when the config or its Device part is null. It maps that frequency and a condition or
 * dora count to a ratio through fixed tables, then compares the ratio with a random draw between 0
 * and 1. A ratio of 1 always passes and a ratio of 0 never does.
 */
using System;

using Game.Player;
using AEU = DraveBex;

namespace Game.Console
{
	public class Util
	{
		/// <summary>コンソールへのログ出力</summary>
		public static class LogUtil
		{
			public static void WriteConsoleLog(string msg)
			{
				UnityEngine.Debug.Log(msg);
			}

			public static void WriteConsoleErrorLog(string msg)
			{
				UnityEngine.Debug.LogError(msg);
			}
		}

		/// <summary>
		/// Selects the row of the god-hand ratio table; MAX and any unlisted value map to a ratio
		/// of 0.
		/// </summary>
		public enum GodhandCondition
		{
			YAKUMAN_TSUMO,
			BAIMAN_OR_HIGHER,
			HANEMAN,
			MANGAN,
			HAN_3_4,
			TOP_AGARI,
			LUCKY_YAKU,
			MAX
		}

		public enum SnapMode
		{
			NONE,
			SNAP_TO_SIDELINE	// sidelineと頂点を合わせます
		}

		public static bool		executedExtraLagerGodhand = false;

		/// <summary>
		/// 配置関数:場所、anchor、オブジェクトサイズのみを使用 コンソールのLocalScaleは必ず１になっているので位置関係だけ使用
		/// </summary>
		/// <param name="in_gobj">In_gobj.</param>
		/// <param name="in_anchor">In_anchor.</param>
		/// <param name="layout_name">Layout name.</param>
		/// <param name="position_layer_name">Position layer name.</param>
		public static void setupConsoleTransform( UnityEngine.GameObject in_gobj, AEU.LayoutPivot in_anchor, string layout_name, string position_layer_name, Util.SnapMode in_snap_mode = SnapMode.NONE )
		{
			// A null GameObject does nothing. The anchor is set first, and a temporary layout
			// player is spawned only to read the named layer's position. The object is snapped to
			// that layer before the optional safe-area X adjustment. The temporary player is
			// disposed and its GameObject destroyed last, once the snap has used its data.
			if( in_gobj == null ) {
				return;
			}

			DraveBex.AEFunctions.SetAnchorPoint( in_gobj, in_anchor );

			DraveBex.AEPlayer work_aeply = GameConsole.spawnConsoleParts2D( layout_name );

			DraveBex.AEFunctions.SnapToAELayer( work_aeply, position_layer_name, in_gobj.transform );

			// 規定で、手牌と同じ座標に先にオブジェクトを配置
			// configにによりサイドラインに合わせる or aeの指定位置のままにする

			if( in_snap_mode == SnapMode.SNAP_TO_SIDELINE ) {
				MJM.ScreenUtil.adjustForSafeArea_posX( in_gobj );
			}

			// プレイドデータはすでに配置済みである為、メモリリーク回避のためにここで明示的に破棄
			work_aeply.Dispose();
			UnityEngine.Object.Destroy( work_aeply.gameObject );
		}


		/// <summary>
		/// Returns 0 for OFF and uses separate tables for LOW and MIDDLE; any other frequency falls
		/// to the last table. For example, MANGAN gives 0.75 at MIDDLE, and HAN_3_4 gives 0
		/// everywhere except the last table, where it is 0.5.
		/// </summary>
		private static float getGodhandRatio( Config.DeviceSetting.EffectFrequency in_freq, GodhandCondition in_condition )
		{
			float ret_ratio = 0.0f;

			if( in_freq == Config.DeviceSetting.EffectFrequency.OFF ) {	// 出ない
				ret_ratio = 0.0f;
			}
			else
			if( in_freq == Config.DeviceSetting.EffectFrequency.LOW ) {		// 低
				switch( in_condition ) {
				case GodhandCondition.YAKUMAN_TSUMO:	ret_ratio = 0.30f;	break;
				case GodhandCondition.BAIMAN_OR_HIGHER:	ret_ratio = 0.80f;	break;
				case GodhandCondition.HANEMAN:			ret_ratio = 0.60f;	break;
				case GodhandCondition.MANGAN:			ret_ratio = 0.40f;	break;
				case GodhandCondition.HAN_3_4:			ret_ratio = 0.00f;	break;
				case GodhandCondition.TOP_AGARI:		ret_ratio = 0.50f;	break;
				case GodhandCondition.LUCKY_YAKU:		ret_ratio = 0.50f;	break;
				default:								ret_ratio = 0.00f;	break;
				}
			}
			else
			if( in_freq == Config.DeviceSetting.EffectFrequency.MIDDLE ) {	// 中
				switch( in_condition ) {
				case GodhandCondition.YAKUMAN_TSUMO:	ret_ratio = 0.75f;	break;
				case GodhandCondition.BAIMAN_OR_HIGHER:	ret_ratio = 1.00f;	break;
				case GodhandCondition.HANEMAN:			ret_ratio = 0.75f;	break;
				case GodhandCondition.MANGAN:			ret_ratio = 0.75f;	break;
				case GodhandCondition.HAN_3_4:			ret_ratio = 0.00f;	break;
				case GodhandCondition.TOP_AGARI:		ret_ratio = 1.00f;	break;
				case GodhandCondition.LUCKY_YAKU:		ret_ratio = 1.00f;	break;
				default:								ret_ratio = 0.00f;	break;
				}
			}
			else {															// 高
				switch( in_condition ) {
				case GodhandCondition.YAKUMAN_TSUMO:	ret_ratio = 1.00f;	break;
				case GodhandCondition.BAIMAN_OR_HIGHER:	ret_ratio = 1.00f;	break;
				case GodhandCondition.HANEMAN:			ret_ratio = 1.00f;	break;
				case GodhandCondition.MANGAN:			ret_ratio = 1.00f;	break;
				case GodhandCondition.HAN_3_4:			ret_ratio = 0.50f;	break;
				case GodhandCondition.TOP_AGARI:		ret_ratio = 1.00f;	break;
				case GodhandCondition.LUCKY_YAKU:		ret_ratio = 1.00f;	break;
				default:								ret_ratio = 0.00f;	break;
				}
			}

			return	ret_ratio;
		}

		/// <summary>
		/// out_ratio and out_rand are both reported to the caller even when the check fails, so the
		/// caller can log or reuse the draw.
		/// </summary>
		public static bool checkGodhandRatio( Util.GodhandCondition in_condition, out float out_ratio, out float out_rand )
		{
			Config.DeviceSetting.EffectFrequency freq = Config.DeviceSetting.EffectFrequency.MIDDLE;

			if( Config.ConfigWatcher.Config != null && Config.ConfigWatcher.Config.Device != null ) {
				freq = Config.ConfigWatcher.Config.Device.GodhandEffectFrequency;
			}

			out_ratio = getGodhandRatio( freq, in_condition );
			out_rand  = UnityEngine.Random.Range( 0.0f, 1.0f );

			// The explicit ratio test lets a full ratio pass even when Random.Range returns
			// exactly 1.0, which its float overload can do.
			if( out_ratio == 1.0f || out_rand < out_ratio ) {
				return	true;
			}

			return	false;
		}

		private static void clearInfoStr()
		{
		}

		public	static	void	onDispose()
		{
			clearInfoStr();
		}

		private static Config.DeviceSetting.EffectFrequency getDoramekuriEffectFrequency()
		{
			Config.DeviceSetting.EffectFrequency freq = Config.DeviceSetting.EffectFrequency.MIDDLE;

			if( Config.ConfigWatcher.Config == null ) {
				return	freq;
			}
			if( Config.ConfigWatcher.Config.Device == null ) {
				return	freq;
			}

			freq = Config.ConfigWatcher.Config.Device.DoramekuriEffectFrequency;

			return	freq;
		}

		/// <summary>
		/// At MIDDLE and LOW, two or more dora double the single-dora ratio. For example, LOW gives
		/// 0.125 for one dora and 0.25 for three. A frequency matching none of the four values
		/// falls through to 0.
		/// </summary>
		private static float getDoramekuriEffectRatio( Config.DeviceSetting.EffectFrequency in_freq, int nb_dora )
		{
			if( nb_dora == 0 ) {
				return	0.0f;
			}
			else
			if( nb_dora == 1 ) {		// 単ドラのみ
				if( in_freq == Config.DeviceSetting.EffectFrequency.HIGH ) {		// 高
					return	1.0f;
				}
				else
				if( in_freq == Config.DeviceSetting.EffectFrequency.MIDDLE ) {		// 中
					return	0.25f;
				}
				else
				if( in_freq == Config.DeviceSetting.EffectFrequency.LOW )  {		// 低
					return	0.125f;
				}
				else
				if( in_freq == Config.DeviceSetting.EffectFrequency.OFF ) {	// 出ない
					return	0.0f;
				}
			}
			else {						// 複数ドラ
				if( in_freq == Config.DeviceSetting.EffectFrequency.HIGH ) {		// 高
					return	1.0f;
				}
				else
				if( in_freq == Config.DeviceSetting.EffectFrequency.MIDDLE ) {		// 中
					return	0.5f;
				}
				else
				if( in_freq == Config.DeviceSetting.EffectFrequency.LOW ) {		// 低
					return	0.25f;
				}
				else
				if( in_freq == Config.DeviceSetting.EffectFrequency.OFF ) {	// 出ない
					return	0.0f;
				}
			}

			return	0.0f;
		}

		/// <summary>
		/// Unlike the plain dora table, the uradora ratio also depends on the han count without
		/// uradora, and any count other than 0, 1 or 2 lands in the last branch. For example, one
		/// uradora with 6 han gives 0.1 at LOW and 0 at HIGH. With 5 han, the same frequencies give
		/// 0.2 and 1.
		/// </summary>
		private static float getDoramekuriEffectRatio_Uradora( Config.DeviceSetting.EffectFrequency in_freq, int nb_dora, int nb_han_without_uradora )
		{
			if( nb_dora == 0 ) {
				return	0.0f;
			}
			else
			if( nb_dora == 1 ) {		// 単ドラのみ
				switch( nb_han_without_uradora ) {
				case 4:
				case 6:
				case 8:
				case 9:
				case 11:
					if( in_freq == Config.DeviceSetting.EffectFrequency.HIGH ) {	// 高
						return	0.0f;
					}
					else
					if( in_freq == Config.DeviceSetting.EffectFrequency.MIDDLE ) {	// 中
						return	0.25f;
					}
					else
					if( in_freq == Config.DeviceSetting.EffectFrequency.LOW ) {		// 低
						return	0.1f;
					}
					else
					if( in_freq == Config.DeviceSetting.EffectFrequency.OFF ) {	// 出ない
						return	0.0f;
					}
					break;
				default:
					if( in_freq == Config.DeviceSetting.EffectFrequency.HIGH ) {	// 高
						return	1.0f;
					}
					else
					if( in_freq == Config.DeviceSetting.EffectFrequency.MIDDLE ) {	// 中
						return	0.25f;
					}
					else
					if( in_freq == Config.DeviceSetting.EffectFrequency.LOW ) {		// 低
						return	0.2f;
					}
					else
					if( in_freq == Config.DeviceSetting.EffectFrequency.OFF ) {	// 出ない
						return	0.0f;
					}
					break;
				}
			}
			else
			if( nb_dora == 2 ) {		// 双ドラ
				switch( nb_han_without_uradora ) {
				case 4:
					if( in_freq == Config.DeviceSetting.EffectFrequency.HIGH ) {	// 高
						return	1.0f;
					}
					else
					if( in_freq == Config.DeviceSetting.EffectFrequency.MIDDLE ) {	// 中
						return	0.5f;
					}
					else
					if( in_freq == Config.DeviceSetting.EffectFrequency.LOW ) {		// 低
						return	0.3f;
					}
					else
					if( in_freq == Config.DeviceSetting.EffectFrequency.OFF ) {	// 出ない
						return	0.0f;
					}
					break;
				case 8:
					if( in_freq == Config.DeviceSetting.EffectFrequency.HIGH ) {	// 高
						return	0.0f;
					}
					else
					if( in_freq == Config.DeviceSetting.EffectFrequency.MIDDLE ) {	// 中
						return	0.5f;
					}
					else
					if( in_freq == Config.DeviceSetting.EffectFrequency.LOW ) {		// 低
						return	0.2f;
					}
					else
					if( in_freq == Config.DeviceSetting.EffectFrequency.OFF ) {	// 出ない
						return	0.0f;
					}
					break;
				default:
					if( in_freq == Config.DeviceSetting.EffectFrequency.HIGH ) {	// 高
						return	1.0f;
					}
					else
					if( in_freq == Config.DeviceSetting.EffectFrequency.MIDDLE ) {	// 中
						return	0.5f;
					}
					else
					if( in_freq == Config.DeviceSetting.EffectFrequency.LOW ) {		// 低
						return	0.3f;
					}
					else
					if( in_freq == Config.DeviceSetting.EffectFrequency.OFF ) {	// 出ない
						return	0.0f;
					}
					break;
				}
			}
			else {						// 複数ドラ
				if( in_freq == Config.DeviceSetting.EffectFrequency.HIGH ) {		// 高
					return	1.0f;
				}
				else
				if( in_freq == Config.DeviceSetting.EffectFrequency.MIDDLE ) {		// 中
					return	0.5f;
				}
				else
				if( in_freq == Config.DeviceSetting.EffectFrequency.LOW ) {	// 低
					return	0.5f;
				}
				else
				if( in_freq == Config.DeviceSetting.EffectFrequency.OFF ) {	// 出ない
					return	0.0f;
				}
			}

			return	0.0f;
		}

		/// <summary>
		/// Only the seat-0 player's starting hand is checked, and the method returns false until
		/// SpAPI reports the deal as ready.
		/// </summary>
		public	static bool	checkKyokuDoraCutinEffectRequest()
		{
			clearInfoStr();

			if( false == BribeVex.SpAPI.IsHaipaiReady() ) {
				return	false;
			}

			PlayerBase   play_base = DispManager.getRefPlayerBySeat( 0 );

			if( play_base != null && play_base.bakyou != null && play_base.bakyou.omo_dora != null ) {
				// Thirteen values are read from the starting hand. Each is masked to its low six
				// bits, cast to a PaiNum and matched against the face-up dora list, so several
				// copies of a dora each count.
				int[]	tarr = new int[13];

				BribeVex.SpAPI.GetHaipai( play_base.playerID, tarr );

				int	nb_dora = 0;

				for( int i2=0; i2<tarr.Length; i2++ ) {
					// 初期配牌中で、ドラがあるなら特殊演出開始

					MJM.PaiNum paiNum = (MJM.PaiNum)( tarr[i2] & 63 );

					if( play_base.bakyou.omo_dora.Contains( paiNum ) ) {
						nb_dora++;
					}
				}

				// The dora count selects the table row. For example, two dora at MIDDLE give 0.5,
				// which passes whenever the draw is below 0.5.
				if( nb_dora > 0 ) {									// 配牌にドラが含まれている ... ここまで来たら複数ドラでも止めない
					Config.DeviceSetting.EffectFrequency eff_freq = getDoramekuriEffectFrequency();
					float	                             ratio    = getDoramekuriEffectRatio( eff_freq, nb_dora );
					float								 ran      = UnityEngine.Random.Range( 0.0f, 1.0f );

					if( ratio == 1.0f || ran < ratio ) {
						return	true;
					}
				}
			}

			return	false;
		}

		public	static bool	checkKandoraCutinEffectRequest()
		{
			clearInfoStr();

			PlayerBase   play_base = DispManager.getRefPlayerBySeat( 0 );

			if( play_base != null && play_base.tehai != null && play_base.bakyou != null && play_base.bakyou.omo_dora != null ) {
				// An empty dora list returns false here, before the last element is indexed.
				if( play_base.bakyou.omo_dora.Count < 1 ) {
					return	false;
				}

				// Only the last entry of omo_dora is compared. Matching tiles are counted both in
				// the concealed hand and in the first nb_naki melds.
				MJM.PaiNum	cmp_dora = play_base.bakyou.omo_dora[ play_base.bakyou.omo_dora.Count - 1 ];
				int   nb_pai = 0;

				foreach( MJM.PaiData pai_data in play_base.tehai ) {
					if( pai_data.paiNum == cmp_dora ) {
						nb_pai++;
					}
				}

				if( play_base.tehai.naki != null ) {
					for( int i2=0; i2<play_base.tehai.nb_naki; i2++ ) {
						foreach( MJM.PaiData pai_data in play_base.tehai.naki[i2].pai ) {
							if( pai_data.paiNum == cmp_dora ) {
								nb_pai++;
							}
						}
					}
				}

				// The match count is passed as the dora count, so three matching tiles at LOW use
				// the multi-dora ratio of 0.25.
				if( nb_pai > 0 ) {									// 自分の持ち牌にドラが含まれている ... ここまで来たら複数ドラでも止めない
					Config.DeviceSetting.EffectFrequency eff_freq = getDoramekuriEffectFrequency();
					float	                             ratio    = getDoramekuriEffectRatio( eff_freq, nb_pai );
					float								 ran      = UnityEngine.Random.Range( 0.0f, 1.0f );

					if( ratio == 1.0f || ran < ratio ) {
						return	true;
					}
				}
			}

			return	false;
		}

		/// <summary>
		/// Returns false when the agari result has no uradora. Otherwise the uradora count and the
		/// han total returned by getFuHanWithoutUraDora select the ratio.
		/// </summary>
		public	static bool checkUradoraCutinEffectRequest( YakuDisplayParam.YakuAgariResult in_agari_result )
		{
			clearInfoStr();

			int fu;
			int total_han;
			int urad;
			YakuDisplayUtil.getFuHanWithoutUraDora( in_agari_result, out fu, out total_han, out urad );

			if( urad == 0 ) {
				return	false;
			}

			Config.DeviceSetting.EffectFrequency eff_freq			= getDoramekuriEffectFrequency();
			float	                             ratio				= getDoramekuriEffectRatio_Uradora( eff_freq, urad, total_han );
			float								 ran				= UnityEngine.Random.Range( 0.0f, 1.0f );

			if( ratio == 1.0f || ran < ratio ) {
				return	true;
			}

			return	false;
		}
	}
}
