/*
 * Scoring helpers for a mahjong hand, one method per target hand named by the method. Each one
 * takes the held tiles check_pai, plus a value array aligned with check_pai by position that
 * scores how worth keeping each held tile is. A want array indexed by (int)PaiId scores the tiles
 * worth drawing. Each method counts the relevant tiles in a local 34-slot table, so every id must
 * be below 34, and then adds to or overwrites entries in value and want. The caller owns both
 * arrays, and value must be at least as long as check_pai.
 */
using System.Linq;

namespace Selnolix.Mahjong{
	/// <summary>
	/// 役の手助け用ナビ
	/// </summary>
	public class YakuNavi{
		/// <summary>
		/// 国士無双の手助け
		/// </summary>
		/// <param name="check_pai">負担が設定されている牌リスト</param>
		/// <param name="value">losscalc値</param>
		/// <param name="want">欲しい牌の価値</param>
		public static void kokusi(Pai[] check_pai, int[] value, int[] want){
			// 国士無双に必要な牌
			PaiId[] kokusi_hai = new PaiId[]{PaiId.MANZU_1, PaiId.MANZU_9,
				PaiId.PINZU_1, PaiId.PINZU_9,
				PaiId.SOZU_1, PaiId.SOZU_9,
				PaiId.TON, PaiId.NAN, PaiId.SHAH, PaiId.PE, 
				PaiId.HAKU, PaiId.HATU, PaiId.CYUN};
			
			// 牌のカウント
			var pai_cnt = Enumerable.Repeat(0, 34).ToArray();
			// same_flag records that a pair has been counted, so only the first duplicate earns
			// the pair bonus.
			bool same_flag = false;
			for(int i = 0; i < check_pai.Length; ++i){
				// 上記の13牌あるならvalueとwantに値を入れていく
				if(kokusi_hai.Contains (check_pai [i].mPaiId)) {
					int id = (int)check_pai [i].mPaiId;
					if (pai_cnt [id] == 0) {
						// 必要な牌が1枚目
						pai_cnt [id]++;
						// The first copy of each listed tile scores 100, the first duplicate of
						// any of them scores 50, and further copies score nothing.
						value [i] += 100;
					} else if (pai_cnt [id] == 1 && !same_flag) {
						// 必要な牌が2枚目(雀頭)
						pai_cnt [id]++;
						same_flag = true;
						value [i] += 50;
					}
				}
			}

			for (int i = 0; i < kokusi_hai.Length; ++i) {
				int id = (int)kokusi_hai [i];
				// Until a pair exists, every listed tile is wanted, held or not; after that only
				// the missing ones are. Example: all thirteen held once with no pair gives +100 in
				// want to each of the thirteen.
				if (pai_cnt [id] == 0 || !same_flag) {
					// 必要な牌
					want [id] += 100;
				}
			}

			return;
		}

