/*
 * Starts loading commentary voice assets as soon as it is constructed. It keeps one
 * CommentVoiceLoader in a static field shared by all instances, so a loader that is already ready
 * is reused. Callers poll IsDLDone, which becomes true when the loader finishes, when it was
 * already ready, or when the commentary asset list is not fully present locally.
 */
using System.Collections;
using UnityEngine;

namespace Sound
{
    public class CommentVoiceAssetBundleLoader
    {
        /// <summary>
        /// Shared across instances; DisposeLoadedAssets clears it so the next load creates a new
        /// loader.
        /// </summary>
        private static CommentVoiceLoader s_loader = null;

        public static void DisposeLoadedAssets()
        {
            if (s_loader != null)
            {
                s_loader.Dispose();
                s_loader = null;
            }
        }

        public CommentVoiceAssetBundleLoader()
        {
            IsDLDone = false;
            IsError = false;
            IsCancelled = false;
            var cur_host = Commentary.Manager.CurrentHost;
            var cur_commentator = Commentary.Manager.CurrentCommentator;
            Commentary.Manager.CurrentHost = Config.ConfigWatcher.Config.Device.SelectHost;
            Commentary.Manager.CurrentCommentator = Config.ConfigWatcher.Config.Device.SelectCommentator;

            // If the configured host or commentator differs from the previous one, the loaded
            // sounds and the shared loader are both dropped, so voices for the new selection are
            // loaded afresh.
            if ((Commentary.Manager.CurrentHost != cur_host) ||
                (Commentary.Manager.CurrentCommentator != cur_commentator))
            {
                CommentVoiceLoader.DisposeLoadedSounds();
                DisposeLoadedAssets();
            }
            GlobalSceneManager.StartGlobalCoroutine(dlTask());
        }

        public bool IsDLDone { get; private set; }

        public bool IsError { get; private set; }

        public bool IsCancelled { get; private set; }

        private IEnumerator dlTask()
        {
            if (DLFileList.Manager.GetLocalStatus(DLFileList.Defines.FileListID.CommentaryAssets) != DLFileList.Manager.LocalStatus.Completed)
            {
                IsDLDone = true;
                yield break;
            }
            // An existing loader that is not yet ready is asked to load again rather than being
            // replaced.
            if (s_loader == null)
            {
                s_loader = new CommentVoiceLoader();
            }
            else if (s_loader.IsReady)
            {
                IsDLDone = true;
                yield break;
            }
            s_loader.LoadFromDLResources();
            while (!s_loader.IsDLDone)
            {
                yield return new WaitForEndOfFrame();
            }
            IsDLDone = true;
        }
    }
}
