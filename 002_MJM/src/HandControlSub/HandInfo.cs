/*
 * Drives one animated hand model for a seat, either the normal table hand or the cut-in copy, and
 * moves a request's pai objects along with it. The constructor instantiates the prefab, parents it
 * under the seat's layout space and caches the hand, bone and material objects. request() starts a
 * clip and reparents the pai onto the same space, callback() is then run each frame to place the
 * pai, crossfade them, fire sounds and rebuild the shadow, and end() undoes the reparenting. Only
 * one request can run at a time: m_reqarg is non-null from request() until end().
 */
using System;
using UnityEngine;
using ObjDisp;
using BribeVex;

namespace HandControlSub
{
    partial class HandInfo 
    {
        public bool m_is_for_cutin ;
        public int m_seat ;
        public GameObject m_gobj ;
        public GameObject m_righthand_gobj ;
        public GameObject m_lefthand_gobj ;
        public Animation m_animation ;
        /// <summary>
        /// Bone transforms PAI00 to PAI13 found under the hand root; entry i gives the pose for pai
        /// i of the request, and null entries are skipped.
        /// </summary>
        public Transform[] m_pai_parents ;
        /// <summary>
        /// Parent of each pai before request() moved it, indexed like the pai list, so end() can
        /// put it back; cleared at both request and end.
        /// </summary>
        public Transform[] m_pai_original_parents ;
        /// <summary>
        /// Shadow builder under the layout space; stays null when the seat has no space object,
        /// which is why every use is null-checked.
        /// </summary>
        public CubeShadow m_pai_shadow ;

        /// <summary>
        /// The right hand's own renderer material, saved so finishScreenGodHand can restore it;
        /// only set for seat 0 when god-hand blur is OFF.
        /// </summary>
        private Material m_righthand_material ;
        private Material m_godhand_material ;
        private Material m_small_godhand_material ;
        private Material m_yokokuhand_material ;

        /// <summary>
        /// Current request; non-null exactly while a motion is owned, and request() refuses a
        /// second one until end() clears it.
        /// </summary>
        private HandControl.ReqArg m_reqarg ;
        private bool m_is_playing ;
        /// <summary>
        /// Animation time seen by the previous calcSound call, so each call asks for sound events
        /// in the span since then.
        /// </summary>
        private float m_last_time ;
        /// <summary>
        /// Seconds of real time since request(); callback ends the motion and enters hand error
        /// mode once it passes 10.
        /// </summary>
        private float m_timeout_timer ;

        /// <summary>
        /// Bounds for a request's own speed: 0.5 to 100; MAX is also used for layout test and
        /// recovery mode.
        /// </summary>
        private readonly float MOT_SPEED_MIN = 0.5f ;
        private readonly float MOT_SPEED_MAX = 100.0f ;
        /// <summary>
        /// Set on the state once the cutoff point is reached so the clip runs past its length on
        /// the next update and isPlaying turns false.
        /// </summary>
        private readonly float MOT_SPEED_FOR_MOTION_CUTOFF = 1000000.0f ;

        public HandInfo( int in_seat , bool in_is_for_cutin , GameObject in_gobj_prefab ) 
        {
            m_is_for_cutin = in_is_for_cutin;
            m_seat = in_seat;

            // On any failure below the constructor logs, pauses the editor and returns, leaving
            // the remaining fields unset.
            m_gobj = UnityEngine.Object.Instantiate( in_gobj_prefab );
            if ( m_gobj == null ) 
            {
                Debug.LogError( "hand instantiate failed." );
                Debug.Break();
                return ;
            }
            m_animation = m_gobj.GetComponent<Animation>();
            
            if ( m_animation == null ) 
            {
                Debug.LogError( "hand model doesn't have animation component." );
                Debug.Break();
                return ;
            }
            
            if ( in_is_for_cutin == true ) 
            {
                m_gobj.name = "(pr)CutinHand" + m_seat ;
            }
            else 
            {
                m_gobj.name = "(pr)Hand" + m_seat ;
            }
            
            // The hand and, later, its pai all share this seat space as parent, so hand offsets
            // and pai offsets are in the same coordinates.
            GameObject space_object = null ; 
            if ( m_is_for_cutin == true ) 
            {
                space_object = DispConfig.getLayoutSeat( m_seat , DispConfig.LayoutID.CUTIN_SPACE ) ;
            }
            else 
            {
                space_object = DispConfig.getLayoutSeat( m_seat , DispConfig.LayoutID.DEFAULT_SPACE ) ;
            }
            if ( space_object != null ) 
            {
                m_gobj.transform.parent = space_object.transform ;
                m_gobj.transform.localPosition = Vector3.zero ;
                m_gobj.transform.localRotation = Quaternion.identity ;
                m_gobj.transform.localScale    = Vector3.one ;
              
                if ( m_is_for_cutin == true ) 
                {
                    // Cut-in hands use the cut-in shader for both shader arguments; normal hands
                    // pass separate default and agari shaders.
                    m_pai_shadow = new CubeShadow( "HandPaiShadow" , 
                                                   space_object, 
                                                   14,
                                                   DispManager.CutinShadowShader,
                                                   DispManager.CutinShadowShader);
                }
                else 
                {
                    m_pai_shadow = new CubeShadow( "HandPaiShadow" , 
                                                   space_object, 
                                                   14,
                                                   DispManager.DefaultShadowShader,
                                                   DispManager.AgariShadowShader);
                    
                }
            }
            
            // Runs after the model is placed, then initHandFirst caches the hands and bones; the
            // hand starts idle with no request.
            ObjDispUtil.disableShadowCastFlagsRecrusively( m_gobj ) ;
            initHandFirst();
            m_is_playing = false ; 
            m_last_time = 0.0f ;
            m_timeout_timer = 0.0f ;
        }
        
