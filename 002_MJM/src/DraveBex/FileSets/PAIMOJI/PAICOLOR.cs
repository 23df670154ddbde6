using System.Linq;
using DraveBex.FileManage;
using UnityEngine;

namespace DraveBex.FileSets.PAIMOJI
{
    /// <summary>
    /// Definition of file: `tours/PAIMOJI/PAICOLOR.xml`
    /// </summary>
    internal static class PAICOLOR
    {
        /// <summary>
        /// This class is to get component data from it's key.
        /// </summary>
        public static class CompList
        {
            #region Components
            /// <summary>
            /// This is the only part this catalogue lists. Touching CompList therefore builds just
            /// this one entry, which reads _fileMan and so runs this class's static setup first.
            /// The key "PAI_URA" is different from "URA" in PAIMOJI00, and each is looked up only
            /// in its own file. Loading PAICOLOR does not make the PAIMOJI00 entries usable, and
            /// loading PAIMOJI00 does not make this one usable.
            /// </summary>
            public static readonly CompData PAI_URA = new CompData(_fileMan, "PAI_URA", canDuplicate: true);
            #endregion Components
        }

        /// <summary>
        /// This member retains the file set.<br></br>
        /// Use this to load the file by your own way.
        /// </summary>
        public static AEAuthFileSet FileSet
        { get => _fileMan.FileSet; }

        /// <summary>
        /// This member retains the file manager instance.
        /// </summary>
        public static DraveBex.FileManage.AEFileSetManager Manager
        { get => _fileMan; }

        /// <summary>
        /// Get if the file is laoded or not.
        /// </summary>
        public static bool IsLoaded
        { get => _fileMan.IsLoaded; }
        /// <summary>
        /// Get if loading is effective or not.
        /// </summary>
        public static bool IsLoading
        { get => _fileMan.IsLoading; }

        #region Methods

        /// <summary>
        /// Load file. (Auto path)
        /// </summary>
        /// <param name="isErrorOnFailed">Throw error if load is failed.</param>
        public static void Load(bool isErrorOnFailed = true) => _fileMan.Load(isErrorOnFailed);
        /// <summary>
        /// Load file from specified path.
        /// </summary>
        /// <param name="path">Specify the path that file is located.</param>
        /// <param name="isErrorOnFailed">Throw error if load is failed.</param>
        public static void LoadFrom(string path, bool isErrorOnFailed = true) => _fileMan.LoadFrom(path, isErrorOnFailed);
        /// <summary>
        /// Load file synchronously. (Auto path)
        /// </summary>
        /// <param name="isErrorOnFailed">Throw error if load is failed.</param>
        public static void LoadSync(bool isErrorOnFailed = true) => _fileMan.LoadSync(isErrorOnFailed);

        /// <summary>
        /// Unload file.
        /// </summary>
        public static void Unload() => _fileMan.Unload();

        #endregion Methods

        /// <summary>
        /// This member retains the file manager instance.
        /// This is internal class.<br></br>
        /// We highly recommend to use static class from `DraveBex.FileSets.PAIMOJI`<br></br> 
        /// that has the same name as this manager's file name.
        /// </summary>
        private static DraveBex.FileManage.AEFileSetManager _fileMan = new DraveBex.FileManage.AEFileSetManager("PAIMOJI/PAICOLOR");
    }
}
