/*
 * Carries the display text for a high rank mode requirement; the text defaults to null.
 */
using UnityEngine;

namespace MJM
{
    public struct HighRankModeRequirement
    {
        public string disp_str;
        
        public HighRankModeRequirement( string in_str=null )
        {
            this.disp_str = in_str;
        }
    }
}
