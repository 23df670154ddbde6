/*
 * Keeps one process-wide list of banner infos that Reset replaces in full. A null argument only
 * clears it, and BannerInfoList returns a new array copy on each read.
 */
using System.Collections.Generic;

namespace MJM.Banner
{
    internal static class BannerInfoManager
    {
        private static List<BannerInfo> infoList = new List<BannerInfo>();

        public static void Reset(List<BannerInfo> infos = null)
        {
            infoList.Clear();
            if (infos != null)
            {
                infoList.AddRange(infos);
            }
        }

        /// <summary> バナー情報リスト取得プロパティ </summary>
        public static BannerInfo[] BannerInfoList
        {
            get { return infoList.ToArray(); }
        }

        public static int Count { get { return infoList.Count; } }
    }
}
