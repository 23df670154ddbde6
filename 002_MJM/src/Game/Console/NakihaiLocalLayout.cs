/*
 * Works out where each tile of a meld sits relative to the meld's origin, which is its
 * bottom-right corner. Tiles are chained right to left along y = 0, each placed by
 * getNextTransParam from the one before it; sideways tiles are turned 90 degrees and take the tile
 * height as their width. The constructor picks the tile count, the closed tiles and the sideways
 * index from the meld type and a NakiDir. calcNakiDir and getNakiDir turn seats into a NakiDir,
 * and getAreaSize gives the space a meld needs.
 */
using UnityEngine;
using MJM;
using NORLATEC;

namespace Game.Console
{
	/// <summary>
	/// 鳴き牌配置クラス.
	/// </summary>
	public class NakihaiLocalLayout
	{
        /// <summary>
        /// Index 0 is the rightmost tile; the array stays null if the constructor gets a type its
        /// switch does not handle.
        /// </summary>
        public TransParam[] m_params;

        /* 鳴きの方向が相対方向で入ってくるので絶対値で欲しい */
        private NakihaiLocalLayout() { } // 使用禁止

		//! 状況によってmp_arrayを作る
        public NakihaiLocalLayout(NakiType in_naki_type, NakiDir in_naki_dir, Vector3 in_paisize)
		{
			switch( in_naki_type)
			{
			case NakiType.ANKAN:
				#region 暗槓
				{
					// Four upright tiles, with the two end tiles flagged closed.
					m_params = new TransParam[4];

					m_params[0] = getNextTransParam( null, in_paisize, true);
					m_params[1] = getNextTransParam( m_params[0], in_paisize);
					m_params[2] = getNextTransParam( m_params[1], in_paisize);
					m_params[3] = getNextTransParam( m_params[2], in_paisize, true);
				}
				#endregion
				break;

			case NakiType.CHI:
			case NakiType.PON:
				#region チー・ポン
				{
					if( in_naki_dir == NakiDir.JI)
					{
						in_naki_dir = NakiDir.KAMI;
					}
					if( in_naki_type == NakiType.CHI)
					{//チーの場合は自分から左のみ
						in_naki_dir = NakiDir.KAMI;
					}

					// NakiDir values also serve as tile indices counted from the right: SHIMO
					// marks the rightmost tile, TOI the middle one and KAMI the leftmost.
					int sw_idx = (int) in_naki_dir;
					bool[] sideways = new bool[ 3];
					sideways[ sw_idx] = true;

					m_params = new TransParam[3];

					m_params[0] = getNextTransParam( null, in_paisize, false , sideways[0]);
					m_params[1] = getNextTransParam( m_params[0], in_paisize, false , sideways[1]);
					m_params[2] = getNextTransParam( m_params[1], in_paisize, false , sideways[2]);
				}
				#endregion
				break;

			case NakiType.MINKAN:
				#region 大明槓
				{
					// With four tiles the directions are remapped: SHIMO stays 0, TOI becomes
					// index 2, and both KAMI and JI end at index 3, because JI first becomes KAMI
					// and the next test turns KAMI into JI.
					if( in_naki_dir == NakiDir.JI)
					{
						in_naki_dir = NakiDir.KAMI;
					}
					if( in_naki_dir == NakiDir.TOI)
					{
						in_naki_dir = NakiDir.KAMI;
					}
					else if( in_naki_dir == NakiDir.KAMI )
					{
						in_naki_dir = NakiDir.JI;
					}
					int sw_idx = (int) in_naki_dir;
					bool[] sideways = new bool[ 4];
					sideways[ sw_idx] = true;

					m_params = new TransParam[4];

					m_params[0] = getNextTransParam( null, in_paisize, false, sideways[0]);
					m_params[1] = getNextTransParam( m_params[0], in_paisize, false, sideways[1]);
					m_params[2] = getNextTransParam( m_params[1], in_paisize, false, sideways[2]);
					m_params[3] = getNextTransParam( m_params[2], in_paisize, false, sideways[3]);
				}
				#endregion
				break;

			case NakiType.KAKAN:
				#region 加槓
				{
					if( in_naki_dir == NakiDir.JI)
					{
						in_naki_dir = NakiDir.KAMI;
					}

					int sw_idx = (int) in_naki_dir;
					bool[] sideways = new bool[ 3];
					sideways[ sw_idx] = true;

					// The fourth tile is built sideways with no predecessor, then moved onto the
					// sideways tile and raised by one tile width, which is its sideways height, so
					// it stacks above; a sideways tile at (-68, 20) puts it at (-68, 60).
					m_params = new TransParam[4];

					m_params[0] = getNextTransParam( null, in_paisize, false, sideways[0]);
					m_params[1] = getNextTransParam( m_params[0], in_paisize, false, sideways[1]);
					m_params[2] = getNextTransParam( m_params[1], in_paisize, false, sideways[2]);
					m_params[3] = getNextTransParam( null, in_paisize, false, true);
					m_params[3].m_position = m_params[ sw_idx].m_position;
					m_params[3].m_position.y += in_paisize.x;
				}
				#endregion
				break;
			}
		}

