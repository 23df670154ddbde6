/*
 * Describes one asset bundle listed in a group's voice list: its file name, an optional subfolder,
 * its size and the sound entries it carries. The downloader and loader join
 * AssetFileNameWithSubPath onto the group cache path, then add the bundle suffix, to find the
 * cached file.
 */
using System.Collections.Generic;
using ZENROTOR;
using UnityEngine;

namespace Sound
{
    /// <summary>
    /// アセットバンドルを跨いで再生情報を取る必要があるための情報クラスです.
    /// </summary>
    public class AddonSoundAssetInfo
    {
        /// <summary>
        /// AssetBundle名
        /// </summary>
        public string AssetFileName;

        /// <summary>
        /// サブパス(サーバ上の音声フォルダの下に挟める下位のパス)
        /// </summary>
        public string SubPath;

        /// <summary>
        /// AssetBundleのファイルサイズ
        /// </summary>
        public long FileSize;

        /// <summary>
        /// 含有する追加音情報一式
        /// </summary>
        public List<AddonSoundFileInfo> SoundList;

        /// <summary>
        /// コンストラクターです
        /// </summary>
        public AddonSoundAssetInfo()
        {
            // Fields start empty rather than null, so callers can append to SoundList and build
            // paths without null checks.
            this.AssetFileName = string.Empty;
            this.SubPath = string.Empty;
            this.FileSize = 0;
            this.SoundList = new List<AddonSoundFileInfo>();
        }

        /// <summary>
        /// サブパスを含む AssetFileName を返します.
        /// </summary>
        public string AssetFileNameWithSubPath {
            get {
                if (string.IsNullOrEmpty(this.SubPath)) {
                    return this.AssetFileName;
                }
                // A null or empty SubPath gives the bare name. Otherwise SubPath "se" and name
                // "pack01" give "se/pack01", with no leading or trailing slash added.
                return this.SubPath + "/" + this.AssetFileName;
            }
        }
    }
}
