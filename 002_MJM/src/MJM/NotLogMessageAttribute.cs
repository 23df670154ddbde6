using System;

namespace MJM
{
	/// <summary>
	/// Marks an error type whose occurrence is counted but not written as a log message.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	internal sealed class NotLogMessageAttribute : Attribute
	{
	}
}
