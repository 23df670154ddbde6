/*
 * Win-shape codes 0 to 7, with MAX = 8 as their count.
 */
namespace Selnolix.Mahjong
{
	public enum AGARI
	{
		NONE = 0,
		KOKUSI = 1,
		THITOI = 2,
		ANKO0 = 3,
		ANKO1 = 4,
		ANKO2 = 5,
		ANKO3 = 6,
		ANKO4 = 7,
		MAX = 8,
	}
}
