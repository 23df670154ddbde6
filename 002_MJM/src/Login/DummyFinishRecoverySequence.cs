using MJM;
using MJM.Sequence;

namespace Login
{
    /// <summary>
    /// 万が一、リカバリシーケンスが終わらなかったとき用の仮終了シーケンス
    /// 万が一のとき途中で止まるより仮でもゲームに遷移させたほうがよいという判断
    /// </summary>
    class DummyFinishRecoverySequence : RecoverySequenceBase
    {
		/// <summary>
        /// コンストラクタ
		/// </summary>
		/// <param name="data">リカバリ用ゲームデータ</param>
		/// <param name="parent">親階層</param>
		public DummyFinishRecoverySequence(RecoveryData data, LoginSequenceManager parent)
			: base(data, parent)
		{
        }
		#region implemented abstract members of SequenceBase
		/// <summary>
        /// 次に遷移する処理を作成する
		/// </summary>
		/// <returns>次に実行する予定のシーケンス</returns>
		public override SequenceBase<LoginSequenceManager> CreateNextSequence()
		{
            // The menu is loaded with its resources even though the recovery did not finish, so
            // the player is never left stuck at login.
            return new LoadLevelWithResourceSequence(SceneName.Menu, parent);
		}
		/// <summary>
		/// 終了するかどうかを判断する
		/// </summary>
		/// <returns>終了するときはtrue、終了しないときはfalse</returns>
		public override bool IsFinish()
		{
            // Always true, so the sequence manager advances on the very next check without waiting
            // for anything.
            return true;
		}
		#endregion
	}

}
