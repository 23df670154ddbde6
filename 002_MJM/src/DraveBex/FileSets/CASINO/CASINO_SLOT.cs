/*
 * Forwards loading, unloading and state queries for the "CASINO/CASINO_SLOT" set to one
 * AEFileSetManager. It also exposes 42 named CompData handles built with that manager, each
 * passing true as its third argument. The forwarding members hold no logic, so loading state lives
 * entirely in the manager, and FileSet is returned without any IsLoaded check.
 */
using DraveBex.FileManage;
using UnityEngine;
namespace DraveBex.FileSets.CASINO {
	static class CASINO_SLOT {
		public static AEAuthFileSet FileSet => _fileMan.FileSet;
		public static AEFileSetManager Manager => _fileMan;
		public static bool IsLoaded => _fileMan.IsLoaded;
		public static bool IsLoading => _fileMan.IsLoading;
		public static void Load(bool isErrorOnFailed = true) => _fileMan.Load(isErrorOnFailed);
		public static void LoadFrom(string path, bool isErrorOnFailed = true) => _fileMan.LoadFrom(path, isErrorOnFailed);
		public static void LoadSync(bool isErrorOnFailed = true) => _fileMan.LoadSync(isErrorOnFailed);
		public static void Unload() => _fileMan.Unload();

		/// <summary>
		/// CompList's initializers read this field, so the first access to any CompList entry
		/// guarantees that CASINO_SLOT's static fields, and this manager with them, are already
		/// set.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("CASINO/CASINO_SLOT");

		public static class CompList {
			/// <summary>
			/// Each entry's name string is spelled the same as its field, but the two are
			/// independent: a rename in one place needs the same edit in the other to keep them
			/// matching.
			/// </summary>
			public static readonly CompData GAME_RULE_DOUBLE = new CompData(_fileMan, "GAME_RULE_DOUBLE", true);
			public static readonly CompData GAME_RULE_WILD = new CompData(_fileMan, "GAME_RULE_WILD", true);
			public static readonly CompData TEXT_BONUS_WIN = new CompData(_fileMan, "TEXT_BONUS_WIN", true);
			public static readonly CompData TEXT_DOUBLE_UP = new CompData(_fileMan, "TEXT_DOUBLE_UP", true);
			public static readonly CompData TEXT_FREE_SPIN = new CompData(_fileMan, "TEXT_FREE_SPIN", true);
			public static readonly CompData TEXT_GOOD_LUCK = new CompData(_fileMan, "TEXT_GOOD_LUCK", true);
			public static readonly CompData TEXT_INSERT_CHIPS = new CompData(_fileMan, "TEXT_INSERT_CHIPS", true);
			public static readonly CompData TEXT_JACKPOT = new CompData(_fileMan, "TEXT_JACKPOT", true);
			public static readonly CompData TEXT_PLAYER_WINS = new CompData(_fileMan, "TEXT_PLAYER_WINS", true);
			public static readonly CompData TEXT_PLEASE_BET = new CompData(_fileMan, "TEXT_PLEASE_BET", true);
			public static readonly CompData TEXT_PUSH = new CompData(_fileMan, "TEXT_PUSH", true);
			public static readonly CompData TEXT_PUSH_WITH_BONUS = new CompData(_fileMan, "TEXT_PUSH_WITH_BONUS", true);
			public static readonly CompData TEXT_SELECT_A_REEL = new CompData(_fileMan, "TEXT_SELECT_A_REEL", true);
			public static readonly CompData TEXT_WIN_WIN_WIN = new CompData(_fileMan, "TEXT_WIN_WIN_WIN", true);
			public static readonly CompData TEXT_WIN_WITH_BONUS = new CompData(_fileMan, "TEXT_WIN_WITH_BONUS", true);
			public static readonly CompData TEXT_WINNER = new CompData(_fileMan, "TEXT_WINNER", true);
			public static readonly CompData TEXT_WINUP100000CHIPS = new CompData(_fileMan, "TEXT_WINUP100000CHIPS", true);
			public static readonly CompData MAIN = new CompData(_fileMan, "MAIN", true);
			public static readonly CompData ODDS_EFFECT = new CompData(_fileMan, "ODDS_EFFECT", true);
			/// <summary>
			/// JOKER_DOUBLE and JOKER_WILD each have D, I, K and M suffixed variants further down.
			/// Every variant is its own entry with its own name string, and this class does not
			/// group them.
			/// </summary>
			public static readonly CompData JOKER_DOUBLE = new CompData(_fileMan, "JOKER_DOUBLE", true);
			public static readonly CompData JOKER_WILD = new CompData(_fileMan, "JOKER_WILD", true);
			/// <summary>
			/// SYMBOL_1BAR through SYMBOL_RED7 are six separate fields with no ordering or index
			/// here, so code that needs them by position must list the fields itself.
			/// </summary>
			public static readonly CompData SYMBOL_1BAR = new CompData(_fileMan, "SYMBOL_1BAR", true);
			public static readonly CompData SYMBOL_2BAR = new CompData(_fileMan, "SYMBOL_2BAR", true);
			public static readonly CompData SYMBOL_3BAR = new CompData(_fileMan, "SYMBOL_3BAR", true);
			public static readonly CompData SYMBOL_BLUE7 = new CompData(_fileMan, "SYMBOL_BLUE7", true);
			public static readonly CompData SYMBOL_CLOCK = new CompData(_fileMan, "SYMBOL_CLOCK", true);
			public static readonly CompData SYMBOL_RED7 = new CompData(_fileMan, "SYMBOL_RED7", true);
			public static readonly CompData JOKER_B = new CompData(_fileMan, "JOKER_B", true);
			public static readonly CompData JOKER_DOUBLE_D = new CompData(_fileMan, "JOKER_DOUBLE_D", true);
			public static readonly CompData JOKER_DOUBLE_I = new CompData(_fileMan, "JOKER_DOUBLE_I", true);
			public static readonly CompData JOKER_DOUBLE_K = new CompData(_fileMan, "JOKER_DOUBLE_K", true);
			public static readonly CompData JOKER_DOUBLE_M = new CompData(_fileMan, "JOKER_DOUBLE_M", true);
			public static readonly CompData JOKER_E = new CompData(_fileMan, "JOKER_E", true);
			public static readonly CompData JOKER_WILD_D = new CompData(_fileMan, "JOKER_WILD_D", true);
			public static readonly CompData JOKER_WILD_I = new CompData(_fileMan, "JOKER_WILD_I", true);
			public static readonly CompData JOKER_WILD_K = new CompData(_fileMan, "JOKER_WILD_K", true);
			public static readonly CompData JOKER_WILD_M = new CompData(_fileMan, "JOKER_WILD_M", true);
			/// <summary>
			/// SLOT_4BASE and SLOT_9BASE are distinct names with no numeric parameter, so choosing
			/// between them means choosing the field.
			/// </summary>
			public static readonly CompData SLOT_4BASE = new CompData(_fileMan, "SLOT_4BASE", true);
			public static readonly CompData SLOT_9BASE = new CompData(_fileMan, "SLOT_9BASE", true);
			public static readonly CompData SLOT_DAI = new CompData(_fileMan, "SLOT_DAI", true);
			public static readonly CompData SLOT_DAI_EFFECT = new CompData(_fileMan, "SLOT_DAI_EFFECT", true);
			public static readonly CompData SPECIAL_BONUS = new CompData(_fileMan, "SPECIAL_BONUS", true);
		}
	}
}
