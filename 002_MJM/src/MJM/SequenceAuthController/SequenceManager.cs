using UnityEngine;

namespace MJM.SequenceAuthController
{
    /// <summary>
    /// 基本的に１つのエフェクトを処理する
    /// </summary>
    public class SequenceManager
    {
        /// <summary>
        /// シーケンス関数定義
        /// </summary>
        public delegate void FuncEntry();
        public delegate bool FuncUpdate();
        public delegate bool FuncExit();

        /// <summary>
        /// 予約された予定の関数
        /// </summary>
        FuncEntry funcEntry;
        FuncUpdate funcUpdate;
        FuncExit funcExit;

        //
        // シーケンス制御のための
        //

        //--アップデートが呼ばれなかった場合ウェイトする時間
        public float wait1stRestTime = 1f / 30f;
        public float endTime = -1;

        /// <summary>
        /// 予定する（次の場面にこれを使わなければ（null）実行完了とみなす）
        /// </summary>
        public void SetNext(FuncEntry funcEntry, FuncUpdate funcUpdate, FuncExit funcExit)
        {
            this.funcEntry = null;
            this.funcUpdate = null;
            this.funcExit = null;
            this.funcEntry = funcEntry;
            this.funcUpdate = funcUpdate;
            this.funcExit = funcExit;
        }

        /// <summary>
        /// 予想された予定の関数
        /// </summary>
        public bool Entry()
        {
            if (funcEntry == null) return false;

            funcEntry();
            funcEntry = null;
            return true;
        }

        /// <summary>
        /// 予想された予定の関数がnullならtrueを返す
        /// </summary>
        public bool Update()
        {
            // A missing update or exit function counts as done, so with nothing scheduled the
            // sequence ends at once.
            if (funcUpdate == null) return true;
            return funcUpdate();
        }

        /// <summary>
        /// 予想された予定の関数
        /// </summary>
        public bool Exit()
        {
            if (funcExit == null) return true;
            return funcExit();
        }

        /// <summary>
        /// 次の場面指示が多い場合の（エントリーとアップデートがコールされた状態で関数が未指定の場合に）フレーム落ちを回避する
        /// </summary>
        public void SetWait1stSec(float sec)
        {
            wait1stRestTime = sec;
        }

        /// <summary>
        /// UpDateで次の場面が指定されていない場合に待てる限界　回数
        /// </summary>
        public bool Wait1stUpdate()
        {
            // Returns true for every frame until the remaining time goes negative; each frame
            // subtracts deltaTime.
            if (wait1stRestTime < 0) return false;
            wait1stRestTime -= Time.deltaTime;
            return true;
        }

        /// <summary>
        /// 残り時間管理スタート
        /// </summary>
        public void StartRestTime(float restTime)
        {
            endTime = Time.time + restTime;
        }

        /// <summary>
        /// 残り時間を経過した場合はtrue
        /// </summary>
        public bool IsFinishRestTime()
        {
            // Also true before any StartRestTime call, because endTime starts at -1.
            if (Time.time > endTime) return true;
            else return false;
        }

        /// <summary>
        /// 残り時間を取得
        /// </summary>
        public float GetRestTime()
        {
            return endTime - Time.time;
        }
    }
}
