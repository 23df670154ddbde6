/*
 * Wraps an AEWidgetCore that holds a BitmapFontText item, exposing the item's text, alignment and
 * size, and forwarding state-machine calls to the core. Setting Text or Alignment re-runs align.
 * align moves the item's anchor point horizontally by the content width, so the text is pinned
 * left, centered or right on the transform's origin. The constructor must create the core first,
 * because every item accessor reads through it.
 */
namespace AEWidget {
	using System;
	using UnityEngine;
	using AE;
	using DraveBex;
	using AEWidget;
	using AEWidget.StateMachine;
	using AEWidget.Impl;
	using AEWidget.State;
	using BitmapFont = AEWidget.TextLayerSupport.BmFontUtil.BitmapFont;
	
	/// <summary>
	/// 	Bitmap font text label for aewidget.
	/// </summary>
	public class BmFontTextLabel : IDisposable {
		
		protected AEWidgetCore<BitmapFontText,Command> aeWdigetCore;
		
		public BmFontTextLabel (string text, BitmapFont bitmapFont, AEAuthScreenManager aeManager) {
			// The label text doubles as the widget name given to the core.
			aeWdigetCore = new AEWidgetCore<BitmapFontText,Command>(text, aeManager);
			aeItem.Font = bitmapFont;
			// Assigning through the property rather than the field runs align once the font is
			// set.
			Text = text;
		}

		public BmFontTextLabel (string text, BitmapFont bitmapFont, DraveBex.AEScreens aeScreen = DraveBex.AEScreens.User) : this(text, bitmapFont, DraveBex.AEFunctions.GetAEManager(aeScreen)) {
		}

		/// <summary>
		/// Each new text changes the content width, so the setter re-runs align to keep the anchor
		/// in step.
		/// </summary>
		public string Text { get { return aeItem.contentText; } set { aeItem.contentText = value; align(); } }
		public TextAlignment Alignment { get { return aeItem.Alignment;} 
			set {aeItem.Alignment = value; align();
			}
		}
		
		public float Width { get { return aeWdigetCore.aeItem.contentSize.x; } }
		public float Height { get { return aeWdigetCore.aeItem.contentSize.y; } }
		public Vector2 contentSize {get {return aeItem.contentSize;}}
		
		/// <summary>
		/// Only the anchor's x moves, and it is truncated to whole units. For a width of 101:
		/// Center gives (int)50.5 = 50, Right gives 101, and Left or any other value gives 0.
		/// </summary>
		void align () {
			switch (aeItem.Alignment) {
			case TextAlignment.Center: 
				this.aeItem.anchorPoint = new Vector3 ((int)(Width * 0.5f), 0f, 0f);
				break;
			case TextAlignment.Right: 
				this.aeItem.anchorPoint = new Vector3 ((int)Width, 0f, 0f);
				break;
			default: 
				this.aeItem.anchorPoint = Vector3.zero;
				break;
			}
		}
		#region properties
		public string name { get { return aeWdigetCore.name; } set { aeWdigetCore.name = value;  } }

		public GameObject gameObject { get { return aeWdigetCore.gameObject;  } }
		public Transform transform { get { return aeWdigetCore.transform;  } }
	
		public BitmapFontText aeItem { get { return aeWdigetCore.aeItem;  } }
		#endregion
		
		/// <summary>
		/// Disposal is delegated entirely to the core, which owns the game object and item.
		/// </summary>
		public virtual void Dispose() {
			aeWdigetCore.Dispose();
		}
		
		protected virtual void StateInit() {
		}
		#region transition
		/// <summary>
		/// All transition methods forward to the core's state machine. Transition is protected, so
		/// only the label itself fires commands.
		/// </summary>
		public void AddTransition(StateMachine.IState state, Command command, StateMachine.IState next) {
			aeWdigetCore.AddTransition(state, command, next);
		}
		public void AddTransition(StateMachine.IState state, Command command, StateMachine.IState next, Action<object> action) {
			aeWdigetCore.AddTransition(state, command, next, action);
		}
		protected void Transition(Command command) {
			aeWdigetCore.Transition(command);
		}
		public void SetState(StateMachine.IState newState) {
			aeWdigetCore.SetState(newState);
		}
		#endregion
	}
}
