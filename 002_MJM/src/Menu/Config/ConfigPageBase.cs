/*
 * Provides the shared base for config menu pages. Each page owns one paused background animation
 * player and a list of buttons snapped onto named layers of that player. Subclasses must call
 * setupPageBase before creating any buttons, because createContentsButton snaps each new button
 * onto pageImagePlayer. createChangePageButton builds on createContentsButton and asks the parent
 * window to switch pages when the push animation ends. Dispose releases every registered button
 * and then the background player, and the nested types add button icons, dialog icon copies, a
 * slider and a check box.
 */
using System.Collections.Generic;
using UnityEngine;
using AEWidget;
using MJM.SystemUI;
using AEU = DraveBex;

namespace Menu.Config
{
	public class ConfigPageBase : System.IDisposable
	{
		protected AEAuthScreenManager aeManager;
		protected global::Config.ConfigSetting setting;
		/// <summary>
		/// Parent window that performs the page switches requested by change-page buttons.
		/// </summary>
		protected ConfigMenuWindow parentPage;

		/// <summary>
		/// Background composition of the page and the layer source every page button is snapped to;
		/// it stays null until setupPageBase runs.
		/// </summary>
		protected DraveBex.AEPlayer pageImagePlayer;

		/// <summary>
		/// Holds every button made by createContentsButton so that Dispose can release each
		/// non-null entry and then clear the list.
		/// </summary>
		private List<TouchableBase> buttonList = new List<TouchableBase>();
		public List<TouchableBase> ButtonList{get{return this.buttonList;}}


		/// <summary>
		/// Only stores its arguments; the background player is created by the subclass and handed
		/// to setupPageBase.
		/// </summary>
		public ConfigPageBase(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
		{
			this.aeManager = in_ae_manager;
			this.setting = in_setting;
			this.parentPage = in_parent;
		}

		/// <summary>
		/// Buttons are released before the background player they are snapped to, and null entries
		/// in the list are skipped.
		/// </summary>
		public virtual void Dispose()
		{
			foreach(var button in buttonList){
				if(button == null){
					continue;
				}
				button.Dispose();
			}
			this.buttonList.Clear();

			// pageImagePlayer is still null if a subclass never called setupPageBase, so it is
			// checked before disposal.
			if(this.pageImagePlayer != null){
				this.pageImagePlayer.Dispose();
			}
		}

		/// <summary>
		/// Takes ownership of in_player, puts it at the page-base draw priority and pauses it so
		/// the background shows a fixed frame.
		/// </summary>
		protected void setupPageBase(DraveBex.AEPlayer in_player)
		{
			this.pageImagePlayer = in_player;
			this.pageImagePlayer.priority = (int)DispPriority.PageBase;
			this.pageImagePlayer.Pause();
		}

		/// <summary>
		/// Creates a button from composition in_comp_name in the settings file set, plays the
		/// button sound on push, snaps it to layer in_snap_layer of the page background and records
		/// it for disposal; setupPageBase must already have run.
		/// </summary>
		protected ConfigContentsButton createContentsButton(string in_comp_name, string in_snap_layer)
		{
			var contents_button = new ConfigContentsButton(DraveBex.FileSets.MENU.SETTING_NEW.FileSet, in_comp_name, (int)DispPriority.PageButton, this.aeManager);
			contents_button.OnPush.AddEventListener((sender) => {
				SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);
			});
			contents_button.Priority = (int)DispPriority.PageButton;
			DraveBex.AEFunctions.SnapToAELayer(this.pageImagePlayer, in_snap_layer, contents_button.aeItem);
			this.buttonList.Add(contents_button);
			return contents_button;
		}

		/// <summary>
		/// Wraps createContentsButton and asks the parent window to show in_dst_page when the push
		/// animation ends; the handler is registered with AddOnceEventListener rather than
		/// AddEventListener.
		/// </summary>
		protected ConfigContentsButton createChangePageButton(string in_comp_name, ConfigMenuWindow.ConfigPage in_dst_page, string in_snap_layer)
		{
			var button = this.createContentsButton(in_comp_name, in_snap_layer);
			button.OnPushAnimEnded.AddOnceEventListener((sender) => {
				this.parentPage.changeConfigPage(in_dst_page);
			});
			return button;
		}

		/// <summary>
		/// Button whose composition may carry a member-only icon layer, an equipped icon layer and
		/// a label text layer; each setter does nothing when that layer is absent.
		/// </summary>
		public class ConfigContentsButton : LoopPushMarkerButton
		{
			public ConfigContentsButton(AEAuthFileSet authFile, string compName, int priority, AEAuthScreenManager screen) : base(authFile, compName, priority, screen)
			{
			}

