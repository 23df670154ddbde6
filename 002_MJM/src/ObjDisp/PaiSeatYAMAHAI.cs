using UnityEngine;
using MJM;

namespace ObjDisp {
	/// <summary>山牌の表示席</summary>
	public class PaiSeatYAMAHAI {
		public PaiSeatYAMAHAI(int in_seat, bool in_is_for_cutin) {
		}
	}
}