		//! パラメータを計算する。鳴いてきたほうの風を求める
		public static NakiDir calcNakiDir( MahjongDefine.Kaze naki_kaze, MahjongDefine.Kaze nakare_kaze)
		{
            // An unknown seat gives JI here, which the shift below turns into KAMI. Otherwise the
            // relative seat offsets 1, 2, 3 and 0 map to SHIMO, TOI, KAMI and JI; for example,
            // naki seat 0 and nakare seat 2 give 2, which becomes TOI.
            int naki_seat = DispManager.getKazeSeat( naki_kaze);
            int nakare_seat = DispManager.getKazeSeat( nakare_kaze);
			int dir = 0;
			if( naki_seat == -1 || nakare_seat == -1)
			{
				dir = (int) NakiDir.JI;
			}
			else
			{
				dir = ( nakare_seat +4 -naki_seat) %4;
			}

			dir = ( dir +3) %4;

			return (NakiDir)dir;
		}

		//! パラメータを計算する。鳴いてきたほうの風を求める
        public static NakiDir getNakiDir(int in_nakare_seat)
        {
            // Applies the same shift as calcNakiDir, treating the seat as already relative: 1
            // gives SHIMO, 2 TOI, 3 KAMI and 0 JI.
            int dir = (in_nakare_seat + 3) % 4;
            return (NakiDir)dir;
        }

		//! 面子のサイズを求める
		public static Vector2 getAreaSize( NakiType in_naki_type, Vector3 in_paisize)
		{
			// Upright tiles count in_paisize.x and a sideways tile counts in_paisize.y; KAKAN's
			// height is two widths for the stacked sideways pair. For a 40 by 56 tile, CHI is 136
			// by 56 and KAKAN is 136 by 80. Unlisted types such as MINKAN use the four-tile
			// default.
			Vector2 area = new Vector2( 0, 0);
			switch( in_naki_type)
			{
			case NakiType.CHI:
			case NakiType.PON:
				area.x = (in_paisize.x * 2) + in_paisize.y;
				area.y = in_paisize.y;
				break;
			case NakiType.ANKAN:
				area.x = (in_paisize.x * 4);
				area.y = in_paisize.y;
				break;
			case NakiType.KAKAN:
				area.x = (in_paisize.x * 2) + in_paisize.y;
				area.y = (in_paisize.x * 2);
				break;
			default:
				area.x = (in_paisize.x * 3) + in_paisize.y;
				area.y = in_paisize.y;
				break;
			}
			return area;
		}

        /* x,xy座標系 */
        private TransParam getNextTransParam(TransParam in_prev, Vector3 in_paisize, bool in_is_closed = false, bool in_is_sideways = false)
        {
            // p_pos becomes the bottom-left corner of the previous tile, using swapped sizes when
            // that tile is sideways; the new centre is then half its own size left and up from
            // there. For a 40 by 56 tile, an upright first tile sits at (-20, 28), a sideways
            // second at (-68, 20) and an upright third at (-116, 28).
            Vector3 p_pos;
            if ( in_prev == null)
            {
                p_pos = Vector3.zero;
            }
            else
            {
                p_pos = in_prev.m_position;
                if ( in_prev.m_is_sideways)
                {
                    p_pos.x -= in_paisize.y * 0.5f;
                    p_pos.y -= in_paisize.x * 0.5f;
                }
                else
                {
                    p_pos.x -= in_paisize.x * 0.5f;
                    p_pos.y -= in_paisize.y * 0.5f;
                }
            }

            Vector3 pos = new Vector3(0, 0, 0);
            if( in_is_sideways)
            {
                pos.x = p_pos.x - in_paisize.y * 0.5f;
                pos.y = p_pos.y + in_paisize.x * 0.5f;
            }
            else
            {
                pos.x = p_pos.x - in_paisize.x * 0.5f;
                pos.y = p_pos.y + in_paisize.y * 0.5f;
            }

            Quaternion rot = Quaternion.Euler(0f, 0f, 0f);
            if ( in_is_sideways)
            {
                rot = Quaternion.Euler(0f, 0f, 90f);
            }

            return new TransParam( pos, rot, in_is_closed, in_is_sideways);
        }

        /// <summary>
        /// The declared order fixes the values 0 to 3 that the constructor uses as array indices.
        /// </summary>
        public enum NakiDir
        {SHIMO, TOI, KAMI, JI}

		//! 位置と角度
		public class TransParam
		{
			public Vector3 m_position;
            public Quaternion m_rotation;
            public bool m_is_closed;
            public bool m_is_sideways; // 2Dは横だけでいい

            public TransParam(Vector3 in_position, Quaternion in_rotation, bool in_is_closed = false, bool in_is_sideways = false)
			{
				m_position = in_position;
                m_rotation = in_rotation;
				m_is_closed = in_is_closed;
				m_is_sideways = in_is_sideways;
			}
		}
	}
}
