/*
 * Builds a fixed display of two rows under one root object: five omote dora slots, with five ura
 * dora slots below them. The constructor spawns every tile once as a placeholder and hides it.
 * reqOpenDora and reqOpenUradora fill the next slot in their row, and the open counts drive the NB
 * properties and the getPai2D list methods. In GAME_CONSOLE use the rows are scaled to half size,
 * and opened top-row tiles get touch areas whose assist highlighting update refreshes; DISP_ONLY
 * keeps full scale and never creates touch areas.
 */
using System.Collections.Generic;

using UnityEngine;

using MJM;
using ObjDisp;

using NORLATEC;
using AEU = DraveBex;

namespace Game.Console
{
// 王牌描画処理
public class Wanpai2D
{
    public enum Usage
    {
        GAME_CONSOLE,
        DISP_ONLY,
    }

    /// <summary>
    /// Decides both the scale and whether touch areas are ever created.
    /// </summary>
    private Usage   m_usage = Usage.GAME_CONSOLE;

    //牌の横方向(x)最大個数
    const int DISP_DORA_WIDTH = 5;

    public Wanpai2D(Usage in_usage)
    {
        m_usage = in_usage;

        float scale_rate = 1f;
        if (m_usage == Usage.GAME_CONSOLE)
        {
            scale_rate = 0.5f;
        }

        m_root_gobj = GameConsole.createChildGameObject("WANPAI_ROOT", DraveBex.LayoutBase.TOP_LEFT);
        m_root_gobj.transform.localScale = new Vector3(scale_rate, scale_rate, 1f);

        // 牌の初期化
        m_omote_dora = new Pai2D[DISP_DORA_WIDTH];
        m_ura_dora = new Pai2D[DISP_DORA_WIDTH];

        Vector2 pai_size = PaiSpawner2D.getDefaultPaiSize();

        float offset_x = 0;
        for (int i = 0; i < DISP_DORA_WIDTH; ++i)
        {
            // Tile size is scaled like the root so the offsets line up; e.g. a width of 45 at 0.5
            // is 22.5, which the step below rounds up to 23.
            float change_size_x = pai_size.x * scale_rate;
            float change_size_y = pai_size.y * scale_rate;

            // 端数が出ると展開後に牌の間にすこしだけすき間ができてしまうので
            // 小数点以下切り上げにしています
            change_size_x = Mathf.Ceil(change_size_x);
            change_size_y = Mathf.Ceil(change_size_y);

            // 表ドラ
            Vector2 omote_pos = new Vector2(offset_x, 0f);
            // Spawned as a placeholder tile; the real tile number is set when reqOpenDoraDEBUG
            // opens this slot.
            m_omote_dora[i] = GameConsole.spawnPai2D(MJM.PaiNum.PN_HAKU, omote_pos, 10, AEU.LayoutPivot.TopLeft, DraveBex.LayoutBase.TOP_LEFT);
            if(m_omote_dora[i] != null)
            {
                if(m_root_gobj)
                {
                    // Under the root, a tile keeps unit scale because the root carries the scale;
                    // without a root, the scale is applied to the tile itself.
                    m_omote_dora[i].getGameObject().transform.parent = m_root_gobj.transform;
                    m_omote_dora[i].getGameObject().transform.localScale = Vector3.one;
                }
                else
                {
                    m_omote_dora[i].getGameObject().transform.localScale = new Vector3(scale_rate, scale_rate, 1f);
                }
            }

            // 裏ドラ
            Vector2 ura_pos = new Vector2(offset_x, -change_size_y);
            // The lower row sits one scaled tile height below the top row, at the same x.
            m_ura_dora[i] = GameConsole.spawnPai2D(MJM.PaiNum.PN_HAKU, ura_pos, 10, AEU.LayoutPivot.TopLeft, DraveBex.LayoutBase.TOP_LEFT);
            if(m_ura_dora[i] != null)
            {
                if(m_root_gobj)
                {
                    m_ura_dora[i].getGameObject().transform.parent = m_root_gobj.transform;
                    m_ura_dora[i].getGameObject().transform.localScale = Vector3.one;
                }
                else
                {
                    m_ura_dora[i].getGameObject().transform.localScale = new Vector3(scale_rate, scale_rate, 1f);
                }
            }

            // Advances by the rounded width, so the five slots sit side by side.
            offset_x += change_size_x;
        }


        // Hides every spawned tile and marks the top row closed, so nothing shows until a tile is
        // opened.
        clear();
    }



