/*
 * Owns everything drawn for one seat's tiles: the hand, discard, called and wall groups, the
 * hand-motion request queue, a mesh combiner and a cube-shadow builder. The constructor creates
 * these and parents the combiner and shadow objects under the given transform, on either the
 * normal or the cut-in layer. It then calls clear to reset them for a round. Each frame, callback
 * counts down any dummy motion, advances the request queue, then updates the hand, discard and
 * called groups. recalcCombineMeshes merges frozen discards and non-moving called tiles into one
 * mesh, and updatePaiShadow rebuilds all shadows from the current light position.
 */
using UnityEngine;
using MJM;
using Game.Player;
using System;

namespace ObjDisp
{
    public class PaiSeat : IDisposable
    {
        public PaiSeatTEHAI      m_tehai;
        public PaiSeatSUTEHAI    m_sutehai;
        public PaiSeatNAKIHAI    m_nakihai;
        public PaiSeatYAMAHAI    m_yamahai;
        public PaiSeatHAND       m_handreq;
        public MeshCombiner      m_mesh_combiner;
        public CubeShadow        m_pai_shadow;

        /// <summary>
        /// Cut-in seats use separate layers, object names ending in "/Cutin" and the cut-in shadow
        /// shader.
        /// </summary>
        private bool             m_is_for_cutin;
        private int              m_seat;

        // 物理的な手牌の動作
        private MotKind          m_mot_kind;
        /// <summary>
        /// Holds the most recent non-NULL kind that was replaced; see setMotKind.
        /// </summary>
        private MotKind          m_mot_kind_old;

        /// <summary>
        /// Seconds left of a dummy motion; while positive, requestPlayHandMotion only queues
        /// requests.
        /// </summary>
        private float            m_dummy_mot_timer;

        // 当シートで該当局の終了が要求された。
        public bool              IsAgariRequested;
        /// <summary>
        /// clear resets these outcome flags to false, and nothing in this class sets them to true.
        /// </summary>
        public bool              IsRyukyokuTenpai;
        public bool              IsRyukyokuNoten;
        public bool              IsGodHandSequence;
        public bool              IsNagashiMangan; // Is this seat had Naga-Mangan


        //------------------------------------
        public PaiSeat( Transform in_parent, int in_seat, bool in_is_for_cutin )
        {
            m_is_for_cutin = in_is_for_cutin;
            m_seat         = in_seat;

            string root_name = "";
            int total_pai_num;

            m_tehai          = new PaiSeatTEHAI( in_seat, in_is_for_cutin );
            m_sutehai        = new PaiSeatSUTEHAI( in_seat, in_is_for_cutin );
            m_nakihai        = new PaiSeatNAKIHAI( in_seat, in_is_for_cutin );
            m_yamahai        = new PaiSeatYAMAHAI( in_seat, in_is_for_cutin );
            m_handreq        = new PaiSeatHAND();

            // Passed as the tile count to both the combiner and the shadow builder.
            total_pai_num  = 100;
            // {0,2:D} right-aligns the seat in a width of two, e.g. seat 3 gives "(pr)MeshCombiner
            // 3".
            root_name = string.Format( "(pr)MeshCombiner{0,2:D}", in_seat );
            if ( m_is_for_cutin  )
            {
                root_name += string.Format( "/Cutin" );
            }

            m_mesh_combiner = new MeshCombiner( root_name, total_pai_num );
            GameObject obj = m_mesh_combiner.getGameObject();
            // Parenting, layer choice and shadow creation all happen only when the combiner yields
            // an object.
            if ( obj != null )
            {
                obj.transform.parent = in_parent;
                if ( m_is_for_cutin )
                {
                    obj.layer  = (int)DispConfig.ExtraLayer.LAYER_CUTIN_PAI;
                }
                else
                {
                    obj.layer  = (int)DispConfig.ExtraLayer.LAYER_PAI;
                }

                total_pai_num                = 100;
                string shadow_name           = string.Format( "(pr)ShadowMeshCombiner{0,2:D}", in_seat );
                if ( m_is_for_cutin )
                { 
                    // Cut-in shadows pass the cut-in shader for both shader arguments; normal
                    // seats pass the default and agari shaders.
                    m_pai_shadow             = new CubeShadow( shadow_name + "/Cutin", in_parent.gameObject, total_pai_num, DispManager.CutinShadowShader, DispManager.CutinShadowShader );
                }
                else
                {
                    m_pai_shadow             = new CubeShadow( shadow_name, in_parent.gameObject, total_pai_num, DispManager.DefaultShadowShader, DispManager.AgariShadowShader );
                }
            }

            // Starts the seat in the same round-start state that clear gives between rounds.
            clear();
        }

