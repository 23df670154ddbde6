/*
 * Builds tournament avatar plates for a list of users and fills them in as server data arrives.
 * CreateAvatars makes placeholder plates, asks each plate for its avatar image, and fetches avatar
 * info in one batch through Util.GetCacheOrDownloadProAvatarData. Each received info sets the
 * plate's name, pro rank and three item IDs, then loads the BG, Waku and Surface textures; each
 * item ID is requested once and its texture is shared by every plate that uses it. An
 * AvatarPlateExteriorDataWatcher records each piece requested and received per user and cache
 * round, so callers can ask whether a plate still waits. AvatarPlateLoader_Advanced adds per-plate
 * loading effects that end once nothing is pending or a timeout passes, and Dispose tears down
 * plates and textures.
 */
using System;
using System.Net;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using MJM;
using MJM.Network;
using MJM.Network.UserCustomize;
using MJM.Item;
using Menu;

namespace Tournament
{
    /**
    * @class Tournament.AvatarPlateLoader
    * @brief TournamentAvatarPlateのFactoryでロードは内部メソッド化
    */
    public class AvatarPlateLoader : IDisposable
    {
        /// <summary>
        /// Dispose sets this first, and onAvatarInfoListReceived checks it to drop replies that
        /// arrive after disposal.
        /// </summary>
        bool m_is_disposed = false;

        //----------------------------------------------------------------------------
        // データクラス
        //---------------------------------------------------------------------------
        /**
        * @class Tournament.AvatarPlateLoader.UserInfo
        * @brief 作成したいアバタープレートのリスト用のデータクラス
        */
        public class UserInfo
        {
            public readonly int UserID;
            public readonly UserAccountType AccountType;

            public UserInfo(int userID, UserAccountType accountType)
            {
                this.UserID = userID;
                this.AccountType = accountType;
            }
        }
        /**
        * @class Tournament.AvatarPlateLoader.AvatarInfo
        * @brief サーバから受け取ったデータ
        */
        public class AvatarInfo
        {
            public readonly int UserID;
            public readonly string NickName;
            public readonly UserAccountType AccountType; // グランドチャンピオンかどうかなど
            public readonly DaniLevel Dani; // プロ位
            public readonly uint WakuItemID;
            public readonly uint BgItemID;
            public readonly uint SurfaceItemID;
            public readonly int TournamentID; // キャッシュ用

            public AvatarInfo(int user_id, string nickname, UserAccountType account_type, DaniLevel dani, uint waku_item_id, uint bg_item_id, uint surface_item_id, int tournament_id)
            {
                this.UserID = user_id;
                this.NickName = nickname;
                this.AccountType = account_type;
                this.Dani = dani;
                this.WakuItemID = waku_item_id;
                this.BgItemID = bg_item_id;
                this.SurfaceItemID = surface_item_id;
                this.TournamentID = tournament_id;
            }

            /// <summary>
            /// Builds a one-line JSON object with string.Format. The doubled braces at each end
            /// become literal braces, and enums are written as their integer values. A null
            /// nickname is written as an empty string, so user_id 12 with no nickname starts as
            /// {"user_id":12, "nickname":"", ...}.
            /// </summary>
            public string ToJSONString()
            {
                string GetTypeString(UserAccountType t) => ((int)t).ToString();
                string GetDaniString(DaniLevel t) => ((int)t).ToString();
                var JsonString = string.Format
                (
                    "{{\"user_id\":{0}, \"nickname\":\"{1}\", \"account_type\":{2}, \"dani\":{3}, \"waku_item_id\":{4}, \"bg_item_id\":{5}, \"surface_item_id\":{6}, \"tournament_id\":{7}}}",
                    UserID, NickName ?? string.Empty, GetTypeString(AccountType), GetDaniString(Dani), WakuItemID, BgItemID, SurfaceItemID, TournamentID
                );
                return JsonString;
            }

            public override string ToString()
            {
                return ToJSONString();
            }
        }
        /**
        * @class Tournament.AvatarPlateLoader.TexInfo
        * @brief 既に取得したテクスチャデータ
        */
        class TexInfo : IDisposable
        {
            public readonly uint ItemID;
            /// <summary>
            /// Owned by this entry once stored. Dispose destroys it and nulls the field, so a
            /// second Dispose does nothing.
            /// </summary>
            private Texture2D m_item_texture;

