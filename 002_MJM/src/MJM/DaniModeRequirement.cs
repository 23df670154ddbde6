/*
 * Carries the display text for a dani mode requirement; the text defaults to null.
 */
using UnityEngine;

namespace MJM
{
    public struct DaniModeRequirement
    {
        public string disp_str;
        
        public DaniModeRequirement( string in_str=null )
        {
            this.disp_str = in_str;
        }
    }
}
