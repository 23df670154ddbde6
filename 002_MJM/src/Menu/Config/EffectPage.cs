/*
 * Navigation page listing the in-match effect settings. It builds its own frame from the
 * MENU_DETAIL composition, labels it, and adds buttons that switch the parent window to seven
 * detail pages. An eighth button, for vibration, is added only when the device reports vibration
 * support.
 */
using DraveBex;
using AEWidget;
using AEWidget.Footage;

namespace Menu.Config
{
	public class EffectPage : ConfigPageBase
	{
		public EffectPage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
			: base(in_ae_manager, in_setting, in_parent)
		{
			// This page supplies its own player to setupPageBase, and the label lookup below comes
			// after it.
			setupPageBase(AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.SETTING_NEW.CompList.MENU_DETAIL, aeManager));
			FontFootage fontFootage = pageImagePlayer.FindTextLayer("LABEL__TEXT");
			if (fontFootage != null)
			{
				fontFootage.Text = "対局中演出";
			}
			createChangePageButton("BTN_INDEX_SETTINGS_DORAHYOUJI", ConfigMenuWindow.ConfigPage.MENU_DORA_COLOR, "BTN_1__POS");
			createChangePageButton("BTN_INDEX_SETTINGS_RAKURAI", ConfigMenuWindow.ConfigPage.MENU_AGARI_EFFECT, "BTN_2__POS");
			createChangePageButton("BTN_INDEX_SETTINGS_DORAMEKURI", ConfigMenuWindow.ConfigPage.MENU_DORAMEKURI, "BTN_3__POS");
			createChangePageButton("BTN_INDEX_SETTINGS_GODHAND", ConfigMenuWindow.ConfigPage.MENU_GODHAND, "BTN_4__POS");
			createChangePageButton("BTN_INDEX_SETTINGS_DOUHAI", ConfigMenuWindow.ConfigPage.MENU_SAFEMARK, "BTN_5__POS");
			createChangePageButton("BTN_INDEX_SETTINGS_EVENTTAKU", ConfigMenuWindow.ConfigPage.MENU_EVENTRAXA, "BTN_6__POS");
			createChangePageButton("BTN_INDEX_SETTINGS_GOODPAI", ConfigMenuWindow.ConfigPage.MENU_KOUHAIPAI, "BTN_7__POS");
			// On devices without vibration support, BTN_8__POS gets no button, and the vibration
			// page cannot be reached from here.
			if (MJM.Device.VibrateUtil.IsVibrationSystemEnable())
			{
				createChangePageButton("BTN_INDEX_SETTINGS_VIBRATION", ConfigMenuWindow.ConfigPage.MENU_VIBRATION, "BTN_8__POS");
			}
		}
	}
}