        //------------------------------------
        public bool IsForCutin
        {
            get{ return( m_is_for_cutin ); }
        }
    
        //------------------------------------
        public int Seat
        {
            get{ return( m_seat ); }
        }

        //------------------------------------
        public void Dispose()
        {
            // clear runs first, while the combiner and shadow still exist, and both are disposed
            // afterwards.
            clear();
            if ( m_pai_shadow != null ) m_pai_shadow.Dispose();
            if ( m_mesh_combiner != null ) m_mesh_combiner.Dispose();
        }

        //------------------------------------
        public void clear()
        {
            // The hand group gets its round-start init rather than a plain clear.
            m_tehai.initKyokuStart();
            m_sutehai.clear();
            m_nakihai.clear();
            m_yamahai.clear();
            m_handreq.clear();
            m_mesh_combiner.clear();
            m_pai_shadow.clearShadow();

            // Motion state returns to idle: no current or previous kind and no dummy timer.
            m_mot_kind             = MotKind.NULL;
            m_mot_kind_old         = MotKind.NULL;
            m_dummy_mot_timer      = 0.0f;
            
            IsAgariRequested  = false;
            IsRyukyokuTenpai  = false;
            IsRyukyokuNoten   = false;
            IsGodHandSequence = false;
            IsNagashiMangan   = false;
        }

        //------------------------------------
        public void clearSutehai()
        {
            m_sutehai.clear();
            // Also resets discard-related data in the hand-request queue, not only the discard
            // group.
            m_handreq.clearSutehaiInformation();
        }

        //------------------------------------
        public void clearYamahai()
        {
            m_yamahai.clear();
        }

        //------------------------------------
        public void changeDispFlag( bool in_is_enable )
        {
            {
                // Toggles the layout roots of the hand, discard and called tiles, the combined
                // mesh and the shadows; the wall is not toggled here.
                GameObject obj = DispConfig.getLayoutTehai( m_seat, DispConfig.LayoutID.DEFAULT_SPACE );
                obj.SetActive( in_is_enable );
            }
            {
                GameObject obj = DispConfig.getLayoutSutehai( m_seat, DispConfig.LayoutID.DEFAULT_SPACE );
                obj.SetActive( in_is_enable );
            }
            {
                GameObject obj = DispConfig.getLayoutNakihai( m_seat, DispConfig.LayoutID.DEFAULT_SPACE );
                obj.SetActive( in_is_enable );
            }
            {
                m_mesh_combiner.getGameObject().SetActive( in_is_enable );
            }
            m_pai_shadow.changeDispFlag( in_is_enable );
        }

        //------------------------------------
        public void callback()
        {
            // The dummy timer ticks by frame time; once it drops below zero it is clamped to 0 and
            // the kind returns to NULL, e.g. 0.5 s at 60 fps ends after about 30 frames.
            if ( m_dummy_mot_timer > 0.0f )
            {
                m_dummy_mot_timer -= Time.deltaTime;
                if ( m_dummy_mot_timer < 0.0f )
                {
                    m_dummy_mot_timer = 0.0f;

                    setMotKind( MotKind.NULL );
                }
            }

            // Runs after the countdown, so a dummy motion that just expired is already cleared
            // when the queue is asked to advance.
            m_handreq.callback( this, false );

            m_tehai.OnUpdate();
            m_sutehai.OnUpdate();
            m_nakihai.OnUpdate();
        }

        //------------------------------------
        public void addPlayHandMotion( HandRequest in_req )
        {
            m_handreq.addRequest( in_req );
        }

