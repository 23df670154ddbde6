/*
 * Wraps one AEFileSetManager, built with the path string "CASINO/CASINO_POKER", behind a static
 * facade. Every public property and method forwards straight to that single instance, so the class
 * adds no state or checks of its own. The nested CompList holds 93 CompData entries, each built
 * with that same manager, its own name string and true. Callers therefore get fixed named handles
 * instead of raw strings. Because the forwarding has no guard, FileSet is returned whatever
 * IsLoaded says, so a caller that needs loaded data must consult IsLoaded or IsLoading itself
 * after choosing Load, LoadFrom or LoadSync.
 */
using DraveBex.FileManage;
using UnityEngine;
namespace DraveBex.FileSets.CASINO {
	static class CASINO_POKER {
		/// <summary>
		/// Reads the manager's FileSet on every access rather than caching it, so after Unload or a
		/// reload callers see whatever the manager holds at that moment.
		/// </summary>
		public static AEAuthFileSet FileSet => _fileMan.FileSet;
		public static AEFileSetManager Manager => _fileMan;
		/// <summary>
		/// IsLoaded and IsLoading are read live from the manager as two separate flags, and this
		/// class never combines them.
		/// </summary>
		public static bool IsLoaded => _fileMan.IsLoaded;
		public static bool IsLoading => _fileMan.IsLoading;
		/// <summary>
		/// isErrorOnFailed defaults to true in Load, LoadFrom and LoadSync, and the value is
		/// forwarded unchanged, so a bare call passes true and only an explicit false changes it.
		/// </summary>
		public static void Load(bool isErrorOnFailed = true) => _fileMan.Load(isErrorOnFailed);
		/// <summary>
		/// The path argument goes to the manager as given; this class neither validates it nor
		/// combines it with the construction path string.
		/// </summary>
		public static void LoadFrom(string path, bool isErrorOnFailed = true) => _fileMan.LoadFrom(path, isErrorOnFailed);
		public static void LoadSync(bool isErrorOnFailed = true) => _fileMan.LoadSync(isErrorOnFailed);
		/// <summary>
		/// Unload acts on the same manager instance that each CompList entry was given when it was
		/// built.
		/// </summary>
		public static void Unload() => _fileMan.Unload();

		/// <summary>
		/// C# sets this field when CASINO_POKER's static fields are initialised, and that happens
		/// before any CompList initializer can read it, because reading it forces the outer type's
		/// initialisation first. The field is not readonly, so assigning a new manager later would
		/// not reach CompList entries already built with the old one.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("CASINO/CASINO_POKER");

