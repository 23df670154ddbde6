/*
 * Provides five shared read-only Color values, two for scores and three for prices, each given as
 * RGBA components with full opacity.
 */
using UnityEngine;

namespace MJM.Design
{
public static class ColorDefines
{
    public static readonly Color ScorePlus = new Color(1.0f, 0.5f, 0.8f, 1.0f);
    public static readonly Color ScoreMinus = new Color(0.0f, 1.0f, 1.0f, 1.0f);
    public static readonly Color PriceBlack = new Color(0.1f, 0.1f, 0.1f, 1.0f);
    public static readonly Color PriceWhite = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    public static readonly Color PriceRed = new Color(1.0f, 0.52f, 0.52f, 1.0f);
}

}//namespace
