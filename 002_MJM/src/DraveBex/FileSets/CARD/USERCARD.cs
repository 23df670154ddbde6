/*
 * Exposes the "CARD/USERCARD" file set through a static facade whose properties and methods all
 * forward to one AEFileSetManager. CompList names the set's components as CompData handles bound
 * to that same manager. Loading, state checks and unloading all go through the manager, so a
 * CompList entry and FileSet always refer to the same manager's set.
 */
using DraveBex.FileManage;

namespace DraveBex.FileSets.CARD
{
	/// <summary>
	/// Auto Generated File: Do Not Modify!
	/// </summary>
	internal static class USERCARD
	{
		/// <summary>
		/// The only manager for this set in this class. Every entry below takes this field, so all
		/// entries share its load state.
		/// </summary>
		private static readonly AEFileSetManager _fileMan = new AEFileSetManager( "CARD/USERCARD" );
		public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
		public static AEFileSetManager Manager { get { return _fileMan; } }
		public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
		public static bool IsLoading { get { return _fileMan.IsLoading; } }
		public static void Load( bool isErrorOnFailed = true ) { _fileMan.Load( isErrorOnFailed ); }
		public static void LoadFrom( string path, bool isErrorOnFailed = true ) { _fileMan.LoadFrom( path, isErrorOnFailed ); }
		public static void LoadSync( bool isErrorOnFailed = true ) { _fileMan.LoadSync( isErrorOnFailed ); }
		public static void Unload() { _fileMan.Unload(); }


		/// <summary>
		/// Auto Generated Component: Do Not Modify!
		/// </summary>
		public static class CompList
		{
			/// <summary>
			/// The BINGO_ entries cover CLEAR and STAR, each with a _GRAY partner, plus GOLD,
			/// SILVER, NORMAL and a plain GRAY. That gives eight names in all.
			/// </summary>
			public static readonly CompData BINGO_CLEAR = new CompData( _fileMan, "BINGO_CLEAR", true );
			public static readonly CompData BINGO_CLEAR_GRAY = new CompData( _fileMan, "BINGO_CLEAR_GRAY", true );
			public static readonly CompData BINGO_GOLD = new CompData( _fileMan, "BINGO_GOLD", true );
			public static readonly CompData BINGO_GRAY = new CompData( _fileMan, "BINGO_GRAY", true );
			public static readonly CompData BINGO_NORMAL = new CompData( _fileMan, "BINGO_NORMAL", true );
			public static readonly CompData BINGO_SILVER = new CompData( _fileMan, "BINGO_SILVER", true );
			public static readonly CompData BINGO_STAR = new CompData( _fileMan, "BINGO_STAR", true );
			public static readonly CompData BINGO_STAR_GRAY = new CompData( _fileMan, "BINGO_STAR_GRAY", true );
			/// <summary>
			/// GAME_CHALLENGE_ and MENU_CHALLENGE_ each use the same four suffixes: GOLD, GRAY,
			/// NORMAL and SILVER.
			/// </summary>
			public static readonly CompData GAME_CHALLENGE_GOLD = new CompData( _fileMan, "GAME_CHALLENGE_GOLD", true );
			public static readonly CompData GAME_CHALLENGE_GRAY = new CompData( _fileMan, "GAME_CHALLENGE_GRAY", true );
			public static readonly CompData GAME_CHALLENGE_NORMAL = new CompData( _fileMan, "GAME_CHALLENGE_NORMAL", true );
			public static readonly CompData GAME_CHALLENGE_SILVER = new CompData( _fileMan, "GAME_CHALLENGE_SILVER", true );
			public static readonly CompData MENU_CHALLENGE_GOLD = new CompData( _fileMan, "MENU_CHALLENGE_GOLD", true );
			public static readonly CompData MENU_CHALLENGE_GRAY = new CompData( _fileMan, "MENU_CHALLENGE_GRAY", true );
			public static readonly CompData MENU_CHALLENGE_NORMAL = new CompData( _fileMan, "MENU_CHALLENGE_NORMAL", true );
			public static readonly CompData MENU_CHALLENGE_SILVER = new CompData( _fileMan, "MENU_CHALLENGE_SILVER", true );
			/// <summary>
			/// GAME_LAYOUT, NO_CARD and RESULT_LAYOUT stand alone and follow no suffix pattern.
			/// </summary>
			public static readonly CompData GAME_LAYOUT = new CompData( _fileMan, "GAME_LAYOUT", true );
			public static readonly CompData NO_CARD = new CompData( _fileMan, "NO_CARD", true );
			public static readonly CompData RESULT_LAYOUT = new CompData( _fileMan, "RESULT_LAYOUT", true );
		}
	}
}
