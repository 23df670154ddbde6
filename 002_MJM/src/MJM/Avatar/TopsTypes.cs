/*
 * Declares the TopsTypes values NONE, INNER, OUTER and TOPS, numbered 0 to 3.
 */
using UnityEngine;
using MJM.Item.Treasure.TreasureProperty;
using MJM.Item.Treasure.TreasureDisp;
using MJM.BunpuGraph;

namespace MJM.Avatar
{
    public enum TopsTypes
    {
        NONE,
        INNER,
        OUTER,
        TOPS,
    }
}