        public void Dispose()
        {
            // Releases only the shadow; the instantiated hand object is not destroyed here.
            if ( m_pai_shadow != null ) 
            {
                m_pai_shadow.Dispose();
                m_pai_shadow = null ; 
            }

        }
        
        private HandInfo() { }

        private void addNormalShadow()
        {
            // Walks the pai list from last to first; the shadow level test does not depend on the
            // pai, so at any level other than TEXTURED or TEXTURED_SOFT the first non-null pai
            // breaks the loop and no shadow is added.
            for ( int x = m_reqarg.m_pai_list.Length - 1 ; x >=0 ; x -- ) 
            {
                HandControl.HandPai pai = m_reqarg.m_pai_list[ x ] ;
                if ( pai == null ) 
                {
                    continue;
                }
                GameObject paiobj = pai.m_gobj ;
                if ( paiobj == null ) 
                {
                    continue;
                }

                bool flg_create_shadow = false;

                switch( DispConfig.getShadowLevel() ) 
                {
                case DispConfig.ShadowLevel.TEXTURED:
                case DispConfig.ShadowLevel.TEXTURED_SOFT:
                    flg_create_shadow = true;
                    break;
                default:
                    break;
                }

                if ( flg_create_shadow == false ) 
                {
                    break;
                }

                m_pai_shadow.addShadowObject( 
                    m_reqarg.m_pai_list[ x ].m_gobj , DispConfig.getPaiSize() , false ) ; 
            }

        }

        /// <summary>
        /// Per-frame update, and also the last step of cancelForce with in_cancel_force true. The
        /// shadow is cleared on every call and rebuilt only while the motion plays; a finished
        /// motion ends here unless m_dont_close keeps it on its last pose until a forced cancel.
        /// </summary>
        public void callback( bool in_cancel_force ) 
        {
            if ( m_pai_shadow != null ) 
            {
                m_pai_shadow.clearShadow();
            }
            
            if ( m_is_playing == true ) 
            {
                m_timeout_timer += Time.deltaTime ;
                
                // Offsets and crossfades are applied before the end test, so the frame on which
                // the clip finishes still places the pai at their final pose.
                calcOffset() ;
                calcCrossfade() ;
                if ( isPlaying() == true ) 
                {
                    AnimationState state = null ; 
                    if ( tryGetCurrentAnimationState( out state ) ) 
                    {
                        // Example: clip length 2.0 with m_cutoff_time 0.5 gives 1.5; from time 1.5
                        // the speed jumps to MOT_SPEED_FOR_MOTION_CUTOFF, skipping the last half
                        // second.
                        float cutoff_time = state.clip.length - m_reqarg.m_cutoff_time;
                        if ( state.time >= cutoff_time ) 
                        {
                            state.speed = MOT_SPEED_FOR_MOTION_CUTOFF ;
                        }
                    }

                    if ( in_cancel_force == false ) 
                    {
                        // A forced cancel skips sounds, so events between the last update and the
                        // clip end are never played.
                        calcSound();
                    }
                    
                    if ( m_pai_shadow != null ) 
                    {
                        Vector3 statue_lightpos = DispManager.getPaikageLightPos();
                        
                        // The light position is given for the default space; for a cut-in hand it
                        // is moved by the offset between the two layout roots so the shadow falls
                        // the same way in the cut-in space.
                        if ( m_is_for_cutin ) 
                        {
                            GameObject defaultspace_object = DispConfig.getLayoutRoot(DispConfig.LayoutID.DEFAULT_SPACE);             
                            GameObject cutinspace_object = DispConfig.getLayoutRoot(DispConfig.LayoutID.CUTIN_SPACE);
                            
                            Vector3 diff = ( cutinspace_object.transform.position - defaultspace_object.transform.position ) ; 
                            statue_lightpos += diff ; 
                        }
                        m_pai_shadow.setInvisibleLightPos( statue_lightpos ) ;
                        
                        addNormalShadow();
                        m_pai_shadow.combineShadow();
                    }

                    // Same 10 second limit that request() applies to the clip length.
                    if ( m_timeout_timer > 10.0f) 
                    {
                        end();
                        DispManager.reqHandErrorMode();
                    }
                }
                else if ( m_reqarg.m_dont_close == true) 
                {
                    if ( in_cancel_force == true ) 
                    {
                        end() ;
                    }
                }
                else 
                {
                    // The clip has just run out: one last calcSound plays events between the
                    // previous update and the end, then the request is released.
                    if ( in_cancel_force == false ) 
                    {
                        calcSound();
                    }
                    end() ;
                }
            }
            else 
            {
                if ( m_pai_shadow != null ) 
                {
                    // With no motion the shadow was cleared above and is combined again without
                    // new objects.
                    m_pai_shadow.combineShadow();
                }
            }
        }
        
        
        /// <summary>今のリクエストのアニメーション状態（リクエストがなければ false）</summary>
        private bool tryGetCurrentAnimationState( out AnimationState out_state )
        {
            out_state = null ;
            // False when there is no request or clip, or when the Animation has no state under the
            // clip's name, e.g. after end() removed it.
            if ( m_animation == null || m_reqarg == null || m_reqarg.m_mot_info == null || m_reqarg.m_mot_info.m_clip == null )
            {
                return false ;
            }
            out_state = m_animation[ m_reqarg.m_mot_info.m_clip.name ] ;
            return out_state != null ;
        }

