/*
 * Shows a balloon part with a tile glyph sprite inside it. The type picks the part name and the
 * anchor side. changePaiNum spawns a new glyph only when the tile number changes. The first glyph
 * is snapped to a named layer of the balloon and parented to it; later glyphs take over the old
 * glyph's placement before the old one is destroyed. getStatusFromParentPai places the balloon
 * above a given Pai2D and then takes its number, and onDispose tears both sprites down.
 */
using System;
using MJM;
using UnityEngine;
using AEU = DraveBex;

namespace Game.Console
{
	/// <summary>
	/// 手牌吹き出し
	/// </summary>
    public class TehaiBalloon
    {
		public enum Type
		{ CENTER, LEFT, RIGHT, MAX}

		Type m_type;

		DraveBex.AEPlayer m_balloon;
		DraveBex.AESprite m_pai;

		MJM.PaiNum m_painum;

		public TehaiBalloon( MJM.PaiNum in_painum, Type in_balloon_type)
		{
			m_type = in_balloon_type;
			// The part name is built from the type name; if spawning fails, m_balloon stays null
			// and changePaiNum, setVisibleFlag and onDispose then do nothing.
			m_balloon = GameConsole.spawnParts2D( "BALOON_" + in_balloon_type.ToString(), Vector2.zero,
                35, AEU.LayoutPivot.MiddleCenter, DraveBex.LayoutBase.MIDDLE_CENTER);
			if ( m_balloon == null)
			{
				return;
			}
			// The anchor goes on the side named by the type; MAX and any other value use the
			// centre.
			switch( in_balloon_type)
            {
				default:
				case Type.CENTER:
                    DraveBex.AEFunctions.SetAnchorPoint(m_balloon, AEU.LayoutPivot.MiddleCenter);
					break;

				case Type.LEFT:
                    DraveBex.AEFunctions.SetAnchorPoint(m_balloon, AEU.LayoutPivot.MiddleLeft);
					break;

				case Type.RIGHT:
                    DraveBex.AEFunctions.SetAnchorPoint(m_balloon, AEU.LayoutPivot.MiddleRight);
					break;
            }
			changePaiNum( in_painum);
		}

		public void changePaiNum( PaiNum in_painum)
		{
			if( m_balloon == null)
			{
				return;
			}

			// The glyph is not respawned when the number is unchanged and a glyph already exists.
			if( m_painum == in_painum && m_pai != null)
			{
				return;
			}

			string painame = PaiData.PaiNumToString( in_painum);
			// An empty name from PaiNumToString falls back to the URA part.
			if ( painame == string.Empty)
			{
				painame = "URA";
			}
            DraveBex.AESprite paimoji = GameConsole.spawnSpriteParts2D( painame, Vector2.zero,
                36, AEU.LayoutPivot.MiddleCenter, DraveBex.LayoutBase.MIDDLE_CENTER);
			// If the sprite fails to spawn, the old glyph and m_painum are both kept.
			if ( paimoji != null)
			{
				if ( m_pai == null)
				{
					// 未セットなら子ども付け替え
					DraveBex.AEFunctions.SnapToAELayer( m_balloon, "PAIMOJI__POS", paimoji);
                    paimoji.transform.parent = m_balloon.transform;
                }
				else
				{
                    // A later glyph takes over the old glyph's placement through
                    // setupToSnatchObject before the old one is destroyed.
                    ObjDisp.ObjDispUtil.setupToSnatchObject( paimoji.gameObject, m_pai.gameObject, false);
					UnityEngine.Object.Destroy( m_pai.gameObject);
				}
				m_pai = paimoji;
				m_painum = in_painum;
			}
		}

		public void setVisibleFlag( bool in_is_visible)
		{
			if( m_balloon)
			{
				m_balloon.gameObject.SetActive( in_is_visible);
			}
			if( m_pai)
			{
				m_pai.gameObject.SetActive( in_is_visible);
			}
		}

		public void getStatusFromParentPai( Pai2D in_parent_pai)
		{
            // Offsets are from the tile's origin: x is 0, half or a full tile width for LEFT,
            // CENTER and RIGHT, and y is two tile heights up; for a 40 by 56 tile, CENTER gives
            // (20, 112).
            Vector2 pai_size = PaiSpawner2D.getDefaultPaiSize();
            Vector3 lpos;
            switch ( m_type)
			{
				default:
				case Type.CENTER:
                    lpos = new Vector3(pai_size.x * 0.5f, pai_size.y*2f, 0f);
					break;

				case Type.LEFT:
                    lpos = new Vector3(pai_size.x * 0f, pai_size.y * 2f, 0f);
					break;

				case Type.RIGHT:
                    lpos = new Vector3(pai_size.x * 1f, pai_size.y * 2f, 0f);
					break;
			}

            // Parenting briefly makes the local offset relative to the tile; unparenting keeps the
            // resulting world position, so the balloon does not follow the tile afterwards.
            m_balloon.transform.parent = in_parent_pai.getGameObject().transform;
            m_balloon.transform.localPosition = lpos;
            m_balloon.transform.localScale = Vector3.one;
            m_balloon.transform.parent = null;
			
			changePaiNum( in_parent_pai.getPaiNum());
		}

        public void onDispose()
        {
            if ( m_balloon)
            {
                // The balloon is stopped and disposed before its object is destroyed; the glyph is
                // destroyed separately as well.
                m_balloon.Stop();
                m_balloon.Dispose();
                GameObject.Destroy(m_balloon.gameObject);
                m_balloon = null;
            }
            if( m_pai)
            {
                GameObject.Destroy(m_pai.gameObject);
                m_pai = null;
            }
        }
    }
}
