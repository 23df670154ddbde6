/*
 * Wraps the "MENU/GAME_ONLINE" file set behind static members that forward every call to one
 * AEFileSetManager, so load state is shared by all users of this class. Callers load through Load,
 * LoadFrom or LoadSync and release through Unload. They read FileSet and the two flags straight
 * from the manager. CompList is the largest list among these menu sets, with seventy-four CompData
 * entries, each built with this manager and the flag true.
 */
using UnityEngine;

namespace DraveBex.FileSets.MENU
{
    internal static class GAME_ONLINE
    {
        /// <summary>
        /// This single manager is the only state the class holds. Every member below reads or
        /// drives it, and CompList passes it to each entry.
        /// </summary>
        private static FileManage.AEFileSetManager _fileMan = new FileManage.AEFileSetManager("MENU/GAME_ONLINE");
        /// <summary>
        /// This value is not cached here, so two reads on either side of a Load or Unload can
        /// return different results.
        /// </summary>
        public static AEAuthFileSet FileSet
        {
            get { return _fileMan.FileSet; }
        }

        /// <summary>
        /// This returns the same object as _fileMan, so loading through it directly is
        /// indistinguishable, as seen by this class, from calling Load here.
        /// </summary>
        public static FileManage.AEFileSetManager Manager
        {
            get { return _fileMan; }
        }

        public static bool IsLoaded
        {
            get { return _fileMan.IsLoaded; }
        }

        public static bool IsLoading
        {
            get { return _fileMan.IsLoading; }
        }

        /// <summary>
        /// Each load method passes isErrorOnFailed straight through with a default of true, so
        /// callers wanting a failure to go unreported must pass false explicitly.
        /// </summary>
        public static void Load(bool isErrorOnFailed = true)
        {
            _fileMan.Load(isErrorOnFailed);
        }

        public static void LoadFrom(string path, bool isErrorOnFailed = true)
        {
            _fileMan.LoadFrom(path, isErrorOnFailed);
        }

        public static void LoadSync(bool isErrorOnFailed = true)
        {
            _fileMan.LoadSync(isErrorOnFailed);
        }

        /// <summary>
        /// Unload goes to the same manager, after which IsLoaded reports whatever that manager now
        /// holds.
        /// </summary>
        public static void Unload()
        {
            _fileMan.Unload();
        }

