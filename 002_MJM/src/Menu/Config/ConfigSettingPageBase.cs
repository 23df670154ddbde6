/*
 * Extends the config page base into a page of mutually exclusive choices that write one device
 * setting. createSettingButtons builds one button per ButtonParam and marks as equipped each one
 * the check delegate matches. Pushing a button opens a confirm dialog that shows a copy of that
 * button. If the choice is already active, the dialog only offers going back; otherwise its OK
 * button runs the writeback delegate and moves the equipped icon to the chosen button. The page
 * holds at most one dialog, and opening a new one disposes the previous one.
 */
using System.Collections.Generic;
using UnityEngine;
using AEWidget;
using AEU = DraveBex;

namespace Menu.Config
{
	public class ConfigSettingPageBase : ConfigPageBase
	{
		/// <summary>
		/// Dialog currently held by the page; it is replaced on each push and disposed together
		/// with the page.
		/// </summary>
		private ConfirmDialogue m_dialogue = null;
		/// <summary>
		/// Describes one choice: composition, label, snap layer, dialog text, member-only icon
		/// flag, and the value the page's delegates compare with the setting and write to it.
		/// </summary>
		protected struct ButtonParam
		{
			public ButtonParam(string in_comp_name, string in_button_name, string in_button_text, string in_snap_layer, string in_description_text, bool isInitial, int in_config_value)
			{
				this.compName = in_comp_name;
				this.buttonName = in_button_name;
				this.buttonText = in_button_text;
				this.snapLayer = in_snap_layer;
				this.descriptionText = in_description_text;
				this.isMemberOnly = isInitial;
				this.configValue = in_config_value;
			}
			public string compName;
			public string buttonName;
			public string buttonText;
			public string snapLayer;
			public string descriptionText;
			public bool isMemberOnly;
			public int configValue;
		}

		/// <summary>
		/// Setting buttons only, kept so the equipped icon can be cleared on all of them before the
		/// chosen one is marked; the base class list still owns their disposal.
		/// </summary>
		private List<ConfigContentsButton> m_button_list = new List<ConfigContentsButton>();
		public ConfigSettingPageBase(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
			: base(in_ae_manager, in_setting, in_parent)
		{
			// Every setting page uses the detail background, so subclass constructors can read its
			// header text layer right after base construction.
			this.setupPageBase(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.SETTING_NEW.CompList.MENU_DETAIL, this.aeManager));
		}

		/// <summary>
		/// in_check_delegate reports whether a param matches the stored setting and decides both
		/// the initial equipped icons and which dialog type opens; in_writeback_delegate stores the
		/// param's value.
		/// </summary>
		protected void createSettingButtons(ButtonParam[] in_params, CompareWithConfigValueDelegate in_check_delegate, WritebackToConfigDelegate in_writeback_delegate)
		{
			foreach(var param in in_params){
				// The param is copied into a local so each lambda below captures the param of its
				// own iteration.
				var tmp_param = param;
				var button = this.createContentsButton(tmp_param.compName, tmp_param.snapLayer);
				button.setText(tmp_param.buttonText);
				button.toggleDiamondIcon(tmp_param.isMemberOnly);
				button.toggleEquipIcon(in_check_delegate(tmp_param));
				button.OnPushAnimEnded.AddEventListener((sender) => {
					// A dialog still held from an earlier push is disposed before the new one is
					// built.
					if(this.m_dialogue != null){
						this.m_dialogue.Dispose();
						this.m_dialogue = null;
					}
					var windowIcon = new ConfigContentsIcon(tmp_param.compName, tmp_param.buttonText);
					// The check runs at push time, so it sees any value written by an earlier
					// confirmation on this page.
					if(in_check_delegate == null || in_check_delegate(tmp_param)){
						this.m_dialogue = new ConfirmDialogue_Unselectable(tmp_param.descriptionText, windowIcon);
					}else{
						var windowDialog = new ConfirmDialogue_Selectable(tmp_param.descriptionText, windowIcon);
						windowDialog.ApplyButton.OnPushAnimEnded.AddOnceEventListener((sender_2) => {
							if(in_writeback_delegate != null){
								in_writeback_delegate(tmp_param);
							}
							// E.g. on the nickname page while nicknames are shown, confirming the
							// hide button writes true, clears the icon on both buttons, then sets
							// it on the hide button, leaving one button marked.
							foreach(var tmp_button in this.m_button_list){
								tmp_button.toggleEquipIcon(false);
							}
							button.toggleEquipIcon(true);
						});
						this.m_dialogue = windowDialog;
					}
				});
				this.m_button_list.Add(button);
			}
		}

		/// <summary>
		/// The dialog is closed first, then the setting-button list is cleared without disposing,
		/// because base.Dispose releases those same buttons.
		/// </summary>
		public override void Dispose ()
		{
			if(this.m_dialogue != null){
				this.m_dialogue.Dispose();
				this.m_dialogue = null;
			}
			this.m_button_list.Clear();
			base.Dispose ();
		}

		/// <summary>
		/// Confirm window on the System screen, made of a full-screen mask, a paused window
		/// composition with the description text, an optional icon snapped inside, and one or two
		/// buttons, each of which disposes the whole dialog when its push animation ends.
		/// </summary>
		public class ConfirmDialogue : System.IDisposable
		{
			/// <summary>
			/// Draw order inside the dialog: the mask is 0, the window 1, the icon 2 (window + 1)
			/// and the buttons 2.
			/// </summary>
			private enum SystemPriority
			{
				MASK = 0,
				WINDOW,
				BUTTON,
			}

			public enum ButtonLayout
			{
				OK_BACK = 0,	// OKと戻る.
				BACK_ONLY,		// 戻るのみ.
			}