            public TexInfo(uint item_id, Texture2D texture)
            {
                this.ItemID = item_id;
                this.m_item_texture = texture;
            }

            public Texture2D ItemTexture { get { return m_item_texture; } }

            public void Dispose()
            {
                if (m_item_texture != null)
                {
                    UnityEngine.Object.Destroy(m_item_texture);
                    m_item_texture = null;
                }
            }
        }

        /// <summary>
        /// Holds the round from the latest CreateAvatars call. Item texture requests started
        /// afterwards build their cache keys with it, so a new call changes the key for later
        /// loads.
        /// </summary>
        int m_cache_round_id = 0;
        /// <summary>
        /// Grows across CreateAvatars calls and is emptied only by Dispose. Each call returns this
        /// same list object, not just the plates it added.
        /// </summary>
        List<TournamentAvatarPlate> m_avatar_list = new List<TournamentAvatarPlate>();
        /// <summary>
        /// Lets AvatarPlateLoader_Advanced walk the same plates to manage their ready flags.
        /// </summary>
        protected List<TournamentAvatarPlate> AvatarPlateList { get { return m_avatar_list; } }
        List<AvatarInfo> m_avatar_info_list = new List<AvatarInfo>();
        /// 全アバター品のID → 要素は重複しない
        List<uint> m_texture_request_list = new List<uint>();
        /// 全アバターロードされた品のリスト → 要素は重複しない
        List<TexInfo> m_loaded_texture_list = new List<TexInfo>();

        /// <summary>
        /// Tracks pending exterior data per user and cache round. A wait is opened with
        /// OnExteriorDataRequested before each request is issued and closed with
        /// OnExteriorDataReceived in its callback; IsWaitingAnyExteriorData reads this state.
        /// </summary>
        AvatarPlateExteriorDataWatcher m_exterior_watcher = new AvatarPlateExteriorDataWatcher();

        /**
        * @brief 外観データのいずれかを待ち受け中か
        */
        public bool IsWaitingAnyExteriorData(int in_user_id, int in_cache_round_id)
        {
            return m_exterior_watcher.IsWaitingAnyExteriorData(in_user_id, in_cache_round_id);
        }

        /**
        * @brief サーバからプロリストデータを引いてアバタープレートを作る
        */
        public List<TournamentAvatarPlate> CreateProAvatars(List<int> in_pro_list, int in_cache_round_id)
        {
            // Marks every ID as a pro account and delegates. CreateAvatars is not virtual, so this
            // always runs the base version.
            var user_list = new List<UserInfo>();
            foreach (var t in in_pro_list)
            {
                user_list.Add(new UserInfo(t, UserAccountType.Pro));
            }
            return CreateAvatars(user_list, in_cache_round_id);
        }

        /**
        * @brief サーバからユーザーリストデータを引いてアバタープレートを作る
        */
        public List<TournamentAvatarPlate> CreateAvatars(List<UserInfo> in_user_info_list, int in_cache_round_id)
        {
            // Overwrites the round used by every later texture key; the same value is also stored
            // in each new plate.
            m_cache_round_id = in_cache_round_id;

            foreach (var user_info in in_user_info_list)
            {
                {
                    // Makes one plate per entry, even for repeated user IDs. A later info reply is
                    // applied only to the last such plate (FindLast in onAvatarInfoReceived).
                    var avatar_plate = new TournamentAvatarPlate(user_info.UserID, m_cache_round_id);
                    avatar_plate.AccountType = user_info.AccountType;
                    avatar_plate.NameLabel = string.Empty;
                    avatar_plate.DaniVisible = false;
                    avatar_plate.ReqVisible(false);  // グラチャンかどうかのリクを非表示にしておく

                    // アバター画像リクエスト
                    m_exterior_watcher.OnExteriorDataRequested(user_info.UserID, m_cache_round_id, AvatarPlateExteriorDataWatcher.WatchTarget.AvatarTexture);
                    // Copies are taken for the callback, so it reports the round of this call even
                    // if a later CreateAvatars has changed m_cache_round_id by the time the image
                    // arrives.
                    int tmp_user_id = user_info.UserID;
                    int tmp_cache_round_id = m_cache_round_id;
                    // The wait is opened just above, before this call, so the request is
                    // registered ahead of the matching receive even if the callback runs within
                    // this call.
                    avatar_plate.RequestCachedProAvatarTImage(() =>
                    {
                        m_exterior_watcher.OnExteriorDataReceived(tmp_user_id, tmp_cache_round_id, AvatarPlateExteriorDataWatcher.WatchTarget.AvatarTexture);
                    });

                    m_avatar_list.Add(avatar_plate);
                }
            }

            // An empty input list sends no info request, and the method just returns the existing
            // list.
            if (in_user_info_list.Count > 0)
            {
                // Sends one batch request for all listed IDs, each with its own AvatarInfo wait;
                // duplicate IDs are passed on as they are.
                var id_list = in_user_info_list.Select(x => x.UserID).ToList();
                foreach (var id in id_list)
                {
                    m_exterior_watcher.OnExteriorDataRequested(id, m_cache_round_id, AvatarPlateExteriorDataWatcher.WatchTarget.AvatarInfo);
                }
                Util.GetCacheOrDownloadProAvatarData(id_list, m_cache_round_id, onAvatarInfoListReceived);
            }

            return m_avatar_list;
        }

