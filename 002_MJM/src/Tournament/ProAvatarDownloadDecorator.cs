/*
 * Wraps a sequence so that it starts only after the avatar images of the selectable pros in the
 * stored tournament menu data are downloaded into the cache. OnEntry starts a coroutine on the
 * parent. The coroutine builds the cache keys, shows one loading effect while
 * Util.DownloadAndCacheAvatarImage runs, and then enters the wrapped sequence. Until then IsFinish
 * reports false, and update, GUI and pause events are not forwarded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MJM;
using MJM.Item;
using MJM.Sequence;
using Menu;

namespace Tournament
{
    /**
    * @class Tournament.ProAvatarDownloadDecorator
    * @brief 対象シーケンスの開始前に、選択可能なプロのアバター画像をダウンロードしてキャッシュする
    */
    class ProAvatarDownloadDecorator<T> : SequenceDecorator<T> where T : SequenceManager<T>
    {
        bool isDLDone;
        /// <summary>
        /// Set once the wrapped sequence's OnEntry has run, so it runs only once whether OnEntry or
        /// dlTask reaches it first.
        /// </summary>
        bool isTargetBegin;
        bool isError;
        bool isCancelled;
        TournamentV2Type tournamentType;

        public ProAvatarDownloadDecorator(SequenceBase<T> target, T parent, TournamentV2Type tournamentType) : base(target, parent)
        {
            this.tournamentType = tournamentType;
        }

        public override void OnEntry()
        {
            // Unity runs the coroutine up to its first yield inside this call. With no keys the
            // download completes at once and dlTask itself enters the target, so the isTargetBegin
            // check below then skips it.
            parent.StartCoroutine(dlTask());
            if (isAllowExecTarget && !isTargetBegin)
            {
                base.OnEntry();
                isTargetBegin = true;
            }
        }

        public override SequenceBase<T> CreateNextSequence()
        {
            return base.CreateNextSequence();
        }

        /**
        * @brief 選択可能なプロのキャッシュキーを重複なく列挙する
        */
        void listupSelectableProID(List<LocalItemDB.AvatarImageCacheKey> dst_list, TournamentV2ModeMenuData tournamentData)
        {
            // A null list or null data leaves the list unchanged.
            if (dst_list == null)
            {
                return;
            }
            if (tournamentData == null)
            {
                return;
            }

            int tournament_id = tournamentData.Schedule.TournamentID;
            foreach (var pro in tournamentData.SelectProData.ProList)
            {
                // User ID 0 is skipped, and duplicates are dropped using the key type's equality
                // in Contains.
                if (pro.UserID == 0)
                {
                    continue;
                }
                // Every key uses the schedule's tournament ID as its cache round.
                var cache_key = new LocalItemDB.AvatarImageCacheKey(pro.UserID, tournament_id);
                if (!dst_list.Contains(cache_key))
                {
                    dst_list.Add(cache_key);
                }
            }
        }

        IEnumerator dlTask()
        {
            var cache_key_list = new List<LocalItemDB.AvatarImageCacheKey>();
            // Tonpu reads the ton menu data and Sanma the 3ma data. Any other type, or missing
            // data, leaves the list empty, and the download then finishes at once.
            if (tournamentType == TournamentV2Type.Tonpu)
            {
                TournamentV2ModeMenuData tournament_data_ton;
                if (UserDataManager.GetData<TournamentV2ModeMenuData>(UserDataType.TournamentV2ModeMenuDataTon, out tournament_data_ton))
                {
                    listupSelectableProID(cache_key_list, tournament_data_ton);
                }
            }
            else
            {
                TournamentV2ModeMenuData tournament_data_3ma;
                if (tournamentType == TournamentV2Type.Sanma && UserDataManager.GetData<TournamentV2ModeMenuData>(UserDataType.TournamentV2ModeMenuData3ma, out tournament_data_3ma))
                {
                    listupSelectableProID(cache_key_list, tournament_data_3ma);
                }
            }

            // ローディングエフェクト_開始
            ItemDispUtil.addNowLoadingEffect(1);
            {
                bool is_finished = false;
                var avatar_data_list = new List<Util.AvatarData>();
                foreach (var cache_key in cache_key_list)
                {
                    // The download is given false for its own effect, so only the single effect
                    // added here is shown.
                    avatar_data_list.Add(new Util.AvatarData(cache_key.UserID, cache_key.CacheRoundID));
                }
                Util.DownloadAndCacheAvatarImage(avatar_data_list, () =>
                {
                    is_finished = true;
                }, false);

                // Polls once per frame until the completion callback sets the flag.
                while (!is_finished)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            // ローディングエフェクト_終了
            ItemDispUtil.decNowLoadingEffect(1);

            // Marked done before the check, so isAllowExecTarget can now pass.
            isDLDone = true;
            if (isAllowExecTarget && !isTargetBegin)
            {
                base.OnEntry();
                isTargetBegin = true;
            }
        }

        public override bool IsFinish()
        {
            // An error or a cancellation ends the decorator without waiting for the target.
            // Otherwise it finishes only after the download and the target's entry, and then as
            // the target reports.
            if (isError)
            {
                return true;
            }
            if (isCancelled)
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

        /// <summary>
        /// True only once the download has finished, with no error and no cancellation.
        /// </summary>
        bool isAllowExecTarget
        {
            get
            {
                if (isError)
                {
                    return false;
                }
                if (isCancelled)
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
    }
}