        public bool isPlaying() 
        {
            AnimationState state = null ; 
            if ( ! tryGetCurrentAnimationState( out state ) ) 
            {
                return false ;
            }
            
            // The clip uses ClampForever, so the state keeps its last pose and its time keeps
            // growing; the end is found by comparing time with length.
            if ( state.time >= state.length ) 
            {
               return false;
            }			

            return true;
        }
        
        public float getCurrentTime() 
        {
            AnimationState state = null ; 
            if ( ! tryGetCurrentAnimationState( out state ) ) 
            {
                return 0.0f ;
            }

            return state.time ;
        }


        /// <summary>
        /// Returns 0 with no request; otherwise the motion header's effect timing, read without a
        /// null check on m_mothead.
        /// </summary>
        public float getEffectTiming( int cnt = 0 ) 
        {
            if ( m_reqarg == null ) 
            {
                return 0 ; 
            }
            return m_reqarg.m_mot_info.m_mothead.getEffectTiming() ; 
        }
        public float getPaiStopTiming( ) 
        {
            if ( m_reqarg == null ) 
            {
                return 0 ; 
            }
            return m_reqarg.m_mot_info.m_mothead.getPaiStopTiming() ; 
        }


        /// <summary>
        /// Jumps straight to the end: time is set to the length and the final frame is sampled onto
        /// the model at once, so the callback below places the pai at their end pose and always
        /// calls end().
        /// </summary>
        public void cancelForce() 
        {
            AnimationState state = null ; 
            if ( ! tryGetCurrentAnimationState( out state ) ) 
            {
                return ;
            }

            state.time = state.length ; 
            
            {
                AnimationClip clip = m_animation.GetClip( m_reqarg.m_mot_info.m_clip.name ) ;
                clip.SampleAnimation( m_gobj , clip.length ) ;
                callback( true ) ; 
            }
        }
        /// <summary>
        /// Starts a motion. Returns false if one is already running, or if the clip length is
        /// negative or 10 seconds or more, in which case the request is ended at once and hand
        /// error mode is set.
        /// </summary>
        public bool request( HandControl.ReqArg in_reqarg ) 
        {
            if ( m_reqarg != null ) 
            {
                Debug.LogError( "double motion requested.") ;
                Debug.Break();
                return false;
            }
            m_reqarg = in_reqarg ; 
            

            
            // The clip is added per request and removed in end(), so the state found under its
            // name belongs to this request.
            m_animation.AddClip( m_reqarg.m_mot_info.m_clip , m_reqarg.m_mot_info.m_clip.name ) ; 
            AnimationState state = m_animation[ m_reqarg.m_mot_info.m_clip.name ] ;
            
            state.wrapMode = WrapMode.ClampForever ;
            
            // Speed precedence: layout test and recovery mode use MOT_SPEED_MAX, replay uses the
            // console replay speed, and only then the request speed. Example: m_speed 200 becomes
            // 100, 0.1 becomes 0.5, and 1.0 leaves the state speed as it is.
            if ( DispManager.checkEnableLayoutTest() == true) 
            {
                state.speed = MOT_SPEED_MAX ;
            }
            else if ( SpAPI.IsRecoveryMode() == true ) 
            {
                state.speed = MOT_SPEED_MAX ;   
            }
            else if ( SpAPI.IsReplayGSE() == true ) 
            {
                state.speed = GameConsole.getReplaySpeed();
            }
            else if ( in_reqarg.m_speed != 1.0f) 
            {
                float speed = in_reqarg.m_speed ;
                
                float clamp_speed = Mathf.Clamp( speed, MOT_SPEED_MIN, MOT_SPEED_MAX);
                
                state.speed = clamp_speed;
            }
            
            state.time = m_reqarg.m_start_time ;
            
            m_animation.Play( m_reqarg.m_mot_info.m_clip.name ) ;

            m_righthand_gobj.SetActive( true ) ;
            
            MotHead mothead = m_reqarg.m_mot_info.m_mothead ;
            if ( mothead != null ) 
            {
                // The left hand is shown only for two-handed motions; end() hides both again.
                if ( mothead.getMotionType() == MotHead.MotionType.BOTH_HAND ) 
                {
                    m_lefthand_gobj.SetActive( true ) ;
                }

                if ( m_reqarg.m_mot_kind == MotKind.TSUMO || m_reqarg.m_mot_kind == MotKind.SUTEHAI ) 
                {
                    // For draw and discard motions a positive fade-in timing replaces m_start_time
                    // as the starting point.
                    float fade_in_timing = mothead.getFadeInTiming() ;
                    if ( fade_in_timing > 0.0f ) 
                    {
                        m_animation[ m_reqarg.m_mot_info.m_clip.name ].time = fade_in_timing ;
                    }
                }
            }

            m_gobj.transform.localPosition = Vector3.zero ;
            m_gobj.transform.localScale    = Vector3.one ;

            // Both pai loops index the 14-entry arrays, so the pai list must not hold more than 14
            // entries.
            for ( int x = 0 ; x < 14 ; x ++ ) 
            {
                m_pai_original_parents[ x ] = null;
            }



            if ( m_reqarg.m_pai_list != null) 
            {
                int pailen = m_reqarg.m_pai_list.Length;
                for( int x = 0 ; x < pailen ; x ++)
                {
                    HandControl.HandPai pai = m_reqarg.m_pai_list[ x ] ;
                    if ( pai == null ) 
                    {
                        continue ;
                    }
                    GameObject paiobj = pai.m_gobj ;
                    if ( paiobj == null ) 
                    {
                        continue ;
                    }

                    // The old parent is recorded before the pai is moved under the hand's seat
                    // space; its local transform is zeroed here and calcOffset sets the real pose
                    // every frame.
                    m_pai_original_parents[ x ] = paiobj.transform.parent ;
                    
                    if ( m_is_for_cutin == true ) 
                    {
                        paiobj.transform.parent = DispConfig.getLayoutSeat( m_seat , DispConfig.LayoutID.CUTIN_SPACE ).transform ;
                    }
                    else 
                    {
                        paiobj.transform.parent = DispConfig.getLayoutSeat( m_seat , DispConfig.LayoutID.DEFAULT_SPACE ).transform ;
                    }
                    
                    paiobj.transform.localPosition = Vector3.zero ;
                    paiobj.transform.localRotation = Quaternion.identity ;
                    paiobj.transform.localScale = Vector3.one ;

                    // With the hand pai plane enabled, a discard changes the layer only of the
                    // last pai in the list; a cut-in hand uses layer 19 and a normal one layer 18.
                    if ( DispConfig.checkUseHandPaiPlane() == true) 
                    {
                        if ( m_reqarg.m_mot_kind == MotKind.SUTEHAI && x != pailen - 1) 
                        {
                            continue ;
                        }
                        
                        if ( m_is_for_cutin == true) 
                        {
                            paiobj.layer = 19 ;
                        }
                        else 
                        {
                            paiobj.layer = 18 ; 
                        }
                    }
                }
            }

            m_is_playing = true ; 
            m_last_time = 0f;
            
            m_timeout_timer = 0.0f ;
            
            // Checked after the request is fully set up, because end() needs the clip, hands and
            // pai list in place to undo them.
            if ( state.length < 0.0f || state.length >= 10.0f )
            {
                end() ;
                DispManager.reqHandErrorMode();
                return false ;
            }
        
            return true ;
        }
        
