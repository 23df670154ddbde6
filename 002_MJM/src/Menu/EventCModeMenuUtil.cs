/*
 * Holds static helpers shared by the EventC mode menus for working on their base AE composition.
 * The two Disable methods hide every rule panel and the date and rate layers, so each menu can
 * then turn on only its own. The other methods create the help button, write the schedule into one
 * of two date text layers, show the rate digits, and pass a setting's fee, deposit and rate to a
 * mode button.
 */
using UnityEngine;
using AE;
using AEU = DraveBex;
using AEWidget;
using AEWidget.Footage;
using AEFunc = DraveBex.AEFunctions;
using MJM.Network;
using MJM.Network.Playdata;
using UserDataManager = MJM.UserDataManager;
using MJSequence = MJM.Sequence;
using MJM.SpMode;
using MJM;
using Sound;

namespace Menu {
	using Internal;

	class EventCModeMenuUtil {
		/// <summary>
		/// Picks which date text layer SetDateText_Inner writes: DATE__TEXT or DATE2__TEXT.
		/// </summary>
		public enum DATE_TEXT_TYPE {
			DATE = 0,
			DATE2 = 1
		}
		
		/// <summary>
		/// ベースとなるAEのルール表示を全てOff
		/// </summary>
		/// <param name="baseImagePlayer"></param>
		public static void DisableAllRuleLayers(AEU.AEPlayer baseImagePlayer) {
			AEFunc.SetVisibleLayerSwitch(baseImagePlayer.composition, "1KYOKU_RULE", false);
			AEFunc.SetVisibleLayerSwitch(baseImagePlayer.composition, "3KYOKU_RULE", false);
			AEFunc.SetVisibleLayerSwitch(baseImagePlayer.composition, "4KYOKU_RULE", false);
			AEFunc.SetVisibleLayerSwitch(baseImagePlayer.composition, "CHIP_RULE", false);
			AEFunc.SetVisibleLayerSwitch(baseImagePlayer.composition, "GENTEN_RULE", false);
		}

		/// <summary>
		/// ベースとなるAEのイベントCに依存する項目操作のレイヤーを全てOff
		/// </summary>
		/// <param name="baseImagePlayer"></param>
		public static void DisableEventCItemLayers(AEU.AEPlayer baseImagePlayer) {
			AEFunc.SetVisibleLayerSwitch(baseImagePlayer.composition, "DATE__TEXT", false);
			AEFunc.SetVisibleLayerSwitch(baseImagePlayer.composition, "DATE2__TEXT", false);
			AEFunc.SetVisibleLayerSwitch(baseImagePlayer.composition, "RATE_BASE", false);
		}

    /// <summary>
    /// ヘルプボタンの作成
    /// </summary>
    /// <param name="helpButton">作成したヘルプボタンの受け取り先</param>
    /// <param name="BaseImageFileSet">ベースのAEコンポジションのファイル名</param>
    /// <param name="baseImagePlayer">AEのコンポジションのインスタンス</param>
    /// <param name="helpPageName">ヘルプページのパス</param>
		public static void CreateHelpButton(ref LoopPushMarkerButton helpButton, AEAuthFileSet BaseImageFileSet, AEU.AEPlayer baseImagePlayer, string helpPageName) {
			//ヘルプページを開くボタン
			helpButton = new LoopPushMarkerButton(BaseImageFileSet, "HELP_BTN", 2, MenuAEManager.Instance.UserScreenManager);
			// helpButton is a ref parameter, so the caller's own field receives the new button and
			// can dispose it later.
			AEFunc.SnapToAELayer(baseImagePlayer, "HELP_BTN__POS", helpButton.aeItem);

			// On push it plays the button sound and opens helpPageName appended to the application
			// server URL.
			helpButton.OnPush.AddEventListener(delegate(object sender) {
				//効果音を再生
				SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0f, null);

        //ヘルプページを開く
				NetworkUtil.OpenBrowser(Settings.ApplicationServerURL + helpPageName);
			});
		}

		/// <summary>
		/// 開始/終了時刻をレイヤーに適応します
		/// </summary>
		/// <param name="baseImagePlayer"></param>
		/// <param name="modeSetting"></param>
		public static void SetDateText(AEU.AEPlayer baseImagePlayer, SpecialModeData modeSetting) {
			// This overload always writes the DATE__TEXT layer.
			SetDateText_Inner(baseImagePlayer, modeSetting, DATE_TEXT_TYPE.DATE); 
		}

		public static void SetDateText(AEU.AEPlayer baseImagePlayer, SpecialModeData modeSetting, DATE_TEXT_TYPE layerType) {
			SetDateText_Inner(baseImagePlayer, modeSetting, layerType); 
		}

		public static void SetDateText_Inner(AEU.AEPlayer baseImagePlayer, SpecialModeData modeSetting, DATE_TEXT_TYPE layerType = DATE_TEXT_TYPE.DATE) {
			FontFootage date_text = null;
			// A type other than the two listed finds no layer, so nothing is written.
			switch (layerType) {
				case DATE_TEXT_TYPE.DATE:
					date_text = baseImagePlayer.FindTextLayer("DATE__TEXT");
					break;
				case DATE_TEXT_TYPE.DATE2:
					date_text = baseImagePlayer.FindTextLayer("DATE2__TEXT");
					break;
				default:
					break;
			}

			if (date_text != null) {
				// The chosen layer's video and audio flags are switched on before the schedule
				// string is written, so only that one date layer is activated.
				date_text.Layer.videoActive = true;
				date_text.Layer.audioActive = true;

				date_text.Text = MJM.DispUtil.GetFormattedScheduleString(modeSetting);
			}
		}

		public static void SetRateLayer(AEU.AEPlayer baseImagePlayer, SpecialModeData modeSetting) {
			// The RATE_BASE layer returned by the visibility switch is searched for the two digit
			// compositions NUM0 and NUM00, which receive MJChipRate.
			ILayer rate_base = AEFunc.SetVisibleLayerSwitch(baseImagePlayer.composition, "RATE_BASE", true);

			IComposition[] compositions = { rate_base.FindLayerByName("NUM0").sourceItem as IComposition, rate_base.FindLayerByName("NUM00").sourceItem as IComposition };

			AEFunc.SetNumberLayer(modeSetting.MJChipRate, false, compositions);
		}

		public static void SetDepositData(EventCModeMenuButton mode_button, SpecialModeData modeSetting) {
			// Builds the same GameModeSetting that the mode menus pass to SetupDeposit inline: the
			// fee from MJChipCharge, the deposit from MJChipDeposit and the rate from MJChipRate.
			mode_button.SetupDeposit(new GameModeSetting {
				Fee = modeSetting.MJChipCharge,
				Deposit = modeSetting.MJChipDeposit,
				Rate = modeSetting.MJChipRate,
			});
		}
	}
}
