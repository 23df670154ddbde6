/*
 * Decides whether the commentary voice feature may be offered for download, downloaded, loaded and
 * finally used. It combines four inputs: the startup mode, a saved user setting with the states
 * On, Off and Unknown, a hardware gate, and the local status of the commentary asset list. The
 * download checks and the load check share the same gates and differ only in the final asset test.
 * isAllReady assumes those earlier checks have passed and adds only the user setting and the voice
 * loader's lock state.
 */
using UnityEngine;

using DLFileList;
using Config;

//-----------------------------------------

namespace Commentary
{
	public static class Config
	{
		public static readonly float DELAY_FOR_NAKI = 0.750f;
		public static readonly float DELAY_FOR_REACH = 0.750f;
		public static readonly float DELAY_FOR_AGARI = 0.750f;
		public static readonly float DELAY_FOR_RYUKYOKU = 0.250f;



		//----------------------------
		//CommentSystemのOn/Off
		public static bool IsSystemEnable
		{
			// A missing config or Addon section counts as enabled. Only an explicit Off returns
			// false, so the Unknown state also reads as enabled.
			get
			{
				if (ConfigWatcher.Config == null) return true;
				if (ConfigWatcher.Config.Addon == null) return true;
				if (ConfigWatcher.Config.Addon.CommentEnable == AddonEnable.Off) return false;

				return true;
			}
			// Writes On or Off and saves the whole config at once, which also moves the setting
			// out of the Unknown state.
			set
			{
				if (value == true)
				{
					//ON
					ConfigWatcher.Config.Addon.CommentEnable = AddonEnable.On;
				}
				else
				{
					//OFF
					ConfigWatcher.Config.Addon.CommentEnable = AddonEnable.Off;
				}
				ConfigWatcher.Save(ConfigWatcher.Config);
			}
		}

		public static bool IsSystemFlagDecided
		{
			// Decided means any value other than Unknown, whether On or Off.
			get
			{
				AddonEnable ae = ConfigWatcher.Config.Addon.CommentEnable;
				if (ae == AddonEnable.Unknown) return false;
				return true;
			}
			// Assigning true changes nothing. Assigning false resets the setting to Unknown and
			// saves it, so IsSystemEnable reads true again and the user's choice counts as not yet
			// made.
			set
			{
				if (value == true)
				{
				}
				else
				{
					ConfigWatcher.Config.Addon.CommentEnable = AddonEnable.Unknown;
					ConfigWatcher.Save(ConfigWatcher.Config);
				}
			}
		}



		//ダウンロードダイアログを開いてよいか
		public static bool isNeedVoiceDownloadDialogue()
		{
			//誰から呼ばれてもチェックを掛ける
			if (DispConfig.getStartupMode() == DispConfig.StartupMode.BOOTLANCHER)
			{
				//本体起動
				if (IsCommentaryForbiddenHardware == true) return false;																		//特定端末チェック(OSチェック)
				// Blocks only when the user has switched commentary off. An Unknown setting
				// passes, so the dialogue can still open to ask the user.
				if ((IsSystemEnable == false) && (IsSystemFlagDecided == true)) return false;													//ユーザーの利用設定
			}

			// Outside boot-launcher mode this asset check is the only gate. Once the commentary
			// assets are Completed, no download dialogue is needed.
			if (DLFileList.Manager.GetLocalStatus(DLFileList.Defines.FileListID.CommentaryAssets) == DLFileList.Manager.LocalStatus.Completed) return false;			//導入済みチェック

			return true;
		}



		//ダウンロード操作が可能か
		public static bool isVoiceDownloadPossible()
		{
			//誰から呼ばれてもチェックを掛ける
			if (DispConfig.getStartupMode() == DispConfig.StartupMode.BOOTLANCHER)
			{
				//本体起動
				if (IsCommentaryForbiddenHardware == true) return false;																		//特定端末チェック(OSチェック)
				if ((IsSystemEnable == false) && (IsSystemFlagDecided == true)) return false;													//ユーザーの利用設定
			}

			if (DLFileList.Manager.GetLocalStatus(DLFileList.Defines.FileListID.CommentaryAssets) == DLFileList.Manager.LocalStatus.Completed) return false;			//導入済みチェック

			return true;
		}



		//ロード処理を開始してよいか
		public static bool isVoiceLoadPossible()
		{
			//誰から呼ばれてもチェックを掛ける
			if (DispConfig.getStartupMode() == DispConfig.StartupMode.BOOTLANCHER)
			{
				//本体起動
				if (IsCommentaryForbiddenHardware == true) return false;																		//特定端末チェック(OSチェック)
				if ((IsSystemEnable == false) && (IsSystemFlagDecided == true)) return false;													//ユーザーの利用設定
			}

			// Uses the reverse asset test of the two download checks: loading is allowed only
			// after the assets are Completed.
			if (DLFileList.Manager.GetLocalStatus(DLFileList.Defines.FileListID.CommentaryAssets) != DLFileList.Manager.LocalStatus.Completed) return false;				//導入済みチェック

			return true;
		}



		//全ての準備が整っているか
		public static bool isAllReady()
		{
			// In boot-launcher mode a disabled setting fails at once. In other modes only the
			// loader state below decides.
			if ((DispConfig.getStartupMode() == DispConfig.StartupMode.BOOTLANCHER) && (IsSystemEnable == false)) return false;		//本体起動とダウンロード確認が通っていることが前提なので、ユーザー設定だけチェック

			return Sound.CommentVoiceLoader.IsLoadRequestLocked;																		//最終的な判断
		}



		//解説の利用不可(端末不適合) 一旦この機能をKILLして常にfalseを返す
		public static bool IsCommentaryForbiddenHardware
		{
			// Because this getter always returns false, the hardware checks in the methods above
			// never block anything.
			get
			{
				//KILLスイッチ
				return false;
			}
		}



		//---------
	}
}
