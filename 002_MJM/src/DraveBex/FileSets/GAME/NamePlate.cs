/*
 * Wraps the "GAME/NAMEPLATE" file set in static members that all forward to one shared
 * AEFileSetManager. CompList lists seven of its components, each bound to that manager by name.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.GAME
{
	internal static class NAMEPLATE
	{
		private static AEFileSetManager _fileMan = new AEFileSetManager("GAME/NAMEPLATE");

		public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
		public static AEFileSetManager Manager { get { return _fileMan; } }

		public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
		public static bool IsLoading { get { return _fileMan.IsLoading; } }
		/// <summary>
		/// isErrorOnFailed defaults to true and is passed through unchanged, so the manager alone
		/// decides what a failed load does. The three load methods differ only in which manager
		/// call they make.
		/// </summary>
		public static void Load( bool isErrorOnFailed = true ) { _fileMan.Load( isErrorOnFailed ); }
		public static void LoadFrom( string path, bool isErrorOnFailed = true ) { _fileMan.LoadFrom( path, isErrorOnFailed ); }
		public static void LoadSync( bool isErrorOnFailed = true ) { _fileMan.LoadSync( isErrorOnFailed ); }
		public static void Unload() { _fileMan.Unload(); }

		//■■　ファイル内に含まれるリソースコンポーネント　■■

		public static class CompList
		{
			public static readonly CompData FLASH = new CompData( _fileMan, "FLASH", true );
			public static readonly CompData NAMEPLATE_LAYOUT = new CompData( _fileMan, "NAMEPLATE_LAYOUT", true );
			public static readonly CompData PAO = new CompData( _fileMan, "PAO", true );
			/// <summary>
			/// SHADOW0 to SHADOW3 are four separate entries; adding another needs its own field
			/// here, since nothing builds them from a count.
			/// </summary>
			public static readonly CompData SHADOW0 = new CompData( _fileMan, "SHADOW0", true );
			public static readonly CompData SHADOW1 = new CompData( _fileMan, "SHADOW1", true );
			public static readonly CompData SHADOW2 = new CompData( _fileMan, "SHADOW2", true );
			public static readonly CompData SHADOW3 = new CompData( _fileMan, "SHADOW3", true );
		}
	}
}
