/*
 * Describes one queued hand-motion request and the callbacks attached to it. A HandRequest stores
 * a MotKind and builds a HandRequestArgs in which only the argument object for that kind is
 * allocated. It also keeps one list of MotSubAction per SubActionExecTiming slot. Callers queue
 * sub-actions per timing with addMotSubActionRequest. execMotSubAction later fires every
 * MotSubAction in one slot and marks that slot done, so repeat calls for the same timing do
 * nothing. Each MotSubAction binds a seat and cut-in flag to a multicast SubActionHandler and
 * invokes it with those two values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObjDisp
{
    public class MotSubAction
    {
        //========================================

        private int m_seat;
        private bool m_is_for_cutin;
        /// <summary>
        /// Multicast delegate that stays null until the first handler is added; addActionFunc
        /// chains handlers with +=, so all of them run in the order added.
        /// </summary>
        private SubActionHandler m_mot_action;
        /// <summary>
        /// The seat is stored unchecked; a seat outside 0 to 7 is accepted here but turns both
        /// addActionFunc and execAction into no-ops.
        /// </summary>
        public MotSubAction( int in_seat, bool in_is_for_cutin )
        {
            m_seat = in_seat;
            m_is_for_cutin = in_is_for_cutin;
            m_mot_action = null;
        }
        
        //------------------------------------
        private MotSubAction()
        {
        }

        //========================================

        //------------------------------------
        public void addActionFunc( SubActionHandler in_handler )
        {
            // Handlers for a seat outside 0..7 are dropped without error.
            if ( m_seat < 0 || m_seat >= 8 )
            {
                return;
            }

            m_mot_action += in_handler;
        }

        //------------------------------------
        public void execAction()
        {
            if ( m_seat < 0 || m_seat >= 8 )
            {
                return;
            }

            // Nothing added yet, or cleared by clearAction: there is no delegate to invoke.
            if ( m_mot_action == null )
            {
                return;
            }

            // Every chained handler receives the same seat and cut-in flag captured at
            // construction.
            m_mot_action( m_seat, m_is_for_cutin );
        }

        //------------------------------------
        public void clearAction()
        {
            if ( m_mot_action == null )
            {
                return;
            }

            // Releases the whole chain at once; a later addActionFunc starts a new chain from
            // empty.
            m_mot_action = null;
        }
    }

    public class HandRequest
    {
        //========================================
        public MotKind    m_mot_kind;
        public HandRequestArgs m_args;
        /// <summary>
        /// Indexed by (int)SubActionExecTiming, one list per timing, each created empty in the
        /// constructor.
        /// </summary>
        public List<MotSubAction>[] m_sub_action_list;
        /// <summary>
        /// Parallel to m_sub_action_list; a timing flips to true once its actions have run and is
        /// never reset by this class.
        /// </summary>
        public bool[] m_is_sub_action_end;
        public float m_time;

        //------------------------------------
        private HandRequest()
        {
        }
        public HandRequest( MotKind in_mot_kind )
        {
            m_mot_kind = in_mot_kind;
            // Only the argument object matching this kind is created; the other argument fields
            // stay null, so reading another kind's argument yields null.
            m_args = new HandRequestArgs( in_mot_kind );

            // Both arrays are sized by SubActionExecTiming.MAX, so any timing cast to an int must
            // lie below MAX or indexing throws.
            m_sub_action_list   = new List<MotSubAction>[ (int)SubActionExecTiming.MAX ];
            m_is_sub_action_end = new bool[ (int)SubActionExecTiming.MAX ]; 
            for ( int i = 0; i < (int)SubActionExecTiming.MAX; ++i )
            {
                m_sub_action_list[ i ] = new List<MotSubAction>();
                m_is_sub_action_end[ i ] = false;
            }
            
            m_time = 0;
        }

        //========================================

        //------------------------------------
        public void addMotSubActionRequest( SubActionExecTiming in_timing, MotSubAction in_action )
        {
            // No duplicate check: adding the same MotSubAction twice makes it run twice when its
            // timing fires.
            m_sub_action_list[ (int)in_timing ].Add( in_action );
        }

        //------------------------------------
        public void execMotSubAction( SubActionExecTiming in_timing )
        {
            // Each timing fires at most once per request.
            if ( m_is_sub_action_end[ (int)in_timing ] )
            {
                return;
            }

            if ( m_sub_action_list[ (int)in_timing ] != null )
            {
                foreach ( MotSubAction sa in m_sub_action_list[ (int)in_timing ] ) 
                {
                    sa.execAction();
                }
            }
            // Set even when the list is empty, so an empty timing still counts as done.
            m_is_sub_action_end[ (int)in_timing ] = true;
        }

        //------------------------------------
        public void clearMotSubAction()
        {
            // Clears handlers only; the lists and end flags are left as they are, so queued
            // MotSubAction objects remain with no handlers and already-run timings stay marked.
            for ( int i = 0; i < m_sub_action_list.Length; ++i )
            {
                if ( m_sub_action_list[i] == null ) 
                {
                    continue;
                }
                
                for ( int j = 0; j < m_sub_action_list[i].Count; ++j )
                {
                    m_sub_action_list[i][j].clearAction();
                }
            }
        }

        //========================================
        public class DummyWaitArg
        {
            /// <summary>
            /// Argument holder for MotKind.DUMMY_WAIT, created by HandRequestArgs only for that
            /// kind, with a zero wait and MotKind.NULL as defaults.
            /// </summary>
            public float  m_wait;
            public MotKind m_dummy_mot_kind;
            
            //------------------------------------
            public DummyWaitArg()
            {
                m_wait = 0.0f;
                m_dummy_mot_kind = MotKind.NULL;
            }
        }

        public class TsumoArg
        {
            public TSUMO_LEVEL m_level;

            //------------------------------------
            public TsumoArg()
            {
                m_level = TSUMO_LEVEL.NORMAL;
            }
        }

        public class SutehaiArg
        {
            public int m_sute_id;

            //------------------------------------
            public SutehaiArg()
            {
                m_sute_id = 0;
            }
        }
        
        public class TaoshiArg
        {
            public bool m_is_close;
            public bool m_is_cutin;
            
            //------------------------------------
            public TaoshiArg()
            {
                m_is_close = false;
                m_is_cutin = false;
            }
        }

        public class TsumoagariArg
        {
            public TSUMOAGARI_DAHAI_LEVEL m_dahai_level;

            //------------------------------------
            public TsumoagariArg()
            {
                m_dahai_level = TSUMOAGARI_DAHAI_LEVEL.NORMAL;
            }
        }

        public class NakiArg
        {
            public bool m_is_cutin;
            
            //------------------------------------
            public NakiArg()
            {
                m_is_cutin = false;
            }
        }

        public class KyokuStartDoraCutinArg
        {
            /// <summary>
            /// Two slots; the constructor puts PN_HAKU in slot 0 and PN_NULL in slot 1 as defaults.
            /// </summary>
            public MJM.PaiNum[] m_painum = new MJM.PaiNum[ 2 ];

            public KyokuStartDoraCutinArg()
            {
               m_painum[ 0 ] = MJM.PaiNum.PN_HAKU; 
               m_painum[ 1 ] = MJM.PaiNum.PN_NULL; 
            }
        }

        public class KanDoraCutinArg
        {
            /// <summary>
            /// Five slots, all PN_NULL until a caller fills them.
            /// </summary>
            public MJM.PaiNum[] m_painum = new MJM.PaiNum[ 5 ];
            public KanDoraCutinArg()
            {
                for ( int i = 0; i < 5; ++i )
                {
                   m_painum[ i ] = MJM.PaiNum.PN_NULL; 
                }
            }
        }

        public class UraDoraCutinArg
        {
            /// <summary>
            /// Omote and ura arrays are parallel, five slots each, all starting at PN_NULL.
            /// </summary>
            public MJM.PaiNum[] m_omote_painum = new MJM.PaiNum[ 5 ];
            public MJM.PaiNum[] m_ura_painum = new MJM.PaiNum[ 5 ];
            public UraDoraCutinArg()
            {
                for ( int i = 0; i < 5; ++i )
                {
                   m_omote_painum[ i ] = MJM.PaiNum.PN_NULL; 
                   m_ura_painum[ i ] = MJM.PaiNum.PN_NULL; 
                }
            }
        }

        public class HandRequestArgs
        {
            public DummyWaitArg               m_dummy_wait_arg;
            public TsumoArg                   m_tsumo_arg;
            public SutehaiArg                 m_sutehai_arg;
            public TaoshiArg                  m_taoshi_arg;
            public TsumoagariArg              m_tsumoagari_arg;
            public NakiArg                    m_naki_arg;
            public KyokuStartDoraCutinArg     m_kyoku_start_dora_cutin_arg;
            public KanDoraCutinArg            m_kan_dora_cutin_arg;
            public UraDoraCutinArg            m_ura_dora_cutin_arg;

            //------------------------------------
            public HandRequestArgs( MotKind in_mot_kind )
            {
                // Any kind not listed, including MotKind.NULL, leaves every argument field null.
                switch ( in_mot_kind )
                {
                case MotKind.DUMMY_WAIT:
                    m_dummy_wait_arg = new DummyWaitArg();
                    break;
                case MotKind.TSUMO:
                    m_tsumo_arg = new TsumoArg();
                    break;
                case MotKind.SUTEHAI:
                    m_sutehai_arg = new SutehaiArg();
                    break;
                case MotKind.TAOSHI:
                    m_taoshi_arg = new TaoshiArg();
                    break;
                case MotKind.TSUMOAGARI:
                    m_tsumoagari_arg = new TsumoagariArg();
                    break;
                case MotKind.NAKI:
                    m_naki_arg = new NakiArg();
                    break;
                case MotKind.KYOKU_START_DORA_CUTIN:
                    m_kyoku_start_dora_cutin_arg = new KyokuStartDoraCutinArg();
                    break;
                case MotKind.KAN_DORA_CUTIN:
                    m_kan_dora_cutin_arg         = new KanDoraCutinArg();  
                    break;
                case MotKind.URA_DORA_CUTIN:
                    m_ura_dora_cutin_arg         = new UraDoraCutinArg();  
                    break;
                default:
                    break;
                }
            }
        }
    }

} // namespace ObjDisp
