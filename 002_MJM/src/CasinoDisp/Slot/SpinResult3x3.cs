/*
 * Holds one spin's reel stops and line results, and answers whether anything is lit.
 * OverwriteStopInfo returns a changed copy and leaves the current instance as it is.
 */
namespace CasinoDisp.Slot
{
    using System.Collections.Generic;

    public class SpinResult3x3
    {
        public readonly List<ReelResult> ReelList;
        public readonly List<LineResult> LineList;

        public SpinResult3x3(List<ReelResult> reelList, List<LineResult> lineList)
        {
            ReelList = reelList;
            LineList = lineList;
        }

        /// <summary>
        /// Lines are checked before reels, and the check stops at the first lit entry; if both
        /// lists are empty the result is false.
        /// </summary>
        public bool IsAnyoneLit()
        {
            foreach (var v in LineList)
            {
                if (v.IsLit)
                { return true; }
            }

            foreach (var v in ReelList)
            {
                if (v.IsLit)
                { return true; }
            }

            return false;
        }

        public SpinResult3x3 OverwriteStopInfo(
                SlotDefines.ReelPlacement3x3 in_placement, int in_stop_index,
                SlotDefines.SymbolID in_target_symbol_id, bool in_is_lit)
        {
            // Only the reel list is copied, so the line list is shared between the old and new
            // results. The placement enum's integer value is used as the list index, so it must
            // fall within the reel list.
            var reel_list = new List<ReelResult>(ReelList);
            reel_list[(int)in_placement] = new ReelResult(in_stop_index, in_target_symbol_id, in_is_lit);
            return new SpinResult3x3(reel_list, LineList);
        }
    }
}
