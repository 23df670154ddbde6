using UnityEngine;
using MJM;

namespace Game.Console {
	/// <summary>牌のタッチ領域</summary>
	public class PaiTouchArea {
		public enum AssistType {
			SAME_PAI,
		}

		public struct Identifier {
			public Identifier(PaiNum in_painum, int in_a, int in_b) {
			}
		}
	}
}
