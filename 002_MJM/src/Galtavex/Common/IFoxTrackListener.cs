/*
 * Callback contract for being told that track loading has completed.
 */
namespace Galtavex.Common
{
	// トラッキング完了の通知を受けるリスナー.
	public interface IFoxTrackListener
	{
		void LoadTrackComplete();
	}
}