        //------------------------------------
        public void requestPlayHandMotion( HandRequest in_req )
        {
            // The request is always queued. It starts at once only when neither a dummy motion nor
            // a hand motion for this seat and cut-in flag is playing, by running one callback now
            // instead of waiting for the next frame.
            addPlayHandMotion( in_req );

            if ( isPlayingDummy() )
            {
                return;
            }

            if ( HandControl.isPlaying( m_seat, m_is_for_cutin ) )
            {
                return;
            }

            callback();
        }

        //------------------------------------
        public void reqDummyMotion( MotKind m_kind, float in_time = -1.0f )
        {
            // A negative time, including the default -1, means the configured default length; a
            // time of 0 sets no countdown, so isPlayingDummy stays false while the kind is still
            // set.
            if ( in_time < 0 )
            {
                in_time = DispConfig.getDummyMotionDefaultLength();
            }
            m_dummy_mot_timer = in_time;
            setMotKind( m_kind );
        }

        //------------------------------------
        public bool isPlayingDummy()
        {
            if ( m_dummy_mot_timer > 0.0f )
            { 
                return true;
            }
            return false;
        }

        //------------------------------------
        public void setMotKind( MotKind in_kind )
        {
            // A NULL current kind is not saved, so the old kind survives a NULL gap: TSUMO, then
            // NULL, then SUTEHAI leaves the old kind as TSUMO.
            if ( m_mot_kind != MotKind.NULL )
            {
                m_mot_kind_old = m_mot_kind;
            }
            m_mot_kind = in_kind;
        }

        //------------------------------------
        public MotKind getMotKind()
        {
            return( m_mot_kind );
        }

        //------------------------------------
        public MotKind getOldMotKind()
        {
            return( m_mot_kind_old );
        }

        //------------------------------------
        public bool isWaitingHandRequest()
        {
            // With no queue, reports that nothing is waiting.
            if ( m_handreq == null ) 
            {
                return( false );
            }

            if ( m_handreq.isWaitingRequest() )
            {
                return( true );
            }
            return( false );
        }

        //------------------------------------
        public void cancelHandForce()
        {
            if ( m_handreq == null )
            {
                return;
            }
            m_handreq.cancelForce( this );
        }

        //------------------------------------
        public void addSutehai( PaiNum in_painum, bool in_is_reach )
        {
            bool is_reach = in_is_reach;

            // While a sideways period is open, each discard is forced sideways until
            // isPastSutehaiLocatedSideways(0) reports true, which closes the period and asks for a
            // border update.
            if ( m_sutehai.checkSidewayPeriod() )
            {
                if ( m_sutehai.isPastSutehaiLocatedSideways( 0 ) ) 
                {
                    m_sutehai.endSidewayPeriod( );
                    m_handreq.reqUpdateSutehaiBorder();
                }
                else
                {
                    is_reach = true;
                }
            }

            m_sutehai.add( in_painum, is_reach );
            // Tests the caller's flag, not the forced one, so only a real reach discard opens a
            // new sideways period and requests a border update.
            if ( in_is_reach )
            {
                m_handreq.reqUpdateSutehaiBorder();
                m_sutehai.beginSidewayPeriod( );
            }
        }

        //------------------------------------
        public void recalcTranslationAll()
        {
            m_tehai.recalcTranslation();

            // Discards are repositioned here only when hands are disabled or in hand error mode.
            if ( !DispConfig.checkHandEnable() || DispManager.isHandErrorMode() )
            {
                m_sutehai.recalcTranslation();
            }

            m_nakihai.recalcTranslation();
        }

