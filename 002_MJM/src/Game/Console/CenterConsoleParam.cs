/*
 * Plain state for the center console: the round wind, kyoku, honba, deposit sticks, tiles left,
 * cursor seat, and a score, wind and reach flag for each of four seats. Setters address seats 0 to
 * 3 and silently ignore any other index.
 */
using UnityEngine;
using DraveBex;
using NORLATEC;

namespace Game.Console
{
	/// <summary>
	/// センターコンソールのパラメータ
	/// </summary>
	public class CenterConsoleParam
	{
		public MahjongDefine.Kaze	m_ba_kaze;		//!< 場風
		public int					m_kyoku;		//!< 局数
		public int					m_honba;		//!< 本場
		public SeatParam[]			m_seat;			//!< 座席
		public int					m_reach_num;	//!< 供託棒の数
		public int					m_rest_pai;		//!< 残り牌の数
		public int					m_cursor_seat;	//!< カーソル位置(座席番号)

		public class SeatParam
		{
			public int	m_score;		//!< 得点
			public MahjongDefine.Kaze	m_kaze;		//!< 座席風
			public bool					m_is_reached;	//!< リーチフラグ

			public SeatParam()
			{
				m_score = 0;
				m_kaze = MahjongDefine.Kaze.Ton;
				m_is_reached = false;
			}
		}
		
		public CenterConsoleParam()
		{
			m_ba_kaze = MahjongDefine.Kaze.Ton;
			m_kyoku = 0;
			m_honba = 0;
			m_seat = new SeatParam[4];
			for ( int ii=0; ii<4; ii++ )
			{
				m_seat[ii] = new SeatParam();
			}
			m_reach_num = 0;
			m_rest_pai = 0;

			m_cursor_seat = 0;
		}

		/// <summary>
		/// 新しく局が始まる時の初期化
		/// </summary>
		/// <param name="in_ba_kaze">場風</param>
		/// <param name="in_kyoku">局数</param>
		/// <param name="in_honba">本場</param>
		/// <param name="in_kyotaku">供託棒の数</param>
		public void initKyokuStart( MahjongDefine.Kaze in_ba_kaze, int in_kyoku, int in_honba, int in_kyotaku )
		{
			m_ba_kaze = in_ba_kaze;
			m_kyoku = in_kyoku;
			m_honba = in_honba;
			// The deposit count is overwritten here and then grows through setPlayerReach, so
			// calling this after reaches were applied would discard them.
			m_reach_num = in_kyotaku;
		}

		private SeatParam getSeatParam( int in_seat )
		{
			if ( in_seat < 0 || in_seat >= 4 )
			{
				return null;
			}
			if ( m_seat == null || m_seat[in_seat] == null )
			{
				return null;
			}
			return m_seat[in_seat];
		}

		//! 指定した座席の座席風を設定
		public void setPlayerKaze( int in_seat, MahjongDefine.Kaze in_kaze )
		{
			SeatParam	param = getSeatParam( in_seat );
			if ( param != null )
			{
				param.m_kaze = in_kaze;
			}
		}

		//! 指定した座席のスコアを設定
		public void setPlayerScore( int in_seat, int in_score )
		{
			SeatParam	param = getSeatParam( in_seat );
			if ( param != null )
			{
				param.m_score = in_score;
			}
		}

		//! 指定した座席のリーチ状態を設定
		public void setPlayerReach( int in_seat, bool in_is_reached )
		{
			SeatParam	param = getSeatParam( in_seat );
			if ( param != null )
			{
				param.m_is_reached = in_is_reached;
				if ( in_is_reached )
				{
					// Each call with true adds one stick, even for a seat already marked, and
					// false never takes one away; for example a deposit of 1 followed by one reach
					// gives 2.
					m_reach_num++;
				}
			}
		}

		//! 残り牌の数を設定
		public void setRestPai( int in_num )
		{
			m_rest_pai = in_num;
		}
		public int getRestPai()
		{
			return m_rest_pai;
		}

		//! カーソル位置を移動
		public void moveCursor( int in_seat )
		{
			// The seat is stored without a range check, unlike the seat setters above.
			m_cursor_seat = in_seat;
		}
	}
}
