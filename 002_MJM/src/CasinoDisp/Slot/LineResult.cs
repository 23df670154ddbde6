/*
 * Immutable lit flag for one pay line of a spin result.
 */
namespace CasinoDisp.Slot
{
	public class LineResult
	{
		public readonly bool IsLit;

		public LineResult( bool isLit )
		{
			IsLit = isLit;
		}
	}
}
