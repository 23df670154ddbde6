/*
 * Adds poker requests and replies to the shared CasinoAPI. Each request builds an int array
 * holding the command, a fresh request key and its arguments, sends it through
 * SpCasino.spwSendGameData, then clears cached replies so an old deal or result cannot be read as
 * new. Incoming frames reach execCommand, which gives the base class the first chance and then
 * sends the five poker commands to parsers. Each parser reads fixed int offsets and, outside
 * recovery, drops a frame whose key differs from the last request. It then stores a snapshot that
 * callers poll with the Get methods and discard with the Delete methods.
 */
using System.Collections.Generic;
using UnityEngine;


using MJM.Casino;

namespace BribeVex {
	public class PokerAPI : CasinoAPI {

		//--------定数定義-------- 
		public const int POK_MASK_SPADES	= 0x00;	// スペード
		/// <summary>
		/// Each mask equals the suit's enum value shifted left by POKER_SHIFT_SUIT; for example,
		/// HEARTS is 1, and 1&lt;&lt;4 gives 0x10.
		/// </summary>
		public const int POK_MASK_HEARTS	= 0x10;	// ハート
		public const int POK_MASK_DIAMONDS	= 0x20;	// ダイヤ
		public const int POK_MASK_CLUBS		= 0x30;	// クラブ

		//--------区切定数定義-------- 
		protected const int POKER_SHIFT_SUIT = 4; //シンボルスシートのシフト数

		//--------変数定義-------- 
		protected spPokerOdds			sp_PokerOdds;//配当表
		/// <summary>
		/// Each of these snapshots is null until its reply arrives, and again after a request or a
		/// Delete method clears it.
		/// </summary>
		protected spPokerMainGameDeal	sp_PokerMainDeal;
		protected spPokerMainGameResult	sp_PokerMainResult;
		protected spPokerDoubleGameDeal	sp_PokerDoubleDeal;
		protected spPokerDoubleGameResult	sp_PokerDoubleResult;

		//--------コード定義-------- 
		public PokerAPI(bool debug_, string ms_name, int port, uint user_id, int id, bool recovery, uint dist_key, uint room_key, uint week_key, uint boot_id , CasinoGame game_id )
		:base( debug_ , ms_name , port , user_id , id , recovery , dist_key , room_key , week_key , boot_id , game_id )
		{
		}

		/* ---------------------------------------------- */
		/* Suit,Symbol作成&変更処理                       */
		/* ---------------------------------------------- */

		public static int GetPokerSuitSymbol( PokerSuit suit , PokerSymbol sym )
			{ return (((int)suit << POKER_SHIFT_SUIT) + ((int)sym)); }

		/// <summary>
		/// A card is packed as suit&lt;&lt;4 plus symbol. HEARTS (1) with ACE (13) packs to
		/// 16+13=29. Unpacking gives (29&gt;&gt;4)&amp;0x0f=1 for the suit and 29&amp;0x0f=13 for
		/// the symbol.
		/// </summary>
		public static PokerSuit GetPokerSuit( int num )
			{ return (PokerSuit)((num >> POKER_SHIFT_SUIT) & 0x0f); }

		public static PokerSymbol GetPokerSymbol( int num )
			{ return (PokerSymbol)(num & 0x0f); }	

		/* ---------------------------------------------- */
		/* ゲーム選択                                     */
		/* ---------------------------------------------- */

		// ☆通常ゲームでのＢＥＴを行う
		public void sendActionBet( int bet ) {
			// This method is not marked override, so it runs only when called through a
			// PokerAPI-typed reference. The odds table is not cleared here.
			base.sendActionBet( bet );
			DeleteSpPokerMainDeal();
			DeleteSpPokerMainResult();
			DeleteSpPokerDoubleDeal();
			DeleteSpPokerDoubleResult();
		}
	
		// ☆スロットでダブルアップゲームを行わない選択
		public override void sendSelectDoubleUP( int idx ) {
			// Only the double-game deal is cleared; main-game snapshots stay readable.
			base.sendSelectDoubleUP( idx );
			DeleteSpPokerDoubleDeal();
		}

