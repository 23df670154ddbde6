/*
 * Hides an AE player by pausing it and switching its video and audio off. Equality is by
 * reference, so each instance is a distinct state-machine key.
 */
namespace AEWidget.State {

	using System;
	using DraveBex;
	using AEWidget.StateMachine;
	
	public sealed class NullAuthState : IState, IEquatable<IState>
	{
		readonly PlayerBase aePlayer;

		public NullAuthState (PlayerBase aePlayer) {
			this.aePlayer = aePlayer;
			Name = "hide";
		}

		#region IState implementation
		
		public string Name { get; private set; }
		
		public void Apply ()
		{
			aePlayer.Pause();
			aePlayer.videoActive = false;
			aePlayer.audioActive = false;
		}
		#endregion

		public bool Equals (IState other) {
			return ReferenceEquals(this, other);
		}
	}
}
