/*
 * Loads the sound voice lists tied to a set of file list IDs in a coroutine that starts when the
 * object is built, then reloads the item effect asset bundle name list if BundleAssets is among
 * the IDs. Every load runs only after the previous one has finished, and each is polled once per
 * frame until its loading flag clears. IsFinished turns true only after the whole chain has
 * completed. A null or empty ID list marks the loader finished at once and starts nothing. Dispose
 * stops a coroutine that is still running, and IsFinished then stays false, so callers that poll
 * it wait forever.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using static DLFileList.Defines;
using static DLFileList.DLFileListLoader;
using Sound;

namespace DLFileList
{
    public class AssetHeaderListLoader : System.IDisposable
    {
        public AssetHeaderListLoader(List<FileListID> id_list)
        {
            // With nothing to load, the loader is finished at once and IdList stays null, so no
            // coroutine may be started.
            if(id_list == null || id_list.Count == 0)
            {
                this.IsFinished = true;
                return;
            }

            this.IdList = id_list;

            // The work begins as soon as the object exists, so callers only need to construct it
            // and poll IsFinished.
            m_dl_task = CoroutineBeh.StartCoroutine(dlTask());
        }

        public bool IsFinished{get; private set;}
        
        IEnumerator dlTask()
        {
            //リストに含まれるサウンドグループのリストを作る
            {
                // If id_list holds the same ID twice, its groups are added twice, and that group's
                // voice list is requested and awaited twice.
                List<AddonSoundInfo.SoundGroup> groups = new List<Sound.AddonSoundInfo.SoundGroup>();
                
                foreach(var id in this.IdList)
                {
                    // IDs with no case here add no groups.
                    switch(id)
                    {
                        case FileListID.BgmAssets:
                            groups.Add(AddonSoundInfo.SoundGroup.BGM_ITEM);
                            break;
                        case FileListID.BundleAssets:
                            groups.Add(AddonSoundInfo.SoundGroup.CASINO);
                            groups.Add(AddonSoundInfo.SoundGroup.PLUS_VOICE);
                            groups.Add(AddonSoundInfo.SoundGroup.SP_VOICE);
                            break;
                        case FileListID.CommentaryAssets:
                            groups.Add(AddonSoundInfo.SoundGroup.COMMENTARY);
                            break;
                        //ここで追加するのは使うものだけにする。
                        //デバッグロビー用のFileListIDは除外していることに注意。
                        case FileListID.OnlineAddon:
                        // These IDs are matched on purpose and add nothing, so they never trigger
                        // a voice list load.
                        case FileListID.EventAddon:
                            break;
                    }
                }

                // Groups load one at a time in list order, and the next request is sent only after
                // IsVoiceListLoading reports false for the current group.
                foreach(var group in groups)
                {
                    AddonSoundVoiceListLoader.LoadVoiceList(group);
                    while(AddonSoundVoiceListLoader.IsVoiceListLoading(group))
                    {
                        yield return null;
                    }
                }
            }

            //アイテム演出アセットバンドルの名前リストを更新
            if(this.IdList.Contains(FileListID.BundleAssets))
            {
                // This runs only after every voice list has finished loading.
                MJM.AgariEffectItem.AgariEffectItemListLoader.StartLoad();
                while(MJM.AgariEffectItem.AgariEffectItemListLoader.IsLoading)
                {
                    yield return null;
                }
            }

            // Clearing the handle lets a later Dispose skip StopCoroutine on a coroutine that has
            // already ended.
            this.IsFinished = true;
            m_dl_task = null;
        }
        
        public void Dispose()
        {
            if(m_dl_task != null)
            {
                // Stopping here leaves IsFinished false.
                CoroutineBeh.StopCoroutine(m_dl_task);
                m_dl_task = null;
            }
        }

        private List<FileListID> IdList;

        private Coroutine m_dl_task = null;
    }
}
