/*
 * Builds the top page of the recording settings: it sets up a player for the MENU_DETAIL
 * composition, sets the title if a LABEL__TEXT layer exists, and adds two buttons that switch the
 * config menu to the record page at BTN_1__POS and to the upload page at BTN_2__POS.
 */
namespace Menu.Config
{
    /// <summary>
    /// openrec初期画面
    /// </summary>
    public class OpenrecPage : ConfigPageBase
    {
        public OpenrecPage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent) :
            base(in_ae_manager, in_setting, in_parent)
        {
            setupPageBase(DraveBex.AEItemCreator.CreateAEPlayar(
                DraveBex.FileSets.MENU.SETTING_NEW.CompList.MENU_DETAIL,
                aeManager));

            var _label = pageImagePlayer.FindTextLayer("LABEL__TEXT");
            if (_label != null)
            {
                _label.Text = "録画設定";
            }

            createChangePageButton("BTN_INDEX_SETTINGS_RECPLAY",
                ConfigMenuWindow.ConfigPage.MENU_RECORD,
                "BTN_1__POS");

            createChangePageButton("BTN_INDEX_SETTINGS_UPLOAD",
                ConfigMenuWindow.ConfigPage.MENU_UPLOAD,
                "BTN_2__POS");
        }
    }
}
