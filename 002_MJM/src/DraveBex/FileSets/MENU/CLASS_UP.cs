/*
 * Static front for the "MENU/CLASS_UP" file set; all load, unload and state members forward to one
 * AEFileSetManager, and CompList binds three named components to it.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.MENU
{
	internal static class CLASS_UP
	{
		/// <summary>
		/// Unlike the GAME and MATCHING sets, this path sits under "MENU/", matching this
		/// namespace.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("MENU/CLASS_UP");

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
			public static readonly CompData CLASS_DOWN = new CompData( _fileMan, "CLASS_DOWN", true );
			public static readonly CompData CLASS_EVEN = new CompData( _fileMan, "CLASS_EVEN", true );
			/// <summary>
			/// Named like the enclosing class and reached as CLASS_UP.CompList.CLASS_UP; CLASS_DOWN
			/// and CLASS_EVEN are bound to the same manager.
			/// </summary>
			public static readonly CompData CLASS_UP = new CompData( _fileMan, "CLASS_UP", true );
		}
	}
}
