/*
 * Config page with two choices, showing or hiding the other players' nicknames during a match,
 * bound to Device.IsHideNickname.
 */
using UnityEngine;

namespace Menu.Config
{
	public class NicknamePage : ConfigSettingPageBase
	{
		/// <summary>
		/// configValue 0 means show and 1 means hide; a nonzero value maps to IsHideNickname true.
		/// </summary>
		private ButtonParam[] m_params = new ButtonParam[]
		{
			new ButtonParam("BTN_ETC_NICKNAME_SHOW", "BUTTON_SHOW"		, "表示する"  , "BTN_1__POS", "対局中、他家のニックネームを表示します"  , false, 0),
			new ButtonParam("BTN_ETC_NICKNAME_HIDE", "BUTTON_SHOW"		, "表示しない", "BTN_2__POS", "対局中、他家のニックネームを表示しません", false, 1),
		};

		public NicknamePage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
			: base(in_ae_manager, in_setting, in_parent)
		{
			var headerText = this.pageImagePlayer.FindTextLayer("LABEL__TEXT");
			if(headerText != null){
				headerText.Text = "対戦相手ニックネーム";
			}
			this.createSettingButtons(m_params,
				(in_param) => {
					// Matches when the param value as a bool equals the stored flag; e.g. with
					// IsHideNickname false, only the show button (0) matches.
					if(in_setting.Device.IsHideNickname == (in_param.configValue != 0)){
						return true;
					}
					return false;
				},
				(in_param) => {
					in_setting.Device.IsHideNickname = (in_param.configValue != 0);
				}
			);
		}
	}
}
