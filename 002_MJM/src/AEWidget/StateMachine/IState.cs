/*
 * A named state that can be applied and compared for equality with other states.
 */
using System;
namespace AEWidget.StateMachine
{
	public interface IState : IEquatable<IState>
	{
		string Name
		{
			get;
		}

		void Apply();
	}
}