		/// <summary>
		/// 九蓮宝燈の手助け
		/// </summary>
		/// <param name="check_pai">負担が設定されている牌リスト</param>
		/// <param name="value">losscalc値</param>
		/// <param name="want">欲しい牌の価値</param>
		/// <param name="type">何の種類か(0:無、1:manzu,2:pinzu,3:sozu)</param>
		public static void churen(Pai[] check_pai, int[] value, int[] want, int type){
			// 九蓮宝燈必要な牌はtypeによって分かれる
			PaiId[] churen = new PaiId[2];
			// Any type other than 1, 2 or 3 returns with both arrays untouched.
			if (type == 1) {
				churen [0] = PaiId.MANZU_1;
				churen [1] = PaiId.MANZU_9;
			} else if (type == 2) {
				churen [0] = PaiId.PINZU_1;
				churen [1] = PaiId.PINZU_9;
			} else if (type == 3) {
				churen [0] = PaiId.SOZU_1;
				churen [1] = PaiId.SOZU_9;
			} else {
				// そもそも関係ない
				return;
			}

			// 牌のカウント
			var pai_cnt = Enumerable.Repeat(0, 34).ToArray();
			bool same_flag = false;
			for(int i = 0; i < check_pai.Length; ++i){
				// 上記9牌あるならvalueとwantに値を入れていく
				if ((int)churen [0] <= (int)check_pai [i].mPaiId && (int)check_pai [i].mPaiId <= (int)churen [1]) {
					int id = (int)check_pai [i].mPaiId;
					// The first copy of each tile in the range scores 100. The two end tiles score
					// up to three copies, plus a fourth if no pair has been taken yet. A middle
					// tile scores a second copy only when that copy becomes the pair.
					if (pai_cnt [id] == 0) {
						// 必要な牌が1枚目
						pai_cnt [id]++;
						value [i] += 100;
					
					}else if(churen [0] == check_pai [i].mPaiId || churen [1] == check_pai [i].mPaiId){
						// 1・9牌
						if (pai_cnt [id] < 3) {
							// 必要な牌がもう1枚
							pai_cnt [id]++;
							value [i] += 100;
						} else if (pai_cnt [id] == 3 && !same_flag) {
							pai_cnt [id]++;
							same_flag = true;
							value [i] += 100;
						}
					} else if (pai_cnt [id] == 1 && !same_flag) {
						// 必要な牌が2枚目
						pai_cnt [id]++;
						same_flag = true;
						value [i] += 100;
					}
				}
			}

			// Before a pair exists all nine tiles are wanted; after that, only missing tiles and
			// end tiles held fewer than three times are.
			for (int i = 0; i < 9; ++i) {
				int id = (int)churen [0] + i;
				if (pai_cnt [id] == 0 || !same_flag) {
					// 必要な牌
					want [id] += 100;
				} else if (i == 0 || i == 8) {
					if (pai_cnt [id] < 3) {
						want [id] += 100;
					}else if(pai_cnt [id] == 3 && !same_flag){
						want [id] += 100;
					}
				}
			}

			return;
		}

		/// <summary>
		/// 清老頭の手助け
		/// </summary>
		/// <param name="check_pai">負担が設定されている牌リスト</param>
		/// <param name="value">losscalc値</param>
		/// <param name="want">欲しい牌の価値</param>
		public static void chinroutou(Pai[] check_pai, int[] value, int[] want){
			// 清老頭必要な牌
			PaiId[] routou = new PaiId[]{PaiId.MANZU_1, PaiId.MANZU_9,
				PaiId.PINZU_1, PaiId.PINZU_9,
				PaiId.SOZU_1, PaiId.SOZU_9};
			
			// 牌のカウント
			var pai_cnt = Enumerable.Repeat(0, 34).ToArray();
			for(int i = 0; i < check_pai.Length; ++i){
				if(routou.Contains (check_pai [i].mPaiId)) {
					int id = (int)check_pai [i].mPaiId;
					pai_cnt [id]++;
				}
			}

			// 欲しい牌計算
			int checker = 0;
			// want is overwritten here, not added to: each of the six ids gets 50, or 0 when it is
			// already held three or more times.
			for (int i = 0; i < 6; ++i) {
				int id = (int)routou [i];
				if (pai_cnt [id] != 0) {
					++checker;
				}
				want [id] = 50;
				if (3 <= pai_cnt [id]) {
					want [id] = 0;
				}
			}
				
			// Each held copy adds 10 times its tile's count. Two copies of one id each get +20 and
			// that id's want becomes 50; a single copy gets +10 and want 20. A tile held four
			// times scores nothing.
			for (int i = 0; i < check_pai.Length; ++i) {
				if(routou.Contains (check_pai [i].mPaiId)) {
					int id = (int)check_pai [i].mPaiId;
					if (pai_cnt [id] <= 3) {
						value [i] += 10 * pai_cnt [id];
						if (pai_cnt [id] == 2) {
							// 欲しい牌
							want [id] = 50;
						} else if (pai_cnt [id] == 1) {
							// 求む牌
							want [id] = 20;
						}
					}
				}
			}
			return;
		}

