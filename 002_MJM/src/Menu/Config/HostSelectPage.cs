/*
 * Three-button page that chooses which play-by-play voice set is heard during a match. All entries
 * share the same component names and differ in label, position layer, description and configValue.
 * Device.SelectHost, a Commentary.Defines.HostType, picks the selected entry and receives the
 * pressed entry's value.
 */
using AEWidget;
using AEWidget.Footage;

namespace Menu.Config
{
    public class HostSelectPage : ConfigSettingPageBase
    {
        private readonly ButtonParam[] m_params = new ButtonParam[3]
        {
            new ButtonParam("BTN_DETAIL_VOICE", "BTN_DETAIL_VOICE", "オリジナル", "BTN_1__POS", "対局中、オリジナル実況ボイスを再生します", isInitial: false, 0),
            new ButtonParam("BTN_DETAIL_VOICE", "BTN_DETAIL_VOICE", "小林未沙", "BTN_2__POS", "対局中、小林未沙の実況ボイスを再生します", isInitial: false, 1),
            new ButtonParam("BTN_DETAIL_VOICE", "BTN_DETAIL_VOICE", "小山剛志", "BTN_3__POS", "対局中、小山剛志の実況ボイスを再生します", isInitial: false, 2)
        };

        public HostSelectPage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
            : base(in_ae_manager, in_setting, in_parent)
        {
            FontFootage fontFootage = pageImagePlayer.FindTextLayer("LABEL__TEXT");
            if (fontFootage != null)
            {
                fontFootage.Text = "実況";
            }
            createSettingButtons(m_params, delegate(ButtonParam in_param)
            {
                // The enum is compared by its integer value. For example, a stored HostType whose
                // value is 2 matches only the entry with configValue 2.
                if ((int)in_setting.Device.SelectHost == in_param.configValue)
                {
                    return true;
                }
                return false;
            }, delegate(ButtonParam in_param)
            {
                // The pressed entry's configValue is cast straight to HostType without a range
                // check.
                in_setting.Device.SelectHost = (Commentary.Defines.HostType)in_param.configValue;
            });
        }
    }
}
