/*
 * Holds a list of files to download, each with its remote path, local directory and byte size.
 * Functions compares each entry with the local file system to work out the total size and the
 * entries that remain.
 */
using System.Collections.Generic;

namespace MJM.AssetBundleUtil
{
    /// <summary>
    /// アセット系ダウンロードリスト
    /// </summary>
    public class AssetDownloadList
    {
        public AssetDownloadList(List<DownloadInfo> dlInfoList)
        {
            // A null list becomes empty so callers can always enumerate it; a non-null list is
            // stored as is, not copied, so later changes by the caller show here.
            if (dlInfoList == null)
            {
                this.DownloadInfoList = new List<DownloadInfo>();
            }
            else
            {
                this.DownloadInfoList = dlInfoList;
            }
        }

        /// <summary>
        /// 送られてきたダウンロードリスト格納
        /// </summary>
        public List<DownloadInfo> DownloadInfoList { get; private set; }
        /// <summary>
        /// ダウンロードアイテムリスト
        /// </summary>
        public class DownloadInfo
        {
            public DownloadInfo(string filename,string wwwPath,string localPath,int filesize)
            {
                this.FileName = filename;
                this.WWW_Path = wwwPath;
                this.LocaPath = localPath;
                this.FileSize = filesize;
            }
            public string FileName { get; private set; }
            public string WWW_Path { get; private set; }
            public string LocaPath { get; private set; }
            /// <summary>
            /// ダウンロードファイルサイズ(単位はバイト)
            /// </summary>
            public int FileSize { get; private set; }
        }
    }
}
