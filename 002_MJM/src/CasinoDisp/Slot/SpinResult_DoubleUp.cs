/*
 * Immutable record of a double-up round's outcome: the reel stops, the fundage and win count
 * afterwards, the result against the dealer, bonus data, the next win and try figures, the
 * original win and the wager, and which player reel was picked. A nested enum names the pick, and
 * a static helper turns it into a zero-based reel index.
 */
namespace CasinoDisp.Slot
{
    using System.Collections.Generic;

    public class SpinResult_DoubleUp
    {
        public readonly List<ReelResult> ReelList;
        public readonly Defines.Fundage AfterFundage;
        public readonly int AfterWinNum;
        public readonly SlotDefines.VsResult VsDealerResult;
        public readonly SlotDefines.DoubleUpBonusID BonusID;
        public readonly int WinBonus;
        public readonly int NextWin;
        public readonly int NextTryNum;
        public readonly int OriginalWin;
        public readonly int DoubleUpWager;
        public readonly ReelSelection SelectedPlayerID;
        public readonly bool IsJackpot;

        public SpinResult_DoubleUp(
                List<ReelResult> reelList, Defines.Fundage afterFundage, int afterWinNum,
                SlotDefines.VsResult vsResult, SlotDefines.DoubleUpBonusID bonusID,
                int winBonus, int nextWin, int nextTryNum, int originalWin, int doubleUpWager,
                ReelSelection selectedPlayerID, bool isJackpot)
        {
            ReelList = reelList;
            AfterFundage = afterFundage;
            AfterWinNum = afterWinNum;
            VsDealerResult = vsResult;
            BonusID = bonusID;
            WinBonus = winBonus;
            NextWin = nextWin;
            NextTryNum = nextTryNum;
            OriginalWin = originalWin;
            DoubleUpWager = doubleUpWager;
            SelectedPlayerID = selectedPlayerID;
            IsJackpot = isJackpot;
        }

        /// <summary>
        /// None is -1, so "no pick" stays distinct from the three player reels, which count from
        /// zero.
        /// </summary>
        public enum ReelSelection
        {
            None = -1,
            Player1 = 0,
            Player2 = 1,
            Player3 = 2,
        }

        /// <summary>
        /// Player1 to Player3 map to 0 to 2. None, or any other value, falls to the default and
        /// also returns 0, so the index alone does not tell None apart from Player1.
        /// </summary>
        public static int ReelSelectionToPlayerReelID(ReelSelection selection)
        {
            switch (selection)
            {
            case ReelSelection.Player1:
                return 0;
            case ReelSelection.Player2:
                return 1;
            case ReelSelection.Player3:
                return 2;
            default:
                return 0;
            }
        }
    }
}
