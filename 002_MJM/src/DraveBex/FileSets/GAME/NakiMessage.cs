/*
 * Gives the rest of the program one fixed access point to the "GAME/NAKIMESSAGE" file set. Every
 * property and method forwards to a single AEFileSetManager held in a static field, so loading,
 * unloading and load state are shared by all callers. The nested CompList binds fourteen named
 * components to that same manager.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.GAME
{
	internal static class NAKIMESSAGE
	{
		/// <summary>
		/// Built once, when the class is first initialized. The path string is the only argument
		/// that ties this class to its file set.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("GAME/NAKIMESSAGE");

		public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
		/// <summary>
		/// Hands out the same instance the forwarding members use, so a call made through it
		/// changes what IsLoaded and FileSet report here.
		/// </summary>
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
			/// Reading any CompList field first runs CompList's initializers. Those read _fileMan,
			/// which forces the outer class to build the manager before this CompData receives it.
			/// </summary>
			public static readonly CompData CHI = new CompData( _fileMan, "CHI", true );
			public static readonly CompData KAN = new CompData( _fileMan, "KAN", true );
			public static readonly CompData LAYOUT = new CompData( _fileMan, "LAYOUT", true );
			public static readonly CompData MACHIHAI = new CompData( _fileMan, "MACHIHAI", true );
			public static readonly CompData NAGASI = new CompData( _fileMan, "NAGASI", true );
			public static readonly CompData NOTEN = new CompData( _fileMan, "NOTEN", true );
			public static readonly CompData OPNREACH = new CompData( _fileMan, "OPNREACH", true );
			public static readonly CompData PON = new CompData( _fileMan, "PON", true );
			public static readonly CompData REACH = new CompData( _fileMan, "REACH", true );
			public static readonly CompData RON = new CompData( _fileMan, "RON", true );
			public static readonly CompData RON_ATAMA = new CompData( _fileMan, "RON_ATAMA", true );
			public static readonly CompData RYUKYOKU = new CompData( _fileMan, "RYUKYOKU", true );
			public static readonly CompData TENPAI = new CompData( _fileMan, "TENPAI", true );
			public static readonly CompData TSUMO = new CompData( _fileMan, "TSUMO", true );
		}
	}
}