        /**
        * @brief サーバからデータ受信
        */
        void onAvatarInfoListReceived(bool success, HttpStatusCode statusCode, List<AvatarInfo> proDataList)
        {
            // After Dispose the plates are gone, so the reply is dropped without touching the
            // watcher.
            if (m_is_disposed)
            {
                return; // もう死んでますからね
            }

            // Only a successful OK reply with a list fills plates. Each entry is copied into a new
            // AvatarInfo before it is applied.
            if (success && statusCode == HttpStatusCode.OK && proDataList != null)
            {
                // サーバからデータきたよ
                foreach (var avatar_info in proDataList)
                {
                    // データもぎもぎ開始するよ
                    onAvatarInfoReceived(new AvatarInfo(
                        avatar_info.UserID, 
                        avatar_info.NickName,
                        avatar_info.AccountType,
                        avatar_info.Dani,
                        avatar_info.WakuItemID,
                        avatar_info.BgItemID,
                        avatar_info.SurfaceItemID,
                        avatar_info.TournamentID
                    ));
                }
            }

            // リクエスト完了の通知
            if (proDataList != null)
            {
                // Waits are closed for every listed entry even when success is false or the status
                // is not OK. With a null list they stay open, and only the Advanced loader's
                // timeout then ends the loading state.
                foreach (var avatar_info in proDataList)
                {
                    // The round passed here is the entry's TournamentID, not m_cache_round_id. It
                    // therefore closes the wait opened in CreateAvatars only when the two values
                    // are equal.
                    m_exterior_watcher.OnExteriorDataReceived(avatar_info.UserID, avatar_info.TournamentID, AvatarPlateExteriorDataWatcher.WatchTarget.AvatarInfo);
                }
            }
        }

        /**
        * @brief サーバからデータを受け取って、アバタープレートに反映
        */
        void onAvatarInfoReceived(AvatarInfo in_avatar_info)
        {
            // Kept in arrival order until Dispose; duplicates are not filtered.
            m_avatar_info_list.Add(in_avatar_info);

            // アバター情報の入ったプレートを拾って反映させましょう
            // 見つからないのは残念なこと、ダウンロード中にキャンセルされると、こういうこともあるかもしれない
            var plate_data = m_avatar_list.FindLast(x => x.UserID == in_avatar_info.UserID);
            if (plate_data != null)
            {
                // ニックネーム
                plate_data.NameLabel = in_avatar_info.NickName;
                // プロDaniレベル
                plate_data.DaniLevel = in_avatar_info.Dani;
                // The rank is shown only now; CreateAvatars kept it hidden while the value was
                // unset.
                plate_data.DaniVisible = true;

                // 装飾品Itemのお題
                plate_data.BgItemID = in_avatar_info.BgItemID;
                // All three item IDs must be set before the texture requests below, because
                // onCompleteRequestItemTexture finds the plates to update by comparing these IDs.
                plate_data.WakuItemID = in_avatar_info.WakuItemID;
                plate_data.SurfaceItemID = in_avatar_info.SurfaceItemID;

                // 要求
                lateRequestItemTexture(plate_data, in_avatar_info.BgItemID, ItemCategory.BG);
                // Each call either applies an already loaded texture at once, or opens a wait and
                // joins the single in-flight request for that item ID.
                lateRequestItemTexture(plate_data, in_avatar_info.WakuItemID, ItemCategory.Waku);
                lateRequestItemTexture(plate_data, in_avatar_info.SurfaceItemID, ItemCategory.Surface);
            }
        }

