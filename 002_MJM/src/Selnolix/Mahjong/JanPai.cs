/*
 * Tile constants and tile ids. PaiId numbers the 34 tile kinds 0 to 33, then BLANK and the three
 * red fives, with BLANK_ID set apart at 9999.
 */
namespace Selnolix.Mahjong
{
	using UnityEngine;

	public static class JanPai
	{
		/// <summary>
		/// Blank要素を入れるため 9999 のものは追加しないこと
		/// </summary>
		public const int BLANK_ID = (int) PaiId.BLANK_ID;

		/// <summary>
		/// 双牌兼用
		/// </summary>
		public const int TEHAI_MAX = 14;

		/// <summary>
		/// ツモ空間保存用
		/// </summary>
		public const int TUMO_HAI_INDEX = TEHAI_MAX - 1;

		public const int TYPE_MAX = 34;

		/// <summary>
		/// 136 is TYPE_MAX times four, 34 × 4.
		/// </summary>
		public const int HAI_MAX = 136;

		/// <summary>
		/// These follow man, pin, sou order, unlike PaiId, which lists SOZU before PINZU.
		/// </summary>
		public const int TYPE_MANZU = 1;
		public const int TYPE_PINZU = 2;
		public const int TYPE_SOZU = 3;
	}

	public enum PaiId
	{
		MANZU_1,
		MANZU_2,
		MANZU_3,
		MANZU_4,
		MANZU_5,
		MANZU_6,
		MANZU_7,
		MANZU_8,
		MANZU_9,
		SOZU_1,
		SOZU_2,
		SOZU_3,
		SOZU_4,
		SOZU_5,
		SOZU_6,
		SOZU_7,
		SOZU_8,
		SOZU_9,
		PINZU_1,
		PINZU_2,
		PINZU_3,
		PINZU_4,
		PINZU_5,
		PINZU_6,
		PINZU_7,
		PINZU_8,
		PINZU_9,
		TON,
		NAN,
		SHAH,
		PE,
		HAKU,
		HATU,
		CYUN,

		BLANK,

		MANZU_5_AKA,

		SOZU_5_AKA,

		PINZU_5_AKA,

		BLANK_ID = 9999,
	}
}
