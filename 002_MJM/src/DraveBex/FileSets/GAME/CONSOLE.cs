/*
 * Gives the program one shared file-set manager for the "GAME/CONSOLE" set, and names the entries
 * of that set as CompData fields. Every property and load or unload method passes straight through
 * to the single private manager, so all callers in the program see the same loaded state. CompList
 * builds one CompData per entry name, each bound to that same manager, the first time CompList is
 * touched. This class does not order that step against Load, LoadFrom, LoadSync or Unload, so any
 * ordering is left to the manager, CompData and the callers.
 */
using DraveBex.FileManage;

namespace DraveBex.FileSets.GAME
{
    /// <summary>
    /// Static, so there is no instance to create or pass around; the class's only state is
    /// _fileMan.
    /// </summary>
    static class CONSOLE
    {
        /// <summary>
        /// Set once by the type initializer and never reassigned here, so one manager serves every
        /// member below for the life of the program. CompList's initializers read this field, so
        /// the language runs CONSOLE's static initialization first, and the CompData constructors
        /// never get a null manager from this class.
        /// </summary>
        private static AEFileSetManager _fileMan = new AEFileSetManager("GAME/CONSOLE");

        /// <summary>
        /// The getter adds no load check or caching, so its value follows the manager's state at
        /// the moment of the call, for example before Load or after Unload.
        /// </summary>
        public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
        /// <summary>
        /// Gives direct access to the shared manager for members this class does not pass through;
        /// anything done with it changes the state that every other caller of CONSOLE sees.
        /// </summary>
        public static AEFileSetManager Manager { get { return _fileMan; } }
        /// <summary>
        /// Read from the manager on every access rather than stored here, so polling it picks up
        /// changes made by any path, including through Manager.
        /// </summary>
        public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
        /// <summary>
        /// Also read fresh each time; this class never combines it with IsLoaded, so any link
        /// between the two flags comes from the manager.
        /// </summary>
        public static bool IsLoading { get { return _fileMan.IsLoading; } }
        /// <summary>
        /// isErrorOnFailed defaults to true, so a caller that leaves it out gets the
        /// error-on-failure mode; the flag is passed to the manager unchanged.
        /// </summary>
        public static void Load(bool isErrorOnFailed = true) { _fileMan.Load(isErrorOnFailed); }
        /// <summary>
        /// Like Load but with a path chosen by the caller; the path goes through with no checks
        /// here, so a null or empty path is handled, or not, by the manager.
        /// </summary>
        public static void LoadFrom(string path, bool isErrorOnFailed = true) { _fileMan.LoadFrom(path, isErrorOnFailed); }
        /// <summary>
        /// A third way to load, with the same flag and the same true default; the caller's choice
        /// among the three decides which manager method runs, and this class adds no locking
        /// between them.
        /// </summary>
        public static void LoadSync(bool isErrorOnFailed = true) { _fileMan.LoadSync(isErrorOnFailed); }
        /// <summary>
        /// Unloads the one shared manager, so it affects every user of CONSOLE; the CompList fields
        /// still refer to that same manager afterwards, because they are readonly and never
        /// rebuilt.
        /// </summary>
        public static void Unload() { _fileMan.Unload(); }

