/*
 * Immutable record of one free-spin outcome: the 3x3 spin, the fundage and win count afterwards,
 * the jackpot flag, the total free-spin win, the number of free spins that follow, and an
 * IsQuestion flag.
 */
namespace CasinoDisp.Slot
{
    public class SpinResult_FreeSpin
    {
        public readonly SpinResult3x3 Spin;
        public readonly Defines.Fundage AfterFundage;
        public readonly int AfterWinNum;
        public readonly bool IsJackpot;
        public readonly int TotalFreeWinNum;
        public readonly int NextFreeSpinNum;
        public readonly bool IsQuestion;

        public SpinResult_FreeSpin(
                SpinResult3x3 spinResult, Defines.Fundage afterFundage, int afterWinNum,
                bool isJackpot, int afterTotalFreeWinNum, int nextFreeSpinNum,
                bool isQuestion)
        {
            Spin = spinResult;
            AfterFundage = afterFundage;
            AfterWinNum = afterWinNum;
            IsJackpot = isJackpot;
            TotalFreeWinNum = afterTotalFreeWinNum;
            NextFreeSpinNum = nextFreeSpinNum;
            IsQuestion = isQuestion;
        }
    }
}
