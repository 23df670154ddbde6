/*
 * Abstract base for widgets that draw a TexturedRectDisp through an AEWidgetCore. It exposes the
 * renderer's visibility, draw priority, name and disposal state. Transition calls are forwarded to
 * the core, so subclasses define behaviour by registering transitions and firing commands.
 */
using AEU = DraveBex;
namespace AEWidget.Impl {
	using System;
	using UnityEngine;
	using AE;
	using AEWidget;
	using AEWidget.StateMachine;

	/// <summary>
	/// 	2D TexturedRectangle Base class for aewidget.
	/// </summary>
	public abstract class TexturedRectBase : IDisposable, IAEWidget {

		/// <summary>
		/// The core owns the game object, the renderer component and the state machine.
		/// </summary>
		protected AEWidgetCore<TexturedRectDisp,Command> aeWdigetCore;

		#region constructor

		/// <summary>
		/// constructor
		/// </summary>
		public TexturedRectBase (string name, AEAuthScreenManager aeManager) {
			aeWdigetCore = new AEWidgetCore<TexturedRectDisp,Command>(name, aeManager);
		}
		#endregion

		#region properties
		public string name { get { return aeWdigetCore.name; } set { aeWdigetCore.name = value;  } }
		public bool IsDisposed { get { 
				return aeWdigetCore.IsDisposed; 
			} 
		}
		/// <summary>
		/// Visibility is the renderer's videoActive flag.
		/// </summary>
		public bool Visible { get { return spriteRenderer.videoActive; } set { spriteRenderer.videoActive = value; } }
		public int Priority { get { return spriteRenderer.priority; } set { spriteRenderer.priority = value; } }

		public GameObject gameObject { get { return aeWdigetCore.gameObject;  } }
		public Transform transform { get { return aeWdigetCore.transform;  } }

		/// <summary>
		/// The same item is exposed under two types, as the core's sprite base and as the renderer.
		/// </summary>
		public AEU.SpriteBase aeItem { get { return aeWdigetCore.aeItem;  } }
		public SpriteRenderer spriteRenderer { get { return aeWdigetCore.aeItem;  } }
		#endregion

		public virtual void Dispose() {
			aeWdigetCore.Dispose();
		}

		#region transition
		public void AddTransition(StateMachine.IState state, Command command, StateMachine.IState next) {
			aeWdigetCore.AddTransition(state, command, next);
		}
		public void AddTransition(StateMachine.IState state, Command command, StateMachine.IState next, Action<object> action) {
			aeWdigetCore.AddTransition(state, command, next, action);
		}
		/// <summary>
		/// Protected, so only the widget itself can fire commands into its state machine.
		/// </summary>
		protected void Transition(Command command) {
			aeWdigetCore.Transition(command);
		}
		public void SetState(StateMachine.IState newState) {
			aeWdigetCore.SetState(newState);
		}
		#endregion
	}
}
