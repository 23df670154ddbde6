/*
 * Wraps a target sequence and holds back its entry until DLFileListResourceDownloader has finished
 * downloading the requested file list resources. Until then, the target's update, GUI and pause
 * callbacks are suppressed and IsFinish returns false. If the download fails, or is cancelled
 * while moveNextSequenceOnCancel is false, the decorator sets a flag that makes IsFinish return
 * true. CreateNextSequence then returns onErrorSequence instead of the target's successor, and the
 * target's OnEntry is never called. The request list is either fixed at construction or built by a
 * factory each time the sequence is entered.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using MJM.Sequence;

using static DLFileList.Defines;
using static DLFileList.DLFileListResourceDownloader;
namespace DLFileList
{
    public class DownloadFileListResourceDecorator<T>
        : SequenceDecorator<T> where T : SequenceManager<T>
    {
        /// <summary>
        /// This overload keeps a fixed request list that is reused on every entry.
        /// </summary>
        public DownloadFileListResourceDecorator(SequenceBase<T> target, SequenceBase<T> onErrorSequence, bool moveNextSequenceOnCancel, List<ReqArgs> req_list, DialogSetting dialogSetting, T parent)
            : base(target, parent)
        {
            this.onErrorSequence = onErrorSequence;
            this.moveNextSequenceOnCancel = moveNextSequenceOnCancel;
            this.reqList = req_list;

            this.dialogSetting = dialogSetting;
        }

        /// <summary>
        /// reqList starts empty and is replaced in OnEntry by the factory's result.
        /// </summary>
        public DownloadFileListResourceDecorator(SequenceBase<T> target, SequenceBase<T> onErrorSequence, bool moveNextSequenceOnCancel, System.Func<List<ReqArgs>> createFunc, DialogSetting dialogSetting, T parent)
            : base(target, parent)
        {
            this.onErrorSequence = onErrorSequence;
            this.moveNextSequenceOnCancel = moveNextSequenceOnCancel;
            this.reqList = new List<ReqArgs>();

            this.createRequestFunc = createFunc;
            this.dialogSetting = dialogSetting;
        }

        public override void OnEntry()
        {
            //ここでリクエストリスト
            if(this.createRequestFunc != null)
            {
                // The factory is called on every entry, so the requests reflect the state at entry
                // time rather than at construction.
                this.reqList = this.createRequestFunc();
            }

            // An empty request list enters the target synchronously, with no coroutine and no wait
            // of even one frame.
            if(this.reqList.Count == 0)
            {
                base.OnEntry();
                isTargetBegin = true;
                return;
            }


            m_dl_task = CoroutineBeh.StartCoroutine(dlTask());
        }
        IEnumerator dlTask()
        {
            // The using block disposes the downloader before the target is entered or the error
            // flags are read by the sequence.
            using(var downloader = new DLFileListResourceDownloader(this.reqList, dialogSetting))
            {
                while(!downloader.IsFinished)
                {
                    // Polls once per frame, at end of frame, until the downloader reports that it
                    // is finished.
                    yield return new UnityEngine.WaitForEndOfFrame();
                }

                //ダウンロードに失敗した
                if(downloader.IsError)
                {
                    // An error is checked before cancellation, so a download that is both in error
                    // and cancelled takes the error path.
                    isError = true;
                    m_dl_task = null;
                    yield break;
                }

                //キャンセルされた
                if(downloader.IsCancelled)
                {
                    // When moveNextSequenceOnCancel is true, a cancelled download falls through
                    // and enters the target as if it had succeeded.
                    if(moveNextSequenceOnCancel == false)
                    {
                        isCancelled = true;
                        m_dl_task = null;
                        yield break;
                    }
                }
            }




            // The target's OnEntry runs only here, after a success or an allowed cancel; setting
            // isTargetBegin next opens the gated callbacks.
            base.OnEntry();
            isTargetBegin = true;
            m_dl_task = null;
        }

        public override void OnExit()
        {
            // Leaving the sequence while the download is pending stops the coroutine, so the
            // target is never entered afterwards.
            if(m_dl_task != null)
            {
                CoroutineBeh.StopCoroutine(m_dl_task);
                m_dl_task = null;
            }

            base.OnExit();
        }

        //========================
        public override SequenceBase<T> CreateNextSequence()
        {
            // Either failure flag sends control to the configured error sequence.
            if(isCancelled || isError)
            {
                return onErrorSequence;
            }
            else
            {
                return base.CreateNextSequence();
            }
        }
        //========================
        public override bool IsFinish()
        {
            // Error and cancellation finish the decorator immediately, even though the target
            // never began.
            if(isError) return true;
            if(isCancelled) return true;

            // While the download is pending, the sequence is never reported finished.
            if(!isTargetBegin) return false;

            return base.IsFinish();
        }

        //========================
        public override void OnUpdate()
        {
            if(!isTargetBegin) return;
            base.OnUpdate();
        }

        //========================
        public override void OnGUI()
        {
            if(!isTargetBegin) return;
            base.OnGUI();
        }
        //========================

        public override void OnApplicationPause(bool pause)
        {
            if(!isTargetBegin) return;
            base.OnApplicationPause(pause);
        }
        //========================
        //========================
        private bool isTargetBegin;
        private bool isError;

        private bool isCancelled;

        
        /// <summary>
        /// When true, a user cancel is treated like success rather than routed to onErrorSequence.
        /// </summary>
        private bool moveNextSequenceOnCancel;
        private bool IsNeverSleepSet;

        private SequenceBase<T> onErrorSequence;

        private List<ReqArgs> reqList;

        private DialogSetting dialogSetting;

        System.Func<List<ReqArgs>> createRequestFunc;

        private Coroutine m_dl_task;
    }
}
