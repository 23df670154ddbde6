/*
 * Lists the help topics, from MainMenu at 0 through SpecialMode at 6, each one a menu screen or
 * mode.
 */
using UnityEngine;
using MJM;

namespace Menu
{
    internal enum HelpType
    {
        MainMenu,
        FreeMultiMode,
        FreeSingleMode,
        OfficialDaniMode,
        OfficialEventMode,
        Setting,
        SpecialMode,
    }
}
