/*
 * Builds 136 tile records, each set to PN_HAKU with aka false, and splits them between the wall
 * and the dead wall. A discard list is created for each of the four seats. Haipai then fills the
 * four starting hands from SpAPI. TehaiDatas and HaipaiDatas stay null until Haipai has run.
 */
using System;
using System.Collections.Generic;
using BribeVex;


namespace MJM
{
	public class PaiManager
	{
		private static int PaiMax = 136;
		
		List<PaiData> pais;
		
		Yamahai yamahaiData;
		
		Wanpai wanpaiData;
		
		Tehai[] tehais;
		Tehai[] h_tehais;
		
		Sutehai[] sutehais;
		
		/// <summary> コンストラクタ </summary>
		public PaiManager()
		{
			Generate();
			
			sutehais = new Sutehai[4];
			for(int i=0; i<sutehais.Length; i++)
				sutehais[i] = new Sutehai();
		}
		
		/// <summary> 牌を生成する。 </summary>
		private void Generate()
		{
			pais = new List<PaiData>(PaiMax);
			
			for(int i=0; i<PaiMax; i++) {
				PaiNum pn = PaiNum.PN_HAKU; bool b = false;
				pais.Add(new PaiData { paiNum = pn, aka = b });
			}
			// The wall takes indices 0 up to 136 minus WanpaiMax, and the dead wall takes the last
			// WanpaiMax tiles, so the two ranges never overlap.
			yamahaiData = new Yamahai( pais.GetRange(0, pais.Count-Wanpai.WanpaiMax) );
			wanpaiData = new Wanpai( pais.GetRange(pais.Count-Wanpai.WanpaiMax, Wanpai.WanpaiMax) );
		}
		
		public void Haipai()
		{
			tehais = new Tehai[4];
			h_tehais = new Tehai[4];
			
			for(int p=0; p<4; p++) {
			    List<PaiData> list = new List<PaiData>(13);
				
				// 他家の牌を隠す
				if(p == SpAPI.GetMyID() || !SpAPI.IsVsNetwork()) {
					
					// glueから配牌を一括処理で取得
			        int[] paiIntArray = new int[13];
			        // Real tiles are fetched only for the local seat or in non-network play. Every
			        // other seat gets 13 PN_HAKU placeholders, which hides its tiles.
			        SpAPI.GetHaipai(p, paiIntArray);
			        for (int i = 0; i < 13; i++) {
						
				        int paiInt = paiIntArray[i];
				        // The low six bits give the PaiNum and bit 0x80 marks aka. For example,
				        // 0x85 decodes to PaiNum value 5 with aka true.
				        PaiNum pn = (PaiNum)(paiInt & 0x3f);
				        bool b = (paiInt & 0x80) == 0x80 ? true : false;
				        list.Add( new PaiData{paiNum=pn, aka=b} );
			        }
				} else {
					
			        PaiData pai; pai = new PaiData{ paiNum=PaiNum.PN_HAKU };
			        for (int i = 0; i < 13; i++) {
				        list.Add(pai);
			        }
				}
				
				tehais[p] = new Tehai(list);
				// Both arrays are built from the same list, but only tehais is sorted afterwards,
				// so HaipaiDatas keeps the dealt order.
				h_tehais[p] = new Tehai(list);
				tehais[p].Sort();
			}
		}
		
		public Yamahai YamahaiData { get { return yamahaiData; } }
		public Wanpai WanpaiData { get { return wanpaiData; } }
		
		public Tehai[] TehaiDatas { get { return tehais; } }
		
		public Tehai[] HaipaiDatas { get { return h_tehais; } }
		
		public Sutehai[] SutehaiDatas { get { return sutehais; } }
		
		public int GetKanUraDora(PaiData[] pd)
		{
			return wanpaiData.GetKanUraDora(pd);
		}
	}
}