		// ☆ダブルゲームでのＢＥＴを行う
		public void sendActionDoubleBet( int bet ) {
			int[]	data = new int[3];

			// The new key is stored in requestKey, and the parsers compare each reply against it,
			// so a reply to an earlier request is dropped.
			requestKey = makeRequestKey();

			data[0] = ( int ) SpCasino.casinoCmd.ACT_DBLE_BET;
			data[1] = requestKey;
			data[2] = bet;
			// The byte length 12 is three ints of 4 bytes each.
			SpCasino.spwSendGameData( data , 12 , true );

			DeleteSpPokerMainDeal();
			DeleteSpPokerMainResult();
			DeleteSpPokerDoubleDeal();
			DeleteSpPokerDoubleResult();
			DeleteSpCollectResult();
		}

		// ☆カードＨｏｌｄの配列を送信してＧＯ
		public void sendActionHold( bool[] hold ) {
			// Eight ints give 32 bytes. Indexes 2 to 6 hold one hold flag per card, 1 for held and
			// 0 for not, and index 7 stays 0. The hold array must have at least five entries.
			int[]	data = new int[8];

			requestKey = makeRequestKey();

			data[0] = ( int ) SpCasino.casinoCmd.ACT_HOLD;
			data[1] = requestKey;
			for( int i = 0 ; i < 5 ; i ++ )
				data[2 + i] = ( hold[i] )? 1: 0;

			SpCasino.spwSendGameData( data , 32 , true );

			DeleteSpPokerMainDeal();
			DeleteSpPokerMainResult();
			DeleteSpPokerDoubleDeal();
			DeleteSpPokerDoubleResult();
			DeleteSpCollectResult();
		}

		// ☆ポーカー配当表受信
		protected void RecvConfigPokerOdds( int[] data , int nb_data ) {

			// Layout: index 2 holds the main-game count, index 3 holds the double-game count, and
			// then (hand, odds) pairs follow from index 4. With counts 2 and 1, the main pairs sit
			// at 4–5 and 6–7 and the double pair at 8–9. No request key is checked for this frame.
			int nb_main  = data[2];
			int nb_dbl = data[3];
			int p = 4;
			List<PokerHandOdds>	main	= new List<PokerHandOdds>();
			List<PokerHandOdds>	dbl	= new List<PokerHandOdds>();

			for( int i = 0 ; i < nb_main ; i ++ ) {
				// C# evaluates arguments left to right, so the first p++ reads the hand and the
				// second reads its odds.
				PokerHandOdds	odds = new PokerHandOdds( ( PokerHandName )data[p++] , data[p++] );
				main.Add( odds );
			}
			for( int i = 0 ; i < nb_dbl ; i ++ ) {
				PokerHandOdds	odds = new PokerHandOdds( ( PokerHandName )data[p++] , data[p++] );
				dbl.Add( odds );
			}

			sp_PokerOdds = new spPokerOdds( main , dbl );
		}

		// ☆ポーカー通常ゲーム配役受信
		protected void RecvPokerMainGameDeal( int[] data , int nb_data ) {

			// Layout: key at 1, then gold, main chip, second chip, level and hand at 2 to 6. Five
			// cards follow at 7 to 11 and five piece flags at 12 to 16.
			int		key		= data[1];
			int		gold	= data[2];
			int		mchip	= data[3];
			int		cchip	= data[4];
			int		lv		= data[5];
			int		hand	= data[6];
			int		p		= 7;
			List<int>	symbols		= new List<int>();
			List<bool>	pieces		= new List<bool>();

			// リクエストキー確認
			if( !IsRecovery() ) {
				if( key != getRequestKey() ) {
					return;
				}
			}
			// Reached for every frame that is accepted, whether or not the key check was skipped.
			ClrRecovery();

			for( int i = 0 ; i < 5 ; i ++ ) {
				int	sym = data[p ++];
				symbols.Add( sym );
			}
			for( int i = 0 ; i < 5 ; i ++ ) {
				int	condF = data[p ++];
				// Only the value 1 counts as true; any other value is stored as false.
				pieces.Add( condF == 1 );
			}

			sp_PokerMainDeal = new spPokerMainGameDeal( gold , mchip , cchip , lv , ( PokerHandName )hand , symbols , pieces );
		}

