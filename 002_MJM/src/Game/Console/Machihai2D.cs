/*
 * Builds and shows a popup for each seat that lists up to nine tiles, optionally with a count
 * under each tile. Each count is computed from the seat 0 player's visible tiles. A thirteen-entry
 * case shows a caption instead of tiles. Machihai2D owns four SeatMachihai, one per seat index 0
 * to 3, and forwards changeMachihai, clear, update and teardown to the chosen seat. Each
 * SeatMachihai creates nine tiles and their labels once in its constructor and reuses them.
 * changeMachihai sizes the background, places captions and tiles, and stores a display time.
 * update counts that time down and hides the window when it reaches zero. Destroy must come last,
 * since it disposes the widgets and destroys the root.
 */
using UnityEngine;
using System.Collections.Generic;
using MJM;
using AEU = DraveBex;

namespace Game.Console
{
	// ==================================================================
	/// <summary>
	/// 2D待ち牌ウィンドウ.
	/// </summary>
	public class SeatMachihai
	{
        /// <summary>
        /// The font sizes also serve as pixel heights when changeMachihai reserves rows for
        /// captions and per-tile labels, so changing one also shifts the layout.
        /// </summary>
        private int rest_font_size = 18;
        private int furiten_font_size = 18;
        private int kokushi_font_size = 32;
        private int restpai_font_size = 16;
        /// <summary>
        /// Compared with the new entry count in changeMachihai to decide whether the background
        /// must be rebuilt; it starts at 0.
        /// </summary>
        private int m_nb_machi;
		private GameObject m_root_gobj;
		/// <summary>
		/// Created in changeMachihai because its size depends on the layout, so it is null until
		/// the first call.
		/// </summary>
		private AEWidget.TexturedRect m_base_window;
		private AEWidget.TextLabel m_text_lt;
		private AEWidget.TextLabel m_text_rt;
		private AEWidget.TextLabel m_text_cc;
        /// <summary>
        /// Nine labels per kind, one for each tile slot, each parented to the tile in that slot so
        /// it moves with it.
        /// </summary>
        private AEWidget.TextLabel[] m_text_rest;
        private AEWidget.TextLabel[] m_text_tsumo;

        private int margin_h = 8;

        private Pai2D[] m_pai;

		/// <summary>
		/// Seconds left before update hides the window; 0 means no countdown is running, so a
		/// window shown with a time of 0 or less stays up until deactivate is called.
		/// </summary>
		private float m_disp_time;

