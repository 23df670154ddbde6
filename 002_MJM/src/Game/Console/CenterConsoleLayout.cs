/*
 * Resolves named child objects under a console root once, at construction, so layout code can
 * fetch pivot objects by enum instead of by name. Center pivots are looked up under the names of
 * the CENTER_PIVOT values themselves. Each of four seats is looked up as "SEAT" plus its index,
 * and its pivots as that name plus an underscore and the SEAT_PIVOT value, for example
 * "SEAT2_SCORE". Getters return null for an out-of-range id or seat, or for a seat that was not
 * found.
 */
using UnityEngine;
using DraveBex;
using ObjDisp;

namespace Game.Console
{
	/// <summary>
	/// 中央コンソールのレイアウト
	/// </summary>
	public class CenterConsoleLayout
	{
		/// <summary>
		/// 中央コンソールの基点
		/// </summary>
		public enum CENTER_PIVOT
		{
			CENTER,		// 中央
			REST,		// 残り牌
			REACH_NUM,	// 立直棒
			TSUMI_NUM,	// 積み棒
			MAX
		}

		/// <summary>
		/// 左角コンソールの基点
		/// </summary>
		public enum SEAT_PIVOT
		{
			CURSOR,		// 下段
			KAZE,		// 上段左
			SCORE,		// 上段中
			TENBO,		// 上段右
			MAX
		}

		// 基点オブジェクト
		private GameObject[]	m_center_pivot_gobj;

		private class SeatLayout
		{
			// 基点オブジェクト
			private GameObject[]	m_pivot_gobj;

			private SeatLayout()
			{
			}
			
			public SeatLayout( int in_seat, GameObject in_seat_root_gobj )
			{
				m_pivot_gobj = new GameObject[(int)SEAT_PIVOT.MAX];

				for ( int ii=0; ii<(int)SEAT_PIVOT.MAX; ii++ )
				{
					// ToString on the enum gives the member name, so renaming a SEAT_PIVOT member
					// changes the object name searched for.
					string	pivot_name = "SEAT" + in_seat + "_" + ((SEAT_PIVOT)ii).ToString();
					m_pivot_gobj[ii] = ObjDispUtil.findChild( in_seat_root_gobj, pivot_name );
				}
			}

			public GameObject getPivot( SEAT_PIVOT in_id )
			{
				if ( m_pivot_gobj == null )
				{
					return null;
				}
				return m_pivot_gobj[(int)in_id];
			}
		}

		// 席単位レイアウト
		private SeatLayout[]	m_seat_layout;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		private CenterConsoleLayout()
		{
		}
		
		public CenterConsoleLayout( GameObject in_root_gobj )
		{
			//
			// 中央コンソール
			//
			m_center_pivot_gobj = new GameObject[(int)CENTER_PIVOT.MAX];
			
			for ( int ii=0; ii<(int)CENTER_PIVOT.MAX; ii++ )
			{
				string	pivot_name = ((CENTER_PIVOT)ii).ToString();
				m_center_pivot_gobj[ii] = ObjDispUtil.findChild( in_root_gobj, pivot_name );
			}
			
			//
			// 席単位
			//
			m_seat_layout = new SeatLayout[4];
			
			for ( int ii=0; ii<4; ii++ )
			{
				GameObject	seat_gobj = ObjDispUtil.findChild( in_root_gobj, "SEAT" + ii );
				if ( seat_gobj == null )
				{
					// A missing seat root leaves its slot null, which getSeatPivot reports as
					// null.
					continue;
				}
				m_seat_layout[ii] = new SeatLayout( ii, seat_gobj );
			}
		}

		public GameObject getCenterPivot( CENTER_PIVOT in_id )
		{
			if ( in_id >= CENTER_PIVOT.MAX )
			{
				return null;
			}
			if ( m_center_pivot_gobj == null )
			{
				return null;
			}
			return m_center_pivot_gobj[(int)in_id];
		}

		public GameObject getSeatPivot( int in_seat, SEAT_PIVOT in_id )
		{
			if ( in_seat < 0 || in_seat >= 4 )
			{
				return null;
			}
			if ( in_id >= SEAT_PIVOT.MAX )
			{
				return null;
			}
			if ( m_seat_layout == null || m_seat_layout[in_seat] == null )
			{
				return null;
			}
			return m_seat_layout[in_seat].getPivot( in_id );
		}
	}
}
