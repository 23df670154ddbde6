/*
 * Builds a button from a composition with LOOP and PUSH markers. A touch in the loop state
 * switches to the one-shot push animation and raises OnButtonPush. When that animation ends, the
 * PlayEnd transition returns to the loop and raises OnPushAnimEnded.
 */
using AE;
using AEU = DraveBex;
using DraveBex;
using AEWidget.State;
using TouchWrapper;
using UnityEngine;

namespace AEWidget
{
    public class TextButton : TouchableBase {
        /// <summary>
        /// A struct, so its state fields are null until the constructor fills them.
        /// </summary>
        private ButtonStates buttonStates = default(ButtonStates);
        public EventHandlerObject OnButtonPush = new EventHandlerObject();
        public EventHandlerObject OnPushAnimEnded = new EventHandlerObject();
        public TextButton(string name, AEAuthFileSet aeFileAsset, string compName, int priority, AEAuthScreenManager aeManager) : base(name, priority, aeManager) {
            Composition = FileManager.LoadComposition(aeFileAsset, compName);
            buttonStates.Loop = new MarkerAuthState(aePlayer, Composition, "LOOP", true, true, AEU.WrapMode.Loop, PlayState.Playing, 1);
            buttonStates.Push = new MarkerAuthState(aePlayer, Composition, "PUSH", true, true, AEU.WrapMode.Once, PlayState.Playing, 1);

            // Only the loop state has a MouseOnDown transition, so no OnButtonPush is raised from
            // Push.
            AddTransition(buttonStates.Loop, Command.MouseOnDown, buttonStates.Push, (obj) => { OnButtonPush.Exec(this); });
            AddTransition(buttonStates.Push, Command.PlayEnd, buttonStates.Loop, (obj) => { OnPushAnimEnded.Exec(this); });
            SetState(buttonStates.Loop);
			// The touch area is refreshed after the starting state is set.
			touchArea.AreaUpdate ();
        }
        /// <summary>
        /// Resolves the screen manager from the enum, then delegates.
        /// </summary>
        public TextButton(string name, AEAuthFileSet aeFileAsset, string compName, int priority, AEScreens aeScreen = AEScreens.User) : this(name, aeFileAsset, compName, priority, AEFunctions.GetAEManager(aeScreen)) { }
        private IComposition Composition { get; set; }
        private struct ButtonStates {
            public AEWidget.StateMachine.IState Loop;
            public AEWidget.StateMachine.IState Push;
        }
    }
}
