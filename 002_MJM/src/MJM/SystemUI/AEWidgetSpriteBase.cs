/*
 * Two abstract bases for sprite widgets. Each owns an AEWidgetCore that holds the sprite item and
 * the Command state machine, and nearly every member forwards to it. The touchable base lays a
 * TouchArea over the same sprite and turns each of its four finger events into one Command sent
 * through Transition. Subclasses therefore define behaviour only through the transitions they
 * register. Disposal runs from the touch area to the core, so the core is released last.
 */
namespace AEWidget
{
	using System;
	using UnityEngine;
	using AEWidget.Impl;
	using AEU = DraveBex;

	/// <summary>
	/// Base of the widgets drawn as one plain sprite (an AEWidgetSprite: size, colour, material),
	/// driven by a state machine of Commands like the other widgets.
	/// </summary>
	public abstract class AEWidgetSpriteBase : IAEWidget, IDisposable
	{
		protected AEWidgetCore<AEWidgetSprite, Command> aeWidgetCore;

		public AEWidgetSpriteBase(string name, AEAuthScreenManager aeManager)
		{
			aeWidgetCore = new AEWidgetCore<AEWidgetSprite, Command>(name, aeManager);
			// The core's back-reference to this wrapper is set only after the core's constructor
			// has returned, so it is not yet set while the core is being built.
			aeWidgetCore.aeWidget = this;
		}

		public string name { get { return aeWidgetCore.name; } set { aeWidgetCore.name = value; } }
		public bool IsDisposed { get { return aeWidgetCore.IsDisposed; } }

		/// <summary>
		/// Visibility and draw priority live on the sprite.
		/// </summary>
		public virtual bool Visible
		{
			// With no sprite the widget reads as hidden and a set is dropped, so setting Visible
			// before the sprite exists has no later effect; Priority below reads 0 in the same
			// case.
			get { return aeSprite != null && aeSprite.videoActive; }
			set { if (aeSprite != null) aeSprite.videoActive = value; }
		}
		public virtual int Priority
		{
			get { return aeSprite != null ? aeSprite.priority : 0; }
			set { if (aeSprite != null) aeSprite.priority = value; }
		}

		public GameObject gameObject { get { return aeWidgetCore.gameObject; } }
		public Transform transform { get { return aeWidgetCore.transform; } }

		/// <summary>
		/// Both properties return the same core item: aeItem types it as the base sprite, aeSprite
		/// as AEWidgetSprite.
		/// </summary>
		public AEU.SpriteBase aeItem { get { return aeWidgetCore.aeItem; } }
		public AEWidgetSprite aeSprite { get { return aeWidgetCore.aeItem; } }

		public virtual void Dispose()
		{
			aeWidgetCore.Dispose();
		}

		public void AddTransition(StateMachine.IState state, Command command, StateMachine.IState next)
		{
			aeWidgetCore.AddTransition(state, command, next);
		}
		public void AddTransition(StateMachine.IState state, Command command, StateMachine.IState next, Action<object> action)
		{
			aeWidgetCore.AddTransition(state, command, next, action);
		}
		/// <summary>
		/// Protected, so only subclasses such as the touch handlers below feed Commands to the
		/// machine; outside code can only add transitions or force a state.
		/// </summary>
		protected void Transition(Command command)
		{
			aeWidgetCore.Transition(command);
		}
		public void SetState(StateMachine.IState newState)
		{
			aeWidgetCore.SetState(newState);
		}
	}

	/// <summary>
	/// A sprite widget that also takes touches at its priority, sending the touch Commands to its
	/// state machine.
	/// </summary>
	public abstract class AEWidgetSpriteTouchableBase : AEWidgetSpriteBase
	{
		protected TouchArea touchArea { get; set; }

		public AEWidgetSpriteTouchableBase(string name, int priority, AEAuthScreenManager aeManager)
			: base(name, aeManager)
		{
			// The touch area is bound to the core's sprite and grouped by the given manager's
			// screens. The same priority is written to the sprite below, so drawing and touch
			// order agree.
			touchArea = new TouchArea(aeWidgetCore.aeItem, priority, TouchArea.AEScreensToTouchAreaGroupName(AEU.AEFunctions.GetAEScreens(aeManager)), true);
			touchArea.FingerTouchBeginEventHandler += MouseOnDown;
			touchArea.FingerTouchMoveEventHandler += MouseDrag;
			touchArea.FingerTouchEndEventHandler += MouseUp;
			touchArea.FingerTouchExitedEventHandler += MouseExit;
			aeItem.priority = priority;
		}

		public bool IsTouchable { get { return touchArea.IsActive; } set { touchArea.IsActive = value; } }
		public bool IsPassThrough { get { return touchArea.IsPassThrough; } set { touchArea.IsPassThrough = value; } }

		public override void Dispose()
		{
			// Handlers are detached before the touch area and the core are disposed, so no finger
			// event can reach Transition on a disposed core.
			touchArea.FingerTouchBeginEventHandler -= MouseOnDown;
			touchArea.FingerTouchMoveEventHandler -= MouseDrag;
			touchArea.FingerTouchEndEventHandler -= MouseUp;
			touchArea.FingerTouchExitedEventHandler -= MouseExit;
			touchArea.Dispose();
			base.Dispose();
		}

		/// <summary>
		/// Each finger event maps to one Command: begin to MouseOnDown, move to MouseDrag, end to
		/// MouseUp and exit to MouseExited; the touch data itself is not used.
		/// </summary>
		void MouseOnDown(object sender, TouchWrapper.ITouch touch)
		{
			Transition(Command.MouseOnDown);
		}
		void MouseDrag(object sender, TouchWrapper.ITouch touch)
		{
			Transition(Command.MouseDrag);
		}
		void MouseUp(object sender, TouchWrapper.ITouch touch)
		{
			Transition(Command.MouseUp);
		}
		void MouseExit(object sender, TouchWrapper.ITouch touch)
		{
			Transition(Command.MouseExited);
		}
	}
}
