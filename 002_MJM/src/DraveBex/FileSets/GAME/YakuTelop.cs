/*
 * Exposes the "GAME/YAKUTELOP" file set through static members that forward to a single shared
 * AEFileSetManager, so Load, LoadSync, Unload and the state flags all act on one object. CompList
 * binds fourteen components to it, grouped by the prefixes CHANCE_, IJOU_ and KAKUTEI_.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.GAME
{
	internal static class YAKUTELOP
	{
		/// <summary>
		/// Created during type initialization. Any access to CompList triggers this first, because
		/// its entries read this field.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("GAME/YAKUTELOP");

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
			/// The CHANCE_ group has five entries, ending with YAKUMAN.
			/// </summary>
			public static readonly CompData CHANCE_3BAIMAN = new CompData( _fileMan, "CHANCE_3BAIMAN", true );
			public static readonly CompData CHANCE_BAIMAN = new CompData( _fileMan, "CHANCE_BAIMAN", true );
			public static readonly CompData CHANCE_HANEMAN = new CompData( _fileMan, "CHANCE_HANEMAN", true );
			public static readonly CompData CHANCE_MANGAN = new CompData( _fileMan, "CHANCE_MANGAN", true );
			public static readonly CompData CHANCE_YAKUMAN = new CompData( _fileMan, "CHANCE_YAKUMAN", true );
			/// <summary>
			/// The IJOU_ group has four entries and no YAKUMAN one, unlike the other two groups.
			/// </summary>
			public static readonly CompData IJOU_3BAIMAN = new CompData( _fileMan, "IJOU_3BAIMAN", true );
			public static readonly CompData IJOU_BAIMAN = new CompData( _fileMan, "IJOU_BAIMAN", true );
			public static readonly CompData IJOU_HANEMAN = new CompData( _fileMan, "IJOU_HANEMAN", true );
			public static readonly CompData IJOU_MANGAN = new CompData( _fileMan, "IJOU_MANGAN", true );
			/// <summary>
			/// The KAKUTEI_ group repeats the same five suffixes as CHANCE_, each as its own field
			/// passed its own literal name.
			/// </summary>
			public static readonly CompData KAKUTEI_3BAIMAN = new CompData( _fileMan, "KAKUTEI_3BAIMAN", true );
			public static readonly CompData KAKUTEI_BAIMAN = new CompData( _fileMan, "KAKUTEI_BAIMAN", true );
			public static readonly CompData KAKUTEI_HANEMAN = new CompData( _fileMan, "KAKUTEI_HANEMAN", true );
			public static readonly CompData KAKUTEI_MANGAN = new CompData( _fileMan, "KAKUTEI_MANGAN", true );
			public static readonly CompData KAKUTEI_YAKUMAN = new CompData( _fileMan, "KAKUTEI_YAKUMAN", true );
		}
	}
}
