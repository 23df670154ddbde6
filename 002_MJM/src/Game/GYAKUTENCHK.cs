/*
 * Defines a record of one table state seen by one player: the counters plus the score, seat and
 * wind of players 0 to 3. It also holds a fixed, read-only array of ten such records. Every row
 * has sanma false and my_id 0. Rows 0 and 1 differ only by swapping the seat and wind of players 0
 * and 1. Rows 2 to 9 vary the dealer, counters and scores, with seats and winds 0 to 3.
 */
namespace Game {

public static class GyakutenChk
{
	//-------------------------------------------------------------------------------
	public struct Data
	{
		public bool 	sanma;		// 三麻
		public int 		my_id;		// 自分のプレイヤーＩＤ
		public int 		oya_id;		// 親プレイヤーのＩＤ
		//
		public int  	honba;		// 場(積み棒)
		public int  	kyoutaku;	// 供託(リーチ棒)
		//
		public int  	p0_score;	// プレイヤー０の点数
		public int  	p1_score;	// プレイヤー１の点数
		public int  	p2_score;	// プレイヤー２の点数
		public int  	p3_score;	// プレイヤー３の点数
		//
		public int  	p0_seat;	// プレイヤー０の座席
		public int  	p1_seat;	// プレイヤー１の座席
		public int  	p2_seat;	// プレイヤー２の座席
		public int  	p3_seat;	// プレイヤー３の座席
		//
		public int  	p0_kaze;	// プレイヤー０の風(KAZE)
		public int  	p1_kaze;	// プレイヤー１の風(KAZE)
		public int  	p2_kaze;	// プレイヤー２の風(KAZE)
		public int  	p3_kaze;	// プレイヤー３の風(KAZE)
		/// <summary>
		/// Arguments map to fields only by position, in the order the fields are declared: d6 to d9
		/// are scores, d10 to d13 seats, d14 to d17 winds. Since every argument except d1 is int, a
		/// shifted argument still compiles and lands in the wrong field. For example, row 2 sets
		/// oya_id to 0 and all four scores to 25000.
		/// </summary>
		public Data( bool d1, int d2, int d3, int d4,int d5,int d6,int d7,int d8,int d9,int d10,int d11,int d12,int d13,int d14,int d15,int d16,int d17)
		{
			sanma = d1;
			my_id = d2; 		// 自分のプレイヤーＩＤ
			oya_id = d3;		// 親プレイヤーのＩＤ
			//
			honba = d4;			// 場(積み棒)
			kyoutaku = d5;		// 供託(リーチ棒)
			//
			p0_score = d6;		// プレイヤー０の点数
			p1_score = d7;		// プレイヤー１の点数
			p2_score = d8;		// プレイヤー２の点数
			p3_score = d9;		// プレイヤー３の点数
			//
			p0_seat = d10;		// プレイヤー０の座席
			p1_seat = d11;		// プレイヤー１の座席
			p2_seat = d12;		// プレイヤー２の座席
			p3_seat = d13;		// プレイヤー３の座席
			//
			p0_kaze = d14;		// プレイヤー０の風(KAZE)
			p1_kaze = d15;		// プレイヤー１の風(KAZE)
			p2_kaze = d16;		// プレイヤー２の風(KAZE)
			p3_kaze = d17;		// プレイヤー３の風(KAZE)
		}
	};

	//-------------------------------------------------------------------------------
	public static readonly Data[] chk_tbl=
	{
	new Data(false,0,3,0,0,0,1400,0,1600,0,1,2,3,0,1,2,3),		// 0
	new Data(false,0,3,0,0,0,1400,0,1600,1,0,2,3,1,0,2,3),		// 1
	new Data(false,0,0,0,0,25000,25000,25000,25000,0,1,2,3,0,1,2,3),	// 2
	new Data(false,0,1,0,0,15000,25000,25000,25000,0,1,2,3,0,1,2,3),	// 3
	new Data(false,0,1,0,0,15000,25000,26000,25000,0,1,2,3,0,1,2,3),	// 4
	new Data(false,0,1,1,0,15000,25100,25000,25000,0,1,2,3,0,1,2,3),	// 5
	new Data(false,0,2,0,0,15000,25100,25000,25000,0,1,2,3,0,1,2,3),	// 6
	new Data(false,0,2,0,1,15000,25000,25000,25000,0,1,2,3,0,1,2,3),	// 7
	new Data(false,0,2,0,0,0,25000,25000,25000,0,1,2,3,0,1,2,3),		// 8
	new Data(false,0,2,0,0,0,63000,25000,25000,0,1,2,3,0,1,2,3),		// 9
	};

};
}
