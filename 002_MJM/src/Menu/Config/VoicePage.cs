/*
 * Index page for match voice settings, with four buttons that switch to the commentary, SP voice,
 * host voice and commentator voice pages.
 */
using UnityEngine;

namespace Menu.Config
{
	public class VoicePage : ConfigPageBase
	{
		public VoicePage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
			: base(in_ae_manager, in_setting, in_parent)
		{
			// Uses the same detail background as the setting pages but holds no setting itself;
			// each button only changes page once its push animation ends.
			this.setupPageBase(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.SETTING_NEW.CompList.MENU_DETAIL, this.aeManager));

			var headerText = this.pageImagePlayer.FindTextLayer("LABEL__TEXT");
			if(headerText != null){
				headerText.Text = "対局中音声";
			}

			// The first two compositions are named by string literals and the last two by CompList
			// constants, filling slots BTN_1__POS to BTN_4__POS from top to bottom.
			this.createChangePageButton("BTN_INDEX_SETTINGS_JIKKYO", ConfigMenuWindow.ConfigPage.MENU_COMMENTARY, "BTN_1__POS");
			this.createChangePageButton("BTN_INDEX_SETTINGS_SPVOICE", ConfigMenuWindow.ConfigPage.MENU_SPVOICE, "BTN_2__POS");

			this.createChangePageButton(DraveBex.FileSets.MENU.SETTING_NEW.CompList.BTN_INDEX_SETTINGS_JIKKYO_VOICE, ConfigMenuWindow.ConfigPage.MENU_HOST_VOICE, "BTN_3__POS");
			this.createChangePageButton(DraveBex.FileSets.MENU.SETTING_NEW.CompList.BTN_INDEX_SETTINGS_KAISETSU_VOICE, ConfigMenuWindow.ConfigPage.MENU_COMMENTATOR_VOICE, "BTN_4__POS");
		}
	}
}
