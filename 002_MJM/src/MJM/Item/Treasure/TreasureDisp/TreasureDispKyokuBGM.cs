/*
 * Shows a BGM item card: the name, rarity and an icon block on the DATA layer whose sublayers hold
 * the reach, kaze, kyoku and multiple-BGM marks. The main constructor sets default marks and marks
 * the card ready; the screen overload also chooses between the plain name and a yellow, flashing
 * name. Supplying artwork hides the icon block. Each icon setter does nothing when the DATA layer
 * is absent.
 */
using AEWidget;
using AEWidget.Footage;
using DraveBex;
using FileSets = DraveBex.FileSets;
using static NORLATEC.MahjongDefine;

namespace MJM.Item.Treasure.TreasureDisp
{
	internal class TreasureDispKyokuBGM : Impl.TreasureDispBase
	{
		private bool isReady;

		private FontFootage lightNameFootage;

		private AE.ILayer bgmItemIconTypeLayer;

		public override bool IsReady
		{
			get
			{
				return this.isReady;
			}
		}

		/// <summary>
		/// Defaults: reach mark off, KAZE_TON shown, KYOKU_1 shown, mask and wait counter off.
		/// IsReady is true straight away, before any texture arrives.
		/// </summary>
		public TreasureDispKyokuBGM(ItemHeader itemHeader, bool isDefault, int priority, global::AEAuthScreenManager aeManager) : base(itemHeader.NameJP, (string)FileSets.TREASURE.TREASURE_DISP.CompList.SELECT_BGM, priority, aeManager)
		{
			this.ItemRarity = itemHeader.Rarity;
			base.IsDefaultItem = isDefault;
			this.bgmItemIconTypeLayer = this.comp.FindLayerByName("DATA");
			this.SetReachItemIconType(false);
			this.SetKazeItemIconType(Kaze.Ton);
			this.SetKyokuItemIconType(0);
			this.ToggleMask(false);
			this.ToggleWaitCounter(false);
			this.isReady = true;
			// Without a "DATA" layer the icon setters do nothing, and the price stays as the
			// base class sets it.
			if (this.bgmItemIconTypeLayer == null)
			{
				return;
			}
			this.SetPriceVisible(false);
		}

		public TreasureDispKyokuBGM(ItemHeader itemHeader, int priority, global::AEAuthScreenManager aeManager) : this(itemHeader, false, priority, aeManager)
		{
		}

		/// <summary>
		/// changeItem true swaps to the yellow name with its flash layer; false shows only the
		/// plain NAME__TEXT.
		/// </summary>
		public TreasureDispKyokuBGM(ItemHeader itemHeader, bool isDefault, int priority, AEScreens screen, bool changeItem) : this(itemHeader, isDefault, priority, AEFunctions.GetAEManager(screen))
		{
			if (changeItem)
			{
				this.ChangeDispLightNameSetting();
			}
			else
			{
				AEFunctions.SetVisibleLayerSwitch(this.comp, "NAME__TEXT", true);
				AEFunctions.SetVisibleLayerSwitch(this.comp, "NAME_YELLOW__TEXT", false);
				AEFunctions.SetVisibleLayerSwitch(this.comp, "NAME_FLASH", false);
			}
		}

		/// <summary>
		/// The yellow text footage is wrapped on first use and cached; if the layer is missing, the
		/// method returns after the visibility switches. Names wider than 120 are squeezed, e.g.
		/// width 150 gives scaleX 0.8.
		/// </summary>
		private void ChangeDispLightNameSetting()
		{
			AEFunctions.SetVisibleLayerSwitch(this.comp, "NAME__TEXT", false);
			AEFunctions.SetVisibleLayerSwitch(this.comp, "NAME_YELLOW__TEXT", true);
			AEFunctions.SetVisibleLayerSwitch(this.comp, "NAME_FLASH", true);
			if (this.lightNameFootage == null)
			{
				this.lightNameFootage = FontFootage.LayerOverride(this.comp.FindLayerByName("NAME_YELLOW__TEXT"));
				if (this.lightNameFootage == null)
				{
					return;
				}
			}
			this.lightNameFootage.Text = base.FormatText(this.name);
			if (this.lightNameFootage.Width > 120f)
			{
				float scaleX = 120f / this.lightNameFootage.Width;
				this.lightNameFootage.Layer.scaleX = scaleX;
			}
			else
			{
				this.lightNameFootage.Layer.scaleX = 1f;
			}
		}

		/// <summary>
		/// Base disposal runs first, then the cached footage reference is dropped.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			this.lightNameFootage = null;
		}

		/// <summary>
		/// Supplying artwork hides the icon block and keeps the card ready; SetClipRenderTexture
		/// below does the same.
		/// </summary>
		public override void SetTexture(UnityEngine.Texture value)
		{
			base.SetTexture(value);
			this.ToggleBGMIcon(false);
			this.isReady = true;
		}

		public override void SetClipRenderTexture(IClipTexture value)
		{
			base.SetClipRenderTexture(value);
			this.ToggleBGMIcon(false);
			this.isReady = true;
		}

