/*
 * Holds the "GAME/TREASURE" file set behind static forwarding members backed by a single
 * AEFileSetManager. CompList names five components, four BOX_ entries and TRC_BASE, all bound to
 * that manager.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.GAME
{
	internal static class TREASURE
	{
		/// <summary>
		/// The initializer runs during type initialization, before any member here can read the
		/// field, so the forwarding members never see it unset.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("GAME/TREASURE");

		public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
		public static AEFileSetManager Manager { get { return _fileMan; } }

		public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
		public static bool IsLoading { get { return _fileMan.IsLoading; } }
		public static void Load( bool isErrorOnFailed = true ) { _fileMan.Load( isErrorOnFailed ); }
		public static void LoadFrom( string path, bool isErrorOnFailed = true ) { _fileMan.LoadFrom( path, isErrorOnFailed ); }
		public static void LoadSync( bool isErrorOnFailed = true ) { _fileMan.LoadSync( isErrorOnFailed ); }
		public static void Unload() { _fileMan.Unload(); }

		//■■　ファイル内に含まれるリソースコンポーネント　■■

		public static class CompList
		{
			/// <summary>
			/// Every entry here passes the same true flag; what that flag controls is defined by
			/// CompData.
			/// </summary>
			public static readonly CompData BOX_GOLD = new CompData( _fileMan, "BOX_GOLD", true );
			public static readonly CompData BOX_NIJI = new CompData( _fileMan, "BOX_NIJI", true );
			public static readonly CompData BOX_SILVER = new CompData( _fileMan, "BOX_SILVER", true );
			public static readonly CompData BOX_WOOD = new CompData( _fileMan, "BOX_WOOD", true );
			public static readonly CompData TRC_BASE = new CompData( _fileMan, "TRC_BASE", true );
		}
	}
}