			public void toggleDiamondIcon(bool in_flag)
			{
				var iconLayer = this.aePlayer.composition.FindLayerByName("MEMBERONLY__POS");
				if(iconLayer != null){
					iconLayer.videoActive = in_flag;
				}
			}
			public void toggleEquipIcon(bool in_flag)
			{
				var iconLayer = this.aePlayer.composition.FindLayerByName("EQUIPED__POS");
				if(iconLayer != null){
					iconLayer.videoActive = in_flag;
				}
			}
			public void setText(string in_text)
			{
				var footage = this.aePlayer.FindTextLayer("LABEL__TEXT");
				if(footage != null){
					footage.Text = in_text;
				}
			}
		}

		/// <summary>
		/// Standalone copy of a button's composition, shown inside confirm dialogs; it starts with
		/// the equipped icon hidden and the given label, and owns its player until Dispose.
		/// </summary>
		public class ConfigContentsIcon : System.IDisposable
		{
			private DraveBex.AEPlayer icon;
			public ConfigContentsIcon(string in_comp_name, string in_text)
			{
				this.icon = DraveBex.AEItemCreator.CreateAEPlayar(in_comp_name, DraveBex.FileSets.MENU.SETTING_NEW.FileSet, DraveBex.AEScreens.System);
				// ClampForever combined with Pause keeps the icon on a fixed frame.
				this.icon.wrapMode = AEU.WrapMode.ClampForever;
				this.icon.Pause();
				this.toggleEquipIcon(false);
				this.setText(in_text);
			}
			public DraveBex.AEPlayer aePlayer{get{return this.icon;}}
			public void Dispose()
			{
				if(this.icon != null){
					this.icon.Dispose();
				}
			}
			public void toggleEquipIcon(bool in_flag)
			{
				var eq_layer = this.icon.composition.FindLayerByName("EQUIPED__POS");
				if(eq_layer != null){
					eq_layer.videoActive = in_flag;
				}
			}
			public void setText(string in_text)
			{
				var footage = this.icon.FindTextLayer("LABEL__TEXT");
				if(footage != null){
					footage.Text = in_text;
				}
			}
		}

		/// <summary>
		/// Horizontal slider 460 wide and 32 high on the item-menu screen, with the knob drawn one
		/// priority above the bar and its touch area widened by 40 left and right and 30 top and
		/// bottom.
		/// </summary>
		public class Slider : AEWidget.Slider.Horizontal
		{
			private static readonly int WIDTH = 460;

			public Slider(DraveBex.AEPlayer baseImagePlayer, string snapLayerName) : base(DraveBex.AEScreens.ItemMenu, WIDTH, 32, (int)DispPriority.PageButton, (int)DispPriority.PageButton + 1, "Texture/GUI/SLIDER_BASE", "Texture/GUI/SLIDER_NOB")
			{
				SetSnapCounts(0);
				this.NobTouchareaExpandOffset = new RectOffset(40, 40, 30, 30);
				DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, snapLayerName, this.Transform);

				// Snapping puts the transform at the layer position, and the translate then shifts
				// it by minus half the content width and plus half the height, scaled; e.g.
				// contentSize 460×32 at scale 1 moves it 230 in -x and 16 in +y.
				var screenScale = MJM.ScreenUtil.getResolutionScale();
				this.Transform.Translate(-this.aeItem.contentSize.x * 0.5f * screenScale, this.aeItem.contentSize.y * 0.5f * screenScale, 0);
			}
		}

		/// <summary>
		/// Check box using the CHECKBOX composition; checking and unchecking both play the button
		/// sound, and the marker overrides name the loop markers for the on and off states.
		/// </summary>
		public class CheckBox : AEWidget.AEWidgetCheckBoxByComp
		{
			public CheckBox(bool isChecked, DraveBex.AEPlayer baseImagePlayer, string snapLayerName, AEAuthScreenManager aeManager) : base(isChecked, DraveBex.FileSets.MENU.SETTING_NEW.FileSet, "CHECKBOX", (int)DispPriority.PageButton, aeManager)
			{
				base.OnChecked.AddEventListener((sender) => {
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);
				});
				base.OnUnchecked.AddEventListener((sender) => {
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);
				});
				DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, snapLayerName, this.gameObject.transform);
			}

			protected override string EnableMarkerName{get{return "ON__LOOP";}}
			protected override string DisableMarkerName{get{return "OFF__LOOP";}}
		}
	}
}
