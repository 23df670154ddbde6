/*
 * Menu page for miscellaneous settings, with a single button that switches to the nickname page.
 */
using UnityEngine;

namespace Menu.Config
{
	public class OtherPage : ConfigPageBase
	{
		public OtherPage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
			: base(in_ae_manager, in_setting, in_parent)
		{
			this.setupPageBase(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.SETTING_NEW.CompList.MENU_DETAIL, this.aeManager));
			var headerText = this.pageImagePlayer.FindTextLayer("LABEL__TEXT");
			if(headerText != null){
				headerText.Text = "その他";
			}
			// Placed in the first slot; the page switch happens once its push animation ends.
			this.createChangePageButton("BTN_INDEX_ETC_NICKNAME", ConfigMenuWindow.ConfigPage.MENU_NICKNAME, "BTN_1__POS");
		}
	}
}
