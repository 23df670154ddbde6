/*
 * Downloads a list of addon and delivery archives as tar files, validates them, writes them to
 * local storage and merges their headers into the stored header list. It then reports the AE file
 * set names those headers declare. The constructor starts one coroutine chaining setup, listing,
 * download, validation, writing, index merge, index save and name collection, each stage handing
 * its result to the next through a callback. Callers poll the public properties for progress, busy
 * state, error text and the final list. Interruption raises a flag that the setup, listing and
 * download stages check.
 */
namespace MJM.Delivery
{
    using Network;
    using Prj;
    using Prj.Coroutine;
    using Prj.Tar;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using UnityEngine;

    internal class AddonFileFetcher
    {
        /// <summary>
        /// When set, failed or timed-out downloads are skipped instead of throwing, so the rest of
        /// the list continues and the failed file is simply absent from the result.
        /// </summary>
        private bool IsSkipDownloadErrorExcepiton;
        private readonly DownloadList dlList;
        /// <summary>
        /// Sum of the listed sizes of the files fully downloaded so far; DownloadedSize adds an
        /// estimate for the file in progress on top of this.
        /// </summary>
        private long downloadedFileSize;
        private bool isInterruptRequested;
        /// <summary>
        /// Five-minute timeout passed to each download on the Unity download path.
        /// </summary>
        private static readonly TimeSpan timeout = new TimeSpan(0, 5, 0);
        private static Func<float, int, float> bvo;

        /// <summary>
        /// IsBusy is set before the coroutine starts, so a caller polling right after construction
        /// never sees an idle fetcher; onComplete clears it. A null list is replaced by an empty
        /// one.
        /// </summary>
        public AddonFileFetcher(DownloadList dlList, bool isSkipHeaderListCheck = false, bool isSkipErrorException = false)
        {
            this.dlList = dlList ?? new DownloadList();
            this.IsBusy = true;
            IsSkipDownloadErrorExcepiton = isSkipErrorException;
            global::CoroutineBeh.StartCoroutine(this.createTask(isSkipHeaderListCheck));
        }

        private IEnumerator createTask(bool isSkipHeaderListCheck)
        {
            Task setupTask = Task.Create(new Continuation(this.setupStorage));
            Task<List<DownloadFileData>> listTask;
            // Skipping the header list check fetches every listed file even if it is already
            // recorded and present on disk.
            if (isSkipHeaderListCheck)
            {
                listTask = setupTask.ContinueWith<List<DownloadFileData>>(new Continuation<List<DownloadFileData>>(this.listAllRequiredFilesTask));
            }
            else
            {
                listTask = setupTask.ContinueWith<List<DownloadFileData>>(new Continuation<List<DownloadFileData>>(this.listRequiredFilesTask));
            }
            // The stages run in this fixed order, and onComplete receives the final task. It reads
            // that task's Error or Result to set ErrorMessage or DownloadAEFileSetNameList.
            return listTask
                .ContinueWith<List<TarFile>>(new ContinuationWithParam<List<DownloadFileData>, List<TarFile>>(this.getAddonFileTask))
                .ContinueWith<List<TarFile>>(new ContinuationWithParam<List<TarFile>, List<TarFile>>(this.checkAddonFileTask))
                .ContinueWith<List<Hashtable>>(new ContinuationWithParam<List<TarFile>, List<Hashtable>>(this.writeAddonFileTask))
                .ContinueWith<Prj.Tuple<List<Hashtable>, Hashtable>>(new ContinuationWithParam<List<Hashtable>, Prj.Tuple<List<Hashtable>, Hashtable>>(this.makeHeaderListJSONTask))
                .ContinueWith<List<Hashtable>>(new ContinuationWithParam<Prj.Tuple<List<Hashtable>, Hashtable>, List<Hashtable>>(this.writeHeaderListJSONTask))
                .ContinueWith<List<string>>(new ContinuationWithParam<List<Hashtable>, List<string>>(this.listNewAEFileTask))
                .OnComplete(new Action<Task<List<string>>>(this.onComplete));
        }

