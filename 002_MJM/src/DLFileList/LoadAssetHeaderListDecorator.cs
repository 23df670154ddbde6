/*
 * Delays the wrapped sequence's entry until AssetHeaderListLoader has finished the loads for a
 * list of file list IDs. The list is either given at construction or produced by a factory on each
 * entry. Until the loader finishes, IsFinish returns false and the target's update, GUI and pause
 * callbacks are skipped. There is no error path, and the next sequence always comes from the base
 * decorator.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using MJM.Sequence;
using static DLFileList.Defines;
using static DLFileList.DLFileListLoader;

namespace DLFileList
{
    public class LoadAssetHeaderListDecorator<T>
        : SequenceDecorator<T> where T : SequenceManager<T>
    {
        public LoadAssetHeaderListDecorator(SequenceBase<T> target, List<FileListID> id_list, T parent)
            : base(target, parent)
        {
            this.IdList = id_list;
        }

        /// <summary>
        /// IdList starts empty and is replaced in OnEntry by the factory's result.
        /// </summary>
        public LoadAssetHeaderListDecorator(SequenceBase<T> target, System.Func<List<FileListID>> createFunc, T parent)
            : base(target, parent)
        {
            this.IdList = new List<FileListID>();

            this.createIdListFunc = createFunc;
        }

        public override void OnEntry()
        {
            //ここでリクエストリスト
            if(this.createIdListFunc != null)
            {
                // The factory is called anew on every entry.
                this.IdList = this.createIdListFunc();
            }

            // With no IDs, the target is entered synchronously and no loader is created.
            if(this.IdList.Count == 0)
            {
                base.OnEntry();
                isTargetBegin = true;
                return;
            }


            m_dl_task = CoroutineBeh.StartCoroutine(dlTask());
        }
        IEnumerator dlTask()
        {
            // The loader starts its own coroutine in its constructor; this coroutine only waits on
            // it, and the using block disposes it afterwards.
            using(var loader = new AssetHeaderListLoader(this.IdList))
            {
                while(!loader.IsFinished)
                {
                    yield return new UnityEngine.WaitForEndOfFrame();
                }
            }

            // The target is entered only after the loader has reported that it is finished.
            base.OnEntry();
            isTargetBegin = true;
        }

        /// <summary>
        /// Exiting early stops the waiting coroutine, so the target is never entered late.
        /// </summary>
        public override void OnExit()
        {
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
            return base.CreateNextSequence();
        }
        //========================
        public override bool IsFinish()
        {
            // The decorator stays unfinished until the target has been entered.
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

        private List<FileListID> IdList;

        System.Func<List<FileListID>> createIdListFunc;

        private Coroutine m_dl_task;

    }
}
