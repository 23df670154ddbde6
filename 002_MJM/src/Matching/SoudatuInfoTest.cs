/*
 * Always returns null, so MatchingSequenceManager.start leaves soudatuInfo empty.
 */
using BribeVex;
using MJM.Avatar;
using MJM.Network.Playdata;

namespace Matching
{
    public static class SoudatuInfoTest
    {
        public static SoudatuInfo? GetTestInfo()
        {
            return null;
        }
        
	}
}
