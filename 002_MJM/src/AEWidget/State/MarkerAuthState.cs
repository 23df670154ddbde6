/*
 * Limits playback to one marker's time range in a composition. The marker is found by its comment,
 * and the range runs from its time to its time plus its duration. Apply lets the base switch
 * composition and seek to 0, then sets the range and seeks to its start.
 */
namespace AEWidget.State {
	using System;
	using DraveBex;
	using AE;

	public class MarkerAuthState : CompAuthState
	{
		public float StartTime;
		public Marker Marker;
		public float EndTime = 1.0f;

		public MarkerAuthState (PlayerBase aePlayer, IComposition composition, string markerName,
		                 bool videoActive = true, bool audioActive = true,
		                 WrapMode wrapMode = WrapMode.Once, PlayState playState = PlayState.Playing, float playSpeed = 1.0f)
		:base (aePlayer, composition, videoActive, audioActive, wrapMode, playState, playSpeed)
		{
			var marker = composition.FindMarkerByComment(markerName);
			// A missing marker or a duration of zero or less throws ArgumentOutOfRangeException.
			if (marker == null) {
				throw new ArgumentOutOfRangeException ("marker[" + markerName + "] not found.");
			}
			if (marker.duration <= 0){
				throw new ArgumentOutOfRangeException ("marker[" + marker.comment + "] has not duration. can not play aeAuth player.");
			}
			
			this.Marker = marker;
			this.StartTime = marker.time;
			// A marker at time 2 with duration 1.5 plays from 2 to 3.5.
			this.EndTime = marker.duration + marker.time;

			Name = markerName;
		}

		public override void Apply ()
		{
			base.Apply();
			
			aePlayer.startTime = StartTime;
			aePlayer.endTime = EndTime;
			aePlayer.Seek (this.StartTime);
		}
	}
}
