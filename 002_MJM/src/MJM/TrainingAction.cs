/*
 * One immutable step of a scripted training round: whether it plays automatically, the wind it
 * belongs to, the action kind, and the tile index it moves.
 */
using System;
using UnityEngine;

using AEU = DraveBex;

namespace MJM
{
	namespace TrainingMode
	{
	
		public class TrainingAction
		{
			public readonly bool auto;						//プレイヤー操作
			public readonly NORLATEC.MahjongDefine.Kaze kaze;							//家
			public readonly MJM.TrainingMode.TrainingMode.Action action;//	アクション
			public readonly int pai;							//	動いた牌インデックス
			public readonly int[] naki;

			public TrainingAction(bool auto,NORLATEC.MahjongDefine.Kaze kaze,MJM.TrainingMode.TrainingMode.Action action,int pai,int naki1=0,int naki2=0,int naki3=0)
			{
				this.auto= auto;
				this.kaze= kaze;
				this.action = action;
				this.pai = pai;
				// naki always has four slots. Slot 0 repeats pai, and any call tile left
				// unspecified stays 0.
				naki = new int[4];
				naki[0] = pai;
				naki[1] = naki1;
				naki[2] = naki2;
				naki[3] = naki3;
			}


		};



	} // namespace TrainingMode
} // namespace MJM