        /**
        * @brief 
        * 
        * すでにロードされているテクスチャは即座にあてる
        * 
        * まだダウンロードしていない場合は、保留リストに追加
        * 全ロードが終了したら、 onCompleteRequestItemTextureが呼ばれる
        */
        void lateRequestItemTexture(TournamentAvatarPlate in_avatar, uint in_item_id, ItemCategory in_category)
        {
            // Item ID 0 means no item of that category, so nothing is requested and no wait is
            // opened.
            if (in_item_id == 0)
            {
                return;
            }

            // Only the three plate layers are handled; any other category returns with no effect.
            switch (in_category)
            {
            case ItemCategory.Waku:
            case ItemCategory.BG:
            case ItemCategory.Surface: break;
            default:
                return;
            }

            // Loaded textures are keyed by item ID alone, so an ID found here is reused whatever
            // the category.
            var loadedInfo = m_loaded_texture_list.Find(x => x.ItemID == in_item_id);
            // When found, the shared texture is applied directly and no wait is opened, since
            // nothing is pending.
            if (loadedInfo != null)
            {
                // ロード済みテクスチャがある場合は設定
                switch (in_category)
                {
                case ItemCategory.BG:
                    in_avatar.updateBgTexture(loadedInfo.ItemTexture);
                    break;
                case ItemCategory.Waku:
                    in_avatar.updateWakuTexture(loadedInfo.ItemTexture);
                    break;
                case ItemCategory.Surface:
                    in_avatar.updateSurfaceTexture(loadedInfo.ItemTexture);
                    break;
                };
            }
            else
            {
                // 描画準備完了を待ち受ける
                switch (in_category)
                {
                case ItemCategory.BG:
                    m_exterior_watcher.OnExteriorDataRequested(in_avatar.UserID, in_avatar.CacheRoundID, AvatarPlateExteriorDataWatcher.WatchTarget.BgTexture);
                    break;
                case ItemCategory.Waku:
                    m_exterior_watcher.OnExteriorDataRequested(in_avatar.UserID, in_avatar.CacheRoundID, AvatarPlateExteriorDataWatcher.WatchTarget.WakuTexture);
                    break;
                case ItemCategory.Surface:
                    m_exterior_watcher.OnExteriorDataRequested(in_avatar.UserID, in_avatar.CacheRoundID, AvatarPlateExteriorDataWatcher.WatchTarget.SurfaceTexture);
                    break;
                };
                // 未ロードのテクスチャであれば、リクエストして待ち受ける
                if (!m_texture_request_list.Contains(in_item_id))
                {
                    // If a request for this ID is already in flight, none is sent. Its completion
                    // loops over all plates and updates this one there, because its item ID
                    // already matches.
                    requestItemTexture(in_item_id, in_category);
                }
                else
                {
                    // 通知が来るまで待ちましょう
                }
            }
        }

        /**
        * @brief サーバからアイテムの画像をもぎとるメソッド
        * 
        * キャッシュにあればキャッシュから取ってくる
        * ローディング完了すると、テクスチャを完成させる
        * 
        * @param in_item_id アイテムID
        * @param in_category アイテムのカテゴリ → 壁紙・枠・盤面　のみ
        */
        void requestItemTexture(uint in_item_id, ItemCategory in_category)
        {
            // Repeats the guards of lateRequestItemTexture so the method can be called on its own:
            // ID 0, an ID already requested, or another category returns without a request.
            if (in_item_id == 0)
            {
                return;
            }
            if (m_texture_request_list.Contains(in_item_id))
            {
                return;
            }
            switch (in_category)
            {
            case ItemCategory.Waku:
            case ItemCategory.BG:
            case ItemCategory.Surface: break;
            default:
                return;
            }
           
            // Recorded before the request is sent, so a callback that runs at once, or a second
            // call for the same ID, already sees it. IDs leave this list only in Dispose, so a
            // load that returned null is not requested again by this loader. The key combines
            // CharacterType.Street, the category, the item ID and the current m_cache_round_id.
            m_texture_request_list.Add(in_item_id);
            // キャッシュ or サーバから アバターパーツ画像 を引っ張ってくる
            LocalItemDB.RequestTournamentProAvatarPartsImage(
                new LocalItemDB.AvatarPartsKey(CharacterType.Street, in_category, in_item_id, m_cache_round_id), 
                (LocalItemDB.AvatarPartsKey in_key, Texture2D texture_for_avatar) => onCompleteRequestItemTexture(in_item_id, in_category, texture_for_avatar), false);
        }

