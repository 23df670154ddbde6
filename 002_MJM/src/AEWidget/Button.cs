/*
 * A touchable button driven by two compositions from one file set: a looping idle animation and a
 * one-shot push animation. The constructor builds a state for each and wires Active to Push on
 * MouseOnDown and Push back to Active on PlayEnd. It then starts in Active and fits the hit area.
 * While the push animation plays, a global flag on TouchManager is raised. That flag is cleared
 * when the animation ends, on Dispose and in the finalizer.
 */
namespace AEWidget {
	using AE;
	using DraveBex;
	using AEWidget;
	using AEWidget.StateMachine;
	using AEWidget.Impl;
	using AEWidget.State;
	
	/// <summary>
	/// 	Button for aewidget.
	/// </summary>
	public class Button : TouchableBase {

		/// <summary>
		/// Groups the two state objects so both transitions reference the same instances.
		/// </summary>
		struct ButtonStates
		{
			public IState Active;
			public IState Push;
		}
		public readonly IComposition LoopComp;
		public readonly IComposition PushComp;
		
		public EventHandlerObject OnButtonPush = new EventHandlerObject();
		public EventHandlerObject OnPushAnimEnded = new EventHandlerObject();


		ButtonStates buttonStates;

		#region constructor
		
		/// <summary>
		/// constructor
		/// </summary>
		public Button (string name, AEAuthFileSet aeFileAsset, string loop, string push, int priority, AEAuthScreenManager aeManager) : base (name, priority, aeManager) {
			
			buttonStates = new ButtonStates();
			
			LoopComp = DraveBex.FileManager.LoadComposition (aeFileAsset, loop);
			PushComp = DraveBex.FileManager.LoadComposition (aeFileAsset, push);

			buttonStates.Active = new CompAuthState (aePlayer, LoopComp, true, true, 
			                                                WrapMode.Loop, PlayState.Playing, 1);
			buttonStates.Push = new CompAuthState (aePlayer, PushComp, true, true, 
			                                              WrapMode.Once, PlayState.Playing, 1);

			// The ignore flag is raised before OnButtonPush runs, so handlers already see touches
			// blocked.
			AddTransition (buttonStates.Active, Command.MouseOnDown, 	buttonStates.Push, (obj)=>{
				TouchWrapper.TouchManager.IsIgnoreTouchesByButton = true;
				OnButtonPush.Exec(this);
			});
			// Handlers run first and touches are re-enabled afterwards.
			AddTransition (buttonStates.Push, Command.PlayEnd,	buttonStates.Active, (obj)=>{
				OnPushAnimEnded.Exec(this);
				TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
			});
			
			// Start in the idle loop at its first frame; the touch area is refreshed after the
			// state has set up the player.
			SetState(buttonStates.Active);
			aePlayer.Seek(0);
			// update hit area
			touchArea.AreaUpdate();
		}
		
		#endregion
		
		public Button (string name, AEAuthFileSet aeFileAsset, string loop, string push, int priority, DraveBex.AEScreens aeScreen = DraveBex.AEScreens.User) : this(name, aeFileAsset, loop, push, priority, DraveBex.AEFunctions.GetAEManager(aeScreen)) {
		}
		
		/// <summary>
		/// Clearing the flag here keeps a button disposed mid-push from leaving touches blocked for
		/// every other widget.
		/// </summary>
		public override void Dispose() {
			base.Dispose();
			if (LoopComp != null) {
				LoopComp.Dispose();
			}
			if (PushComp != null) {
				PushComp.Dispose();
			}
			TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
		}
		~Button () {
			TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
		}
	}
}
