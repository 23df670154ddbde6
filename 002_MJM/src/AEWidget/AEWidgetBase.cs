namespace AEWidget
{
    using System;
    using UnityEngine;
    using AEWidget.Impl;
    using AEU = DraveBex;

    /// <summary>
    /// Base of the widgets that show a composition: an AEWidgetPlayer on the screen, driven by a
    /// state machine of Commands (touches and the player's playback events).
    /// </summary>
    public abstract class AEWidgetBase : IAEWidget, IDisposable
    {
        protected AEWidgetCore<AEWidgetPlayer, Command> aeWidgetCore;

        public AEWidgetBase(string name, AEAuthScreenManager aeManager)
        {
            aeWidgetCore = new AEWidgetCore<AEWidgetPlayer, Command>(name, aeManager);
            aeWidgetCore.aeWidget = this;
            // The player's playback events drive the state machine's Play commands.
            if (aePlayer != null)
            {
                aePlayer.PlayEnd += sender => Transition(Command.PlayEnd);
                aePlayer.PlayLooped += sender => Transition(Command.PlayLooped);
            }
        }

        public string name { get { return aeWidgetCore.name; } set { aeWidgetCore.name = value; } }
        public bool IsDisposed { get { return aeWidgetCore.IsDisposed; } }

        /// <summary>
        /// Visibility and draw priority live on the player.
        /// </summary>
        public virtual bool Visible
        {
            get { return aePlayer != null && aePlayer.videoActive; }
            set { if (aePlayer != null) aePlayer.videoActive = value; }
        }
        public virtual int Priority
        {
            get { return aePlayer != null ? aePlayer.priority : 0; }
            set { if (aePlayer != null) aePlayer.priority = value; }
        }

        public GameObject gameObject { get { return aeWidgetCore.gameObject; } }
        public Transform transform { get { return aeWidgetCore.transform; } }

        public AEU.SpriteBase aeItem { get { return aeWidgetCore.aeItem; } }
        public AEWidgetPlayer aePlayer { get { return aeWidgetCore.aeItem; } }
        protected StateMachine.IStateMachine<Command> stateMachine { get { return aeWidgetCore.stateMachine; } }

        public virtual void Dispose()
        {
            aeWidgetCore.Dispose();
        }

        /// <summary>
        /// Layer lookups in the widget's composition; null when the widget shows nothing.
        /// </summary>
        public AE.ILayer FindLayerByName(string layerName)
        {
            return (aePlayer != null && aePlayer.composition != null) ? aePlayer.composition.FindLayerByName(layerName) : null;
        }
        public Footage.FontFootage FindTextLayer(string layerName)
        {
            return aePlayer != null ? aePlayer.FindTextLayer(layerName) : null;
        }

        public void AddTransition(StateMachine.IState state, Command command, StateMachine.IState next)
        {
            aeWidgetCore.AddTransition(state, command, next);
        }
        public void AddTransition(StateMachine.IState state, Command command, StateMachine.IState next, Action<object> action)
        {
            aeWidgetCore.AddTransition(state, command, next, action);
        }
        protected void Transition(Command command)
        {
            aeWidgetCore.Transition(command);
        }
        public void SetState(StateMachine.IState newState)
        {
            aeWidgetCore.SetState(newState);
        }
    }
}