        /// <summary>
        /// Completion handler for one item texture. A null texture changes nothing and leaves the
        /// plates' waits for that layer open. A new texture is stored and applied to every plate
        /// whose ID for this category matches, closing that plate's wait. A texture whose ID is
        /// already stored is destroyed, and no plate is touched.
        /// </summary>
        void onCompleteRequestItemTexture(uint in_item_id, ItemCategory in_category, Texture2D texture_for_avatar)
        {
            if (texture_for_avatar != null)
            {
                // ロードした絵を保持しておきます
                var match_info = m_loaded_texture_list.Find(x => x.ItemID == in_item_id);
                // リストに無ければ追加します
                if (match_info == null)
                {
                    // From here the texture belongs to m_loaded_texture_list and is destroyed in
                    // Dispose.
                    m_loaded_texture_list.Add(new TexInfo(in_item_id, texture_for_avatar));

                    // アバター用テクスチャからプレートを作る
                    foreach (var avatar_plate in m_avatar_list)
                    {
                        // Plates are matched per category, so a plate is updated only when that
                        // layer's ID equals the item ID. For example, BgItemID 7 matches a BG
                        // texture for item 7.
                        switch (in_category)
                        {
                        case ItemCategory.BG:
                            if (avatar_plate.BgItemID == in_item_id)
                            {
                                avatar_plate.updateBgTexture(texture_for_avatar);
                                m_exterior_watcher.OnExteriorDataReceived(avatar_plate.UserID, avatar_plate.CacheRoundID, AvatarPlateExteriorDataWatcher.WatchTarget.BgTexture);
                            }
                            break;

                        case ItemCategory.Waku:
                            if (avatar_plate.WakuItemID == in_item_id)
                            {
                                avatar_plate.updateWakuTexture(texture_for_avatar);
                                m_exterior_watcher.OnExteriorDataReceived(avatar_plate.UserID, avatar_plate.CacheRoundID, AvatarPlateExteriorDataWatcher.WatchTarget.WakuTexture);
                            }
                            break;

                        case ItemCategory.Surface:
                            if (avatar_plate.SurfaceItemID == in_item_id)
                            {
                                avatar_plate.updateSurfaceTexture(texture_for_avatar);
                                m_exterior_watcher.OnExteriorDataReceived(avatar_plate.UserID, avatar_plate.CacheRoundID, AvatarPlateExteriorDataWatcher.WatchTarget.SurfaceTexture);
                            }
                            break;
                        };
                    }
                }
                else
                {
                    // すでにリストにあるテクスチャは展開しちゃダメよした
                    // とりあえず引っかかれる状況を複雑にしないためにGCします
                    if (texture_for_avatar != null)
                    {
                        UnityEngine.Object.Destroy(texture_for_avatar);
                    }
                }
            }
        }

        /**
        * @brief 破棄する
        */
        public virtual void Dispose() // うっかり実装してないと嫌な思いしますよ
        {
            // Set first so that info replies arriving later are ignored in
            // onAvatarInfoListReceived.
            m_is_disposed = true;

            foreach (var avatar in m_avatar_list)
            {
                if (avatar != null)
                {
                    avatar.Dispose();
                }
            }
            m_avatar_list.Clear();

            foreach (var info in m_loaded_texture_list)
            {
                info.Dispose(); // ここではTexture2Dを破棄してはいけないけど仕方がない
            }
            m_loaded_texture_list.Clear();

            m_texture_request_list.Clear();

            m_avatar_info_list.Clear();
        }
    }


