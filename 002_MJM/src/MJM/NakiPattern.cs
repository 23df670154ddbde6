/*
 * Holds four tile slots for one call pattern, each set to PN_NULL on construction.
 */
using UnityEngine;

using NORLATEC;


namespace MJM
{
	public class NakiPattern
	{
		public PaiData[]						pai = new PaiData[]{new PaiData(), new PaiData(), new PaiData(), new PaiData()};

		public NakiPattern()
		{
			for( int i=0; i<4; i++ )
			{
				this.pai[i].paiNum = PaiNum.PN_NULL;
			}
		}
	}
}
