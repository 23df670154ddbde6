/*
 * Two-button page that switches the in-match commentary voice off or on. It maps the boolean
 * Device.CommentSW to and from each entry's integer configValue, where 0 means off and any
 * non-zero value means on.
 */
using AEWidget;
using AEWidget.Footage;
using MJM;

namespace Menu.Config
{
	public class CommentaryPage : ConfigSettingPageBase
	{
		private readonly ButtonParam[] m_params = new ButtonParam[2]
		{
			new ButtonParam("BTN_DETAIL", "BUTTON_OFF", "OFF", "BTN_1__POS", $"対局中、{MjWords.JIKKYOU_VOICE}を再生しません\n(静かに対局したい方にオススメです)", isInitial: false, 0),
			new ButtonParam("BTN_DETAIL_JIKKYO", "BUTTON_JIKKYO_ON", "ON", "BTN_2__POS", $"対局中、{MjWords.JIKKYOU_VOICE}を再生します\n(臨場感溢れる対局をしたい方にオススメです)", isInitial: false, 1)
		};

		public CommentaryPage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
			: base(in_ae_manager, in_setting, in_parent)
		{
			FontFootage fontFootage = pageImagePlayer.FindTextLayer("LABEL__TEXT");
			if (fontFootage != null)
			{
				// The label text comes from the shared MjWords table rather than a literal.
				fontFootage.Text = MjWords.JIKKYOU;
			}
			createSettingButtons(m_params, delegate(ConfigSettingPageBase.ButtonParam in_param)
			{
				// configValue is turned into a bool before the comparison, so a stored true
				// selects every entry whose value is non-zero.
				if (in_setting.Device.CommentSW == (in_param.configValue != 0))
				{
					return true;
				}
				return false;
			}, delegate(ConfigSettingPageBase.ButtonParam in_param)
			{
				in_setting.Device.CommentSW = in_param.configValue != 0;
			});
		}
	}
}