        /// <summary>
        /// Returns a new list holding only entries that isNeedDownload keeps, filed back as addon
        /// or delivery entries. A null input gives an empty list, an empty input gives a new empty
        /// list, and an unreadable header list returns the input object itself unfiltered.
        /// </summary>
        public static DownloadList RemoveUnnecessaryFiles(DownloadList dlList)
        {
            if (dlList == null)
            {
                return new DownloadList();
            }
            DownloadList newDLList = new DownloadList();
            DownloadFileData[] downloadFiles = dlList.GetDownloadFiles();
            if (downloadFiles.Length <= 0)
            {
                return newDLList;
            }
            Hashtable data = DeliveryFileUtil.ReadHeaderListJSON();
            if (data == null)
            {
                return dlList;
            }
            foreach (DownloadFileData data2 in downloadFiles)
            {
                if (isNeedDownload(data2, data))
                {
                    // Only Addon and Delivery types are re-added; an entry of any other type is
                    // dropped.
                    switch (data2.Type)
                    {
                        case FileType.Addon:
                            {
                                newDLList.AddAddonDownloadFile(data2);
                                continue;
                            }
                        case FileType.Delivery:
                            {
                                newDLList.AddDeliveryDownloadFile(data2);
                                continue;
                            }
                    }
                }
            }
            return newDLList;
        }

