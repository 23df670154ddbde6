/*
 * Wraps another sequence so it only starts after the plus-voice download step. OnEntry enters the
 * wrapped sequence at once when PlusVoiceUtil reports that no dialogue is needed or no download is
 * possible. Otherwise it starts dlTask, which polls a PlusVoiceAssetBundleDownloader each frame
 * and enters the wrapped sequence once it reports done without error. The flags isDLDone, isError
 * and isTargetBegin are shared by the coroutine and the overrides, which forward update, GUI and
 * pause calls only after the wrapped sequence has begun. On error the wrapped sequence is never
 * entered and IsFinish returns true.
 */
using System.Collections;
using UnityEngine;
using MJM.Sequence;

namespace Sound
{
    internal class DownloadPlusVoiceDecorator<T> : SequenceDecorator<T> where T : SequenceManager<T>
    {
        private bool isDLDone;//Downloaderの実行要求は$Fgで
        /// <summary>
        /// Set only after base.OnEntry has run, so the forwarding overrides never reach a sequence
        /// that was not entered.
        /// </summary>
        private bool isTargetBegin;
        private bool isError;//Downloaderの内部で判定し常時反映
        private Coroutine m_dl_task;

        //==========================================================================================
        //システム

        public DownloadPlusVoiceDecorator(SequenceBase<T> target, T parent) : base(target, parent) { }

        public override void OnEntry()
        {
            if (!PlusVoiceUtil.isNeedVoiceDownloadDialogue()
            || !PlusVoiceUtil.isDownloadPossible())
            {
                // Nothing here resets isDLDone, so once it is set, later entries of the same
                // instance also skip the download.
                isDLDone = true;
            }

            if (isDLDone)
            {
                base.OnEntry();
                isTargetBegin = true;
            }
            else
            {
                m_dl_task = CoroutineBeh.StartCoroutine(dlTask());
            }
        }

        public override void OnExit()
        {
            if (m_dl_task != null)
            {
                // Stopping the coroutine on exit keeps it from entering the wrapped sequence after
                // this decorator has left.
                CoroutineBeh.StopCoroutine(m_dl_task);
                m_dl_task = null;
            }
            base.OnExit();
        }

        public override SequenceBase<T> CreateNextSequence()
        {
            return base.CreateNextSequence();
        }

        //==========================================================================================
        //拡張

        private IEnumerator dlTask()
        {
            var downloader = new PlusVoiceAssetBundleDownloader();
            while (!downloader.IsDLDone
             && !downloader.IsError)
            {
                yield return new WaitForEndOfFrame();
            }
            isDLDone = true;
            isError = downloader.IsError;

            // After an error isAllowExecTarget is false, so the wrapped sequence is skipped and
            // only IsFinish lets the decorator end.
            if (isAllowExecTarget
            && !isTargetBegin)
            {
                base.OnEntry();
                isTargetBegin = true;
            }
            m_dl_task = null;
        }

        private bool isAllowExecTarget
        {
            get
            {
                //エラー時は常にスルー
                if (isError) return false;

                //終了してなければ止める
                if (!isDLDone) return false;
                return true;
            }
        }

        //==========================================================================================
        //実装

        public override bool IsFinish()
        {
            //エラー時は常にスルー
            if (isError) return true;

            //終了してなければ止める
            if (!isDLDone) return false;

            //サブすーが始まってなければ止める
            if (!isTargetBegin) return false;

            //普通に終わってよし
            return base.IsFinish();
        }
        public override void OnUpdate()
        {
            //サブすーが始まってなければ止める
            if (!isTargetBegin) return;

            if (!isAllowExecTarget) return;
            base.OnUpdate();
        }
        public override void OnGUI()
        {
            //サブすーが始まってなければ止める
            if (!isTargetBegin) return;

            if (!isAllowExecTarget) return;
            base.OnGUI();
        }

        public override void OnApplicationPause(bool pause)
        {
            //サブすーが始まってなければ止める
            if (!isTargetBegin) return;

            if (!isAllowExecTarget) return;
            base.OnApplicationPause(pause);
        }

    }
}
