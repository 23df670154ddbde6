/*
 * Fixed entry point for the "GAME/YAKU" file set: the static load, unload and state members all
 * delegate to one AEFileSetManager, so every caller sees the same load state. CompList binds
 * fourteen named components to that manager.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.GAME
{
	internal static class YAKU
	{
		/// <summary>
		/// Constructed only here; each forwarding member below reads this one instance.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("GAME/YAKU");

		public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
		public static AEFileSetManager Manager { get { return _fileMan; } }

		public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
		public static bool IsLoading { get { return _fileMan.IsLoading; } }
		/// <summary>
		/// Forwards with isErrorOnFailed defaulting to true, so a plain Load() call asks the
		/// manager to treat failure as an error.
		/// </summary>
		public static void Load( bool isErrorOnFailed = true ) { _fileMan.Load( isErrorOnFailed ); }
		public static void LoadFrom( string path, bool isErrorOnFailed = true ) { _fileMan.LoadFrom( path, isErrorOnFailed ); }
		public static void LoadSync( bool isErrorOnFailed = true ) { _fileMan.LoadSync( isErrorOnFailed ); }
		public static void Unload() { _fileMan.Unload(); }

		//■■　ファイル内に含まれるリソースコンポーネント　■■

		public static class CompList
		{
			public static readonly CompData AGARITYPE = new CompData( _fileMan, "AGARITYPE", true );
			public static readonly CompData BGMASK = new CompData( _fileMan, "BGMASK", true );
			/// <summary>
			/// Names are passed as literal strings, so renaming a field leaves the name handed to
			/// CompData unchanged.
			/// </summary>
			public static readonly CompData CHIP_1 = new CompData( _fileMan, "CHIP_1", true );
			public static readonly CompData CHIP_2 = new CompData( _fileMan, "CHIP_2", true );
			public static readonly CompData CHIP_PAI1 = new CompData( _fileMan, "CHIP_PAI1", true );
			public static readonly CompData CHIP_PAI2 = new CompData( _fileMan, "CHIP_PAI2", true );
			public static readonly CompData CHIP_PAIX = new CompData( _fileMan, "CHIP_PAIX", true );
			public static readonly CompData CHIP_X = new CompData( _fileMan, "CHIP_X", true );
			public static readonly CompData CHIP_XX = new CompData( _fileMan, "CHIP_XX", true );
			public static readonly CompData WAREME = new CompData( _fileMan, "WAREME", true );
			/// <summary>
			/// This entry shares its name with the enclosing class, so from outside it is reached
			/// as YAKU.CompList.YAKU.
			/// </summary>
			public static readonly CompData YAKU = new CompData( _fileMan, "YAKU", true );
			public static readonly CompData YAKU_ELEMENT = new CompData( _fileMan, "YAKU_ELEMENT", true );
			public static readonly CompData YAKU_GOLD = new CompData( _fileMan, "YAKU_GOLD", true );
			public static readonly CompData YAKU_TELOP = new CompData( _fileMan, "YAKU_TELOP", true );
		}
	}
}