		// ------------------------------------------------------------------
		/// <summary>
		/// Constructor
		/// </summary>
		///構築
		public SeatMachihai( int in_seat)
		{
			m_root_gobj = new GameObject("MachiWindowRoot" + in_seat);
			global::GameConsole.ConnectToLayoutPivot( m_root_gobj, DraveBex.AEScreens.GameConsole,
                DraveBex.LayoutBase.MIDDLE_CENTER, DraveBex.LayoutMode.SAFE_AREA);
			// Forcing unit scale keeps the child offsets that changeMachihai computes in unscaled
			// units.
			if( m_root_gobj.transform.localScale != Vector3.one)
			{
				m_root_gobj.transform.localScale = Vector3.one;
			}
			m_base_window = null;
			m_nb_machi = 0;
			m_disp_time = 0;

            m_pai = new Pai2D[9];

            m_text_rest = new AEWidget.TextLabel[9];
            m_text_tsumo = new AEWidget.TextLabel[9];

            // Nine slots are the most changeMachihai lays out as tiles; each slot gets a
            // placeholder tile and its two labels here, and later calls only restyle, move and
            // show them.
            for ( int i=0; i<9; i++)
			{
                m_pai[i] = GameConsole.spawnPai2D
                (
                    MJM.PaiNum.PN_HAKU
                    , Vector2.zero
                    , 41
                    , AEU.LayoutPivot.MiddleCenter
                    , DraveBex.LayoutBase.MIDDLE_CENTER
                    ); 
                ObjDisp.ObjDispUtil.attachToParent_Origin(m_pai[i].getGameObject(), m_root_gobj);

                /* 捨て牌の残り数表示 */
                m_text_rest[i] = new AEWidget.TextLabel(string.Empty, restpai_font_size, DraveBex.AEScreens.GameConsole);
                m_text_rest[i].gameObject.name = "rest_num";
                // Because the label is a child of the tile, it inherits the tile's scale;
                // changeMachihai cancels that scale with the reciprocal.
                ObjDisp.ObjDispUtil.attachToParent_Origin( m_text_rest[i].gameObject, m_pai[i].getGameObject());
                m_text_rest[i].Alignment = TextAlignment.Center;
                // Priority 42 is one above the tiles' 41 and the background's 40.
                m_text_rest[i].aeItem.priority = 42;
                m_text_rest[i].gameObject.SetActive(false);

                /* ツモ切りテキスト */
                AEWidget.TextLabel tsumo_text = new AEWidget.TextLabel( "ツモ", restpai_font_size, DraveBex.AEScreens.GameConsole);
                tsumo_text.gameObject.name = "tsumo_only";
                ObjDisp.ObjDispUtil.attachToParent_Origin( tsumo_text.gameObject, m_pai[i].getGameObject());
                tsumo_text.Alignment = TextAlignment.Center;
                tsumo_text.aeItem.priority = 42;
                tsumo_text.Style.FontColor = Color.yellow;
                tsumo_text.gameObject.SetActive(false);
                m_text_tsumo[i] = tsumo_text;

                // Tiles start hidden; only changeMachihai makes the first entries visible.
                m_pai[i].setInvisible();
            }

			m_text_lt = new AEWidget.TextLabel( "残り牌数", rest_font_size, DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.GameConsole));
            // The three captions are anchored top-left, top-right and bottom-centre, so the
            // positions set in changeMachihai place those points rather than the label centres.
            DraveBex.AEFunctions.SetAnchorPoint( m_text_lt.gameObject, AEU.LayoutPivot.TopLeft);
			m_text_lt.Alignment = TextAlignment.Left;
			ObjDisp.ObjDispUtil.attachToParent_Origin( m_text_lt.gameObject, m_root_gobj);
			m_text_lt.aeItem.priority = 41;
            
			m_text_rt = new AEWidget.TextLabel( "フリテン", furiten_font_size, DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.GameConsole));
			m_text_rt.Style.FontColor = Color.yellow;
            DraveBex.AEFunctions.SetAnchorPoint( m_text_rt.gameObject, AEU.LayoutPivot.TopRight);
            m_text_rt.Alignment = TextAlignment.Right;
			ObjDisp.ObjDispUtil.attachToParent_Origin( m_text_rt.gameObject, m_root_gobj);
			m_text_rt.aeItem.priority = 41;

