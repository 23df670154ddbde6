/*
 * A generic event callback that receives only a sender of type T.
 */
using System;
namespace AEWidget.Generic
{
	public delegate void EventHandler<T>(T sender);
}