        /// <summary>
        /// Releases the current request; needs a non-null m_reqarg. Removes the clip, hides both
        /// hands, returns or destroys each pai, drops the request's references, and resets state so
        /// request() accepts a new motion.
        /// </summary>
        private void end() 
        {
            m_animation.RemoveClip( m_reqarg.m_mot_info.m_clip.name ) ; 
            
            m_righthand_gobj.SetActive( false ) ;            
            m_lefthand_gobj.SetActive( false ) ;
            
            if ( m_reqarg.m_pai_list != null ) 
            {
                int pailen = m_reqarg.m_pai_list.Length;
                for( int x = 0 ; x < pailen ; x ++)
                {
                    HandControl.HandPai pai = m_reqarg.m_pai_list[ x ] ;
                    if ( pai == null ) 
                    {
                        continue ;
                    }
                    GameObject paiobj = pai.m_gobj ;
                    if ( paiobj == null ) 
                    {
                        continue ;
                    }
                    
                    ObjDispUtil.finishCrossfade( paiobj ) ;
                    
                    bool flg_destroy = false;
                    // Pai on layer 19, the cut-in plane layer, or already on 15 move to layer 15
                    // and are destroyed unless the cut-in plane is still active; every other pai
                    // goes to layer 12 and is returned.
                    if ( paiobj.layer == 19 || paiobj.layer == 15 ) 
                    {
                        paiobj.layer = 15 ; 
                        flg_destroy = true ;
                    }
                    else 
                    {
                        paiobj.layer = 12 ;
                    }
                    
                    if ( flg_destroy == true && OverlayCutin.isCutinPlaneActive() == false ) 
                    {
                        UnityEngine.Object.Destroy( paiobj ) ;
                    }
                    else 
                    {
                        // A pai whose old parent was null stays under the seat space.
                        if ( m_pai_original_parents[ x ] == null ) 
                        {
                            continue ; 
                        }
                        
                        Transform childtransform = paiobj.transform;
                        // World position and rotation are saved before reparenting and written
                        // back, so the pai stays where the motion left it; its local scale is not
                        // restored.
                        Vector3  savepos = childtransform.position ; 
                        Quaternion saverotate = childtransform.rotation ;
                        
                        paiobj.transform.parent = m_pai_original_parents[ x ] ;
                        paiobj.transform.position = savepos ; 
                        paiobj.transform.rotation = saverotate ; 
                    }
                }

                // Drops the request's references to the pai so the caller's list no longer points
                // at objects that may have been destroyed above.
                for( int x = 0 ; x < pailen ; x ++ ) 
                {
                    if ( m_reqarg.m_pai_list[ x ] != null ) 
                    {
                        m_reqarg.m_pai_list[ x ].m_gobj = null;
                    }
                    m_reqarg.m_pai_list[ x ] = null;
                }
                m_reqarg.m_pai_list = null;    
                
                if ( m_reqarg.m_crossfade_end_action_list != null ) 
                {
                    m_reqarg.m_crossfade_end_action_list.Clear() ;
                }
            }
            
            for ( int i = 0 ; i < 14 ; i ++ ) 
            {
                m_pai_original_parents[ i ] = null ; 
            }
            
            if ( m_pai_shadow != null ) 
            {
                m_pai_shadow.clearShadow();
            }

            m_reqarg = null ;
            m_is_playing = false ; 
            m_last_time = 0f;
        }
        