			m_text_cc = new AEWidget.TextLabel( "国士無双13面待ち", kokushi_font_size, DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.GameConsole));
            DraveBex.AEFunctions.SetAnchorPoint( m_text_cc.gameObject, AEU.LayoutPivot.BottomCenter);
            m_text_cc.Alignment = TextAlignment.Center;
			ObjDisp.ObjDispUtil.attachToParent_Origin( m_text_cc.gameObject, m_root_gobj);
			m_text_cc.aeItem.priority = 41;

			// Everything starts inactive, including the root.
			deactivate();
		}

		// ------------------------------------------------------------------
		/// <summary>
		/// 待ち牌を更新する
		/// </summary>
		/// 待ちが変わるたびに同じものを作る
		public GameObject changeMachihai( List<DispMachi> in_dm_list, bool in_is_furiten, bool in_disp_rest, float in_disp_time, float in_pai_scale, float in_pai_margin)
		{
            // Accepted counts are 1 to 9, laid out as tiles, or exactly 13, shown only as a
            // caption; any other count, such as 0 or 10, returns null and leaves the current
            // display unchanged.
            int nb_machi = in_dm_list.Count;
            if( nb_machi < 1 || nb_machi > 9 )
            {
                if( nb_machi != 13 )
                {
                    return null;
                }
            }
            int total_rest = 0;
            int[] disp_rest_array = new int[nb_machi]; // AEたんの引数が参照渡しに対応していないので配列でここで渡しておく
            for (int i = 0; i < nb_machi; i++)
            {
                disp_rest_array[i] = 0;
            }
            if ( in_disp_rest )
            {
                // Counts always come from the seat 0 player, whatever seat this window belongs to:
                // four copies minus what AI_GetPaiCntFromSarashi reports for that tile against the
                // player's hand, clamped at 0. For example, 3 seen gives 1 and 5 seen gives 0. If
                // that player is missing, every count and the total stay 0.
                Game.Player.PlayerBase pl = DispManager.getRefPlayerBySeat(0); // 自パイ
                if ( pl != null )
                {
                    for (int i = 0; i < nb_machi; i++)
                    {
                        MJM.PaiNum pn = in_dm_list[i].m_painum;
                        int discard_cnt = pl.bakyou.AI_GetPaiCntFromSarashi(pn, pl.tehai);
                        disp_rest_array[i] = Mathf.Max(0, 4 - discard_cnt);
                        total_rest += disp_rest_array[i];
                    }
                }
            }

            // Resetting first hides every child. activate then shows the background kept from the
            // previous call, the captions the flags ask for, and the root.
            deactivate();
            activate( in_is_furiten, in_disp_rest);

            /* 枠の大きさ用に枚数計算 */
            Vector2 pai_size = PaiSpawner2D.getDefaultPaiSize();
            pai_size.x *= in_pai_scale;
            pai_size.y *= in_pai_scale;
            // Window width in tile slots is 7 for the 13 case, the count itself for 6 to 9, and 5
            // otherwise, so 1 to 5 entries share a five-slot window.
            int nb_maxline = 5;
            if( nb_machi == 13 )
            {
                nb_maxline = 7; // 国士
            }
            else if( nb_machi >= 6 && nb_machi <= 9 )
            {
                nb_maxline = nb_machi;
            }

            // The total appears only in tile layouts; this caption is shown only when in_disp_rest
            // is set.
            if( nb_machi != 13 && in_disp_rest )
            {
                m_text_lt.Text = "残り牌数　" + total_rest;
            }
            else // 国士 or !dispRest
            {
                m_text_lt.Text = "待ち牌";
            }

            int half_w = Mathf.CeilToInt(pai_size.x * 0.5f);
            int half_h = Mathf.CeilToInt(pai_size.y * 0.5f);
            int win_height = Mathf.CeilToInt(pai_size.y);
            int pmargin = Mathf.CeilToInt(pai_size.x * in_pai_margin);
            // Content width is the tiles plus the gaps between them. For example, a 40-pixel-wide
            // tile at margin 0.1 gives a pmargin of 4, so five slots give 200 + 4*4 = 216.
            int win_width = Mathf.CeilToInt(pai_size.x * nb_maxline) + pmargin * (nb_maxline - 1);
            bool st_tsumoguri = false;
            // Height is one tile plus a caption row and margin, plus one label row under the tiles
            // when counts are shown, plus a second row if any entry is TSUMO_ONLY. For example, a
            // 56-pixel tile with counts and no TSUMO_ONLY gives 56 + 18 + 8 + 16 = 98.
            if (in_disp_rest)
            {
                win_height += rest_font_size + margin_h;
                win_height += restpai_font_size;
                foreach (var dm in in_dm_list)
                {
                    if( dm.m_type == DispMachi.Type.TSUMO_ONLY )
                    {
                        st_tsumoguri = true;
                    }
                }
                if( st_tsumoguri )
                {
                    win_height += restpai_font_size;
                }
            }
            else
            {
                win_height += furiten_font_size + margin_h;
            }

            // The background is half a tile larger than the content in each dimension, which
            // leaves a quarter-tile border on every side.
            int window_w = half_w + win_width;
            int window_h = half_h + win_height;

            // The first tile's centre is half a tile inside the left content edge; with a width of
            // 216 and a 40-pixel tile this is -88, and each later tile steps right by the tile
            // width plus pmargin.
            float pai_local_x = Mathf.Ceil( -(win_width * 0.5f) + (pai_size.x * 0.5f));
            // Tiles start resting on the content bottom and are lifted one row for each label row
            // reserved below them. For example, height 98 with a 56-pixel tile gives -21, which
            // rises to -5 when counts are shown.
            float pai_local_y = -Mathf.Ceil( win_height * 0.5f - pai_size.y * 0.5f );
            if( in_disp_rest )
            {
                pai_local_y += restpai_font_size;
            }
            if( st_tsumoguri )
            {
                pai_local_y += restpai_font_size;
            }
            // The old background is disposed before its replacement is made, so only one rect ever
            // sits under the root.
            if ( m_base_window == null || nb_machi != m_nb_machi)
			{
				if( m_base_window != null)
				{
					m_base_window.Dispose();
					m_base_window = null;
				}

				// Created on the User screen, then tied to the GameConsole layout pivot and placed
				// under the root so it shows and hides with the window.
				m_base_window = new AEWidget.TexturedRect( window_w, window_h, DraveBex.AEScreens.User, null);
                DraveBex.AEFunctions.SetAnchorPoint( m_base_window.gameObject, AEU.LayoutPivot.MiddleCenter);
				global::GameConsole.ConnectToLayoutPivot( m_base_window.gameObject, DraveBex.AEScreens.GameConsole,
                    DraveBex.LayoutBase.MIDDLE_CENTER, DraveBex.LayoutMode.SAFE_AREA);
                m_base_window.aeItem.priority = 40;
                ObjDisp.ObjDispUtil.attachToParent_Origin( m_base_window.gameObject, m_root_gobj);
			}
            if (in_disp_rest)
            {
                m_text_lt.gameObject.SetActive(true);
                // Places the caption at the left content edge, one caption row below the top.
                m_text_lt.transform.localPosition = new Vector3( -win_width * 0.5f, win_height*0.5f - rest_font_size);
            }
            if (in_is_furiten)
            {
                m_text_rt.gameObject.SetActive(true);
                m_text_rt.transform.localPosition = new Vector3(win_width*0.5f, win_height * 0.5f - furiten_font_size);
            }
            if (nb_machi == 13)
            {
                m_text_cc.gameObject.SetActive(true);
                // The window height cancels out, so cc_y reduces to -(kokushi_font_size +
                // rest_font_size) / 2, which is -25 with the current sizes.
                float cc_y = -(win_height * 0.5f + kokushi_font_size * 0.5f);
                cc_y +=  (win_height -rest_font_size) * 0.5f;
                m_text_cc.transform.localPosition = new Vector3(0, cc_y, 0);
            }
            // 残り牌を消して使いまわす
            for (int i = 0; i < 9; i++)
            {
                if( m_text_rest[i].gameObject.activeSelf )
                {
                    m_text_rest[i].gameObject.SetActive(false);
                }

                // Tsumo labels need a live aeItem before their object is touched, the same test
                // deactivate uses.
                if (m_text_tsumo[i].aeItem != null && m_text_tsumo[i].gameObject.activeSelf)
                {
                    m_text_tsumo[i].gameObject.SetActive(false);
                }
            }

			// In the 13 case every tile slot stays hidden and only the caption is shown.
			if( nb_machi == 13)
			{
				for( int ii = 0; ii < 9; ii++)
				{
					if( m_pai[ii] == null)
					{
						continue;
					}

					m_pai[ii].setInvisible();
				}
			}
			else
			{
				for( int ii = 0; ii < 9; ii++)
				{
					if( m_pai[ii] == null)
					{
						continue;
					}

                    if ( ii < nb_machi )
                    {
                        // 牌のみ更新する
                        m_pai[ii].setVisible();
                        m_pai[ii].changePainum(in_dm_list[ii].m_painum, false);
                        // The flag is cleared before being set from the entry type, so a reused
                        // slot does not keep the flag from an earlier call.
                        m_pai[ii].IsYakunashi = false;
                        if (in_dm_list[ii].m_type == DispMachi.Type.YAKUNASHI)
                        {
                            m_pai[ii].IsYakunashi = true;
                        }

                        m_pai[ii].getGameObject().transform.localPosition = new Vector3(pai_local_x, pai_local_y, 0);
                        m_pai[ii].getGameObject().transform.localScale = new Vector3(in_pai_scale, in_pai_scale, 1);

                        pai_local_x += pai_size.x + pmargin;

                        // アタッチしたタイルもスケールを相殺して、同じになるようにする
                        float rscale = 1f / in_pai_scale;

                        // pai_size is already scaled, so the offsets are in screen units;
                        // multiplying by rscale turns them into the tile's local units and keeps
                        // label fonts at their nominal size. For example, at scale 2 a 56-pixel
                        // tile becomes 112, and ry = -ceil((56 + 16) * 0.5) = -36 local, which is
                        // 72 on screen.
                        if ( in_disp_rest )
                        {
                            // pai_scaleが適用されている前提で、補正
                            m_text_rest[ii].gameObject.SetActive(true);
                            m_text_rest[ii].Text = string.Empty + disp_rest_array[ii];
                            // Both colours are set because the labels are reused; red marks a tile
                            // with none left.
                            if (disp_rest_array[ii] == 0)
                            {
                                m_text_rest[ii].Style.FontColor = Color.red;
                            }
                            else
                            {
                                m_text_rest[ii].Style.FontColor = Color.white;
                            }
                            int ry = -Mathf.CeilToInt((pai_size.y * 0.5f + restpai_font_size)*rscale);
                            m_text_rest[ii].transform.localPosition = new Vector3(0, ry, 0);
                            m_text_rest[ii].transform.localScale = new Vector3(rscale, rscale, 1);

                            // The TSUMO_ONLY label sits one row below the count, so it can only
                            // appear when counts are shown.
                            if( in_dm_list[ii].m_type == DispMachi.Type.TSUMO_ONLY && m_text_tsumo[ii].aeItem != null )
                            {
                                m_text_tsumo[ii].gameObject.SetActive(true);
                                int ry2 = -Mathf.CeilToInt((pai_size.y * 0.5f + restpai_font_size*2) * rscale);
                                m_text_tsumo[ii].transform.localPosition = new Vector3(0, ry2, 0);
                                m_text_tsumo[ii].transform.localScale = new Vector3(rscale, rscale, 1);
                            }
                        }
                    }
                    else
                    {
                        m_pai[ii].setInvisible();
                    }
                }
			}
			// Storing the time last starts the countdown that update runs.
			m_disp_time = in_disp_time;
			return m_root_gobj; // ルートGameObjectを返す
		}

		// ------------------------------------------------------------------
		/// <summary>	
		/// Activate this instance.
		/// </summary>
		///アクティベート
		public void activate( bool in_is_furiten, bool in_disp_rest)
		{
			// This only switches parts on and never hides anything, which is why changeMachihai
			// calls deactivate first.
			if( m_base_window != null)
			{
                m_base_window.gameObject.SetActive(true);
			}
            if( in_disp_rest && m_text_lt != null)
            {
                m_text_lt.gameObject.SetActive(true);
            }
            if( in_is_furiten && m_text_rt != null)
            {
                m_text_rt.gameObject.SetActive(true);
            }
            if ( m_root_gobj != null)
            {
                m_root_gobj.SetActive(true);
            }
        }
		// ------------------------------------------------------------------
		/// <summary>	
		/// Deactivates this instance.
		/// </summary>
		///非アクティベート
		public void deactivate()
		{
			if( m_base_window != null)
			{
                m_base_window.gameObject.SetActive(false);
			}
			if( m_text_lt != null)
			{
                m_text_lt.gameObject.SetActive(false);
			}
			if( m_text_rt != null)
			{
                m_text_rt.gameObject.SetActive(false);
			}
			if( m_text_cc != null)
			{
                m_text_cc.gameObject.SetActive(false);
			}
            if (m_root_gobj != null)
            {
                m_root_gobj.SetActive(false);
            }

            // Tiles are hidden without a null check, which relies on the constructor filling all
            // nine slots.
            if( m_pai != null )
			{
				foreach( var p in m_pai)
				{
					p.setInvisible();
				}
			}
            if( m_text_rest != null )
            {
                foreach (var p in m_text_rest)
                {
                    if (p == null) continue;
                    if (p.aeItem == null) continue;

                    if (p.gameObject.activeSelf)
                    {
                        p.gameObject.SetActive(false);
                    }
                }
            }
            if(m_text_tsumo != null )
            {
                foreach (var p in m_text_tsumo)
                {
                    if (p == null) continue;
                    if (p.aeItem == null) continue;

                    if (p.gameObject.activeSelf)
                    {
                        p.gameObject.SetActive(false);
                    }
                }
            }
        }

		// ------------------------------------------------------------------
		/// <summary>	
		/// Updates the machihai.
		/// </summary>
		///アップデート
		public void update()
		{
			// Runs once per frame and hides the window once at zero; the clamp to 0 stops later
			// frames from calling deactivate again.
			if( m_disp_time > 0)
			{
				m_disp_time -= UnityEngine.Time.deltaTime;
				if( m_disp_time <= 0)
				{
					m_disp_time = 0;
					deactivate();
				}
			}
		}

		// ------------------------------------------------------------------
		/// <summary>	
		/// Destroy this instance.
		/// </summary>
		///デストロイ
		public void Destroy()
		{
			// Widgets are disposed before the root is destroyed; the tiles are not released one by
			// one and go with the root's hierarchy.
			if( m_base_window != null)
			{
				m_base_window.Dispose();
				m_base_window = null;
			}
			if( m_text_lt != null)
			{
				m_text_lt.Dispose();
				m_text_lt = null;
			}
			if( m_text_rt != null)
			{
				m_text_rt.Dispose();
				m_text_rt = null;
			}
			if( m_text_cc != null)
			{
				m_text_cc.Dispose();
				m_text_cc = null;
			}
            if (m_text_rest != null)
            {
                foreach (AEWidget.TextLabel p in m_text_rest)
                {
                    if (p == null) continue;

                    p.Dispose();
                }
            }
            if (m_text_tsumo != null)
            {
                foreach (AEWidget.TextLabel p in m_text_tsumo)
                {
                    if (p == null) continue;

                    p.Dispose();
                }
            }

            if (m_root_gobj != null )
            {
                GameObject.Destroy(m_root_gobj);
            }
		}
	}

	// ==================================================================
	/// <summary>
	/// 2D待ち牌ウィンドウ 座席数分ある
	/// </summary>
	public class Machihai2D
	{
		private SeatMachihai[] m_window;

		// ------------------------------------------------------------------
		/// <summary>
		/// Constructor
		/// </summary>
		///構築
		public Machihai2D()
		{
			// One window per seat index 0 to 3; the seat number is only used to name each window's
			// root object.
			m_window = new SeatMachihai[ 4];
			for( int ii = 0; ii < m_window.Length; ii++)
			{
				m_window[ii] = new SeatMachihai( ii);
			}
		}

		// ------------------------------------------------------------------
		/// <summary>
		/// 特定ウィンドウの待ち牌の変更、ウィンドウの移動
		/// </summary>
		public GameObject changeMachihai( int in_seat, List<DispMachi> in_dm_list, bool in_is_furiten, bool in_disp_rest, float in_disp_time, float in_pai_scale, float in_pai_margin)
		{
			// in_seat must be 0 to 3; any other value throws from the array index instead of
			// returning null.
			if( m_window == null)
			{
				return null;
			}
			if( m_window[ in_seat] == null)
			{
                return null;
			}
			return m_window[ in_seat].changeMachihai( in_dm_list, in_is_furiten, in_disp_rest
                , in_disp_time, in_pai_scale, in_pai_margin);
        }

		// ------------------------------------------------------------------
		/// <summary>
		/// 待ち牌のクリア
		/// </summary>
		public void clear( int in_seat)
		{
			if( m_window == null)
			{
				return;
			}
			else if( m_window[ in_seat] == null)
			{
				return;
			}
			// Hides the window at once, but a pending display time is left as it is, so update
			// will call deactivate again when that time runs out.
			m_window[ in_seat].deactivate();
		}

		// ------------------------------------------------------------------
		/// <summary>
		/// 全体の待ち牌クリア
		/// </summary>
		public void clearAll()
		{
			if( m_window == null)
			{
				return;
			}
			
			for( int ii = 0; ii < m_window.Length; ii++)
			{
				if( m_window[ ii] != null)
				{
					m_window[ ii].deactivate();
				}
			}
		}

		// ------------------------------------------------------------------
		/// <summary>
		/// デストロイ
		/// </summary>
		public void OnDestroy()
		{
			foreach( var p in m_window)
			{
				if( p == null)
				{
					continue;
				}
				
				p.Destroy();
			}
		}

		// ------------------------------------------------------------------
		/// <summary>
		/// アップデート
		/// </summary>
		public void update()
		{
			// Must be called every frame for display times to expire.
			if( m_window == null)
			{
				return;
			}

			for( int ii = 0; ii < m_window.Length; ii++)
			{
				if( m_window[ ii] != null)
				{
					m_window[ ii].update();
				}
			}
		}
	}
}