		/// <summary>
		/// 大四喜の手助け
		/// </summary>
		/// <param name="check_pai">負担が設定されている牌リスト</param>
		/// <param name="value">losscalc値</param>
		/// <param name="want">欲しい牌の価値</param>
		public static void daisushi(Pai[] check_pai, int[] value, int[] want){
			// 大四喜必要な牌
			PaiId[] dai = new PaiId[]{PaiId.TON, PaiId.NAN, PaiId.SHAH, PaiId.PE};
			
			// 牌のカウント
			var pai_cnt = Enumerable.Repeat(0, 34).ToArray();
			bool same_flag = false;
			for(int i = 0; i < check_pai.Length; ++i){
				if(dai.Contains (check_pai [i].mPaiId)) {
					int id = (int)check_pai [i].mPaiId;
					// Wind tiles have their value set to 100, not added to. All tiles are counted,
					// because the pair search below needs counts for non-wind tiles too.
					value [i] = 100;
					pai_cnt [id]++;
				} else {
					pai_cnt [(int)check_pai [i].mPaiId]++;
				}
			}

			// 欲しい牌計算
			PaiId rain_bow = PaiId.BLANK_ID;
			for (int i = 0; i < dai.Length; ++i) {
				int id = (int)dai [i];
				if (pai_cnt [id] < 3) {
					// 足りなければwant
					want [id] += 100;
				}
			}
			// rain_bow is the first non-wind tile seen with a count of two or more.
			for (int i = 0; i < check_pai.Length; ++i) {
				int id = (int)check_pai [i].mPaiId;
				if(!dai.Contains (check_pai [i].mPaiId)) {
					// dai以外
					if (2 <= pai_cnt [id] && !same_flag) {
						// 2枚以上あり
						rain_bow = check_pai [i].mPaiId;
						same_flag = true;
					}
				}
			}
			// If a pair was found, at most two copies of it get value 100. Otherwise every
			// non-wind tile gets value 10 and +50 in want for its id. Other non-wind tiles keep
			// their incoming value.
			int countdown = 0;
			for (int i = 0; i < check_pai.Length; ++i) {
				int id = (int)check_pai [i].mPaiId;
				if (!dai.Contains (check_pai [i].mPaiId)) {
					// dai以外
					if (same_flag) {
						// rain_bowが存在する
						if (rain_bow == check_pai [i].mPaiId && countdown < 2) {
							value [i] = 100;
							++countdown;
						}
					} else {
						// rain_bowが存在しない
						value [i] = 10;
						want [id] += 50;
					}
				}
			}

			return;
		}

		/// <summary>
		/// 大三元の手助け
		/// </summary>
		/// <param name="check_pai">負担が設定されている牌リスト</param>
		/// <param name="value">losscalc値</param>
		/// <param name="want">欲しい牌の価値</param>
		public static void daisangen(Pai[] check_pai, int[] value, int[] want){
			// 大三元必要な牌
			PaiId[] dai = new PaiId[]{PaiId.HAKU, PaiId.HATU, PaiId.CYUN};
			
			// 牌のカウント
			var pai_cnt = Enumerable.Repeat(0, 34).ToArray();
			for(int i = 0; i < check_pai.Length; ++i){
				if(dai.Contains (check_pai [i].mPaiId)) {
					int id = (int)check_pai [i].mPaiId;
					// Every copy of a listed tile has its value set to 100; other tiles are left
					// as they are.
					value [i] = 100;
					pai_cnt [id]++;
				}
			}

			// 欲しい牌計算
			for (int i = 0; i < dai.Length; ++i) {
				int id = (int)dai [i];
				// Each listed tile held fewer than three times gets +100 in want.
				if (pai_cnt [id] < 3) {
					want [id] += 100;
				}
			}
		}
			
