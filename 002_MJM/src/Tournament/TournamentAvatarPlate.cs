/*
 * Avatar plate for one user in one tournament cache round. Two flags decide whether it shows,
 * display readiness and a caller's visibility request, and it is visible only while both are true.
 * The avatar image is fetched from the local item cache by user and round. Texture updates are
 * ignored once the plate is disposed, since the image callback may arrive after Dispose.
 */
using System;

using MJM.Avatar;
using UnityEngine;
using AEU = DraveBex;

namespace Tournament
{
    public class TournamentAvatarPlate : AvatarPlate_Advanced
	{
		private bool m_is_disposed;

        // ユーザID
        public readonly int UserID;
        public readonly int CacheRoundID;

        public uint BgItemID;
        public uint WakuItemID;
        public uint SurfaceItemID;

		private bool m_is_disp_ready = true;
		private bool m_req_visible = true;

		public TournamentAvatarPlate(int in_user_id, int in_cache_round_id)
			: base( string.Format( "avatar({0:D}", in_user_id ), DraveBex.AEScreens.User )
		{
			m_is_disposed = false;
			UserID = in_user_id;
            CacheRoundID = in_cache_round_id;

			DraveBex.AEFunctions.SetAnchorPoint( aeItem, AEU.LayoutPivot.MiddleCenter );
		}

		/// <summary>
		/// Read-only here; visibility is set through ReqVisible or IsDispReady so both flags stay
		/// combined.
		/// </summary>
		new public bool Visible {
			get { return base.Visible; }
		}

		public bool IsDispReady {
			get { return m_is_disp_ready; }
			set {
				m_is_disp_ready	=	value;
				// For example, ReqVisible(true) while IsDispReady is false keeps the plate hidden
				// until IsDispReady becomes true.
				base.Visible	=	( m_is_disp_ready && m_req_visible )	?	true: false;
			}
		}
		
		public void ReqVisible( bool in_flag ) {
			m_req_visible	=	in_flag;
			base.Visible	=	( m_is_disp_ready && m_req_visible )	?	true: false;
		}

		/// <summary>
		/// アバター画像をリクエストする
		/// </summary>
        public void RequestCachedProAvatarTImage(Action onReceived)
		{
            MJM.Item.LocalItemDB.RequestCachedProAvatarImage(
                new MJM.Item.LocalItemDB.AvatarImageCacheKey(UserID, CacheRoundID),
                // アバター画像を受信
                (MJM.Item.LocalItemDB.AvatarImageCacheKey user_id, Texture2D cachedTexture) =>
				{
					if (cachedTexture != null)
					{
						if (this.m_is_disposed)
						{
							// ディスポーズ済みなので受信画像を破棄してやる
							UnityEngine.GameObject.Destroy(cachedTexture);
						}
						else
						{
							this.AvatarTexture = cachedTexture;
						}
					}
					// onReceived runs even when no texture came back or the plate is disposed.
					if (onReceived != null) { onReceived(); }
				});
		}
		
		#region 外装更新
		public void updateBgTexture(Texture in_texture ) {
			if( m_is_disposed ) { return; }
			// A null texture leaves the current exterior texture in place.
			if( in_texture != null )
			{
				BGTexture = in_texture;
			}
		}

		public void updateWakuTexture( Texture in_texture ) {
			if( m_is_disposed ) { return; }
			if( in_texture != null )
			{
				WakuTexture = in_texture;
			}
		}

		public void updateSurfaceTexture( Texture in_texture ) {
			if( m_is_disposed ) { return; }
			if( in_texture != null )
			{
				HyoumenTexture = in_texture;
			}
		}
		#endregion

		#region IDisposable

		public override void Dispose()
		{
			// m_is_disposed makes repeat calls do nothing and tells pending callbacks to drop
			// their results.
			if (this.m_is_disposed) { return; }
			base.Dispose();
			this.m_is_disposed = true;
		}
		
		#endregion
		
	}
}
