/*
 * Keeps a fixed table of per-group settings for addon sounds (cache folder, web folder, voice list
 * file name, server sound-list type and timeouts) and answers lookups from it. The static
 * constructor fills the table once, and any group without an entry gets a fallback value instead
 * of an exception. The class also checks the local status of download file lists to decide whether
 * a download list still needs fetching. It sums asset sizes from voice lists already loaded by
 * AddonSoundVoiceListLoader. It also parses a voice list text asset into asset records, each
 * pairing its audio files with same-named ".txt" companions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prj;
using UnityEngine;

namespace Sound
{
    public static class AddonSoundUtil
    {
        /// <summary>
        /// Three immutable timeouts per group. The static constructor uses 15 s for the voice list
        /// download and 5 s for the voice list load in every group; the data download is 15 s for
        /// CASINO and 5 min for the other groups.
        /// </summary>
        public class TimeoutSettings
        {
            public readonly TimeSpan DownloadVoiceListTimeout;
            public readonly TimeSpan LoadVoiceListTimeout;
            public readonly TimeSpan DownloadDataTimeout;
            public TimeoutSettings(TimeSpan dlVoiceList, TimeSpan ldVoiceList, TimeSpan dlData)
            {
                this.DownloadVoiceListTimeout = dlVoiceList;
                this.LoadVoiceListTimeout = ldVoiceList;
                this.DownloadDataTimeout = dlData;
            }
        }

        /// <summary>
        /// One row of the group table, built only in the static constructor.
        /// </summary>
        private class AddonSoundGroupInfo
        {
            public readonly string CachePathName;
            public readonly string WebPathName;
            public readonly string VoiceListFileName;
            public readonly MJM.Network.ApplicationServerAPI.SoundListType SoundListType;
            public readonly TimeoutSettings TimeoutSettings;
            public AddonSoundGroupInfo(string cachePathName, string webPathName, string voiceListFileName, MJM.Network.ApplicationServerAPI.SoundListType soundListType, TimeoutSettings timeoutSettings)
            {
                this.CachePathName = cachePathName;
                this.WebPathName = webPathName;
                this.VoiceListFileName = voiceListFileName;
                this.SoundListType = soundListType;
                this.TimeoutSettings = timeoutSettings;
            }
        }
        /// <summary>
        /// Holds entries for CASINO, COMMENTARY, BGM_ITEM, SP_VOICE and PLUS_VOICE only, so
        /// ANY_GROUP and any other group take the fallback branch of every lookup below.
        /// </summary>
        private static readonly Dictionary<AddonSoundInfo.SoundGroup, AddonSoundGroupInfo> s_sound_group_info_dic;

        /// <summary>
        /// Returns the asset bundle root plus "/" and the group's cache folder name; an unmapped
        /// group gets the bare root with no trailing slash.
        /// </summary>
        public static string GetCachePath(AddonSoundInfo.SoundGroup in_group)
        {
            StringBuilder cache_path = new StringBuilder(MJM.AssetBundleUtil.Functions.GetAssetBundleRootPath());
            AddonSoundGroupInfo group_info;
            if (s_sound_group_info_dic.TryGetValue(in_group, out group_info))
            {
                cache_path.Append(string.Format("/{0}", group_info.CachePathName));
            }
            return cache_path.ToString();
        }
        /// <summary>
        /// Returns the addon download URL, then "/" + web folder + "/", then the target name. For
        /// an unmapped group the target name follows the URL directly, with no separator.
        /// </summary>
        public static string GetWebReadPath(AddonSoundInfo.SoundGroup in_group)
        {
            StringBuilder web_path = new StringBuilder(MJM.AssetBundleUtil.Functions.AssetsDLAddonURL);
            AddonSoundGroupInfo group_info;
            if (s_sound_group_info_dic.TryGetValue(in_group, out group_info))
            {
                web_path.Append(string.Format("/{0}/", group_info.WebPathName));
            }
            web_path.Append(MJM.AssetBundleUtil.Functions.GetTargetName());
            return web_path.ToString();
        }

        /// <summary>
        /// Returns an empty string for an unmapped group.
        /// </summary>
        public static string GetVoiceListFileName(AddonSoundInfo.SoundGroup in_group)
        {
            string result = string.Empty;
            AddonSoundGroupInfo group_info;
            if (s_sound_group_info_dic.TryGetValue(in_group, out group_info))
            {
                result = group_info.VoiceListFileName;
            }

            return result;
        }

        /// <summary>
        /// Returns SoundListType.Unknown for an unmapped group.
        /// </summary>
        public static MJM.Network.ApplicationServerAPI.SoundListType GetSoundListType(AddonSoundInfo.SoundGroup in_group)
        {
            MJM.Network.ApplicationServerAPI.SoundListType result = MJM.Network.ApplicationServerAPI.SoundListType.Unknown;
            AddonSoundGroupInfo group_info;
            if (s_sound_group_info_dic.TryGetValue(in_group, out group_info))
            {
                result = group_info.SoundListType;
            }
            return result;
        }
        /// <summary>
        /// Returns null for an unmapped group, so callers must check before reading the timeouts.
        /// </summary>
        public static TimeoutSettings GetTimeoutSettings(AddonSoundInfo.SoundGroup in_group)
        {
            AddonSoundGroupInfo group_info;
            if (s_sound_group_info_dic.TryGetValue(in_group, out group_info))
            {
                return group_info.TimeoutSettings;
            }
            return null;
        }

        /// <summary>
        /// Returns true at the first listed group whose backing file list is not Completed locally.
        /// CASINO, SP_VOICE and PLUS_VOICE share BundleAssets, BGM_ITEM uses BgmAssets and
        /// COMMENTARY uses CommentaryAssets. A null list, an empty list, or a list holding only
        /// ANY_GROUP or other groups gives false.
        /// </summary>
        public static bool IsNeedDownload(AddonSoundDownloadList soundDlList)
        {
            if (soundDlList == null) return false;

            foreach (var dl_list in soundDlList.DLList)
            {
                switch (dl_list)
                {
                    case AddonSoundInfo.SoundGroup.CASINO:
                    case AddonSoundInfo.SoundGroup.SP_VOICE:
                    case AddonSoundInfo.SoundGroup.PLUS_VOICE:
                        if (DLFileList.Manager.GetLocalStatus(
                                DLFileList.Defines.FileListID.BundleAssets)
                            != DLFileList.Manager.LocalStatus.Completed)
                        {
                            return true;
                        }
                        break;
                    case AddonSoundInfo.SoundGroup.BGM_ITEM:
                        if (DLFileList.Manager.GetLocalStatus(
                                DLFileList.Defines.FileListID.BgmAssets)
                            != DLFileList.Manager.LocalStatus.Completed)
                        {
                            return true;
                        }
                        break;
                    case AddonSoundInfo.SoundGroup.COMMENTARY:
                        if (DLFileList.Manager.GetLocalStatus(
                                DLFileList.Defines.FileListID.CommentaryAssets)
                            != DLFileList.Manager.LocalStatus.Completed)
                        {
                            return true;
                        }
                        break;
                    case AddonSoundInfo.SoundGroup.ANY_GROUP:
                    default:
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the FileSize of each asset in the group's loaded voice list that has at least one
        /// sound in that group. An asset counts once however many of its sounds match. The result
        /// is 0 when the list is not loaded yet.
        /// </summary>
        public static long GetTotalFileSize(AddonSoundInfo.SoundGroup in_group)
        {
            long fileSize = 0;
            if (AddonSoundVoiceListLoader.IsVoiceListLoaded(in_group))
            {
                foreach (var asset_info in AddonSoundVoiceListLoader.LoadedVoiceList(in_group))
                {
                    if (asset_info.SoundList.Exists(x => x.Group == in_group))
                    {
                        fileSize += asset_info.FileSize;
                    }
                }
            }
            return fileSize;
        }

        /// <summary>
        /// Sums the per-group totals, so a group listed twice in DLList is counted twice; null
        /// gives 0.
        /// </summary>
        public static long GetTotalFileSize(AddonSoundDownloadList soundDlList)
        {
            if (soundDlList == null) return 0;
            long fileSize = 0;
            foreach (var dl_list in soundDlList.DLList)
            {
                fileSize += GetTotalFileSize(dl_list);
            }
            return fileSize;
        }

        #region voice list decoder
        /// <summary>
        /// Parses a line-based listing: "AssetName:" sets the current asset, "FileSize:" records
        /// that asset's size, "Assets:" opens the file list, and each later "- " line is one file
        /// path under the current asset. Files ending in ".txt" are paired with audio files of the
        /// same base name, and one AddonSoundAssetInfo is returned per asset name.
        /// </summary>
        public static List<AddonSoundAssetInfo> DecodeVoiceList(TextAsset in_voice_list)
        {
            StringBuilder str = new StringBuilder(in_voice_list.ToString());
            string voice_list_data = str.ToString();

            // Splitting on both characters makes each CRLF yield an empty entry; empty entries
            // match no prefix and are skipped.
            string[] spilit_voice_list = voice_list_data.Split('\n', '\r');

            List<Prj.Tuple<string, long>> filesize_list = new List<Prj.Tuple<string, long>>();

            List<TmpSoundInfo> pure_sounds = new List<TmpSoundInfo>();
            List<TmpSoundInfo> lip_sounds = new List<TmpSoundInfo>();

            // The enum values are cached so that folder segments in file paths can be compared
            // against the enum names.
            var category_vals = new List<AddonSoundInfo.SoundCategory>();
            foreach (var value in Enum.GetValues(typeof(AddonSoundInfo.SoundCategory)))
            {
                category_vals.Add((AddonSoundInfo.SoundCategory)value);
            }
            var group_vals = new List<AddonSoundInfo.SoundGroup>();
            foreach (var value in Enum.GetValues(typeof(AddonSoundInfo.SoundGroup)))
            {
                group_vals.Add((AddonSoundInfo.SoundGroup)value);
            }

            // isAssetListBegin is never reset, so once "Assets:" is seen, every "- " line anywhere
            // later in the text belongs to whichever AssetName came most recently.
            bool isAssetListBegin = false;
            string assetName = string.Empty;
            string subpath = string.Empty;
            foreach (string column in spilit_voice_list)
            {
                if (column.StartsWith("AssetName:"))
                {
                    // Spaces are stripped, so "AssetName: sound/bgm/x1" becomes "sound/bgm/x1":
                    // assetName is "x1" and subpath is "sound/bgm".
                    var replaced = column.Replace("AssetName:", string.Empty).Replace(" ", string.Empty);
                    var asset_name_split = replaced.Split('/').ToList();
                    assetName = asset_name_split.Last();

                    subpath = string.Empty;
                    // A name without "/" leaves subpath empty.
                    if (asset_name_split.Count >= 2)
                    {
                        subpath = replaced.Replace(string.Format("/{0}", assetName), string.Empty);
                    }
                }
                else if (column.StartsWith("FileSize:"))
                {
                    var size_string = column.Replace("FileSize:", string.Empty).Replace(" ", string.Empty);
                    long fileSize = 0;
                    // A size is stored against the latest assetName, so FileSize must come after
                    // its AssetName line; an unparseable size is dropped and the asset keeps its
                    // default FileSize.
                    if (long.TryParse(size_string, out fileSize))
                    {
                        filesize_list.Add(TupleUtil.Make(assetName, fileSize));
                    }
                }
                else if (column.StartsWith("Assets:"))
                {
                    isAssetListBegin = true;
                }
                else if (isAssetListBegin)
                {
                    // Inside the file list, lines without the "- " prefix are ignored.
                    if (column.StartsWith("- "))
                    {
                        var asset_path_str = column.Replace("- ", string.Empty);
                        var list = asset_path_str.Split('/').ToList();
                        var fileName = list.Last();
                        // After the file name is removed, only the folder segments remain in list
                        // for the group and category match.
                        list.RemoveAt(list.Count - 1);

                        // A path ending in "/" gives an empty file name and is skipped.
                        if (string.IsNullOrEmpty(fileName)) continue;

                        AddonSoundInfo.SoundGroup soundGroup = AddonSoundInfo.SoundGroup.ANY_GROUP;
                        // Segments must equal an enum name exactly. If several match, the one
                        // latest in enum order wins. With no match the group stays ANY_GROUP; the
                        // category loop below works the same way.
                        foreach (var vals in group_vals)
                        {
                            if (list.Contains(vals.ToString()))
                            {
                                soundGroup = vals;
                            }
                        }

                        AddonSoundInfo.SoundCategory soundCategory = AddonSoundInfo.SoundCategory.ANY_CATEGORY;
                        foreach (var vals in category_vals)
                        {
                            if (list.Contains(vals.ToString()))
                            {
                                soundCategory = vals;
                            }
                        }

                        // The extension check is case-sensitive, so ".TXT" files are treated as
                        // audio.
                        if (System.IO.Path.GetExtension(fileName) == ".txt")
                        {
                            lip_sounds.Add(new TmpSoundInfo(assetName, fileName, soundGroup, soundCategory, subpath));
                        }
                        else
                        {
                            pure_sounds.Add(new TmpSoundInfo(assetName, fileName, soundGroup, soundCategory, subpath));
                        }
                    }
                }
            }

            // Assets are grouped by name. An existing entry is removed and added again at the end,
            // so the list ends up ordered by each asset's last audio file. SubPath and FileSize
            // are taken only when the entry is first created.
            List<AddonSoundAssetInfo> asset_info_list = new List<AddonSoundAssetInfo>();
            foreach (var data in pure_sounds)
            {
                AddonSoundAssetInfo sound_asset_info = asset_info_list.Find(x => x.AssetFileName == data.AssetName);
                if (sound_asset_info == null)
                {
                    sound_asset_info = new AddonSoundAssetInfo();
                    sound_asset_info.AssetFileName = data.AssetName;
                    sound_asset_info.SubPath = data.SubPath;
                    // If no FileSize line matched this asset, FileSize keeps its default.
                    if(filesize_list.Exists(x => x.Item1 == sound_asset_info.AssetFileName))
                    {
                        sound_asset_info.FileSize = filesize_list.Find(x => x.Item1 == sound_asset_info.AssetFileName).Item2;
                    }
                }
                else
                {
                    asset_info_list.Remove(sound_asset_info);
                }

                string lip_file_name = null;

                // Takes the first ".txt" file with the same asset, group, category and base name;
                // folders are not compared. With no match, lip_file_name stays null.
                foreach (var lip_data in lip_sounds)
                {
                    if (lip_data.AssetName != data.AssetName) continue;
                    if (lip_data.Group != data.Group) continue;
                    if (lip_data.Category != data.Category) continue;

                    string extension_removed_path_lip = System.IO.Path.GetFileNameWithoutExtension(lip_data.FileName);
                    string extension_removed_path_pure = System.IO.Path.GetFileNameWithoutExtension(data.FileName);
                    if (extension_removed_path_lip != extension_removed_path_pure) continue;

                    lip_file_name = lip_data.FileName;
                    break;
                }
                sound_asset_info.SoundList.Add(
                    new AddonSoundFileInfo(data.FileName, lip_file_name, data.Group, data.Category));
                asset_info_list.Add(sound_asset_info);
            }
            return asset_info_list;
        }
        #endregion

        /// <summary>
        /// Runs before the first member access, so every lookup sees the full table. The table is
        /// built in a local and assigned at the end.
        /// </summary>
        static AddonSoundUtil()
        {

            Dictionary<AddonSoundInfo.SoundGroup, AddonSoundGroupInfo> sound_group_info_dic
                = new Dictionary<AddonSoundInfo.SoundGroup, AddonSoundGroupInfo>();
            // Dictionary.Add throws on a duplicate key, so each group may be added only once.
            sound_group_info_dic.Add(
                AddonSoundInfo.SoundGroup.CASINO,
                new AddonSoundGroupInfo(
                    CasinoSound.Defines.CACHE_PATH_NAME,
                    CasinoSound.Defines.WEB_PATH_NAME,
                    CasinoSound.Defines.VOICE_LIST_FILE_NAME,
                    MJM.Network.ApplicationServerAPI.SoundListType.CASINO,
                    new TimeoutSettings(
                        new TimeSpan(0, 0, 15), 
                        new TimeSpan(0, 0, 5), 
                        new TimeSpan(0, 0, 15))));
            // COMMENTARY allows 5 minutes (0, 5, 0) for the data download.
            sound_group_info_dic.Add(
                AddonSoundInfo.SoundGroup.COMMENTARY,
                new AddonSoundGroupInfo(
                    CommentVoice.Defines.CACHE_PATH_NAME,
                    CommentVoice.Defines.WEB_PATH_NAME,
                    CommentVoice.Defines.VOICE_LIST_FILE_NAME,
                    MJM.Network.ApplicationServerAPI.SoundListType.COMMENTARY,
                    new TimeoutSettings(
                        new TimeSpan(0, 0, 15), 
                        new TimeSpan(0, 0, 5),
                        new TimeSpan(0, 5, 0))));
            sound_group_info_dic.Add(
                AddonSoundInfo.SoundGroup.BGM_ITEM,
                new AddonSoundGroupInfo(
                    BgmItem.Defines.CACHE_PATH_NAME,
                    BgmItem.Defines.WEB_PATH_NAME,
                    BgmItem.Defines.VOICE_LIST_FILE_NAME,
                    MJM.Network.ApplicationServerAPI.SoundListType.BGM,
                    new TimeoutSettings(
                        new TimeSpan(0, 0, 15), 
                        new TimeSpan(0, 0, 5), 
                        new TimeSpan(0, 5, 0))));
            sound_group_info_dic.Add(
                AddonSoundInfo.SoundGroup.SP_VOICE,
                new AddonSoundGroupInfo(
                    SpVoice.Defines.CACHE_PATH_NAME,
                    SpVoice.Defines.WEB_PATH_NAME,
                    SpVoice.Defines.VOICE_LIST_FILE_NAME,
                    MJM.Network.ApplicationServerAPI.SoundListType.VOICE,
                    new TimeoutSettings(
                        new TimeSpan(0, 0, 15),
                        new TimeSpan(0, 0, 5),
                        new TimeSpan(0, 5, 0))));
            sound_group_info_dic.Add(
                AddonSoundInfo.SoundGroup.PLUS_VOICE,
                new AddonSoundGroupInfo(
                    PlusVoice.Defines.CACHE_PATH_NAME,
                    PlusVoice.Defines.WEB_PATH_NAME,
                    PlusVoice.Defines.VOICE_LIST_FILE_NAME,
                    MJM.Network.ApplicationServerAPI.SoundListType.CHARA_VOICE,
                    new TimeoutSettings(
                        new TimeSpan(0, 0, 15),
                        new TimeSpan(0, 0, 5),
                        new TimeSpan(0, 5, 0))));
            s_sound_group_info_dic = sound_group_info_dic;
        }
        /// <summary>
        /// A scratch record for one "- " line, holding the asset name and subpath that were current
        /// when the line was read.
        /// </summary>
        private class TmpSoundInfo
        {
            public string AssetName;
            public string FileName;
            public AddonSoundInfo.SoundGroup Group;
            public AddonSoundInfo.SoundCategory Category;
            public string SubPath;

            public TmpSoundInfo(string assetName, string fileName,
                AddonSoundInfo.SoundGroup group, AddonSoundInfo.SoundCategory category, string subPath)
            {
                this.AssetName = assetName;
                this.FileName = fileName;
                this.Group = group;
                this.Category = category;
                this.SubPath = subPath;
            }
        }
    }
}
