/*
 * Exposes the file set at "CARD/BINGO" through a static facade over one private AEFileSetManager.
 * All properties and load or unload calls forward to that manager, so callers share its load
 * state. CompList holds a long fixed table of CompData entries, each built once from the same
 * manager and a key string, so many named components of this one file set can be referenced
 * through static fields.
 */
using System;

using DraveBex.FileManage;

namespace DraveBex.FileSets.CARD {
// ================================================================ //

// --- Properties ---
// static   Manager
// 
// --- Methods ---
// static   Load() : Void
// static   LoadSync() : Void
// 
// --- Sub Classes ---
// static   CompList


// ================================================================ //


	internal static class BINGO {
		
		// ### Manager 参照
		private static DraveBex.FileManage.AEFileSetManager _fileMan = new FileManage.AEFileSetManager("CARD/BINGO");
		
		// ### FileSet 参照
		public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
		
		// ### FileManager 参照
		public static DraveBex.FileManage.AEFileSetManager Manager { get { return _fileMan; } }
		
		// ### Load / Unload
		public static bool IsLoaded  { get { return _fileMan.IsLoaded;  } }
		/// <summary>
		/// IsLoaded and IsLoading come straight from the shared manager, so they report the same
		/// state for every caller of this class.
		/// </summary>
		public static bool IsLoading { get { return _fileMan.IsLoading; } }
		
		/// <summary>
		/// isErrorOnFailed defaults to true and goes to the manager unchanged. LoadFrom also passes
		/// through the caller's path.
		/// </summary>
		public static void Load (bool isErrorOnFailed=true)                         { _fileMan.Load(isErrorOnFailed);       }
		public static void LoadFrom (string path, bool isErrorOnFailed=true)        { _fileMan.LoadFrom(path, isErrorOnFailed);  }
		public static void LoadSync (bool isErrorOnFailed=true)                     { _fileMan.LoadSync(isErrorOnFailed); }
		public static void Unload ()                                                { _fileMan.Unload();                    }

		// ### Comps
		
		public static class CompList {