		// ☆ポーカー通常ゲーム結果受信
		protected void RecvPokerMainGameResult( int[] data , int nb_data ) {

			int		key		= data[1] ;
			int		gold	= data[2] ;
			int		mchip	= data[3] ;
			int		cchip	= data[4] ;
			int		lv		= data[5] ;
			bool	jp		= ( data[6] == 1 );
			int		win		= data[7] ;
			// Index 8 is not read. The hand sits at 11, so cards occupy 12 to 16 and flags 17 to
			// 21, and the frame needs at least 22 ints.
			int		next_win = data[9] ;
			int		next_mode = data[10] ;
			int		hand	= data[11] ;
			int		p		= 12 ;
			List<int>	symbols		= new List<int>();
			List<bool>	pieces		= new List<bool>();

			// リクエストキー確認
			if( !IsRecovery() ) {
				if( key != getRequestKey() ) {
					return;
				}
			}
			ClrRecovery();

			for( int i = 0 ; i < 5 ; i ++ ) {
				int	sym = data[p ++];
				symbols.Add( sym );
			}
			for( int i = 0 ; i < 5 ; i ++ ) {
				int	condF = data[p ++];
				pieces.Add( condF == 1 );
			}

			sp_PokerMainResult = new spPokerMainGameResult( gold , mchip , cchip , lv , jp , win , next_win , ( PokerMode )next_mode , ( PokerHandName )hand , symbols , pieces );
		}

		// ☆ポーカーダブルゲーム配役受信
		protected void RecvPokerDoubleGameDeal( int[] data , int nb_data ) {

			int		key		= data[1];
			int		gold	= data[2];
			int		mchip	= data[3];
			int		cchip	= data[4];
			int		lv		= data[5];
			// The double deal carries one dealer card and no hand, so its frame has no card or
			// flag lists and ends at index 10.
			int		dsym	= data[6];
			int		cnt		= data[7];
			int		win		= data[8];
			int		orig	= data[9];
			int		next	= data[10];

			// リクエストキー確認
			if( !IsRecovery() ) {
				if( key != getRequestKey() ) {
					return;
				}
			}
			ClrRecovery();

			sp_PokerDoubleDeal = new spPokerDoubleGameDeal( gold , mchip , cchip , lv , dsym , cnt , win , orig , next );
		}

		// ☆ポーカーダブルゲーム結果受信
		protected void RecvPokerDoubleGameResult( int[] data , int nb_data ) {

			int		key		= data[1];
			int		gold	= data[2];
			int		mchip	= data[3];
			int		cchip	= data[4];
			int		lv		= data[5];
			int		res		= data[6];
			bool	jp		= ( data[7] == 1 );
			int		cnt		= data[8];
			int		dsym	= data[9];
			int		psym	= data[10];
			int		idx		= data[11];

			int		bet		= data[12];
			// Index 13 is the bonus and 14 is the win, even though the win is read first.
			int		win		= data[14];
			int		bonus	= data[13];
			int		orig	= data[15];
			int		next	= data[16];
			int		nextMd	= data[17];
			int		hand	= data[18];
			// Cards occupy 19 to 23 and flags 24 to 28, so the frame needs at least 29 ints.
			int		p		= 19;
			List<int>	symbols		= new List<int>();
			List<bool>	pieces		= new List<bool>();

			// リクエストキー確認
			if( !IsRecovery() ) {
				if( key != getRequestKey() ) {
					return;
				}
			}
			ClrRecovery();

			for( int i = 0 ; i < 5 ; i ++ ) {
				int	sym = data[p ++];
				symbols.Add( sym );
			}
			for( int i = 0 ; i < 5 ; i ++ ) {
				int	condF = data[p ++];
				pieces.Add( condF == 1 );
			}



			sp_PokerDoubleResult = new spPokerDoubleGameResult( gold , mchip , cchip , lv , ( VsResult )res , jp , cnt , dsym , psym , ( DealPosition )idx , bet , win , bonus , orig , next , ( PokerMode )nextMd , ( PokerHandName )hand , symbols , pieces );
		}

		// ☆一つコマンドを実行( FW 基底クラスから呼ばれる )
		public override bool execCommand( int[] data , int nb_data ) {

			// The base class handles its commands first; a true result means the frame was
			// consumed, and the poker cases are skipped.
			if( base.execCommand( data , nb_data ) )
				return true;

			SpCasino.casinoCmd cmd = ( SpCasino.casinoCmd ) ( data[0] );

			switch( cmd ) {
				case SpCasino.casinoCmd.POK_ODDS:
					RecvConfigPokerOdds( data , nb_data );
					return true;

				case SpCasino.casinoCmd.POK_MAIN_DEAL:
					RecvPokerMainGameDeal( data , nb_data );
					return true;

				case SpCasino.casinoCmd.POK_MAIN_RSLT:
					RecvPokerMainGameResult( data , nb_data );
					return true;

				case SpCasino.casinoCmd.POK_DBLE_DEAL:
					RecvPokerDoubleGameDeal( data , nb_data );
					return true;

				case SpCasino.casinoCmd.POK_DBLE_RSLT:
					RecvPokerDoubleGameResult( data , nb_data );
					return true;

			}

			// False tells the caller that neither the base class nor this class recognised the
			// command.
			return false;
		}