		/// <summary>
		/// Entries are created once, when CompList is first accessed, in declaration order, whether
		/// or not the manager has loaded anything yet.
		/// </summary>
		public static class CompList {
			/// <summary>
			/// In every entry the field name and the name string match character for character, but
			/// they are independent: renaming a field leaves the string it passes unchanged.
			/// </summary>
			public static readonly CompData BLINK_BLUE = new CompData(_fileMan, "BLINK_BLUE", true);
			/// <summary>
			/// C01 to C13, D01 to D13, H01 to H13 and S01 to S13 form four runs of thirteen names,
			/// differing only in the leading letter and a two-digit number from 01 to 13.
			/// </summary>
			public static readonly CompData C01 = new CompData(_fileMan, "C01", true);
			public static readonly CompData C02 = new CompData(_fileMan, "C02", true);
			public static readonly CompData C03 = new CompData(_fileMan, "C03", true);
			public static readonly CompData C04 = new CompData(_fileMan, "C04", true);
			public static readonly CompData C05 = new CompData(_fileMan, "C05", true);
			public static readonly CompData C06 = new CompData(_fileMan, "C06", true);
			public static readonly CompData C07 = new CompData(_fileMan, "C07", true);
			public static readonly CompData C08 = new CompData(_fileMan, "C08", true);
			public static readonly CompData C09 = new CompData(_fileMan, "C09", true);
			public static readonly CompData C10 = new CompData(_fileMan, "C10", true);
			public static readonly CompData C11 = new CompData(_fileMan, "C11", true);
			public static readonly CompData C12 = new CompData(_fileMan, "C12", true);
			public static readonly CompData C13 = new CompData(_fileMan, "C13", true);
			public static readonly CompData D01 = new CompData(_fileMan, "D01", true);
			public static readonly CompData D02 = new CompData(_fileMan, "D02", true);
			public static readonly CompData D03 = new CompData(_fileMan, "D03", true);
			public static readonly CompData D04 = new CompData(_fileMan, "D04", true);
			public static readonly CompData D05 = new CompData(_fileMan, "D05", true);
			public static readonly CompData D06 = new CompData(_fileMan, "D06", true);
			public static readonly CompData D07 = new CompData(_fileMan, "D07", true);
			public static readonly CompData D08 = new CompData(_fileMan, "D08", true);
			public static readonly CompData D09 = new CompData(_fileMan, "D09", true);
			public static readonly CompData D10 = new CompData(_fileMan, "D10", true);
			public static readonly CompData D11 = new CompData(_fileMan, "D11", true);
			public static readonly CompData D12 = new CompData(_fileMan, "D12", true);
			public static readonly CompData D13 = new CompData(_fileMan, "D13", true);
			public static readonly CompData H01 = new CompData(_fileMan, "H01", true);
			public static readonly CompData H02 = new CompData(_fileMan, "H02", true);
			public static readonly CompData H03 = new CompData(_fileMan, "H03", true);
			public static readonly CompData H04 = new CompData(_fileMan, "H04", true);
			public static readonly CompData H05 = new CompData(_fileMan, "H05", true);
			public static readonly CompData H06 = new CompData(_fileMan, "H06", true);
			public static readonly CompData H07 = new CompData(_fileMan, "H07", true);
			public static readonly CompData H08 = new CompData(_fileMan, "H08", true);
			public static readonly CompData H09 = new CompData(_fileMan, "H09", true);
			public static readonly CompData H10 = new CompData(_fileMan, "H10", true);
			public static readonly CompData H11 = new CompData(_fileMan, "H11", true);
			public static readonly CompData H12 = new CompData(_fileMan, "H12", true);
			public static readonly CompData H13 = new CompData(_fileMan, "H13", true);
			/// <summary>
			/// JOKER and JOKER_D sit between the H and S runs. Moving lines changes the order in
			/// which entries are constructed, but not which name string each field carries.
			/// </summary>
			public static readonly CompData JOKER = new CompData(_fileMan, "JOKER", true);
			public static readonly CompData JOKER_D = new CompData(_fileMan, "JOKER_D", true);
			public static readonly CompData S01 = new CompData(_fileMan, "S01", true);
			public static readonly CompData S02 = new CompData(_fileMan, "S02", true);
			public static readonly CompData S03 = new CompData(_fileMan, "S03", true);
			public static readonly CompData S04 = new CompData(_fileMan, "S04", true);
			public static readonly CompData S05 = new CompData(_fileMan, "S05", true);
			public static readonly CompData S06 = new CompData(_fileMan, "S06", true);
			public static readonly CompData S07 = new CompData(_fileMan, "S07", true);
			public static readonly CompData S08 = new CompData(_fileMan, "S08", true);
			public static readonly CompData S09 = new CompData(_fileMan, "S09", true);
			public static readonly CompData S10 = new CompData(_fileMan, "S10", true);
			public static readonly CompData S11 = new CompData(_fileMan, "S11", true);
			public static readonly CompData S12 = new CompData(_fileMan, "S12", true);
			public static readonly CompData S13 = new CompData(_fileMan, "S13", true);
			public static readonly CompData CARD_BLACK = new CompData(_fileMan, "CARD_BLACK", true);
			/// <summary>
			/// Several of the sixteen TEXT_ names, through TEXT_WINNER, also appear in
			/// CASINO_SLOT's list. Each class passes its own _fileMan, so same-named fields in the
			/// two classes are distinct objects bound to different managers.
			/// </summary>
			public static readonly CompData TEXT_BET_PLEASE = new CompData(_fileMan, "TEXT_BET_PLEASE", true);
			public static readonly CompData TEXT_BONUS_WIN = new CompData(_fileMan, "TEXT_BONUS_WIN", true);
			public static readonly CompData TEXT_DOUBLE_UP = new CompData(_fileMan, "TEXT_DOUBLE_UP", true);
			public static readonly CompData TEXT_GOOD_LUCK = new CompData(_fileMan, "TEXT_GOOD_LUCK", true);
			public static readonly CompData TEXT_HOLD_AND_DRAW = new CompData(_fileMan, "TEXT_HOLD_AND_DRAW", true);
			public static readonly CompData TEXT_INSERT_CHIPS = new CompData(_fileMan, "TEXT_INSERT_CHIPS", true);
			public static readonly CompData TEXT_JACKPOT = new CompData(_fileMan, "TEXT_JACKPOT", true);
			public static readonly CompData TEXT_PLAY1TO_WINUP = new CompData(_fileMan, "TEXT_PLAY1TO_WINUP", true);
			public static readonly CompData TEXT_PLAYER_WINS = new CompData(_fileMan, "TEXT_PLAYER_WINS", true);
			public static readonly CompData TEXT_PLEASE_BET = new CompData(_fileMan, "TEXT_PLEASE_BET", true);
			public static readonly CompData TEXT_PUSH = new CompData(_fileMan, "TEXT_PUSH", true);
			public static readonly CompData TEXT_PUSH_WITH_BONUS = new CompData(_fileMan, "TEXT_PUSH_WITH_BONUS", true);
			public static readonly CompData TEXT_SELECT_A_CARD = new CompData(_fileMan, "TEXT_SELECT_A_CARD", true);
			public static readonly CompData TEXT_WIN = new CompData(_fileMan, "TEXT_WIN", true);
			public static readonly CompData TEXT_WIN_WITH_BONUS = new CompData(_fileMan, "TEXT_WIN_WITH_BONUS", true);
			public static readonly CompData TEXT_WINNER = new CompData(_fileMan, "TEXT_WINNER", true);
			public static readonly CompData HAZURE_URA = new CompData(_fileMan, "HAZURE_URA", true);
			public static readonly CompData HELD = new CompData(_fileMan, "HELD", true);
			public static readonly CompData MAIN = new CompData(_fileMan, "MAIN", true);
			public static readonly CompData ODDS_WIN = new CompData(_fileMan, "ODDS_WIN", true);
			public static readonly CompData ODDS_WIN_SP = new CompData(_fileMan, "ODDS_WIN_SP", true);
			/// <summary>
			/// The ten PLATE_ entries run through PLATE_TWO_PAIR, and each one, like every entry
			/// here, passes true as the third argument.
			/// </summary>
			public static readonly CompData PLATE_FIVE_OF_A_KIND = new CompData(_fileMan, "PLATE_FIVE_OF_A_KIND", true);
			public static readonly CompData PLATE_FLUSH = new CompData(_fileMan, "PLATE_FLUSH", true);
			public static readonly CompData PLATE_FOUR_OF_A_KIND = new CompData(_fileMan, "PLATE_FOUR_OF_A_KIND", true);
			public static readonly CompData PLATE_FULL_HOUSE = new CompData(_fileMan, "PLATE_FULL_HOUSE", true);
			public static readonly CompData PLATE_JOKER_ROYAL_FLUSH = new CompData(_fileMan, "PLATE_JOKER_ROYAL_FLUSH", true);
			public static readonly CompData PLATE_NATURAL_ROYAL_FLUSH = new CompData(_fileMan, "PLATE_NATURAL_ROYAL_FLUSH", true);
			public static readonly CompData PLATE_STRAIGHT = new CompData(_fileMan, "PLATE_STRAIGHT", true);
			public static readonly CompData PLATE_STRAIGHT_FLUSH = new CompData(_fileMan, "PLATE_STRAIGHT_FLUSH", true);
			public static readonly CompData PLATE_THREE_OF_A_KIND = new CompData(_fileMan, "PLATE_THREE_OF_A_KIND", true);
			public static readonly CompData PLATE_TWO_PAIR = new CompData(_fileMan, "PLATE_TWO_PAIR", true);
			public static readonly CompData PLAYER = new CompData(_fileMan, "PLAYER", true);
			public static readonly CompData PLAYER_K = new CompData(_fileMan, "PLAYER_K", true);
			/// <summary>
			/// POKER_5BASE and POKER_6BASE are separate fields with no numeric parameter, so code
			/// choosing between them must name the field itself.
			/// </summary>
			public static readonly CompData POKER_5BASE = new CompData(_fileMan, "POKER_5BASE", true);
			public static readonly CompData POKER_6BASE = new CompData(_fileMan, "POKER_6BASE", true);
			public static readonly CompData URA_ATARI = new CompData(_fileMan, "URA_ATARI", true);
			public static readonly CompData URA_HAZURE = new CompData(_fileMan, "URA_HAZURE", true);
		}
	}
}
