using UnityEngine;
using MJM;

namespace ObjDisp {
	/// <summary>表示牌: one spawned tile object and its face.</summary>
	public class DispPai {
		public DispPai(GameObject in_obj, PaiNum in_painum, PaiUsage in_usage) {
		}
	}
}
