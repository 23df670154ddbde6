/*
 * Static helpers start global coroutines that download, load or query BGM asset bundles by item
 * id. Each coroutine keeps a disposable downloader or loader alive in a using block, polls a
 * status flag every step, and then either reports through an optional callback or hands the
 * callback to the loader. BgmSetList holds one song id per BgmKind, with 0 marking an empty slot.
 * BgmSetListManager keeps an ordered list of these set lists, addressed by set list id, and merges
 * their ids without duplicates. getKyokuToSetListID turns a round wind and round number into a set
 * list index.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sound
{
    /// <summary>
    /// BGM関連apiまとめ
    /// </summary>
    public static class BgmItemUtil
    {
        /// <summary>
        /// BGM用のファイル名の候補を指定する構造体を作成する
        /// </summary>
        public static AddonSoundDefines.MatchPatternOrder CreateVoiceFileMatchPatternOrder(uint item_id)
        {
            // The pattern is the asset prefix followed by the id in decimal, so item 12 gives the
            // prefix plus "12". ExactMatch means only a file with exactly that name is a
            // candidate.
            string pattern = string.Format("{0}{1}", Sound.BgmItem.Defines.ASSET_NAME_PREFIX, item_id);
            return new AddonSoundDefines.MatchPatternOrder(AddonSoundDefines.MatchPatternCheckType.ExactMatch, pattern);
        }

        /// <summary>
        /// BGM音源ファイル（バンドル）の DL をリクエストする。
        /// ただしサーバから来たレスポンスの判定等は一切行わない。
        /// </summary>
        public static void RequestDownloadBgm(uint in_item_id, Action<BgmItemDownloadEndArgs> in_action_on_download_end = null)
        {
            // Returns at once. The download runs in the coroutine, so the callback fires on a
            // later step, not before this call returns.
            GlobalSceneManager.StartGlobalCoroutine(DownloadBgm(in_item_id, in_action_on_download_end));
        }

        static IEnumerator DownloadBgm(uint in_item_id, Action<BgmItemDownloadEndArgs> in_action_on_download_end)
        {
            // The using block disposes the downloader only after the callback has run, so IsError
            // is read while the downloader is still alive.
            using (var downloader = new BgmItemDownloader(AddonSoundDownloader.Usage.DEFAULT))
            {
                downloader.DownloadToDLResources(in_item_id);

                // Yields once per coroutine step until the downloader clears IsLoading.
                while (downloader.IsLoading)
                    yield return null;

                // The callback is optional; with null, nothing reports the outcome.
                if (in_action_on_download_end != null)
                    in_action_on_download_end(new BgmItemDownloadEndArgs(downloader.IsError));
            }
        }

        /// <summary>
        /// BGM音源ファイル（バンドル）の DL をリクエストする。
        /// 通信エラー並びにサーバからのエラーレスポンスが発生した場合、ダイアログを表示する。
        /// </summary>
        public static void RequestDownloadBgmWithDialog(
            BgmItemAssetBundleDownloader.DialogueMode in_mode,
            List<uint> in_item_id_list,
            Action<BgmItemDownloadEndArgs> in_action_on_download_end = null)
        {
            GlobalSceneManager.StartGlobalCoroutine(DownloadBgmWithDialog(in_mode, in_item_id_list, in_action_on_download_end));
        }

        static IEnumerator DownloadBgmWithDialog(
            BgmItemAssetBundleDownloader.DialogueMode in_mode,
            List<uint> in_item_id_list,
            Action<BgmItemDownloadEndArgs> in_action_on_download_end)
        {
            // One request covers every id in the list and targets the BGM asset file list, so all
            // items share a single download pass.
            var req_list = new List<DLFileList.DLFileListResourceDownloader.ReqArgs>()
            {
                new DLFileList.DLFileListResourceDownloader.ReqArgs(
                    DLFileList.Defines.FileListID.BgmAssets,
                    DLFileList.Util.GetAssetDLFileListFullPath(DLFileList.DLFileListReceiver.AssetFileListType.Bgm),
                    MJM.Delivery.FileType.Addon,
                    in_item_id_list),
            };

            // The dialog setting is built for the same BgmAssets file list id as the request
            // above.
            var dialog_setting = DLFileList.Util.CreateDLFileListResourceDownloaderDialogSetting(DLFileList.Defines.FileListID.BgmAssets);

            using (var downloader = new DLFileList.DLFileListResourceDownloader(req_list, dialog_setting))
            {
                while (!downloader.IsFinished)
                    yield return null;

                if (in_action_on_download_end != null)
                    in_action_on_download_end(new BgmItemDownloadEndArgs(!downloader.IsTaskEnd));
            }
        }

        /// <summary>
        /// BGMを読み込みをリクエストする。
        /// </summary>
        public static void RequestLoadBgm(uint in_item_id, Action<AddonSoundLoadEndArgs> in_action_on_load_end = null)
        {
            GlobalSceneManager.StartGlobalCoroutine(LoadBgm(in_item_id, in_action_on_load_end));
        }

        static IEnumerator LoadBgm(uint in_item_id, Action<AddonSoundLoadEndArgs> in_action_on_load_end)
        {
            using (var loader = new BgmItemLoader())
            {
                // The loader receives the callback itself. This coroutine only keeps the loader
                // alive until IsLoading clears and then disposes it.
                loader.LoadFromDLResources(in_item_id, in_action_on_load_end);

                while (loader.IsLoading)
                    yield return null;
            }
        }

        /// <summary>
        /// 指定のセットリストのBGMの再生をリクエストする
        /// </summary>
        /// <param name="in_setlist_id">セットリストID</param>
        public static bool RequestItemBgm(uint in_setlist_id, BgmKind in_kind, float in_delay = 0)
        {
            // Delegates to SoundManager and returns its result unchanged.
            return SoundManager.requestSetListBgm(in_setlist_id, in_kind, in_delay);
        }

        /// <summary>
        /// 指定のBGMの読み込み状態を取得する
        /// </summary>
        /// <param name="in_item_id">楽曲ID</param>
        public static AddonSoundLoader.ReadyStatus GetLoadingReadyStatus(uint in_item_id)
        {
            // A fresh loader is created only for this query and disposed right after. The status
            // is looked up under the BGM category with the same exact-match pattern used to name
            // the file.
            using (var loader = new BgmItemLoader())
                return loader.GetLoadingReadyStatus(AddonSoundInfo.SoundCategory.BGM, CreateVoiceFileMatchPatternOrder(in_item_id));
        }

        public static string GetBgmUniqueName(string in_filename)
        {
            // Removes every occurrence of the prefix and of the asset bundle suffix. For example,
            // prefix + "12" + suffix yields "12". An occurrence in the middle of the name is
            // removed too.
            return in_filename.Replace(Sound.BgmItem.Defines.ASSET_NAME_PREFIX, string.Empty).Replace(MJM.AssetBundleUtil.Functions.GetAssetBundleSuffix(), string.Empty);
        }
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// 曲名セットリスト
    /// </summary>
    //-------------------------------------------------------------------------
    public class BgmSetList
    {
        //! 曲ID、0が空きSLOT
        private uint[] m_item_id = new uint[2];

        //-------------------------------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        //-------------------------------------------------------------------------
        public BgmSetList()
        {
            // The array holds two slots indexed by (int)BgmKind, so a kind whose value is outside
            // 0 to 1 throws in setItemID and getItemID. This loop marks both slots empty.
            for (int i = 0; i < m_item_id.Length; ++i)
            {
                m_item_id[i] = 0;
            }
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// 楽曲IDをセットする
        /// </summary>
        //-------------------------------------------------------------------------
        public void setItemID(BgmKind in_kind, uint in_id)
        {
            m_item_id[(int)in_kind] = in_id;
        }


        //-------------------------------------------------------------------------
        /// <summary>
        ///	楽曲IDを取得する
        /// </summary>
        //-------------------------------------------------------------------------
        public uint getItemID(BgmKind in_kind)
        {
            return this.m_item_id[(int)in_kind];
        }


        //-------------------------------------------------------------------------
        /// <summary>
        ///	楽曲IDのリストを取得する 
        /// </summary>
        //-------------------------------------------------------------------------
        public List<uint> getAllItemID()
        {
            List<uint> list = new List<uint>();
            foreach (uint item_id in this.m_item_id)
            {
                // Zero is an empty slot and is never returned.
                if (item_id == 0)
                {
                    continue;
                }

                // Duplicates are dropped while first-seen order is kept. For example, slots {5,5}
                // give [5] and {0,7} give [7].
                if (!list.Contains(item_id))
                {
                    list.Add(item_id);
                }
            }

            return list;
        }
    }

    /// <summary>
    /// BGMセットリストを管理するマネージャ
    /// </summary>
    public class BgmSetListManager
    {
        public const int MAX_EQUIP_BGM_NUM = 8;

        //! BGMの構成のリスト
        List<BgmSetList> m_setlist = new List<BgmSetList>();

        public BgmSetListManager()
        {
            // After construction or reset there is exactly one empty set list, so set list id 0 is
            // valid from the start.
            resetAllSetList();
        }

        /// <summary>
        ///	全てのセットリストをリセットする
        /// </summary>
        public void resetAllSetList()
        {
            m_setlist.Clear();
            m_setlist.Add(new BgmSetList());
        }

        /// <summary>
        /// 	全てのセットリストをアップデートする
        /// </summary>
        public void overwriteSetList(BgmSetList[] in_new_setlist)
        {
            // Null or empty input is ignored and the current set lists are kept. This path
            // therefore never leaves the manager with zero set lists.
            if (in_new_setlist == null || in_new_setlist.Length < 1)
            {
                return;
            }

            this.m_setlist.Clear();
            foreach (var setlist in in_new_setlist)
            {
                // The given set list objects are stored as they are, so later changes to them
                // through other references show up here.
                this.m_setlist.Add(setlist);
            }
        }


        //-------------------------------------------------------------------------
        /// <summary>
        /// セットリストのIDを指定してセットする
        /// </summary>
        public void setItemID(uint in_setlist_id, BgmKind in_kind, uint in_item_id)
        {
            // An out-of-range set list id is silently ignored.
            if (in_setlist_id >= this.m_setlist.Count)
            {
                return;
            }

            this.m_setlist[(int)in_setlist_id].setItemID(in_kind, in_item_id);
        }


        //-------------------------------------------------------------------------
        /// <summary>
        /// in_setlist_id番目のセットリストのアイテムIDを取得する
        /// </summary>
        //-------------------------------------------------------------------------
        public uint getItemID(uint in_setlist_id, BgmKind in_kind)
        {
            if (in_setlist_id >= this.m_setlist.Count)
            {
                // An out-of-range set list id reads as 0, the same value as an empty slot.
                return 0;
            }

            return this.m_setlist[(int)in_setlist_id].getItemID(in_kind);
        }


        //-------------------------------------------------------------------------
        /// <summary>
        /// セットしているアイテムIDを取得する
        /// </summary>
        //-------------------------------------------------------------------------
        public List<uint> getAllItemIDList()
        {
            List<uint> work_list_all = new List<uint>();
            List<uint> work_list_uniq = new List<uint>();

            foreach (var setlist in this.m_setlist)
            {
                work_list_all.AddRange(setlist.getAllItemID());
            }

            // Merges across set lists in list order and keeps the first occurrence. For example,
            // set lists {3,0} and {3,4} give [3,4].
            foreach (uint id in work_list_all)
            {
                if (!work_list_uniq.Contains(id))
                {
                    work_list_uniq.Add(id);
                }
            }

            return work_list_uniq;
        }

        /// <summary>
        /// 場（東1局～南4局）で使用する楽曲設定のIDを取得する。
        /// </summary>
        public static uint getKyokuToSetListID(NORLATEC.MahjongDefine.Kaze in_baKaze, int in_kyoku)
        {
            // Index is the wind value times 4 plus the round number. For example, wind value 1 and
            // round 2 give 6. An index past the stored set lists makes getItemID return 0. A
            // negative sum wraps to a large uint, which fails the same bounds check.
            return (uint)((int)in_baKaze * 4 + in_kyoku);
        }
    }
}
