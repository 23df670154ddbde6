/*
 * Static registry of what is known about each download file list: its entries and a status showing
 * whether its resources still need checking or downloading. Fixed lists are stored per FileListID,
 * filled by Reset, and event addon lists are stored by file name as they appear. A list moves from
 * NeedFileList to NeedResourceCheck when loaded. It then becomes Completed, BgmIsReady or
 * NeedMissingResources when a check result is recorded. Loading an identical list again keeps the
 * current status, which lets the downloader skip completed lists. It also keeps base URLs for
 * event addon lists.
 */
using Config;
using MJM;
using MJM.Delivery;
using MJM.Network;
using static DLFileList.Defines;
using static DLFileList.Validation;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using FileListID = DLFileList.Defines.FileListID;

using LocalStatus = DLFileList.Manager.LocalStatus;

namespace DLFileList
{
	/// <summary>
	/// ダウンロードファイルリスト管理。
	/// </summary>
	public class Manager
	{
        public static bool IsMahjongRecoveryLogin = false;

		/// <summary>
		/// GetLocalStatus, UpdateInformation and SetResourceCheckResult index this directly, so
		/// Reset must have run first or the indexer throws for the missing key.
		/// </summary>
		private static Dictionary<FileListID, LocalInformation> localInformationDic
            = new Dictionary<FileListID, LocalInformation>();

        /// <summary>
        /// Keyed only by file name, so two event list paths with the same file name share one
        /// entry.
        /// </summary>
        private static Dictionary<string, LocalInformation> localInformationDic_Event
            = new Dictionary<string, LocalInformation>();

        /// <summary>
        /// Maps an event list file name to the directory part of its URL.
        /// </summary>
        private static Dictionary<string, string> baseUrlDic_Event
            = new Dictionary<string, string>();//URL

		#region 外部からの声

		/// <summary>
		/// ローカルのダウンロード情報の状況。
		/// </summary>
		public enum LocalStatus
		{
			NeedFileList         = 0, // ファイルリストが確認出来ていない・無い
			NeedResourceCheck    = 1, // 取得したファイルリストに対し、リソースの確認をしていない
			NeedMissingResources = 2, // ファイルリスト記載のリソースのうちいくらか欠けている
			Completed            = 3, // 問題無くリソースが揃っている
            /// <summary>
            /// Recorded instead of Completed for BgmAssets, since BGM downloads may be narrowed to
            /// selected items.
            /// </summary>
            BgmIsReady           = 4, // Bgmリソースに異常な箇所がない
        }

		/// <summary>
		/// 起動時に呼んで欲しい瞬間の声
		/// </summary>
		public static void OnApplicationStart()
		{
            // Statuses live only in memory and start over at every application start.
            Reset();
        }

        public static void Reset()
        {
			// ローカル情報を綺麗さっぱり無にしておく
			localInformationDic.Clear();
			// Cleared first so Add cannot hit a duplicate key; every FileListID value gets an
			// entry starting at NeedFileList.
			foreach(FileListID id in System.Enum.GetValues(typeof(FileListID)))
			{
				localInformationDic.Add(id, new LocalInformation(id));
			}

            localInformationDic_Event.Clear();
            baseUrlDic_Event.Clear();
        }

		/// <summary>
		/// イベントアドオンのファイルリストのBaseURLを保存する
		/// </summary>
		public static void PreserveEventDLFileListURL(string addonUrl)
		{
			// Only the last path segment is the key, so a later URL with the same file name
			// replaces the earlier base URL.
			string key = System.IO.Path.GetFileName(addonUrl);
			string val = Util.GetWebDirectoryName(addonUrl);

			string tmp;
            if (baseUrlDic_Event.TryGetValue(key, out tmp))
			{
                baseUrlDic_Event[key] = val;
            }
			else
			{
                baseUrlDic_Event.Add(key, val);
            }
		}

        public static bool TryGetPreservedEventDLFileListURL(string fileListPath, out string addonUrl)
        {
            // The lookup uses the file name of a local path, so the local list path only needs the
            // same file name as the saved URL.
            string key = System.IO.Path.GetFileName(fileListPath);
            return baseUrlDic_Event.TryGetValue(key, out addonUrl);
        }

        /// <summary>
        /// イベントアドオン用
        /// 指定したファイルリストの状態を返します。
        /// </summary>
        public static LocalStatus GetLocalStatus_Event(string fileListPath)
        {
            string key = System.IO.Path.GetFileName(fileListPath);

            LocalInformation localInfo;
            // An event list never loaded reports NeedFileList without creating an entry.
            if ( !localInformationDic_Event.TryGetValue(key, out localInfo) )
            {
                return LocalStatus.NeedFileList;
            }

            return localInfo.Status;
        }

        /// <summary>
        /// イベントアドオン用
        /// ファイルからロードしたファイルリストの情報を新しくする
        /// </summary>
        /// <param name="fileListPath">読み込んだファイルパス</param>
        /// <param name="new_list">新規のリスト</param>
        public static void UpdateInformation_Event(string fileListPath, List<DLFileInformation> new_list)
        {
            // キー項目ファイル名はファイルリストPath
            string key = System.IO.Path.GetFileName(fileListPath);

            LocalInformation localInfo;
            // The entry is created on first update with NeedFileList, so the inner update always
            // copies the new list into it.
            if ( !localInformationDic_Event.TryGetValue(key, out localInfo) )
            {
                // ローカル情報が無いから作りましょう
                localInfo = new LocalInformation(FileListID.EventAddon);
                localInformationDic_Event.Add(key, localInfo);
            }

            updateInformationInner(localInfo, new_list, key);
        }

