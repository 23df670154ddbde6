/*
 * Gives the rest of the program one static access point for the file set at "MENU/ITEM". A single
 * AEFileSetManager is created from that path, and every property and method here forwards to it
 * without adding logic. The nested CompList holds named CompData entries, each built from that
 * same manager and a text key, so callers pick a component through a field instead of a string.
 * Loading and unloading go through the static methods, and the state properties read the manager
 * at each call, so nothing here caches a result between calls.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.MENU
{
    static class ITEM
    {
        /// <summary>
        /// The one manager for this set, created when the type is first initialized and not
        /// reassigned anywhere in this class. Manager, every CompList entry and the load methods
        /// therefore all share the same object across any number of Load and Unload calls.
        /// </summary>
        static AEFileSetManager _fileMan = new AEFileSetManager("MENU/ITEM");

        /// <summary>
        /// Read anew from the manager on every access rather than stored here, so its value follows
        /// the manager's state at the moment of the call, for example before a load has finished or
        /// after Unload.
        /// </summary>
        public static AEAuthFileSet FileSet
        {
            get { return _fileMan.FileSet; }
        }

        /// <summary>
        /// Exposes the shared manager itself, for code that needs members this class does not
        /// forward; work done through it changes the same state that IsLoaded, IsLoading and
        /// CompList see.
        /// </summary>
        public static AEFileSetManager Manager
        {
            get { return _fileMan; }
        }

        /// <summary>
        /// IsLoaded and IsLoading both ask the manager each time, with no value kept here, so a
        /// caller that polls them sees the manager's current flags.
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
        /// Starts a load through the manager with its default source. isErrorOnFailed defaults to
        /// true and is passed on unchanged; how a failure is reported with either value is decided
        /// by the manager.
        /// </summary>
        public static void Load(bool isErrorOnFailed = true)
        {
            _fileMan.Load(isErrorOnFailed);
        }

        /// <summary>
        /// Same as Load, except the caller supplies the path handed to the manager; the "MENU/ITEM"
        /// text given when the manager was created is not passed here.
        /// </summary>
        public static void LoadFrom(string path, bool isErrorOnFailed = true)
        {
            _fileMan.LoadFrom(path, isErrorOnFailed);
        }

        /// <summary>
        /// Passes the same flag to the manager's LoadSync; choosing between Load and LoadSync
        /// changes only which manager method is called, since this class treats both alike.
        /// </summary>
        public static void LoadSync(bool isErrorOnFailed = true)
        {
            _fileMan.LoadSync(isErrorOnFailed);
        }

        /// <summary>
        /// Forwards to the manager. The manager object itself stays in place, so a later Load
        /// through this class reuses it and the CompList entries keep referring to it.
        /// </summary>
        public static void Unload()
        {
            _fileMan.Unload();
        }

        /// <summary>
        /// Named components of this file set. Every entry is a static readonly CompData built from
        /// the shared manager and a key text equal to the field's own name; for example,
        /// AGARI_BUTTON is built with "AGARI_BUTTON". The fields are created the first time
        /// CompList is touched. Reading _fileMan from here makes the outer class's static field
        /// initialize first, so no entry gets a null manager. An entry is given the manager and not
        /// FileSet, so creating it does not need the set to be loaded.
        /// </summary>
        public static class CompList
        {
            /// <summary>
            /// Only the string argument reaches CompData as the key. Renaming a field changes how
            /// code refers to it but not the key passed, while changing the string changes the key
            /// for every caller of that field.
            /// </summary>
            public static readonly CompData AGARI_BUTTON = new CompData(_fileMan, "AGARI_BUTTON");
            public static readonly CompData AGARI_MENU = new CompData(_fileMan, "AGARI_MENU");
            public static readonly CompData AGARI_MENU_EXCHANGE = new CompData(_fileMan, "AGARI_MENU_EXCHANGE");
            public static readonly CompData SHOP_BUTTON_AGARI = new CompData(_fileMan, "SHOP_BUTTON_AGARI");
            public static readonly CompData BGM_BUTTON = new CompData(_fileMan, "BGM_BUTTON");
            public static readonly CompData BGM_MENU = new CompData(_fileMan, "BGM_MENU");
            public static readonly CompData BGM_SELECTOR = new CompData(_fileMan, "BGM_SELECTOR");
            public static readonly CompData CATEGORY_BUTTON = new CompData(_fileMan, "CATEGORY_BUTTON");
            public static readonly CompData CATEGORY_MENU = new CompData(_fileMan, "CATEGORY_MENU");
            public static readonly CompData CONFIRM_BUTTON = new CompData(_fileMan, "CONFIRM_BUTTON");
            public static readonly CompData CONFIRM_BUTTON_GRAY = new CompData(_fileMan, "CONFIRM_BUTTON_GRAY");
            public static readonly CompData CONFIRM_WINDOW = new CompData(_fileMan, "CONFIRM_WINDOW");
            public static readonly CompData CONFIRM_WINDOW_MEDAL = new CompData(_fileMan, "CONFIRM_WINDOW_MEDAL");
            public static readonly CompData EDIT_BUTTON_CARD_NOTEQUIP = new CompData(_fileMan, "EDIT_BUTTON_CARD_NOTEQUIP");
            public static readonly CompData EDIT_BUTTON_CARD_NOTREMOVE = new CompData(_fileMan, "EDIT_BUTTON_CARD_NOTREMOVE");
            public static readonly CompData EDIT_BUTTON_NOTENOUGH_MEDAL = new CompData(_fileMan, "EDIT_BUTTON_NOTENOUGH_MEDAL");
            public static readonly CompData EDIT_BUTTON_CLOSE = new CompData(_fileMan, "EDIT_BUTTON_CLOSE");
            public static readonly CompData EDIT_BUTTON_DESTROY = new CompData(_fileMan, "EDIT_BUTTON_DESTROY");
            public static readonly CompData EDIT_BUTTON_EQUIP = new CompData(_fileMan, "EDIT_BUTTON_EQUIP");
            public static readonly CompData EDIT_BUTTON_FITTING = new CompData(_fileMan, "EDIT_BUTTON_FITTING");
            public static readonly CompData EDIT_BUTTON_LISTEN = new CompData(_fileMan, "EDIT_BUTTON_LISTEN");
            public static readonly CompData EDIT_BUTTON_MEDAL = new CompData(_fileMan, "EDIT_BUTTON_MEDAL");
            public static readonly CompData EDIT_BUTTON_MEDAL_DISABLE = new CompData(_fileMan, "EDIT_BUTTON_MEDAL_DISABLE");
            public static readonly CompData EDIT_BUTTON_MOVE = new CompData(_fileMan, "EDIT_BUTTON_MOVE");
            public static readonly CompData EDIT_BUTTON_NOTAVAILABLE = new CompData(_fileMan, "EDIT_BUTTON_NOTAVAILABLE");
            public static readonly CompData EDIT_BUTTON_RECYCLE = new CompData(_fileMan, "EDIT_BUTTON_RECYCLE");
            public static readonly CompData EDIT_BUTTON_RECYCLE_DISABLE = new CompData(_fileMan, "EDIT_BUTTON_RECYCLE_DISABLE");
            public static readonly CompData EDIT_BUTTON_REMOVE = new CompData(_fileMan, "EDIT_BUTTON_REMOVE");
            public static readonly CompData EDIT_BUTTON_SALENOT = new CompData(_fileMan, "EDIT_BUTTON_SALENOT");
            public static readonly CompData EDIT_BUTTON_SELL = new CompData(_fileMan, "EDIT_BUTTON_SELL");
            public static readonly CompData EDIT_BUTTON_SELL_DISABLE = new CompData(_fileMan, "EDIT_BUTTON_SELL_DISABLE");
            public static readonly CompData EDIT_BUTTON_STOP = new CompData(_fileMan, "EDIT_BUTTON_STOP");
            public static readonly CompData EDIT_SYMBOL_MOVE = new CompData(_fileMan, "EDIT_SYMBOL_MOVE");
            public static readonly CompData EDIT_TRANSITION_MAIN_IN = new CompData(_fileMan, "EDIT_TRANSITION_MAIN_IN");
            public static readonly CompData EDIT_TRANSITION_MAIN_OUT = new CompData(_fileMan, "EDIT_TRANSITION_MAIN_OUT");
            public static readonly CompData EDIT_TRANSITION_MOVE_IN = new CompData(_fileMan, "EDIT_TRANSITION_MOVE_IN");
            public static readonly CompData EDIT_TRANSITION_MOVE_OUT = new CompData(_fileMan, "EDIT_TRANSITION_MOVE_OUT");
            public static readonly CompData EDIT_WINDOW_MAIN_AVATARITEM = new CompData(_fileMan, "EDIT_WINDOW_MAIN_AVATARITEM");
            public static readonly CompData EDIT_WINDOW_MAIN_BGM = new CompData(_fileMan, "EDIT_WINDOW_MAIN_BGM");
            public static readonly CompData EDIT_WINDOW_MAIN_CARDITEM = new CompData(_fileMan, "EDIT_WINDOW_MAIN_CARDITEM");
            public static readonly CompData EDIT_WINDOW_MAIN_SHOP_ARTICLE = new CompData(_fileMan, "EDIT_WINDOW_MAIN_SHOP_ARTICLE");
            public static readonly CompData EDIT_WINDOW_MOVE = new CompData(_fileMan, "EDIT_WINDOW_MOVE");
            public static readonly CompData EDIT_WINDOW_PRICE = new CompData(_fileMan, "EDIT_WINDOW_PRICE");
            public static readonly CompData EDIT_WINDOW_PRICE_MEDAL = new CompData(_fileMan, "EDIT_WINDOW_PRICE_MEDAL");
            public static readonly CompData EDIT_WINDOW_PRICE_SELL = new CompData(_fileMan, "EDIT_WINDOW_PRICE_SELL");
            public static readonly CompData GACHA_MENU = new CompData(_fileMan, "GACHA_MENU");
            public static readonly CompData CARD_BASE = new CompData(_fileMan, "CARD_BASE");
            public static readonly CompData CARDBINDER_MENU = new CompData(_fileMan, "CARDBINDER_MENU");
            public static readonly CompData COMMON_BUTTON_PAGE_BACK = new CompData(_fileMan, "COMMON_BUTTON_PAGE_BACK");
            public static readonly CompData COMMON_BUTTON_PAGE_DOWN = new CompData(_fileMan, "COMMON_BUTTON_PAGE_DOWN");
            public static readonly CompData COMMON_BUTTON_PAGE_UP = new CompData(_fileMan, "COMMON_BUTTON_PAGE_UP");
            public static readonly CompData COMMON_BUTTON_SORT_AVAILABLE = new CompData(_fileMan, "COMMON_BUTTON_SORT_AVAILABLE");
            public static readonly CompData COMMON_BUTTON_SORT_IKKATSU = new CompData(_fileMan, "COMMON_BUTTON_SORT_IKKATSU");
            public static readonly CompData COMMON_BUTTON_SORT_JIBUN = new CompData(_fileMan, "COMMON_BUTTON_SORT_JIBUN");
            public static readonly CompData COMMON_BUTTON_SORT_JUNNI = new CompData(_fileMan, "COMMON_BUTTON_SORT_JUNNI");
            public static readonly CompData COMMON_BUTTON_SORT_KOBETSU = new CompData(_fileMan, "COMMON_BUTTON_SORT_KOBETSU");
            public static readonly CompData COMMON_BUTTON_SORT_MODE = new CompData(_fileMan, "COMMON_BUTTON_SORT_MODE");
            public static readonly CompData COMMON_BUTTON_SORT_MODE_SANMA = new CompData(_fileMan, "COMMON_BUTTON_SORT_MODE_SANMA");
            public static readonly CompData COMMON_BUTTON_SORT_MODE_TONPU = new CompData(_fileMan, "COMMON_BUTTON_SORT_MODE_TONPU");
            public static readonly CompData COMMON_BUTTON_SORT_NAME = new CompData(_fileMan, "COMMON_BUTTON_SORT_NAME");
            public static readonly CompData COMMON_BUTTON_SORT_NEW = new CompData(_fileMan, "COMMON_BUTTON_SORT_NEW");
            public static readonly CompData COMMON_BUTTON_SORT_PRO = new CompData(_fileMan, "COMMON_BUTTON_SORT_PRO");
            public static readonly CompData COMMON_BUTTON_SORT_RARITY = new CompData(_fileMan, "COMMON_BUTTON_SORT_RARITY");
            public static readonly CompData ITEMLIST_WINDOW = new CompData(_fileMan, "ITEMLIST_WINDOW");
            public static readonly CompData LIST_MENU = new CompData(_fileMan, "LIST_MENU");
            public static readonly CompData TEMPORARY_MENU = new CompData(_fileMan, "TEMPORARY_MENU");
            public static readonly CompData WALLET_BASE = new CompData(_fileMan, "WALLET_BASE");
            public static readonly CompData MYITEM_BUTTON_CARDBINDER = new CompData(_fileMan, "MYITEM_BUTTON_CARDBINDER");
            public static readonly CompData MYITEM_BUTTON_CHARA = new CompData(_fileMan, "MYITEM_BUTTON_CHARA");
            public static readonly CompData MYITEM_BUTTON_CLOSET = new CompData(_fileMan, "MYITEM_BUTTON_CLOSET");
            public static readonly CompData MYITEM_BUTTON_HISTORY = new CompData(_fileMan, "MYITEM_BUTTON_HISTORY");
            public static readonly CompData MYITEM_BUTTON_TEMPORARY = new CompData(_fileMan, "MYITEM_BUTTON_TEMPORARY");
            public static readonly CompData MYITEM_BUTTON_TICKET = new CompData(_fileMan, "MYITEM_BUTTON_TICKET");
            public static readonly CompData MYITEM_BUTTON = new CompData(_fileMan, "MYITEM_BUTTON");
            public static readonly CompData MYITEM_BUTTON_GARAGE = new CompData(_fileMan, "MYITEM_BUTTON_GARAGE");
            /// <summary>
            /// MYITEM_BUTTON_GARAGE, MYITEM_BUTTON_GARAGE_0 and MYITEM_BUTTON_GARAGE_00 are three
            /// separate entries with three different keys, even though their texts share a prefix;
            /// each is reached only by its exact field.
            /// </summary>
            public static readonly CompData MYITEM_BUTTON_GARAGE_0 = new CompData(_fileMan, "MYITEM_BUTTON_GARAGE_0");
            public static readonly CompData MYITEM_BUTTON_GARAGE_00 = new CompData(_fileMan, "MYITEM_BUTTON_GARAGE_00");
            public static readonly CompData MYITEM_MENU = new CompData(_fileMan, "MYITEM_MENU");
            public static readonly CompData MYITEM_MENU_MEDAL = new CompData(_fileMan, "MYITEM_MENU_MEDAL");
            public static readonly CompData NICKNAME_BUTTON = new CompData(_fileMan, "NICKNAME_BUTTON");
            public static readonly CompData NICKNAME_MENU = new CompData(_fileMan, "NICKNAME_MENU");
            public static readonly CompData NICKNAME_TEXTFIELD = new CompData(_fileMan, "NICKNAME_TEXTFIELD");
            public static readonly CompData PAI_BUTTON = new CompData(_fileMan, "PAI_BUTTON");
            public static readonly CompData PAI_MENU = new CompData(_fileMan, "PAI_MENU");
            public static readonly CompData PAI_MENU_EXCHANGE = new CompData(_fileMan, "PAI_MENU_EXCHANGE");
            public static readonly CompData SHOP_BUTTON_PAI = new CompData(_fileMan, "SHOP_BUTTON_PAI");
            public static readonly CompData REPLAY_MENU = new CompData(_fileMan, "REPLAY_MENU");
            public static readonly CompData SHOP_BUTTON_MEDAL = new CompData(_fileMan, "SHOP_BUTTON_MEDAL");
            public static readonly CompData SHOP_BUTTON_TEMP = new CompData(_fileMan, "SHOP_BUTTON_TEMP");
            public static readonly CompData SHOP_MENU = new CompData(_fileMan, "SHOP_MENU");
            public static readonly CompData SHOP_MENU_MEDAL = new CompData(_fileMan, "SHOP_MENU_MEDAL");
            /// <summary>
            /// New components are added by a line of this same form. The keys in this list are all
            /// different, and a repeated key would give two fields built from identical arguments.
            /// </summary>
            public static readonly CompData TICKET_MENU = new CompData(_fileMan, "TICKET_MENU");
        }
    }

}