        /// <summary>
        /// The fields are built by CompList's own type initializer in the order they are written,
        /// on first access to CompList and not when CONSOLE is first used. Every entry passes
        /// _fileMan, its name string and true, so the entries differ only by name.
        /// </summary>
        public static class CompList
        {
            /// <summary>
            /// The name string is passed exactly as written; this is the only name in lower case,
            /// and the field keeps the same spelling as the string.
            /// </summary>
            public static readonly CompData title = new CompData(_fileMan, "title", true);
            public static readonly CompData SHANTEN = new CompData(_fileMan, "SHANTEN", true);
            public static readonly CompData TOP_KAKUTOKU_WINDOW = new CompData(_fileMan, "TOP_KAKUTOKU_WINDOW", true);
            /// <summary>
            /// ASSIST_ entries: ANZENHAI, DAISO and TOP each get DISABLE, NOT_MEMBER, ON_LOOP and
            /// ON_PUSH names, and ASSIST_BASE stands alone.
            /// </summary>
            public static readonly CompData ASSIST_ANZENHAI_DISABLE = new CompData(_fileMan, "ASSIST_ANZENHAI_DISABLE", true);
            public static readonly CompData ASSIST_ANZENHAI_NOT_MEMBER = new CompData(_fileMan, "ASSIST_ANZENHAI_NOT_MEMBER", true);
            public static readonly CompData ASSIST_ANZENHAI_ON_LOOP = new CompData(_fileMan, "ASSIST_ANZENHAI_ON_LOOP", true);
            public static readonly CompData ASSIST_ANZENHAI_ON_PUSH = new CompData(_fileMan, "ASSIST_ANZENHAI_ON_PUSH", true);
            public static readonly CompData ASSIST_BASE = new CompData(_fileMan, "ASSIST_BASE", true);
            public static readonly CompData ASSIST_DAISO_DISABLE = new CompData(_fileMan, "ASSIST_DAISO_DISABLE", true);
            public static readonly CompData ASSIST_DAISO_NOT_MEMBER = new CompData(_fileMan, "ASSIST_DAISO_NOT_MEMBER", true);
            public static readonly CompData ASSIST_DAISO_ON_LOOP = new CompData(_fileMan, "ASSIST_DAISO_ON_LOOP", true);
            public static readonly CompData ASSIST_DAISO_ON_PUSH = new CompData(_fileMan, "ASSIST_DAISO_ON_PUSH", true);
            public static readonly CompData ASSIST_TOP_DISABLE = new CompData(_fileMan, "ASSIST_TOP_DISABLE", true);
            public static readonly CompData ASSIST_TOP_NOT_MEMBER = new CompData(_fileMan, "ASSIST_TOP_NOT_MEMBER", true);
            public static readonly CompData ASSIST_TOP_ON_LOOP = new CompData(_fileMan, "ASSIST_TOP_ON_LOOP", true);
            public static readonly CompData ASSIST_TOP_ON_PUSH = new CompData(_fileMan, "ASSIST_TOP_ON_PUSH", true);
            /// <summary>
            /// SETTING_ASSIST_ uses a different set of suffixes from the other ASSIST_ groups:
            /// DISABLE, NOT_MEMBER, OFF_IN, OFF_LOOP, ON_IN and ON_LOOP.
            /// </summary>
            public static readonly CompData SETTING_ASSIST_DISABLE = new CompData(_fileMan, "SETTING_ASSIST_DISABLE", true);
            public static readonly CompData SETTING_ASSIST_NOT_MEMBER = new CompData(_fileMan, "SETTING_ASSIST_NOT_MEMBER", true);
            public static readonly CompData SETTING_ASSIST_OFF_IN = new CompData(_fileMan, "SETTING_ASSIST_OFF_IN", true);
            public static readonly CompData SETTING_ASSIST_OFF_LOOP = new CompData(_fileMan, "SETTING_ASSIST_OFF_LOOP", true);
            public static readonly CompData SETTING_ASSIST_ON_IN = new CompData(_fileMan, "SETTING_ASSIST_ON_IN", true);
            public static readonly CompData SETTING_ASSIST_ON_LOOP = new CompData(_fileMan, "SETTING_ASSIST_ON_LOOP", true);
            public static readonly CompData GOOD_PAI = new CompData(_fileMan, "GOOD_PAI", true);
            public static readonly CompData GOOD_SHANTEN = new CompData(_fileMan, "GOOD_SHANTEN", true);
            public static readonly CompData NAKIBASE = new CompData(_fileMan, "NAKIBASE", true);
            public static readonly CompData PAI_BASE = new CompData(_fileMan, "PAI_BASE", true);
            public static readonly CompData PAI_BASE_ACTIVE = new CompData(_fileMan, "PAI_BASE_ACTIVE", true);
            public static readonly CompData PAI_BASE_NOTIME = new CompData(_fileMan, "PAI_BASE_NOTIME", true);
            public static readonly CompData SPRITES = new CompData(_fileMan, "SPRITES", true);
            /// <summary>
            /// A C# identifier cannot begin with a digit, so the field gets a leading underscore
            /// while the string stays "9S9H_LOOP"; search by the string, not the field name, when
            /// matching it to the set's contents.
            /// </summary>
            public static readonly CompData _9S9H_LOOP = new CompData(_fileMan, "9S9H_LOOP", true);
            public static readonly CompData _9S9H_PUSH = new CompData(_fileMan, "9S9H_PUSH", true);
            /// <summary>
            /// CANCEL, CHI, KAN, PON and REACH follow the LOOP and PUSH pattern. CANCEL and REACH
            /// also have DISABLE, and REACH alone has COLOR_LOOP.
            /// </summary>
            public static readonly CompData CANCEL_DISABLE = new CompData(_fileMan, "CANCEL_DISABLE", true);
            public static readonly CompData CANCEL_LOOP = new CompData(_fileMan, "CANCEL_LOOP", true);
            public static readonly CompData CANCEL_PUSH = new CompData(_fileMan, "CANCEL_PUSH", true);
            public static readonly CompData CHI_LOOP = new CompData(_fileMan, "CHI_LOOP", true);
            public static readonly CompData CHI_PUSH = new CompData(_fileMan, "CHI_PUSH", true);
            public static readonly CompData KAN_LOOP = new CompData(_fileMan, "KAN_LOOP", true);
            public static readonly CompData KAN_PUSH = new CompData(_fileMan, "KAN_PUSH", true);
            public static readonly CompData PON_LOOP = new CompData(_fileMan, "PON_LOOP", true);
            public static readonly CompData PON_PUSH = new CompData(_fileMan, "PON_PUSH", true);
            public static readonly CompData REACH_COLOR_LOOP = new CompData(_fileMan, "REACH_COLOR_LOOP", true);
            public static readonly CompData REACH_DISABLE = new CompData(_fileMan, "REACH_DISABLE", true);
            public static readonly CompData REACH_LOOP = new CompData(_fileMan, "REACH_LOOP", true);
            public static readonly CompData REACH_PUSH = new CompData(_fileMan, "REACH_PUSH", true);
            /// <summary>
            /// The SETTING_ groups do not share one suffix pattern. AUTO has DISABLE, OFF_IN,
            /// OFF_LOOP, ON_IN and ON_LOOP. CHUDAN and MACHIHAI have DISABLE, ON_LOOP and ON_PUSH.
            /// NAKIARI and NAKINASHI have IN and LOOP, and RIHAI has GRAY, LOOP and PUSH. Check the
            /// set's real names before adding a suffix by analogy.
            /// </summary>
            public static readonly CompData SETTING_AUTO_DISABLE = new CompData(_fileMan, "SETTING_AUTO_DISABLE", true);
            public static readonly CompData SETTING_AUTO_OFF_IN = new CompData(_fileMan, "SETTING_AUTO_OFF_IN", true);
            public static readonly CompData SETTING_AUTO_OFF_LOOP = new CompData(_fileMan, "SETTING_AUTO_OFF_LOOP", true);
            public static readonly CompData SETTING_AUTO_ON_IN = new CompData(_fileMan, "SETTING_AUTO_ON_IN", true);
            public static readonly CompData SETTING_AUTO_ON_LOOP = new CompData(_fileMan, "SETTING_AUTO_ON_LOOP", true);
            public static readonly CompData SETTING_CHUDAN_DISABLE = new CompData(_fileMan, "SETTING_CHUDAN_DISABLE", true);
            public static readonly CompData SETTING_CHUDAN_ON_LOOP = new CompData(_fileMan, "SETTING_CHUDAN_ON_LOOP", true);
            public static readonly CompData SETTING_CHUDAN_ON_PUSH = new CompData(_fileMan, "SETTING_CHUDAN_ON_PUSH", true);
            public static readonly CompData SETTING_MACHIHAI_DISABLE = new CompData(_fileMan, "SETTING_MACHIHAI_DISABLE", true);
            public static readonly CompData SETTING_MACHIHAI_ON_LOOP = new CompData(_fileMan, "SETTING_MACHIHAI_ON_LOOP", true);
            public static readonly CompData SETTING_MACHIHAI_ON_PUSH = new CompData(_fileMan, "SETTING_MACHIHAI_ON_PUSH", true);
            public static readonly CompData SETTING_NAKIARI_IN = new CompData(_fileMan, "SETTING_NAKIARI_IN", true);
            public static readonly CompData SETTING_NAKIARI_LOOP = new CompData(_fileMan, "SETTING_NAKIARI_LOOP", true);
            public static readonly CompData SETTING_NAKINASHI_IN = new CompData(_fileMan, "SETTING_NAKINASHI_IN", true);
            public static readonly CompData SETTING_NAKINASHI_LOOP = new CompData(_fileMan, "SETTING_NAKINASHI_LOOP", true);
            public static readonly CompData SETTING_RIHAI_GRAY = new CompData(_fileMan, "SETTING_RIHAI_GRAY", true);
            public static readonly CompData SETTING_RIHAI_LOOP = new CompData(_fileMan, "SETTING_RIHAI_LOOP", true);
            public static readonly CompData SETTING_RIHAI_PUSH = new CompData(_fileMan, "SETTING_RIHAI_PUSH", true);
            /// <summary>
            /// The PC_ entries repeat the names from "9S9H_LOOP" through "REACH_PUSH" with a PC_
            /// prefix. The prefix is part of the string, so each one is a separate name in the set,
            /// and an entry added to one group is not added to the other.
            /// </summary>
            public static readonly CompData PC_9S9H_LOOP = new CompData(_fileMan, "PC_9S9H_LOOP", true);
            public static readonly CompData PC_9S9H_PUSH = new CompData(_fileMan, "PC_9S9H_PUSH", true);
            public static readonly CompData PC_CANCEL_DISABLE = new CompData(_fileMan, "PC_CANCEL_DISABLE", true);
            public static readonly CompData PC_CANCEL_LOOP = new CompData(_fileMan, "PC_CANCEL_LOOP", true);
            public static readonly CompData PC_CANCEL_PUSH = new CompData(_fileMan, "PC_CANCEL_PUSH", true);
            public static readonly CompData PC_CHI_LOOP = new CompData(_fileMan, "PC_CHI_LOOP", true);
            public static readonly CompData PC_CHI_PUSH = new CompData(_fileMan, "PC_CHI_PUSH", true);
            public static readonly CompData PC_KAN_LOOP = new CompData(_fileMan, "PC_KAN_LOOP", true);
            public static readonly CompData PC_KAN_PUSH = new CompData(_fileMan, "PC_KAN_PUSH", true);
            public static readonly CompData PC_PON_LOOP = new CompData(_fileMan, "PC_PON_LOOP", true);
            public static readonly CompData PC_PON_PUSH = new CompData(_fileMan, "PC_PON_PUSH", true);
            public static readonly CompData PC_REACH_COLOR_LOOP = new CompData(_fileMan, "PC_REACH_COLOR_LOOP", true);
            public static readonly CompData PC_REACH_DISABLE = new CompData(_fileMan, "PC_REACH_DISABLE", true);
            public static readonly CompData PC_REACH_LOOP = new CompData(_fileMan, "PC_REACH_LOOP", true);
            public static readonly CompData PC_REACH_PUSH = new CompData(_fileMan, "PC_REACH_PUSH", true);
            public static readonly CompData KANDORA_MEKURI = new CompData(_fileMan, "KANDORA_MEKURI", true);
            /// <summary>
            /// TIMEGAUGE comes in four names: the plain one, GLOW, LARGE and LARGE_GLOW.
            /// </summary>
            public static readonly CompData TIMEGAUGE = new CompData(_fileMan, "TIMEGAUGE", true);
            public static readonly CompData TIMEGAUGE_GLOW = new CompData(_fileMan, "TIMEGAUGE_GLOW", true);
            public static readonly CompData TIMEGAUGE_LARGE = new CompData(_fileMan, "TIMEGAUGE_LARGE", true);
            public static readonly CompData TIMEGAUGE_LARGE_GLOW = new CompData(_fileMan, "TIMEGAUGE_LARGE_GLOW", true);
            public static readonly CompData KANDORA_WAKU = new CompData(_fileMan, "KANDORA_WAKU", true);
            public static readonly CompData KANDORA_WAKU_GOLD = new CompData(_fileMan, "KANDORA_WAKU_GOLD", true);
            /// <summary>
            /// Three LAYOUT_ corner names are declared here: BR, TL and TR.
            /// </summary>
            public static readonly CompData LAYOUT_BR = new CompData(_fileMan, "LAYOUT_BR", true);
            public static readonly CompData LAYOUT_TL = new CompData(_fileMan, "LAYOUT_TL", true);
            public static readonly CompData LAYOUT_TR = new CompData(_fileMan, "LAYOUT_TR", true);
            public static readonly CompData WIDE_FADE = new CompData(_fileMan, "WIDE_FADE", true);
            /// <summary>
            /// The REPLAY_ names cover FWD, PAUSE and PLAY, with separate REPLAY_STATE_ strings for
            /// FWD, PAUSE, PLAY and TITLE; REPLAY_FWD and REPLAY_STATE_FWD are different entries.
            /// </summary>
            public static readonly CompData REPLAY_BASE = new CompData(_fileMan, "REPLAY_BASE", true);
            public static readonly CompData REPLAY_CONPANE = new CompData(_fileMan, "REPLAY_CONPANE", true);
            public static readonly CompData REPLAY_EXIT = new CompData(_fileMan, "REPLAY_EXIT", true);
            public static readonly CompData REPLAY_FWD = new CompData(_fileMan, "REPLAY_FWD", true);
            public static readonly CompData REPLAY_PAUSE = new CompData(_fileMan, "REPLAY_PAUSE", true);
            public static readonly CompData REPLAY_PLAY = new CompData(_fileMan, "REPLAY_PLAY", true);
            public static readonly CompData REPLAY_STATE_FWD = new CompData(_fileMan, "REPLAY_STATE_FWD", true);
            public static readonly CompData REPLAY_STATE_PAUSE = new CompData(_fileMan, "REPLAY_STATE_PAUSE", true);
            public static readonly CompData REPLAY_STATE_PLAY = new CompData(_fileMan, "REPLAY_STATE_PLAY", true);
            public static readonly CompData REPLAY_STATE_TITLE = new CompData(_fileMan, "REPLAY_STATE_TITLE", true);
            public static readonly CompData REPLAY_TEHAI = new CompData(_fileMan, "REPLAY_TEHAI", true);
            /// <summary>
            /// A new entry is one more field of the same form; nothing else in this file counts or
            /// lists the entries.
            /// </summary>
            public static readonly CompData REPLAY_TOP = new CompData(_fileMan, "REPLAY_TOP", true);
        }
    }
}
