/*
 * Sequence manager for the scene loader: it derives from SequenceManager and hands back LoadScene
 * as the first sequence. The loader sequences in the other files take it as their parent, and
 * several start their coroutines on it.
 */
using MJM.Sequence;

//================================================================================
// <summary>
// シーケンスマネージャー
/// </summary>
//================================================================================
internal class SceneLoaderSequenceManager : SequenceManager<SceneLoaderSequenceManager>
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public SceneLoaderSequenceManager()
    {
    }

    /// <summary>
    /// 初期シーケンス作成。
    /// </summary>
    /// <returns></returns>
    protected override SequenceBase<SceneLoaderSequenceManager> CreateInitialSequence()
    {
        // The manager passes itself so the first sequence can reach it as its parent.
        return new TestScene.SceneLoader.LoadScene(this);
    }
}//class
