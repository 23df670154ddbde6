/*
 * Builds the paths for Selnolix asset bundles from a fixed folder name, a build target and a fixed
 * season name. It also builds, once, the list of five bundle packs to download for the current
 * target, pairing each with a remote URL, a local folder and a size.
 */
using System.Collections.Generic;
using MJM.AssetBundleUtil;

namespace Selnolix
{
    public static class SelnolixAssetUtil
    {
        public static readonly string SELNOLIX_ASSET_DIR_IN_STREAMING_ASSETS = "Selnolix/AssetBundle";
        static readonly string SELNOLIX_PATH_NAME = "selnolix_assets";
        static readonly string SELNOLIX_VERSION_NAME = "season1";

        /// <summary>
        /// Example: target "Android" gives "selnolix_assets/Android/season1".
        /// </summary>
        public static string GetSelnolixAssetPathSuffixForTarget(string target_name)
        {
            return string.Format ("{0}/{1}/{2}", SELNOLIX_PATH_NAME, target_name, SELNOLIX_VERSION_NAME);
        }

        public static string GetWWWAssetPathSuffix(string target_name)
        {
            // Same parts as above but with a leading slash, because it is appended directly to the
            // download URL.
            return string.Format("/{0}/{1}/{2}", SELNOLIX_PATH_NAME, target_name, SELNOLIX_VERSION_NAME);
        }

        public static string GetLocalAssetPath(string target_name)
        {
            // For example, root R and target "Android" give "R/selnolix_assets/Android/season1".
            return string.Format("{0}/{1}/{2}/{3}", MJM.AssetBundleUtil.Functions.GetAssetBundleRootPath() , SELNOLIX_PATH_NAME, target_name, SELNOLIX_VERSION_NAME);
        }

        public static string GetStreamingAssetsPath(string target_name) {
            // Unlike the other paths, this one has no season part: streaming assets path, fixed
            // folder, then target.
            return string.Format("{0}/{1}/{2}", UnityEngine.Application.streamingAssetsPath, SELNOLIX_ASSET_DIR_IN_STREAMING_ASSETS, target_name);
        }

        private class DlFileInfo {
            public DlFileInfo(string name, int size) {
                this.Name = name;
                this.Size = size;
            }
            public string Name { get; private set; }
            public int Size { get; private set; }
        }

        /// <summary>
        /// The first list built is cached; in offline mode null is returned without caching, so
        /// later calls check the mode again.
        /// </summary>
        public static AssetDownloadList GetAssetDownloadList() {
            if (s_downloadList != null) {
                return s_downloadList;
            }
            if (MJM.GameModeUtil.IsOfflineMode()) {
                return null;
            }

            // Each size is passed unchanged to its DownloadInfo.
            var fileInfos = new DlFileInfo[]{
                new DlFileInfo("000_common", 8278431),
                new DlFileInfo("010_normal", 2879112),
                new DlFileInfo("020_challenge", 1959453),
                new DlFileInfo("030_bonus", 1704937),
                new DlFileInfo("080_trajectory", 15306),
            };
            var infos = new List<AssetDownloadList.DownloadInfo>();
            // Read once, so file name, URL and local path all use the same target.
            var targetName = MJM.AssetBundleUtil.Functions.GetTargetName();
            foreach (var fileInfo in fileInfos) {
                // File name is "<pack>.<target>.unity3d", e.g. "000_common.Android.unity3d",
                // fetched from the add-on URL plus the selnolix suffix and stored under the local
                // bundle root.
                infos.Add(new AssetDownloadList.DownloadInfo(
                    string.Format("{0}.{1}.unity3d", fileInfo.Name, targetName),
                    MJM.AssetBundleUtil.Functions.AssetsDLAddonURL + GetWWWAssetPathSuffix(targetName),
                    SelnolixAssetUtil.GetLocalAssetPath(targetName),
                    fileInfo.Size
                ));
            }
            s_downloadList = new AssetDownloadList(infos);
            return s_downloadList;
        }
        /// <summary>
        /// Static cache shared by every caller.
        /// </summary>
        private static AssetDownloadList s_downloadList = null;
    }
}
