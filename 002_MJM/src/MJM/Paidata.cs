/*
 * Represents one mahjong tile as a value: a PaiNum kind plus red-dora and rinshan flags, built so
 * that red tile codes collapse into their plain kind with aka set. PaiNumToString rebuilds an
 * enum-style name from fixed numeric ranges, and the nested Comparer orders tiles by kind with red
 * copies first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace MJM
{
	/// <summary>
	/// 牌を格納するクラス。
	/// </summary>
	public struct PaiData
	{
		/// <summary>
		/// 牌の中身を表す列挙子。
		/// </summary>
		public PaiNum paiNum;
		/// <summary>
		/// 赤ドラであるか。
		/// </summary>
		public bool aka;
		/// <summary>
		/// 嶺上牌であるか。
		/// </summary>
		public bool rinshan;

		/// <summary>
		/// 空の牌データを示す変数です。
		/// </summary>
		public static PaiData Null = new PaiData() { paiNum = PaiNum.PN_NULL };

		#region コンストラクタ
		/// <summary>
		/// 牌データを初期化します。
		/// </summary>
		/// <param name="paiNum">牌種の列挙子。赤ドラの場合は赤属性となる。</param>
		public PaiData(PaiNum paiNum)
		{
			// Values outside the enum fall back to PN_NULL first, so the switch below only ever
			// sees defined kinds.
			if (!Enum.IsDefined(typeof(PaiNum), paiNum)) {
				// 無効な値が入力された場合はNull扱い
				this.paiNum = PaiNum.PN_NULL;
			} else {
				this.paiNum = paiNum;
			}
			
			// Red codes are stored as their plain kind with aka set, e.g. PN_MAN_5R becomes paiNum
			// PN_MAN_5 with aka true, so anything comparing paiNum treats red and plain fives
			// alike.
			switch (this.paiNum)
			{
			case PaiNum.PN_MAN_5R:
				this.aka = true;
				this.paiNum = PaiNum.PN_MAN_5;
				break;
			case PaiNum.PN_PIN_5R:
				this.aka = true;
				this.paiNum = PaiNum.PN_PIN_5;
				break;
			case PaiNum.PN_SOU_5R:
				this.aka = true;
				this.paiNum = PaiNum.PN_SOU_5;
				break;
			case PaiNum.PN_PEI_R:
				this.aka = true;
				this.paiNum = PaiNum.PN_PEI;
				break;
			default:
				this.aka = false;
				break;
			}
			this.rinshan = false; // 初期値ではオフ。
		}
		#endregion

		#region ToString
		public override string ToString()
		{
			return PaiNumToString(this.paiNum);
		}
		#endregion

		#region PaiNumToString
		/// <summary>
		/// 引数で指定した牌の種類を文字列として出力する。
		/// PN_MAN_1 ~ PN_MAN_9, PN_MAN_5R, PN_SOU_1 ~ PN_SOU_9, PN_SOU_5R, PN_PIN_1 ~ PN_PIN_9, PN_PIN_5R,
		/// PN_TON, PN_NAN, PN_SHA, PN_PEI, PN_HAKU, PN_HATSU, PN_CHUN, PN_NULL
		/// </summary>
		/// <returns>牌の種類</returns>
		public static string PaiNumToString(PaiNum num)
		{
			switch (num)
			{
			// Red codes and PN_NULL print their enum name directly; every other kind is rebuilt
			// from its numeric value.
			case PaiNum.PN_MAN_5R:
			case PaiNum.PN_SOU_5R:
			case PaiNum.PN_PIN_5R:
			case PaiNum.PN_NULL:
				return num.ToString();
			default:
				// Suited values are named by offset within their range, e.g. 23 lies in 21..29 and
				// gives "PN_PIN_3"; values 30..36 index jihaiTable by position; anything else
				// yields an empty string.
				if (manzuRange.Contains((int)num))
					return "PN_MAN_" + ((int)num - manzuRange.First() + 1);
				else if (souzuRange.Contains((int)num))
					return "PN_SOU_" + ((int)num - souzuRange.First() + 1);
				else if (pinzuRange.Contains((int)num))
					return "PN_PIN_" + ((int)num - pinzuRange.First() + 1);
				else if (jihaiRange.Contains((int)num))
					return jihaiTable[(int)num - jihaiRange.First()];
				else
					return string.Empty;
			}
		}
		#endregion
		#region 定数
		/// <summary>
		/// Lazy integer ranges; Contains and First enumerate them again on each call.
		/// </summary>
		private static IEnumerable<int> manzuRange = Enumerable.Range(1, 9);
		private static IEnumerable<int> souzuRange = Enumerable.Range(11, 9);
		private static IEnumerable<int> pinzuRange = Enumerable.Range(21, 9);
		private static IEnumerable<int> jihaiRange = Enumerable.Range(30, 7);
		private static string[] jihaiTable = { "PN_TON", "PN_NAN", "PN_SHA", "PN_PEI", "PN_HAKU", "PN_HATSU", "PN_CHUN" };
		#endregion

		#region Comparer
		public class Comparer : IComparer, IComparer<PaiData>
		{
			public Comparer()
			{
			}
			
			/// <summary>
			/// Orders by paiNum value, and for equal kinds the red copy sorts first (-1 when only
			/// lhs is red), so a red and a plain 5-man sort with the red one ahead.
			/// </summary>
			public int Compare(PaiData lhs, PaiData rhs)
			{
				if ((int)lhs.paiNum - (int)rhs.paiNum == 0)
				{
					if (lhs.aka == rhs.aka) return 0;
					else if (lhs.aka) return -1;
					else return 1;
				}
				else
					return lhs.paiNum - rhs.paiNum;
			}
			
			/// <summary>
			/// Same ordering for non-generic IComparer users; the unboxing casts throw if either
			/// argument is not a boxed PaiData.
			/// </summary>
			public int Compare(object lhs, object rhs)
			{
				PaiData l = (PaiData)lhs;
				PaiData r = (PaiData)rhs;

				if (l.paiNum - r.paiNum == 0)
				{
					if (l.aka == r.aka) return 0;
					else if (l.aka) return -1;
					else return 1;
				}
				else
					return (int)l.paiNum - (int)r.paiNum;
			}
		}
		#endregion
	}
}
