/*
 * Downloads BGM item sound data when the user agrees. BgmItemAssetBundleDownloader starts a global
 * coroutine as soon as it is constructed. The coroutine keeps only item ids that are not
 * downloaded yet, asks Yes/No, then downloads them one by one while showing progress. It reports
 * the outcome through IsDLDone, IsError, IsCancelled and an optional callback.
 * DownloadBgmItemDecorator runs that downloader for the set-list BGM ids on entry and starts its
 * wrapped sequence only afterwards, holding back update, GUI and pause calls until then.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


namespace Sound
{
    /// <summary>
    /// Carries only the error flag passed to the download-end callback.
    /// </summary>
    public class BgmItemDownloadEndArgs
    {
        private readonly bool m_is_error;

        public BgmItemDownloadEndArgs(bool in_is_error)
        {
            this.m_is_error = in_is_error;
        }

        public bool IsError { get { return this.m_is_error; } }
    }

    /// <summary>
    /// A downloader fixed to the BGM_ITEM group.
    /// </summary>
    internal class BgmItemDownloader : AddonSoundDownloader
    {
        public BgmItemDownloader(Usage in_usage = Usage.DEFAULT)
            : base(AddonSoundInfo.SoundGroup.BGM_ITEM, in_usage)
        {

        }

        /// <summary>
        /// Turns the item id into a file match pattern through BgmItemUtil and downloads the
        /// matching files.
        /// </summary>
        public void DownloadToDLResources(uint item_id)
        {
            this.DownloadToDLResources(BgmItemUtil.CreateVoiceFileMatchPatternOrder(item_id));
        }
    }

    public class BgmItemAssetBundleDownloader
    {
        public enum DialogueMode
        {
            IS_DOWNLOAD_THIS_SOUND,
            IS_DOWNLOAD_EQUIP_SOUND,
        }
        /// <summary>
        /// Work begins inside the constructor, so callers either poll the three flags or pass a
        /// callback; the callback may be null.
        /// </summary>
        public BgmItemAssetBundleDownloader(DialogueMode in_dialogue_mode, List<uint> in_item_id_list, Action<BgmItemDownloadEndArgs> in_action_on_download_end = null)
        {
            this.IsDLDone = false;
            this.IsError = false;
            this.IsCancelled = false;
            this.m_action_on_download_end = in_action_on_download_end;
            // The flags and callback are set before the coroutine starts because the coroutine
            // reads and writes them.
            GlobalSceneManager.StartGlobalCoroutine(this.dlTask(in_dialogue_mode, in_item_id_list));
        }

        public bool IsDLDone { get; private set; }
        public bool IsError { get; private set; }
        public bool IsCancelled { get; private set; }
        private Action<BgmItemDownloadEndArgs> m_action_on_download_end;

        private System.Collections.IEnumerator dlTask(DialogueMode in_dialogue_mode, List<uint> in_item_id_list)
        {
            List<uint> download_id_list = new List<uint>();
            foreach (uint item_id in in_item_id_list)
            {
                // Zero ids are skipped, and only ids whose status is NOT_DOWNLOADED_YET are
                // queued; a repeated id is queued again.
                if (item_id == 0)
                { continue; }
                if (BgmItemUtil.GetLoadingReadyStatus(item_id) == AddonSoundLoader.ReadyStatus.NOT_DOWNLOADED_YET)
                {
                    download_id_list.Add(item_id);
                }
            }
            // With nothing to download, the task finishes with IsError false and shows no dialog.
            if (download_id_list.Count == 0)
            {
                this.IsDLDone = true;
                if (this.m_action_on_download_end != null)
                {
                    this.m_action_on_download_end(new BgmItemDownloadEndArgs(this.IsError));
                }
                yield break;
            }

            MJM.SystemUI.MessageDialog dialog = null;
            bool isWaiting = true;
            bool skip_download = false;
            string dialogue_str = string.Empty;
            // The prompt depends on the mode; the last branch is reached only for a mode other
            // than the two named ones.
            if(in_dialogue_mode == DialogueMode.IS_DOWNLOAD_EQUIP_SOUND)
            {
                dialogue_str = "装備中のBGMファイルがありません。\nダウンロードしますか？";
            }
            else if(in_dialogue_mode == DialogueMode.IS_DOWNLOAD_THIS_SOUND)
            {
                dialogue_str = "このBGMを\nダウンロードしますか？";
            }
            else
            {
                dialogue_str = "BGMをダウンロードしますか？";
            }
            // The dialog is polled every frame and disposed when the using block ends, after a
            // button has been pressed.
            using (dialog = new Menu.MessageDialog_IgnoreBackKey(
                dialogue_str,
                MJM.SystemUI.MessageDialog.ButtonType.Yes, MJM.SystemUI.MessageDialog.ButtonType.No))
            {
                dialog.OnPush.AddEventListener(new AEWidget.Generic.EventHandler<MJM.SystemUI.MessageDialog.ButtonType>((btn) =>
                {
                    // Only No skips the download; any other button goes ahead.
                    if (btn == MJM.SystemUI.MessageDialog.ButtonType.No)
                    {
                        skip_download = true;
                    }

                    isWaiting = false;
                }));
                while (isWaiting)
                {
                    yield return new UnityEngine.WaitForEndOfFrame();
                }
            }
            dialog = null;
            if (!skip_download)
            {
                bool is_completed = true;
                // The busy lock is held for all downloads and released when the using block ends,
                // after the progress dialog has closed.
                using (new MJM.SystemUI.BusyAuth("BgmItemDownloader", true))
                {
                    int count = 0;
                    dialog = new Menu.MessageDialog_IgnoreBackKey("BGMをダウンロード中");
                    // Items download one after another, and each fetcher is disposed before the
                    // next starts. A failed item does not stop the rest; it only clears
                    // is_completed.
                    foreach (uint item_id in download_id_list)
                    {
                        count++;
                        using (var fetcher = new BgmItemDownloader(AddonSoundDownloader.Usage.DEFAULT))
                        {
                            fetcher.DownloadToDLResources(item_id);
                            while (fetcher.IsLoading)
                            {
                                // With several items the message shows the position and the
                                // percent: the second of 3 at progress 0.301 shows "2/3" and 31%,
                                // since CeilToInt rounds up.
                                if (download_id_list.Count > 1)
                                {
                                    dialog.Message = string.Format("BGMをダウンロード中\n{0,2}/{1,-2}\n{2}%", count, download_id_list.Count, Mathf.CeilToInt(fetcher.Progress * 100f));
                                }
                                else
                                {
                                    dialog.Message = string.Format("BGMをダウンロード中\n{0}%", Mathf.CeilToInt(fetcher.Progress * 100f));
                                }
                                yield return new UnityEngine.WaitForEndOfFrame();
                            }
                            if (fetcher.IsError)
                            {
                                is_completed = false;
                            }
                        }
                    }
                    dialog.Dispose();
                    dialog = null;
                }
                // If any item failed, the user must acknowledge a notice, and the result is
                // flagged as both cancelled and error.
                if (!is_completed)
                {
                    isWaiting = true;
                    using (var dialogue = new Menu.MessageDialog_IgnoreBackKey(
                        "ダウンロードを中断しました。",
                        MJM.SystemUI.MessageDialog.ButtonType.OK))
                    {
                        dialogue.OnPush.AddEventListener(new AEWidget.Generic.EventHandler<MJM.SystemUI.MessageDialog.ButtonType>((btn) =>
                        {
                            isWaiting = false;
                        }));
                        while (isWaiting)
                        {
                            yield return new UnityEngine.WaitForEndOfFrame();
                        }
                        this.IsCancelled = true;
                        this.IsError = true;
                    }
                }
            }
            else
            {
                // When the user declines, the same notice is shown and the same two flags are set.
                isWaiting = true;
                using (var dialogue = new Menu.MessageDialog_IgnoreBackKey(
                    "ダウンロードを中断しました。",
                    MJM.SystemUI.MessageDialog.ButtonType.OK))
                {
                    dialogue.OnPush.AddEventListener(new AEWidget.Generic.EventHandler<MJM.SystemUI.MessageDialog.ButtonType>((btn) =>
                    {
                        isWaiting = false;
                    }));
                    while (isWaiting)
                    {
                        yield return new UnityEngine.WaitForEndOfFrame();
                    }
                    this.IsCancelled = true;
                    this.IsError = true;
                }
            }

            // Every path that reaches this point ends here, so the callback runs once with the
            // final IsError.
            this.IsDLDone = true;
            if (this.m_action_on_download_end != null)
            {
                this.m_action_on_download_end(new BgmItemDownloadEndArgs(this.IsError));
            }
        }
    }

    /// <summary>
    /// Wraps a sequence so that its target begins only after the equipped BGM items have been
    /// offered for download.
    /// </summary>
    internal class DownloadBgmItemDecorator<T> : MJM.Sequence.SequenceDecorator<T> where T : MJM.Sequence.SequenceManager<T>
    {
        public DownloadBgmItemDecorator(MJM.Sequence.SequenceBase<T> target, T parent) : base(target, parent)
        {

        }
        bool isDLDone;
        /// <summary>
        /// isTargetBegin guarantees base.OnEntry runs at most once.
        /// </summary>
        bool isTargetBegin;
        bool isError;
        private Coroutine m_dl_task;

        /// <summary>
        /// base.OnEntry is deliberately not called here; the download task calls it later.
        /// </summary>
        public override void OnEntry()
        {
            this.m_dl_task = CoroutineBeh.StartCoroutine(this.dlTask());
        }

        /// <summary>
        /// Stopping the task means leaving the sequence early abandons the wait; base.OnExit runs
        /// even if the target never began.
        /// </summary>
        public override void OnExit()
        {
            if (this.m_dl_task != null)
            {
                CoroutineBeh.StopCoroutine(this.m_dl_task);
                this.m_dl_task = null;
            }
            base.OnExit();
        }

        public override MJM.Sequence.SequenceBase<T> CreateNextSequence()
        {
            return base.CreateNextSequence();
        }

        private System.Collections.IEnumerator dlTask()
        {
            List<uint> id_list = new List<uint>();
            // Checks 8 set-list slots, or 1 in offline or replay mode; each slot adds a stage id
            // and a reach id, so up to 16 ids are gathered, and zero ids are dropped by the
            // downloader.
            int maxBgmListNum = 8;
            if (MJM.GameModeUtil.IsOfflineMode() ||
                BribeVex.SpAPI.IsReplayGSE())
            {
                maxBgmListNum = 1;
            }
            for (uint i = 0; i < maxBgmListNum; i++)
            {
                uint stage_bgm_id = SoundManager.getSetListBgmID(i, BgmKind.BGM_DEFAULT);
                uint reach_bgm_id = SoundManager.getSetListBgmID(i, BgmKind.REACH_DEFAULT);
                id_list.Add(stage_bgm_id);
                id_list.Add(reach_bgm_id);
            }
            var downloader = new BgmItemAssetBundleDownloader(BgmItemAssetBundleDownloader.DialogueMode.IS_DOWNLOAD_EQUIP_SOUND, id_list, null);
            // Waits for any of the three flags; a decline or failure also ends the wait.
            while ((!downloader.IsDLDone) && (!downloader.IsCancelled) && (!downloader.IsError))
            {
                yield return new UnityEngine.WaitForEndOfFrame();
            }

            // The target starts whatever the download result was, so a declined or failed download
            // still lets the sequence go on.
            this.isDLDone = true;
            if (this.isAllowExecTarget && !this.isTargetBegin)
            {
                base.OnEntry();
                this.isTargetBegin = true;
            }
            this.m_dl_task = null;
        }

        /// <summary>
        /// Not finished until the download has ended and the target has begun; after that the
        /// target decides.
        /// </summary>
        public override bool IsFinish()
        {
            if (this.isError)
            {
                return true;
            }

            if (!this.isDLDone)
            {
                return false;
            }

            if (!this.isTargetBegin)
            {
                return false;
            }
            return base.IsFinish();
        }

        /// <summary>
        /// Update, GUI and pause calls are forwarded only after the target has begun and execution
        /// is allowed.
        /// </summary>
        public override void OnUpdate()
        {
            if (!this.isTargetBegin)
            {
                return;
            }

            if (!this.isAllowExecTarget)
            {
                return;
            }
            base.OnUpdate();
        }

        public override void OnGUI()
        {
            if (!this.isTargetBegin)
            {

                return;
            }

            if (!this.isAllowExecTarget)
            {
                return;
            }
            base.OnGUI();
        }

        public override void OnApplicationPause(bool pause)
        {
            if (!this.isTargetBegin)
            {
                return;
            }

            if (!this.isAllowExecTarget)
            {
                return;
            }
            base.OnApplicationPause(pause);
        }

        /// <summary>
        /// Becomes true once the download task has ended, unless isError is set.
        /// </summary>
        private bool isAllowExecTarget
        {
            get
            {
                if (this.isError)
                {
                    return false;
                }

                if (!this.isDLDone)
                {
                    return false;
                }
                return true;
            }
        }
    }
}
