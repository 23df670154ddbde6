/*
 * Loads downloaded BGM item sounds into the sound system. All BgmItemLoader instances share one
 * static BgmItemInnerLoader. It is created lazily by the first status or load call and released
 * only by DisposeStreamingAssets, since the instance Dispose does nothing.
 * BgmItemAssetBundleLoader runs a global coroutine over the set-list stage and reach ids. It
 * loads, one at a time, each id that is ready to load and not loaded yet, then sets IsDLDone.
 */
using System;

namespace Sound
{
    public class BgmItemLoader : IDisposable
    {
        /// <summary>
        /// Shared by every instance, so IsLoading on any instance reports this one loader.
        /// </summary>
        private static BgmItemInnerLoader s_loader = null;
        public BgmItemLoader()
        {

        }

        public AddonSoundLoader.ReadyStatus GetLoadingReadyStatus(AddonSoundInfo.SoundCategory in_category, AddonSoundDefines.MatchPatternOrder in_match_pattern = null)
        {
            if (s_loader == null)
            {
                s_loader = new BgmItemInnerLoader();
            }
            return s_loader.GetLoadingReadyStatus(in_category, in_match_pattern);
        }

        public bool IsLoading
        {
            get
            {
                if (s_loader != null)
                {
                    return s_loader.IsLoading;
                }
                return false;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Releases the shared loader; the next status or load call creates a fresh one.
        /// </summary>
        public static void DisposeStreamingAssets()
        {
            if (s_loader != null)
            {
                s_loader.Dispose();
                s_loader = null;
            }
        }

        /// <summary>
        /// A null callback does not replace a callback set earlier on the shared loader.
        /// </summary>
        public bool LoadFromDLResources(uint item_id, Action<AddonSoundLoadEndArgs> in_action_on_load_end = null)
        {
            if (BgmItemLoader.s_loader == null)
            {
                BgmItemLoader.s_loader = new BgmItemInnerLoader();
            }
            if (in_action_on_load_end != null)
            {
                BgmItemLoader.s_loader.SetActionOnLoadEnd(in_action_on_load_end);
            }
            return BgmItemLoader.s_loader.LoadFromDLResources(item_id);
        }
    }

    internal class BgmItemInnerLoader : AddonSoundLoader
    {
        public BgmItemInnerLoader()
            : base(AddonSoundInfo.SoundGroup.BGM_ITEM)
        {

        }
        /// <summary>
        /// Loads the item's files in the BGM category with scene scope.
        /// </summary>
        public bool LoadFromDLResources(uint item_id)
        {
            return this.LoadFromDLResources(
                AddonSoundInfo.SoundCategory.BGM,
                SoundManager.SoundDataScope.SCENE,
                BgmItemUtil.CreateVoiceFileMatchPatternOrder(item_id));
        }
    }

    public class BgmItemAssetBundleLoader
    {
        public BgmItemAssetBundleLoader()
        {
            this.IsDLDone = false;
            this.IsError = false;
            this.IsCancelled = false;
            GlobalSceneManager.StartGlobalCoroutine(this.dlTask());
        }

        public bool IsDLDone { get; private set; }
        public bool IsError { get; private set; }
        public bool IsCancelled { get; private set; }

        private System.Collections.IEnumerator dlTask()
        {
            {
                // Uses the same slot count as the download decorator: 8, or 1 in offline or replay
                // mode.
                int maxBgmListNum = 8;
                if (MJM.GameModeUtil.IsOfflineMode() || BribeVex.SpAPI.IsReplayGSE())
                {
                    maxBgmListNum = 1;
                }
                for (uint i = 0; i < maxBgmListNum; i++)
                {
                    uint stage_bgm_id = SoundManager.getSetListBgmID(i, BgmKind.BGM_DEFAULT);
                    uint reach_bgm_id = SoundManager.getSetListBgmID(i, BgmKind.REACH_DEFAULT);
                    // Zero ids are skipped, and only ids that are LOAD_READY and not already
                    // loaded are loaded.
                    if (stage_bgm_id != 0)
                    {
                        if (BgmItemUtil.GetLoadingReadyStatus(stage_bgm_id) == AddonSoundLoader.ReadyStatus.LOAD_READY
                            && !SoundManager.checkItemBgmIsLoaded(stage_bgm_id))
                        {
                            var fetcher = new BgmItemLoader();
                            fetcher.LoadFromDLResources(stage_bgm_id);
                            // Each load is awaited before the next one starts, because all
                            // fetchers share the static loader.
                            while (fetcher.IsLoading)
                            {
                                yield return new UnityEngine.WaitForEndOfFrame();
                            }
                        }
                    }
                    if (reach_bgm_id != 0)
                    {
                        if (BgmItemUtil.GetLoadingReadyStatus(reach_bgm_id) == AddonSoundLoader.ReadyStatus.LOAD_READY
                            && !SoundManager.checkItemBgmIsLoaded(reach_bgm_id))
                        {
                            var fetcher = new BgmItemLoader();
                            fetcher.LoadFromDLResources(reach_bgm_id);
                            while (fetcher.IsLoading)
                            {
                                yield return new UnityEngine.WaitForEndOfFrame();
                            }
                        }
                    }
                }
            }
            // Set only after every slot has been processed.
            this.IsDLDone = true;
        }
    }
}
