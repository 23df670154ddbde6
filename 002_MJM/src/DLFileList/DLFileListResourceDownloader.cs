/*
 * Takes a set of file list requests and makes sure the resources they describe are present
 * locally. Each list is loaded with DLFileListLoader, its entries are filtered, and lists that
 * Manager already reports as Completed are skipped. Missing or damaged files are found with a
 * quick check, and the user may be asked to confirm the total size. Addons are then fetched with
 * AddonFileFetcher and asset bundles one at a time, behind a progress dialog without buttons.
 * Downloaded entries get a full check, the outcome of each request is recorded in Manager, errors
 * are shown, header lists are copied and memory is collected. Callers poll IsFinished and call
 * Dispose, which also restores the screen sleep setting.
 */
using Config;
using Global;
using static Global.MemoryUtil;
using MJM;
using MJM.Delivery;
using MJM.SystemUI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using FileListID = DLFileList.Defines.FileListID;
using LocalStatus = DLFileList.Manager.LocalStatus;

namespace DLFileList
{
    /// <summary>
    /// 渡されたファイルリストの内容を元に、不足しているリソースをダウンロードを試みる
    /// </summary>
    public class DLFileListResourceDownloader : IDisposable
    {
		#region 公開メンバ

		/// <summary>
		/// BgmItemIdList is only consulted for BgmAssets lists; the constructor without it supplies
		/// an empty list, and the one without isErrorAllowed treats errors as not allowed.
		/// </summary>
		public class ReqArgs
		{
			public readonly FileListID ListID;
			public readonly string     Path;
			public readonly MJM.Delivery.FileType FileType;
            public readonly bool IsErrorAllowed;

            /// <summary>
            /// Unlike the other fields this one is not readonly, so it can be replaced after
            /// construction.
            /// </summary>
            public List<uint> BgmItemIdList;

            public ReqArgs(FileListID id, string path, MJM.Delivery.FileType fileType, bool isErrorAllowed, List<uint> bgmItemIdList)
            {
                ListID          = id;
                Path            = path;
                FileType        = fileType;
                IsErrorAllowed = isErrorAllowed;
                BgmItemIdList   = bgmItemIdList;
            }
            public ReqArgs(FileListID id, string path, MJM.Delivery.FileType fileType, List<uint> bgmItemIdList)
            {
                ListID          = id;
                Path            = path;
                FileType        = fileType;
                IsErrorAllowed  = false;
                BgmItemIdList   = bgmItemIdList;
            }

            public ReqArgs(FileListID id, string path, MJM.Delivery.FileType fileType, bool isErrorAllowed)
            {
                ListID          = id;
                Path            = path;
                FileType        = fileType;
                IsErrorAllowed  = isErrorAllowed;
                BgmItemIdList   = new List<uint>();
            }
        }

        /// <summary>
        /// Settings for the confirmation dialog: pressing NoButton cancels and calls NoAction, any
        /// other button calls YesAction and continues. CancelMessage, when not empty, is shown
        /// after a cancel. Passing null skips the dialog and downloads without asking.
        /// </summary>
        public class DialogSetting
        {
            public readonly string                Message;
            public readonly MessageDialog.ButtonType YesButton;
            public readonly MessageDialog.ButtonType NoButton;
            public readonly System.Action             YesAction;
            public readonly System.Action             NoAction;
            public readonly string                 CancelMessage;

            public DialogSetting(string message, MessageDialog.ButtonType yesButton, MessageDialog.ButtonType noButton, Action yesAction, Action noAction, string cancelMessage)
            {
                this.Message      = message;
                this.YesButton    = yesButton;
                this.NoButton     = noButton;
                this.YesAction    = yesAction;
                this.NoAction     = noAction;
                this.CancelMessage= cancelMessage;
            }
        }

