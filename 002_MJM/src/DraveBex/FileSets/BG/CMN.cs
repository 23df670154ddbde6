/*
 * Fronts the file set at "BG/CMN" with a static class. Each member forwards to one private
 * AEFileSetManager, so every caller shares one load state. The component in CompList is tied to
 * that same manager.
 */
using System;

using DraveBex.FileManage;

namespace DraveBex.FileSets.BG {
// ================================================================ //

// --- Properties ---
// static   Manager
// 
// --- Methods ---
// static   Load() : Void
// static   LoadSync() : Void
// 
// --- Sub Classes ---
// static   CompList


// ================================================================ //


	internal static class CMN {
		
		// ### Manager 参照
		private static DraveBex.FileManage.AEFileSetManager _fileMan = new FileManage.AEFileSetManager("BG/CMN");
		
		// ### FileSet 参照
		public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
		
		// ### FileManager 参照
		public static DraveBex.FileManage.AEFileSetManager Manager { get { return _fileMan; } }
		
		// ### Load / Unload
		public static bool IsLoaded  { get { return _fileMan.IsLoaded;  } }
		public static bool IsLoading { get { return _fileMan.IsLoading; } }
		
		/// <summary>
		/// Each of these calls goes straight to the shared manager with isErrorOnFailed, which is
		/// true unless the caller overrides it.
		/// </summary>
		public static void Load (bool isErrorOnFailed=true)                         { _fileMan.Load(isErrorOnFailed);       }
		public static void LoadFrom (string path, bool isErrorOnFailed=true)        { _fileMan.LoadFrom(path, isErrorOnFailed);  }
		public static void LoadSync (bool isErrorOnFailed=true)                     { _fileMan.LoadSync(isErrorOnFailed); }
		public static void Unload ()                                                { _fileMan.Unload();                    }

		// ### Comps
		
		public static class CompList {

			/// <summary>
			/// CompData gets the shared manager and the literal key "BG". Changing the field name
			/// does not change this key.
			/// </summary>
			public static readonly FileManage.CompData BG = new FileManage.CompData(_fileMan, "BG", true);
			
		} // end - comp
		
	} // end - class
	
} // end - namespace
