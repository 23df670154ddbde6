/*
 * Wraps one avatar plate for a player in a list display. The constructor builds the plate and asks
 * the local item cache for a picture keyed by user ID and the cached round ID, and that picture is
 * applied from a callback. applyAvatarInfo fills in the name, account type and Dani level and
 * records three item IDs, and the update*Texture methods set the matching plate textures. Dispose
 * clears the plate reference, and every method and the pending image callback check that reference
 * before using the plate.
 */
using System;
using AEU = DraveBex;

namespace Matching.TournamentDisp
{
    /// <summary>
    /// プレイヤー表示用のアバター情報
    /// </summary>
    public class ProListDisplayAvatar : IDisposable
    {
        public readonly int UserID;
        /// <summary>
        /// The three item IDs stay 0 until applyAvatarInfo copies them in, and the properties below
        /// expose them read-only.
        /// </summary>
        private uint m_bg_item_id = 0;
        private uint m_waku_item_id = 0;
        private uint m_surface_item_id = 0;

        /// <summary>
        /// アバター管理プレート
        /// </summary>
        private MJM.Avatar.AvatarPlate_Advanced m_plate;

        public ProListDisplayAvatar(int in_user_id)
        {
            // Read before the plate is built; together with the user ID it forms the cache key for
            // the picture request below.
            int roundID = Tournament.Util.GetCacheRoundID_ForMatchingProAvatar();

            UserID = in_user_id;
            m_plate =
                new MJM.Avatar.AvatarPlate_Advanced(
                    String.Format("pro avatar({0:D}", UserID),
                    DraveBex.AEScreens.User);
            DraveBex.AEFunctions.SetAnchorPoint(
                    m_plate.aeItem, AEU.LayoutPivot.MiddleCenter);

            // The texture is delivered through the callback, which may run after this constructor
            // has returned or after Dispose.
            MJM.Item.LocalItemDB.RequestCachedProAvatarImage(
                new MJM.Item.LocalItemDB.AvatarImageCacheKey(
                    UserID, roundID),
                (user_id, texture) =>
                {
                    if (texture != null)
                    {
                        // If Dispose has already run, no plate is left to take the texture, so it
                        // is destroyed here instead of being left alive.
                        if (m_plate == null)
                        {
                            UnityEngine.Object.Destroy(texture);
                        }
                        else
                        {
                            m_plate.AvatarTexture = texture;
                        }
                    }
                });
        }
        
        /// <summary>
        /// 指定したレイヤーに登録してインスタンスを生成
        /// </summary>
        public ProListDisplayAvatar(int in_user_id,
            DraveBex.AEPlayer in_base_auth, string in_attach_layer_name, int priority)
            : this(in_user_id)
        {
            // Runs after the chained constructor, so m_plate already exists; its item is then
            // attached to the named layer of the given player.
            this.m_plate.Priority = priority;
            // ペアレントに登録
            DraveBex.AEFunctions.SnapToAELayerPermanent(
                in_base_auth, in_attach_layer_name, this.m_plate.aeItem, false);
        }

        public uint BgItemID
        {
            get { return this.m_bg_item_id; }
        }
        public uint WakuItemID
        {
            get { return this.m_waku_item_id; }
        }
        public uint SurfaceItemID
        {
            get { return this.m_surface_item_id; }
        }

        /// <summary>
        /// プレートに設定を反映する
        /// </summary>
        public void applyAvatarInfo(Tournament.AvatarPlateLoader.AvatarInfo in_info)
        {
            // After Dispose this and the texture setters return without effect.
            if (m_plate == null) return;

            m_plate.NameLabel = in_info.NickName;
            m_plate.AccountType = in_info.AccountType;
            m_plate.DaniLevel = in_info.Dani;

            this.m_bg_item_id = in_info.BgItemID;
            this.m_waku_item_id = in_info.WakuItemID;
            this.m_surface_item_id = in_info.SurfaceItemID;
        }

        public void updateBgTexture(UnityEngine.Texture in_texture)
        {
            if (m_plate == null) return;

            // A null texture is ignored, so the plate keeps whatever background it had; the Waku
            // and surface setters below follow the same rule.
            if (in_texture != null)
            {
                m_plate.BGTexture = in_texture;
            }
        }

        public void updateWakuTexture(UnityEngine.Texture in_texture)
        {
            if (m_plate == null) return;

            if (in_texture != null)
            {
                m_plate.WakuTexture = in_texture;
            }
        }

        public void updateSurfaceTexture(UnityEngine.Texture in_texture)
        {
            if (m_plate == null) return;

            if (in_texture != null)
            {
                m_plate.HyoumenTexture = in_texture;
            }
        }

        /// <summary>
        /// リソースの破棄
        /// </summary>
        public void Dispose()
        {
            // A second call does nothing because the field is cleared, and clearing it also stops
            // the other methods and the pending image callback from using the plate.
            if (m_plate != null)
            {
                m_plate.Dispose();
                m_plate = null;
            }
        }
    }
}
