/*
 * Top level of the config menu, with five large green buttons that open the volume, add-on, match
 * effect, match voice and other pages. It also has a license button and, outside offline mode, an
 * age registration button, and each of the two opens its own view. Both extra buttons live in
 * fields outside the base button list, so Dispose releases them itself before the base releases
 * the rest.
 */
using UnityEngine;
using AEWidget;
using AEU = DraveBex;

namespace Menu.Config
{
	public class TopPage : ConfigPageBase
	{
		/// <summary>
		/// Not registered in buttonList, so this page disposes it itself.
		/// </summary>
		private LicenseButton licenseButton = null;
		private ConfirmAgeButton confirmAgeButton = null;

		public TopPage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
			: base(in_ae_manager, in_setting, in_parent)
		{
			this.setupPageBase(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.SETTING_NEW.CompList.MENU_TOP, this.aeManager));
			this.createButton("ボリューム", ConfigMenuWindow.ConfigPage.MENU_VOLUME, "BTN_1__POS");
			this.createButton("アドオン", ConfigMenuWindow.ConfigPage.MENU_ADDON, "BTN_2__POS");
			this.createButton("対局中演出", ConfigMenuWindow.ConfigPage.MENU_EFFECT, "BTN_3__POS");
			this.createButton("対局中音声", ConfigMenuWindow.ConfigPage.MENU_VOICE, "BTN_4__POS");
			this.createButton("その他", ConfigMenuWindow.ConfigPage.MENU_OTHER, "BTN_5__POS");

			this.licenseButton = new LicenseButton(this.pageImagePlayer, in_ae_manager);


			// Age registration is offered only outside offline mode; otherwise the field stays
			// null.
			if(!MJM.GameModeUtil.IsOfflineMode()){
				this.confirmAgeButton = new ConfirmAgeButton(this.pageImagePlayer, in_ae_manager);
			}
		}

		public override void Dispose()
		{
			// IsDisposed is checked so a button already disposed is not disposed again, and the
			// field is cleared either way.
			if(confirmAgeButton != null){
				if(!this.confirmAgeButton.IsDisposed){
					this.confirmAgeButton.Dispose();
				}
				this.confirmAgeButton = null;
			}

			if(licenseButton != null){
				if(!this.licenseButton.IsDisposed){
					this.licenseButton.Dispose();
				}
				this.licenseButton = null;
			}

			base.Dispose();
		}

		/// <summary>
		/// Every top-level button uses the BTN_GREEN_LARGE composition and differs only in label,
		/// target page and slot.
		/// </summary>
		private void createButton(string in_text, ConfigMenuWindow.ConfigPage in_dst_page, string in_snap_layer)
		{
			var button = this.createChangePageButton("BTN_GREEN_LARGE", in_dst_page, in_snap_layer);
			// The text layer is used without a null check, so the composition must contain
			// LABEL__TEXT.
			var text_layer = button.aePlayer.FindTextLayer("LABEL__TEXT");
			text_layer.Text = in_text;
		}

		/// <summary>
		/// Uses the same green large composition but draws at page-base priority in slot
		/// BTN_7__POS; each time its push animation ends, a new LicenseView is created.
		/// </summary>
		private class LicenseButton : AEWidget.LoopPushMarkerButton
		{
			public LicenseButton(AEU.PlayerBase basePlayer, AEAuthScreenManager manager)
				: base(DraveBex.FileSets.MENU.SETTING_NEW.FileSet, DraveBex.FileSets.MENU.SETTING_NEW.CompList.BTN_GREEN_LARGE, (int)DispPriority.PageBase, manager)
			{
				this.aePlayer.FindTextLayer("LABEL__TEXT").Text = "権利表記";

				DraveBex.AEFunctions.SnapToAELayer(basePlayer, "BTN_7__POS", this.aeItem);

				this.OnPush.AddEventListener((sender) => {
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);
				});
				this.OnPushAnimEnded.AddEventListener((sender) =>{
					new LicenseView();
				});
			}
		}

		/// <summary>
		/// Same pattern in slot BTN_6__POS, creating a new AgeConfirmView each time.
		/// </summary>
		private class ConfirmAgeButton : AEWidget.LoopPushMarkerButton
		{
			public ConfirmAgeButton(AEU.PlayerBase basePlayer, AEAuthScreenManager manager)
				: base(DraveBex.FileSets.MENU.SETTING_NEW.FileSet, DraveBex.FileSets.MENU.SETTING_NEW.CompList.BTN_GREEN_LARGE, (int)DispPriority.PageBase, manager)
			{
				this.aePlayer.FindTextLayer("LABEL__TEXT").Text = "年齢登録";

				DraveBex.AEFunctions.SnapToAELayer(basePlayer, "BTN_6__POS", this.aeItem);

				this.OnPush.AddEventListener((sender) => {
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);
				});
				this.OnPushAnimEnded.AddEventListener((sender) =>{
					new AgeConfirmView();
				});
			}
		}
	}
}
