/*
 * Four-button page that sets how often the good starting-hand effect plays. Entries are listed
 * OFF, MIDDLE, LOW, HIGH, while their position layers run BTN_1, BTN_3, BTN_2, BTN_4. Matching and
 * storing go through each entry's configValue and Device.KouHaipaiEffectFrequency, not through the
 * array index.
 */
using AEWidget;
using AEWidget.Footage;

namespace Menu.Config
{
	public class ConfigKouHaipaiPage : ConfigSettingPageBase
	{
		private readonly ButtonParam[] BUTTON_PARAMS = new ButtonParam[4]
		{
			new ButtonParam("BTN_DETAIL", "BUTTON_OFF", "OFF", "BTN_1__POS", "配牌時、「好配牌演出」が発生しません\n(演出が見たくない方にオススメです)", isInitial: false, 0),
			new ButtonParam("BTN_DETAIL_GOODPAI", "BUTTON_MIDDLE", "MIDDLE", "BTN_3__POS", "配牌時、「好配牌演出」が発生します\n(普通に演出が見たい方にオススメです)", isInitial: false, 2),
			new ButtonParam("BTN_DETAIL_GOODPAI", "BUTTON_LOW", "LOW", "BTN_2__POS", "配牌時、「好配牌演出」が低確率で発生します\n(たまに演出が見たい方にオススメです)", isInitial: true, 1),
			new ButtonParam("BTN_DETAIL_GOODPAI", "BUTTON_HIGH", "HIGH", "BTN_4__POS", "配牌時、「好配牌演出」が高確率で発生します\n(たくさん演出を見たい方にオススメです)", isInitial: true, 3)
		};

		public ConfigKouHaipaiPage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
			: base(in_ae_manager, in_setting, in_parent)
		{
			FontFootage fontFootage = pageImagePlayer.FindTextLayer("LABEL__TEXT");
			if (fontFootage != null)
			{
				fontFootage.Text = "好配牌演出";
			}
			createSettingButtons(BUTTON_PARAMS, delegate(ButtonParam in_param)
			{
				// Selection is an integer match. For example, a stored frequency of 1 selects only
				// the entry whose configValue is 1, wherever that entry sits in BUTTON_PARAMS.
				if ((int)in_setting.Device.KouHaipaiEffectFrequency == in_param.configValue)
				{
					return true;
				}
				return false;
			}, delegate(ButtonParam in_param)
			{
				// The value is stored as an EffectFrequency, the same enum used by the Doramekuri
				// and Godhand pages.
				in_setting.Device.KouHaipaiEffectFrequency = (global::Config.DeviceSetting.EffectFrequency)in_param.configValue;
			});
		}
	}
}
