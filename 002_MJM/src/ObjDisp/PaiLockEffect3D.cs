using System.Collections.Generic;
using UnityEngine;
using MJM;

namespace ObjDisp {
	/// <summary>
	/// 牌ロック演出（3D）: the tiles of a hand locked by a win (gold) or a wait (silver), one entry
	/// per locked tile.
	/// </summary>
	public class PaiLockEffect3D {
		public enum LockType {
			GOLD,
			SILVER,
		}

		public class Lock3D {
			public LockType type;
			public DispPai dpai;
			public int seat;

			public Lock3D(LockType in_type, DispPai in_dpai, int in_seat) {
				type = in_type;
				dpai = in_dpai;
				seat = in_seat;
			}
		}

		private List<Lock3D> m_lock_list = new List<Lock3D>();

		public List<Lock3D> LockList {
			get { return m_lock_list; }
		}

		public void request(LockType in_type, DispPai in_dpai, int in_seat) {
			m_lock_list.Add(new Lock3D(in_type, in_dpai, in_seat));
		}

		/// <summary>この席で同じ牌（赤5は通常の5と同じ）がロック済みか</summary>
		public bool findInList(int in_seat, PaiNum in_painum) {
			foreach (Lock3D l in m_lock_list) {
				if (l.seat == in_seat && l.dpai != null && PaiControlUtil.comparePaiNumWithoutRED5(l.dpai.painum, in_painum)) {
					return true;
				}
			}
			return false;
		}

		public void clearAll() {
			m_lock_list.Clear();
		}
	}
}