    /**
    * @class Tournament.AvatarPlateLoader_Advanced
    * @brief AvatarPlateLoaderを使いつつ、待機時間込みのロード
    */
    class AvatarPlateLoader_Advanced : AvatarPlateLoader
    {
        /// <summary>
        /// Counts the loading effects this loader has added and not yet removed. Update removes one
        /// per plate that becomes ready, and Dispose removes the rest: 3 plates add 3, and if one
        /// becomes ready, Dispose removes the remaining 2.
        /// </summary>
        int m_loading_effect_count;
        float m_timeout_timer;
        readonly float m_timeout_time;
        /// <summary>
        /// When false, plates still wait for readiness, but no effect is added or counted.
        /// </summary>
        readonly bool m_is_disp_loading_effect;

        public AvatarPlateLoader_Advanced(bool in_is_disp_loading_effect = true, float in_timeout_time = 5.0f)
        {
            m_is_disp_loading_effect = in_is_disp_loading_effect;
            // A single shared countdown, started at construction and restarted by each
            // CreateAvatars call.
            m_timeout_time = in_timeout_time;
            m_timeout_timer = in_timeout_time;
        }

        /**
        * @brief 以下、大体サーバから取得アバター作りっぽいやつ
        */
        public new List<TournamentAvatarPlate> CreateProAvatars(List<int> in_pro_list, int in_cache_round_id)
        {
            // Re-declared so the call below reaches this class's CreateAvatars; the base version
            // would call the base CreateAvatars. Both are hidden with new, not overridden, so
            // calls through an AvatarPlateLoader reference skip the ready flags and loading
            // effects.
            var user_list = new List<UserInfo>();
            foreach (var t in in_pro_list)
            {
                user_list.Add(new UserInfo(t, UserAccountType.Pro));
            }
            return CreateAvatars(user_list, in_cache_round_id);
        }

        /**
        * @brief 以下、大体サーバから取得アバター作りっぽいやつ
        */
        public new List<TournamentAvatarPlate> CreateAvatars(List<UserInfo> in_user_info_list, int in_cache_round_id)
        {
            // The base call fills the shared list, which this method walks next.
            base.CreateAvatars(in_user_info_list, in_cache_round_id);
            m_timeout_timer = m_timeout_time;

            // Walks every plate in the list, including ones from earlier calls. Each is set back
            // to not ready and adds one more effect, so two calls of 2 plates each, with none
            // ready in between, leave a count of 6.
            foreach (var plate in AvatarPlateList)
            {
                plate.IsDispReady = false;
                if (m_is_disp_loading_effect)
                {
                    m_loading_effect_count += 1;
                    ItemDispUtil.addNowLoadingEffect(1);
                }
            }

            return AvatarPlateList;
        }

        /// <summary>
        /// The owner must call this once per frame; nothing here schedules it. The timer is shared,
        /// so once it reaches zero every plate still waiting is marked ready in that call. With the
        /// default 5 seconds at 60 frames per second, that is after about 300 frames.
        /// </summary>
        public void Update()
        {
            m_timeout_timer -= Time.deltaTime;
            foreach (var plate in AvatarPlateList)
            {
                if (!plate.IsDispReady)
                {
                    // A plate becomes ready when the watcher has no open wait for its user and
                    // round, or on timeout. Plates already ready are not checked again.
                    if (!IsWaitingAnyExteriorData(plate.UserID, plate.CacheRoundID) || m_timeout_timer <= 0.0f)
                    {
                        plate.IsDispReady = true; // 表示準備完了、ローディングエフェクトを切る

                        // The count guard keeps this from removing more effects than the loader
                        // added, as when effects are disabled.
                        if (m_is_disp_loading_effect && m_loading_effect_count > 0)
                        {
                            ItemDispUtil.decNowLoadingEffect(1);
                            m_loading_effect_count -= 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overrides the base Dispose, so this cleanup also runs through IDisposable or a base
        /// reference.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // Removes the effects of plates that never became ready, so none of this loader's
            // effects stay added.
            if (m_loading_effect_count > 0)
            {
                ItemDispUtil.decNowLoadingEffect(m_loading_effect_count);
                m_loading_effect_count = 0;
            }
        }
    }
}
