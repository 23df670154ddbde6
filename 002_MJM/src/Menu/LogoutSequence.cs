/*
 * Loads the login scene. Outside offline mode it first sends a logout request whose result is
 * ignored, and after the base entry runs it clears the parent's stored data.
 */
namespace Menu
{
	internal class LogoutSequence : MJM.Sequence.LoadLevelSequence<MenuSequenceManager>
	{
		public LogoutSequence(MenuSequenceManager parent)
			: base(MJM.SceneName.Login, parent)
		{
		}

		public override void OnEntry()
		{
			// ログアウト処理。
			if (!MJM.GameModeUtil.IsOfflineMode())
			{
				MJM.Network.ApplicationServerAPI.RequestLogout(
					(success, stat, code) =>
					{

					});
			}

			base.OnEntry();
			// ログアウトなので、記憶しているデータを削除する。
			parent.Clear();
		}
	}
}
