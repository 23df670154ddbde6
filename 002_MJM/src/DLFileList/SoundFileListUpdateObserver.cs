/*
 * Checks whether the bundle and BGM sound file lists need updating and passes a single boolean to
 * a callback. Start runs coroutines in Seq order, and each step launches the next itself through
 * RequestNextSequence. WAIT waits until the shared WaitIntervalCounter reports that its one-hour
 * interval has passed. UC_BUNDLE and UC_BGM each receive, load and check one file list and set
 * that type's flag in _updateList, and RES_UC calls the callback with true if any flag is set. The
 * running step is kept in _task so that Dispose or a new Start can stop it. A failed check only
 * clears its own flag; the chain goes on and the other type's flag still counts.
 */
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;

using static DLFileList.Defines;
using static DLFileList.DLFileListLoader;
using static DLFileList.DLFileListReceiver;

using AEWidget.Generic;

namespace DLFileList
{
    /// <summary>
    /// ファイルリスト更新チェッカー
    /// </summary>
    public class SoundFileListUpdateObserver : IDisposable
    {
        /// <summary>
        /// The argument is true only when at least one sound type needs updating; errors are
        /// reported as false.
        /// </summary>
        public delegate void UpdateResultEvent(bool in_isUpdate);
        /// <summary>
        /// Counts the Seq members; with the four shown, this is 4.
        /// </summary>
        public static readonly int SEQ_MAX = Enum.GetNames(typeof(Seq)).Length;

        /// <summary>
        /// 更新チェックまでの待機時間カウンター
        /// </summary>
        public static class WaitIntervalCounter
        {
            /// <summary>
            /// One hour: 1 hour, 0 minutes, 0 seconds.
            /// </summary>
            private static readonly TimeSpan WAIT_INTERVAL_SPAN = new TimeSpan(1, 0, 0);

            /// <summary>
            /// Kept so that a restart can stop the countdown that is still running.
            /// </summary>
            private static IEnumerator _task;

            /// <summary>
            /// False until a countdown completes, including before Start is first called, so an
            /// observer in WAIT stays there until some caller starts the count.
            /// </summary>
            public static bool IsFinish
            {
                get;
                private set;
            }

            /// <summary>
            /// カウント開始
            /// </summary>
            public static void Start()
            {
                // Restarting discards the running countdown, so the hour is measured again from
                // this call.
                if(_task != null)
                {
                    CoroutineBeh.StopCoroutine(_task);
                    _task = null;
                }
                IsFinish = false;

                var waitSpan = WAIT_INTERVAL_SPAN;
                _task = WaitSecTask(waitSpan);
                CoroutineBeh.StartCoroutine(_task);
            }

            private static IEnumerator WaitSecTask(TimeSpan in_waitSpan)
            {
                // Wall-clock time is sampled once per frame; for example, a countdown started at
                // 10:00 ends on the first frame at or after 11:00.
                var entry = DateTime.Now;
                var now = entry;
                while((now - entry) < in_waitSpan)
                {
                    now = DateTime.Now;
                    yield return null;
                }
                IsFinish = true;
                _task = null;
            }
        }

        //
        //
        // private
        //
        //
        private enum Seq
        {
            WAIT,
            UC_BUNDLE,
            UC_BGM,
            RES_UC,
        }

        private enum SoundType
        {
            BUNDLE,
            BGM,
        }

        /// <summary>
        /// Holds one flag per SoundType, indexed by (int)SoundType, which gives two entries: BUNDLE
        /// at 0 and BGM at 1.
        /// </summary>
        private readonly bool[] _updateList = new bool[Enum.GetNames(typeof(SoundType)).Length];
        private UpdateResultEvent _resultEvent;

        private Seq _seq;
        private IEnumerator _task;

        public SoundFileListUpdateObserver()
        {

        }

        public void Start(UpdateResultEvent in_resultEvent)
        {
            // Stops any chain still running from an earlier Start before the callback and flags
            // are replaced.
            DisposeTask();

            _resultEvent = in_resultEvent;
            ResetUpdateList();

            // 開始
            var isNext = RequestNextSequence(Seq.WAIT);
            // A false result means no task exists for the step; it is reported to the callback as
            // an error, that is, as false.
            if( !isNext )
            {
                ReceiveUpdateResult(true);
            }
        }

        public void Dispose()
        {
            DisposeTask();
            _resultEvent = null;
        }

        private bool IsUpdate()
        {
            // True if either sound type was flagged during this run.
            return _updateList.Any(r => r == true);
        }

        private void ResetUpdateList()
        {
            for( var i = 0 ; i < _updateList.Length ; i++ )
            {
                _updateList[i] = false;
            }
        }

