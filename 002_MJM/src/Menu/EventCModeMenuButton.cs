/*
 * Provides the mode-start button for the EventC menus. The outer MenuButton exposes a
 * FinishSelectGameModeSequence as its destination and forwards push and dispose to a nested
 * LoopPushMarkerButton. The nested button is placed at a layer of the base composition and records
 * the chosen game mode and attribute in user data once its push animation ends. Its fee, rate and
 * deposit texts are filled through SetupDeposit.
 */
using System;
using UnityEngine;
using AE;
using AEU = DraveBex;
using AEWidget;
using AEFunc = DraveBex.AEFunctions;
using MJSequence = MJM.Sequence;
using MJM.Network;
using MJM.Network.Playdata;
using UserDataManager = MJM.UserDataManager;
using MJM.SpMode;
using MJM;

namespace Menu {
	using Internal;

	class EventCModeMenuButton : MenuButton {
		private ButtonImpl buttonImpl;

		private MJSequence.SequenceBase<MenuSequenceManager> dest;
		private AEAuthFileSet fileSet;

		/// <summary>
		/// イベントCのボタン
		/// </summary>
		/// <param name="buttonCompName">ボタンのAEコンポジション名</param>
		/// <param name="positionCompName">ボタンの位置のAEコンポジション名</param>
		public EventCModeMenuButton(GameMode decideMode, GameModeAttribute decideAttribute, string buttonCompName, string positionCompName,
			AEU.AEPlayer baseImagePlayer, MenuSequenceManager manager, AEAuthFileSet fileSet)
			: base(baseImagePlayer, manager) {
			this.fileSet = fileSet;
			buttonImpl = new ButtonImpl(decideMode, decideAttribute, buttonCompName, positionCompName, baseImagePlayer, this.fileSet);
			// Created once per button, so every push leads to this same sequence instance.
			dest = new FinishSelectGameModeSequence(Manager);
		}

		/// <summary>
		/// ボタンが押された時の遷移先
		/// </summary>
		public override MJSequence.SequenceBase<MenuSequenceManager> Destination { get { return dest; } }

		/// <summary>
		/// ボタンが押されたときに通知されるイベントハンドラへのアクセスオブジェクト
		/// </summary>
		public override EventHandlerObject OnPush { get { return buttonImpl.OnPushAnimEnded; } }

		/// <summary>
		/// 破棄
		/// </summary>
		public override void Dispose() {
			buttonImpl.Dispose();
		}

		public void SetupDeposit(GameModeSetting setting) {
			if (buttonImpl != null) buttonImpl.SetupDeposit(setting);
		}

		#region ボタンの実装
		private class ButtonImpl : LoopPushMarkerButton {
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public ButtonImpl(GameMode decideMode, GameModeAttribute decideAttribute, string buttonCompName, string positionLayerName,
				AEU.AEPlayer baseImagePlayer, AEAuthFileSet fileSet) : base(fileSet, buttonCompName, 2, MenuAEManager.Instance.UserScreenManager) {
				AEFunc.SetAnchorPoint(aePlayer, AEU.LayoutPivot.MiddleCenter);

				AEFunc.SnapToAELayer(baseImagePlayer, positionLayerName, transform);

				// Registered as a once listener, so the game mode and attribute are written to
				// user data only the first time the push animation ends.
				OnPushAnimEnded.AddOnceEventListener(delegate(object sender) {
					// 次の遷移先のために麻雀モードを設定する
					UserDataManager.SetData(UserDataType.GameMode, decideMode);
					UserDataManager.SetData(UserDataType.GameModeAttribute, decideAttribute);
				});

				OnPush.AddEventListener(delegate(object sender) {
					//効果音を再生
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D, false, 0f, null);
				});
			}

			public void SetupDeposit(GameModeSetting setting) {
				// Fee digits are drawn when either the deposit or the fee is positive, so a zero
				// fee still appears as digits when only a deposit is set.
				bool addition = setting.Deposit > 0 || setting.Fee > 0;

				if (addition) {
					Func<string, AE.IComposition> GetComp = (name) => {
						var layer = AEFunc.FindLayerByPath(aePlayer.composition, name);
						if (layer != null) return layer.sourceItem as IComposition;
						return null;
					};

					var nums = new IComposition[] {
            GetComp("BTN/SANKASHIKAKU__POS/NUM0"),
            GetComp("BTN/SANKASHIKAKU__POS/NUM00"),
            GetComp("BTN/SANKASHIKAKU__POS/NUM000"),
          };

					// The fee is drawn only when all three digit compositions are found; otherwise
					// the digits are left as authored.
					if (System.Linq.Enumerable.All(nums, (comp) => comp != null)) {
						AEFunc.SetNumberLayer(setting.Fee, false, nums);

					} else {
						//表示しない
					}
				}

				var rateText = aePlayer.FindTextLayer("RATEANDBADAI__TEXT");
				// Example: Rate 10 with Deposit 0 uses the rate form, with --- in place of the
				// deposit, and hides NORATE. Rate 0 drops the rate part and shows the NORATE
				// layer.
				var betText = setting.Deposit > 0 ? setting.Deposit.ToString() : "---";
                if(setting.Rate > 0){
                  rateText.Text = string.Format("レート{0}G / 参加資格 {1}G", setting.Rate, betText);
                  AEFunc.SetVisibleLayerSwitch(aePlayer.composition, "BTN/NORATE", false);
                }else{
                  rateText.Text = string.Format("/ 参加資格 {0}G", betText);
                  AEFunc.SetVisibleLayerSwitch(aePlayer.composition, "BTN/NORATE", true);
                }
			}
		}
		#endregion
	}
}