        /// <summary>
        /// イベントアドオン用
        /// ファイルリストに記載のリソースをローカル上で確認した結果を通知
        /// </summary>
        /// <param name="fileListPath">読み込んだファイルパス</param>
        /// <param name="is_completed">trueなら、問題無し</param>
        public static void SetResourceCheckResult_Event(string fileListPath, bool is_completed)
        {
            // キー項目ファイル名はファイルリストPath
            string key = System.IO.Path.GetFileName(fileListPath);

            LocalInformation localInfo;
            // A result for an event list that was never loaded is ignored rather than creating an
            // entry.
            if ( !localInformationDic_Event.TryGetValue(key, out localInfo) || localInfo == null )
            {
                return;
            }

            localInfo.Status = is_completed ? LocalStatus.Completed : LocalStatus.NeedMissingResources;
        }

		/// <summary>
		/// 指定したファイルリストの状態を返します。
		/// </summary>
		public static LocalStatus GetLocalStatus(FileListID id)
		{
			LocalInformation localInfo = localInformationDic[id];
			if ( localInfo == null )
			{
				return LocalStatus.NeedFileList;
			}
			return localInfo.Status;
		}

		/// <summary>
		/// ファイルからロードしたファイルリストの情報を新しくする
		/// <para>新しいファイルリストと比較し、まったく同じことが確認できたらスルー。異なる箇所があれば反映させます。</para>
		/// </summary>
		/// <param name="id">ファイルリストの種類</param>
		/// <param name="new_list">新規のリスト</param>
		public static void UpdateInformation(FileListID id, List<DLFileInformation> new_list)
		{
			LocalInformation localInfo = localInformationDic[id];
			if ( localInfo == null )
			{
				Util.WriteLogAndAddPlayLog(string.Format("ERR: UpdateInformation: info is empty. {0}", id));
				return;
			}

            updateInformationInner(localInfo, new_list, id.ToString());
		}

		/// <summary>
		/// ファイルリストに記載のリソースをローカル上で確認した結果を通知
		/// </summary>
		/// <param name="id">ファイルリストの種類</param>
		/// <param name="is_completed">trueなら、問題無し</param>
		public static void SetResourceCheckResult(FileListID id, bool is_completed)
		{
			LocalInformation localInfo = localInformationDic[id];
			if ( localInfo == null )
			{
				Util.WriteLogAndAddPlayLog(string.Format("ERR: SetResourceCheckResult: info is empty. {0}", id));
				return;
			}

			// For example a successful BgmAssets check stores BgmIsReady, while any other list
			// stores Completed.
			LocalStatus completedStatus = id == FileListID.BgmAssets
                                            ? LocalStatus.BgmIsReady
                                            : LocalStatus.Completed;
			localInfo.Status = is_completed ? completedStatus : LocalStatus.NeedMissingResources;
		}
        #endregion //外部の声

        #region 舞台裏

        /// <summary>
        /// The new list replaces the old one and the status resets to NeedResourceCheck when no
        /// list is known yet, resources were missing, the count differs, or any position differs.
        /// Example: a Completed list of 10 entries reloaded with the same 10 entries in the same
        /// order stays Completed. The same entries in another order, or with one changed, go back
        /// to NeedResourceCheck.
        /// </summary>
        private static void updateInformationInner(LocalInformation local_info, List<DLFileInformation> new_list, string info_name)
        {
            //情報なしなら全コピー
            if (local_info.Status == LocalStatus.NeedFileList)
            {
                local_info.InformationList = new_list;
                local_info.Status = LocalStatus.NeedResourceCheck;
                return;
            }
            // リソース不足なら全コピー
            if (local_info.Status == LocalStatus.NeedMissingResources)
            {
                local_info.InformationList = new_list;
                local_info.Status = LocalStatus.NeedResourceCheck;
                return;
            }

            // 要素数が異なるなら全コピー
            if (local_info.InformationList.Count != new_list.Count)
            {
                local_info.InformationList = new_list;
                local_info.Status = LocalStatus.NeedResourceCheck;
                return;
            }

            // 要素数が同じなら連番のファイルが同じかチェック。
            bool isSame = true;
            // Pairs each current entry with the new entry at the same index, so the comparison is
            // by position.
            foreach (var p in local_info.InformationList.Select((v, i) => new { v, i }))
            {
                DLFileInformation newInfo = new_list[p.i];
                DLFileInformation currentInfo = p.v;

                if (!newInfo.CompareTo(currentInfo))
                {
                    isSame = false;
                    break;
                }
            }

            if (!isSame)
            {
                // 違ってた
                local_info.InformationList = new_list;
                local_info.Status = LocalStatus.NeedResourceCheck;
            }
        }

        // ロードしたファイルリスト情報
        private class LocalInformation
        {
            /// <summary>
            /// Starts at NeedFileList with an empty list, which makes the first update copy the
            /// loaded list.
            /// </summary>
            public readonly FileListID   ListID;
            public LocalStatus           Status; // 状態
            public List<DLFileInformation> InformationList; // ファイルリスト

            public LocalInformation(FileListID listID)
            {
                ListID = listID;
                Status = LocalStatus.NeedFileList;
                InformationList = new List<DLFileInformation>();
            }
        }
        #endregion //舞台裏
    }
}