        //------------------------------------
        public void recalcCombineMeshes()
        {
            GameObject[] sutehai0;
            GameObject[] sutehai1;
            GameObject[] sutehai;

            sutehai0 = m_sutehai.getGameObjectArray_Freezed();
            // For seat 0, called tiles are left out of the combined mesh when the seat-0 hand is
            // not displayed.
            if ( !DispConfig.checkDispSeat0Tehai() && m_seat == 0 )
            {
                GameObject[] empty_obj = new GameObject[0];
                sutehai1 = empty_obj;
            }
            else
            {
                sutehai1 = m_nakihai.getGameObjectArray_WithoutMotion();
            }
            // Frozen discards go first, then called tiles, copied into one array for combining.
            sutehai = new GameObject[ sutehai0.Length + sutehai1.Length ];
            int idx = 0;
            
            foreach ( GameObject obj in sutehai0 )
            {
                sutehai[ idx ] = obj;
                idx++;
            }
            
            foreach ( GameObject obj in sutehai1 )
            {
                sutehai[ idx ] = obj;
                idx++;
            }

            m_mesh_combiner.combineGameObjectMeshes( sutehai );
        }

        //------------------------------------
        public void clearPaiShadow()
        {
            m_pai_shadow.clearShadow();
            m_pai_shadow.combineShadow();
        }

        //------------------------------------
        public void updatePaiShadow()
        {
            // With shadows off, returns before clearing, so whatever shadow exists stays as it is.
            if ( DispConfig.getShadowLevel() == DispConfig.ShadowLevel.NONE )
            {
                return; 
            }

            m_pai_shadow.clearShadow();

            Vector3 pai_light_pos = DispManager.getPaikageLightPos();

            // For cut-in seats the light is shifted by the offset between the cut-in and default
            // layout roots, keeping its position relative to the cut-in tiles.
            if ( m_is_for_cutin )
            {
                GameObject root_obj   = DispConfig.getLayoutRoot( DispConfig.LayoutID.DEFAULT_SPACE );
                GameObject cutin_obj  = DispConfig.getLayoutRoot( DispConfig.LayoutID.CUTIN_SPACE );
                Vector3    cutin_diff = cutin_obj.transform.position - root_obj.transform.position;

                pai_light_pos += cutin_diff;
            }

            m_pai_shadow.setInvisibleLightPos( pai_light_pos );

            // Shadows are added for hand, discards, called tiles and wall, then combined once.
            addTehaiShadows();
            addSutehaiShadows();
            addNakihaiShadows();
            addYamahaiShadows();

            m_pai_shadow.combineShadow();
        }

        //------------------------------------
        private void addTehaiShadows()
        {
            GameObject[] tehai_obj = m_tehai.getGameObjectArray_WithBlank();

            DispConfig.ShadowShaderType shadow_shader_type;
            // Cut-in takes priority over agari mode; otherwise the default shader type applies.
            shadow_shader_type = DispManager.DefaultShadowShader;
            {
                if ( m_is_for_cutin ) 
                {
                    shadow_shader_type = DispManager.CutinShadowShader;
                }
                else
                if ( DispManager.IsAgariPaikageMode )
                {
                    shadow_shader_type = DispManager.AgariShadowShader;
                }
            }

            // DEFAULT, FLAT and any other type give each visible hand tile its own shadow.
            switch ( shadow_shader_type )
            {
            case DispConfig.ShadowShaderType.DEFAULT:
            case DispConfig.ShadowShaderType.FLAT:
            default:
                foreach ( GameObject paiobj in tehai_obj )
                {
                    if ( paiobj == null || paiobj.GetComponent<Renderer>() == null )
                    {
                        continue;
                    }

                    if ( !paiobj.GetComponent<Renderer>().enabled )
                    {
                        continue;
                    }
                    m_pai_shadow.addShadowObject( paiobj, DispConfig.getPaiSize(), m_is_for_cutin );
                }
                break;
            // LAYERED merges runs of neighbouring tiles into one box shadow. A run ends at a
            // missing or hidden tile, or when a tile lies more than 1.2 tile widths from the
            // previous visible tile.
            case DispConfig.ShadowShaderType.LAYERED:
                {
                    MyBounds cur_bounds      = null;
                    Vector3 prev_position    = new Vector3( 0, 0, 0 );
                    float distance           = DispConfig.getPaiSize().x * 1.2f;
                    float squared_distance   = distance * distance;

                    foreach ( GameObject paiobj in tehai_obj )
                    {
                        bool is_enable_obj = true;
                        bool need_to_save  = false;

                        if ( paiobj == null || paiobj.GetComponent<Renderer>() == null || !paiobj.GetComponent<Renderer>().enabled )
                        {
                            need_to_save  = true;
                            is_enable_obj = false;
                        }
                        else
                        {
                            Vector3 cur_position = paiobj.gameObject.transform.localPosition;
                            // Compared squared: with a tile width of 10 the limit is 12, squared
                            // 144, so a 13-unit gap gives 169 and starts a new box. prev_position
                            // is not updated for hidden tiles.
                            float f = ( cur_position - prev_position ).sqrMagnitude;
                            prev_position        = cur_position;

                            if ( f > squared_distance )
                            {
                                need_to_save = true;
                            }
                        }

                        if ( need_to_save )
                        {
                            // The first visible tile may also trigger a save, but with no open run
                            // there is nothing to flush.
                            if ( cur_bounds != null )
                            {
                                Matrix4x4 m  = cur_bounds.getCenterMatrix();
                                Vector3   sv = cur_bounds.getSizeVector();
                                m_pai_shadow.addShadow( m, sv, m_is_for_cutin );
                                cur_bounds = null;
                            }
                        }

                        if ( is_enable_obj )
                        {
                            if ( cur_bounds == null )
                            {
                                cur_bounds = new MyBounds();
                            }
                            cur_bounds.addObject( paiobj, DispConfig.getPaiSize(), false, false, false );
                        }
                    }
                    // Flushes the last open run.
                    if ( cur_bounds != null )
                    {
                        Matrix4x4 m  = cur_bounds.getCenterMatrix();
                        Vector3   sv = cur_bounds.getSizeVector();
                        m_pai_shadow.addShadow( m, sv, m_is_for_cutin );
                    }
                }
                break;
            }
        }

