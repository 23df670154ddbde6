/*
 * Static front for the "GAME/NAVI" file set: load, unload and state queries all go to the one
 * AEFileSetManager in _fileMan, and CompList binds five named components to it.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.GAME
{
	internal static class NAVI
	{
		private static AEFileSetManager _fileMan = new AEFileSetManager("GAME/NAVI");

		public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
		public static AEFileSetManager Manager { get { return _fileMan; } }

		public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
		public static bool IsLoading { get { return _fileMan.IsLoading; } }
		public static void Load( bool isErrorOnFailed = true ) { _fileMan.Load( isErrorOnFailed ); }
		/// <summary>
		/// Takes a caller-supplied path in addition to the one fixed in _fileMan, and passes both
		/// arguments straight on.
		/// </summary>
		public static void LoadFrom( string path, bool isErrorOnFailed = true ) { _fileMan.LoadFrom( path, isErrorOnFailed ); }
		public static void LoadSync( bool isErrorOnFailed = true ) { _fileMan.LoadSync( isErrorOnFailed ); }
		public static void Unload() { _fileMan.Unload(); }

		//■■　ファイル内に含まれるリソースコンポーネント　■■

		public static class CompList
		{
			public static readonly CompData ARROW = new CompData( _fileMan, "ARROW", true );
			public static readonly CompData SPRITES = new CompData( _fileMan, "SPRITES", true );
			/// <summary>
			/// The same "TENPAI" name is also used in NAKIMESSAGE.CompList, but each entry is built
			/// with its own class's manager, so the two refer to different file sets.
			/// </summary>
			public static readonly CompData TENPAI = new CompData( _fileMan, "TENPAI", true );
			public static readonly CompData TENPAI_IN = new CompData( _fileMan, "TENPAI_IN", true );
			public static readonly CompData TENPAI_LOOP = new CompData( _fileMan, "TENPAI_LOOP", true );
		}
	}
}
