/*
 * Plate colours for yaku; plateOf picks later members for bigger wins.
 */
namespace Game.YakuVoice {
	/// <summary>役プレートの色（YakuDisplay.yakuPlateName の並び順）</summary>
	public enum YakuPlate {
		BLUE = 0,
		GREEN,
		YELLOW,
		ORANGE,
		RED,
		RAINBOW,
	}
}