			private MJM.SystemUI.FullScreenMaskSprite mask = null;
			private DraveBex.AEPlayer windowImagePlayer = null;
			private ConfigContentsIcon windowIcon = null;
			protected ConfigContentsButton applyButton = null;
			protected ConfigContentsButton exitButton = null;

			public ConfirmDialogue(ButtonLayout in_layout, string in_text, ConfigContentsIcon in_icon)
			{
				this.mask = new MJM.SystemUI.FullScreenMaskSprite((int)SystemPriority.MASK, DraveBex.AEScreens.System);
				this.windowImagePlayer = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.SETTING_NEW.CompList.CONFIRM_WINDOW, DraveBex.AEScreens.System);
				this.windowImagePlayer.priority = (int)SystemPriority.WINDOW;
				this.windowImagePlayer.wrapMode = AEU.WrapMode.ClampForever;
				this.windowImagePlayer.Pause();
				var windowTextFootage = this.windowImagePlayer.FindTextLayer("DESCRIPTION__TEXT");
				if(windowTextFootage != null){
					windowTextFootage.Text = in_text;
				}
				if(in_icon != null){
					// The dialog takes ownership of the icon and disposes it along with itself.
					this.windowIcon = in_icon;
					this.windowIcon.aePlayer.priority = (int)SystemPriority.WINDOW + 1;
					DraveBex.AEFunctions.SnapToAELayer(this.windowImagePlayer, "BTN_DETAIL__POS", this.windowIcon.aePlayer.gameObject.transform);
				}
				var aeManager = DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.System);
				// BACK_ONLY places a single red back button at BTN_1_1__POS; OK_BACK places a
				// green OK button at BTN_2_1__POS and a red back button at BTN_2_2__POS.
				if(in_layout == ButtonLayout.BACK_ONLY){
					this.exitButton = new ConfigContentsButton(DraveBex.FileSets.MENU.SETTING_NEW.FileSet, "BTN_RED", (int)SystemPriority.BUTTON, aeManager);
					this.exitButton.OnPush.AddOnceEventListener((sender) => {
						SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);
					});
					this.exitButton.setText("戻る");
					DraveBex.AEFunctions.SnapToAELayer(this.windowImagePlayer, "BTN_1_1__POS", this.exitButton.transform);
					this.exitButton.OnPushAnimEnded.AddOnceEventListener((sender) => {
						this.Dispose();
					});
				}else{
					this.applyButton = new ConfigContentsButton(DraveBex.FileSets.MENU.SETTING_NEW.FileSet, "BTN_GREEN", (int)SystemPriority.BUTTON, aeManager);
					this.applyButton.OnPush.AddOnceEventListener((sender) => {
						SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_TOUCH_DECIDE, SoundManager.SourceCategory.SE_2D);
					});
					this.applyButton.setText("ＯＫ");
					DraveBex.AEFunctions.SnapToAELayer(this.windowImagePlayer, "BTN_2_1__POS", this.applyButton.transform);
					// This listener only closes the dialog; callers such as createSettingButtons
					// attach the apply action to the same event through ApplyButton.
					this.applyButton.OnPushAnimEnded.AddOnceEventListener((sender) => {
						this.Dispose();
					});

					this.exitButton = new ConfigContentsButton(DraveBex.FileSets.MENU.SETTING_NEW.FileSet, "BTN_RED", (int)SystemPriority.BUTTON, aeManager);
					this.exitButton.OnPush.AddOnceEventListener((sender) => {
						SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);
					});
					this.exitButton.setText("戻る");
					DraveBex.AEFunctions.SnapToAELayer(this.windowImagePlayer, "BTN_2_2__POS", this.exitButton.transform);
					this.exitButton.OnPushAnimEnded.AddOnceEventListener((sender) => {
						this.Dispose();
					});
				}
			}

			/// <summary>
			/// Releases the buttons, icon, window and mask; the button and icon fields are set to
			/// null so a second call skips them.
			/// </summary>
			public void Dispose()
			{
				if(this.applyButton != null){
					this.applyButton.Dispose();
					this.applyButton = null;
				}
				if(this.exitButton != null){
					this.exitButton.Dispose();
					this.exitButton = null;
				}
				if(this.windowIcon != null){
					this.windowIcon.Dispose();
					this.windowIcon = null;
				}
				if(this.windowImagePlayer != null){
					this.windowImagePlayer.Dispose();
				}
				if(this.mask != null){
					this.mask.Dispose();
				}
			}
		}

		/// <summary>
		/// OK-and-back layout that exposes the OK button so the caller can attach the apply action.
		/// </summary>
		public class ConfirmDialogue_Selectable : ConfirmDialogue
		{
			public ConfirmDialogue_Selectable(string in_text, ConfigContentsIcon in_icon) : base(ButtonLayout.OK_BACK, in_text, in_icon)
			{
			}
			public ConfigContentsButton ApplyButton{get{return this.applyButton;}}
			public ConfigContentsButton ExitButton{get{return this.exitButton;}}
		}

		/// <summary>
		/// Back-only layout, opened when the pushed option is already the active one.
		/// </summary>
		public class ConfirmDialogue_Unselectable : ConfirmDialogue
		{
			public ConfirmDialogue_Unselectable(string in_text, ConfigContentsIcon in_icon) : base(ButtonLayout.BACK_ONLY, in_text, in_icon)
			{
			}
			public ConfigContentsButton ExitButton{get{return this.exitButton;}}
		}

		/// <summary>
		/// Returns true when the param's value matches the current setting.
		/// </summary>
		protected delegate bool CompareWithConfigValueDelegate(ButtonParam in_param);
		/// <summary>
		/// Stores the param's value into the setting.
		/// </summary>
		protected delegate void WritebackToConfigDelegate(ButtonParam in_param);
	}
}
