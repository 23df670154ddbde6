/*
 * Exposes the "CARD/CHALLENGE" file set through a static facade over one AEFileSetManager, and
 * lists that set's named components as CompData handles. Callers control the set's lifetime with
 * Load, LoadFrom, LoadSync and Unload, and read its state through IsLoaded, IsLoading, FileSet and
 * Manager. Every one of these members forwards straight to the shared manager, so the class keeps
 * no state of its own beyond that field. The CompList entries are built against the same manager,
 * which binds each component name to this set even where INFO declares the same name, as with
 * BINGO and CHALLENGE.
 */
using DraveBex.FileManage;

namespace DraveBex.FileSets.CARD
{
	/// <summary>
	/// Auto Generated File: Do Not Modify!
	/// </summary>
	internal static class CHALLENGE
	{
		/// <summary>
		/// The path string given here identifies the set that every property, method and CompList
		/// entry in this class reaches. A second manager created with the same path would not share
		/// state with this field. Being static readonly, the field is assigned once and is in place
		/// before any member here reads it.
		/// </summary>
		private static readonly AEFileSetManager _fileMan = new AEFileSetManager( "CARD/CHALLENGE" );
		/// <summary>
		/// Returns whatever AEAuthFileSet the manager holds at the moment of the call. The facade
		/// does no load check, so a read before loading finishes gets the manager's value for a set
		/// that is not loaded.
		/// </summary>
		public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
		/// <summary>
		/// Hands out the shared manager itself, so callers can reach manager members that this
		/// facade does not wrap. Anything changed through it is seen by all the other members of
		/// this class.
		/// </summary>
		public static AEFileSetManager Manager { get { return _fileMan; } }
		/// <summary>
		/// IsLoaded and IsLoading are read from the manager on every access rather than cached. Two
		/// reads can therefore disagree if the manager's state changes between them.
		/// </summary>
		public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
		public static bool IsLoading { get { return _fileMan.IsLoading; } }
		/// <summary>
		/// Load, LoadFrom and LoadSync differ here only in which manager method they call.
		/// isErrorOnFailed defaults to true and is passed on unchanged, so a caller must pass false
		/// explicitly to choose the other failure handling.
		/// </summary>
		public static void Load( bool isErrorOnFailed = true ) { _fileMan.Load( isErrorOnFailed ); }
		/// <summary>
		/// path is forwarded exactly as given; this facade makes no null or empty check on it.
		/// </summary>
		public static void LoadFrom( string path, bool isErrorOnFailed = true ) { _fileMan.LoadFrom( path, isErrorOnFailed ); }
		public static void LoadSync( bool isErrorOnFailed = true ) { _fileMan.LoadSync( isErrorOnFailed ); }
		/// <summary>
		/// Unload acts on the same manager instance that FileSet, Manager and every CompList entry
		/// use.
		/// </summary>
		public static void Unload() { _fileMan.Unload(); }


