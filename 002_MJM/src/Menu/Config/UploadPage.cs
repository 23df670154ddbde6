/*
 * Settings page whose two buttons map Openrec.FreeUpload to the config values 1 and 0. Here the
 * value-1 button comes first, at BTN_1__POS, and allows uploads over connections other than Wi-Fi,
 * while the value-0 button at BTN_2__POS limits uploads to Wi-Fi.
 */
namespace Menu.Config
{
    /// <summary>
    /// openrecアップロード設定
    /// </summary>
    public class UploadPage : ConfigSettingPageBase
    {
        /// <summary>
        /// openrecアップロード設定の全ボタン
        /// </summary>
        private readonly ButtonParam[] m_params =
        {          
            new ButtonParam ("BTN_DETAIL_UPLOAD",
                        "BUTTON_ON",
                        "Wi-Fi以外も可",
                        "BTN_1__POS",
                        "プレイ動画をWi-Fi以外でもアップロードします\n(大容量のパケット通信を行う場合があります)",false,
                        1),

            new ButtonParam ("BTN_DETAIL_UPLOAD",
                        "BUTTON_OFF",
                        "Wi-Fi経由のみ",
                        "BTN_2__POS",
                        "プレイ動画をWi-Fiでのみアップロードします\n(モバイル回線の通信量を節約したい方にオススメです)", false,
                        0),
    };

        public UploadPage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent) :
            base(in_ae_manager, in_setting, in_parent)
        {
            var _label = pageImagePlayer.FindTextLayer("LABEL__TEXT");
            if (_label != null)
            {
                _label.Text = "アップロード設定";
            }


            createSettingButtons(m_params,
                //コンフィグからの読み出し
                (ButtonParam in_param) =>
                {
                    // False becomes 0 and true becomes 1, so only the button whose value matches
                    // the current setting returns true to createSettingButtons.
                    int _setting_value = (in_setting.Openrec.FreeUpload == false) ? 0 : 1;
                    if (_setting_value == in_param.configValue)
                    {
                        return true;
                    }

                    return false;
                },
                //コンフィグに書き込み
                (ButtonParam in_param) =>
                {
                    // Choosing the Wi-Fi-only button, whose value is 0, sets FreeUpload to false.
                    in_setting.Openrec.FreeUpload = (in_param.configValue == 1);
                });
        }
    }
}
