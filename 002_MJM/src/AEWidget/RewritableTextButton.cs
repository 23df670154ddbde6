/*
 * Shows an AE push button whose composition has a looping idle marker, a push marker that plays
 * once, and two rewritable text layers. The constructor loads the composition, builds loop and
 * push marker states, and wires a press from loop into push, raising OnButtonPush, and the end of
 * the push segment back to loop, raising OnPushAnimEnded. It then looks up the main and sub text
 * layers by fixed names, and Label and Label2 read and write their text directly.
 */
using System;

using UnityEngine;

using TouchWrapper;
using AEU = DraveBex;

using STMInterface = AEWidget.StateMachine.IState;
using TW = TouchWrapper;
using State = AEWidget.State;
using Footage = AEWidget.Footage;


namespace AEWidget
{
	/// <summary>
	/// テキスト付きボタン
	/// </summary>
	public class RewritableTextButton : TouchableBase
	{
        /// <summary>
        /// Holds the two states together so the constructor can refer to them when wiring
        /// transitions.
        /// </summary>
        private struct ButtonStates {
            public STMInterface Loop;
            public STMInterface Push;
        };
        
        private Footage.FontFootage	_label;
        private Footage.FontFootage	_label2;
        
        private ButtonStates buttonStates = new ButtonStates();
        
		public EventHandlerObject	OnButtonPush		= new EventHandlerObject();
		public EventHandlerObject	OnPushAnimEnded		= new EventHandlerObject();
		
        public RewritableTextButton (string name, AEAuthFileSet aeFileAsset, string compName, int priority, AEAuthScreenManager aeManager) 
            :base(name, priority, aeManager) 
        {
            // Loaded before the states because both are built on it.
            this.Composition = AEU.FileManager.LoadComposition(aeFileAsset, compName);

            buttonStates.Loop = new State.MarkerAuthState (aePlayer, Composition, "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing);
			buttonStates.Push = new State.MarkerAuthState (aePlayer, Composition, "PUSH", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing);
			
			// A press counts only while looping; during push there is no MouseOnDown transition.
			AddTransition (buttonStates.Loop, Command.MouseOnDown, buttonStates.Push, (System.Object obj) => { OnButtonPush.Exec(this); } );
			AddTransition (buttonStates.Push, Command.PlayEnd, buttonStates.Loop, (System.Object obj) => { OnPushAnimEnded.Exec(this); });
			
			SetState (buttonStates.Loop);
            // The text layers are looked up by fixed layer names in the loaded composition.
            _label = aePlayer.FindTextLayer("MAIN__TEXT");
            _label2 = aePlayer.FindTextLayer("SUB__TEXT");
            touchArea.AreaUpdate();
		}

        /// <summary>
        /// Defaults to the User screen.
        /// </summary>
        public RewritableTextButton (string name, AEAuthFileSet aeFileAsset, string compName, int priority, AEU.AEScreens aeScreen = AEU.AEScreens.User)
            : this(name, aeFileAsset, compName, priority, AEU.AEFunctions.GetAEManager(aeScreen)) {}

        private AE.IComposition Composition { get; set; }

        public string Label {
            // Reads and writes the layer found at construction time; no new lookup happens.
            get { return _label.Text; }
            set { _label.Text = value; }
        }
        
        public string Label2 {
            get { return _label2.Text; }
            set { _label2.Text = value; }
        }
    }
}
