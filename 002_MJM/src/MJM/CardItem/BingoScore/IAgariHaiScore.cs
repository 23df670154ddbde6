namespace MJM.CardItem.BingoScore
{
    /// <summary>
    /// ビンゴカードの上がり牌スコア
    /// </summary>
    public interface IAgariHaiScore
    {
        /// <summary>
        /// Valid indices run from 0 to Count - 1.
        /// </summary>
        PaiData this[int index] { get; }

        /// <summary>
        /// 上がった牌の数
        /// </summary>
        int Count { get; }
    }
}
