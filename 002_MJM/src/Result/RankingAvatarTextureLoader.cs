/*
 * Gathers the avatar textures shown in a ranking, keyed by user ID, each marked with whether it
 * may be destroyed. requestAvatarTexture handles the player's own ID first. It then asks the
 * request function given at construction for each other non-zero ID, using keys that pair user ID
 * with round ID. The callbacks fill the dictionary that getLoadedAvatarTexture reads. Dispose
 * destroys only textures that arrived through requests, leaving the one taken from user data.
 */
namespace Result
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Same ownership rule as the texture holder in LeagueScoreDisplay: in_can_destroy decides
    /// whether Dispose destroys the texture or only drops the reference.
    /// </summary>
    internal class RankingAvatarTextureInfo : IDisposable
    {
        public RankingAvatarTextureInfo(UnityEngine.Texture in_texture, bool in_can_destroy)
        {
            this.m_texture = in_texture;
            this.m_can_destroy = in_can_destroy;
        }

        public UnityEngine.Texture Texture
        {
            get { return this.m_texture; }
        }

        public void Dispose()
        {
            // Texture は Object として破棄
            if (this.m_can_destroy)
            {
                UnityEngine.Object.Destroy(this.m_texture);
            }
            this.m_texture = null;
        }
        private UnityEngine.Texture m_texture;
        private readonly bool m_can_destroy;
    }


    public class RankingAvatarTextureLoader : IDisposable
    {
        /// <summary>
        /// A null request function is accepted; then only the own avatar from user data can be
        /// stored.
        /// </summary>
        public RankingAvatarTextureLoader(AvatarImageRequestFunc in_request_func, bool in_is_overwrite_avatar_cache)
        {
            this.m_request_func = in_request_func;
            this.m_is_overwrite_avatar_cache = in_is_overwrite_avatar_cache;
        }

        public void Dispose()
        {
            foreach(var tex_info in this.m_avatar_textures.Values)
            {
                tex_info.Dispose();
            }
            this.m_avatar_textures.Clear();
        }

        public void requestAvatarTexture(int in_my_user_id, int[] in_user_id_list, int in_cache_round_id)
        {
            // 自分のテクスチャをリクエスト
            if (in_my_user_id != 0)
            {
                UnityEngine.Texture2D tex;
                var session_data = MJM.Network.NetworkSessionManager.sessionData;
                MJM.Item.LocalItemDB.AvatarImageCacheKey cache_key = new MJM.Item.LocalItemDB.AvatarImageCacheKey(in_my_user_id, in_cache_round_id);

                // The own avatar from user data is used only when the current session is this
                // user's; otherwise it is requested with a key of user ID and round ID.
                if(session_data != null && session_data.UserID == in_my_user_id
                    && MJM.UserDataManager.GetData(MJM.UserDataType.AvatarImage, out tex) && tex != null)
                {
                    // Not destroyable, as user data keeps ownership.
                    this.m_avatar_textures.Add(in_my_user_id, new RankingAvatarTextureInfo(tex, false));
                }
                else
                {
                    this.requestRankingAvatarImage(cache_key);
                }
            }


            // ランキング参加者リクエスト
            foreach (int uid in in_user_id_list)
            {
                // ID 0 and the own ID are skipped, so the player is not requested twice when the
                // list contains them.
                if (uid == 0) { continue; }
                if (uid == in_my_user_id) { continue; }

                MJM.Item.LocalItemDB.AvatarImageCacheKey cache_key = new MJM.Item.LocalItemDB.AvatarImageCacheKey(uid, in_cache_round_id);
                this.requestRankingAvatarImage(cache_key);
            }
        }

        /// <summary>
        /// 対象ユーザーIDのアバター画像テクスチャを取得
        /// </summary>
        /// <param name="in_user_id">ユーザーID</param>
        public UnityEngine.Texture getLoadedAvatarTexture(int in_user_id)
        {
            RankingAvatarTextureInfo ret_tex_info = null;

            if (m_avatar_textures.TryGetValue(in_user_id, out ret_tex_info))
            {
                return ret_tex_info.Texture;
            }

            return null;
        }

        private void requestRankingAvatarImage(MJM.Item.LocalItemDB.AvatarImageCacheKey in_cache_key)
        {
            if (m_request_func != null)
            {
                m_request_func(in_cache_key,
                               delegate (MJM.Item.LocalItemDB.AvatarImageCacheKey cache_key, UnityEngine.Texture2D texture)
                               {
                                   // Results with user ID 0 or no texture are dropped; the rest
                                   // are stored as destroyable under the key's user ID, without
                                   // the round ID.
                                   if (cache_key.UserID == 0) { return; }
                                   if (texture == null) { return; }

                                   m_avatar_textures.Add(cache_key.UserID, new RankingAvatarTextureInfo(texture, true));
                               }
                              ,
                              m_is_overwrite_avatar_cache
                             );
            }
        }

        private Dictionary<int, RankingAvatarTextureInfo> m_avatar_textures = new Dictionary<int, RankingAvatarTextureInfo>();
        private AvatarImageRequestFunc m_request_func = null;
        private bool m_is_overwrite_avatar_cache = false;
    }
}
