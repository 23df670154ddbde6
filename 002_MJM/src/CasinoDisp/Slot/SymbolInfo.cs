/*
 * Immutable pair of a symbol ID and its vertical UV offset from the reel window, rebuilt each
 * frame when the reel is drawn.
 */
using UnityEngine;

namespace CasinoDisp.Slot {
    /// <summary>
    /// シンボルの情報クラス
    /// </summary>
    public class SymbolInfo {
        public readonly SlotDefines.SymbolID Symbol;
        public readonly Vector2 UV_Offset;
        public SymbolInfo(SlotDefines.SymbolID in_icon, Vector2 in_uv_offset) {
            Symbol = in_icon;
            UV_Offset = in_uv_offset;
        }
    }
}