        /// <summary>
        /// Same test as RemoveUnnecessaryFiles but stops at the first file that needs fetching. It
        /// returns false for a null or empty list and true when no header list can be read.
        /// </summary>
        public static bool IsNeedDownload(DownloadList dlList)
        {
            if (dlList == null)
            {
                return false;
            }
            DownloadFileData[] downloadFiles = dlList.GetDownloadFiles();
            if (downloadFiles.Length <= 0)
            {
                return false;
            }
            Hashtable data = DeliveryFileUtil.ReadHeaderListJSON();
            if (data == null)
            {
                return true;
            }
            foreach (DownloadFileData @file in downloadFiles)
            {
                if (isNeedDownload(@file, data))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The Unity HTTP setting takes priority. Otherwise either WebClient flag selects the
        /// WebClient path, and with neither set the Unity path is used.
        /// </summary>
        public static bool is_use_unitydl()
        {
            if (DeliveryFileManager.UseUnityHTTPDownload)
            {
                return true;
            }
            if (MJM.Network.Addon.is_use_webclient)
            {
                return false;
            }
            if (MJM.Network.Addon.is_use_webclient_bin_only)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A file is needed when there is no header list, the list has no "Addon" table, the file
        /// name is not a key in it, or the file is absent under its base path. Delivery files are
        /// also looked up in the "Addon" table, which makeHeaderListJSONTask fills for both types.
        /// </summary>
        private static bool isNeedDownload(DownloadFileData dlFileData, Hashtable headerListJSON)
        {
            if (headerListJSON == null)
            {
                return true;
            }
            Hashtable tableFromJSON = JSONUtil.NoExeption.GetTableFromJSON(headerListJSON, "Addon");
            if (tableFromJSON == null)
            {
                return true;
            }
            string basePath = (dlFileData.Type == FileType.Addon) ? DeliveryFileSettings.Addon.BasePath : DeliveryFileSettings.Delivery.BasePath;
            string path = string.Format("{0}/{1}", basePath, dlFileData.Name);
            return ((!tableFromJSON.ContainsKey(dlFileData.Name) || !File.Exists(path)) ? true : false);
        }

        private IEnumerator listRequiredFilesTask(Action<List<DownloadFileData>> resultCallback)
        {
            var requiredFiles = new List<DownloadFileData>();
            var dlList = this.dlList.GetDownloadFiles();
            var headerList = DeliveryFileUtil.ReadHeaderListJSON();
            foreach (var file in dlList)
            {
                if (this.isInterruptRequested)
                {
                    break;
                }
                if (isNeedDownload(file, headerList))
                {
                    requiredFiles.Add(file);
                }
                // Yields once per file so a long list is checked across frames without stalling
                // one frame.
                yield return new WaitForEndOfFrame();
            }
            // The partial list is handed on before the interrupt exception is thrown.
            resultCallback(requiredFiles);
            if (this.isInterruptRequested)
            {
                throw new InterruptException("listRequiredFilesTask");
            }
            yield break;
        }

        private IEnumerator listAllRequiredFilesTask(Action<List<DownloadFileData>> resultCallback)
        {
            var requiredFiles = new List<DownloadFileData>();
            var dlList = this.dlList.GetDownloadFiles();
            foreach (var file in dlList)
            {
                if (this.isInterruptRequested)
                {
                    break;
                }
                requiredFiles.Add(file);
                yield return new WaitForEndOfFrame();
            }
            resultCallback(requiredFiles);
            if (this.isInterruptRequested)
            {
                throw new InterruptException("listAllRequiredFilesTask");
            }
            yield break;
        }

        /// <summary>
        /// Downloads each file in order and collects successfully parsed tar archives. It updates
        /// the progress properties every frame while a transfer runs. There are two transports: the
        /// event-driven WebClient-style AddonDownLoad, or WWWWrapper, chosen by is_use_unitydl.
        /// </summary>
        private IEnumerator getAddonFileTask(List<DownloadFileData> urlList, Action<List<TarFile>> resultCallback)
        {
            System.DateTime time;
            var tarFiles = new List<TarFile>(urlList.Count);
            var dlFrameCount = new List<int>(urlList.Count);
            bool is_download_error = false;
            bool is_cancelling = false;
            byte[] download_bytes = null;
            var now_name = string.Empty;
            this.DownloadingCount = 0;
            this.Progress = 0f;
            this.DownloadedSize = 0L;
            this.downloadedFileSize = 0L;
            if (!is_use_unitydl())
            {
                using (var www = new AddonDownLoad())
                {
                    www.DownloadProgressChanged += (s, e) =>
                    {
                        // Each event adds the received fraction to Progress rather than replacing
                        // it, clamped to 1.
                        this.Progress += ((float)e.BytesReceived) / ((float)e.TotalBytesToReceive);
                        if (this.Progress > 1f)
                        {
                            this.Progress = 1f;
                        }
                        if (e.BytesReceived > 0L)
                        {
                            // Any received bytes reset the timer, so the timeout below measures
                            // time since the last progress, not since the download began.
                            time = DateTime.Now;
                        }
                    };
                    www.DownloadDataCompleted += delegate (object s, DownloadDataCompletedEventArgs e)
                    {
                        // is_cancelling is set just before CancelAsync after a timeout. This lets
                        // the completion raised by that cancel be swallowed and the flag cleared,
                        // which releases the wait loop further down.
                        if (is_cancelling)
                        {
                            is_cancelling = false;
                            return;
                        }
                        if (e.Error != null)
                        {
                            is_download_error = true;
                        }
                        else if (e.Cancelled)
                        {
                            // A cancel not started by the timeout logic is treated as an interrupt
                            // request, which ends the file loop.
                            if (!this.isInterruptRequested && this.IsBusy)
                            {
                                this.isInterruptRequested = true;
                            }
                            return;
                        }
                        else
                        {
                            // IsDownloading is cleared only on success, so the wait loop below
                            // otherwise ends only through the error, timeout or interrupt checks.
                            this.IsDownloading = false;
                            download_bytes = e.Result;
                        }
                    };
                    foreach (var file in urlList)
                    {
                        now_name = file.Name;
                        if (file.Name.ToLower().Contains(".unity3d"))
                        {
                            MJM.Device.SystemDialog.ShowSystemDialog("DL error", "unity3d cannot load by WebClient.");
                        }
                        this.DownloadingCount++;
                        if (this.isInterruptRequested)
                        {
                            break;
                        }
                        is_download_error = false;
                        www.makeHeader(new Uri(file.URL));
                        www.DownloadDataAsync(new Uri(file.URL));
                        this.IsDownloading = true;
                        int dlFrame = 1;
                        time = DateTime.Now;
                        bool is_time_out = false;
                        this.Progress = 0f;
                        while (this.IsDownloading)
                        {
                            if (is_download_error)
                            {
                                break;
                            }
                            // Example: with a limit of 30 seconds and no bytes for 31 seconds
                            // since the last progress event, the loop marks a timeout and exits.
                            if (new TimeSpan(DateTime.Now.Ticks - time.Ticks).TotalSeconds > global::MJM.Network.Addon.timeout_seconds)
                            {
                                is_time_out = true;
                                break;
                            }
                            if (this.isInterruptRequested)
                            {
                                break;
                            }
                            this.ProgressMessage = createMessage(urlList.Count, this.DownloadingCount, this.Progress);
                            // Estimate of total bytes: with 1000 bytes completed, a 400-byte
                            // current file and Progress 0.5, DownloadedSize shows 1000 + 200 =
                            // 1200.
                            this.DownloadedSize = this.downloadedFileSize + Mathf.CeilToInt((float)(file.Size * this.Progress));
                            yield return new WaitForEndOfFrame();
                            dlFrame++;
                        }
                        if (is_download_error)
                        {
                            DLFileList.Util.WriteLogAndAddPlayLog(string.Format("AddonFileFetcher: download error({0})", file.URL));
                            if (!this.IsSkipDownloadErrorExcepiton)
                            {
                                throw new ApplicationException("ダウンロードに失敗しました。");
                            }
                        }
                        else if (is_time_out)
                        {
                            if (!this.IsSkipDownloadErrorExcepiton)
                            {
                                throw new ApplicationException("ダウンロードに失敗しました。\nサーバーの応答がありませんでした。");
                            }
                            // Cancels the stalled transfer and waits until the client is idle and
                            // the completion handler has consumed the cancel. The same client
                            // instance can then start the next file.
                            is_cancelling = true;
                            www.CancelAsync();
                            while ((is_cancelling || www.IsBusy) && !this.isInterruptRequested)
                            {
                                yield return new WaitForEndOfFrame();
                            }
                        }
                        else
                        {
                            dlFrameCount.Add(dlFrame);
                            // Successful frame counts are recorded in the history that getProgress
                            // averages.
                            if (!this.IsDownloading && (download_bytes != null))
                            {
                                TarFile item = TarFile.Read(download_bytes);
                                // FileName becomes the destination path under the addon or
                                // delivery base directory; writeAddonFileTask and the header index
                                // rely on it.
                                item.FileName = string.Format("{0}/{1}", (file.Type == FileType.Addon) ? DeliveryFileSettings.Addon.BasePath : DeliveryFileSettings.Delivery.BasePath, file.Name);
                                tarFiles.Add(item);
                                this.downloadedFileSize += file.Size;
                                this.DownloadedSize = this.downloadedFileSize;
                            }
                        }
                        yield return new WaitForEndOfFrame();
                    }
                }
            }
            else
            {
                foreach (var file in urlList)
                {
                    this.DownloadingCount++;
                    if (this.isInterruptRequested)
                    {
                        break;
                    }
                    // A new wrapper is created per file and disposed by the using block before the
                    // next file starts.
                    using (var www = new WWWWrapper(file.URL, timeout))
                    {
                        this.IsDownloading = true;
                        int dlFrame = 1;
                        this.Progress = getProgress(dlFrame, dlFrameCount, www);
                        this.ProgressMessage = createMessage(urlList.Count, this.DownloadingCount, this.Progress);
                        while (!www.isDone && string.IsNullOrEmpty(www.error))
                        {
                            if (this.isInterruptRequested)
                            {
                                break;
                            }
                            this.Progress = getProgress(dlFrame, dlFrameCount, www);
                            this.ProgressMessage = createMessage(urlList.Count, this.DownloadingCount, this.Progress);
                            this.DownloadedSize = this.downloadedFileSize + Mathf.CeilToInt((float)(file.Size * this.Progress));
                            yield return new WaitForEndOfFrame();
                            dlFrame++;
                        }
                        bool isError = false;
                        if (!string.IsNullOrEmpty(www.error))
                        {
                            isError = true;
                            // Errors are split into timeout, a message containing "404", and
                            // anything else. Only the last kind is written to the log before the
                            // optional throw.
                            if (www.isTimedout)
                            {
                                if (!this.IsSkipDownloadErrorExcepiton)
                                {
                                    throw new ApplicationException("ダウンロードに失敗しました。\nサーバーの応答がありませんでした。");
                                }
                            }
                            else if (www.error.Contains("404"))
                            {
                                if (!this.IsSkipDownloadErrorExcepiton)
                                {
                                    throw new ApplicationException("ダウンロードに失敗しました。\nサーバーに接続できませんでした。");
                                }
                            }
                            else
                            {
                                DLFileList.Util.WriteLogAndAddPlayLog(string.Format("AddonFileFetcher: download error({0})", file.URL));
                                if (!this.IsSkipDownloadErrorExcepiton)
                                {
                                    throw new ApplicationException("ダウンロードに失敗しました。");
                                }
                            }
                        }
                        else
                        {
                            // Only successful transfers add their frame count, so failures do not
                            // skew the estimate.
                            dlFrameCount.Add(dlFrame);
                        }
                        this.Progress = getProgress(dlFrame, dlFrameCount, www);
                        this.ProgressMessage = createMessage(urlList.Count, this.DownloadingCount, this.Progress);
                        // The archive is kept only when the transfer finished without an error;
                        // with skipping on, a failed file adds nothing and its size is not
                        // counted.
                        if (www.isDone && !isError)
                        {
                            TarFile item = TarFile.Read(www.bytes);
                            item.FileName = string.Format("{0}/{1}", (file.Type == FileType.Addon) ? DeliveryFileSettings.Addon.BasePath : DeliveryFileSettings.Delivery.BasePath, file.Name);
                            tarFiles.Add(item);
                            this.downloadedFileSize += file.Size;
                            this.DownloadedSize = this.downloadedFileSize;
                        }
                    }
                    yield return new WaitForEndOfFrame();
                }
            }
            // Progress is forced to 1 and the message cleared even if the loop ended early.
            this.ProgressMessage = null;
            this.Progress = 1f;
            resultCallback(tarFiles);
            // An interrupt only aborts the chain when nothing was fetched. Files already
            // downloaded still go through validation and writing.
            if (this.isInterruptRequested && (tarFiles.Count == 0))
            {
                throw new InterruptException("getAddonFileTask");
            }
            yield break;
        }


        /// <summary>
        /// Prefers real progress from the wrapper; without it, estimates from frames elapsed.
        /// Example: with no history, frame 30 gives 30/150 = 0.2. With history [100, 200] the
        /// average is 150, and frame 75 gives 0.5. The estimate is capped at 0.999 so it reaches 1
        /// only when the download is done.
        /// </summary>
        private static float getProgress(int frame, List<int> hist, WWWWrapper www)
        {
            if (www.isDone)
            {
                return 1f;
            }
            if (www.progress > 0f)
            {
                return www.progress;
            }
            if (hist.Count <= 0)
            {
                return Math.Min(0.999f, frame / 150f);
            }
            float averageFrames = hist.Aggregate(0f, (res, x) => (res + x)) / hist.Count;
            if ((int)averageFrames == 0)
            {
                return 0f;
            }
            return Math.Min(0.999f, frame / averageFrames);
        }

        /// <summary>
        /// The WebClient message shows "total files, current file, percent" with the percent padded
        /// to width 3 (progress 0.456 shows 45). The Unity path shows only a right-aligned count
        /// such as " 3/10".
        /// </summary>
        private static string createMessage(int totalCount, int currentNum, float progress)
        {
            return ((!is_use_unitydl()) ? 
            string.Format("ファイルをダウンロードしています。\n{0}ファイル中{1}ファイル目\n{2,3}％", totalCount, currentNum, (int)(progress * 100f)) :
            string.Format("ファイルをダウンロードしています。\n{0,2}/{1,-2}", currentNum, totalCount));
        }

        /// <summary>
        /// Creates each missing storage directory, yielding a frame after each one created.
        /// </summary>
        private IEnumerator setupStorage()
        {
            if (!Directory.Exists(DeliveryFileSettings.DLResourcesPath))
            {
                Directory.CreateDirectory(DeliveryFileSettings.DLResourcesPath);
                yield return new WaitForEndOfFrame();
            }

            if (!Directory.Exists(DeliveryFileSettings.Delivery.BasePath))
            {
                Directory.CreateDirectory(DeliveryFileSettings.Delivery.BasePath);
                yield return new WaitForEndOfFrame();
            }
            if (!Directory.Exists(DeliveryFileSettings.Addon.BasePath))
            {
                Directory.CreateDirectory(DeliveryFileSettings.Addon.BasePath);
                yield return new WaitForEndOfFrame();
            }
            if (this.isInterruptRequested)
            {
                throw new InterruptException("setupStorage");
            }
            yield break;
        }


        /// <summary>
        /// Every downloaded archive must hold a header entry named HeaderName with non-empty UTF-8
        /// JSON that decodes to an object with an "aeFileList" string array. Checking all archives
        /// before the write stage means one bad archive stops the chain before any file is written.
        /// </summary>
        private IEnumerator checkAddonFileTask(List<TarFile> deliveryFile, Action<List<TarFile>> resultCallback)
        {
            Func<TarFile, bool> isOK; 
            isOK = delegate(TarFile tar)
            {
                if (tar == null)
                {
                    return false;
                }
                if (tar.Count == 0)
                {
                    return false;
                }
                TarEntry header = null;
                foreach (TarEntry item in tar.Entries)
                {
                    if (item.Name == DeliveryFileSettings.HeaderName)
                    {
                        header = item;
                        break;
                    }
                }
                if (header == null)
                {
                    return false;
                }
                if (header.Content == null)
                {
                    return false;
                }
                if (header.Content.Length == 0)
                {
                    return false;
                }
                byte[] buffer = header.Content;
                string s = Encoding.UTF8.GetString(buffer);
                if (string.IsNullOrEmpty(s))
                {
                    return false;
                }
                Hashtable hashtable = global::NewJSON.JsonDecode(s) as Hashtable;
                if (hashtable == null)
                {
                    return false;
                }
                if (JSONUtil.NoExeption.GetStringArrayFromJSON(hashtable, "aeFileList") == null)
                {
                    return false;
                }
                return true;
            };
            List<TarFile> illegalFileList = deliveryFile.FindAll((TarFile file) => !isOK(file));
            if (illegalFileList.Count > 0)
            {
                // Every failing archive is logged by file name before the single exception is
                // thrown.
                illegalFileList.ForEach(ill =>
                    PlayLog.AppendLine("ADDON", "illegal file : " + ill.FileName)
                );
                throw new ApplicationException("ダウンロードに失敗しました。\nファイルを読み込めませんでした。");
            }
            resultCallback(deliveryFile);
            yield break;
        }

        /// <summary>
        /// Writes each archive and collects the decoded header objects, tagging each with the
        /// archive's full FileName under "name" for the index stage. A header whose JSON does not
        /// decode to an object is left out of the list, though its archive was still written.
        /// </summary>
        private IEnumerator writeAddonFileTask(List<TarFile> deliveryFile, Action<List<Hashtable>> resultCallback)
        {
            List<Hashtable> headerList = new List<Hashtable>();
            foreach (TarFile file in deliveryFile)
            {
                file.Write();
                foreach (TarEntry entry in file.Entries)
                {
                    if (entry.Name == DeliveryFileSettings.HeaderName)
                    {
                        string json = Encoding.UTF8.GetString(entry.Content);
                        Hashtable item = global::NewJSON.JsonDecode(json) as Hashtable;
                        if (item == null)
                        {
                            continue;
                        }
                        item["name"] = file.FileName;
                        headerList.Add(item);
                    }
                }
                // The play log check runs after each archive is written, so the hashed size
                // matches the stored file.
                AddonChecker.AddPlayLogOnDownloadEnd(file.FileName);
                yield return new WaitForEndOfFrame();
            }
            resultCallback(headerList);
            if (this.isInterruptRequested && (deliveryFile.Count > 0))
            {
            }
            yield break;
        }

        /// <summary>
        /// Merges the new headers into the stored index under "Addon", keyed by bare file name, so
        /// a newer download of the same name replaces the old entry. Entries whose file no longer
        /// exists on disk are then pruned.
        /// </summary>
        private IEnumerator makeHeaderListJSONTask(List<Hashtable> deliveryFileHeader, Action<Prj.Tuple<List<Hashtable>, Hashtable>> resultCallback)
        {
            Hashtable headerListJSON = DeliveryFileUtil.ReadHeaderListJSON();
            if (headerListJSON == null)
            {
                headerListJSON = new Hashtable();
            }
            Hashtable addonIndex = JSONUtil.NoExeption.GetTableFromJSON(headerListJSON, "Addon") ?? new Hashtable();
            foreach (Hashtable item in deliveryFileHeader)
            {
                // The parent directory name must be an exact FileType name. For example,
                // ".../Addon/x.tar" gives "Addon". A header whose directory name does not parse
                // throws ArgumentException inside the try and is left out of the index.
                string dirName = new DirectoryInfo((string) item["name"]).Parent.Name;
                try
                {
                    Enum.Parse(typeof(FileType), dirName);
                    Hashtable entry = new Hashtable();
                    entry.Add("endDate", item["endDate"]);
                    entry.Add("aeFileList", item["aeFileList"]);
                    entry.Add("type", dirName);
                    addonIndex[Path.GetFileName((string) item["name"])] = entry;
                }
                catch (ArgumentException)
                {
                }
            }
            // Missing names are collected first and removed afterwards because removing keys while
            // enumerating a Hashtable's Keys would throw.
            List<string> missing = new List<string>();
            foreach (string fileName in addonIndex.Keys)
            {
                DeliveryFileHeader header = DeliveryFileHeader.CreateFromJSONObject(fileName, addonIndex[fileName] as Hashtable);
                if (!File.Exists(header.FullPath))
                {
                    missing.Add(fileName);
                }
            }
            foreach (string fileName in missing)
            {
                addonIndex.Remove(fileName);
            }
            headerListJSON["Addon"] = addonIndex;
            // Passes both the new headers and the merged index; the next stage saves the index and
            // forwards only the headers.
            resultCallback(TupleUtil.Make(deliveryFileHeader, headerListJSON));
            yield break;
        }

        private IEnumerator writeHeaderListJSONTask(Prj.Tuple<List<Hashtable>, Hashtable> args, Action<List<Hashtable>> resultCallback)
        {
            var deliveryFileHeaderList = args.Item1;
            var downloadFileHeaderList = args.Item2;
            // The merged index is what later runs read through ReadHeaderListJSON to decide which
            // files still need downloading.
            LocalStorage.WriteReadableFormat(DeliveryFileSettings.HeaderListFileRelPath, downloadFileHeaderList);
            resultCallback(deliveryFileHeaderList);
            yield break;
        }

        /// <summary>
        /// Flattens the "aeFileList" arrays of all new headers into one list in download order;
        /// duplicates across archives are kept.
        /// </summary>
        private IEnumerator listNewAEFileTask(List<Hashtable> deliveryFileHeader, Action<List<string>> resultCallback)
        {
            var newAEFileList = new List<string>();
            foreach (var header in deliveryFileHeader)
            {
                var filelist = JSONUtil.GetStringArrayFromJSON(header, "aeFileList");
                foreach (var file in filelist)
                {
                    newAEFileList.Add(file);
                }
            }
            resultCallback(newAEFileList);
            yield break;
        }

        /// <summary>
        /// Interrupts finish without setting ErrorMessage, so a caller sees IsBusy false with no
        /// error and no result list. The interrupt flag is reset, which allows a new interrupt
        /// request on a later run.
        /// </summary>
        private void onComplete(Task<List<string>> task)
        {
            if (task.Error != null)
            {
                if (task.Error.GetType() != typeof(InterruptException))
                {
                    this.ErrorMessage = task.Error.Message;
                }
            }
            else
            {
                this.DownloadAEFileSetNameList = task.Result.ToArray();
            }
            this.IsBusy = false;
            this.isInterruptRequested = false;
            this.ProgressMessage = null;
        }

        /// <summary>
        /// Only a busy fetcher can be interrupted, and repeated calls have no further effect until
        /// onComplete clears the flag.
        /// </summary>
        public void Interruption()
        {
            if (!this.isInterruptRequested)
            {
                if (this.IsBusy)
                {
                    this.isInterruptRequested = true;
                }
            }
        }

        public bool IsBusy { get; private set; }

        public bool IsDownloading { get; private set; }

        public string ProgressMessage { get; private set; }

        public int DownloadingCount { get; private set; }

        public float Progress { get; private set; }

        public long DownloadedSize { get; private set; }

        public string[] DownloadAEFileSetNameList { get; private set; }

        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Carries the name of the stage that stopped, in the form "interrupted at {stage}.";
        /// onComplete tells it apart from real failures by its exact type.
        /// </summary>
        private class InterruptException : Exception
        {
            public InterruptException(string interruptTaskName) : base(string.Format("interrupted at {0}.", interruptTaskName))
            {
            }
        }
    }
}