		public void SetReachItemIconType(bool isRestore)
		{
			if (this.bgmItemIconTypeLayer == null)
			{
				return;
			}
			AEFunctions.SetVisibleLayerSwitch(this.bgmItemIconTypeLayer, "KYOKUMEN_REACH", isRestore);
		}

		/// <summary>
		/// Only Ton and Nan change the marks; any other value leaves both as they were.
		/// </summary>
		public void SetKazeItemIconType(Kaze baKaze)
		{
			if (this.bgmItemIconTypeLayer == null)
			{
				return;
			}
			if (baKaze == Kaze.Ton)
			{
				AEFunctions.SetVisibleLayerSwitch(this.bgmItemIconTypeLayer, "KAZE_TON", true);
				AEFunctions.SetVisibleLayerSwitch(this.bgmItemIconTypeLayer, "KAZE_NAN", false);
			}
			else if (baKaze == Kaze.Nan)
			{
				AEFunctions.SetVisibleLayerSwitch(this.bgmItemIconTypeLayer, "KAZE_TON", false);
				AEFunctions.SetVisibleLayerSwitch(this.bgmItemIconTypeLayer, "KAZE_NAN", true);
			}
		}

		/// <summary>
		/// All four marks are cleared first, then kyokuNum 0 to 3 shows KYOKU_1 to KYOKU_4; any
		/// other number leaves all four hidden.
		/// </summary>
		public void SetKyokuItemIconType(int kyokuNum)
		{
			if (this.bgmItemIconTypeLayer == null)
			{
				return;
			}
			AEFunctions.SetVisibleLayerSwitch(this.bgmItemIconTypeLayer, "KYOKU_1", false);
			AEFunctions.SetVisibleLayerSwitch(this.bgmItemIconTypeLayer, "KYOKU_2", false);
			AEFunctions.SetVisibleLayerSwitch(this.bgmItemIconTypeLayer, "KYOKU_3", false);
			AEFunctions.SetVisibleLayerSwitch(this.bgmItemIconTypeLayer, "KYOKU_4", false);
			if (kyokuNum == 0)
			{
				AEFunctions.SetVisibleLayerSwitch(this.bgmItemIconTypeLayer, "KYOKU_1", true);
			}
			else if (kyokuNum == 1)
			{
				AEFunctions.SetVisibleLayerSwitch(this.bgmItemIconTypeLayer, "KYOKU_2", true);
			}
			else if (kyokuNum == 2)
			{
				AEFunctions.SetVisibleLayerSwitch(this.bgmItemIconTypeLayer, "KYOKU_3", true);
			}
			else if (kyokuNum == 3)
			{
				AEFunctions.SetVisibleLayerSwitch(this.bgmItemIconTypeLayer, "KYOKU_4", true);
			}
		}

		/// <summary>
		/// The BA_ layers live inside the composition that DATA sources from, while BGM_BG_COLOR is
		/// switched on DATA itself. NONE hides the colour and all three BA_ layers; TON, NAN and
		/// ALL each show one BA_ layer through SetVisibleLayer and turn the colour on.
		/// </summary>
		public void SetMultipleItemIconType(Menu.Item.MultipleBGM multipleBGM)
		{
			if (this.bgmItemIconTypeLayer == null)
			{
				return;
			}
			AE.IComposition composition = this.bgmItemIconTypeLayer.sourceItem as AE.IComposition;
			if (composition == null)
			{
				return;
			}
			switch (multipleBGM)
			{
			case Menu.Item.MultipleBGM.NONE:
				AEFunctions.SetVisibleLayerSwitch(this.bgmItemIconTypeLayer, "BGM_BG_COLOR", false);
				AEFunctions.SetVisibleLayerSwitch(composition, "BA_TON", false);
				AEFunctions.SetVisibleLayerSwitch(composition, "BA_NAN", false);
				AEFunctions.SetVisibleLayerSwitch(composition, "BA_ZEN", false);
				break;
			case Menu.Item.MultipleBGM.TON:
				AEFunctions.SetVisibleLayer(composition, "BA_TON", true);
				AEFunctions.SetVisibleLayerSwitch(this.bgmItemIconTypeLayer, "BGM_BG_COLOR", true);
				break;
			case Menu.Item.MultipleBGM.NAN:
				AEFunctions.SetVisibleLayer(composition, "BA_NAN", true);
				AEFunctions.SetVisibleLayerSwitch(this.bgmItemIconTypeLayer, "BGM_BG_COLOR", true);
				break;
			case Menu.Item.MultipleBGM.ALL:
				AEFunctions.SetVisibleLayer(composition, "BA_ZEN", true);
				AEFunctions.SetVisibleLayerSwitch(this.bgmItemIconTypeLayer, "BGM_BG_COLOR", true);
				break;
			}
		}

		/// <summary>
		/// The argument goes straight to videoActive, so true shows the icon block and false hides
		/// it.
		/// </summary>
		public void ToggleBGMIcon(bool inVisible)
		{
			if (this.bgmItemIconTypeLayer == null)
			{
				return;
			}
			this.bgmItemIconTypeLayer.videoActive = inVisible;
		}
	}
}
