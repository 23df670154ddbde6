/*
 * Holds a font's vertical extents at one size and works out where the ascent and descent fall from
 * where the baseline sits between the highest and lowest points. All values are fixed at
 * construction.
 */
using UnityEngine;

namespace FontRender
{
    public class FontMetrics
    {

        public readonly float FontSize;
        public readonly float Lowest;
        public readonly float Highest;
        public readonly float Ascend;
        public readonly float Descend;
        public readonly float BaseLine;
        private float ascendRatio;
        private float descendRatio;
        private float baseLineRatio;

        public FontMetrics(float fontSize, float inHighest, float inLowest, float inBaseLine)
        {
            FontSize = fontSize;
            // Both ratios divide by inHighest minus inLowest, so equal values give infinite or NaN
            // results; with highest 10, lowest -2 and baseline 0, the ascend ratio is 10/12 and
            // the descend ratio is 2/12.
            ascendRatio = GetAscendRatio(inHighest, inLowest, inBaseLine);
            descendRatio = GetDescendRatio(inHighest, inLowest, inBaseLine);
            baseLineRatio = 1 - inBaseLine / inLowest;
            Highest = inHighest;
            Lowest = inLowest;
            // Ascend scales inLowest by one minus its ratio: with the numbers above, -2 * (1 -
            // 10/12) gives about -0.33.
            Ascend = inLowest - ascendRatio * inLowest;
            Descend = inLowest - descendRatio * inLowest;
            BaseLine = inBaseLine;
        }

        public override string ToString()
        {
            return string.Format("[FontMetrics] fontSize {0}\n[as pixel] Ascend{1} Descend{2} BaseLine{3} Lowest{4}\n[as ratio] Ascend{5} Descend{6} BaseLine{7} Lowest{8}\n"
                , FontSize, Ascend, Descend, BaseLine, Lowest, ascendRatio, descendRatio, baseLineRatio, 0);
        }

        public float GetAscendRatio(float inHighest, float inLowest, float inBaseLine)
        {
            return (inHighest - inBaseLine) / (inHighest - inLowest);
        }

        public float GetDescendRatio(float inHighest, float inLowest, float inBaseLine)
        {
            return (inBaseLine - inLowest) / (inHighest - inLowest);
        }
    }

}
