/**
 * @file Tehai2D.cs
 * @brief 手牌表示に関するクラス
 */

using UnityEngine;
using System.Collections.Generic;
using MJM;
using AEU = DraveBex;

namespace Game.Console
{
///////////////////////////////////////////////////////////////////////
// class Tehai2D
///////////////////////////////////////////////////////////////////////
public class Tehai2D
{
///////////////////////////////////////////////////////////////////////////////
    
    public Tehai2D(){ clear(); }    //構築子

    /**
     * @brief 手牌の初期化
     */
    public void clear()
    {
        //カウントリセット
        stateReset();

        // 2Dのスプライトを削除
        if( m_pai != null )
        {
            // clear releases the tile sprite and both plates but not m_arrow, which only
            // deleteArrow removes.
            m_pai.OnDestroy();
            m_pai = null;
        }
        
        // 表示中のゲームオブジェクトを削除
        if( m_base_naki_on != null )
        {
            UnityEngine.Object.Destroy( m_base_naki_on.gameObject );
            m_base_naki_on = null;
        }
        if( m_base_naki_off != null )
        {
            UnityEngine.Object.Destroy( m_base_naki_off.gameObject );
            m_base_naki_off = null;
        }
    }

    /**
     *  @brief 牌が空かどうか
     */
    public bool isEmpty()
	{
		if( m_pai == null ) { return true; }
		return false;
	} 

    /**
     * @brief データをリセットする
     */
    public void stateReset()
    {
        // clear calls this before nulling the sprite, so the selectable flag is reset on the
        // current tile while it still exists.
        deleteNakiMask();    // マスク画像削除
        m_state = State.DEFAULT;
    }

    /**
     * @brief 手牌の牌情報をセットする
     * @param[in] in_painum 牌種
     * @param[in] in_pos 表示位置
     * @param[in] in_tehai_id 手牌の左から数えた順番
     * @param[in] in_is_nakinashi ナキなしか
     * @param[in] in_is_tsumohai ツモ牌か
    */
    public void setTehai(
        MJM.PaiNum      in_painum,
        UnityEngine.Vector2 in_pos,
        int             in_tehai_id,
        bool            in_is_nakinashi,
        bool            in_is_tsumohai 
        )
    {
        //位置が公正か
        if( in_tehai_id < 0 || in_tehai_id >= 14 ){ return; }

        // 存在していたら、表示だけ変更する
        if( m_pai != null )
        {
            // Reuses the existing sprite, so position and tile type change without respawning; the
            // plates keep their first X. A tile that changes drops its touch area, which is made
            // anew for the tile it now shows.
            if( m_pai.getPaiNum() != in_painum ){ m_pai.disableTouchArea(); }
            m_pai.changePainum( in_painum );
            m_pai.setPosition( in_pos.x, in_pos.y );
        }
        else
        {
            // 牌を表示
            m_pai = GameConsole.spawnPai2D(
                in_painum,
                in_pos,
                10,
                AEU.LayoutPivot.BottomLeft,
                DraveBex.LayoutBase.BOTTOM_LEFT
            );
        }
        
        // ドラを光らせる設定が有効なら
        if( ObjDisp.PaiControlUtil.isPassiveDoraLitActive() )
        {
            // IsDoraPai is set only while passive dora lighting is active; otherwise a reused
            // sprite keeps its earlier value.
            m_pai.IsDoraPai = ObjDisp.PaiControlUtil.isDoraLitTarget(in_painum, true);
        }
        
        // 牌下絵追加
        if( m_base_naki_on == null )
        {
            // Plates are built once per Tehai2D, at the first call's X with Y at 0 and priority 5,
            // anchored middle-left on the bottom-left safe-area pivot.
            CreateSpriteDelegate temp = (in_comp_str) =>
            {
                var pos   = new Vector2( in_pos.x, 0 );
                DraveBex.AESprite comp_obj = GameConsole.spawnConsoleSprite( in_comp_str );
                if( comp_obj != null )
                {
                    comp_obj.priority = 5;
                    DraveBex.AEFunctions.SetAnchorPoint( comp_obj.gameObject, AEU.LayoutPivot.MiddleLeft );
                    GameConsole.ConnectToLayoutPivot(
                        comp_obj.gameObject,
                        DraveBex.AEScreens.GameConsole,
                        DraveBex.LayoutBase.BOTTOM_LEFT,
                        DraveBex.LayoutMode.SAFE_AREA );
                    comp_obj.gameObject.transform.localPosition =  pos;
                }
                return comp_obj;
            };
            // The table has one entry for each tehai id from 0 to 13, matching the range check
            // above, and picks the composition suffix; for example id 2 gives NAKI_ON_1 and
            // NAKI_OFF_1, and id 0 gives NAKI_ON_0 and NAKI_OFF_0.
            var extra_flags = new int []{0, 0, 1, 1, 1, 0, 0, 0, 1, 1, 1, 0, 0, 0};
            var extra_flag = extra_flags[in_tehai_id].ToString();
            m_base_naki_on             =  temp.Invoke( "NAKI_ON_" + extra_flag );
            m_base_naki_off            =  temp.Invoke( "NAKI_OFF_" + extra_flag );
        }
        
        // This runs on every call, so the plate colour follows in_is_nakinashi even when the tile
        // is only moved.
        selectGetaColor( in_is_nakinashi ); //牌下絵の色設定
        
    }