        //------------------------------------
        private void addSutehaiShadows()
        {
            GameObject[] sutehai_obj = m_sutehai.getGameObjectArray();

            // Discard shadows are added only for the textured levels; every other level adds
            // nothing.
            switch ( DispConfig.getShadowLevel() )
            {
            case DispConfig.ShadowLevel.TEXTURED:
            case DispConfig.ShadowLevel.TEXTURED_SOFT:
                foreach ( GameObject paiobj in sutehai_obj )
                {
                    if ( paiobj.GetComponent<Renderer>() == null )
                    {
                        continue;
                    }

                    if ( !paiobj.GetComponent<Renderer>().enabled )
                    {
                        continue;
                    }
                    m_pai_shadow.addShadowObject( paiobj, DispConfig.getPaiSize(), m_is_for_cutin );
                }
                break;
            case DispConfig.ShadowLevel.NONE:
                break;
            }
        }

        //------------------------------------
        public void addNakihaiShadows()
        {
            GameObject[] nakihai_obj = m_nakihai.getGameObjectArray( PaiNum.PN_NULL, true, false );

            // Same rule as the discards: textured levels only, skipping tiles with no renderer or
            // a disabled one.
            switch ( DispConfig.getShadowLevel() )
            {
            case DispConfig.ShadowLevel.TEXTURED:
            case DispConfig.ShadowLevel.TEXTURED_SOFT:
                foreach ( GameObject paiobj in nakihai_obj )
                {
                    if ( paiobj.GetComponent<Renderer>() == null )
                    {
                        continue;
                    }

                    if ( !paiobj.GetComponent<Renderer>().enabled )
                    {
                        continue;
                    }
                    m_pai_shadow.addShadowObject( paiobj, DispConfig.getPaiSize(), m_is_for_cutin );
                }
                break;
            case DispConfig.ShadowLevel.NONE:
                break;
            }
        }

        //------------------------------------
        public void addYamahaiShadows()
        {
            // The wall adds its own shadows into the shared builder, again only at the textured
            // levels.
            if ( m_yamahai == null )
            {
                return;
            }

            switch ( DispConfig.getShadowLevel() )
            {
            case DispConfig.ShadowLevel.TEXTURED:
            case DispConfig.ShadowLevel.TEXTURED_SOFT:
                m_yamahai.addYamahaiShadows( m_pai_shadow );
                break;
            case DispConfig.ShadowLevel.NONE:
                break;
            }
        }

    }
} // ObjDisp
