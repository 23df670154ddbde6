/*
 * Builds a two-state toggle from two separate compositions, each wrapped in a CompAuthState. A
 * press in one active state moves to the other and raises OnButtonA or OnButtonB. When an
 * in-between composition name is given, the press first enters a state that plays that composition
 * once, and its PlayEnd then lands in the other active state. The toggle always starts in ActiveA,
 * and toggleStates exposes both active states to callers.
 */
using State = AEWidget.State;
using UI = UnityEngine;
using Debug = UnityEngine.Debug;
using AEU = DraveBex;

namespace AEWidget
{
	public class ToggleByComp : TouchableBase
	{
		public ToggleStates toggleStates;

		public EventHandlerObject OnButtonA = new EventHandlerObject();
		public EventHandlerObject OnButtonB = new EventHandlerObject();
		
		public ToggleByComp (string name, AEAuthFileSet fileAsset, string compNameA, string compNameB,
							 int priority, AEAuthScreenManager aeManager)
			: base(name, priority, aeManager)
		{
			StatesInit (fileAsset, compNameA, compNameB, null, null);
		}

		public ToggleByComp (string name, AEAuthFileSet fileAsset, string compNameA, string compNameB,
							 int priority, DraveBex.AEScreens aeScreen = DraveBex.AEScreens.User)
			: base(name, priority, aeScreen)
		{
			StatesInit (fileAsset, compNameA, compNameB, null, null);
		}
		
		public ToggleByComp (string name, AEAuthFileSet fileAsset, string compNameA, string compNameB,
							 string compNameInA, string compNameInB, int priority, AEAuthScreenManager aeManager)
			: base(name, priority, aeManager)
		{
			StatesInit (fileAsset, compNameA, compNameB, compNameInB, compNameInA);
		}
		
		public ToggleByComp (string name, AEAuthFileSet fileAsset, string compNameA, string compNameB,
							 string compNameInA, string compNameInB, int priority, DraveBex.AEScreens aeScreen = DraveBex.AEScreens.User)
			: base (name, priority, aeScreen)
		{
			StatesInit (fileAsset, compNameA, compNameB, compNameInB, compNameInA);
		}

		private void StatesInit( AEAuthFileSet aeFileAsset, string compNameA, string compNameB, string compNameAtoB, string compNameBtoA )
		{
			toggleStates = new ToggleStates();
			toggleStates.ActiveA = new State.CompAuthState (aePlayer, aeFileAsset.NewComposition (compNameA));
			toggleStates.ActiveB = new State.CompAuthState (aePlayer, aeFileAsset.NewComposition (compNameB));

			// A null or empty name selects the direct switch with no in-between animation.
			if (string.IsNullOrEmpty (compNameAtoB)) {
				AddTransition (toggleStates.ActiveA, Command.MouseOnDown, toggleStates.ActiveB, obj => {
					Debug.Log ("push A");
					OnButtonA.Exec(this);
				});
			} else {
				var aToB = new State.CompAuthState (aePlayer, aeFileAsset.NewComposition (compNameAtoB), true, true, AEU.WrapMode.Once);
				// OnButtonA fires at the press, before the in-between animation has played.
				AddTransition (toggleStates.ActiveA, Command.MouseOnDown, aToB, obj => {
					Debug.Log("push A");
					OnButtonA.Exec(this);
				});
				// This transition has no action, so nothing is raised when ActiveB is reached.
				AddTransition (aToB, Command.PlayEnd, toggleStates.ActiveB);
			}

			if( string.IsNullOrEmpty(compNameBtoA) ) {
				AddTransition( toggleStates.ActiveB, Command.MouseOnDown, toggleStates.ActiveA, obj =>
					{
					    Debug.Log("push B");
					    OnButtonB.Exec(this);
					});
			} else {
				var bToA = new State.CompAuthState( aePlayer, aeFileAsset.NewComposition(compNameBtoA), true, true, AEU.WrapMode.Once );
				AddTransition( toggleStates.ActiveB, Command.MouseOnDown, bToA, obj =>
					{
						Debug.Log("push B");
					    OnButtonB.Exec(this);
					});
				AddTransition( bToA, Command.PlayEnd, toggleStates.ActiveA );
			}
			// Every overload starts in ActiveA, whichever compositions were passed.
			SetState( toggleStates.ActiveA );
		}

		/// <summary>
		/// Holds only the two active states; the in-between states are not stored here.
		/// </summary>
		public struct ToggleStates
		{
			public AEWidget.StateMachine.IState ActiveA;
			public AEWidget.StateMachine.IState ActiveB;
		}
	}
}
