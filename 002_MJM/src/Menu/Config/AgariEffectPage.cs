/*
 * Config page with three buttons that choose when the ron-win lightning effect plays. Each button
 * entry is matched against, and written into, Device.AgariEffectUser by way of its integer
 * configValue and the EffectUser enum.
 */
using AEWidget;
using AEWidget.Footage;

namespace Menu.Config
{
	public class AgariEffectPage : ConfigSettingPageBase
	{
		private readonly ButtonParam[] m_params = new ButtonParam[3]
		{
			new ButtonParam("BTN_DETAIL", "Button1", "OFF", "BTN_1__POS", "ロンアガリ時、「落雷演出」が発生しません\n(演出が見たくない方にオススメです)", isInitial: false, 0),
			new ButtonParam("BTN_DETAIL_RAKURAI", "Button2", "自分のみON", "BTN_2__POS", "自分のロンアガリ時、「落雷演出」が発生します\n(対戦相手のロンアガリで演出が見たくない方にオススメです)", isInitial: true, 1),
			new ButtonParam("BTN_DETAIL_RAKURAI", "Button3", "ON", "BTN_3__POS", "ロンアガリ時、「落雷演出」が発生します\n(普通に演出が見たい方にオススメです)", isInitial: true, 2)
		};

		public AgariEffectPage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
			: base(in_ae_manager, in_setting, in_parent)
		{
			// If the LABEL__TEXT layer is missing, the page keeps whatever label the layer image
			// already shows.
			FontFootage fontFootage = pageImagePlayer.FindTextLayer("LABEL__TEXT");
			if (fontFootage != null)
			{
				fontFootage.Text = "落雷演出";
			}
			createSettingButtons(m_params, delegate(ButtonParam in_param)
			{
				// This is a plain integer comparison. For example, a stored value of 2 marks only
				// an entry whose configValue is 2 as selected.
				if ((int)in_setting.Device.AgariEffectUser == in_param.configValue)
				{
					return true;
				}
				return false;
			}, delegate(ButtonParam in_param)
			{
				// The cast has no range check, so the stored enum value is exactly the pressed
				// entry's configValue.
				in_setting.Device.AgariEffectUser = (global::Config.DeviceSetting.EffectUser)in_param.configValue;
			});
		}
	}
}
