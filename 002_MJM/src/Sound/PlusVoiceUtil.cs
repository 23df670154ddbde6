/*
 * Reads and writes the plus voice settings in the saved config and decides whether a plus voice
 * download should be offered. The on/off flag has three states: Unknown until a choice is made,
 * then On or Off. Only Off disables the feature.
 */
using Config;

namespace Sound
{
    public static class PlusVoiceUtil
    {

        public static bool IsSystemEnable
        {
            get
            {
                // A missing config or addon section counts as enabled, and so does Unknown.
                if (ConfigWatcher.Config == null) { return true; }
                if (ConfigWatcher.Config.Addon == null) { return true; }
                AddonEnable status = ConfigWatcher.Config.Addon.PlusVoiceEnable;
                if (status != AddonEnable.Off) { return true; }
                return false;
            }
            set
            {
                if (value)
                {
                    ConfigWatcher.Config.Addon.PlusVoiceEnable = AddonEnable.On;
                }
                else
                {
                    ConfigWatcher.Config.Addon.PlusVoiceEnable = AddonEnable.Off;
                }
                // Every set writes the whole config back at once.
                ConfigWatcher.Save(ConfigWatcher.Config);
            }
        }

        // トグルにおいてON/OFFいずれかが選択されたかどうか
        public static bool IsSystemFlagDecided
        {
            get
            {
                AddonEnable status = ConfigWatcher.Config.Addon.PlusVoiceEnable;
                if (status == AddonEnable.Unknown) { return false; }
                return true;
            }
            set
            {
                // Setting true changes nothing. Setting false resets the choice to Unknown and
                // saves it, so IsSystemFlagDecided reads false again.
                if (!value)
                {
                    ConfigWatcher.Config.Addon.PlusVoiceEnable = AddonEnable.Unknown;
                    ConfigWatcher.Save(ConfigWatcher.Config);
                }
            }
        }

        public static bool isDownloadPossible()
        {
            // No download is offered once the bundle asset list is already complete locally.
            if (DLFileList.Manager.GetLocalStatus(DLFileList.Defines.FileListID.BundleAssets) == DLFileList.Manager.LocalStatus.Completed) { return false; }

            // 自己機能制御ON/OFFによる設定
            if (!IsSystemEnable) { return false; }

            return true;
        }

        public static bool isNeedVoiceDownloadDialogue()
        {
            //　解説DLダイアログが必要な場合は表示する
            if (isDownloadPossible()) { return true; }

            return false;
        }

        // もくもく会ボイスON/OFFを確認する
        public static bool isEnableOnConfig()
        {
            // Unlike IsSystemEnable, this has no null guards, so it needs a loaded config with an
            // addon section.
            if (ConfigWatcher.Config.Addon.PlusVoiceEnable == AddonEnable.Off) { return false; }
            return true;
        }

        // 他の人のもくもく会ボイス視聴をON/OFFを確認する
        public static bool isOtherEnableOnConfig()
        {
            return ConfigWatcher.Config.Device.OtherPlusVoiceEnable;
        }
    }
}
