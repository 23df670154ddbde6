/*
 * Extends the avatar item display with an asynchronously generated texture. The constructor
 * requests a dummy texture for ID 0, a BG/Waku texture for those two categories, or a sample
 * texture otherwise. The completion callback passes the result to the base SetTexture. Readiness
 * follows the async texture rather than the base flag.
 */
using MJM.Item.ItemTexture;
using MJM.Item.ItemTexture.Avatar;
using UnityEngine;

namespace MJM.Item.Treasure.TreasureDisp {
	internal class TreasureDispAvatarItemGenTex : TreasureDispAvatarItem {
		private AsyncTexture.IAsyncTexture avatarTexture;

		public TreasureDispAvatarItemGenTex(ItemHeader itemHeader, bool isDefault, int priority, AEAuthScreenManager aeManager) : base(itemHeader, isDefault, priority, aeManager) {
			if (itemHeader.ID == 0) {
				avatarTexture = AsyncAvatarTexture.CreateDummyTexture(itemHeader, OnAvatarTextureLoad);
				return;
			}
			switch (itemHeader.Category) {
			case ItemCategory.BG:
			case ItemCategory.Waku:
				avatarTexture = AsyncAvatarTexture.CreateBGAndWakuItemTexture(itemHeader, OnAvatarTextureLoad);
				break;
			default:
				avatarTexture = AsyncAvatarTexture.CreateAItemSampleTexture(itemHeader, OnAvatarTextureLoad);
				break;
			}
		}

		public TreasureDispAvatarItemGenTex(ItemHeader itemHeader, int priority, AEAuthScreenManager aeManager) : this(itemHeader, false, priority, aeManager) { }

		public override bool IsReady {
			// Readiness comes from the async request itself, so it can turn true even if the load
			// ended in an error and no texture was applied.
			get { return avatarTexture.IsReady; }
		}

		public bool IsLoading {
			get { return avatarTexture.IsReady == false; }
		}

		public override void Dispose() {
			base.Dispose();
			if (avatarTexture != null) {
				avatarTexture.Dispose();
				avatarTexture = null;
			}
		}

		/// <summary>
		/// If the display was disposed before the load finished, the texture is released if still
		/// held instead of being applied. On a load error no texture is set.
		/// </summary>
		void OnAvatarTextureLoad(AsyncTexture.IAsyncTexture sender) {
			if (IsDisposed) {
				if (avatarTexture != null) avatarTexture.Dispose();
				return;
			}
			if (avatarTexture.Error == AsyncTexture.AsyncError.None) {
				base.SetTexture(avatarTexture.Texture);
			}
		}
	}
}
