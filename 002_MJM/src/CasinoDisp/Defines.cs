/*
 * Shared data types for the casino display: an immutable set of the three funds, a player status
 * combining funds, casino level and win count, and the priority values that order every layer,
 * button and touch mask built by the casino display code.
 */
namespace CasinoDisp
{
    public class Defines
    {
        /// <summary>
        /// 各資金
        /// </summary>
        public class Fundage
        {
            /// <summary>
            /// The three funds are stored as given. Display code clamps them to 0 and
            /// CASINO_MENU_FUNDAGE_ALL_MAX when showing them.
            /// </summary>
            public readonly int MjChip;
            public readonly int Gold;
            public readonly int CasinoChip;

            public Fundage(int mjChip, int gold, int casinoChip)
            {
                this.MjChip = mjChip;
                this.Gold = gold;
                this.CasinoChip = casinoChip;
            }
        }

        /// <summary>
        /// カジノでのプレイヤー状態
        /// </summary>
        public class CasinoPlayerStatus
        {
            public readonly Fundage CurrentFundage;
            public readonly int CasinoLevel;
            /// <summary>
            /// Defaults to 0 when a caller does not provide a win count.
            /// </summary>
            public readonly int WinNum;

            public CasinoPlayerStatus(Fundage fundage, int casinoLevel, int winNum = 0)
            {
                this.CurrentFundage = fundage;
                this.CasinoLevel = casinoLevel;
                this.WinNum = winNum;
            }
        }

        /// <summary>
        /// Values are passed as int priorities to animation players, buttons and touch masks.
        /// PokerCard, PokerCardMask, PokerCardEffect and PokerCardRangeEnd are spaced five apart,
        /// leaving unused values between them. LoadingMask sits far from all the others.
        /// </summary>
        public enum Priority
        {
            BgBase = -50,
            BgBaseParts = -49,
            DoubleUpWaku = -48,
            BgOverlay = -47,
            BgOverlayParts = -46,
            Avatar = -45,
            BottomBar = -44,
            BottomBarButton = -43,
            SkipTouchArea = -42,
            SlotAutoSpinButton = -41,
            SlotWaku = -40,
            SlotSymbol = -39,
            SlotWakuEffect = -38,
            PokerCardBackEffect = -37,
            PokerCard = -36,
            PokerCardMask = -31,
            PokerCardEffect = -26,
            PokerCardRangeEnd = -21,
            LevelUpDemo = -20,
            WarningWindow = -19,
            LoadingMask = 100
        }
    }
}
