/*
 * Base for slot screens. The constructor stores the rule and the exit, timeout and session
 * callbacks, then starts initTask as a coroutine. initTask loads the slot file set if needed,
 * waits for it frame by frame, builds the MAIN effect, picks a skin from the rule and resets the
 * win display, then sets the flag read through IsInitTaskEnd. The auto spin button and the three
 * player select buttons are created on request and wired here. Dispose stops an unfinished init,
 * releases the buttons and the effect, and unloads the file set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using DraveBex;
using AEWidget;
using Casino;
using MJM.Casino;
using BribeVex;
using AEU = DraveBex;
using FileSets = DraveBex.FileSets;

namespace CasinoDisp.Slot {
    /// <summary>
    /// Slot.disp基底クラス
    /// </summary>
    public abstract class SlotDispBase : CasinoGameDispBase {
        /// <summary>
        /// Chooses the base skin and whether chance zone skins apply.
        /// </summary>
        protected readonly SlotRule Rule = SlotRule.Unknown;

		// 初期化済み
        bool m_is_init_task_end = false;

		// ゲームを終了するアクション
        Action m_game_exit_action = null;

		// ゲームがセッションタイムアウトしたときのアクション
        Action m_game_timeout_action = null;

        // セッションデータの更新アクション
        Action<Defines.CasinoPlayerStatus> m_session_data_update_action = null;

		// 初期化タスク
        Coroutine m_init_task = null;

        /// <summary>
        /// Filled by CreatePlayerSelectButtons in left, centre, right order and emptied by
        /// DisposePlayerSelectButtons.
        /// </summary>
        List<LoopPushMarkerButton> m_player_buttons = new List<LoopPushMarkerButton>();
        /// <summary>
        /// Created by whichever setup method runs first and reused afterwards.
        /// </summary>
        AutoSpinButton m_auto_spin_button = null;

        #region init 
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="commonDisp">カジノ画面共通処理</param>
        /// <param name="playerStatus">プレイヤーステータス</param>
        public SlotDispBase(
            CasinoCommonDisp commonDisp, 
            Defines.CasinoPlayerStatus playerStatus, 
            SlotRule rule, 
            Action gameExitAction, 
            Action gameTimeoutAction,
            Action<Defines.CasinoPlayerStatus> sessionDataUpdateAction
        ) : base(commonDisp,playerStatus) {
            Rule = rule;
            m_game_exit_action = gameExitAction;
            m_game_timeout_action = gameTimeoutAction;
            m_session_data_update_action = sessionDataUpdateAction;
            // Started here, so initialisation finishes on a later frame; the handle lets Dispose
            // stop it.
            m_init_task = CoroutineBeh.StartCoroutine(initTask(playerStatus));
        }
        /// <summary>
        /// 初期化完了しているか？
        /// </summary>
        protected bool IsInitTaskEnd {
            get { return m_is_init_task_end; }
        }
        public Action GameExitAction {
            get { return m_game_exit_action; }
        }
        /// <summary>
        /// セッションタイムアウト時の処理を実行する
        /// </summary>
        public void ExecTimeoutAction() {
			// The timeout callback runs first; then a button in auto mode is made untouchable,
			// with false as the visibility argument SetupUntouchableAutoSpinButton passes.
			if (m_game_timeout_action != null) {
				m_game_timeout_action();
			}
            if(IsAutoSpin) {
                m_auto_spin_button.DisableTouch(false);
            }
        }
        public void ExecSessionDataUpdateAction(Defines.CasinoPlayerStatus in_status) {
            // A null callback means nothing is done.
            if(m_session_data_update_action != null) {
                m_session_data_update_action(in_status);
            }
        }

        /// <summary>
        /// 初期化タスク
        /// </summary>
        /// <returns>The task.</returns>
        /// <param name="playerStatus">Player status.</param>
        IEnumerator initTask(Defines.CasinoPlayerStatus playerStatus) {

            // カジノのファイルセットロード
            if(!FileSets.CASINO.CASINO_SLOT.IsLoaded)
            {
                // ロード
                FileSets.CASINO.CASINO_SLOT.Load(true);

                // ロード完了待ち
                while (!FileSets.CASINO.CASINO_SLOT.IsLoaded)
                {
                    // Polls once per frame until loading finishes.
                    yield return new WaitForEndOfFrame();
                }
            }

			// ベースエフェクト生成
            createBaseAuth("MAIN", FileSets.CASINO.CASINO_SLOT.FileSet);
            // Rules not listed leave the skin unchanged.
            switch(Rule) {
                case SlotRule.TimeToSpinWild:
                    changeBaseSkin(BaseSkinType.DEFAULT);
                    break;
                case SlotRule.TimeToSpinDouble:
                    changeBaseSkin(BaseSkinType.RED);
                    break;
                case SlotRule.TimeToSpinRush:
                    changeBaseSkin(BaseSkinType.BLUE);
                    break;
                case SlotRule.TimeToSpinExtreme:
                    changeBaseSkin(BaseSkinType.PURPLE);
                    break;
            }
			SetWinNum(0);

            // Keeps the win result layer hidden until a result is shown.
            AEFunctions.SetVisibleLayerSwitch (BaseAuth.composition, "GAME_RESULT_WIN", false);

			// インタフェース表示削除
			ErasePaidNumDisp();

			// 初期化完了
			m_init_task = null;
			m_is_init_task_end = true;
		}
		#endregion

		#region dispose

		/// <summary>
		/// 破棄する
		/// </summary>
		public override void Dispose() {

			// Stops initialisation if the screen is disposed before it finished.
			if (m_init_task != null) {
				CoroutineBeh.StopCoroutine(m_init_task);
			}
            base.Dispose();
			DisposeFreeSpinButton();
            DisposePlayerSelectButtons();
			DisposeAutoSpinButton();
			disposeBaseAuth();

            if(FileSets.CASINO.CASINO_SLOT.IsLoaded) {
                FileSets.CASINO.CASINO_SLOT.Unload();
            }
		}

        public AutoSpinButton AutoSpinButton {
            get {
                return m_auto_spin_button;
            }
        }
        public bool IsAutoSpin {
            get {
                // False when no button exists yet.
                return (m_auto_spin_button != null) ? m_auto_spin_button.IsAuto : false;
            }
        }
        public void SetupTouchableAutoSpinButton(Action in_on_action) {
            if(m_auto_spin_button != null) {
                // Reuses the existing button, only turning touch on with the new action.
                m_auto_spin_button.EnableTouch(in_on_action);
            }
            else {
                // A new button starts in the Off state at priority -43.
                m_auto_spin_button = new AutoSpinButton(-43, AEFunctions.GetAEManager(AEScreens.User), AutoSpinButton.State.Off, in_on_action);
            }
            adjustAutoSpinButton(m_auto_spin_button.gameObject, m_auto_spin_button.aeItem);
        }
        public void SetupUntouchableAutoSpinButton(bool in_is_visible) {
            if(m_auto_spin_button != null) {
                m_auto_spin_button.DisableTouch(in_is_visible);
            }
            else {
                // Visible gives a disabled button, otherwise an invisible one.
                AutoSpinButton.State state = (in_is_visible == true) ? AutoSpinButton.State.Disable : AutoSpinButton.State.Invisible;
                m_auto_spin_button = new AutoSpinButton(-43, AEFunctions.GetAEManager(AEScreens.User), state, null);
            }
            adjustAutoSpinButton(m_auto_spin_button.gameObject, m_auto_spin_button.aeItem);
        }
        public void DisposeAutoSpinButton() {
            if(m_auto_spin_button != null) {
                m_auto_spin_button.Dispose();
            }
        }
        void adjustAutoSpinButton(GameObject in_gobj, AEU.SpriteBase in_spr) {
            // Without the common display the button keeps its current position.
            if(m_common_disp == null) {
                return;
            }
            AEFunctions.ConnectToLayoutPivot(in_gobj, AEScreens.User, LayoutBase.BOTTOM_LEFT, LayoutMode.SAFE_AREA);
            // Position is relative to the bottom-left safe-area pivot: half the button size, plus
            // the menu button area width on x. Example: a 120x80 button with a 200-wide area goes
            // to (260, 40).
            float offset_x = in_spr.contentSize.x * 0.5f;
            float offset_y = in_spr.contentSize.y * 0.5f;
            offset_x += m_common_disp.BottomBar.GetCasinoMenuButtonAreaSize ().x;
            if(m_common_disp != null) {
                in_gobj.transform.localPosition = new Vector3(offset_x, offset_y, 0.0f);
            }
        }
		#endregion
		#region フリースピンとダブルアップボタン
		/// <summary>
		/// フリースピン用のボタンを作成
		/// </summary>
        /// <param name="in_action">Action.</param>
        public void CreateFreeSpinButton(Action in_action) {
            // Uses the inherited bet button slot with the BTN_SPIN composition at position index
            // 0.
            createSlotBetButton (ref m_bet_button, "BTN_SPIN", in_action);
            adjustButtonPosition (ref m_bet_button, 0);
		}
        public void DisposeFreeSpinButton() {
            disposeBetButtonInner (ref m_bet_button);
        }
        float getFontScaleForDoubleUpButtons(int in_bet) {
			// Scale by character count: up to three gives 1.0, four gives 0.9, five or more gives
			// 0.75; a minus sign counts as a character.
			int length = in_bet.ToString().Length;
			if (length == 4) {
				return 0.9f;
			} else if (length >= 5) {
				return 0.75f;
			} else {
				return 1.0f;
			}
		}
        public List<LoopPushMarkerButton> PlayerSelectButtons {
            get {
                return m_player_buttons;
            }
        }
        public void CreatePlayerSelectButtons(Action<SpinResult_DoubleUp.ReelSelection> in_action) {

            // Pressing any button makes every listed button untouchable before passing its
            // selection on; with a null action nothing is disabled or passed.
            Action<string, SpinResult_DoubleUp.ReelSelection> addButtons = (comp_name, selection) => { 
                var cell = createPlayerSelectButtonInner(comp_name, ()=> {
                    if(in_action != null) {
                        foreach(var loopButton in m_player_buttons) {
                            if(loopButton != null) {
                                loopButton.IsTouchable = false;
                            }
                        }
                        in_action(selection);
                    }
                });
                m_player_buttons.Add(cell);
            };

            // Left, centre and right map to players 1, 2 and 3.
            addButtons("BTN_LEFT", SpinResult_DoubleUp.ReelSelection.Player1);
            addButtons("BTN_CENTER", SpinResult_DoubleUp.ReelSelection.Player2);
            addButtons("BTN_RIGHT", SpinResult_DoubleUp.ReelSelection.Player3);
        }
        LoopPushMarkerButton createPlayerSelectButtonInner(string in_comp_name, Action in_action) {
            var button = new LoopPushMarkerButton(DraveBex.FileSets.CASINO.CASINO_CMN.FileSet, in_comp_name, -43, DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.User), null);
            // The sound plays at the push, while the action waits for the push animation to end.
            button.OnPush.AddEventListener((obj)=> {
                SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_SE_BET_SWITCH, SoundManager.SourceCategory.SE_2D);
            });
            button.OnPushAnimEnded.AddEventListener((object obj)=> {
                if(in_action != null) {
                    in_action();
                }
            });
            return button;
        }
        public void DisposePlayerSelectButtons() {
            foreach(var button in m_player_buttons) {
                if(button != null) {
                    button.Dispose();
                }
            }
            // Cleared so the list can be filled again.
            m_player_buttons.Clear();
        }
		#endregion

        public void changeChanceZoneSkin(CasinoAPI.ChanceZoneLevel level) {
            if(BaseAuth == null) {
                return;
            }
            // Only the rush rule has chance zone backgrounds.
            if(Rule != SlotRule.TimeToSpinRush) {
                return;
            }

            AE.IComposition bg_composition = null;
            bg_composition = AEFunctions.FindLayerByPath(BaseAuth.composition, "BG_GRUNGE_BLUE/BG_SLOT").sourceItem as AE.IComposition;
            if(bg_composition != null) {
                // Each listed level shows one background: None shows normal, Red1 and Red2 show
                // red, Blue shows blue and Purple shows purple; any other level hides all four.
                AEFunctions.SetVisibleLayerSwitch(bg_composition, "BG_NORMAL",  (level == CasinoAPI.ChanceZoneLevel.None));
                AEFunctions.SetVisibleLayerSwitch(bg_composition, "BG_RED",    (level == CasinoAPI.ChanceZoneLevel.Red2 || level == CasinoAPI.ChanceZoneLevel.Red1));
                AEFunctions.SetVisibleLayerSwitch(bg_composition, "BG_BLUE",   (level == CasinoAPI.ChanceZoneLevel.Blue));
                AEFunctions.SetVisibleLayerSwitch(bg_composition, "BG_PURPLE", (level == CasinoAPI.ChanceZoneLevel.Purple));
            }
        }
    }

}
