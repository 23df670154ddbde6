/*
 * Adds touch input to the textured-rect widget. It creates a TouchArea over the item, in a group
 * derived from the manager's screen, and turns the area's finger events into state-machine
 * commands. A press records its start point. A move becomes MouseDrag once the finger has gone
 * beyond dragMargine from that point and MouseDown before then. Dispose unsubscribes and disposes
 * the area before the base disposes the core.
 */
namespace AEWidget.Impl {
	using UnityEngine;
	using AE;
	using AEWidget;
	using AEWidget.StateMachine;

	/// <summary>
	/// 	Button for rect.
	/// </summary>
	public abstract class TexturedRectTouchableBase : TexturedRectBase {
		protected TouchArea touchArea {get; set;}
		Vector2 onDownPoint;
		bool isDragging;
		/// <summary>
		/// Threshold distance in the same units as touch positions.
		/// </summary>
		float dragMargine = 10f;

		/// <summary>
		/// Gets a value indicating whether this instance is touchable.
		/// </summary>
		/// <value><c>true</c> if this instance is touchable; otherwise, <c>false</c>.</value>
		public bool IsTouchable { get {return touchArea.IsActive;} set {touchArea.IsActive = value;} }
		
		/// <summary>
		/// Gets or sets a value indicating whether this instance is pass through.
		/// </summary>
		/// <value><c>true</c> if this instance is pass through; otherwise, <c>false</c>.</value>
		public bool IsPassThrough { get {return touchArea.IsPassThrough;} set {touchArea.IsPassThrough = value;} }

		#region constructor

		/// <summary>
		/// constructor
		/// </summary>
		public TexturedRectTouchableBase (string name, int priority, AEAuthScreenManager aeManager) :base(name, aeManager) {
			// The base constructor has already created the core, so its item exists to attach the
			// area to. Priority sets both touch ordering and draw priority.
			touchArea = new TouchArea (aeWdigetCore.aeItem, priority, TouchArea.AEScreensToTouchAreaGroupName (DraveBex.AEFunctions.GetAEScreens(aeManager)), true);
			TouchAreaDelegateRegist();
			aeItem.priority = priority;
		}
		#endregion
		
		/// <summary>
		/// Handlers are detached and the area released while the core's item still exists.
		/// </summary>
		public override void Dispose() {
			TouchAreaDelegateUnRegist();
			touchArea.Dispose();
			base.Dispose();
		}
		
		#region touch area events
		void TouchAreaDelegateRegist () {
			// Debug.Break pauses the editor player so a missing touch area is noticed.
			if (touchArea == null) {
				Debug.Break ();
			}
			touchArea.FingerTouchBeginEventHandler += MouseOnDown;
			touchArea.FingerTouchMoveEventHandler += MouseDrag;
			touchArea.FingerTouchEndEventHandler += MouseUp;
			touchArea.FingerTouchExitedEventHandler += MouseExit;
		}
		void TouchAreaDelegateUnRegist () {
			if (touchArea == null) {
				Debug.Break ();
			}
			touchArea.FingerTouchBeginEventHandler -= MouseOnDown;
			touchArea.FingerTouchMoveEventHandler -= MouseDrag;
			touchArea.FingerTouchEndEventHandler -= MouseUp;
			touchArea.FingerTouchExitedEventHandler -= MouseExit;
		}

		/// <summary>
		/// Each press resets the drag latch and start point.
		/// </summary>
		void MouseOnDown (object sender, TouchWrapper.ITouch touch) {
			isDragging = false;
			onDownPoint = touch.Position;
			Transition (Command.MouseOnDown);
		}

		void MouseDown (object sender, TouchWrapper.ITouch touch) {
			Transition (Command.MouseDown);
		}
		void MouseDrag (object sender, TouchWrapper.ITouch touch) {
			// From a start of (0,0), a move to (6,8) is exactly 10 away and still sends MouseDown,
			// while (6,9) sends MouseDrag. Once set, dragging stays on until the next press.
			if ((touch.Position - onDownPoint).magnitude > dragMargine) {
				isDragging = true;
			}
			if (isDragging) {
				Transition (Command.MouseDrag);
			} else {
				Transition (Command.MouseDown);
			}
		}
		void MouseUp (object sender, TouchWrapper.ITouch touch) {
			Transition (Command.MouseUp);
		}
		void MouseExit (object sender, TouchWrapper.ITouch touch) {
			Transition (Command.MouseExited);
		}
		#endregion
	}
}
