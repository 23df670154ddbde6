using System.Linq;
using DraveBex.FileManage;
using UnityEngine;

namespace DraveBex.FileSets.PAIMOJI
{
    /// <summary>
    /// Definition of file: `tours/PAIMOJI/PAIMOJI00.xml`
    /// </summary>
    internal static class PAIMOJI00
    {
        /// <summary>
        /// This class is to get component data from it's key.
        /// </summary>
        public static class CompList
        {
            #region Components
            /// <summary>
            /// All entries hold the manager for PAIMOJI/PAIMOJI00, and every one sets canDuplicate
            /// to true. The string is the key used inside the file, so the field name can change
            /// without effect but the string must stay as the file has it. The first access to
            /// CompList builds every entry, and each one reads _fileMan, which has the outer class
            /// create its manager first.
            /// </summary>
            public static readonly CompData PN_CHUN = new CompData(_fileMan, "PN_CHUN", canDuplicate: true);
            public static readonly CompData PN_HAKU = new CompData(_fileMan, "PN_HAKU", canDuplicate: true);
            public static readonly CompData PN_HATSU = new CompData(_fileMan, "PN_HATSU", canDuplicate: true);
            /// <summary>
            /// Each numbered run goes from _1 to _9 with no zero padding, so 3 becomes "PN_MAN_3"
            /// and not "PN_MAN_03". That padding differs from the CD01-style keys in TOUR_KEKKA.
            /// </summary>
            public static readonly CompData PN_MAN_1 = new CompData(_fileMan, "PN_MAN_1", canDuplicate: true);
            public static readonly CompData PN_MAN_2 = new CompData(_fileMan, "PN_MAN_2", canDuplicate: true);
            public static readonly CompData PN_MAN_3 = new CompData(_fileMan, "PN_MAN_3", canDuplicate: true);
            public static readonly CompData PN_MAN_4 = new CompData(_fileMan, "PN_MAN_4", canDuplicate: true);
            public static readonly CompData PN_MAN_5 = new CompData(_fileMan, "PN_MAN_5", canDuplicate: true);
            public static readonly CompData PN_MAN_6 = new CompData(_fileMan, "PN_MAN_6", canDuplicate: true);
            public static readonly CompData PN_MAN_7 = new CompData(_fileMan, "PN_MAN_7", canDuplicate: true);
            public static readonly CompData PN_MAN_8 = new CompData(_fileMan, "PN_MAN_8", canDuplicate: true);
            public static readonly CompData PN_MAN_9 = new CompData(_fileMan, "PN_MAN_9", canDuplicate: true);
            /// <summary>
            /// The _5R key sits after _9 and outside the numbered run. A loop from 1 to 9 never
            /// reaches it, so it has to be named on its own. The same holds for PN_PIN_5R and
            /// PN_SOU_5R.
            /// </summary>
            public static readonly CompData PN_MAN_5R = new CompData(_fileMan, "PN_MAN_5R", canDuplicate: true);
            public static readonly CompData PN_NAN = new CompData(_fileMan, "PN_NAN", canDuplicate: true);
            public static readonly CompData PN_PEI = new CompData(_fileMan, "PN_PEI", canDuplicate: true);
            public static readonly CompData PN_PIN_1 = new CompData(_fileMan, "PN_PIN_1", canDuplicate: true);
            public static readonly CompData PN_PIN_2 = new CompData(_fileMan, "PN_PIN_2", canDuplicate: true);
            public static readonly CompData PN_PIN_3 = new CompData(_fileMan, "PN_PIN_3", canDuplicate: true);
            public static readonly CompData PN_PIN_4 = new CompData(_fileMan, "PN_PIN_4", canDuplicate: true);
            public static readonly CompData PN_PIN_5 = new CompData(_fileMan, "PN_PIN_5", canDuplicate: true);
            public static readonly CompData PN_PIN_6 = new CompData(_fileMan, "PN_PIN_6", canDuplicate: true);
            public static readonly CompData PN_PIN_7 = new CompData(_fileMan, "PN_PIN_7", canDuplicate: true);
            public static readonly CompData PN_PIN_8 = new CompData(_fileMan, "PN_PIN_8", canDuplicate: true);
            public static readonly CompData PN_PIN_9 = new CompData(_fileMan, "PN_PIN_9", canDuplicate: true);
            public static readonly CompData PN_PIN_5R = new CompData(_fileMan, "PN_PIN_5R", canDuplicate: true);
            public static readonly CompData PN_SHA = new CompData(_fileMan, "PN_SHA", canDuplicate: true);
            public static readonly CompData PN_SOU_1 = new CompData(_fileMan, "PN_SOU_1", canDuplicate: true);
            public static readonly CompData PN_SOU_2 = new CompData(_fileMan, "PN_SOU_2", canDuplicate: true);
            public static readonly CompData PN_SOU_3 = new CompData(_fileMan, "PN_SOU_3", canDuplicate: true);
            public static readonly CompData PN_SOU_4 = new CompData(_fileMan, "PN_SOU_4", canDuplicate: true);
            public static readonly CompData PN_SOU_5 = new CompData(_fileMan, "PN_SOU_5", canDuplicate: true);
            public static readonly CompData PN_SOU_6 = new CompData(_fileMan, "PN_SOU_6", canDuplicate: true);
            public static readonly CompData PN_SOU_7 = new CompData(_fileMan, "PN_SOU_7", canDuplicate: true);
            public static readonly CompData PN_SOU_8 = new CompData(_fileMan, "PN_SOU_8", canDuplicate: true);
            public static readonly CompData PN_SOU_9 = new CompData(_fileMan, "PN_SOU_9", canDuplicate: true);
            public static readonly CompData PN_SOU_5R = new CompData(_fileMan, "PN_SOU_5R", canDuplicate: true);
            public static readonly CompData PN_TON = new CompData(_fileMan, "PN_TON", canDuplicate: true);
            /// <summary>
            /// "URA" belongs to this file and "PAI_URA" belongs to PAICOLOR. Each key is looked up
            /// only in its own catalogue.
            /// </summary>
            public static readonly CompData URA = new CompData(_fileMan, "URA", canDuplicate: true);
            public static readonly CompData PAIMOJI = new CompData(_fileMan, "PAIMOJI", canDuplicate: true);
            public static readonly CompData PAIMOJI_SEEK = new CompData(_fileMan, "PAIMOJI_SEEK", canDuplicate: true);
            public static readonly CompData BALOON_CENTER = new CompData(_fileMan, "BALOON_CENTER", canDuplicate: true);
            public static readonly CompData BALOON_LEFT = new CompData(_fileMan, "BALOON_LEFT", canDuplicate: true);
            public static readonly CompData BALOON_RIGHT = new CompData(_fileMan, "BALOON_RIGHT", canDuplicate: true);
            public static readonly CompData MASK_DORA_PAI = new CompData(_fileMan, "MASK_DORA_PAI", canDuplicate: true);
            public static readonly CompData MASK_NAKI = new CompData(_fileMan, "MASK_NAKI", canDuplicate: true);
            public static readonly CompData MASK_SAME_PAI = new CompData(_fileMan, "MASK_SAME_PAI", canDuplicate: true);
            public static readonly CompData SELECT = new CompData(_fileMan, "SELECT", canDuplicate: true);
            /// <summary>
            /// "SPRITES" also appears in TRAINING. This field is tied to PAIMOJI00's manager, so it
            /// never finds the TRAINING part of the same name.
            /// </summary>
            public static readonly CompData SPRITES = new CompData(_fileMan, "SPRITES", canDuplicate: true);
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
        private static DraveBex.FileManage.AEFileSetManager _fileMan = new DraveBex.FileManage.AEFileSetManager("PAIMOJI/PAIMOJI00");
    }
}
