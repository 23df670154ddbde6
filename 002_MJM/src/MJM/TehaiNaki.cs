/*
 * Holds one called meld: its NakiType, a Kaze, four tile slots and an index slot. Sort marks tiles
 * to leave out with PN_JIHAI_MAX so they sort last, then writes the rest back around index.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using NORLATEC;
using MJM;


namespace MJM
{
	public class TehaiNaki
	{
		public NakiType							type;
		public MahjongDefine.Kaze				kaze;
		public PaiData[]						pai = new PaiData[]{new PaiData(), new PaiData(), new PaiData(), new PaiData()};
		public int								index;


		public TehaiNaki()
		{
			this.type = NakiType.NONE;
			this.kaze = MahjongDefine.Kaze.Max;
			this.index = 0;
			for( int i=0; i<4; i++ )
			{
				this.pai[i] = new PaiData();
			}
		}


		public TehaiNaki( TehaiNaki src )
		{
			this.type = src.type;
			this.kaze = src.kaze;
			this.index = src.index;
			for( int i=0; i<4; i++ )
			{
				this.pai[i] = src.pai[i];
			}
		}



		public void Sort()
		{
			PaiData[]	work = new PaiData[4];

			for( int i=0; i<this.pai.Length; i++ )
			{
				work[i] = this.pai[i];
			}

			// An empty fourth slot, as in a three-tile meld, is marked so it sorts past the real
			// tiles.
			if( work[3].paiNum == PaiNum.PN_NULL )
			{
				work[3].paiNum = PaiNum.PN_JIHAI_MAX;
			}

			// maxを末尾へ寄せる
			if( this.type != NakiType.ANKAN )
			{
				work[this.index].paiNum = PaiNum.PN_JIHAI_MAX;
			}

			if( this.type == NakiType.KAKAN )
			{
				work[this.pai.Length-1].paiNum = PaiNum.PN_JIHAI_MAX;
			}

			PaiData.Comparer		comparer = new PaiData.Comparer();
			Array.Sort( work, comparer );

			// For ANKAN the sorted tiles are copied back in order into all four slots.
			if( this.type == NakiType.ANKAN )
			{
				int		j = 1;
				this.pai[0] = work[0];
				for( int i=1; i<this.pai.Length; i++ )
				{
					this.pai[i] = work[j++];
				}
			}
			else
			{
				int		j = 0;
				for( int i=0; i<this.pai.Length; i++ )
				{
					// Slots other than index fill from the sorted front; a three-tile meld with
					// index 1 fills slots 0 and 2, then stops at a marker.
					if( i != this.index && work[j].paiNum != PaiNum.PN_JIHAI_MAX )
					{
						this.pai[i] = work[j++];
					}
				}
			}
		}
	}

}
