/*
 * Six tile-back color ids from 0, with Num = 6 as their count.
 */
namespace Selnolix.Mahjong.Image
{
	public enum TepaiBack
	{

		HaiColor_TileCloseRed = 0,

		HaiColor_TileCloseBlue,

		HaiColor_TileCloseGreen,

		HaiColor_TileCloseBlack,

		HaiColor_TileCloseKirin,

		HaiColor_TileCloseCrystal,

		Num,
	}
}
