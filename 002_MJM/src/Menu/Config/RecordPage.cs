/*
 * Settings page with two buttons that map the boolean Openrec.EnableRecord to the config values 0
 * and 1: the read lambda picks out the button whose value matches the current setting, and the
 * write lambda stores the chosen button's value back into the setting.
 */
namespace Menu.Config
{
    /// <summary>
    /// openrec録画設定
    /// </summary>
    public class RecordPage : ConfigSettingPageBase
    {
        /// <summary>
        /// openrec録画設定の全ボタン
        /// </summary>
        private readonly ButtonParam[] m_params =
        {
            new ButtonParam ("BTN_DETAIL",
                        "BUTTON_OFF",
                        "録画しない",
                        "BTN_1__POS",
                        "プレイを録画しません",false,
                        0),

            new ButtonParam ("BTN_DETAIL_RECPLAY",
                        "BUTTON_ON",
                        "録画する",
                        "BTN_2__POS",
                        "プレイを録画します\n(対局開始直前に確認を行います)",false,
                        1),
    };

        public RecordPage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent) :
            base(in_ae_manager, in_setting, in_parent)
        {
            var _label = pageImagePlayer.FindTextLayer("LABEL__TEXT");
            if (_label != null)
            {
                _label.Text = "プレイ録画";
            }


            //オープンレックを設定に登録。
            createSettingButtons(m_params,
                //コンフィグからの読み出し
                (ButtonParam in_param) =>
                {
                    // Turns the flag into 0 for false and 1 for true so it can be compared with
                    // each button's value; with recording on, only the BUTTON_ON entry, whose
                    // value is 1, returns true.
                    int _setting_value = (in_setting.Openrec.EnableRecord == false) ? 0 : 1;

                    if (_setting_value == in_param.configValue)
                    {
                        return true;
                    }

                    return false;
                },
                //コンフィグに書き込み
                (ButtonParam in_param) =>
                {
                    // Any value other than 1 turns recording off, so choosing the BUTTON_OFF
                    // entry, whose value is 0, disables recording.
                    in_setting.Openrec.EnableRecord = (in_param.configValue == 1);
                });

        }
    }
}
