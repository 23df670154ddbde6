/*
 * A play state that applies the base player settings, then switches the player to its composition
 * and rewinds to time 0. Its name is taken from the composition.
 */
namespace AEWidget.State {
	using AE;
	using DraveBex;
	
	public class CompAuthState : PlayAuthState
	{

		public IComposition Composition;

		public CompAuthState (PlayerBase aePlayer, IComposition composition,
		                 bool videoActive = true, bool audioActive = true,
		                 WrapMode wrapMode = WrapMode.Once, PlayState playState = PlayState.Playing, float playSpeed = 1) 
		:base (aePlayer, videoActive, audioActive, wrapMode, playState, playSpeed)
		{
			Composition = composition;
			Name = composition.name;
		}

		#region IState implementation
		
		
		public override void Apply ()
		{
			base.Apply();

			// The composition is assigned after the base settings and before the seek.
			aePlayer.composition = Composition;
			aePlayer.Seek(0);
		}
		#endregion
	}
}