    public int NB_OMOTE_DORA
    {
        get
        {
            return m_nb_open_dora;
        }
    }
    public int NB_URA_DORA
    {
        get
        {
            return m_nb_open_ura_dora;
        }
    }
    

    void enableTouchArea(Pai2D in_pai2d)
    {
        // Touch areas exist only in console use with assist enabled; their margin is
        // m_wanpai_touch_rect_offset, 10 above and below and none at the sides.
        if (m_usage == Usage.GAME_CONSOLE)
        {
            if (DispConfig.checkAssistEnable())
            {
                in_pai2d.enableTouchArea(m_wanpai_touch_rect_offset);
            }
        }
    }
    
    public void OnDestroy()
    {
        //一連の処理で作った牌をすべて削除する
        for (int i = 0; i < DISP_DORA_WIDTH; ++i)
        {
            if (m_omote_dora[i] != null)
            {
                m_omote_dora[i].OnDestroy();
            }
            if (m_ura_dora[i] != null)
            {
                m_ura_dora[i].OnDestroy();
            }

        }
        m_nb_open_dora      = 0;
        m_nb_open_ura_dora  = 0;

        if(m_root_gobj!=null){
            UnityEngine.Object.Destroy(m_root_gobj);
            m_root_gobj = null;
        }
    }

    public void update()
    {
        // Refreshes assist highlighting for each top-row tile that has a touch area and skips
        // tiles without one.
        if (DispConfig.checkAssistEnable())
        {
            for (int i = 0; i < DISP_DORA_WIDTH; ++i)
            {
                if (m_omote_dora[i] != null && m_omote_dora[i].m_pai_touch != null)
                {
                    var assist_tbl = new PaiTouchArea.AssistType[]
                    {
                        PaiTouchArea.AssistType.SAME_PAI
                        ,PaiTouchArea.AssistType.DORA_PAI
                    };
                    m_omote_dora[i].m_pai_touch.OnUpdate_WithAssist( assist_tbl, m_omote_dora[i].getPaiNum() );
                }
            }
        }
    }

    public void clear()
    {
        for (int i = 0; i < DISP_DORA_WIDTH; ++i)
        {
            if (m_omote_dora[i] != null)
            {
                m_omote_dora[i].resetAttributeFlags();
                // Only the top row keeps a closed flag; the lower row is just hidden.
                m_omote_dora[i].setCloseFlag(true);
                m_omote_dora[i].setInvisible();
            }

            if (m_ura_dora[i] != null)
            {
                m_ura_dora[i].setInvisible();
            }
        }
        m_nb_open_dora = 0;
        m_nb_open_ura_dora = 0;
    }

    public void setVisible()
    {
        for (int i = 0; i < DISP_DORA_WIDTH; ++i)
        {
            //表
            if (m_omote_dora[i] != null)
            {
                // Shows the whole top row, including slots not yet opened, but only opened ones
                // get touch areas.
                m_omote_dora[i].setVisible();

                if (m_omote_dora[i].IsClosed == false)
                {
                    // まだ開いていない牌をさすことが出来てはならない
                    // 牌の座標が確定していないとタッチエリアを作れないため、ここで実行
                    enableTouchArea(m_omote_dora[i]);
                }
            }
        }
    }

    public void setInvisible()
    {

        for (int i = 0; i < DISP_DORA_WIDTH; ++i)
        {
            //表
            if (m_omote_dora[i] != null)
            {
                m_omote_dora[i].setInvisible();
            }
        }
    }

