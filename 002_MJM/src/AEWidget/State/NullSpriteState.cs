/*
 * Hides a sprite item by switching its video off. Equality is by reference, so each instance acts
 * as its own state.
 */
namespace AEWidget.State {

	using System;
	using UnityEngine;
	using DraveBex;
	using AEWidget.StateMachine;
	using AEWidget.Impl;
	
	public class NullSpriteState : IState, IEquatable<IState>
	{
		AEWidget.Impl.SpriteBase aeItem;

		public NullSpriteState (AEWidget.Impl.SpriteBase aeItem) {
			this.aeItem = aeItem;
			Name = "null";
		}

		#region IState implementation
		
		public string Name { get; private set; }
		
		public void Apply ()
		{
			aeItem.videoActive = false;
		}
		#endregion

		public bool Equals (IState other) {
			return ReferenceEquals(this, other);
		}
	}
}
