/*
 * Builds an on/off button from one composition's markers. When both ON__IN and OFF__IN markers
 * exist, each press plays a one-shot in-animation, and its end moves into the matching loop; the
 * button raises a change event on press and an anim-ended event when the animation finishes.
 * Otherwise a press flips directly between the ON__LOOP and OFF__LOOP states. The start state
 * always enters a loop state, skipping the in-animation, and Dispose frees the composition after
 * the base.
 */
using AEU = DraveBex;
using State = AEWidget.State;

namespace AEWidget
{
	public class ToggleButton : TouchableBase
	{
		AE.IComposition comp;

		public enum State
		{
			On,
			Off,
		}

		/// <summary>
		/// Loads the file assets by name and resolves the screen manager, then defers to the main
		/// constructor.
		/// </summary>
		public ToggleButton (string authName, string compName, int priority,
                             DraveBex.AEScreens screen, State startState = State.On) : this (DraveBex.FileManager.LoadFileAssets (authName), compName, priority, DraveBex.AEFunctions.GetAEManager(screen), startState) { }

        public EventHandlerObject OnChangeOn = new EventHandlerObject();
        public EventHandlerObject OnChangeOnAnimEnded = new EventHandlerObject();
        public EventHandlerObject OnChangeOff = new EventHandlerObject();
		public EventHandlerObject OnChangeOffAnimEnded = new EventHandlerObject();


		public ToggleButton (AEAuthFileSet authFile, string compName, int priority,
							 AEAuthScreenManager screen, State startState = State.On) : base (compName, priority, screen)
		{
			comp = DraveBex.FileManager.LoadComposition (authFile, compName);
			if (comp == null) {
				// A missing composition fails at construction instead of leaving the widget
				// without states.
				throw new DraveBex.AEDebug.AEAssertException (compName + " : not found.");
			}

			aeItem.priority = priority;

			bool hasInTransition = false;
			AE.Marker turnOnIn = comp.FindMarkerByComment ("ON__IN");
			AE.Marker turnOffIn = comp.FindMarkerByComment ("OFF__IN");
			hasInTransition = (turnOnIn != null) && (turnOffIn != null);
			if (hasInTransition) {
				// Inside this class the nested enum State hides the State namespace alias, so the
				// state types are spelled with their full namespace.
				var onState = new AEWidget.State.MarkerAuthState (aePlayer, comp, "ON__IN", true, true, AEU.WrapMode.Once);
				var loopOnState = new AEWidget.State.MarkerAuthState (aePlayer, comp, "ON__LOOP");
				var offState = new AEWidget.State.MarkerAuthState (aePlayer, comp, "OFF__IN", true, true, AEU.WrapMode.Once);
				var loopOffState = new AEWidget.State.MarkerAuthState (aePlayer, comp, "OFF__LOOP");
				// No MouseOnDown transition leaves the in-animation states, so a press during an
				// in-animation starts no transition. The toggle responds again only after PlayEnd
				// reaches a loop.
				AddTransition (onState, Command.PlayEnd, loopOnState, (sender) => OnChangeOnAnimEnded.Exec(sender));
				AddTransition (loopOnState, Command.MouseOnDown, offState, (sender) => OnChangeOff.Exec(sender));
				AddTransition (offState, Command.PlayEnd, loopOffState, (sender) => OnChangeOffAnimEnded.Exec(sender));
				AddTransition (loopOffState, Command.MouseOnDown, onState, (sender) => OnChangeOn.Exec(sender));

				switch (startState) {
					case State.On: SetState (loopOnState); break;
					case State.Off:
					default: SetState (loopOffState); break;
				}
				
			}
			else {
				var turnOn = new AEWidget.State.MarkerAuthState (aePlayer, comp, "ON__LOOP");
				var turnOff = new AEWidget.State.MarkerAuthState (aePlayer, comp, "OFF__LOOP");
                AddTransition(turnOn, Command.MouseOnDown, turnOff,  (sender) => OnChangeOff.Exec(sender));
				AddTransition (turnOff, Command.MouseOnDown, turnOn, (sender) => OnChangeOn.Exec(sender));

				switch (startState) {
					case State.On: SetState (turnOn); break;
					case State.Off:
					default: SetState (turnOff); break;
				}

			}

			// The pivot is the content centre; for example, a 200 by 80 composition gets an anchor
			// of (100, 40).
			aeItem.anchorPoint = new UnityEngine.Vector3 (aeItem.contentSize.x * 0.5f, aeItem.contentSize.y * 0.5f);
			touchArea.AreaUpdate ();
		}

		public AE.IComposition Composition {
			get { return comp; }
		}

		public override void Dispose()
		{
			base.Dispose();
			if( comp != null)
			{
				comp.Dispose();
				comp = null;
			}
		}
	}
}
