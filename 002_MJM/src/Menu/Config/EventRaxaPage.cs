/*
 * Two-button page that chooses whether event-specific table backgrounds are used.
 * Device.EventRaxaEnable is compared with, and set from, each entry's configValue, where 0 means
 * the default background and non-zero means the event one.
 */
using AEWidget;
using AEWidget.Footage;

namespace Menu.Config
{
	public class EventRaxaPage : ConfigSettingPageBase
	{
		/// <summary>
		/// Unlike the other on/off pages, the enabling entry is listed first and sits at
		/// BTN_1__POS.
		/// </summary>
		private readonly ButtonParam[] m_params = new ButtonParam[2]
		{
			new ButtonParam("BTN_DETAIL_TAKU", "BTN_DETAIL_TAKU", "特殊卓背景", "BTN_1__POS", "イベントで特殊な卓背景がある場合、背景を変更します\n(特殊な卓背景がない場合、デフォルトの背景で表示します)", isInitial: false, 1),
			new ButtonParam("BTN_DETAIL_TAKU_OFF", "BTN_DETAIL_TAKU_OFF", "デフォルト", "BTN_2__POS", "通常の卓背景で表示します", isInitial: false, 0)
		};

		public EventRaxaPage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
			: base(in_ae_manager, in_setting, in_parent)
		{
			FontFootage fontFootage = pageImagePlayer.FindTextLayer("LABEL__TEXT");
			if (fontFootage != null)
			{
				fontFootage.Text = "イベント卓背景";
			}
			createSettingButtons(m_params, delegate(ButtonParam in_param)
			{
				if (in_setting.Device.EventRaxaEnable == (in_param.configValue != 0))
				{
					return true;
				}
				return false;
			}, delegate(ButtonParam in_param)
			{
				// The flag is set from whether the pressed entry's configValue is non-zero.
				in_setting.Device.EventRaxaEnable = in_param.configValue != 0;
			});
		}
	}
}
