/*
 * Holds player settings captured at construction and copies them onto the player on every Apply:
 * video and audio flags, wrap mode, play state and speed. Subclasses override Apply, call the base
 * first, and then add composition or time changes. Name defaults to "PlayAuthState" and subclasses
 * replace it through the protected setter.
 */
namespace AEWidget.State {

	using System;
	using DraveBex;
	using AEWidget.StateMachine;
	
	public class PlayAuthState : IState, IEquatable<IState>
	{
		protected PlayerBase aePlayer;

		public PlayAuthState (PlayerBase aePlayer, bool videoActive, bool audioActive, WrapMode wrapMode, PlayState playState, float playSpeed) {
			this.aePlayer = aePlayer;
			VideoActive = videoActive;
			AudioActive = audioActive;
			WrapMode = wrapMode;
			PlayState = playState;
			PlaySpeed = playSpeed;
			Name = "PlayAuthState";
		}

		#region IState implementation
		
		public string Name { get; protected set; }

		protected bool VideoActive { get; set; }
		
		protected bool AudioActive { get; set; }

		protected WrapMode WrapMode { get; set; }
		
		protected PlayState PlayState { get; set; }
		
		protected float PlaySpeed { get; set; }
		
		public virtual void Apply ()
		{
			aePlayer.videoActive = VideoActive;
			aePlayer.audioActive = AudioActive;
			aePlayer.wrapMode = WrapMode;
			aePlayer.playState = PlayState;
			aePlayer.speed = PlaySpeed;
		}
		#endregion

		public bool Equals (IState other) {
			return ReferenceEquals(this, other);
		}
	}
}
