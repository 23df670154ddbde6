/*
 * Builds a two-state check box from one composition whose ENABLE and DISABLE markers give the
 * checked and unchecked looks. Each press swaps the state through the base state machine and fires
 * OnChecked or OnUnchecked. The marker names are virtual properties read during construction, so a
 * subclass can point the two states at other markers.
 */
using State = AEWidget.State;
using UI = UnityEngine;
using AEU = DraveBex;

namespace AEWidget
{
	public class AEWidgetCheckBoxByComp : TouchableBase
	{
		AEAuthFileSet fileAsset;
		AE.IComposition comp;

		protected virtual string EnableMarkerName { get { return "ENABLE";} }
		protected virtual string DisableMarkerName { get { return "DISABLE"; } }
		AEWidget.StateMachine.IState enableState;
		AEWidget.StateMachine.IState disableState;

		public bool IsChecked
		{
			// Checked means the machine currently sits in the state built from the enable marker.
			// Setting the property goes straight through SetState.
			get{ return this.stateMachine.CurrentState == this.enableState; }
			set{ SetState( value ? enableState : disableState ); }
		}

		public EventHandlerObject OnChecked = new EventHandlerObject();
		public EventHandlerObject OnUnchecked = new EventHandlerObject();

		public AEWidgetCheckBoxByComp( bool isChecked, AEAuthFileSet authFile, string compName,
									   int priority, AEAuthScreenManager screen)
			: base("AEWidgetCheckBox", priority, screen)
		{
			fileAsset = authFile;

			comp = DraveBex.FileManager.LoadComposition( fileAsset, compName );
			aeItem.priority = priority;

			enableState = new State.MarkerAuthState( aePlayer, comp, EnableMarkerName );
			disableState = new State.MarkerAuthState( aePlayer, comp, DisableMarkerName );

            AddTransition(enableState, Command.MouseOnDown, disableState, obj => OnUnchecked.Exec(this));
			AddTransition (disableState, Command.MouseOnDown, enableState, obj => OnChecked.Exec(this));
			
            SetState (isChecked ? enableState : disableState);

            DraveBex.AEFunctions.SetAnchorPoint(aePlayer, AEU.LayoutPivot.BottomRight);
			touchArea.AreaUpdate();
		}
	}
}
