/*
 * Holds which main menu modes are open in a dictionary from mode to flag, filled once in the
 * constructor; FreeSingle is always open and any mode not set reads as closed.
 */
using MJM;
using System.Collections.Generic;

namespace Menu
{
    public class MainMenuOpenSetting
    {
        readonly Dictionary<MainModeType, bool> isOpen;

        /// <summary>
        /// Every mode closed except FreeSingle, which the main constructor always sets true.
        /// </summary>
        public MainMenuOpenSetting()
            : this(false, false, false, false, false, false, false, false, false, false, false, false, false)
        {
        }

        /// <summary>
        /// Parameters map to modes by position, not by name: openIkkyoku sets OfficialEventD,
        /// openTournament sets Tournament and openTournamentV2 sets TournamentV2.
        /// </summary>
        public MainMenuOpenSetting(
            bool openFreeVS,
            bool openDani,
            bool openReserved1,
            bool openEvent,
            bool openPV,
            bool openHighRank,
            bool openSpecial,
            bool openReserved2,
            bool openTournament,
            bool openEventC,
            bool openTournamentV2,
            bool openCasino,
            bool openIkkyoku
            )
        {
            this.isOpen = new Dictionary<MainModeType, bool>();
            this.isOpen[MainModeType.FreeSingle] = true;
            this.isOpen[MainModeType.FreeMulti] = openFreeVS;
            this.isOpen[MainModeType.OfficialDani] = openDani;
            this.isOpen[MainModeType.RESERVED1] = openReserved1;
            this.isOpen[MainModeType.OfficialEvent] = openEvent;
            this.isOpen[MainModeType.FreePV] = openPV;
            this.isOpen[MainModeType.OfficialHighRank] = openHighRank;
            this.isOpen[MainModeType.OfficialSpecial] = openSpecial;
            this.isOpen[MainModeType.RESERVED2] = openReserved2;
            this.isOpen[MainModeType.Tournament] = openTournament;
            this.isOpen[MainModeType.OfficialEventC] = openEventC;
            this.isOpen[MainModeType.TournamentV2] = openTournamentV2;
            this.isOpen[MainModeType.Casino] = openCasino;
            this.isOpen[MainModeType.OfficialEventD] = openIkkyoku;
        }

        public bool IsOpen(MainModeType mainMode)
        {
            // Modes missing from the dictionary, such as any enum value not assigned in the
            // constructor, return false.
            if (isOpen != null && isOpen.ContainsKey(mainMode))
            {
                return this.isOpen[mainMode];
            }

            return false;
        }
    }
}