        /// <summary>
        /// The work starts at once. req_list is kept by reference and read again after downloading,
        /// so it should stay unchanged until the task ends.
        /// </summary>
        public DLFileListResourceDownloader(List<ReqArgs> req_list, DialogSetting dialogSetting)
        {
            reqList = req_list;
            ArgDialogSettings = dialogSetting;
            m_dl_task = CoroutineBeh.StartCoroutine(dlTask());
        }

        /// <summary>
        /// ダウンロードタスクが終了したか
        /// <para>trueなら、ダウンロードタスクは終了</para>
        /// </summary>
        public bool IsTaskEnd { get; private set; }
        /// <summary>
        /// ファイルが足りない等、タスクが失敗した
        /// </summary>
        public bool IsError { get; private set; }
        /// <summary>
        /// ユーザーがキャンセルした
        /// ダウンロードしないでおく
        /// </summary>
        public bool IsCancelled { get; private set; }
        /// <summary>
        /// 処理が終了したか
        /// </summary>
        public bool IsFinished { get { return IsTaskEnd | IsError | IsCancelled; } }

		/// <summary>
		/// 処理を中断
		/// </summary>
		public void Dispose()
		{
            // Stopping the coroutine here can leave dialogs and BusyAuth scopes open, since the
            // coroutine is not resumed.
            if (m_dl_task != null)
            {
                CoroutineBeh.StopCoroutine(m_dl_task);
                m_dl_task = null;
            }

            // NeverSleep設定を解除
            if ( isNeverSleepSet )
            {
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
                isNeverSleepSet = false;
            }
		}
		#endregion //公開メンバ

		#region 舞台裏

        private bool isNeverSleepSet;                  // NeverSleepを設定したか
        private List<ReqArgs> reqList;                 // リクエスト一覧
        private DialogSetting ArgDialogSettings;       // 確認ダイアログ設定
        private Coroutine m_dl_task;                   // ダウンロードタスク

