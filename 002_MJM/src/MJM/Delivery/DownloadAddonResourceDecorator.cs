/*
 * Wraps a sequence so that an addon download runs first. The wrapped target's OnEntry, OnUpdate,
 * OnGUI and OnApplicationPause are passed on only after the download has finished without error or
 * cancel. The dlTask coroutine copies the downloader's flags into this object's fields. The
 * lifecycle methods read those fields through isAllowExecTarget. On error or cancel, IsFinish is
 * true at once and CreateNextSequence returns onErrorSequence instead of the target's next
 * sequence.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using AEU = DraveBex;

using DraveBex;
using ZENROTOR;
using MJM.Sequence;

namespace MJM.Delivery
{
    internal class DownloadAddonResourceDecorator<T> : SequenceDecorator<T> where T : SequenceManager<T>
    {

        /// <summary>
        /// These four flags are written only by dlTask, from the downloader, or when the target
        /// starts.
        /// </summary>
        private bool isDLDone;
        /// <summary>
        /// Makes sure base.OnEntry runs exactly once, whether OnEntry or the end of dlTask reaches
        /// it first.
        /// </summary>
        private bool isTargetBegin;
        private bool isError;
        private bool isCanceled;

        private DownloadList dlList;
        private SequenceBase<T> onErrorSequence;

        private DownloadList externalDlList;
        private Sound.AddonSoundDownloadList soundDlList;
        private AssetBundleUtil.AssetDownloadList rawAssetDlList;

        public DownloadAddonResourceDecorator
            (SequenceBase<T> target,
            SequenceBase<T> onErrorSequence,
            DownloadList dlList,
            DownloadList externalDlList,
            Sound.AddonSoundDownloadList soundDlList,
            AssetBundleUtil.AssetDownloadList rawAssetDlList,
            T parent)
            :
            base(target, parent)
        {
            this.dlList = dlList;
            this.externalDlList = externalDlList;
            this.soundDlList = soundDlList;
            this.rawAssetDlList = rawAssetDlList;
            this.onErrorSequence = onErrorSequence;
        }
        /// <summary>
        /// Sound and raw asset lists are passed as null.
        /// </summary>
        public DownloadAddonResourceDecorator(SequenceBase<T> target,
            SequenceBase<T> onErrorSequence,
            DownloadList dlList,
            DownloadList externalDlList,
            T parent)
            : this(target, onErrorSequence,
            dlList,
            externalDlList,
            null,
            null,
            parent)
        { }


        /// <summary>
        /// External, sound and raw asset lists are passed as null.
        /// </summary>
        public DownloadAddonResourceDecorator(SequenceBase<T> target,
            SequenceBase<T> onErrorSequence,
            DownloadList dlList,
            T parent)
            : this(target, onErrorSequence,
            dlList,
            null,
            null,
            null,
            parent)
        { }

        public override void OnEntry()
        {
            // If the download has already finished by the time StartCoroutine returns, dlTask has
            // already begun the target, and the check below will not start it again. Otherwise
            // dlTask begins the target later.
            parent.StartCoroutine(dlTask());
            if (isAllowExecTarget && !isTargetBegin)
            {
                base.OnEntry();
                isTargetBegin = true;
            }
        }


        /// <summary>
        /// Error and cancel both send control to onErrorSequence. Otherwise the target's own next
        /// sequence is used.
        /// </summary>
        public override SequenceBase<T> CreateNextSequence()
        {
            if (isError || isCanceled)
            {
                return onErrorSequence;
            }
            else
            {
                return base.CreateNextSequence();
            }
        }




        IEnumerator dlTask()
        {
            // The using block disposes the downloader once polling ends, which puts back any sleep
            // timeout it changed.
            using (AddonResourceDownloader downloader = new AddonResourceDownloader(dlList,
                this.externalDlList,
                this.soundDlList,
                this.rawAssetDlList))
            {
                // Polls once per frame until the downloader reports done, canceled or error.
                while (!downloader.IsDLDone && !downloader.IsCanceled && !downloader.IsError)
                {
                    yield return new WaitForEndOfFrame();
                }

                this.isDLDone = true;
                this.isCanceled = downloader.IsCanceled;
                this.isError = downloader.IsError;
            }

            if (isAllowExecTarget && !isTargetBegin)
            {
                base.OnEntry();
                isTargetBegin = true;
            }
        }


        /// <summary>
        /// Error or cancel ends at once. Otherwise the decorator waits for the download and for the
        /// target to start, and then defers to the target.
        /// </summary>
        public override bool IsFinish()
        {
            if (isError) { return true; }
            if (isCanceled) { return true; }


            if (!isDLDone) { return false; }

            if (!isTargetBegin) { return false; }

            return base.IsFinish();
        }



        /// <summary>
        /// Before the target has started, updates are swallowed, so the target never gets OnUpdate
        /// ahead of OnEntry.
        /// </summary>
        public override void OnUpdate()
        {
            if (!isTargetBegin) { return; }
            if (!isAllowExecTarget) { return; }
            base.OnUpdate();
        }

        public override void OnGUI()
        {
            if (!isTargetBegin) { return; }
            if (!isAllowExecTarget) { return; }
            base.OnGUI();
        }

        public override void OnApplicationPause(bool pause)
        {
            if (!isTargetBegin) { return; }
            if (!isAllowExecTarget) { return; }
            base.OnApplicationPause(pause);
        }


        /// <summary>
        /// True only after a finished download with no error and no cancel.
        /// </summary>
        bool isAllowExecTarget
        {
            get
            {
                if (isError) { return false; }

                if (isCanceled) { return false; }

                if (!isDLDone) { return false; }

                return true;
            }
        }


    }
}
