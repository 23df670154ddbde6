/*
 * Choice page that turns match vibration off or on, bound to Device.VibrationEffectSW.
 */
using UnityEngine;

namespace Menu.Config
{
	public class VibrationPage : ConfigSettingPageBase
	{
		/// <summary>
		/// Value 0 is OFF in the first slot and value 1 is ON in the second.
		/// </summary>
		private readonly ButtonParam[] m_params = new ButtonParam[]
		{
			new ButtonParam("BTN_DETAIL", "BUTTON_OFF", "OFF", "BTN_1__POS",
				"対局中、端末が振動する演出を行いません",
				false, 0),
			new ButtonParam("BTN_DETAIL_VIBRATION", "BUTTON_VIBRATION_ON", "ON", "BTN_2__POS",
				"対局中、端末が振動する演出を行います",
				false, 1)
		};

		public VibrationPage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
			: base(in_ae_manager, in_setting, in_parent)
		{
			var headerText = this.pageImagePlayer.FindTextLayer("LABEL__TEXT");
			if(headerText != null){
				headerText.Text = "バイブレーション";
			}

			this.createSettingButtons(m_params,
				(in_param) => {
					if(in_setting.Device.VibrationEffectSW == (in_param.configValue != 0)){
						return true;
					}
					return false;
				},
				(in_param) => {
					// Confirming ON writes true and calls RequestVibrationDirect right away;
					// confirming OFF writes false and does nothing more.
					in_setting.Device.VibrationEffectSW = (in_param.configValue != 0);
					if(in_setting.Device.VibrationEffectSW){
						MJM.Device.VibrateUtil.RequestVibrationDirect();
					}
				}
			);
		}
	}
}