    //---------------------------------------------------------------------------
    //ドラ表示
    //@param	in_painum
    //---------------------------------------------------------------------------
    public void reqOpenDora(PaiData in_pd)
    {
        reqOpenDoraDEBUG(ObjDispUtil.getPaiNum(in_pd));
    }

    public void reqOpenDoraDEBUG(PaiNum in_painum)
    {
        // Requests past the fifth slot are ignored.
        if (m_nb_open_dora >= DISP_DORA_WIDTH)
        {
            return;
        }

        // The row is shown before the new tile is marked open, so setVisible skips it and its
        // touch area is enabled explicitly below.
        setVisible();

        Pai2D dora_pai2d = m_omote_dora[m_nb_open_dora];
        dora_pai2d.setCloseFlag(false);             // 開かれた后はOpenにする
        dora_pai2d.changePainum(in_painum, false);

        enableTouchArea(dora_pai2d);

        ++m_nb_open_dora;
        // With passive highlighting active, the tile is flagged, and an assist mark is requested
        // for the tile that NORLATEC.Utility.GET_DORA_FROM_DORA_DISP derives from this one after
        // PaiControlUtil.getPaiNumWithoutRED5.
        if (PaiControlUtil.isPassiveDoraLitActive())
        {
            dora_pai2d.IsDoraPai = PaiControlUtil.isDoraLitTarget(in_painum, true);
            DispManager.reqAssistMark_Dora(NORLATEC.Utility.GET_DORA_FROM_DORA_DISP(PaiControlUtil.getPaiNumWithoutRED5(in_painum)));
        }
    }

    //---------------------------------------------------------------------------
    //裏ドラ表示
    //@param	in_painum
    //---------------------------------------------------------------------------
    public void reqOpenUradora(PaiData in_pd)
    {
        reqOpenUradoraDEBUG(ObjDispUtil.getPaiNum(in_pd));
    }

    public void reqOpenUradoraDEBUG(PaiNum in_painum)
    {
        if (m_nb_open_ura_dora >= DISP_DORA_WIDTH)
        {
            return;
        }

        // The post-increment takes the current slot and counts it; only that tile is shown, unlike
        // the top row, where every slot is shown.
        Pai2D dora_pai2d = m_ura_dora[m_nb_open_ura_dora++];

        dora_pai2d.setVisible();
        dora_pai2d.changePainum(in_painum, false);
    }

    // 実際に開かれている牌2Dを列挙する

    public List<Pai2D> getPai2D_Array_OMOTE()
    {
        var res = new List<Pai2D>();

        // Stops at the open count, or earlier at the first slot whose tile failed to spawn.
        for (int i = 0; i < m_nb_open_dora; ++i)
        {
            if (m_omote_dora[i] == null) break;
            res.Add(m_omote_dora[i]);
        }

        return res;
    }

    public List<Pai2D> getPai2D_Array_URA()
    {
        var res = new List<Pai2D>();

        for (int i = 0; i < m_nb_open_ura_dora; ++i)
        {
            if (m_ura_dora[i] == null) break;
            res.Add(m_ura_dora[i]);
        }

        return res;
    }

    public GameObject getRootGameObject()
    {
        return m_root_gobj;
    }
    public void setRootPosition2D( float in_x, float in_y )
    {
        if(m_root_gobj==null) return;
        m_root_gobj.transform.localPosition = new Vector3( in_x, in_y, 0f );
    }
    public void setRootScale2D( float in_x, float in_y )
    {
        if(m_root_gobj==null) return;
        m_root_gobj.transform.localScale = new Vector3( in_x, in_y, 0f );
    }

    //牌の揃えの起点
    GameObject m_root_gobj = null;

    //牌情報
    Pai2D[] m_omote_dora;
    Pai2D[] m_ura_dora;

    /// <summary>
    /// Number of opened slots in each row, from 0 to 5; each count is also the index of the next
    /// slot to open.
    /// </summary>
    int m_nb_open_dora = 0;
    int m_nb_open_ura_dora = 0;

    // タッチヒットエリア用
    RectOffset  m_wanpai_touch_rect_offset = new RectOffset(0, 0, 10, 10);

}
}
