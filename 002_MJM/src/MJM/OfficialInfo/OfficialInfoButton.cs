/*
 * A touchable status-bar button whose look comes from three marker ranges of the INFO_BUTTON
 * composition: a looping idle, a one-shot press and a held disabled pose. A tap in idle plays the
 * press and fires OnPushed. When the press ends it returns to idle and fires OnPushAnimEnded.
 * While the press plays, the global TouchManager.IsIgnoreTouchesByButton flag is set so other
 * touches are ignored. The flag is cleared when the press ends and again on Dispose and
 * finalization. The disabled pose has no transitions; only the IsEnable setter leaves it.
 */
using AEWidget;
using State = AEWidget.State;
using StateMachine = AEWidget.StateMachine;
using Global;
using MJM.Sequence;
using AEU = DraveBex;

namespace MJM.OfficialInfo
{
    public class OfficialInfoButton : TouchableBase
    {
        public EventHandlerObject OnPushed = new EventHandlerObject();
        public EventHandlerObject OnPushAnimEnded = new EventHandlerObject();

        private StateMachine.IState loopState;
        private StateMachine.IState grayState;

        public OfficialInfoButton(bool isWindowOpenEnable)
            : base("OfficialInfoButton", 1, StatusBarAEManager.Instance.BarScreenManager)
        {
            AE.IComposition composition = DraveBex.FileManager.LoadComposition(StatusBarAEManager.Instance.StatusBarAEFileSet, "INFO_BUTTON");

            // アニメーション状態つくる
            loopState = new State.MarkerAuthState(aePlayer, composition, "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
            var pushState = new State.MarkerAuthState(aePlayer, composition, "PUSH", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
            grayState = new State.MarkerAuthState(aePlayer, composition, "DISABLE", true, true, AEU.WrapMode.ClampForever, AEU.PlayState.Playing, 1.0f);

            // タップで押下状態へ、押下アニメ終了で待機状態へ
            AddTransition(loopState, Command.MouseOnDown, pushState, OnPushed.Exec);
            // Taps are handled only from the idle state, so tapping during the press animation or
            // while disabled does nothing.
            AddTransition(pushState, Command.PlayEnd, loopState, OnPushAnimEnded.Exec);

            if (isWindowOpenEnable)
                SetState(loopState);
            else
            {
                SetState(grayState);
                // A button built disabled also has its touch area turned off; IsEnable reads this
                // flag.
                touchArea.IsActive = false;
            }

            // 押下音
            OnPushed.AddEventListener(_ =>
            {
                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0f, null);       // SE停止タイミングの関係で、ここで
                // Set here and cleared by OnPushAnimEnded, so other touches are blocked for the
                // length of the press animation.
                TouchWrapper.TouchManager.IsIgnoreTouchesByButton = true;
            });
            OnPushAnimEnded.AddEventListener(_ => TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false);

            // 位置を調整
            DraveBex.AEFunctions.SetAnchorPoint(aePlayer, AEU.LayoutPivot.BottomRight);
            // The anchor point must be set before snapping, because the status bar places the
            // button by its bottom-right corner.
            StatusBar.SnapOfficialButton(this);
        }

        public override void Dispose()
        {
            base.Dispose();

            // 背景でボタンが破棄されることがある関係でここで保険
            TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
        }

        ~OfficialInfoButton()
        {
            // 背景でボタンが破棄されることがある関係でここで保険
            TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
        }

        /// <summary>
        /// 押下有効かのフラグ
        /// </summary>
        public bool IsEnable
        {
            get { return this.touchArea.IsActive; }
            // Returns early when the value is unchanged so the idle animation is not restarted.
            // Enabling always resets to idle, even from mid-press.
            set
            {
                if (IsEnable == value)
                    return;

                if (value)
                    SetState(loopState);
                else
                    SetState(grayState);

                this.touchArea.IsActive = value;
            }
        }
    }
}