		/// <summary>
		/// Auto Generated Component: Do Not Modify!
		/// </summary>
		public static class CompList
		{
			/// <summary>
			/// Each entry receives the outer class's _fileMan, a name string and the flag true.
			/// Reading _fileMan from this nested class first runs the outer class's static
			/// initialization, so entries get the manager created above. The fields here are
			/// initialized in textual order when CompList is first used. The field name and the
			/// string match, but only the string is passed to CompData.
			/// </summary>
			public static readonly CompData BINGO = new CompData( _fileMan, "BINGO", true );
			public static readonly CompData CHALLENGE = new CompData( _fileMan, "CHALLENGE", true );
			public static readonly CompData TREASUREBOX_1 = new CompData( _fileMan, "TREASUREBOX_1", true );
			public static readonly CompData TREASUREBOX_2 = new CompData( _fileMan, "TREASUREBOX_2", true );
			public static readonly CompData TREASUREBOX_3 = new CompData( _fileMan, "TREASUREBOX_3", true );
			public static readonly CompData TREASUREBOX_4 = new CompData( _fileMan, "TREASUREBOX_4", true );
			public static readonly CompData TREASUREBOX_5 = new CompData( _fileMan, "TREASUREBOX_5", true );
			public static readonly CompData TREASUREBOX_GOLD = new CompData( _fileMan, "TREASUREBOX_GOLD", true );
			public static readonly CompData TREASUREBOX_SILVER = new CompData( _fileMan, "TREASUREBOX_SILVER", true );
			public static readonly CompData TREASUREBOX_SPECIAL = new CompData( _fileMan, "TREASUREBOX_SPECIAL", true );
			public static readonly CompData TREASUREBOX_WOOD = new CompData( _fileMan, "TREASUREBOX_WOOD", true );
			/// <summary>
			/// The UNIT_FAILURE_ and UNIT_SUCCES_ groups share the suffixes BOOL, KAI, MAI and
			/// RANK. UNIT_SUCCES_ adds RENCHAN, which has no failure counterpart.
			/// </summary>
			public static readonly CompData UNIT_FAILURE_BOOL = new CompData( _fileMan, "UNIT_FAILURE_BOOL", true );
			public static readonly CompData UNIT_FAILURE_KAI = new CompData( _fileMan, "UNIT_FAILURE_KAI", true );
			public static readonly CompData UNIT_FAILURE_MAI = new CompData( _fileMan, "UNIT_FAILURE_MAI", true );
			public static readonly CompData UNIT_FAILURE_RANK = new CompData( _fileMan, "UNIT_FAILURE_RANK", true );
			public static readonly CompData UNIT_SUCCES_BOOL = new CompData( _fileMan, "UNIT_SUCCES_BOOL", true );
			public static readonly CompData UNIT_SUCCES_KAI = new CompData( _fileMan, "UNIT_SUCCES_KAI", true );
			public static readonly CompData UNIT_SUCCES_MAI = new CompData( _fileMan, "UNIT_SUCCES_MAI", true );
			public static readonly CompData UNIT_SUCCES_RANK = new CompData( _fileMan, "UNIT_SUCCES_RANK", true );
			public static readonly CompData UNIT_SUCCES_RENCHAN = new CompData( _fileMan, "UNIT_SUCCES_RENCHAN", true );
			/// <summary>
			/// PROGRESS_BASE_ runs from 01 to 10 with two-digit, zero-padded numbers, while
			/// THUMB_PROGRESS_ further down runs only from 01 to 06.
			/// </summary>
			public static readonly CompData PROGRESS_BASE_01 = new CompData( _fileMan, "PROGRESS_BASE_01", true );
			public static readonly CompData PROGRESS_BASE_02 = new CompData( _fileMan, "PROGRESS_BASE_02", true );
			public static readonly CompData PROGRESS_BASE_03 = new CompData( _fileMan, "PROGRESS_BASE_03", true );
			public static readonly CompData PROGRESS_BASE_04 = new CompData( _fileMan, "PROGRESS_BASE_04", true );
			public static readonly CompData PROGRESS_BASE_05 = new CompData( _fileMan, "PROGRESS_BASE_05", true );
			public static readonly CompData PROGRESS_BASE_06 = new CompData( _fileMan, "PROGRESS_BASE_06", true );
			public static readonly CompData PROGRESS_BASE_07 = new CompData( _fileMan, "PROGRESS_BASE_07", true );
			public static readonly CompData PROGRESS_BASE_08 = new CompData( _fileMan, "PROGRESS_BASE_08", true );
			public static readonly CompData PROGRESS_BASE_09 = new CompData( _fileMan, "PROGRESS_BASE_09", true );
			public static readonly CompData PROGRESS_BASE_10 = new CompData( _fileMan, "PROGRESS_BASE_10", true );
			public static readonly CompData UNIT_COMPLETE = new CompData( _fileMan, "UNIT_COMPLETE", true );
			public static readonly CompData UNIT_CURRENT = new CompData( _fileMan, "UNIT_CURRENT", true );
			public static readonly CompData UNIT_FAIL = new CompData( _fileMan, "UNIT_FAIL", true );
			public static readonly CompData UNIT_REACH = new CompData( _fileMan, "UNIT_REACH", true );
			/// <summary>
			/// BASE_GOLD, BASE_NORMAL and BASE_SILVER each have a THUMBNAIL_BASE_ entry below, and
			/// TREASUREBOX_1 to _5 each have a THUMBNAIL_TREASUREBOX_ entry. The GOLD, SILVER,
			/// SPECIAL and WOOD treasure boxes have no thumbnail entry.
			/// </summary>
			public static readonly CompData BASE_GOLD = new CompData( _fileMan, "BASE_GOLD", true );
			public static readonly CompData BASE_NORMAL = new CompData( _fileMan, "BASE_NORMAL", true );
			public static readonly CompData BASE_SILVER = new CompData( _fileMan, "BASE_SILVER", true );
			public static readonly CompData RESULT_FAILURE = new CompData( _fileMan, "RESULT_FAILURE", true );
			public static readonly CompData RESULT_SUCCESS = new CompData( _fileMan, "RESULT_SUCCESS", true );
			public static readonly CompData LAYOUT_BAKE = new CompData( _fileMan, "LAYOUT_BAKE", true );
			public static readonly CompData LAYOUT_GAME = new CompData( _fileMan, "LAYOUT_GAME", true );
			public static readonly CompData LAYOUT_RESULT = new CompData( _fileMan, "LAYOUT_RESULT", true );
			public static readonly CompData THUMB_PROGRESS_01 = new CompData( _fileMan, "THUMB_PROGRESS_01", true );
			public static readonly CompData THUMB_PROGRESS_02 = new CompData( _fileMan, "THUMB_PROGRESS_02", true );
			public static readonly CompData THUMB_PROGRESS_03 = new CompData( _fileMan, "THUMB_PROGRESS_03", true );
			public static readonly CompData THUMB_PROGRESS_04 = new CompData( _fileMan, "THUMB_PROGRESS_04", true );
			public static readonly CompData THUMB_PROGRESS_05 = new CompData( _fileMan, "THUMB_PROGRESS_05", true );
			public static readonly CompData THUMB_PROGRESS_06 = new CompData( _fileMan, "THUMB_PROGRESS_06", true );
			public static readonly CompData THUMBNAIL_BASE_GOLD = new CompData( _fileMan, "THUMBNAIL_BASE_GOLD", true );
			public static readonly CompData THUMBNAIL_BASE_NORMAL = new CompData( _fileMan, "THUMBNAIL_BASE_NORMAL", true );
			public static readonly CompData THUMBNAIL_BASE_SILVER = new CompData( _fileMan, "THUMBNAIL_BASE_SILVER", true );
			public static readonly CompData THUMBNAIL_TREASUREBOX_1 = new CompData( _fileMan, "THUMBNAIL_TREASUREBOX_1", true );
			public static readonly CompData THUMBNAIL_TREASUREBOX_2 = new CompData( _fileMan, "THUMBNAIL_TREASUREBOX_2", true );
			public static readonly CompData THUMBNAIL_TREASUREBOX_3 = new CompData( _fileMan, "THUMBNAIL_TREASUREBOX_3", true );
			public static readonly CompData THUMBNAIL_TREASUREBOX_4 = new CompData( _fileMan, "THUMBNAIL_TREASUREBOX_4", true );
			public static readonly CompData THUMBNAIL_TREASUREBOX_5 = new CompData( _fileMan, "THUMBNAIL_TREASUREBOX_5", true );
			/// <summary>
			/// RESULT_HANABI follows the thumbnails rather than sitting beside RESULT_FAILURE and
			/// RESULT_SUCCESS. Where a field is declared affects only its place in the
			/// initialization order.
			/// </summary>
			public static readonly CompData RESULT_HANABI = new CompData( _fileMan, "RESULT_HANABI", true );
		}
	}
}
