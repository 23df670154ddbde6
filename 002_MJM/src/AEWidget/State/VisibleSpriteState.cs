/*
 * Shows or hides a sprite item by setting its video flag to the value fixed at construction, which
 * defaults to true. Equality is by reference, so each instance is a distinct state.
 */
namespace AEWidget.State {

	using System;
	using DraveBex;
	using AEWidget.StateMachine;
	using AEWidget.Impl;
	
	public class VisibleSpriteState : IState, IEquatable<IState>
	{
		AEWidget.Impl.SpriteBase aeItem;
		bool visible;

		public VisibleSpriteState (AEWidget.Impl.SpriteBase aeItem, bool visible = true) {
			this.aeItem = aeItem;
			this.visible = visible;
			Name = "showHide";
		}

		#region IState implementation
		
		public string Name { get; private set; }
		
		public void Apply ()
		{
			aeItem.videoActive = visible;
		}
		#endregion

		public bool Equals (IState other) {
			return ReferenceEquals(this, other);
		}
	}
}
