/*
 * A button that plays a single composition in two marker ranges: the loop range while idle and the
 * push range once when pressed. The widget name joins the file set name, composition name and
 * optional touch-area name. Like Button, it raises a global TouchManager flag during the push
 * animation and clears it when that animation ends, on Dispose and in the finalizer. Subclasses
 * can change the marker names, hook onPush or onPushAnimEnded, or call ReloadComposition to swap
 * compositions and rebuild both states.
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
	using WrapMode = DraveBex.WrapMode;
	
	/// <summary>
	/// 		TouchableButton That Operation By Marker.
	/// </summary>
	public class LoopPushMarkerButton : TouchableBase {

		AEAuthFileSet fileAsset;
		IComposition comp;
		StateMachine.IState loopState;
		StateMachine.IState pushState;

		/// <summary>
		/// constructor
		/// </summary>
		public LoopPushMarkerButton(string authName, string compName, int priority, DraveBex.AEScreens screen) : this(DraveBex.FileManager.LoadFileAssets(authName), compName, priority, DraveBex.AEFunctions.GetAEManager(screen)) {
		}
		
		public EventHandlerObject OnPush = new EventHandlerObject();
		public EventHandlerObject OnPushAnimEnded = new EventHandlerObject();
		
		/// <summary>
		/// For file set "menu", composition "start" and touch-area name "hit" the name is
		/// "menu/start/hit". A null or empty touch-area name gives "menu/start".
		/// </summary>
		public LoopPushMarkerButton (AEAuthFileSet authFile, string compName, int priority, AEAuthScreenManager screen, string touchAreaName = null) : base(authFile.name + "/" + compName + (String.IsNullOrEmpty(touchAreaName) ? String.Empty : ("/" + touchAreaName)), priority, screen) {
			
			this.fileAsset = authFile;
			
			comp = DraveBex.FileManager.LoadComposition (fileAsset, compName);

			aeItem.priority = priority;
			
			// MarkerAuthState throws when a marker is missing or has no duration, so construction
			// fails for such a composition.
			loopState = new MarkerAuthState (aePlayer, comp, LoopMarkerName, true, true, 
			                                                WrapMode.Loop, PlayState.Playing, 1);
			pushState = new MarkerAuthState (aePlayer, comp, PushMarkerName, true, true, 
			                                              WrapMode.Once, PlayState.Playing, 1);
			// The lambdas call the virtual methods, so subclass overrides take effect.
			AddTransition (loopState, Command.MouseOnDown, pushState, sender=>onPush(sender));
			AddTransition (pushState, Command.PlayEnd,	loopState, sender=>onPushAnimEnded(sender));


			SetState(loopState);
			
			// Centers the anchor on the content so the item is drawn centered on its transform;
			// the hit area is refreshed afterwards to match.
			aeItem.anchorPoint = new Vector3(aeItem.contentSize.x*0.5f, aeItem.contentSize.y*0.5f);
			
			// update hit area
			touchArea.AreaUpdate();
		}
		
		public IComposition Composition { get { return comp;}}

		/// <summary>
		/// Matched against marker comments by MarkerAuthState.
		/// </summary>
		protected virtual string LoopMarkerName { get { return "LOOP";} }
		protected virtual string PushMarkerName { get { return "PUSH"; } }
		/// <summary>
		/// comp is nulled so a second Dispose does not release it again.
		/// </summary>
		public override void Dispose() {
			base.Dispose();
			
			if (comp != null) {
				comp.Dispose();
				comp = null;
			}
			TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
		}
		~LoopPushMarkerButton () {
			TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
		}
		
		/// <summary>
		/// The flag is raised before OnPush handlers run.
		/// </summary>
		protected virtual void onPush(object sender) {
			TouchWrapper.TouchManager.IsIgnoreTouchesByButton = true;
			OnPush.Exec(this);
		}
		
		/// <summary>
		/// Handlers run first, then touches are re-enabled.
		/// </summary>
		protected virtual void onPushAnimEnded(object sender) {
			OnPushAnimEnded.Exec(this);
			TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
		}
		
		/// <summary>
		/// load(reload) compName and initialize loop state and push state.
		/// </summary>
		/// <param name="compName">Composition name for loop/push</param>
		protected void ReloadComposition (string compName) {
			if (comp != null) {
				comp.Dispose();
			}
			// Existing transitions are cleared before the rebuilt pair is added.
			aeWidgetCore.ClearTransitions();
			comp = DraveBex.FileManager.LoadComposition (fileAsset, compName);
			loopState = new MarkerAuthState (aePlayer, comp, LoopMarkerName, true, true, 
			                                                WrapMode.Loop, PlayState.Playing, 1);
			pushState = new MarkerAuthState (aePlayer, comp, PushMarkerName, true, true, 
			                                              WrapMode.Once, PlayState.Playing, 1);
			AddTransition (loopState, Command.MouseOnDown, pushState, sender=>onPush(sender));
			AddTransition (pushState, Command.PlayEnd,	loopState, sender=>onPushAnimEnded(sender));

			SetState(loopState);
			
			// The hit area is updated here, as in the constructor.
			aeItem.anchorPoint = new Vector3(aeItem.contentSize.x*0.5f, aeItem.contentSize.y*0.5f);
			touchArea.AreaUpdate();
		}
	}
}
