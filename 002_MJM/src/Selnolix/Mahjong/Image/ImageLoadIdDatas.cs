/*
 * Three image ids, 0 to 2; Num equals their count, 3.
 */
namespace Selnolix.Mahjong.Image
{
	using UnityEngine;
	using UnityEngine.UI;
	
	public enum ImageLoadIdDatas
	{
		Board_Challenge,
		Board_Bonus,
		Board_Normal,
		Num,
	}
}
