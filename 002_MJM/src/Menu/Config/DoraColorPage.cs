/*
 * Two-button page that turns the highlighted dora colour off or on. The boolean Device.DoraColorSW
 * is compared with, and set from, each entry's configValue, where 0 means off and non-zero means
 * on.
 */
using AEWidget;
using AEWidget.Footage;

namespace Menu.Config
{
	public class DoraColorPage : ConfigSettingPageBase
	{
		private readonly ButtonParam[] m_params = new ButtonParam[2]
		{
			new ButtonParam("BTN_DETAIL_DORAHYOUJI_OFF", "BUTTON_DORA_OFF", "OFF", "BTN_1__POS", "ドラの表示色を変更しません\n(普通にドラを表示したい方にオススメです)", isInitial: false, 0),
			new ButtonParam("BTN_DETAIL_DORAHYOUJI", "BUTTON_DORA_ON", "ON", "BTN_2__POS", "ドラの表示色を変更します\n(ドラを目立たせたい方にオススメです)", isInitial: false, 1)
		};

		public DoraColorPage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
			: base(in_ae_manager, in_setting, in_parent)
		{
			FontFootage fontFootage = pageImagePlayer.FindTextLayer("LABEL__TEXT");
			if (fontFootage != null)
			{
				fontFootage.Text = "ドラ表示設定";
			}
			createSettingButtons(m_params, delegate(ButtonParam in_param)
			{
				// A stored true matches any entry whose configValue is non-zero, and false matches
				// only 0.
				if (in_setting.Device.DoraColorSW == (in_param.configValue != 0))
				{
					return true;
				}
				return false;
			}, delegate(ButtonParam in_param)
			{
				// The flag is set from whether the pressed entry's configValue is non-zero.
				in_setting.Device.DoraColorSW = in_param.configValue != 0;
			});
		}
	}
}