		// -------- //
		// ポーカー //
		// -------- //
		// ☆ポーカー配当表を取得
		public spPokerOdds GetSpPokerOdds() { return sp_PokerOdds ; }

		// ☆ポーカー通常ゲーム配役を取得
		public spPokerMainGameDeal GetSpPokerMainDeal() { return sp_PokerMainDeal ; }

		// ☆ポーカー通常ゲーム結果を取得
		public spPokerMainGameResult GetSpPokerMainResult() { return sp_PokerMainResult ; }

		// ☆ポーカーダブルゲーム配役を取得
		public spPokerDoubleGameDeal GetSpPokerDoubleDeal() { return sp_PokerDoubleDeal ; }

		// ☆ポーカーダブルゲーム結果を取得
		public spPokerDoubleGameResult GetSpPokerDoubleResult() { return sp_PokerDoubleResult ; }


		/// <summary>
		/// The odds table is cleared only here and when the casino is exited; the action methods
		/// leave it in place.
		/// </summary>
		public void DeleteSpPokerOdds() { sp_PokerOdds = null ; }
		public void DeleteSpPokerMainDeal() { sp_PokerMainDeal = null ; }
		public void DeleteSpPokerMainResult() { sp_PokerMainResult = null ; }
		public void DeleteSpPokerDoubleDeal() { sp_PokerDoubleDeal = null ; }
		public void DeleteSpPokerDoubleResult() { sp_PokerDoubleResult = null ; }

		/// <summary>
		/// The base responses are cleared first, then all five poker snapshots, including the odds
		/// table.
		/// </summary>
		public override void DeleteAllSpResponseOnExitCasino() {
			base.DeleteAllSpResponseOnExitCasino();
			DeleteSpPokerOdds();
			DeleteSpPokerMainDeal();
			DeleteSpPokerMainResult();
			DeleteSpPokerDoubleDeal();
			DeleteSpPokerDoubleResult();
		}

		/* ---------------------------------------------- */
		/* 受信データ                                     */
		/* ---------------------------------------------- */

		// 役ごとの配当
		public class PokerHandOdds {
			public PokerHandName	hand;
			public int				odds;

			public PokerHandOdds( PokerHandName h , int o ) {
				hand = h;
				odds = o;
			}
		}

		// 配当表
		public class spPokerOdds {
			/// <summary>
			/// The lists are kept as passed in, not copied.
			/// </summary>
			public List<PokerHandOdds>	oddsMain;	// 通常ゲーム
			public List<PokerHandOdds>	oddsDouble;	// ダブルゲーム

			public spPokerOdds( List<PokerHandOdds> m , List<PokerHandOdds> d ) {
				oddsMain = m;
				oddsDouble = d;
			}
		}

		// 通常ゲーム配役
		public class spPokerMainGameDeal {
			public readonly int				gold;
			public readonly int				mjchip;
			public readonly int				cchip;
			public readonly int				level;
			public readonly PokerHandName	hand;
			public readonly List<int>		cards;
			public readonly List<bool>		pieces;

			public spPokerMainGameDeal( int g , int m , int c , int l , PokerHandName h , List<int> sym , List<bool> pic ) {
				gold = g;
				mjchip = m;
				cchip = c;
				level = l;
				hand = h;
				// The card and flag lists are copied into new lists, so the snapshot does not
				// share the parser's list objects.
				cards = new List<int>( sym );
				pieces = new List<bool>( pic );
			}
		}

		// 通常ゲーム結果
		public class spPokerMainGameResult {
			public readonly int				gold;
			public readonly int				mjchip;
			public readonly int				cchip;
			public readonly int				level;
			public readonly bool			jackpot;
			public readonly int				win;
			public readonly int				next_win;
			public readonly PokerMode		next_mode;
			public readonly PokerHandName	hand;
			public readonly List<int>		cards;
			public readonly List<bool>		pieces;

