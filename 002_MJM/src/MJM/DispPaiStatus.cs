/*
 * Caches, for each of four seats, whether its display should look like riichi. SetReachFlag copies
 * each occupied seat's player flag, and GetReachFlag returns the cached value.
 */
namespace MJM
{
    public class DispPaiStatus
    {
        public bool[] m_is_reached_on_const = new bool[4]; // 見てくれを立直状態にすべきか判定するフラグ

        public DispPaiStatus()
        {

        }
        public void SetReachFlag()
        {
            for (int i = 0; i < 4; i++)
            {
                // Empty seats are not written and keep their last value, which is false if never
                // set.
                if (global::DispManager.isEmptySeat(i))
                {
                    continue;
                }

                m_is_reached_on_const[i] = global::DispManager.getRefPlayerBySeat(i).bakyou.isReach;
            } // for (int i = 0; i < 4; i++)
        } // public void SetReachFlag()

        public bool GetReachFlag( int in_reached_seat )
        {
            return m_is_reached_on_const[ in_reached_seat ];
        }
    }
}
