/*
 * Holds one flag for whether the beginner guide is shown; it defaults to off.
 */
using UnityEngine;

namespace MJM
{
    public struct BeginnerGuideSetting
    {
        public bool is_disp_on;
        
        public BeginnerGuideSetting( bool in_is_disp_on=false)
        {
            this.is_disp_on = in_is_disp_on;
        }
    }
}
