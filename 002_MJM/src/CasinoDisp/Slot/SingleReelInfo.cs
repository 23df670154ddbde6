using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace CasinoDisp.Slot {

    /// <summary>
    /// 単一リール情報
    /// </summary>
    public class SingleReelInfo {
        public readonly List<SlotDefines.SymbolID> SymbolList = null;
		public readonly float Circumference;
		public SingleReelInfo(List<SlotDefines.SymbolID> in_symbol_list){
			SymbolList = in_symbol_list;
			// One unit of offset is one symbol, so a lap equals the symbol count.
			Circumference = SymbolList.Count;
		}
        public SingleReelInfo Clone() {
            // Shallow copy of the list, enough since the elements are enum values. SingleReel
            // relies on this to mutate its copy.
            return new SingleReelInfo(new List<SlotDefines.SymbolID>(SymbolList));
        }
        /// <summary>
        /// 絵柄を止める位置に移動するために必要な値を返す
        /// </summary>
        /// <param name="in_index">止める絵柄の添字.</param>
        public float GetOffsetToStop(int in_index) {
            // Negative because a symbol's offset on the reel is measured against the direction of
            // rotation. Index 3 on a 10-symbol reel gives -3. An empty list would divide by zero.
            return -(in_index % SymbolList.Count);
        }

		/// <summary>
		/// 現在の回転での絵柄リストを取得する
		/// </summary>
		/// <returns>The symbol list.</returns>
        /// <param name="in_reel_offset">リールの回転角度</param>
		public List<SymbolInfo> GetSymbolInfoList(float in_reel_offset) {
			List<SymbolInfo> list = new List<SymbolInfo>();
            foreach(var data in SymbolList.Select((v,i) => new {v=v,i=i})) {
				float range = GetOffsetToStop(data.i);
				float circleOffset = GetCircleOffset(in_reel_offset, range);
				Vector2 uvOffset = new Vector2(0.0f, -circleOffset);
                list.Add(new SymbolInfo(data.v, uvOffset));
            }
			return list;
		}

		/// <summary>
		/// 円周上での２点間の差（近い方向への符号付き）を取得する
		/// </summary>
		/// <param name="ofs1">基準の位置.</param>
		/// <param name="ofs2">対象の位置.</param>
		public float GetCircleOffset(float ofs1, float ofs2){
			float head_adjusted = AdjustToFirstLap(ofs1);
			float tail_adjusted = AdjustToFirstLap(ofs2);

			// Unwraps the target ahead of the base, then picks the shorter way round. On a reel of
			// 10, 1 to 9 gives diff 8, which becomes -2.
			if (tail_adjusted < head_adjusted) {
				tail_adjusted += Circumference;
			}

			float diff = tail_adjusted - head_adjusted;
			if (diff > Circumference*0.5f) {
				return -(Circumference - diff);
			}
			return diff;
		}
		/// <summary>
		/// Is the passed point on circle?
		/// </summary>
		/// <returns><c>true</c>, if passed point on circle was ised, <c>false</c> otherwise.</returns>
		/// <param name="ofs1">01.</param>
		/// <param name="ofs2">02.</param>
		/// <param name="target_ofs">Target ofs.</param>
		public bool IsPassedPointOnCircle(float ofs1 , float ofs2 , float target_ofs){
			float head_adjusted   = AdjustToFirstLap(ofs1);
			float tail_adjusted   = AdjustToFirstLap(ofs2);
			float target_adjusted = AdjustToFirstLap(target_ofs);
			
			// Checks whether target lies on the arc travelled from ofs1 forward to ofs2, both ends
			// included. Callers pass the lower end first for backward motion.
			if (head_adjusted > tail_adjusted) {
				tail_adjusted += Circumference;
			}
			if( head_adjusted > target_adjusted) {
				target_adjusted += Circumference;
			}
			if( (target_adjusted - head_adjusted) > (tail_adjusted - head_adjusted) ) {
				return false;
			} else {
				return true;
			}
			
		}

        /// <summary>
        /// 逆再生シミュレート付きのMath.Repeat
        /// </summary>
        /// <param name="t">Tは正負の値の絶対値ではなく値の範囲を配置した時に当てはまる値である必要がある.</param>
        /// <param name="length">配置した値の範囲.</param>
        /// <returns>tをlengthの範囲に収めた値.</returns>
        float reversibleRepeat(float t, float length) {
            // For negative t this returns length - Repeat(-t, length). So -3 with length 10 gives
            // 7, while exactly -10 gives 10 instead of 0.
            if(t < 0) {
                var absValue = -Mathf.Repeat(-t, length);
                return absValue + length;
            }
            return Mathf.Repeat(t, length);
        }

        /// <summary>
        /// Adjusts to first lap.
        /// </summary>
        /// <returns>The to first lap.</returns>
        /// <param name="t">T.</param>
        public float AdjustToFirstLap(float t) {
            return reversibleRepeat (t, Circumference);
		}
        /// <summary>
        /// 絵柄から添字を取得する
        /// </summary>
        /// <returns><c>true</c>, if stop index for symbol was tryed, <c>false</c> otherwise.</returns>
        /// <param name="in_target_symbol_id">探す絵柄.</param>
        /// <param name="out_index">添字の格納先.</param>
        public bool TryGetStopIndexForSymbol(SlotDefines.SymbolID in_target_symbol_id, out int out_index) { 
            out_index = 0;
            // Returns the first match only. A reel holding the symbol more than once always
            // reports the lowest index.
            foreach(var data in SymbolList.Select((symbol, i) => new { symbol = symbol, i = i })) {
                if(data.symbol == in_target_symbol_id) {
                    out_index = data.i;
                    return true;
                }
            }
            return false;
        }
    }
}
