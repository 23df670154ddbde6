/*
 * Static helpers for tournament screens. They check whether the current game is a TournamentV2
 * game, hold a stage ID for recovery, read and write the stored ton and 3ma menu data, and prune
 * cached images for tournaments no longer in that data. They also fetch pro avatar info and
 * images. Avatar info goes through a static in-memory list keyed by user and tournament ID, used
 * only when every requested ID is in it. Image downloads run a coroutine that waits until every
 * requested image callback has returned, destroying each texture, and then calls the finish
 * callback.
 */
using System;
using System.Net;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MJM;
using Menu;
using MJM.Item;
using MJM.Network;
using MJM.Network.UserCustomize;

namespace Tournament
{
    /**
    * @class Tournament.Util
    * @brief トーナメント画面で使用する処理を集めたクラス
    */
    public class Util
    {
        /// <summary>
        /// True only when the mode is Dani or HighRank and the stored entry main mode is
        /// TournamentV2; a missing stored value gives false.
        /// </summary>
        public static bool IsTournamentV2Game()
        {
            if (GameModeUtil.IsDani() || GameModeUtil.IsHighRank())
            {
                var main_mode = UserDataManager.GetNullableData<MainModeType>(UserDataType.EntryMainModeType);
                if (main_mode.HasValue && main_mode.Value == MainModeType.TournamentV2)
                {
                    return true;
                }
            }

            return false;
        }

        //----------------------------------------------------------------------------
        // 途中停止以前のステージデータを一時的に格納
        //----------------------------------------------------------------------------
        static private StageID s_stage_id_for_recover = StageID.Unknown;
        /// <summary>
        /// StageID.Unknown means nothing is stored, and the Clear method resets to it.
        /// </summary>
        static public StageID StageID_ForRecover { get { return s_stage_id_for_recover; } }
        static public void SetStageID_ForRecover(StageID in_stage_id)
        {
            s_stage_id_for_recover = in_stage_id;
        }
        static public void ClearStageID_ForRecover()
        {
            s_stage_id_for_recover = StageID.Unknown;
        }

        /// <summary>
        /// Cache round ID of the pro avatars shown while matching: the tournament ID of the stored
        /// menu data for the game being entered (sanma or ton). 0 when this is no TournamentV2 game
        /// or the menu data is missing.
        /// </summary>
        static public int GetCacheRoundID_ForMatchingProAvatar()
        {
            if (!IsTournamentV2Game())
            {
                return 0;
            }
            var tournament_data = UserDataManager.GetData<TournamentV2ModeMenuData>(
                GameModeUtil.IsSanma() ? UserDataType.TournamentV2ModeMenuData3ma : UserDataType.TournamentV2ModeMenuDataTon);
            return (tournament_data != null) ? tournament_data.Schedule.TournamentID : 0;
        }

        static public void DeleteUnusedTournamentCacheImages()
        {
            // Holds zero to two IDs. If neither menu data exists, an empty list is passed to the
            // three calls below.
            var using_tournament_id_list = new List<int>();

            var tournament_data_ton = UserDataManager.GetData<TournamentV2ModeMenuData>(UserDataType.TournamentV2ModeMenuDataTon);
            if (tournament_data_ton != null)
            {
                using_tournament_id_list.Add(tournament_data_ton.Schedule.TournamentID);
            }
            var tournament_data_3ma = UserDataManager.GetData<TournamentV2ModeMenuData>(UserDataType.TournamentV2ModeMenuData3ma);
            if (tournament_data_3ma != null)
            {
                using_tournament_id_list.Add(tournament_data_3ma.Schedule.TournamentID);
            }

            LocalItemDB.DeleteUnusedTournamentProAvatarImage(using_tournament_id_list);
            LocalItemDB.DeleteUnusedTournamentProAvatarPartsImage(using_tournament_id_list);
            LocalItemDB.DeleteUnusedTournamentAvatarImage(using_tournament_id_list);
        }