        private void initHandFirst() 
        {
            // Always animating keeps bones updating when the hand is off screen, and nothing plays
            // until request() calls Play.
            m_animation.cullingType = AnimationCullingType.AlwaysAnimate ;
            m_animation.playAutomatically = false ;

            // Every direct child starts inactive; initSingleHandFirst then finds the two hands,
            // and request() shows them.
            for ( int i = 0; i < m_gobj.transform.childCount ; i++) 
            {
                Transform child = m_gobj.transform.GetChild(i) ; 
                if ( child == null )  { continue ; }
                child.gameObject.SetActive( false ) ;
            }
            
            // If either hand is missing, setup stops here and the god-hand materials and the pai
            // bone arrays are not created.
            if ( ! initSingleHandFirst( ref m_righthand_gobj , "right_hand" , HandID.RIGHT ) ) 
            {
                return ;
            }
            if ( ! initSingleHandFirst( ref m_lefthand_gobj , "left_hand" , HandID.LEFT ) ) 
            {
                return ; 
            }

            // God-hand materials are only prepared for seat 0 with blur OFF and a renderer on the
            // right hand; the three new materials reuse the hand's main texture with different
            // shaders.
            if ( DispConfig.getGodHandBlurType() == DispConfig.GodhandBlurType.OFF && 
                m_seat == 0 &&
                m_righthand_gobj != null &&
                m_righthand_gobj.GetComponent<Renderer>() != null ) 
            {
                m_righthand_material = m_righthand_gobj.GetComponent<Renderer>().material ;
                
                m_godhand_material = new Material( Shader.Find( "MJM/GodHand" ) );
                m_godhand_material.mainTexture = m_righthand_material.mainTexture ;
                
                m_small_godhand_material = new Material( Shader.Find( "MJM/SmallGodHand" ) );
                m_small_godhand_material.mainTexture = m_righthand_material.mainTexture ;
                
                m_yokokuhand_material =  new Material( Shader.Find( "MJM/YokokuHand" ) );
                m_yokokuhand_material.mainTexture = m_righthand_material.mainTexture ;
            }

            
            m_pai_parents = new Transform[ 14 ] ;
            for( int x = 0 ; x < 14 ; x ++ ) 
            {
                // Example: x = 3 gives "PAI03". Find looks only at direct children of the hand
                // root, and a missing bone leaves a null entry that calcOffset_SUTE skips.
                string pai_name = string.Format( "PAI{0:00}" , x ) ;

                Transform pai_parent = m_gobj.transform.Find( pai_name ) ; 
                if ( pai_parent == null ) 
                {
                    Debug.LogError( "hand bone doesn't have PAI00-13 transforms." ) ;
                    Debug.Break() ; 
                    continue ;
                }
                m_pai_parents[ x ] = pai_parent ;
            }

            m_pai_original_parents = new Transform[ 14 ] ;
        }

