using BribeVex;
using BribeVex.Util;
using Nano.Xml;
using MJM.Avatar;
using MJM.Tile;
using MJM.PlayTop;
using MJM.Wanpai;
using MJM.DoubleUp;
using MJM.Network.Playdata;

namespace Matching
{
    public static class SoudatuInfoTest
    {
        /// <summary>
        /// Returns null, so start() leaves soudatuInfo empty.
        /// </summary>
        public static SoudatuInfo? GetTestInfo()
        {
            return null;
        }
        
	}
}