    /**
     * @brief あがり牌を閉じる
     */
    public void close( bool in_flag )
    {
        if( m_pai == null ) { return; }
        // The tile type is kept; only the second argument to changePainum varies.
        MJM.PaiNum painum = m_pai.getPaiNum();
        m_pai.changePainum( painum, in_flag );
    }
	
	/**
	 * @brief 牌種をセットする。外部演出専用。
	 */
	public void setTehaiForDispOnly( MJM.PaiNum in_painum,
	     UnityEngine.Vector2    in_pos,
		 int in_tehai_id
	)
	{
		// Any existing sprite and plates are released first, and no plates are made, so
		// selectGetaColor becomes a no-op.
		if( m_pai != null ) { m_pai.OnDestroy(); }
		// Unlike setTehai, there is no tehai id range check, dora lighting or touch-area handling
		// here.
		m_pai = GameConsole.spawnPai2D(
			in_painum,
			in_pos,
			10,
			AEU.LayoutPivot.BottomLeft,
			DraveBex.LayoutBase.BOTTOM_LEFT
		);

		if( m_base_naki_on != null ) { UnityEngine.Object.Destroy( m_base_naki_on.gameObject ); }
		if( m_base_naki_off != null ) { UnityEngine.Object.Destroy( m_base_naki_off.gameObject ); }
		m_base_naki_on  = null;
		m_base_naki_off = null;
	}

    /**
     * @brief 矢印を表示する
     */
    public void reqArrow()
    {
        // No tile, no GameObject or an arrow already shown makes this a no-op, so repeated calls
        // never stack arrows.
        if( m_pai == null || m_pai.getGameObject() == null || m_arrow != null )
        {
            return;
        }

        m_arrow = GameConsole.spawnNaviSprite( "ARROW" );
        if( m_arrow == null )
        {
            return;
        }

        // 中央に合わせる
        DraveBex.AEFunctions.SetAnchorPoint( m_arrow, AEU.LayoutPivot.MiddleCenter );
        GameConsole.ConnectToLayoutPivot(
            m_arrow.gameObject,
            DraveBex.AEScreens.GameConsole,
            DraveBex.LayoutBase.MIDDLE_CENTER,
            DraveBex.LayoutMode.SAFE_AREA );

        // 表示プライオリティ指定
        m_arrow.priority = 25;

        // 位置決定
        var paiSize = PaiSpawner2D.getDefaultPaiSize();
        // For a tile size of 80 by 100 the arrow sits at (40, 125) in the tile's local space, a
        // quarter of the height above its top edge.
        var paiPos = new UnityEngine.Vector3( paiSize.x * 0.5f, paiSize.y * 1.25f, 0.0f ); //原点は牌の上辺中央に設定
        // Parenting to the tile makes the arrow move with it; the local scale is reset to one so
        // it takes on the tile's scale.
        m_arrow.transform.parent = m_pai.getGameObject().transform;
        m_arrow.transform.localPosition = paiPos;
        m_arrow.transform.localScale = Vector3.one;
        
        return;
    }

    /**
     * @brief 矢印を削除する
     */
    public void deleteArrow()
    {
        if( m_arrow != null )
        {
            UnityEngine.Object.Destroy( m_arrow.gameObject );
            m_arrow = null;
        }
    }
	
	/**
	 * @brief モザイクを表示する
	 */
	public void reqNakiMask()
	{
        if( m_pai != null )
        {
            // Only the selectable flag is set; no separate mask sprite is made.
            m_pai.IsUnselectable = true;
        }
        return;
	}

	/**
	 * @brief モザイクを削除する
	 */
	public void deleteNakiMask()
	{
        if( m_pai != null )
        {
            m_pai.IsUnselectable = false;
        }
        return;
	}

    /**
     * @brief 牌下絵の色設定
     * @param[in] in_is_nakinashi trueだったら「手牌にナキ牌はない」
     * @retval None
     */
    public void selectGetaColor( bool in_is_nakinashi )
    {
        // Both plates must exist; setTehaiForDispOnly removes them, so after it this call does
        // nothing.
        if( m_base_naki_on == null )    { return; }
        if( m_base_naki_off == null )   { return; }
        
        // in_is_nakinashi false shows the NAKI_ON plate and true shows the NAKI_OFF plate; exactly
        // one of the two is active.
        if( !in_is_nakinashi )
        {
            m_base_naki_on.gameObject.SetActive( true );
            m_base_naki_off.gameObject.SetActive( false );
        }
        else
        {
            m_base_naki_on.gameObject.SetActive( false );
            m_base_naki_off.gameObject.SetActive( true );
        }
    }
    
    public enum State
    {
        DEFAULT,
        POPUP,
        DECIDED,
        SELECTED,
        UNSELECTED,
    }
    
    public Pai2D            m_pai;
    public Tehai2D.State        m_state;         //Playerが直接アクセスしています。特定の牌の状態場所を知りたいときにはこれを使う。
    public DraveBex.AESprite      m_base_naki_on;
    public DraveBex.AESprite      m_base_naki_off;
    public DraveBex.AESprite      m_arrow;       //!< 矢印
    public List<PaiNum>         m_machi_list;   //上がり牌情報をキープしておく。nullだったら不定期状態。
    
    private delegate DraveBex.AESprite CreateSpriteDelegate( string in_comp_str );
}

}   //end of namespace