        /// <summary>
        /// Maps a sound type to the file list ID that is used to load it and to query its local
        /// status.
        /// </summary>
        private FileListID? GetFileListID(SoundType in_soundType)
        {
            switch ( in_soundType )
            {
                case SoundType.BUNDLE:
                    return FileListID.BundleAssets;
                case SoundType.BGM:
                    return FileListID.BgmAssets;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Maps a sound type to the asset file list type that is received and used to build the
        /// file list path.
        /// </summary>
        private AssetFileListType? GetAssetFileListType(SoundType in_soundType)
        {
            switch ( in_soundType )
            {
                case SoundType.BUNDLE:
                    return AssetFileListType.Bundle;
                case SoundType.BGM:
                    return AssetFileListType.Bgm;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns false without starting anything when GetTask has no task for the step.
        /// </summary>
        private bool RequestNextSequence(Seq in_seq)
        {
            _task = GetTask(in_seq);
            if( _task == null )
            {
                return false;
            }

            _seq = in_seq;
            CoroutineBeh.StartCoroutine(_task);
            return true;
        }

        /// <summary>
        /// Each step clears _task before launching the next, so _task refers only to the step that
        /// is currently running.
        /// </summary>
        private void DisposeTask()
        {
            if( _task != null )
            {
                CoroutineBeh.StopCoroutine( _task );
                _task = null;
            }
        }

        private void ReceiveUpdateResult(bool in_isError = false)
        {
            // After Dispose the callback is null, so nothing is reported.
            if( _resultEvent == null ) return;
            if( in_isError )
            {
                _resultEvent(false);
            }
            else
            {
                _resultEvent(IsUpdate());
            }
        }

        /// <summary>
        /// Defines the chain WAIT → UC_BUNDLE → UC_BGM → RES_UC; each task is given the step that
        /// should follow it.
        /// </summary>
        private IEnumerator GetTask(Seq in_seq)
        {
            switch ( in_seq )
            {
                case Seq.WAIT:
                    return WaitSecTask(Seq.UC_BUNDLE);
                case Seq.UC_BUNDLE:
                    return UpdateCheckTask(Seq.UC_BGM, SoundType.BUNDLE);
                case Seq.UC_BGM:
                    return UpdateCheckTask(Seq.RES_UC, SoundType.BGM);
                case Seq.RES_UC:
                    return ReceiveUpdateResultTask();
            }
            return null;
        }

        private IEnumerator WaitSecTask(Seq in_next)
        {
            // Checks the shared static counter once per frame, so every observer waits on the same
            // one-hour window.
            while( !WaitIntervalCounter.IsFinish )
            {
                yield return null;
            }
            
            // Cleared before chaining, so that if no next task exists, _task is left null rather
            // than pointing at this finished coroutine.
            _task = null;

            // 次のシーケンスを開始
            var isNext = RequestNextSequence(in_next);
            if( !isNext )
            {
                ReceiveUpdateResult(true);
            }
        }

        private IEnumerator UpdateCheckTask(Seq in_next, SoundType in_soundType)
        {
            var isError = false;
            
            var assetFileListType = GetAssetFileListType(in_soundType);
            var fileListId = GetFileListID(in_soundType);

            // A sound type outside the two mappings counts as an error and skips every stage
            // below.
            if ( !assetFileListType.HasValue || !fileListId.HasValue )
            {
                isError = true;
            }

            // 決定情報取得
            if( !isError )
            {
                using ( var receiver = new DLFileListReceiver(assetFileListType.Value, false) )
                {
                    while ( receiver.IsDownloading )
                    {
                        // Waits at end of frame until the receiver has stopped downloading.
                        yield return new UnityEngine.WaitForEndOfFrame();
                    }
                    if ( receiver.IsError )
                    {
                        isError = true;
                    }
                    else
                    {
                        /* 決定情報の取得に成功 */
                    }
                }
            }

            // Json読み込み
            if( !isError )
            {
                // Loads the list from the local path that Util derives from the asset file list
                // type, using the Addon file type.
                var reqArgs = new DLFileListLoader.ReqArgs(
                    fileListId.Value,
                    Util.GetAssetDLFileListFullPath(assetFileListType.Value),
                    MJM.Delivery.FileType.Addon,
                    false
                    );

                using ( var loader = new DLFileListLoader(reqArgs) )
                {
                    while ( !loader.IsFinished )
                    {
                        yield return new UnityEngine.WaitForEndOfFrame();
                    }
                    // Either a load error or a decode error stops the status check.
                    if ( loader.IsError || loader.IsDecodeError )
                    {
                        isError = true;
                    }
                    else
                    {
                        /* Json読み込み完了 */
                    }
                }
            }

            // ステータス確認
            if( !isError )
            {
                // Any status not named below leaves the flag unchanged from its state after
                // ResetUpdateList.
                switch ( Manager.GetLocalStatus(fileListId.Value) )
                {
                    case Manager.LocalStatus.NeedFileList:
                    case Manager.LocalStatus.NeedResourceCheck:
                    case Manager.LocalStatus.NeedMissingResources:
                        _updateList[(int)in_soundType] = true;
                        break;

                    case Manager.LocalStatus.Completed:
                    case Manager.LocalStatus.BgmIsReady:
                        _updateList[(int)in_soundType] = false;
                        break;
                }
            }

            // 問題ありならステータス更新はない
            if( isError )
            {
                // A failed check clears this type's flag, so it cannot count as needing an update.
                _updateList[(int)in_soundType] = false;
            }

            // Cleared before the next step starts, for the same reason as in WaitSecTask.
            _task = null;

            // 次のシーケンスを開始
            var isNext = RequestNextSequence(in_next);
            if( !isNext )
            {
                ReceiveUpdateResult(true);
            }
        }

        private IEnumerator ReceiveUpdateResultTask()
        {
            // This is the last step; it reports IsUpdate through the callback, and nothing follows
            // it.
            _task = null;
            ReceiveUpdateResult();
            yield break;
        }
    }
}
