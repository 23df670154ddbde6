/*
 * Holds the three callbacks CacheClearManager calls after the confirm dialog, after clearing
 * finishes, and after the completion dialog is tapped; the manager replaces any null one with its
 * default.
 */
namespace MJM
{
	public class CacheClearManagerOption
	{
		public readonly CacheClearManager.CompleteDelegate completeDelegate;
		public readonly CacheClearManager.ExecCheckDialogDelegate execCheckDialogDelegate;
		public readonly CacheClearManager.CompleteCheckDialogDelegate completeCheckDialogDelegate;
		
		public CacheClearManagerOption(CacheClearManager.CompleteDelegate completeDelegate,
										CacheClearManager.ExecCheckDialogDelegate execCheckDialogDelegate,
										CacheClearManager.CompleteCheckDialogDelegate completeCheckDialogDelegate)
		{
			this.completeDelegate=completeDelegate;
			this.execCheckDialogDelegate=execCheckDialogDelegate;
			this.completeCheckDialogDelegate=completeCheckDialogDelegate;
		}
	}
}
