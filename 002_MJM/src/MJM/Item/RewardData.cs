/*
 * An immutable holder that pairs a granted treasure with the ItemLocation it goes to.
 */
namespace MJM.Item
{
    public class RewardData
    {
        public readonly ITreasureData Treasure;
        public readonly ItemLocation Location;

        public RewardData(ITreasureData treasure, ItemLocation location)
        {
            this.Treasure = treasure;
            this.Location = location;
        }
    }
}
