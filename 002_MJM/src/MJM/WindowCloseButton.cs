/*
 * Close button on the status bar screen that quits the application after its press animation. A
 * small state machine loops an idle animation, moves to a one-shot press animation on touch-down,
 * and returns to the loop when that animation ends. IsEnable swaps in a grayed state and turns the
 * touch area off. During the press a global touch-ignore flag is set, and the animation end,
 * Dispose and the finalizer all clear it.
 */
using AEWidget;
using AEWidget.StateMachine;
using AEWidget.State;
using DraveBex;

namespace MJM
{
    public class WindowCloseButton : TouchableBase
    {
        IState loopState;
        IState grayState;

        public EventHandlerObject OnPushed = new EventHandlerObject();
        public EventHandlerObject OnPushAnimEnded = new EventHandlerObject();

        /// <summary>
        /// Builds on the shared bar screen manager, so StatusBarAEManager starts on first use, and
        /// StatusBar.SnapCloseButton places the button at the safe area's top-right corner.
        /// </summary>
        public WindowCloseButton()
            : base("WindowCloseButton", 1, Global.StatusBarAEManager.Instance.BarScreenManager)
        {
            var composition = FileManager.LoadComposition(Global.StatusBarAEManager.Instance.StatusBarAEFileSet, "CLOSE_BUTTON");

            loopState = new MarkerAuthState(aePlayer, composition, "LOOP", true, true, WrapMode.Loop, PlayState.Playing, 1.0f);
            var pushState = new MarkerAuthState(aePlayer, composition, "PUSH", true, true, WrapMode.Once, PlayState.Playing, 1.0f);
            grayState = new MarkerAuthState(aePlayer, composition, "DISABLE", true, true, WrapMode.ClampForever, PlayState.Playing, 1.0f);

            // The grayed state has no transitions, so touches do nothing while it is active.
            AddTransition(loopState, Command.MouseOnDown, pushState, OnPushed.Exec);
            AddTransition(pushState, Command.PlayEnd, loopState, OnPushAnimEnded.Exec);

            SetState(loopState);

            OnPushed.AddEventListener(
                (object sender) =>
                {
                    SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);
                    // Set on press and cleared only when the press animation ends or the button is
                    // disposed or finalized.
                    TouchWrapper.TouchManager.IsIgnoreTouchesByButton = true;
                });
            OnPushAnimEnded.AddEventListener(
                (object sender) =>
                {
                    TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
                    UnityEngine.Application.Quit();
                });


            // アンカーポイントの設定
            AEFunctions.SetAnchorPoint(aePlayer, LayoutPivot.TopRight);
            Global.StatusBar.SnapCloseButton(this);
        }

        public override void Dispose()
        {
            base.Dispose();
            // Clearing the flag here and in the finalizer keeps it from staying set if the button
            // goes away in the middle of a press.
            TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
        }

        ~WindowCloseButton()
        {
            TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
        }

        public bool IsEnable
        {
            get { return touchArea.IsActive; }
            set
            {
                // Returning early avoids restarting the loop animation when the state is
                // unchanged.
                if (IsEnable == value) { return; }
                if (value)
                {
                    SetState(loopState);
                }
                else
                {
                    SetState(grayState);
                }
                touchArea.IsActive = value;
            }
        }
    }
}
