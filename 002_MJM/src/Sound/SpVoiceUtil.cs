/*
 * Reads and writes the SP voice addon flags on the loaded config. IsSystemEnable treats a missing
 * config or addon section as enabled, and only Off disables the voice. Its setter saves the config
 * at once. isDownloadPossible uses that flag together with the local status of the bundle assets.
 */
using static DLFileList.Defines;

namespace Sound {
	public static class SpVoiceUtil {
		public static bool IsSystemEnable {
			get {
				if( Config.ConfigWatcher.Config == null ) {
					return true;
				}
				if( Config.ConfigWatcher.Config.Addon == null ) {
					return true;
				}

				// Only Off disables, so an Unknown setting counts as enabled.
				Config.AddonEnable addon = Config.ConfigWatcher.Config.Addon.SpVoiceEnable;
				if( addon == Config.AddonEnable.Off ) {
					return false;
				}
				return true;
			}
			set {
				if( value ) {
					Config.ConfigWatcher.Config.Addon.SpVoiceEnable = Config.AddonEnable.On;
				} else {
					Config.ConfigWatcher.Config.Addon.SpVoiceEnable = Config.AddonEnable.Off;
				}
				Config.ConfigWatcher.Save( Config.ConfigWatcher.Config );
			}
		}

		public static bool IsSystemFlagDecided {
			get {
				Config.AddonEnable addon = Config.ConfigWatcher.Config.Addon.SpVoiceEnable;
				if( addon == Config.AddonEnable.Unknown ) {
					return false;
				}
				return true;
			}
			set {
				// Setting true changes nothing. Only false resets the flag to Unknown and saves
				// the config.
				if( value ) {
				} else {
					Config.ConfigWatcher.Config.Addon.SpVoiceEnable = Config.AddonEnable.Unknown;
					Config.ConfigWatcher.Save( Config.ConfigWatcher.Config );
				}
			}
		}

		/// <summary>
		/// SP音声DL可否判定.
		/// </summary>
		/// <returns></returns>
		public static bool isDownloadPossible() {
			// A completed BundleAssets download means there is nothing left to fetch, so this
			// returns false even when the voice is enabled.
			if( DLFileList.Manager.GetLocalStatus( FileListID.BundleAssets ) ==
				DLFileList.Manager.LocalStatus.Completed ) {
				return false;
			}
			if( !SpVoiceUtil.IsSystemEnable ) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// SP音声DL確認文言を出すかの判定.
		/// </summary>
		/// <returns></returns>
		public static bool isNeedVoiceDownloadDialogue() {
			return isDownloadPossible();
		}

		public static bool isEnableOnConfig() {
			if( Config.ConfigWatcher.Config.Addon.SpVoiceEnable == Config.AddonEnable.Off ) {
				return false;
			}
			return true;
		}

		public static bool isOtherEnableOnConfig() {
			return Config.ConfigWatcher.Config.Device.OtherSpVoiceEnable;
		}
	}
}
