/*
 * Choice page for same-tile search that turns the safe marking on or off, bound to
 * Device.SafeMarkEffectEnable.
 */
using UnityEngine;

namespace Menu.Config
{
	public class SafeMarkPage : ConfigSettingPageBase
	{
		/// <summary>
		/// Value 1 turns safe marking on and 0 turns it off; both descriptions cover the same-tile
		/// highlight and differ only in whether safe marks appear.
		/// </summary>
		private readonly ButtonParam[] m_params = new ButtonParam[]
		{
			new ButtonParam("BTN_DETAIL_SAFEPAI", "BTN_DETAIL_SAFEPAI", "安全表示ON", "BTN_1__POS",
				"対局中、特定の牌をタッチし続ける間、\n場に見えている同じ牌が赤色になります。\nまた、その牌が各家に対して安全の場合、\n安全表示を行います"
				, false, 1),
			new ButtonParam("BTN_DETAIL_SAFEPAI_OFF", "BTN_DETAIL_SAFEPAI_OFF", "安全表示OFF", "BTN_2__POS",
				"対局中、特定の牌をタッチし続ける間、\n場に見えている同じ牌が赤色になります。\nまた、その牌が各家に対して安全の場合でも、\n安全表示は行いません"
				, false, 0),
		};

		public SafeMarkPage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
			: base(in_ae_manager, in_setting, in_parent)
		{
			var headerText = this.pageImagePlayer.FindTextLayer("LABEL__TEXT");
			if(headerText != null){
				headerText.Text = "同牌検索";
			}
			this.createSettingButtons(m_params,
				(in_param) => {
					// E.g. with SafeMarkEffectEnable true, only the ON button (1) matches, so
					// pushing it opens the back-only dialog.
					if(in_setting.Device.SafeMarkEffectEnable == (in_param.configValue != 0)){
						return true;
					}
					return false;
				},
				(in_param) => {
					in_setting.Device.SafeMarkEffectEnable = (in_param.configValue != 0);
				}
			);
		}
	}
}
