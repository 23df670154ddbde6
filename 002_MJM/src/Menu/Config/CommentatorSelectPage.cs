/*
 * Four-button page that chooses which commentator voice set plays during a match. All entries
 * share the same component names and differ only in label, position layer, description and
 * configValue. The stored Device.SelectCommentator therefore decides which entry shows as
 * selected, and a press writes that entry's value back as a CommentatorType.
 */
using AEWidget;
using AEWidget.Footage;

namespace Menu.Config
{
    public class CommentatorSelectPage : ConfigSettingPageBase
    {
        private readonly ButtonParam[] m_params = new ButtonParam[4]
        {
            new ButtonParam("BTN_DETAIL_VOICE", "BTN_DETAIL_VOICE", "オリジナル", "BTN_1__POS", "対局中、オリジナル解説ボイスを再生します", isInitial: false, 0),
            new ButtonParam("BTN_DETAIL_VOICE", "BTN_DETAIL_VOICE", "馬場裕一", "BTN_2__POS", "対局中、馬場裕一の解説ボイスを再生します", isInitial: false, 1),
            new ButtonParam("BTN_DETAIL_VOICE", "BTN_DETAIL_VOICE", "土田浩翔", "BTN_3__POS", "対局中、土田浩翔の解説ボイスを再生します", isInitial: false, 2),
            new ButtonParam("BTN_DETAIL_VOICE", "BTN_DETAIL_VOICE", "井出洋介", "BTN_4__POS", "対局中、井出洋介の解説ボイスを再生します", isInitial: false, 3)
        };

        public CommentatorSelectPage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
            : base(in_ae_manager, in_setting, in_parent)
        {
            FontFootage fontFootage = pageImagePlayer.FindTextLayer("LABEL__TEXT");
            if (fontFootage != null)
            {
                fontFootage.Text = "解説";
            }
            createSettingButtons(m_params, delegate(ButtonParam in_param)
            {
                // The enum is compared by its integer value. For example, a stored CommentatorType
                // whose value is 3 matches only the entry with configValue 3.
                if ((int)in_setting.Device.SelectCommentator == in_param.configValue)
                {
                    return true;
                }
                return false;
            }, delegate(ButtonParam in_param)
            {
                // The pressed entry's configValue is cast straight to CommentatorType without a
                // range check.
                in_setting.Device.SelectCommentator = (Commentary.Defines.CommentatorType)in_param.configValue;
            });
        }
    }
}
