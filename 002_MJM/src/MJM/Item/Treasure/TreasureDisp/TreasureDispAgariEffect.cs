/*
 * Wraps a legacy treasure display for an AgariEffect item. It carries a button id, shows a
 * thumbnail or a default texture, and starts at most one asynchronous load of the item's contents
 * in the menu-scene usage. Success and contents are reported through a caller callback. Dispose
 * releases the loader before the base display.
 */
using MJM.AgariEffectItem;
using UnityEngine;

namespace MJM.Item.Treasure.TreasureDisp {
	internal class TreasureDispAgariEffect : TreasureDispLegacy {
		// 読み込み終了時のイベント型
		// 非同期読み込みイベントがたくさんあり、Action系だと定義が長くなるため独自に用意
		public delegate void OnLoadFinishEvent(bool in_success, AgariEffectItemLoader.Contents in_contents);



		/// <summary>
		/// This is non-null once a load has started. It both blocks a second load and backs
		/// loadedItem.
		/// </summary>
		AgariEffectItemLoader m_loader;


		public TreasureDispAgariEffect(int in_button_id, ItemHeader in_item_header, bool in_is_default, int in_priority, DraveBex.AEScreens in_screen)
				: base(in_item_header, in_is_default, in_priority, in_screen) {
			buttonId = in_button_id;
		}

		public int buttonId { get; private set; }

		/// <summary>
		/// This is null until a load starts, and after that it is whatever the loader currently
		/// holds.
		/// </summary>
		public AgariEffectItemLoader.Contents loadedItem { get { return m_loader != null ? m_loader.LoadedContents : null; } }

		public void SetThumbnail(Texture in_thumbnail) {
			// A null thumbnail falls back to the default texture from Resources.
			Texture tex = in_thumbnail != null ? in_thumbnail : Resources.Load("Texture/MENU/AGARI_EFFECT/DEFAULT") as Texture;
			SetTexture(tex);
		}

		public override void Dispose() {
			if (m_loader != null) {
				m_loader.Dispose();
				m_loader = null;
			}
			base.Dispose();
		}

		public void LoadItem(uint in_item_id, OnLoadFinishEvent in_end_func) {
			// A call made while a loader exists returns without invoking in_end_func, so only the
			// first caller is notified.
			if (m_loader != null) {
				return;
			}

			m_loader = new AgariEffectItemLoader();
			// Success is read from the loader's error flag when the load completes, not from
			// whether content is non-null.
			m_loader.StartLoad(AgariEffectItemLoader.Usage.MenuScene, (int) in_item_id, (content) => {
				// 終了通知
				CallOnLoadFinishEvent(!m_loader.IsError, content, in_end_func);
			});
		}

		/// <summary>
		/// A null callback is allowed and simply skipped.
		/// </summary>
		void CallOnLoadFinishEvent(bool in_success, AgariEffectItemLoader.Contents in_contents, OnLoadFinishEvent in_end_func) {
			if (in_end_func != null) {
				in_end_func(in_success, in_contents);
			}
		}
	}
}
