/*
 * Immutable record of a main-mode spin: the 3x3 result, the joker result, the fundage and win
 * count after the spin, the jackpot flag and the number of free spins that follow it.
 */
namespace CasinoDisp.Slot
{
    public class SpinResult_MainMode
    {
        public readonly SpinResult3x3 Spin;
        public readonly SlotDefines.JokerResult Joker;
        public readonly Defines.Fundage AfterFundage;
        public readonly int AfterWinNum;
        public readonly bool IsJackpot;
        public readonly int NextFreeSpinNum;

        public SpinResult_MainMode(
                SpinResult3x3 spinResult, SlotDefines.JokerResult jokerAction,
                Defines.Fundage afterFundage, int afterWinNum,
                bool isJackpot, int nextFreeSpinNum)
        {
            Spin = spinResult;
            Joker = jokerAction;
            AfterFundage = afterFundage;
            AfterWinNum = afterWinNum;
            IsJackpot = isJackpot;
            NextFreeSpinNum = nextFreeSpinNum;
        }
    }
}
