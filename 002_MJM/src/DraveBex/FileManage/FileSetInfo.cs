/*
 * Keeps a registry of file-set managers. Each time UpdateInfo is called, it rebuilds the loaded
 * and loading lists and TotalSize from scratch.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DraveBex.FileManage
{
    static class FileSetInfo
    {
        public static ReadOnlyCollection<IAEFileInfo> LoadingList { get; private set; }
        public static ReadOnlyCollection<IAEFileInfo> LoadedList { get; private set; }

        public static ulong TotalSize = 0;

        static List<IAEFileInfo> managers = new List<IAEFileInfo>();

        /// <summary>
        /// Registering the same instance twice has no effect.
        /// </summary>
        public static void SetManager(IAEFileInfo manager)
        {
            if(managers.Exists(man => {
                return object.ReferenceEquals(man, manager);
            })) return;

            managers.Add(manager);
        }

        public static void UpdateInfo()
        {
            LoadedList = managers.FindAll(man => man.IsLoaded).AsReadOnly();
            LoadingList = managers.FindAll(man => man.IsLoading).AsReadOnly();

            // Sums every manager's ResourceSize as ulong, so the total can exceed an int.
            TotalSize = managers.Aggregate(0UL, (res, man) => {
                return res + (ulong)man.ResourceSize;
            });
        }
    }
}