        /// <summary>
        /// Returns true only when both data and param are found. On false the out values are still
        /// set, so one of them can be non-null; types other than Tonpu and Sanma give null for
        /// both.
        /// </summary>
        static public bool GetTournamentModeDatas(TournamentV2Type in_type, out TournamentV2ModeMenuData data, out TournamentV2ModeMenuParam param)
        {
            if (in_type == TournamentV2Type.Tonpu)
            {
                data = UserDataManager.GetData<TournamentV2ModeMenuData>(UserDataType.TournamentV2ModeMenuDataTon);
                param = UserDataManager.GetData<TournamentV2ModeMenuParam>(UserDataType.TournamentV2ModeMenuParamTon);
            }
            else if (in_type == TournamentV2Type.Sanma)
            {
                data = UserDataManager.GetData<TournamentV2ModeMenuData>(UserDataType.TournamentV2ModeMenuData3ma);
                param = UserDataManager.GetData<TournamentV2ModeMenuParam>(UserDataType.TournamentV2ModeMenuParam3ma);
            }
            else
            {
                data = null;
                param = null;
            }
            if (data == null)
            {
                return false;
            }
            if (param == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores the param under the Tonpu or Sanma key and returns true; any other type stores
        /// nothing and returns false.
        /// </summary>
        static public bool SetTournamentModeParam(TournamentV2Type in_type, TournamentV2ModeMenuParam param)
        {
            if (in_type == TournamentV2Type.Tonpu)
            {
                UserDataManager.SetData(UserDataType.TournamentV2ModeMenuParamTon, param);
                return true;
            }
            else if (in_type == TournamentV2Type.Sanma)
            {
                UserDataManager.SetData(UserDataType.TournamentV2ModeMenuParam3ma, param);
                return true;
            }

            return false;
        }

        //----------------------------------------------------------------------------
        // プロアバター情報
        //----------------------------------------------------------------------------
        static private readonly int AVATAR_INFO_CACHE_MAX = 1000;
        /// <summary>
        /// Static, so it outlives each loader, and entries are never removed. Additions stop once
        /// the count exceeds AVATAR_INFO_CACHE_MAX: at 1000 one more entry is still added, and at
        /// 1001 the loop breaks.
        /// </summary>
        static private List<AvatarPlateLoader.AvatarInfo> m_avatar_info_cache_list = new List<AvatarPlateLoader.AvatarInfo>();

        /// <summary>
        /// Serves from the cache only when every requested ID has an entry for this tournament; the
        /// first miss stops the scan and the whole list is requested. For example, IDs 5, 8 and 9
        /// with only 5 and 9 cached send one request for all three. An empty ID list counts as a
        /// full hit and calls back at once with OK and an empty list.
        /// </summary>
        static public void GetCacheOrDownloadProAvatarData(IEnumerable<int> proUserIDList, int tournamentID, ReceiveGetProAvatarDataV2Callback receiveCallback)
        {
            var cache_data_list = new List<AvatarPlateLoader.AvatarInfo>();
            var is_resend_request = false;
            {
                foreach (var pro_id in proUserIDList)
                {
                    var cache_data = m_avatar_info_cache_list.FirstOrDefault(x => x.UserID == pro_id && x.TournamentID == tournamentID);
                    if (cache_data == null)
                    {
                        is_resend_request = true;
                        break;
                    }
                    cache_data_list.Add(cache_data);
                }
            }

            // キャッシュがnullルパターンあったら再送
            if (is_resend_request)
            {
                // The callback always gets the server's result as received, but the cache is
                // filled only on success. An entry already cached for the same user and tournament
                // is not added twice.
                ApplicationServerAPI.RequestGetProAvatarDataV2(proUserIDList, tournamentID, (bool success, HttpStatusCode statusCode, List<AvatarPlateLoader.AvatarInfo> receivedList) =>
                {
                    if (success)
                    {
                        foreach (var info in receivedList)
                        {
                            if (m_avatar_info_cache_list.Count > AVATAR_INFO_CACHE_MAX)
                            {
                                break;
                            }
                            if (!m_avatar_info_cache_list.Exists(x => x.UserID == info.UserID && x.TournamentID == tournamentID))
                            {
                                m_avatar_info_cache_list.Add(info);
                            }
                        }
                    }

                    receiveCallback(success, statusCode, receivedList);
                });
            }
            else
            {
                // A full cache hit calls back synchronously, before this method returns.
                receiveCallback(true, HttpStatusCode.OK, cache_data_list);
            }
        }

        /// <summary>
        /// Linear search that must match both the user ID and the tournament ID.
        /// </summary>
        static public bool IsAvatarContains(List<Util.AvatarData> avatarList, int userID, int tournamentID)
        {
            foreach (var data in avatarList)
            {
                if (data.userID == userID && data.tournamentID == tournamentID)
                {
                    return true;
                }
            }
            return false;
        }

        /**
         * @class Tournament.Util.AvatarData
         * @brief アバター画像ダウンロード時の待ち管理をしたい場合に使用するクラス
         */
        public class AvatarData
        {
            public readonly int userID;
            public readonly int tournamentID;

            public AvatarData(int uid, int tid)
            {
                this.userID = uid;
                this.tournamentID = tid;
            }
        }

        /// <summary>
        /// An empty list calls back at once, synchronously; otherwise the work runs as a coroutine
        /// on CoroutineBeh and the callback comes later. A null callback is allowed in both paths.
        /// </summary>
        public static void DownloadAndCacheAvatarImage(List<AvatarData> avatarList, Action onDownloadFinished, bool isDispLoadingEffect)
        {
            if (avatarList.Count == 0)
            {
                // ダウンロードするモノがない場合は即座に完了を通知する
                if (onDownloadFinished != null)
                {
                    onDownloadFinished();
                }
            }
            else
            {
                CoroutineBeh.StartCoroutine(dlAvatarImageTask(avatarList, onDownloadFinished, isDispLoadingEffect));
            }
        }

        static private IEnumerator dlAvatarImageTask(List<AvatarData> avatarList, Action onDownloadFinished, bool isDispLoadingEffect)
        {
            // ローディングエフェクト_開始
            using (new MYNowLoadingEffect(isDispLoadingEffect))
            {
                // ここにいる間は待ちくん達
                var waiting_key_list = new List<AvatarData>();
                // Works on a separate copy, so avatarList is not modified. Each callback removes
                // one matching entry, so a pair repeated in the input needs one callback per copy.
                waiting_key_list.AddRange(avatarList);

                // キャラ画像リクエスト
                foreach (var data in avatarList)
                {
                    {
                        // Only the caching side effect is wanted, so the returned texture is
                        // destroyed. A null texture still counts as done, so a failed image does
                        // not hold up the wait.
                        LocalItemDB.RequestTournamentProAvatarImage(
                            new LocalItemDB.AvatarImageCacheKey(data.userID, data.tournamentID),
                            (LocalItemDB.AvatarImageCacheKey key, UnityEngine.Texture2D texture) =>
                            {
                                if (texture != null)
                                {
                                    GameObject.Destroy(texture); // テクスチャの扱いはさせないから破棄
                                }

                                var match_key = waiting_key_list.Find(x => x.userID == key.UserID && x.tournamentID == key.CacheRoundID);
                                if (match_key != null)
                                {
                                    waiting_key_list.Remove(match_key);
                                }
                            }
                        , false);
                    }
                }

                // どれか残っている間は完了ではない
                while (0 < waiting_key_list.Count)
                {
                    // Callbacks that ran during the requests above may already have emptied the
                    // list, in which case no frame is waited.
                    yield return new WaitForEndOfFrame();
                }

                // ダウンロードが完了後に実行したいコールバックがあったら実行
                if (onDownloadFinished != null)
                {
                    // Runs inside the using block, so the loading effect is still shown while the
                    // callback runs.
                    onDownloadFinished();
                }
            }
            // using_end;
        }

        /// <summary>
        /// Adds one loading effect on construction when enabled and removes it on the first Dispose
        /// only. Later Dispose calls do nothing, which keeps adds and removes balanced.
        /// </summary>
        private class MYNowLoadingEffect : IDisposable
        {
            readonly bool m_is_disp;
            bool m_is_disposed;
            public MYNowLoadingEffect(bool in_is_disp)
            {
                m_is_disp = in_is_disp;

                if (m_is_disp)
                {
                    ItemDispUtil.addNowLoadingEffect(1);
                }
            }

            public void Dispose()
            {
                if (m_is_disposed)
                {
                    return;
                }
                if (m_is_disp)
                {
                    ItemDispUtil.decNowLoadingEffect(1);
                }

                m_is_disposed = true;
            }
        }
    }
}
