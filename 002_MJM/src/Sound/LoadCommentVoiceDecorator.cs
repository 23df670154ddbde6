/*
 * Wraps a sequence so that commentary voices are loaded before the wrapped sequence starts.
 * OnEntry starts the target at once when the commentary system is off or voice loading is not
 * possible. Otherwise it runs a coroutine that waits on a CommentVoiceAssetBundleLoader and then
 * starts the target. Until the target has begun, update, GUI and pause calls are swallowed. If
 * loading reports an error, the target is never started and IsFinish reports true so the sequence
 * can move on.
 */
using MJM.Sequence;
using System.Collections;
using UnityEngine;
using MJM;

namespace Sound
{
    internal class LoadCommentVoiceDecorator<T> : SequenceDecorator<T>
        where T : SequenceManager<T>
    {
        /// <summary>
        /// Set once loading is over or skipped; together with isError it decides isAllowExecTarget.
        /// </summary>
        private bool isDLDone = false;
        /// <summary>
        /// Prevents the target's OnEntry from being called twice, once from OnEntry and once from
        /// the coroutine.
        /// </summary>
        private bool isTargetBegin = false;
        private bool isError = false;
        private Coroutine m_dl_task;

        public LoadCommentVoiceDecorator(SequenceBase<T> target, T parent)
            : base(target, parent)
        {
        }

        public override void OnEntry()
        {
            if (!Commentary.Config.IsSystemEnable || !Commentary.Config.isVoiceLoadPossible())
            {
                isDLDone = true;
            }
            if (isDLDone)
            {
                base.OnEntry();
                isTargetBegin = true;
            }
            else
            {
                // The handle is kept so OnExit can stop the coroutine if the sequence is left
                // before loading ends.
                m_dl_task = CoroutineBeh.StartCoroutine(dlTask());
            }
        }

        public override void OnExit()
        {
            if (m_dl_task != null)
            {
                CoroutineBeh.StopCoroutine(m_dl_task);
                m_dl_task = null;
            }
            base.OnExit();
        }

        public override SequenceBase<T> CreateNextSequence()
        {
            return base.CreateNextSequence();
        }

        private IEnumerator dlTask()
        {
            var loader = new CommentVoiceAssetBundleLoader();
            // Polled once per frame; the loader begins its own work in its constructor.
            while (!loader.IsDLDone && !loader.IsCancelled && !loader.IsError)
            {
                yield return new WaitForEndOfFrame();
            }
            isDLDone = true;
            isError = loader.IsError;
            if (isAllowExecTarget && !isTargetBegin)
            {
                base.OnEntry();
                isTargetBegin = true;
            }
            m_dl_task = null;
        }

        public override bool IsFinish()
        {
            // An error ends the decorator at once without running the target.
            if (isError)
            {
                return true;
            }
            if (!isDLDone)
            {
                return false;
            }
            if (!isTargetBegin)
            {
                return false;
            }
            return base.IsFinish();
        }

        public override void OnUpdate()
        {
            if (!isTargetBegin)
            {
                return;
            }
            if (!isAllowExecTarget)
            {
                return;
            }
            base.OnUpdate();
        }

        public override void OnGUI()
        {
            if (!isTargetBegin)
            {
                return;
            }
            if (!isAllowExecTarget)
            {
                return;
            }
            base.OnGUI();
            if (!isDLDone)
            {
                DispUtil.dispLoading_OnGUI(true);
            }
        }

        public override void OnApplicationPause(bool pause)
        {
            if (!isTargetBegin)
            {
                return;
            }
            if (!isAllowExecTarget)
            {
                return;
            }
            base.OnApplicationPause(pause);
        }
        #region Property
        private bool isAllowExecTarget
        {
            get
            {
                if (isError)
                {
                    return false;
                }
                if (!isDLDone)
                {
                    return false;
                }
                return true;
            }
        }
        #endregion
    }
}
