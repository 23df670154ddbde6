/*
 * Builds the add-on data settings page, with check boxes bound to the commentary, special talk and
 * plus voice switches of the add-on config. On hardware where commentary is forbidden, a paused
 * disabled icon takes the place of the commentary check box. Checking commentary turns it on at
 * once and starts the sound download, then turns it back off if the download fails. Dispose ends
 * that download process before releasing the widgets.
 */
using MJM;
using AEU = DraveBex;
using AEWidget;
using DLFileList;

namespace Menu.Config
{
	/// <summary>
	/// 追加データのページ
	/// </summary>
	public class AddonPage : ConfigPageBase
	{
		// 実況に対する対応端末の場合
		private DraveBex.AEPlayer jikkyouDisableIcon;
		/// <summary>
		/// Stays null on hardware where commentary is forbidden, which is why Dispose checks each
		/// widget for null.
		/// </summary>
		private CheckBox jikkyouCheckBox;
		private CheckBox spVoiceCheckBox;
		private CheckBox plusVoiceCheckBox;

		public AddonPage(
			AEAuthScreenManager in_ae_manager,
			global::Config.ConfigSetting in_setting,
			ConfigMenuWindow in_parent
		) : base (in_ae_manager, in_setting, in_parent)
		{
			// ページ情報の設定
			this.setupPageBase ( DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.SETTING_NEW.CompList.MENU_ADDON, aeManager) );

			// 実況
			if(Commentary.Config.IsCommentaryForbiddenHardware)
			{
				// Placed on the same JIKKYOU__POS layer the check box would use, and paused and
				// clamped so it shows a fixed image.
				jikkyouDisableIcon = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.SETTING_NEW.CompList.CHECKBOX_DISABLE, DraveBex.FileSets.MENU.SETTING_NEW.FileSet, aeManager);
				jikkyouDisableIcon.priority = 5;
				jikkyouDisableIcon.wrapMode = AEU.WrapMode.ClampForever;
				jikkyouDisableIcon.Pause();
				DraveBex.AEFunctions.SnapToAELayer( this.pageImagePlayer, "JIKKYOU__POS", jikkyouDisableIcon.transform );
			}
			else
			{
				// Starts checked only when the setting is exactly On.
				jikkyouCheckBox = new CheckBox(in_setting.Addon.CommentEnable == global::Config.AddonEnable.On, this.pageImagePlayer, "JIKKYOU__POS", aeManager);
				jikkyouCheckBox.OnChecked.AddEventListener(sender =>
				{
					Commentary.Config.IsSystemEnable = true;
					in_setting.Addon.CommentEnable = global::Config.AddonEnable.On;

					// The setting is switched on before the download starts. On any result other
					// than Ok, both the system flag and the setting go back to Off and the box is
					// unchecked.
					ConfigSoundDownloader.StartProcess(result =>
						{
							if (result != ConfigSoundDownloader.DLResult.Ok)
							{
								Commentary.Config.IsSystemEnable = false;
								in_setting.Addon.CommentEnable = global::Config.AddonEnable.Off;
								jikkyouCheckBox.IsChecked = false;
							}
						});
				});

				jikkyouCheckBox.OnUnchecked.AddEventListener(sender =>
				{
					Commentary.Config.IsSystemEnable = false;
					in_setting.Addon.CommentEnable = global::Config.AddonEnable.Off;
				});
			}

			// スペシャルトーク
			spVoiceCheckBox = new CheckBox(in_setting.Addon.SpVoiceEnable != global::Config.AddonEnable.Off, this.pageImagePlayer, "SPVOICE__POS", aeManager);
			spVoiceCheckBox.OnChecked.AddEventListener(sender => in_setting.Addon.SpVoiceEnable = global::Config.AddonEnable.On);
			spVoiceCheckBox.OnUnchecked.AddEventListener(sender => in_setting.Addon.SpVoiceEnable = global::Config.AddonEnable.Off);

			// プラスボイス
			plusVoiceCheckBox = new CheckBox(in_setting.Addon.PlusVoiceEnable != global::Config.AddonEnable.Off, this.pageImagePlayer, "SPCHARAVOICE__POS", aeManager);
			plusVoiceCheckBox.OnChecked.AddEventListener(sender => in_setting.Addon.PlusVoiceEnable = global::Config.AddonEnable.On);
			plusVoiceCheckBox.OnUnchecked.AddEventListener(sender => in_setting.Addon.PlusVoiceEnable = global::Config.AddonEnable.Off);
		}

		public override void Dispose()
		{
			// Ends the sound download process before the widgets it updates are released.
			ConfigSoundDownloader.DisposeProcess();
			
			if (jikkyouDisableIcon != null)
			{
				jikkyouDisableIcon.Dispose();
			}
			if (jikkyouCheckBox != null)
			{
				jikkyouCheckBox.Dispose();
			}
			if (spVoiceCheckBox != null)
			{
				spVoiceCheckBox.Dispose();
			}
			if (plusVoiceCheckBox != null)
			{
				plusVoiceCheckBox.Dispose();
			}
			base.Dispose();
		}
	}
}
