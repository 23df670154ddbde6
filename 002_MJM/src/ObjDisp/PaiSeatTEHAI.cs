using UnityEngine;
using MJM;

namespace ObjDisp {
	/// <summary>手牌の表示席</summary>
	public class PaiSeatTEHAI {
		public PaiSeatTEHAI(int in_seat, bool in_is_for_cutin) {
		}
	}
}
