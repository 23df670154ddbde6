using System;

namespace AE.Impl
{
	/// <summary>
	/// Cached values that need recalculation
	/// </summary>
	[Flags]
	internal enum DirtyFlags : byte
	{
		Flags		= 0x01,
		Blend		= 0x02,
		Opacity		= 0x04,
		Matrix		= 0x08,
		Volume		= 0x10,

		/// <summary>
		/// Sets every bit, so one assignment marks all cached values for recalculation.
		/// </summary>
		All			= Flags | Blend | Opacity | Matrix | Volume,
	}
}
