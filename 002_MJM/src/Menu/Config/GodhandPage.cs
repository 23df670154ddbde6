/*
 * Four-button page that sets how often the god-hand effect plays on a tsumo win. Each entry's
 * configValue is matched against, and written into, Device.GodhandEffectFrequency as an
 * EffectFrequency value.
 */
using AEWidget;
using AEWidget.Footage;

namespace Menu.Config
{
	public class GodhandPage : ConfigSettingPageBase
	{
		private readonly ButtonParam[] m_params = new ButtonParam[4]
		{
			new ButtonParam("BTN_DETAIL", "BUTTON_OFF", "OFF", "BTN_1__POS", "ツモアガリ時、「ゴッドハンド演出」が発生しません\n(演出が見たくない方にオススメです)", isInitial: false, 0),
			new ButtonParam("BTN_DETAIL_GODHAND", "BUTTON_LOW", "LOW", "BTN_2__POS", "ツモアガリ時、「ゴッドハンド演出」が低確率で発生します\n(たまには演出が見たい方にオススメです)", isInitial: true, 1),
			new ButtonParam("BTN_DETAIL_GODHAND", "BUTTON_MIDDLE", "MIDDLE", "BTN_3__POS", "ツモアガリ時、「ゴッドハンド演出」が発生します\n(普通に演出が見たい方にオススメです)", isInitial: false, 2),
			new ButtonParam("BTN_DETAIL_GODHAND", "BUTTON_HIGH", "HIGH", "BTN_4__POS", "ツモアガリ時、「ゴッドハンド演出」が高確率で発生します\n(たくさん演出が見たい方にオススメです)", isInitial: true, 3)
		};

		public GodhandPage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
			: base(in_ae_manager, in_setting, in_parent)
		{
			FontFootage fontFootage = pageImagePlayer.FindTextLayer("LABEL__TEXT");
			if (fontFootage != null)
			{
				fontFootage.Text = "ゴッドハンド演出";
			}
			createSettingButtons(m_params, delegate(ButtonParam in_param)
			{
				// The comparison uses the enum's integer value. For example, a stored frequency of
				// 1 selects only the entry whose configValue is 1.
				if ((int)in_setting.Device.GodhandEffectFrequency == in_param.configValue)
				{
					return true;
				}
				return false;
			}, delegate(ButtonParam in_param)
			{
				// The pressed entry's configValue is cast straight to EffectFrequency without a
				// range check.
				in_setting.Device.GodhandEffectFrequency = (global::Config.DeviceSetting.EffectFrequency)in_param.configValue;
			});
		}
	}
}
