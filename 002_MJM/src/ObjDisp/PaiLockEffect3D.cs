using System.Collections.Generic;
using UnityEngine;
using MJM;

namespace ObjDisp {
	/// <summary>牌ロック演出（3D）</summary>
	public class PaiLockEffect3D {
		public enum LockType {
			GOLD,
			SILVER,
		}

		public class Lock3D {
		}
	}
}
