/// <summary>
/// Holds string keys in three nested static classes: Config with twenty-one, Sound with four seat
/// entries numbered 0 to 3 whose values are Japanese text, and DebugDisp with two. The fields are
/// static readonly rather than const, so their values are read at run time instead of being copied
/// into referencing code. Most values are the field name with spaces in place of underscores, but
/// not all follow this exactly (DLPROGRESS_COUNT_SW, and the names that keep an inner underscore),
/// so refer to the field, not retyped text.
/// </summary>
public static class DebugWindowDefine
{
	public static class Config
	{
		public static readonly string BGM_VOL		= "BGM VOL";
		public static readonly string SE_VOL		= "SE VOL";
		public static readonly string COMMENT_VOL	= "COMMENT VOL";
		public static readonly string NO_ACTIVE_SE_SW	= "NO ACTIVE SE SW";
		public static readonly string DORA_COLOR_SW		= "DORA COLOR SW";
		
		public static readonly string AGARI_EFF_USER		= "AGARI EFF USER";
		
		public static readonly string DORAMEKURI_FREQ	= "DORAMEKURI FREQ";
		public static readonly string GODHAND_FREQ		= "GODHAND FREQ";
		
		public static readonly string SAFEMARK_EFF_SW		= "SAFEMARK EFF SW";
		public static readonly string EVENT_RAXA_SW			= "EVENT RAXA SW";
		public static readonly string KOUHAIPAI_FREQ		= "KOUHAIPAI FREQ";
		public static readonly string VIBRATE_SW			= "VIBRATE SW";
		public static readonly string HIDE_NICKNAME_SW		= "HIDE NICKNAME SW";
		public static readonly string COMMENT_ADDON			= "COMMENT ADDON";
		public static readonly string SP_VOICE_ADDON		= "SP_VOICE ADDON";
		public static readonly string PLUS_VOICE_ADDON		= "PLUS_VOICE ADDON";
		public static readonly string COMMENT_SW			= "COMMENT SW";
		public static readonly string OTHER_SP_VOICE_SW		= "OTHER_SP_VOICE SW";
		public static readonly string OTHER_PLUS_VOICE_SW	= "OTHER_PLUS_VOICE SW";

		public static readonly string HOST_HOST			= "HOST HOST";
		public static readonly string COMMENTATOR_COMM	= "COMMENTATOR COMM";
	}

	public static class Sound
	{
		public static readonly string SEAT0_CALL = "自家の呼び名";
		public static readonly string SEAT1_CALL = "下家の呼び名";
		public static readonly string SEAT2_CALL = "対家の呼び名";
		public static readonly string SEAT3_CALL = "上家の呼び名";
	}
	
	public static class DebugDisp
	{
		public static readonly string DAHAI_MEASUREMENT_SW	= "DAHAI MEASUREMENT SW";
		public static readonly string DLPROGRESS_COUNT_SW	= "DLPROGRESS_CNT SW";
	}
}