        /// <summary>
        /// Finds the named child, stores it through the ref field, sets its layer (14 for cut-in,
        /// 20 for seat 0, 11 otherwise) and fixes its renderer bounds, then leaves it inactive. The
        /// renderer is read from m_lefthand_gobj or m_righthand_gobj, which works only because
        /// ret_gobj is that same field and was just set.
        /// </summary>
        private bool initSingleHandFirst( ref GameObject ret_gobj , string in_hand_name , HandID in_hand_id ) 
        {
            //子の何れかにあるはず。
            Transform righthand = m_gobj.transform.Find( in_hand_name ) ; 
            
            if ( righthand == null ) 
            {
                Debug.LogError( "hand model doesn't have " + in_hand_name) ;
                Debug.Break() ; 
                return false;
            }
            ret_gobj = righthand.gameObject ; 

            ret_gobj.SetActive( true );
            if ( m_is_for_cutin == true )
            {
                ret_gobj.layer = 14 ;    //演出専用
            }
            else if ( m_seat == 0 )
            {
                ret_gobj.layer = 20 ;  //自分の手
            }
            else 
            {
                ret_gobj.layer = 11 ;  //通常
            }

            
            SkinnedMeshRenderer skinnedMeshRenderer = null ; 
            if ( in_hand_id == HandID.LEFT ) 
            {
                skinnedMeshRenderer = m_lefthand_gobj.GetComponent<SkinnedMeshRenderer>();
            }
            else 
            {
                skinnedMeshRenderer = m_righthand_gobj.GetComponent<SkinnedMeshRenderer>();
            }
            if ( skinnedMeshRenderer != null ) 
            {
                // Fixed local bounds replace per-frame recalculation: a 60-unit cube centred at
                // (-30,-30,0) for the right hand, so x and y run from -60 to 0, and at (30,-30,0)
                // for the left hand.
                skinnedMeshRenderer.updateWhenOffscreen = false;
                
                Vector3 center = new Vector3( -30.0f , -30f , 0.0f ) ;
                if ( in_hand_id == HandID.LEFT ) 
                {
                    center.x = 30.0f ; 
                }
                Vector3 size   = new Vector3( 60f , 60f , 60f);
                
                Bounds bounds = new Bounds( center , size ) ;
                skinnedMeshRenderer.localBounds = bounds ;
                
            }
            ret_gobj.SetActive( false );

            return true ;
        }

        /// <summary>
        /// Turns the current time into a 0 to 1 rate between the header's offset start and end
        /// timings. Example: start 0.2, end 0.6, time 0.4 gives 0.5, so offset and scale sit
        /// halfway between the request's start and end values. Before start the rate stays 0 and
        /// after end it stays 1.
        /// </summary>
        private void calcOffset() 
        {
            MotHead mothead = m_reqarg.m_mot_info.m_mothead ;
            if ( mothead == null) 
            {
                return ; 
            }
            float cur_time = getCurrentTime() ;
            float ofs_start_timing = mothead.getOfsStartTiming() ;
            float ofs_end_timing = mothead.getOfsEndTiming() ;
            float ofs_rate = ( cur_time - ofs_start_timing ) / ( ofs_end_timing - ofs_start_timing );
            ofs_rate = Mathf.Clamp01( ofs_rate );

            Vector3 start_ofs = m_reqarg.m_start_ofs ;
            Vector3 end_ofs = m_reqarg.m_end_ofs ;
            
            Vector3 lerp_ofs = Vector3.zero;
            lerp_ofs.x  = Mathf.Lerp( start_ofs.x , end_ofs.x , ofs_rate ) ;
            lerp_ofs.y  = Mathf.Lerp( start_ofs.y , end_ofs.y , ofs_rate ) ;
            lerp_ofs.z  = Mathf.Lerp( start_ofs.z , end_ofs.z , ofs_rate ) ;

            float lerp_scale = Mathf.Lerp( m_reqarg.m_start_scale , m_reqarg.m_end_scale , ofs_rate ) ;
            // Every listed type ends in calcOffset_SUTE, and the two TSUMO types also update the
            // god-hand spot; an unlisted type leaves the hand and pai where they are.
            switch( mothead.getOfsFuncType() ) 
            {
            case MotHead.OfsFunc.TSUMO:
            case MotHead.OfsFunc.GODHAND_TSUMO:
                calcOffset_TSUMO( lerp_ofs , lerp_scale ) ;
                break;
            case MotHead.OfsFunc.SUTE:
                calcOffset_SUTE( lerp_ofs , lerp_scale ) ;
                break;
            case MotHead.OfsFunc.TSUMOAGARI:
                calcOffset_TSUMOAGARI( lerp_ofs , lerp_scale ) ;
                break;
                
            case MotHead.OfsFunc.TAOSHI:
                calcOffset_TAOSHI( lerp_ofs , lerp_scale ) ;
                break;
            case MotHead.OfsFunc.YAMA:
                calcOffset_YAMA( lerp_ofs , lerp_scale ) ;
                break;
            case MotHead.OfsFunc.NAKI:
                calcOffset_NAKI( lerp_ofs , lerp_scale ) ;
                break;
            default:
                break;
            }
            
        }

