/*
 * Base class for widgets that react to touch. The constructor creates a TouchArea over the
 * widget's AE item, subscribes five handlers that turn touch events into Transition commands, and
 * sets the item's priority. The area is active only while the widget is both visible and
 * touchable, and the Visible and IsTouchable setters keep these in step. Dispose unsubscribes and
 * disposes the area before the base class.
 */
using UnityEngine;

namespace AEWidget
{
    /// <summary>
    /// Touch処理を受け付けるUIWidget
    /// </summary>
    public abstract class TouchableBase : AEWidgetBase
    {
        //==================================================
        // constructor
        //==================================================
        public TouchableBase(string name, int priority, AEAuthScreenManager aeManager)
            : base(name, aeManager)
        {
            //AEWidgetの基本はこれをつけておくこと。
            touchArea = new TouchArea(this.aeWidgetCore.aeItem, priority, TouchArea.AEScreensToTouchAreaGroupName(DraveBex.AEFunctions.GetAEScreens(aeManager)), true);
            // Subscribing right after the area is created means touch events reach Transition from
            // then on.
            TouchAreaDelegateRegist();
            // The same priority goes to both the touch area and the item.
            this.aeItem.priority = priority;
        }
        /// <summary>
        /// Resolves the manager from a screen, User by default, then runs the main constructor.
        /// </summary>
        public TouchableBase(string name, int priority, DraveBex.AEScreens aeScreen = DraveBex.AEScreens.User)
            :this(name, priority, DraveBex.AEFunctions.GetAEManager(aeScreen))
        {
        }

        //==================================================
        // properties
        //==================================================
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
                // Showing restores the stored touchable state; hiding always deactivates the area
                // and leaves isTouchable unchanged.
                if (value == true)
                {
                    touchArea.IsActive = isTouchable;
                }
                else
                {
                    touchArea.IsActive = false;
                }
            }
        }
        //==================================================
        // protected variables
        //==================================================
        protected TouchArea touchArea { get; set; }

        //==================================================
        // public method
        //==================================================
        public override void Dispose()
        {
            // Handlers are removed before the area is disposed, and the base is disposed last.
            TouchAreaDelegateUnRegist();
            this.touchArea.Dispose();
            base.Dispose();
        }

        //==================================================
        // private variable
        //==================================================
        bool isTouchable = true; //このWidgetが今、Touch処理を受け付けるかどうか

        /// <summary>
        /// Touch処理を受け付ける場合、true
        /// </summary>
        public bool IsTouchable
        {
            get
            {
                return isTouchable;
            }
            set
            {
                // While the widget is hidden, the value is stored but the area stays off until
                // Visible becomes true.
                if (Visible == true)
                {
                    touchArea.IsActive = value;
                }
                else
                {
                    touchArea.IsActive = false;
                }
                isTouchable = value;
            }
        }

        //==================================================
        // private method
        //==================================================
        private void TouchAreaDelegateRegist()
        {
            if (touchArea == null)
            {
                // Debug.Break pauses the player in the editor at the end of the frame when the
                // area is missing.
                UnityEngine.Debug.Break();
            }
            // Begin maps to MouseOnDown, hold to MouseDown, move to MouseDrag, end to MouseUp and
            // exit to MouseExited.
            touchArea.FingerTouchOnBeginEventHandler += MouseOnDown;
            touchArea.FingerTouchHoldEventHandler += MouseDown;
            touchArea.FingerTouchMoveEventHandler += MouseDrag;
            touchArea.FingerTouchEndEventHandler += MouseUp;
            touchArea.FingerTouchExitedEventHandler += MouseExit;
        }

        private void TouchAreaDelegateUnRegist()
        {
            if (touchArea == null)
            {
                UnityEngine.Debug.Break();
            }
            // Mirrors the registrations one for one, since each removal needs the same handler
            // method.
            touchArea.FingerTouchOnBeginEventHandler -= MouseOnDown;
            touchArea.FingerTouchHoldEventHandler -= MouseDown;
            touchArea.FingerTouchMoveEventHandler -= MouseDrag;
            touchArea.FingerTouchEndEventHandler -= MouseUp;
            touchArea.FingerTouchExitedEventHandler -= MouseExit;
        }

        /// <summary>
        /// Each handler ignores the sender and touch data and passes only a command to Transition.
        /// </summary>
        private void MouseOnDown(object sender, TouchWrapper.ITouch touch)
        {
            Transition(Command.MouseOnDown);
        }

        private void MouseDown(object sender, TouchWrapper.ITouch touch)
        {
            Transition(Command.MouseDown);
        }

        private void MouseDrag(object sender, TouchWrapper.ITouch touch)
        {
            Transition(Command.MouseDrag);
        }

        private void MouseUp(object sender, TouchWrapper.ITouch touch)
        {
            Transition(Command.MouseUp);
        }

        private void MouseExit(object sender, TouchWrapper.ITouch touch)
        {
            Transition(Command.MouseExited);
        }
    }
}
