/*
 * Holds back the wrapped sequence until every given AEFileSetManager reports IsLoaded. OnEntry
 * starts a coroutine on the manager that issues loads and then polls once per frame. When all
 * files are loaded, the coroutine sets isDone and calls the wrapped OnEntry. Until then IsFinish
 * returns false and OnUpdate and OnGUI return early, so the manager keeps this sequence current
 * while the wrapped one does nothing. isTargetBegin ensures the wrapped OnEntry runs only once,
 * whichever path reaches it first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DraveBex.FileManage;

namespace MJM.Sequence
{
    /// <summary>
    /// シーケンスを開始する前にAEファイルを読むデコレーター
    /// </summary>
    class LoadAEFileDecorator<T> : SequenceDecorator<T> where T : SequenceManager<T>
    {
        /// <summary>
        /// ロードが終了したかどうか
        /// </summary>
        bool isDone;

        /// <summary>
        /// 基底シーケンスを開始したかどうか
        /// </summary>
        bool isTargetBegin;

        /// <summary>
        /// Each entry pairs a manager with a delivery file name; a null or empty name means the
        /// plain Load path.
        /// </summary>
        List<Prj.Tuple<AEFileSetManager, string>> managers;

        public LoadAEFileDecorator(SequenceBase<T> target, List<AEFileSetManager> managers, T parent)
            : base(target, parent)
        {
            // Every manager gets a null name here, so loadTask always calls Load(true) for this
            // constructor.
            this.managers = managers.Select(m => Prj.TupleUtil.Make(m, (string)null)).ToList();
        }
        /// <summary>
        /// デリバリーファイルをロードする場合はこちら
        /// </summary>
        public LoadAEFileDecorator(SequenceBase<T> target, List<Prj.Tuple<AEFileSetManager, string>> managers, T parent)
            : base(target, parent)
        {
            this.managers = managers;
        }
        IEnumerator loadTask()
        {
            foreach (var manager in managers)
            {
                // Managers already loaded or loading get no second request, but the wait below
                // still includes them.
                if (!manager.Item1.IsLoaded && !manager.Item1.IsLoading)
                {
                    if (string.IsNullOrEmpty(manager.Item2))
                    {
                        manager.Item1.Load(true);
                    }
                    else
                    {
                        manager.Item1.LoadDeliveryFile(manager.Item2, true);
                    }
                }
            }
            // TrueForAll is true for an empty list, so the wait then ends at once; if any IsLoaded
            // never turns true, the wrapped sequence never starts.
            while (
                !managers.TrueForAll(
                    delegate(Prj.Tuple<AEFileSetManager, string> manager)
                    {
                        return manager.Item1.IsLoaded;
                    }
                )
            )
            {
                yield return new WaitForEndOfFrame();
            }
            isDone = true;

            if (!isTargetBegin)
            {
                // base.OnEntry is the decorator forwarding, which reaches the wrapped sequence's
                // OnEntry.
                base.OnEntry();
                isTargetBegin = true;
            }
        }
        public override void OnEntry()
        {
            // Unity runs a coroutine up to its first yield inside StartCoroutine, so when every
            // file is already loaded, loadTask has set both flags before the check below runs.
            parent.StartCoroutine(loadTask());
            //ロードが終了済か
            if (isDone)
            {
                //未開始か
                if (!isTargetBegin)
                {
                    base.OnEntry();
                    isTargetBegin = true;
                }
            }
        }
        public override bool IsFinish()
        {
            //ロードが終了していなければ
            if (!isDone)
            {
                // Without this guard, a wrapped sequence whose IsFinish is already true could end
                // before it is ever entered.
                return false;
            }
            //一回もシーケンスが開始していなければ
            if (!isTargetBegin)
            {
                return false;
            }

            return base.IsFinish();
        }
        public override void OnUpdate()
        {
            //一回もシーケンスが開始していなければ実行しない
            if (!isTargetBegin)
            {
                return;
            }

            base.OnUpdate();
        }
        public override void OnGUI()
        {
            //一回もシーケンスが開始していなければ実行しない
            if (!isTargetBegin)
            {
                return;
            }

            base.OnGUI();
        }

    }
}
