/*
 * Builds one meld as a set of Pai2D under its own root object. NakihaiLocalLayout supplies each
 * tile's offset, rotation and closed flag. The constructor spawns a tile for each layout entry,
 * parents it, and copies the number, tsumogiri flag and status from the matching DispPai. m_pai
 * has four slots, so a three-tile meld leaves the last one null, and OnDestroy releases the tiles
 * before the root.
 */
using UnityEngine;
using NORLATEC;
using AEU = DraveBex;

namespace Game.Console
{
	/// <summary>
	/// 2D鳴き牌セットクラス(ベースは3D鳴き牌セットクラス)<br>
	/// 2Dの鳴き牌を作る、並べる、位置や回転計算、削除処理を行う
    /// </summary>
	public class NakiSet2D
	{
        public NORLATEC.NakiType m_naki_type;
        public NakihaiLocalLayout.NakiDir m_naki_dir;
        public Pai2D[] m_pai;
        /// <summary>
        /// Stays -1 until the constructor sets it.
        /// </summary>
        public int m_nakare_seat = -1;

		private GameObject m_root_gobj;	//!< 登録した牌の管理用ルートゲームオブジェクト

        private NakiSet2D() { } // 使用禁止

		/// <summary>
		/// 牌待ち情報、鳴き元の風の値、配牌分の牌情報からインスタンスを作ります。
		/// 鳴いたときに、牌の生成と配置をします。
		/// </summary>
		/// <param name="in_naki_type"></param>
		/// <param name="in_naki_dir"></param>
		/// <param name="in_disp_pai_array"></param>
        public NakiSet2D(NORLATEC.NakiType in_naki_type, NakihaiLocalLayout.NakiDir in_naki_dir, int in_nakare_seat, ObjDisp.DispPai[] in_disp_pai_array)
		{
            // Four slots cover the largest layout; the layout decides how many are filled.
            m_pai = new Pai2D[ 4];

            m_root_gobj = new GameObject( "NAKI_ROOT");

			m_naki_type = in_naki_type;
			m_naki_dir = in_naki_dir;
            m_nakare_seat = in_nakare_seat;

			Vector2 paisize = PaiSpawner2D.getDefaultPaiSize();
            NakihaiLocalLayout nl = new NakihaiLocalLayout( m_naki_type, m_naki_dir, paisize);

            // in_disp_pai_array needs at least as many entries as the layout has (3 or 4), in the
            // same order, where index 0 is the rightmost tile.
            for (int ii = 0; ii < nl.m_params.Length; ii++)
			{
				NakihaiLocalLayout.TransParam tp = nl.m_params[ ii];
                Vector2 pos = new Vector2( tp.m_position.x, tp.m_position.y);
                Pai2D pai = GameConsole.spawnPai2D(MJM.PaiNum.PN_HAKU, pos, 10, AEU.LayoutPivot.MiddleCenter, DraveBex.LayoutBase.BOTTOM_RIGHT);
                // Assigning transform.parent keeps the world position, so the spawned local
                // position is saved first and restored to become the offset under the meld root.
                Vector3 lpos = pai.getGameObject().transform.localPosition; // ローカル座標を忘れないように
                pai.getGameObject().transform.parent = m_root_gobj.transform;
                pai.getGameObject().transform.localPosition = lpos;
				pai.getGameObject().transform.localRotation = tp.m_rotation;
                pai.getGameObject().transform.localScale = Vector3.one;
                MJM.PaiNum pn = in_disp_pai_array[ii].painum;
                // The layout's closed flag is passed straight to changePainum.
                if ( tp.m_is_closed)
				{
					pai.changePainum( pn, true);
				}
				else
				{
					pai.changePainum( pn, false);
				}
                m_pai[ii] = pai;

                /* ツモギリ情報を伝播 */
                if (in_disp_pai_array[ii].IsTsumogiri)
                {
                    m_pai[ii].IsTsumogiri = true;
                }

                /* 牌の状態を伝播させる。表示用 */
                m_pai[ii].Status = in_disp_pai_array[ii].Status;
            }
        }

		/// <summary>
		/// 自信のGameObjectです
		/// </summary>
		public GameObject gameObject
		{
			get{ return m_root_gobj;}
			// Replacing the root here changes which object OnDestroy destroys.
			set{ m_root_gobj = value;}
		}

		/// <summary>
		/// 破棄の処理
		/// </summary>
		public void OnDestroy()
		{
            // Clears all four slots, including the null ones left by a three-tile meld.
            for ( int ii=0; ii<4; ii++)
			{
				if( m_pai[ ii] != null)
				{
					m_pai[ ii].OnDestroy();
				}
				m_pai[ ii] = null;
			}

			if( this.m_root_gobj != null)
			{
				GameObject.Destroy( this.m_root_gobj);
			}
		}
	}
}