			public spPokerMainGameResult( int g , int m , int c , int l , bool j , int w , int nw , PokerMode n , PokerHandName h , List<int> sym , List<bool> pic ) {
				gold = g;
				mjchip = m;
				cchip = c;
				level = l;
				jackpot = j;
				win = w;
				next_win = nw;
				next_mode = n;
				hand = h;
				cards = new List<int>( sym );
				pieces = new List<bool>( pic );
			}
		}

		// ダブルゲーム配役
		public class spPokerDoubleGameDeal {
			public readonly int		gold;
			public readonly int		mjchip;
			public readonly int		cchip;
			public readonly int		level;
			public readonly int		symbol;
			public readonly int		dup_count;
			public readonly int		win;
			public readonly int		orig_win;
			public readonly int		next_win;

			public spPokerDoubleGameDeal( int g , int m , int c , int l , int ds , int dc , int w , int ow , int nw ) {
				gold = g;
				mjchip = m;
				cchip = c;
				level = l;
				symbol = ds;
				dup_count = dc;
				win = w;
				orig_win = ow;
				next_win = nw;
			}
		}

		// ダブルゲーム結果
		public class spPokerDoubleGameResult {
			public readonly int				gold;
			public readonly int				mjchip;
			public readonly int				cchip;
			public readonly int				level;
			public readonly VsResult		result;
			public readonly bool			jackpot;
			public readonly int				dup_count;
			public readonly int				dealer_sym;
			public readonly int				player_sym;
			public readonly DealPosition	player_idx;
			public readonly int				bet;
			public readonly int				win;
			public readonly int				bonus_win;
			public readonly int				orig_win;
			public readonly int				next_win;
			public readonly PokerMode		next_mode;
			public readonly PokerHandName	hand;
			public readonly List<int>		cards;
			public readonly List<bool>		pieces;

			public spPokerDoubleGameResult( int g , int m , int c , int l , VsResult r , bool j , int dc , int ds , int ps , DealPosition pi , int bet , int w , int bw , int ow , int nw , PokerMode nm , PokerHandName h , List<int> sym , List<bool> pic ) {
				gold = g;
				mjchip = m;
				cchip = c;
				level = l;
				result = r;
				jackpot = j;
				dup_count = dc;
				dealer_sym = ds;
				player_sym = ps;
				player_idx = pi;
				this.bet = bet;
				win = w;
				bonus_win = bw;
				orig_win = ow;
				next_win = nw;
				next_mode = nm;
				hand = h;
				cards = new List<int>( sym );
				pieces = new List<bool>( pic );
			}
		}

		/* ---------------------------------------------- */
		/* 列挙定義                                       */
		/* ---------------------------------------------- */

		// 配置位置
		public enum DealPosition {
			DPOS_1,
			DPOS_2,
			DPOS_3,
			DPOS_4,
			DPOS_5,
			/// <summary>
			/// DPOS_MAX equals 5, the number of positions before it, and works as a count rather
			/// than a position.
			/// </summary>
			DPOS_MAX,
		}

		// 役
		public enum PokerHandName {
			HI_CARD,
			ONE_PAIR,
			TWO_PAIR,
			THREE_OF_A_KIND,
			STRAIGHT,
			FLUSH,
			FULL_HOUSE,
			FOUR_OF_A_KIND,
			STRAIGHT_FLUSH,
			FIVE_OF_A_KIND,
			ROYAL_FLUSH,
			JOKER_ROYAL,
			NATURAL_ROYAL,
		}

		// ゲームモード
		public enum PokerMode {
			/// <summary>
			/// The values are not contiguous: there is no 3, and COLLECT is 5.
			/// </summary>
			NONE	= 0,
			ATTRACT	= 1,
			MAIN	= 2,
			DOUBLE	= 4,
			COLLECT	= 5,
		}

		// スート
		public enum PokerSuit {
			SPADES,
			HEARTS,
			DIAMONDS,
			CLUBS,
			MAX,
		}

		// シンボル
		public enum PokerSymbol {
			NONE,
			CARD_2,
			CARD_3,
			CARD_4,
			CARD_5,
			CARD_6,
			CARD_7,
			CARD_8,
			CARD_9,
			CARD_10,
			JACK,
			QUEEN,
			KING,
			ACE,
			/// <summary>
			/// NONE is 0, CARD_2 to ACE are 1 to 13 and JOKER is 14, so every symbol fits in the 4
			/// bits that GetPokerSymbol masks.
			/// </summary>
			JOKER,
			MAX,
		}
	}

}
