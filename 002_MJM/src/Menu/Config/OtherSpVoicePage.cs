/*
 * Choice page for whether the other players' SP voices play during a match, writing both
 * OtherSpVoiceEnable and OtherPlusVoiceEnable.
 */
using UnityEngine;

namespace Menu.Config
{
	public class OtherSpVoicePage : ConfigSettingPageBase
	{
		/// <summary>
		/// The play-all option carries value 1 and shows the member-only icon; the play-own-only
		/// option carries 0.
		/// </summary>
		private readonly ButtonParam[] m_params = new ButtonParam[]
		{
			new ButtonParam("BTN_DETAIL_SPVOICE_ALL", "BUTTON_OFF", "全員再生", "BTN_1__POS", "対局中、他家のSPボイスを再生します", true, 1),
			new ButtonParam("BTN_DETAIL_SPVOICE", "BUTTON_JIKKYO_ON", "自分のみ再生", "BTN_2__POS", "対局中、他家のSPボイスを再生しません\n(デフォルトのシステムボイスが再生されます)", false, 0),
		};

		public OtherSpVoicePage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
			: base(in_ae_manager, in_setting, in_parent)
		{
			var headerText = this.pageImagePlayer.FindTextLayer("LABEL__TEXT");
			if(headerText != null){
				headerText.Text = "SPボイス";
			}
			this.createSettingButtons(m_params,
				(in_param) => {
					// Only OtherSpVoiceEnable decides which button is marked equipped;
					// OtherPlusVoiceEnable is written alongside it but is not compared here.
					return (in_setting.Device.OtherSpVoiceEnable == (in_param.configValue != 0));
				},
				(in_param) => {
					in_setting.Device.OtherSpVoiceEnable = (in_param.configValue != 0);
					in_setting.Device.OtherPlusVoiceEnable = (in_param.configValue != 0);
				}
			);
		}
	}
}
