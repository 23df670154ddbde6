/*
 * Static access point for the file set at "MENU/LOGIN_BONUS". A single AEFileSetManager made from
 * that path carries all state, and the properties and the Load, LoadFrom, LoadSync and Unload
 * methods forward to it unchanged, with isErrorOnFailed defaulting to true. CompList turns each
 * component key into a typed static field, so callers do not pass raw strings. Entries are given
 * the manager rather than its file set, so they can be constructed whether or not a load has run.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.MENU
{
    static class LOGIN_BONUS
    {
        /// <summary>
        /// The single shared manager. Because it is not replaced in this class, every CompList
        /// entry, the Manager property and the forwarding methods act on one object.
        /// </summary>
        static AEFileSetManager _fileMan = new AEFileSetManager("MENU/LOGIN_BONUS");

        public static AEAuthFileSet FileSet
        {
            get { return _fileMan.FileSet; }
        }

        public static AEFileSetManager Manager
        {
            get { return _fileMan; }
        }

        /// <summary>
        /// Read from the manager on each access, so the result reflects its state at that moment
        /// rather than anything stored here.
        /// </summary>
        public static bool IsLoaded
        {
            get { return _fileMan.IsLoaded; }
        }

        public static bool IsLoading
        {
            get { return _fileMan.IsLoading; }
        }

        /// <summary>
        /// The flag is passed through as given; with the default, a caller that writes Load() gets
        /// isErrorOnFailed set to true.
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

        public static void Unload()
        {
            _fileMan.Unload();
        }

        /// <summary>
        /// Thirty-nine entries, each built from the shared manager with a key text identical to its
        /// field name; for instance, BOX_GOLD is built with "BOX_GOLD". They are created on first
        /// use of CompList. Referring to _fileMan from here triggers the outer type's static
        /// initialization first, so the manager is not null when an entry is built.
        /// </summary>
        public static class CompList
        {
            public static readonly CompData BOX_GOLD = new CompData(_fileMan, "BOX_GOLD");
            public static readonly CompData BOX_OPEN_GOLD = new CompData(_fileMan, "BOX_OPEN_GOLD");
            public static readonly CompData BOX_OPEN_SILVER = new CompData(_fileMan, "BOX_OPEN_SILVER");
            public static readonly CompData BOX_OPEN_SP = new CompData(_fileMan, "BOX_OPEN_SP");
            public static readonly CompData BOX_OPEN_WOOD = new CompData(_fileMan, "BOX_OPEN_WOOD");
            public static readonly CompData BOX_SILVER = new CompData(_fileMan, "BOX_SILVER");
            public static readonly CompData BOX_SP = new CompData(_fileMan, "BOX_SP");
            public static readonly CompData BOX_WOOD = new CompData(_fileMan, "BOX_WOOD");
            public static readonly CompData CARD_ALL = new CompData(_fileMan, "CARD_ALL");
            public static readonly CompData CASINO_CHIP = new CompData(_fileMan, "CASINO_CHIP");
            public static readonly CompData CHIP = new CompData(_fileMan, "CHIP");
            public static readonly CompData GACHA_COIN = new CompData(_fileMan, "GACHA_COIN");
            public static readonly CompData HAISIN_ITEM = new CompData(_fileMan, "HAISIN_ITEM");
            public static readonly CompData ICON_ACCE = new CompData(_fileMan, "ICON_ACCE");
            public static readonly CompData ICON_BG = new CompData(_fileMan, "ICON_BG");
            public static readonly CompData ICON_BGM = new CompData(_fileMan, "ICON_BGM");
            public static readonly CompData ICON_CHARA = new CompData(_fileMan, "ICON_CHARA");
            public static readonly CompData ICON_DECO = new CompData(_fileMan, "ICON_DECO");
            public static readonly CompData ICON_FACE = new CompData(_fileMan, "ICON_FACE");
            public static readonly CompData ICON_HEAD = new CompData(_fileMan, "ICON_HEAD");
            public static readonly CompData ICON_INNER = new CompData(_fileMan, "ICON_INNER");
            public static readonly CompData ICON_OUTER = new CompData(_fileMan, "ICON_OUTER");
            public static readonly CompData ICON_SURFACE = new CompData(_fileMan, "ICON_SURFACE");
            public static readonly CompData ICON_TOPS = new CompData(_fileMan, "ICON_TOPS");
            public static readonly CompData ICON_VOICE = new CompData(_fileMan, "ICON_VOICE");
            public static readonly CompData ICON_WAKU = new CompData(_fileMan, "ICON_WAKU");
            public static readonly CompData MEDAL_BRONZE = new CompData(_fileMan, "MEDAL_BRONZE");
            public static readonly CompData MEDAL_GOLD = new CompData(_fileMan, "MEDAL_GOLD");
            public static readonly CompData MEDAL_SILVER = new CompData(_fileMan, "MEDAL_SILVER");
            public static readonly CompData MULTIPLY = new CompData(_fileMan, "MULTIPLY");
            public static readonly CompData STAMP_EFF = new CompData(_fileMan, "STAMP_EFF");
            public static readonly CompData TICKET_EVENT = new CompData(_fileMan, "TICKET_EVENT");
            public static readonly CompData TICKET_GACHA = new CompData(_fileMan, "TICKET_GACHA");
            public static readonly CompData TICKET_GACHA_SP = new CompData(_fileMan, "TICKET_GACHA_SP");
            public static readonly CompData TICKET_PLAY = new CompData(_fileMan, "TICKET_PLAY");
            public static readonly CompData TICKET_SAIKYO = new CompData(_fileMan, "TICKET_SAIKYO");
            public static readonly CompData TICKET_TOUR = new CompData(_fileMan, "TICKET_TOUR");
            public static readonly CompData TITLE = new CompData(_fileMan, "TITLE");
            /// <summary>
            /// The keys in this list are all distinct. A new entry follows the same form, with the
            /// field name and key text kept identical.
            /// </summary>
            public static readonly CompData WAKU = new CompData(_fileMan, "WAKU");
        }
    }

}
