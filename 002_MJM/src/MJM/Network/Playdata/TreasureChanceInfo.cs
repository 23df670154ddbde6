/*
 * Holds a single treasure box kind as the reward, and it cannot change after construction.
 */
namespace MJM.Network.Playdata
{
    public struct TreasureChanceInfo
    {
        public readonly MJM.Item.TreasureBoxKind Reward;

        public TreasureChanceInfo(MJM.Item.TreasureBoxKind reward)
        {
            this.Reward = reward;
        }
    }
}