			/// <summary>
			/// Every entry in this list follows one pattern: a static readonly CompData built from
			/// the shared _fileMan, a key string spelled exactly like its field, and true as the
			/// third argument. Reading _fileMan here runs the outer class's static initializers
			/// first, so the manager exists before any entry is built. The entries are created
			/// once, on first use of CompList, and never replaced.
			/// </summary>
			public static readonly FileManage.CompData BLOCK_POSITION = new FileManage.CompData(_fileMan, "BLOCK_POSITION", true);
			/// <summary>
			/// CARD_HAI and CARD_YAKU each come in GOLD, NORMAL and SILVER, six keys in all. Code
			/// that picks one by name must use these exact suffixes.
			/// </summary>
			public static readonly FileManage.CompData CARD_HAI_GOLD = new FileManage.CompData(_fileMan, "CARD_HAI_GOLD", true);
			public static readonly FileManage.CompData CARD_HAI_NORMAL = new FileManage.CompData(_fileMan, "CARD_HAI_NORMAL", true);
			public static readonly FileManage.CompData CARD_HAI_SILVER = new FileManage.CompData(_fileMan, "CARD_HAI_SILVER", true);
			public static readonly FileManage.CompData CARD_YAKU_GOLD = new FileManage.CompData(_fileMan, "CARD_YAKU_GOLD", true);
			public static readonly FileManage.CompData CARD_YAKU_NORMAL = new FileManage.CompData(_fileMan, "CARD_YAKU_NORMAL", true);
			public static readonly FileManage.CompData CARD_YAKU_SILVER = new FileManage.CompData(_fileMan, "CARD_YAKU_SILVER", true);
			/// <summary>
			/// The GET_ entries are five keys ending in BOX plus GET_MASU and GET_PERFECT. They are
			/// all bound to the same manager as the rest of the list.
			/// </summary>
			public static readonly FileManage.CompData GET_GOLDBOX = new FileManage.CompData(_fileMan, "GET_GOLDBOX", true);
			public static readonly FileManage.CompData GET_MASU = new FileManage.CompData(_fileMan, "GET_MASU", true);
			public static readonly FileManage.CompData GET_PERFECT = new FileManage.CompData(_fileMan, "GET_PERFECT", true);
			public static readonly FileManage.CompData GET_SILVERBOX = new FileManage.CompData(_fileMan, "GET_SILVERBOX", true);
			public static readonly FileManage.CompData GET_SPBOX = new FileManage.CompData(_fileMan, "GET_SPBOX", true);
			public static readonly FileManage.CompData GET_WOODBOX = new FileManage.CompData(_fileMan, "GET_WOODBOX", true);
			/// <summary>
			/// GETLINE01 to GETLINE08 form a run of eight keys with two-digit numbers. Nothing
			/// builds these from a count, so a ninth line needs a new field written out here.
			/// </summary>
			public static readonly FileManage.CompData GETLINE01 = new FileManage.CompData(_fileMan, "GETLINE01", true);
			public static readonly FileManage.CompData GETLINE02 = new FileManage.CompData(_fileMan, "GETLINE02", true);
			public static readonly FileManage.CompData GETLINE03 = new FileManage.CompData(_fileMan, "GETLINE03", true);
			public static readonly FileManage.CompData GETLINE04 = new FileManage.CompData(_fileMan, "GETLINE04", true);
			public static readonly FileManage.CompData GETLINE05 = new FileManage.CompData(_fileMan, "GETLINE05", true);
			public static readonly FileManage.CompData GETLINE06 = new FileManage.CompData(_fileMan, "GETLINE06", true);
			public static readonly FileManage.CompData GETLINE07 = new FileManage.CompData(_fileMan, "GETLINE07", true);
			public static readonly FileManage.CompData GETLINE08 = new FileManage.CompData(_fileMan, "GETLINE08", true);
			/// <summary>
			/// Each GETLINE key has a _SUB partner with the same number, eight pairs in all. When
			/// editing either run, keep both the same length so that every number has both keys.
			/// </summary>
			public static readonly FileManage.CompData GETLINE01_SUB = new FileManage.CompData(_fileMan, "GETLINE01_SUB", true);
			public static readonly FileManage.CompData GETLINE02_SUB = new FileManage.CompData(_fileMan, "GETLINE02_SUB", true);
			public static readonly FileManage.CompData GETLINE03_SUB = new FileManage.CompData(_fileMan, "GETLINE03_SUB", true);
			public static readonly FileManage.CompData GETLINE04_SUB = new FileManage.CompData(_fileMan, "GETLINE04_SUB", true);
			public static readonly FileManage.CompData GETLINE05_SUB = new FileManage.CompData(_fileMan, "GETLINE05_SUB", true);
			public static readonly FileManage.CompData GETLINE06_SUB = new FileManage.CompData(_fileMan, "GETLINE06_SUB", true);
			public static readonly FileManage.CompData GETLINE07_SUB = new FileManage.CompData(_fileMan, "GETLINE07_SUB", true);
			public static readonly FileManage.CompData GETLINE08_SUB = new FileManage.CompData(_fileMan, "GETLINE08_SUB", true);
			/// <summary>
			/// LINE01 to LINE08 repeat the same eight numbers without the GET prefix. With the two
			/// runs above, that gives three parallel runs of eight keys.
			/// </summary>
			public static readonly FileManage.CompData LINE01 = new FileManage.CompData(_fileMan, "LINE01", true);
			public static readonly FileManage.CompData LINE02 = new FileManage.CompData(_fileMan, "LINE02", true);
			public static readonly FileManage.CompData LINE03 = new FileManage.CompData(_fileMan, "LINE03", true);
			public static readonly FileManage.CompData LINE04 = new FileManage.CompData(_fileMan, "LINE04", true);
			public static readonly FileManage.CompData LINE05 = new FileManage.CompData(_fileMan, "LINE05", true);
			public static readonly FileManage.CompData LINE06 = new FileManage.CompData(_fileMan, "LINE06", true);
			public static readonly FileManage.CompData LINE07 = new FileManage.CompData(_fileMan, "LINE07", true);
			public static readonly FileManage.CompData LINE08 = new FileManage.CompData(_fileMan, "LINE08", true);
			/// <summary>
			/// Four keys start with LAYOUT_. RENDER_LAYOUT, two lines down, breaks that prefix, so
			/// a search by the LAYOUT_ prefix misses it.
			/// </summary>
			public static readonly FileManage.CompData LAYOUT_BAKE = new FileManage.CompData(_fileMan, "LAYOUT_BAKE", true);
			public static readonly FileManage.CompData LAYOUT_GAME = new FileManage.CompData(_fileMan, "LAYOUT_GAME", true);
			public static readonly FileManage.CompData LAYOUT_JUJU = new FileManage.CompData(_fileMan, "LAYOUT_JUJU", true);
			public static readonly FileManage.CompData LAYOUT_RESULT = new FileManage.CompData(_fileMan, "LAYOUT_RESULT", true);
			public static readonly FileManage.CompData RENDER_LAYOUT = new FileManage.CompData(_fileMan, "RENDER_LAYOUT", true);
			/// <summary>
			/// MASU_STAR is a single key with no numbered siblings in this list.
			/// </summary>
			public static readonly FileManage.CompData MASU_STAR = new FileManage.CompData(_fileMan, "MASU_STAR", true);
			/// <summary>
			/// PN_ entries run from here through PN_TON, 37 keys in all. The MAN, PIN and SOU
			/// groups are kept together rather than in strict alphabetical order.
			/// </summary>
			public static readonly FileManage.CompData PN_CHUN = new FileManage.CompData(_fileMan, "PN_CHUN", true);
			public static readonly FileManage.CompData PN_HAKU = new FileManage.CompData(_fileMan, "PN_HAKU", true);
			public static readonly FileManage.CompData PN_HATSU = new FileManage.CompData(_fileMan, "PN_HATSU", true);
			/// <summary>
			/// PN_MAN_1 to PN_MAN_9 are numbered one to nine. PN_MAN_5R comes after nine rather
			/// than next to five. The PIN and SOU groups repeat this layout of ten keys each, so
			/// code that builds these names from a number and a suffix must match it.
			/// </summary>
			public static readonly FileManage.CompData PN_MAN_1 = new FileManage.CompData(_fileMan, "PN_MAN_1", true);
			public static readonly FileManage.CompData PN_MAN_2 = new FileManage.CompData(_fileMan, "PN_MAN_2", true);
			public static readonly FileManage.CompData PN_MAN_3 = new FileManage.CompData(_fileMan, "PN_MAN_3", true);
			public static readonly FileManage.CompData PN_MAN_4 = new FileManage.CompData(_fileMan, "PN_MAN_4", true);
			public static readonly FileManage.CompData PN_MAN_5 = new FileManage.CompData(_fileMan, "PN_MAN_5", true);
			public static readonly FileManage.CompData PN_MAN_6 = new FileManage.CompData(_fileMan, "PN_MAN_6", true);
			public static readonly FileManage.CompData PN_MAN_7 = new FileManage.CompData(_fileMan, "PN_MAN_7", true);
			public static readonly FileManage.CompData PN_MAN_8 = new FileManage.CompData(_fileMan, "PN_MAN_8", true);
			public static readonly FileManage.CompData PN_MAN_9 = new FileManage.CompData(_fileMan, "PN_MAN_9", true);
			public static readonly FileManage.CompData PN_MAN_5R = new FileManage.CompData(_fileMan, "PN_MAN_5R", true);
			public static readonly FileManage.CompData PN_NAN = new FileManage.CompData(_fileMan, "PN_NAN", true);
			public static readonly FileManage.CompData PN_PEI = new FileManage.CompData(_fileMan, "PN_PEI", true);
			/// <summary>
			/// Same ten-key layout as the MAN group: numbers one to nine, then the 5R variant.
			/// </summary>
			public static readonly FileManage.CompData PN_PIN_1 = new FileManage.CompData(_fileMan, "PN_PIN_1", true);
			public static readonly FileManage.CompData PN_PIN_2 = new FileManage.CompData(_fileMan, "PN_PIN_2", true);
			public static readonly FileManage.CompData PN_PIN_3 = new FileManage.CompData(_fileMan, "PN_PIN_3", true);
			public static readonly FileManage.CompData PN_PIN_4 = new FileManage.CompData(_fileMan, "PN_PIN_4", true);
			public static readonly FileManage.CompData PN_PIN_5 = new FileManage.CompData(_fileMan, "PN_PIN_5", true);
			public static readonly FileManage.CompData PN_PIN_6 = new FileManage.CompData(_fileMan, "PN_PIN_6", true);
			public static readonly FileManage.CompData PN_PIN_7 = new FileManage.CompData(_fileMan, "PN_PIN_7", true);
			public static readonly FileManage.CompData PN_PIN_8 = new FileManage.CompData(_fileMan, "PN_PIN_8", true);
			public static readonly FileManage.CompData PN_PIN_9 = new FileManage.CompData(_fileMan, "PN_PIN_9", true);
			public static readonly FileManage.CompData PN_PIN_5R = new FileManage.CompData(_fileMan, "PN_PIN_5R", true);
			public static readonly FileManage.CompData PN_SHA = new FileManage.CompData(_fileMan, "PN_SHA", true);
			/// <summary>
			/// Same ten-key layout again: numbers one to nine, then PN_SOU_5R.
			/// </summary>
			public static readonly FileManage.CompData PN_SOU_1 = new FileManage.CompData(_fileMan, "PN_SOU_1", true);
			public static readonly FileManage.CompData PN_SOU_2 = new FileManage.CompData(_fileMan, "PN_SOU_2", true);
			public static readonly FileManage.CompData PN_SOU_3 = new FileManage.CompData(_fileMan, "PN_SOU_3", true);
			public static readonly FileManage.CompData PN_SOU_4 = new FileManage.CompData(_fileMan, "PN_SOU_4", true);
			public static readonly FileManage.CompData PN_SOU_5 = new FileManage.CompData(_fileMan, "PN_SOU_5", true);
			public static readonly FileManage.CompData PN_SOU_6 = new FileManage.CompData(_fileMan, "PN_SOU_6", true);
			public static readonly FileManage.CompData PN_SOU_7 = new FileManage.CompData(_fileMan, "PN_SOU_7", true);
			public static readonly FileManage.CompData PN_SOU_8 = new FileManage.CompData(_fileMan, "PN_SOU_8", true);
			public static readonly FileManage.CompData PN_SOU_9 = new FileManage.CompData(_fileMan, "PN_SOU_9", true);
			public static readonly FileManage.CompData PN_SOU_5R = new FileManage.CompData(_fileMan, "PN_SOU_5R", true);
			public static readonly FileManage.CompData PN_TON = new FileManage.CompData(_fileMan, "PN_TON", true);
			/// <summary>
			/// The YK_ entries, 17 in all, run from here to the end of the list in alphabetical
			/// order by key.
			/// </summary>
			public static readonly FileManage.CompData YK_CHANTA = new FileManage.CompData(_fileMan, "YK_CHANTA", true);
			public static readonly FileManage.CompData YK_CHIITOI = new FileManage.CompData(_fileMan, "YK_CHIITOI", true);
			public static readonly FileManage.CompData YK_DORA = new FileManage.CompData(_fileMan, "YK_DORA", true);
			public static readonly FileManage.CompData YK_HONITSU = new FileManage.CompData(_fileMan, "YK_HONITSU", true);
			public static readonly FileManage.CompData YK_HONROU = new FileManage.CompData(_fileMan, "YK_HONROU", true);
			public static readonly FileManage.CompData YK_IIPEIKOU = new FileManage.CompData(_fileMan, "YK_IIPEIKOU", true);
			public static readonly FileManage.CompData YK_IPPATSU = new FileManage.CompData(_fileMan, "YK_IPPATSU", true);
			public static readonly FileManage.CompData YK_ITTSU = new FileManage.CompData(_fileMan, "YK_ITTSU", true);
			public static readonly FileManage.CompData YK_PINFU = new FileManage.CompData(_fileMan, "YK_PINFU", true);
			public static readonly FileManage.CompData YK_REACH = new FileManage.CompData(_fileMan, "YK_REACH", true);
			public static readonly FileManage.CompData YK_SANANKOU = new FileManage.CompData(_fileMan, "YK_SANANKOU", true);
			public static readonly FileManage.CompData YK_SANSHOKU = new FileManage.CompData(_fileMan, "YK_SANSHOKU", true);
			public static readonly FileManage.CompData YK_SHOUSANGEN = new FileManage.CompData(_fileMan, "YK_SHOUSANGEN", true);
			public static readonly FileManage.CompData YK_TANYAO = new FileManage.CompData(_fileMan, "YK_TANYAO", true);
			public static readonly FileManage.CompData YK_TOITOI = new FileManage.CompData(_fileMan, "YK_TOITOI", true);
			public static readonly FileManage.CompData YK_TSUMO = new FileManage.CompData(_fileMan, "YK_TSUMO", true);
			/// <summary>
			/// The last entry of the table. A new key is added as one more field in the same form,
			/// with _fileMan, its exact key string and true.
			/// </summary>
			public static readonly FileManage.CompData YK_YAKUHAI = new FileManage.CompData(_fileMan, "YK_YAKUHAI", true);
			
		} // end - comp
		
	} // end - class
	
} // end - namespace