        private void calcOffset_TSUMO( Vector3 in_lerp_ofs , float in_lerp_scale ) 
        {
            calcOffset_SUTE( in_lerp_ofs , in_lerp_scale ) ;
            
            
            // Only the player's seat drives the god-hand spot, using the screen position of the
            // first pai.
            if ( m_seat == 0 && m_reqarg.m_pai_list[0] != null && m_reqarg.m_pai_list[0].m_gobj != null ) 
            {
                Vector3 worldpos =  m_reqarg.m_pai_list[0].m_gobj.transform.position  ;
                Vector3 pixelpos = ObjDispUtil.DefaultWorldPosToScreenPoint( worldpos ) ;
                
                GameConsole.setGodHandSpotPosition( pixelpos ) ; 
            }
        }
        /// <summary>
        /// Places the hand root at the interpolated offset and uniform scale, then copies each PAI
        /// bone's local pose onto its pai. Because the pai share the hand's parent, bone position
        /// times scale plus offset puts the pai where the bone is. Example: bone (1,2,0), start
        /// scale 2, start offset (0,0,5) gives (2,4,5) under START_FIX.
        /// </summary>
        private void calcOffset_SUTE( Vector3 in_lerp_ofs , float in_lerp_scale ) 
        {
            m_gobj.transform.localPosition = in_lerp_ofs ;
            m_gobj.transform.localScale    = new Vector3( in_lerp_scale , in_lerp_scale , in_lerp_scale ) ;

            for ( int i = 0; i < m_reqarg.m_pai_list.Length ; i ++ ) 
            {
                HandControl.HandPai pai = m_reqarg.m_pai_list[ i ] ;
                if ( pai == null ) 
                {
                    continue ; 
                }
                GameObject paiobj = pai.m_gobj ;
                
                if ( paiobj == null ) 
                {
                    continue ;
                }

                if ( m_pai_parents[ i ] == null ) 
                {
                    continue ;
                }

                Vector3 ofs = m_pai_parents[ i ].localPosition ;

                float ofs_scale = 1.0f ;
                // START_FIX and unknown types use the request's start offset and scale, END_FIX
                // the end ones, and START_END the current interpolation, which keeps the pai on
                // the moving hand.
                switch( m_reqarg.m_pai_list[ i ].m_ofs_type ) 
                {
                case HandControl.OfsType.OFS_TYPE_START_FIX:
                default:
                    ofs_scale = m_reqarg.m_start_scale ;
                    ofs *= ofs_scale ;
                    ofs += m_reqarg.m_start_ofs;
                    break;
                case HandControl.OfsType.OFS_TYPE_END_FIX:
                    ofs_scale = m_reqarg.m_end_scale ; 
                    ofs *= ofs_scale ;
                    ofs += m_reqarg.m_end_ofs;
                    break;
                case HandControl.OfsType.OFS_TYPE_START_END:
                    ofs_scale = in_lerp_scale ; 
                    ofs *= ofs_scale ;
                    ofs += in_lerp_ofs;
                    break;
                }

                m_reqarg.m_pai_list[ i ].m_gobj.transform.localPosition = ofs ;
                m_reqarg.m_pai_list[ i ].m_gobj.transform.localRotation = m_pai_parents[ i ].localRotation ;
                m_reqarg.m_pai_list[ i ].m_gobj.transform.localScale = new Vector3( ofs_scale , ofs_scale , ofs_scale ) ;
            }
        }
        private void calcOffset_TSUMOAGARI( Vector3 in_lerp_ofs , float in_lerp_scale ) 
        {
            calcOffset_SUTE( in_lerp_ofs , in_lerp_scale ) ;
        }
        
        private void calcOffset_TAOSHI( Vector3 in_lerp_ofs , float in_lerp_scale ) 
        {
            calcOffset_SUTE( in_lerp_ofs , in_lerp_scale ) ;
        }
        
