/*
 * Declares a score display with entry, update, GUI and exit hooks plus a finish flag.
 */
namespace Result {
	/// <summary>スコア表示インターフェイス</summary>
	public interface IScoreDisplay {
		void OnEntry();
		void OnUpdate();
		void OnExit();
		void OnGUI();
		bool IsFinish { get; }
	}
}
