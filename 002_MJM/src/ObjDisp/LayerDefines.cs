/// <summary>対局の定数: the number of players and the winds as the table code names them.</summary>
public static class GameDefine
{
	public const int c_PlayerNum = NORLATEC.MahjongDefine.PlayerMax;

	public static class KAZE
	{
		public const NORLATEC.MahjongDefine.Kaze KAZE_TON = NORLATEC.MahjongDefine.Kaze.Ton;
		public const NORLATEC.MahjongDefine.Kaze KAZE_NAN = NORLATEC.MahjongDefine.Kaze.Nan;
		public const NORLATEC.MahjongDefine.Kaze KAZE_SHA = NORLATEC.MahjongDefine.Kaze.Sha;
		public const NORLATEC.MahjongDefine.Kaze KAZE_PEI = NORLATEC.MahjongDefine.Kaze.Pei;
	}
}

/// <summary>カメラのカリングに使うレイヤービット（DispConfig.ExtraLayer のレイヤー）</summary>
public static class MJMDefine
{
	public static class GenjiConstant
	{
		public const int HAND_LAYER_BIT = 1 << (int)DispConfig.ExtraLayer.LAYER_HAND;
		public const int HAND_EFFECT_LAYER_BIT = 1 << (int)DispConfig.ExtraLayer.LAYER_CUTIN_HAND;
		public const int SHADOW_BIT = 1 << (int)DispConfig.ExtraLayer.LAYER_SHADOW;
		public const int CUSTOM_LAYER_BIT = 1 << MJM.GameLayerID.CUSTOM_LAYER_NO;
	}
}

/// <summary>描画レイヤー: the capture plane and the two decal layers after the table's layers.</summary>
public static class GameOptions
{
	public enum Layer
	{
		CAPTURE_PLANE = DispConfig.ExtraLayer.LAYER_CAPTURE_PLANE,
		BOARD_DECAL = DispConfig.ExtraLayer.LAYER_JICHA_HAND_BLUR + 1,
		STT_CAPTURE_DECAL = DispConfig.ExtraLayer.LAYER_JICHA_HAND_BLUR + 2,
	}
}

namespace MJM
{
	/// <summary>影プレーンのレイヤー</summary>
	public static class GameLayerID
	{
		public const int CUSTOM_LAYER_NO = (int)DispConfig.ExtraLayer.LAYER_SHADOW_PLANE;
	}
}