        /// <summary>
        /// The nested class has no static constructor, so C# may run its initializers at any point
        /// before the first field read. Either way, reading _fileMan forces GAME_ONLINE to
        /// initialize first, so no entry is built before the manager exists.
        /// </summary>
        public static class CompList
        {
            /// <summary>
            /// The first entries have no shared prefix. The BUTTON_ names here are distinct from
            /// BUTTON_CLOSE further down, which is also a separate object from EXCHANGE's
            /// BUTTON_CLOSE even though the strings match.
            /// </summary>
            public static readonly FileManage.CompData BTN_BASE_TICKET = new FileManage.CompData(_fileMan, "BTN_BASE_TICKET", true);
            public static readonly FileManage.CompData BUTTON_CANCEL = new FileManage.CompData(_fileMan, "BUTTON_CANCEL", true);
            public static readonly FileManage.CompData BUTTON_CHANGE = new FileManage.CompData(_fileMan, "BUTTON_CHANGE", true);
            public static readonly FileManage.CompData BUTTON_OK = new FileManage.CompData(_fileMan, "BUTTON_OK", true);
            public static readonly FileManage.CompData BUTTON_PAY = new FileManage.CompData(_fileMan, "BUTTON_PAY", true);
            public static readonly FileManage.CompData BUTTON_Q = new FileManage.CompData(_fileMan, "BUTTON_Q", true);
            public static readonly FileManage.CompData BUTTON_RETURN = new FileManage.CompData(_fileMan, "BUTTON_RETURN", true);
            public static readonly FileManage.CompData LIMIT_BASE = new FileManage.CompData(_fileMan, "LIMIT_BASE", true);
            public static readonly FileManage.CompData LIMIT_WINDOW = new FileManage.CompData(_fileMan, "LIMIT_WINDOW", true);
            /// <summary>
            /// The DANI_ group has 3MA and 4MA buttons and no menu entry of its own, unlike the
            /// groups that follow.
            /// </summary>
            public static readonly FileManage.CompData DANI_BTN_3MA = new FileManage.CompData(_fileMan, "DANI_BTN_3MA", true);
            public static readonly FileManage.CompData DANI_BTN_4MA = new FileManage.CompData(_fileMan, "DANI_BTN_4MA", true);
            /// <summary>
            /// The DANININTEI_ group has four buttons (3MA, 3MAH, HAN, TON) and a menu.
            /// PRE_DANININTEI_MENU is a separate component, not a fifth button.
            /// </summary>
            public static readonly FileManage.CompData DANININTEI_BTN_3MA = new FileManage.CompData(_fileMan, "DANININTEI_BTN_3MA", true);
            public static readonly FileManage.CompData DANININTEI_BTN_3MAH = new FileManage.CompData(_fileMan, "DANININTEI_BTN_3MAH", true);
            public static readonly FileManage.CompData DANININTEI_BTN_HAN = new FileManage.CompData(_fileMan, "DANININTEI_BTN_HAN", true);
            public static readonly FileManage.CompData DANININTEI_BTN_TON = new FileManage.CompData(_fileMan, "DANININTEI_BTN_TON", true);
            public static readonly FileManage.CompData DANININTEI_MENU = new FileManage.CompData(_fileMan, "DANININTEI_MENU", true);
            public static readonly FileManage.CompData PRE_DANININTEI_MENU = new FileManage.CompData(_fileMan, "PRE_DANININTEI_MENU", true);
            /// <summary>
            /// The FREE_ group has two buttons and a menu, and the HIDANI_ group that follows has
            /// three buttons and a menu. Each group's buttons come before its menu entry.
            /// </summary>
            public static readonly FileManage.CompData FREE_BTN_3MA = new FileManage.CompData(_fileMan, "FREE_BTN_3MA", true);
            public static readonly FileManage.CompData FREE_BTN_TON = new FileManage.CompData(_fileMan, "FREE_BTN_TON", true);
            public static readonly FileManage.CompData FREE_MENU = new FileManage.CompData(_fileMan, "FREE_MENU", true);
            public static readonly FileManage.CompData HIDANI_BTN_3MA = new FileManage.CompData(_fileMan, "HIDANI_BTN_3MA", true);
            public static readonly FileManage.CompData HIDANI_BTN_HAN = new FileManage.CompData(_fileMan, "HIDANI_BTN_HAN", true);
            public static readonly FileManage.CompData HIDANI_BTN_TON = new FileManage.CompData(_fileMan, "HIDANI_BTN_TON", true);
            public static readonly FileManage.CompData HIDANI_MENU = new FileManage.CompData(_fileMan, "HIDANI_MENU", true);
            /// <summary>
            /// The four LEAGUE_INFO_ entries differ only by colour suffix; each one is a separate
            /// component name in the set.
            /// </summary>
            public static readonly FileManage.CompData LEAGUE_INFO_BLUE = new FileManage.CompData(_fileMan, "LEAGUE_INFO_BLUE", true);
            public static readonly FileManage.CompData LEAGUE_INFO_GRAY = new FileManage.CompData(_fileMan, "LEAGUE_INFO_GRAY", true);
            public static readonly FileManage.CompData LEAGUE_INFO_RED = new FileManage.CompData(_fileMan, "LEAGUE_INFO_RED", true);
            public static readonly FileManage.CompData LEAGUE_INFO_WHITE = new FileManage.CompData(_fileMan, "LEAGUE_INFO_WHITE", true);
            /// <summary>
            /// BUTTON_CLOSE, the window entries and the two field entries sit here with the PV_
            /// group. Keeping each string unchanged matters more than where the field sits, since
            /// only the string is passed on.
            /// </summary>
            public static readonly FileManage.CompData BUTTON_CLOSE = new FileManage.CompData(_fileMan, "BUTTON_CLOSE", true);
            public static readonly FileManage.CompData ENTER_WIN = new FileManage.CompData(_fileMan, "ENTER_WIN", true);
            public static readonly FileManage.CompData PASS_WIN = new FileManage.CompData(_fileMan, "PASS_WIN", true);
            public static readonly FileManage.CompData PASSFIELD = new FileManage.CompData(_fileMan, "PASSFIELD", true);
            /// <summary>
            /// The PV_ group is three buttons plus PV_MENU.
            /// </summary>
            public static readonly FileManage.CompData PV_BTN_ENTER = new FileManage.CompData(_fileMan, "PV_BTN_ENTER", true);
            public static readonly FileManage.CompData PV_BTN_MKROOM = new FileManage.CompData(_fileMan, "PV_BTN_MKROOM", true);
            public static readonly FileManage.CompData PV_BTN_RE_ENTER = new FileManage.CompData(_fileMan, "PV_BTN_RE_ENTER", true);
            public static readonly FileManage.CompData PV_MENU = new FileManage.CompData(_fileMan, "PV_MENU", true);
            public static readonly FileManage.CompData ROOM_WIN = new FileManage.CompData(_fileMan, "ROOM_WIN", true);
            public static readonly FileManage.CompData TEXTFIELD = new FileManage.CompData(_fileMan, "TEXTFIELD", true);
            /// <summary>
            /// The ticket group has four entries. TOGGLE_TICKET_WINDOW and
            /// TOGGLE_TICKET_WINDOW_ERROR are two separate names, not one component with a state.
            /// </summary>
            public static readonly FileManage.CompData BUTTON_TICKET_DETAIL = new FileManage.CompData(_fileMan, "BUTTON_TICKET_DETAIL", true);
            public static readonly FileManage.CompData TICKET_WINDOW_LAYOUT = new FileManage.CompData(_fileMan, "TICKET_WINDOW_LAYOUT", true);
            public static readonly FileManage.CompData TOGGLE_TICKET_WINDOW = new FileManage.CompData(_fileMan, "TOGGLE_TICKET_WINDOW", true);
            public static readonly FileManage.CompData TOGGLE_TICKET_WINDOW_ERROR = new FileManage.CompData(_fileMan, "TOGGLE_TICKET_WINDOW_ERROR", true);
            public static readonly FileManage.CompData BUY_BTN = new FileManage.CompData(_fileMan, "BUY_BTN", true);
            /// <summary>
            /// The MAP entries follow a fixed pattern: MAP0 has only _BTN, while MAP1 to MAP4 each
            /// have _BTN, _LOSE and _WIN. That makes 1 + 4 × 3 = 13 entries, so a further map would
            /// add three fields in the same form.
            /// </summary>
            public static readonly FileManage.CompData MAP0_BTN = new FileManage.CompData(_fileMan, "MAP0_BTN", true);
            public static readonly FileManage.CompData MAP1_BTN = new FileManage.CompData(_fileMan, "MAP1_BTN", true);
            public static readonly FileManage.CompData MAP1_LOSE = new FileManage.CompData(_fileMan, "MAP1_LOSE", true);
            public static readonly FileManage.CompData MAP1_WIN = new FileManage.CompData(_fileMan, "MAP1_WIN", true);
            public static readonly FileManage.CompData MAP2_BTN = new FileManage.CompData(_fileMan, "MAP2_BTN", true);
            public static readonly FileManage.CompData MAP2_LOSE = new FileManage.CompData(_fileMan, "MAP2_LOSE", true);
            public static readonly FileManage.CompData MAP2_WIN = new FileManage.CompData(_fileMan, "MAP2_WIN", true);
            public static readonly FileManage.CompData MAP3_BTN = new FileManage.CompData(_fileMan, "MAP3_BTN", true);
            public static readonly FileManage.CompData MAP3_LOSE = new FileManage.CompData(_fileMan, "MAP3_LOSE", true);
            public static readonly FileManage.CompData MAP3_WIN = new FileManage.CompData(_fileMan, "MAP3_WIN", true);
            public static readonly FileManage.CompData MAP4_BTN = new FileManage.CompData(_fileMan, "MAP4_BTN", true);
            public static readonly FileManage.CompData MAP4_LOSE = new FileManage.CompData(_fileMan, "MAP4_LOSE", true);
            public static readonly FileManage.CompData MAP4_WIN = new FileManage.CompData(_fileMan, "MAP4_WIN", true);
            /// <summary>
            /// TOUR_ENTRY_BTN and TOUR_ENTRY below are two different names. They differ by the _BTN
            /// suffix, and both must exist in the set.
            /// </summary>
            public static readonly FileManage.CompData TOUR_ENTRY_BTN = new FileManage.CompData(_fileMan, "TOUR_ENTRY_BTN", true);
            public static readonly FileManage.CompData MAP_BTN = new FileManage.CompData(_fileMan, "MAP_BTN", true);
            /// <summary>
            /// The PRO_ entries are four. The two arrow entries differ only by the _REV suffix.
            /// </summary>
            public static readonly FileManage.CompData PRO_CHANGE_BTN = new FileManage.CompData(_fileMan, "PRO_CHANGE_BTN", true);
            public static readonly FileManage.CompData PRO_CHANGE_NOW = new FileManage.CompData(_fileMan, "PRO_CHANGE_NOW", true);
            public static readonly FileManage.CompData PRO_SEL_ARROW = new FileManage.CompData(_fileMan, "PRO_SEL_ARROW", true);
            public static readonly FileManage.CompData PRO_SEL_ARROW_REV = new FileManage.CompData(_fileMan, "PRO_SEL_ARROW_REV", true);
            /// <summary>
            /// The remaining TOUR_ entries run to TOUR_PRO_SEL. TOUR_PRO and TOUR_PRO_SEL are
            /// separate components alongside the PRO_ group above.
            /// </summary>
            public static readonly FileManage.CompData TOUR_BTN = new FileManage.CompData(_fileMan, "TOUR_BTN", true);
            public static readonly FileManage.CompData TOUR_ENTRY = new FileManage.CompData(_fileMan, "TOUR_ENTRY", true);
            public static readonly FileManage.CompData TOUR_HELP_BTN = new FileManage.CompData(_fileMan, "TOUR_HELP_BTN", true);
            public static readonly FileManage.CompData TOUR_MENU = new FileManage.CompData(_fileMan, "TOUR_MENU", true);
            public static readonly FileManage.CompData TOUR_MODE_SEL = new FileManage.CompData(_fileMan, "TOUR_MODE_SEL", true);
            public static readonly FileManage.CompData TOUR_PRO = new FileManage.CompData(_fileMan, "TOUR_PRO", true);
            public static readonly FileManage.CompData TOUR_PRO_SEL = new FileManage.CompData(_fileMan, "TOUR_PRO_SEL", true);
            /// <summary>
            /// DOUBLE and SINGLE are standalone names with no group prefix.
            /// </summary>
            public static readonly FileManage.CompData DOUBLE = new FileManage.CompData(_fileMan, "DOUBLE", true);
            public static readonly FileManage.CompData SINGLE = new FileManage.CompData(_fileMan, "SINGLE", true);
            /// <summary>
            /// The WUP_ group closes the list with two buttons and a menu, matching the shape of
            /// the FREE_ group above.
            /// </summary>
            public static readonly FileManage.CompData WUP_BTN_3MA = new FileManage.CompData(_fileMan, "WUP_BTN_3MA", true);
            public static readonly FileManage.CompData WUP_BTN_TON = new FileManage.CompData(_fileMan, "WUP_BTN_TON", true);
            public static readonly FileManage.CompData WUP_MENU = new FileManage.CompData(_fileMan, "WUP_MENU", true);
        }
    }
}
