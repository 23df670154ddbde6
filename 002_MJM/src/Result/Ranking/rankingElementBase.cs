namespace Result.Ranking {
    /// <summary>
    /// Ranking表示オブジェクト確認用クラス
    /// ページング関係でページが変わっても同じ情報かどうかを判定するのが変わりづらいデータ
    /// </summary>
    public class RankingElementBase {
        /// <summary>
        /// ユーザーID
        /// </summary>
        public readonly int UserID;

        /// <summary>
        /// CPUID
        /// </summary>
        public readonly int CPUID;

        public RankingElementBase(int userID, int cpuID) {
            this.UserID = userID;
            this.CPUID = cpuID;
        }
    }
}