        private void calcOffset_YAMA( Vector3 in_lerp_ofs , float in_lerp_scale ) 
        {
            calcOffset_SUTE( in_lerp_ofs , in_lerp_scale ) ;
        }
        private void calcOffset_NAKI( Vector3 in_lerp_ofs , float in_lerp_scale ) 
        {
            calcOffset_SUTE( in_lerp_ofs , in_lerp_scale ) ;
        }        
        /// <summary>
        /// Per pai, crossfade timings come from the header by pai index; a negative timing or a
        /// start after the end means that pai is not crossfaded, and pai whose crossfade is not
        /// enabled are skipped.
        /// </summary>
        private void calcCrossfade() 
        {
            MotHead mothead = m_reqarg.m_mot_info.m_mothead ;
            if ( mothead == null) 
            {
                return ; 
            }
            float cur_time = getCurrentTime() ;

            for ( int i = 0; i < m_reqarg.m_pai_list.Length ; i ++ ) 
            {
                HandControl.HandPai pai = m_reqarg.m_pai_list[ i ] ;
                if ( pai == null ) 
                {
                    continue ; 
                }
                GameObject paiobj = pai.m_gobj ;
                
                if ( paiobj == null ) 
                {
                    continue ;
                }

                float fade_start_timing = mothead.getCrossfadeStartTiming( i ) ;
                float fade_end_timing   = mothead.getCrossfadeEndTiming( i ) ;
                if ( fade_start_timing < 0.0f || fade_end_timing < 0.0f ) 
                {
                    continue ;
                }
                if ( fade_start_timing > fade_end_timing ) 
                {
                    continue ;
                }

                if ( ObjDispUtil.isEnableCrossfade( paiobj ) == false) 
                {
                    continue;
                }

                float fade_lerp = 0.0f ;
                
                // Once time reaches the end timing the crossfade is finished and every end action
                // in the request runs.
                if ( cur_time >= fade_end_timing ) 
                {
                    fade_lerp = 1.0f ;
                    ObjDispUtil.finishCrossfade( paiobj ) ;
                    
                    if ( m_reqarg.m_crossfade_end_action_list != null) 
                    {
                        foreach( MotSubAction action in m_reqarg.m_crossfade_end_action_list) 
                        {
                            action.execAction() ; 
                        }
                    }
                }
                else if ( cur_time > fade_start_timing)
                {
                    if ( fade_end_timing > fade_start_timing ) 
                    {
                        // Example: start 0.2, end 0.6, time 0.3 gives 0.25, so 0.75 is passed to
                        // ObjDispUtil.calcCrossfade. Before the start timing nothing is changed.
                        fade_lerp = ( cur_time - fade_start_timing ) / ( fade_end_timing - fade_start_timing ) ;
                    }

                    ObjDispUtil.calcCrossfade( paiobj , ( 1.0f - fade_lerp ) ) ;
                }
            }
        }

        private void calcSound( )
        {
            MotHead mothead = m_reqarg.m_mot_info.m_mothead ;
            if ( mothead == null) 
            {
                return ; 
            }


            float cur_time = getCurrentTime() ;
            float prev_time = m_last_time ;
            // m_last_time is moved forward before the query, so each span of animation time is
            // asked for only once; request() and end() reset it to 0.
            m_last_time = cur_time ;

            
            MotionSoundRequest[] sereq = mothead.getMotionSoundRequests( prev_time , cur_time ) ;
            if ( sereq == null ) 
            {
                return ; 
            }

            for ( int i = 0; i < sereq.Length ; i ++ ) 
            {
                MotionSoundRequest req = sereq[ i ] ;
                
                // Uses the request's cut-in flag: cut-in sounds play at the origin, normal ones at
                // their attached pai, and a normal sound with id -1 or a missing pai is not
                // played.
                if ( m_reqarg.m_is_for_cutin ) 
                {
                    DispManager.reqSound3D( req.m_name , Vector3.zero ) ;
                }
                else 
                {
                    GameObject attach_gameobj = null ;

                    int obj_idx = req.m_attach_object_id ;
                    if ( obj_idx != -1 && 
                         m_reqarg.m_pai_list[ obj_idx ] != null &&
                         m_reqarg.m_pai_list[ obj_idx ].m_gobj != null ) 
                    {
                        attach_gameobj = m_reqarg.m_pai_list[ obj_idx ].m_gobj ;
                    }
                
                    if ( attach_gameobj != null ) 
                    {
                        DispManager.reqSound3D( req.m_name , attach_gameobj.transform.position ) ;
                    }
                }

            }
        }
        /// <summary>
        /// Swaps the right hand's material for the god-hand effect; returns false when blur is not
        /// OFF, the materials were never prepared or the level is not handled. YOKOKU gets its own
        /// material, and SMALL_GODHAND and GODHAND share the god-hand one.
        /// </summary>
        public bool setupForScreenGodHand( TSUMO_LEVEL in_tsumo_level ) 
        {
            if ( DispConfig.getGodHandBlurType() != DispConfig.GodhandBlurType.OFF ) 
            {
                return false;
            }
            
            if ( m_righthand_material == null ) 
            {
                return false;
            }

            switch( in_tsumo_level ) 
            {
            case TSUMO_LEVEL.YOKOKU:
                if ( m_yokokuhand_material == null ) 
                {
                    return false;
                }
                m_righthand_gobj.GetComponent<Renderer>().material = m_yokokuhand_material ;
                break;
            case TSUMO_LEVEL.SMALL_GODHAND:
            case TSUMO_LEVEL.GODHAND:
                if ( m_godhand_material == null ) 
                {
                    return false;
                }
                m_righthand_gobj.GetComponent<Renderer>().material = m_godhand_material ;
                break;
            default:
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Puts back the material saved in initHandFirst, under the same conditions as
        /// setupForScreenGodHand.
        /// </summary>
        public bool finishScreenGodHand() 
        {
            if ( DispConfig.getGodHandBlurType() != DispConfig.GodhandBlurType.OFF ) 
            {
                return false;
            }
            
            if ( m_righthand_material == null ) 
            {
                return false;
            }

            m_righthand_gobj.GetComponent<Renderer>().material =  m_righthand_material ;
            
            return true;
        }
    }
}