		/// <summary>
		/// 字一色の手助け(乱暴な実装です)
		/// </summary>
		/// <param name="check_pai">負担が設定されている牌リスト</param>
		/// <param name="value">losscalc値</param>
		/// <param name="want">欲しい牌の価値</param>
		public static void tsuiso(Pai[] check_pai, int[] value, int[] want){
			// 字一色必要な牌
			PaiId[] tue = new PaiId[]{PaiId.TON, PaiId.NAN, PaiId.SHAH, PaiId.PE,
				PaiId.HAKU, PaiId.HATU, PaiId.CYUN};
			
			// 牌のカウント
			var pai_cnt = Enumerable.Repeat(0, 34).ToArray();
			for(int i = 0; i < check_pai.Length; ++i){
				if(tue.Contains (check_pai [i].mPaiId)) {
					int id = (int)check_pai [i].mPaiId;
					// Only the first three copies of each listed tile score 100; a fourth copy
					// adds nothing.
					if (pai_cnt [id] < 3) {
						pai_cnt [id]++;
						value [i] += 100;
					}
				}
			}

			// 欲しい牌計算
			for (int i = 0; i < tue.Length; ++i) {
				int id = (int)tue [i];
				if (pai_cnt [id] < 3) {
					want [id] += 100;
				}
			}
		}
			
		/// <summary>
		/// 緑一色の手助け
		/// </summary>
		/// <param name="check_pai">負担が設定されている牌リスト</param>
		/// <param name="value">losscalc値</param>
		/// <param name="want">欲しい牌の価値</param>
		public static void ryuiso(Pai[] check_pai, int[] value, int[] want){
			// 緑一色必要な牌
			PaiId[] ryu = new PaiId[]{PaiId.SOZU_2, PaiId.SOZU_3, PaiId.SOZU_4, PaiId.SOZU_6, PaiId.SOZU_8,
				PaiId.HATU};

			// 牌のカウント
			var pai_cnt = Enumerable.Repeat(0, 34).ToArray();
			for(int i = 0; i < check_pai.Length; ++i){
				if(ryu.Contains (check_pai [i].mPaiId)) {
					int id = (int)check_pai [i].mPaiId;
					pai_cnt [id]++;
					// Each copy of a listed tile scores 10, and the next loop gives +10 in want to
					// each listed id not held.
					value [i] += 10;
				}
			}

			// 欲しい牌計算
			for (int i = 0; i < ryu.Length; ++i) {
				int id = (int)ryu [i];
				if (pai_cnt [id] == 0) {
					want [id] += 10;
				}
			}

			// 数牌のcheck
			for (int i = 0; i < check_pai.Length; ++i) {
				if (ryu.Contains (check_pai [i].mPaiId)) {
					int id = (int)check_pai [i].mPaiId;
					// A tile held twice adds 20 to each copy and 10 to its want; a tile held three
					// times adds 40. pai_cnt only counts the six listed ids, so a neighbour id
					// outside them always reads zero in the checks below.
					if (pai_cnt [id] == 2) {
						value [i] += 20;
						want [id] += 10;
					} else if (pai_cnt [id] == 3) {
						value [i] += 40;
					}
					if (pai_cnt [id] != 0) {
						// The SOZU_4 and SOZU_2 bounds rely on the order of the green sou
						// ids in PaiId; id + 1 and id - 1 index pai_cnt directly, so they must
						// stay within 0..33.
						if(check_pai [i].mPaiId < PaiId.SOZU_4){
							// 順子関係
							if (pai_cnt [id + 1] != 0) {
								// 順子の可能性
								value [i] += 10;
								// When the next id is held, this tile gains 10 and the previous id
								// gains 10 in want while fewer than four are counted; SOZU_2 is
								// excluded as the lowest of the run.
								if (check_pai [i].mPaiId != PaiId.SOZU_2) {
									// 2ソー以外
									if (pai_cnt [id - 1] < 4) {
										want [id - 1] += 10;
									}
								}
							}
						}
						if(PaiId.SOZU_2 < check_pai [i].mPaiId){
							// 順子関係
							if (pai_cnt [id - 1] != 0) {
								// 順子の可能性
								value [i] += 10;
								// Mirror of the check above: when the previous id is held, this
								// tile gains 10 and the next id is wanted, with SOZU_4 excluded as
								// the highest.
								if (check_pai [i].mPaiId != PaiId.SOZU_4) {
									// 4ソー以外
									if (pai_cnt [id + 1] < 4) {
										want [id + 1] += 10;
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