        /// <summary>
        /// ダウンロードタスク
        /// </summary>
        /// <returns></returns>
        private IEnumerator dlTask()
        {
            // Holds the valid entries of every list that loaded, including lists skipped as
            // Completed and BGM entries before filtering, for the header list copy at the end.
            List<DLFileInformation> all_information_list = new List<DLFileInformation>();  // ファイルリストに記載があった要素全部（最後にローカルファイルを書き出すのに利用）

            List<Validation.ValidatedDLFileInfo> invalid_list = new List<Validation.ValidatedDLFileInfo>();    // チェックサムが異なる、ファイルが無い、ファイルに異常がある等の項目
            // Sum of all entries needing download, addons and assets together; it is the
            // denominator for every progress value shown.
            long invalid_items_filesize = 0;    // ダウンロードする必要がある項目の合計サイズ

            MJM.Delivery.DownloadList dl_addons_list = new MJM.Delivery.DownloadList();    // ダウンロードするアドオン
            long                      dl_addons_filesize = 0;   // アドオンの合計ディスクサイズ

            // Each tuple is URL, local full path and file size.
            List<Prj.Tuple<string, string, long>> dl_assets_list = new List<Prj.Tuple<string, string, long>>();   // ダウンロードするアセット
            long                      dl_assets_filesize = 0;   // アセットの合計ファイルサイズ

            bool isError = false;   // エラー発生したので続行出来ない
            string errorMessage = string.Empty;    // ダウンロードエラーメッセージ
            // Requests whose list file could not be read; they are skipped when results are
            // recorded, so their Manager status is left unchanged.
            List<ReqArgs> ignoredReqList = new List<ReqArgs>();   // データ不備で使わないでいることとしたリクエスト項目

            // ファイルリスト情報を揃える。
            using (new BusyAuth("FileListResourceDownloader(load FileList)", true))
            {
                List<DLFileInformation> validate_list = new List<DLFileInformation>();    // 不足チェックする対象のリスト

                #region ファイルリスト読みだし
                foreach (ReqArgs req in reqList)
                {
                    DLFileListLoader.ReqArgs loader_args = new DLFileListLoader.ReqArgs(req.ListID, req.Path, req.FileType, req.IsErrorAllowed);
                    // The loader is disposed when the using ends, after the loop has waited for it
                    // to finish.
                    using (DLFileListLoader list_loader = new DLFileListLoader(loader_args))
                    {
                        while (!list_loader.IsFinished)
                        {
                            yield return null;
                        }

                        // A missing list file is skipped when the request tolerates errors;
                        // otherwise it ends list loading for all remaining requests and marks the
                        // task as failed.
                        if (list_loader.IsError)
                        {
                            ignoredReqList.Add(req);

                            if (!req.IsErrorAllowed)
                            {
                                isError = list_loader.IsError;
                                errorMessage = MjWords.ERROR_LOADING_DLFILELIST;
                                break;
                            }

                            continue;
                        }

                        var infoList = list_loader.LoadedInfoList;
                        
                        List<DLFileInformation> validInfoList = new List<DLFileInformation>();
                        // The loaded entries are converted again here. Invalid ones are dropped
                        // silently when errors are allowed; otherwise the first one aborts
                        // loading.
                        var informationList = Util.CreateDLFileInformationList(req.ListID, req.IsErrorAllowed, infoList);
                        bool hasError = false;
                        foreach ( var info in informationList )
                        {
                            if ( info.IsValid )
                            {
                                validInfoList.Add(info);
                            }
                            else
                            {
                                if ( !req.IsErrorAllowed )
                                {
                                    Util.WriteLogAndAddPlayLog("DLFileListResourceDownloader: info error. " + req.Path);
                                    hasError = true;
                                    break;
                                }
                            }
                        }

                        if (hasError)
                        {
                            isError = true;
                            errorMessage = MjWords.ERROR_LOADING_DLFILELIST;
                            break;
                        }

                        // ファイルリストの要素を忘れないでおく
                        all_information_list.AddRange(validInfoList);

                        // ローカルでチェックしなくてOKならスルー
                        LocalStatus eventLocalstatus;
                        // In C# a continue inside a switch applies to the enclosing foreach, so a
                        // Completed list moves straight to the next request without being checked.
                        // Manager stores BgmIsReady rather than Completed for BGM lists, so they
                        // are checked each time.
                        LocalStatus localstatus;
                        if (req.ListID == FileListID.EventAddon)
                        {
                            eventLocalstatus = Manager.GetLocalStatus_Event(req.Path);
                            switch ( eventLocalstatus )
                            {
                                case LocalStatus.Completed:
                                    continue; //次へ
                            }
                        }
                        else
                        {
                            localstatus = Manager.GetLocalStatus(req.ListID);
                            switch (localstatus)
                            {
                                case LocalStatus.Completed:
                                    continue; //次へ
                            }
                        }

                        // The BGM filter is applied after the full list was added to
                        // all_information_list, so only the download check is narrowed.
                        if (req.ListID == FileListID.BgmAssets)
                        {
                            // BGMなら、再生させるBGMに該当するリソースのみ絞り込み
                            validInfoList = Util.ListupDownloadBgmInformation(validInfoList, req.BgmItemIdList);
                        }

                        validate_list.AddRange(validInfoList);   // 不足チェックする対象
                    }
                }
                #endregion //ファイルリスト読みだし

                if (!isError)
                {
                    // SkipCrcCheck keeps this pass cheap; checksums are fully verified only after
                    // downloading.
                    List<Validation.ValidatedDLFileInfo> all_validateInfo = Validation.ValidateLocalFiles(Validation.CheckLevel.SkipCrcCheck, validate_list);

                    // エラーのあるもの以外はスルー
                    foreach (var validInfo in all_validateInfo)
                    {
                        switch (validInfo.Status)
                        {
                            case Validation.ValidateStatus.CheckSumError:
                            case Validation.ValidateStatus.NotFound:
                            case Validation.ValidateStatus.HeaderIsLost:
                                invalid_list.Add(validInfo);

                                long fileSize = validInfo.Info.Data.FileSize;
                                invalid_items_filesize += fileSize;

                                DLFileInformation info = validInfo.Info;
                                // Only Addon and AssetBundle entries are queued for download, but
                                // every invalid entry is counted in invalid_list and in the total
                                // size.
                                if (validInfo.Info.ContentType == DLFileInformation.Content.Addon)
                                {
                                    dl_addons_list.AddAddonDownloadFile(new DownloadFileData(info.LocalFileName, info.URL, info.Data.FileType, info.Data.FileSize));
                                    dl_addons_filesize += fileSize;
                                }
                                if (validInfo.Info.ContentType == DLFileInformation.Content.AssetBundle)
                                {
                                    dl_assets_list.Add( Prj.TupleUtil.Make<string, string, long>(info.URL, info.LocalFullPath, info.Data.FileSize) );
                                    dl_assets_filesize += fileSize;
                                }
                                break;
                            case Validation.ValidateStatus.Ok:
                                break;
                        }
                    }
                }
            }

            // 足りないものがあるかチェック
            if ( !isError && invalid_list.Count > 0 ) // すでに取得失敗情報を得ていて失敗した場合はスルー
            {
                bool isCancelled = false;
                DialogSetting setting = ArgDialogSettings;
                if (setting != null)
                {
                    bool isWaiting = true;
                    // The Wi-Fi note is added only when Util.IsDispWifiMessage approves the total
                    // size.
                    string wifi_message = Util.IsDispWifiMessage(invalid_items_filesize) ? "\n\n(Wi-Fi環境でのダウンロードを推奨します)" : string.Empty;
                    using (var dialog = new Menu.MessageDialog_IgnoreBackKey
                                       (string.Format("{0}\n（合計 {1}）{2}"
                                                          , setting.Message
                                                          , Util.GetViewSizeStr(invalid_items_filesize)
                                                          , wifi_message)
                                                          , setting.YesButton
                                                          , setting.NoButton))
                    {
                        dialog.OnPush.AddEventListener((btn) =>
                        {
                            // Only NoButton counts as cancel; any other button pressed is treated
                            // as agreement.
                            if (btn == setting.NoButton)
                            {
                                isCancelled = true;

                                if (setting.NoAction != null)
                                {
                                    setting.NoAction();
                                }
                            }
                            else
                            {
                                if (setting.YesAction != null)
                                {
                                    setting.YesAction();
                                }
                            }

                            isWaiting  = false;
                        });

                        while ( isWaiting )
                        {
                            yield return new WaitForEndOfFrame();
                        }
                    }
                }

                if (isCancelled)
                {
                    // isCancelled can only be true when the settings were not null, so reading
                    // them again here is guarded.
                    string message = this.ArgDialogSettings.CancelMessage;
                    if ( !string.IsNullOrEmpty(message) )
                    {
                        bool isWaiting = true;
                        using ( var dialog = new Menu.MessageDialog_IgnoreBackKey(message, MessageDialog.ButtonType.OK) )
                        {
                            dialog.OnPush.AddEventListener((btn) =>
                            {
                                isWaiting = false;
                            });

                            while ( isWaiting )
                            {
                                yield return new WaitForEndOfFrame();
                            }
                        }
                    }
                    
                    // やめた
                    IsCancelled = true;
                    m_dl_task = null;
                    yield break;
                }
                
                // NeverSleep設定
                isNeverSleepSet = false;
                // Only switched when not already NeverSleep, and isNeverSleepSet records that so
                // Dispose restores only its own change.
                if ( Screen.sleepTimeout != SleepTimeout.NeverSleep )
                {
                    isNeverSleepSet = true;
                    Screen.sleepTimeout = SleepTimeout.NeverSleep;
                }

                // ダウンロード実行！
                int num_of_addons = dl_addons_list.GetDownloadFiles().Length;
                // For example 3 addons and 2 asset bundles give a total count of 5 for the
                // progress text.
                int total_count = num_of_addons + dl_assets_list.Count;
                long progress_filesize = 0;
                // With zero buttons the user cannot close this dialog; it closes when the using
                // block ends after both download phases.
                using (var dialog = new Menu.MessageDialog_IgnoreBackKey(Util.CreateMessage(), new MessageDialog.ButtonType[0]))   // ボタンを表示しないためのボタン数「０」
                {
                    if (num_of_addons > 0)
                    {
                        MJM.Delivery.AddonFileFetcher fetcher = new MJM.Delivery.AddonFileFetcher(dl_addons_list, true, true);
                        int dl_addons_list_count = dl_addons_list.GetDownloadFiles().Length;
                        using (new BusyAuth("FileListResourceDownloader(Addons)", true))
                        {
                            while (fetcher.IsBusy)
                            {
                                // Addon progress is bytes fetched over the whole missing size, for
                                // example 30 MB of 120 MB gives 0.25; a zero total shows 0 instead
                                // of dividing by zero.
                                float progress = (invalid_items_filesize == 0) ? 0f : ((float)fetcher.DownloadedSize / (float)invalid_items_filesize);
                                string message = Util.CreateMessage(total_count, fetcher.DownloadingCount, progress, true);
                                if (dialog.Message != message)
                                {
                                    dialog.Message = message;
                                }

                                // The first error message ends addon polling, and the isError flag
                                // then also skips the asset phase.
                                if (fetcher.ErrorMessage != null)
                                {
                                    isError = true;
                                    errorMessage = fetcher.ErrorMessage;
                                    Util.WriteLogAndAddPlayLog("ERR: DLFileListResourceDownloader: failed to download addon.");
                                    break;
                                }

                                yield return new WaitForEndOfFrame();
                            }
                        }
                    }

                    if (!isError && dl_assets_list.Count > 0)
                    {
                        // Asset progress starts after the addon bytes, which are assumed complete
                        // because this phase runs only when no addon error occurred.
                        progress_filesize += dl_addons_filesize;
                        using (new BusyAuth("FileListResourceDownloader(Assets)", true))
                        {
                            int count = 0;
                            foreach(var dl_assets in dl_assets_list)
                            {
                                string url = dl_assets.Item1;
                                string local_fullpath = dl_assets.Item2;
                                long filesize = dl_assets.Item3;

                                using (var downloader = new MJM.AssetBundleUtil.AssetBundleDownloader())
                                {
                                    string web_filename = System.IO.Path.GetFileName(url);
                                    string web_path = Util.GetWebDirectoryName(url);
                                    string local_filename = System.IO.Path.GetFileName(local_fullpath);
                                    string local_path  = System.IO.Path.GetDirectoryName(local_fullpath);
                                    // Each asset is split into file name and directory on both the
                                    // web and local sides, with a 15 second timeout.
                                    downloader.StartDownload(web_filename, web_path, local_filename, local_path, new TimeSpan(0, 0, 15));
                                    // Incremented before waiting, so the text shows the position
                                    // of the file being downloaded. For example the 2nd asset
                                    // after 3 addons shows 5.
                                    count++;
                                    while (downloader.IsLoading)
                                    {
                                        // アセットバンドルの進捗状況が 0～1 で返ってくるので
                                        // プログレスバーを表示できるように 0～ダウンロードするファイル総サイズ へ換算する

                                        // ダウンロード済みのファイルサイズ = 現在進捗中のファイルサイズ + すでに完了したファイルサイズの合計
                                        //   ※用語定義
                                        //     現在進捗中のファイルサイズ = 現在進捗中アセットファイルの全体サイズ
                                        //     完了したファイルサイズの合計 = 完了したアセットファイルの全体サイズの合計
                                        //     
                                        // ダウンロード進捗率        = (ダウンロード済みのファイルサイズ > 0) ? ダウンロード済みのファイルサイズ ÷ ダウンロードするファイル総サイズ : 0;
                                        //   ※用語定義
                                        //     ダウンロードするファイル総サイズ = アドオンファイルの総サイズ + アセットファイルの総サイズ
                                        // 
                                        // 現在進捗中のファイルサイズは、ロードの進捗 * ロードするファイルの総サイズ となる。
                                        // ダウンロード済みのファイルサイズ = (ロードの進捗 * ロードするファイルの総サイズ) + 完了したファイルサイズの合計
                                        // ダウンロード進捗率 = ((ロードの進捗 * ロードするファイルの総サイズ) + 完了したファイルサイズの合計) ÷ ダウンロードするファイル総サイズ
                                        float progress = (invalid_items_filesize == 0) ? 0f : ((progress_filesize + (filesize * downloader.Progress)) / invalid_items_filesize);
                                        string message = Util.CreateMessage(total_count, count + dl_addons_list.GetDownloadFiles().Length, progress, true);
                                        if (dialog.Message != message)
                                        {
                                            dialog.Message = message;
                                        }
                                        yield return new WaitForEndOfFrame();
                                    }

                                    // The first failed asset stops the loop; the remaining assets
                                    // are not attempted.
                                    if (downloader.IsError)
                                    {
                                        isError = true;
                                        errorMessage = downloader.ErrorMessage;
                                        Util.WriteLogAndAddPlayLog(string.Format("ERR: DLFileListResourceDownloader: failed to download asset. ({0}){1}", web_path, downloader.ErrorMessage));
                                        break;
                                    }

                                    // Added only after a successful download, so the next file's
                                    // progress starts where this one ended.
                                    progress_filesize += filesize;
                                }
                            }
                        }
                    }
                }
            }

            // ダウンロード終わったか判定
            if ( !isError )
            {
                // ダウンロードしたもの以外についてはどうか
                List<DLFileInformation> input_list = new List<DLFileInformation>();
                // Only entries that were missing or damaged are checked again, now with FullCheck;
                // entries that passed the quick check are not checked again.
                foreach (Validation.ValidatedDLFileInfo validInfo in invalid_list)
                {
                    input_list.Add(validInfo.Info);
                }
                List<Validation.ValidatedDLFileInfo> all_validateInfo = Validation.ValidateLocalFiles(Validation.CheckLevel.FullCheck, input_list);

                List<Prj.Tuple<FileListID, string>> validFileInfoId = new List<Prj.Tuple<FileListID, string>>();
                foreach (Validation.ValidatedDLFileInfo validInfo in all_validateInfo)
                {
                    if (validInfo.Status != Validation.ValidateStatus.Ok)
                    {
                        // Each entry still failing is mapped back to the list it came from. For
                        // event addons the list file name is derived from the local file name; for
                        // other lists createFileListKey ignores the name, so all failures of one
                        // ID share one key.
                        string filelistName = Util.DeliveryAddonPathToFileListPath(validInfo.Info.LocalFileName);

                        Prj.Tuple<FileListID, string> fileListId = createFileListKey(validInfo.Info.FileListID, filelistName);
                        if (!validFileInfoId.Contains(fileListId))
                        {
                            validFileInfoId.Add(fileListId);
                        }
                    }
                }
                // This loop runs only when loading and downloading raised no error; after an
                // error, no request gets a result recorded in Manager.
                foreach (ReqArgs req in reqList)
                {
                    // 想定外のデータならスルー
                    if (ignoredReqList.Contains(req))
                    {
                        continue;
                    }

                    bool is_success;
                    // The request key uses the file name of its path, which must match the name
                    // derived from failing entries for an event addon to be marked failed.
                    Prj.Tuple<FileListID, string> reqFileListId = createFileListKey(req.ListID, System.IO.Path.GetFileName(req.Path));
                    // 今回試行してダウンロードしたものに不足があれば結果を否定的に記録
                    if ( validFileInfoId.Contains(reqFileListId) )
                    {
                        is_success = false;
                        // A failed request whose errors are allowed is recorded as incomplete
                        // without failing the whole task.
                        if ( !req.IsErrorAllowed )
                        {
                            isError = true;
                        }
                    }
                    else
                    {
                        is_success = true;
                    }

                    
                    // Event addons are recorded by path and other lists by ID; for BgmAssets,
                    // Manager stores BgmIsReady on success.
                    if (req.ListID == FileListID.EventAddon)
                    {
                        Manager.SetResourceCheckResult_Event(req.Path, is_success);
                    }
                    else
                    {
                        Manager.SetResourceCheckResult(req.ListID, is_success);
                    }
                    
                    // コメンタリのDL完了時はON設定にする
                    if ( req.ListID == FileListID.CommentaryAssets && is_success )
                    {
                        var conf = ConfigWatcher.Load();
                        // Commentary is switched on only if it was Off, and the config is saved
                        // only when it changes.
                        if ( conf.Addon.CommentEnable == AddonEnable.Off )
                        {
                            conf.Addon.CommentEnable = AddonEnable.On;
                            ConfigWatcher.Save(conf);
                        }
                    }
                }
            }

            // エラー連絡
            if (isError)
            {
                bool isWaiting = true;
                // The most recent error message from a loader, fetcher or downloader is shown;
                // without one a generic message is used.
                string message = string.IsNullOrEmpty(errorMessage) ? MjWords.ERROR_DOWNLOADING_DLFILELIST_RESOURCE : errorMessage;
                using ( var dialog = new Menu.MessageDialog_IgnoreBackKey(message, MessageDialog.ButtonType.OK) )
                {
                    dialog.OnPush.AddEventListener((btn) =>
                    {
                        isWaiting = false;
                    });

                    while ( isWaiting )
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }

                // Set only after the user closes the dialog, so IsFinished stays false until then.
                IsError = true;
            }
            
            // ファイルリスト内容を再現し、元ファイルを上書き
            foreach (var info in all_information_list)
            {
                string headerListPath = string.Empty;
                if ( info.TryGetLocalFullPathAsHeaderList(out headerListPath) )
                {
                    if ( !File.Exists(info.LocalFullPath) )
                    {
                        continue;
                    }

                    FileInfo originalList = new FileInfo(info.LocalFullPath);
                    if ( originalList == null )
                    {
                        Util.WriteLogAndAddPlayLog(string.Format("ERR: DLFileListResourceDownloader: original filelist is lost. {0}", info.LocalFullPath));
                    }
                    else
                    {
                        originalList.CopyTo(headerListPath, true);
                    }
                }
            }
            
            // メモリ確保したものを手放し、時間稼ぐ
            using (var mCollector = new MemoryCollector())
            {
                while (mCollector.IsBusy)
                {
                    yield return null;
                }
            }

            //ようやく終わり！
            IsTaskEnd = true;

            m_dl_task = null;
        }

        /// <summary>
        /// Event addon lists are told apart by file name, for example (EventAddon, "a.txt"). Any
        /// other list is keyed as (ID, empty string), so one key covers every failure of that ID.
        /// </summary>
        private Prj.Tuple<FileListID, string> createFileListKey(FileListID listID, string filelistFileName)
        {
            Prj.Tuple<FileListID, string> fileListIdKey = new Prj.Tuple<FileListID, string>();
            if (listID == FileListID.EventAddon)
            {
                // イベントアドオンの場合はファイル名も必要
                fileListIdKey = Prj.TupleUtil.Make<FileListID, string>(listID, filelistFileName);

            }
            else
            {
                // それ以外はファイルリストIDのみ
                fileListIdKey = Prj.TupleUtil.Make<FileListID, string>(listID, string.Empty);
            }

            return fileListIdKey;
        }
        #endregion //舞台裏
	}
}
