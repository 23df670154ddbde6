/*
 * Draws a mahjong table's center console from spawned model parts and merges them into mesh
 * combiners grouped by how often they change: fixed parts (monitor, round wind, kyoku, honba),
 * semi-flexible parts (reach count, per-seat scores and winds) and flexible parts (remaining tile
 * count). Setters write into a CenterConsoleParam and raise dirty flags, and update() rebuilds the
 * flagged groups, but only after createInitialParts has set m_is_kyoku_start. The semi-flexible
 * group is built in three variants, one per DispMode, so changing dispMode only toggles which
 * prebuilt combiner is active. A central touch area flips between DEFAULT and SCORE_DIFF. Per-seat
 * touch areas, added when another seat reaches, run a long-press coroutine that shows an assist
 * mark.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NORLATEC;
using ObjDisp;
using TouchWrapper;
using MJM.Collider2D;

namespace Game.Console
{
    /**
    * センターコンソールの表示用クラス
    */
    public class CenterConsole3D : System.IDisposable
    {
        /// <summary>
        /// Supplies the center and per-seat pivot objects under the base object. Every spawned part
        /// is parented to one of these pivots.
        /// </summary>
        private CenterConsoleLayout m_layout;

        /// <summary>
        /// Holds the values being shown, such as winds, scores, reach state, remaining tiles and
        /// cursor seat. Setters write here, and the rebuild routines read only from here.
        /// </summary>
        private CenterConsoleParam m_front_param;

        /// <summary>
        /// Comes from DispManager's DEFAULT_SPACE object. Every combiner is parented under it, and
        /// its layer decides the layer given to the combiners.
        /// </summary>
        private GameObject m_base_gobj;

        /// <summary>
        /// Created on demand by reqCursorObject and destroyed by disposeCursorObject, so it may be
        /// null between those calls.
        /// </summary>
        private GameObject m_cursor_gobj;
        /// <summary>
        /// Per-seat objects, one slot per player, all created hidden in the constructor.
        /// </summary>
        private GameObject[] m_tenbou_gobj;
        private GameObject[] m_safe_mark_gobj;
        private GameObject[] m_safe_cursor_gobj;

        /// <summary>
        /// Spawns console parts by name. The second spawner is created only in double-up or genten
        /// koubou games and otherwise stays null.
        /// </summary>
        private ModelSpawner m_parts_spawner;
        private ModelSpawner m_parts_spawner_wup;

        /// <summary>
        /// The combiners are split by how often they change, so a score change never rebuilds the
        /// fixed monitor parts.
        /// </summary>
        private MeshCombinerWrapper m_combiner_fixed;
        private MeshCombinerWrapper m_combiner_safe_disp;
        private MeshCombinerWrapper m_combiner_semi_flexible;
        /// <summary>
        /// The _diff combiners hold the SCORE_DIFF build. The _wup combiners hold the RED and WHITE
        /// score digits that come from the second spawner, and they exist only when that spawner
        /// does.
        /// </summary>
        private MeshCombinerWrapper m_combiner_semi_flexible_diff;
        private MeshCombinerWrapper m_combiner_semi_flexible_wup;
        private MeshCombinerWrapper m_combiner_semi_flexible_diff_wup;
        /// <summary>
        /// Holds the remaining-tile digits and is rebuilt whenever m_req_update_flexible is raised.
        /// </summary>
        private MeshCombinerWrapper m_combiner_flexible;

        /// <summary>
        /// Dirty flags. update() consumes them, so many setter calls in one frame still cause only
        /// one rebuild.
        /// </summary>
        private bool m_req_update_semi_flexible;
        private bool m_req_update_flexible;

        /// <summary>
        /// Highlight part that pulses while fewer than 10 tiles remain. The timer drives its alpha
        /// in update().
        /// </summary>
        private GameObject m_rest_blink_obj;
        private float m_rest_blink_timer;

        /// <summary>
        /// Stays false until setRestPai receives a value from 0 to 99. Until then reqFlexibleParts
        /// draws no remaining-tile digits.
        /// </summary>
        private bool m_disp_rest_pai;

        /// <summary>
        /// Selects which semi-flexible combiner is visible. All three variants are rebuilt
        /// together, so switching modes costs no rebuild.
        /// </summary>
        public enum DispMode
        {
            DEFAULT = 0,
            SCORE_DIFF = 1,
            SAFE_DISP = 2,
        }

        /// <summary>
        /// Every name except YELLOW is inserted into the part name, for example "TENSU_BLUE_3". RED
        /// and WHITE parts come from the second spawner.
        /// </summary>
        private enum ScoreColor
        {
            YELLOW = 0, // 通常のスコア時
            BLUE = 1, // マイナスのとき
            WHITE = 2, // 基準と同じとき
            RED = 3, // 基準より上のとき
        }

        private DispMode m_mode;
        /// <summary>
        /// The last mode other than SAFE_DISP. endSafeModeDisp returns to it.
        /// </summary>
        private DispMode m_save_mode;
        
        public DispMode dispMode
        {
            get { return m_mode; }
            // Plays the panel-touch sound only on a real DEFAULT↔SCORE_DIFF change, only once the
            // central touch area exists, and not while a KYOKU_START_DORA, URADORA or KANDORA
            // cutin is showing. The mode is then stored and visibility is reapplied, even when the
            // value did not change.
            private set
            {
                if (value != m_mode)
                {
                    if (m_touch_area != null)
                    {
                        bool play_se = true;
                        if(OverlayCutin.isCutinPlaneActive())
                        {
                            switch(OverlayCutin.getCutinType())
                            {
                            case OverlayCutin.Type.KYOKU_START_DORA:
                            case OverlayCutin.Type.URADORA:
                            case OverlayCutin.Type.KANDORA:
                                play_se = false;
                                break;
                            default:
                                break;
                            }
                        }
                        if(play_se)
                        {
                            if(m_mode == DispMode.DEFAULT &&
                               value == DispMode.SCORE_DIFF)
                            {
                                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_PANEL_TOUCH);
                            }
                            else if(m_mode == DispMode.SCORE_DIFF &&
                                    value == DispMode.DEFAULT)
                            {
                                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_PANEL_TOUCH);
                            }
                        }
                    }
                }
                // SAFE_DISP is never saved, so leaving safe display restores whatever mode was
                // active before it.
                if ( value != DispMode.SAFE_DISP ) m_save_mode = value;
                m_mode = value;
                // Reapplies visibility using whether any semi-flexible combiner is currently
                // active. A console hidden by setActiveIndicateParts(false) therefore stays hidden
                // after a mode change.
                switchSemiFlexibleParts();
            }
        }

        /// <summary>
        /// If either prefab or the DEFAULT_SPACE object is missing, construction stops at that
        /// point and the remaining fields stay unset.
        /// </summary>
        public CenterConsole3D(GameObject in_base_prefab, GameObject in_parts_prefab)
        {
            if (in_base_prefab == null){ return; }
            if (in_parts_prefab == null){ return; }
            
            m_front_param = new CenterConsoleParam();
            
            
            m_base_gobj = DispManager.getInfObject(DispConfig.LayoutID.DEFAULT_SPACE);
            if (m_base_gobj == null){ return; }

            m_layout = new CenterConsoleLayout(m_base_gobj);

            m_parts_spawner = new ModelSpawner(in_parts_prefab);
            DispConfig.ExtraLayer extra_layer = DispConfig.ExtraLayer.LAYER_INF;
            // An on-screen base on layer 15 puts every combiner on LAYER_CUTIN_PAI. Any other
            // layer gets LAYER_INF.
            if(m_base_gobj.layer == 15)
            {
                extra_layer = DispConfig.ExtraLayer.LAYER_CUTIN_PAI;
            }
            m_combiner_fixed = setupMeshCombiner("ConsolePartsCombiner:FIXED", (int)extra_layer);
            m_combiner_semi_flexible = setupMeshCombiner("ConsolePartsCombiner:SEMI_FLEXIBLE", (int)extra_layer);
            m_combiner_semi_flexible_diff = setupMeshCombiner("ConsolePartsCombiner:SEMI_FLEXIBLE DIFF", (int)extra_layer);
            m_combiner_flexible = setupMeshCombiner("ConsolePartsCombiner:FLEXIBLE", (int)extra_layer);

            // The second spawner and the two _wup combiners are created only for these game types.
            // Code elsewhere null-checks them.
            if (MJM.DispUtil.IsDoubleUpGame() || MJM.DispUtil.IsGentenKoubouGame())
            {
                GameObject wup_prefab = Resources.Load("OBJECT/INF/INF00_WUP_ADDON/INF00_DISPLAY_WUP") as GameObject;
                m_parts_spawner_wup = new ModelSpawner(wup_prefab);
                m_combiner_semi_flexible_wup = setupMeshCombiner("ConsolePartsCombiner:SEMI_FLEXIBLE WUP", (int)extra_layer);
                m_combiner_semi_flexible_diff_wup = setupMeshCombiner("ConsolePartsCombiner:SEMI_FLEXIBLE DIFF_WUP", (int)extra_layer);
            }

            m_combiner_safe_disp         = setupMeshCombiner("ConsolePartsCombiner:SAFE_DISP", (int)extra_layer);

            m_req_update_semi_flexible = false;
            m_req_update_flexible = false;

            // リーチ棒やツモ残りの飾りはゲーム開始前は表示しない
            m_rest_blink_obj = spawnCenterParts("DISP_RED", CenterConsoleLayout.CENTER_PIVOT.CENTER);
            // Spawned once and reused. setRestPai shows it when fewer than 10 tiles remain.
            m_rest_blink_obj.SetActive(false);
            m_rest_blink_timer = 0;
            m_disp_rest_pai = false;

            m_cursor_gobj = null;

            // リーチ棒
            m_tenbou_gobj = new GameObject[GameDefine.c_PlayerNum];
            // Safe marks sit at each seat's KAZE pivot and safe cursors at its CURSOR pivot. All
            // stay hidden until reqSafeMarkObject turns them on.
            m_safe_mark_gobj = new GameObject[GameDefine.c_PlayerNum];
            m_safe_cursor_gobj = new GameObject[GameDefine.c_PlayerNum];
            for (int i = 0; i < GameDefine.c_PlayerNum; ++i)
            {
                GameObject tenbou_pivot = m_layout.getSeatPivot(i, CenterConsoleLayout.SEAT_PIVOT.TENBO);
                // Hidden until setPlayerReach(seat, true). setPlayerReach later reads its
                // activeSelf as the seat's previous reach state.
                m_tenbou_gobj[i] = GameConsole.spawnPropModels("TENBO_1000", 12, tenbou_pivot);
                if (m_tenbou_gobj[i] != null) m_tenbou_gobj[i].SetActive(false);
                m_safe_mark_gobj[i] = spawnSeatParts("SAFE", i, CenterConsoleLayout.SEAT_PIVOT.KAZE);
                m_safe_mark_gobj[i].SetActive(false);
                m_safe_cursor_gobj[i] = spawnSeatParts("CURSOR_SAFE", i, CenterConsoleLayout.SEAT_PIVOT.CURSOR);
                m_safe_cursor_gobj[i].SetActive(false);
                // Gives the safe cursor layer 11, the same layer reqCursorObject gives the main
                // cursor.
                ObjDispUtil.setLayerNumRecrusively( m_safe_cursor_gobj[i], 11 );
            }
            // update, moveCursor and isCurrentSeat do nothing until createInitialParts sets this
            // flag.
            m_is_kyoku_start = false;
        }

        /// <summary>
        /// Removes the touch areas first, including the per-seat ones, so no touch handler runs
        /// while parts are torn down. Then clear destroys the combined parts, and each combiner is
        /// disposed if it exists.
        /// </summary>
        public void Dispose()
        {
            removeTouchArea();
            this.clear();

            if (m_combiner_fixed != null) {
                m_combiner_fixed.Dispose();
            }

            if (m_combiner_semi_flexible != null) {
                m_combiner_semi_flexible.Dispose();
            }

            if (m_combiner_semi_flexible_wup != null) {
                m_combiner_semi_flexible_wup.Dispose();
            }

            if (m_combiner_semi_flexible_diff != null) {
                m_combiner_semi_flexible_diff.Dispose();
            }

            if (m_combiner_semi_flexible_diff_wup != null) {
                m_combiner_semi_flexible_diff_wup.Dispose();
            }

            if (m_combiner_flexible != null) {
                m_combiner_flexible.Dispose();
            }

            if (m_combiner_safe_disp != null) {
                m_combiner_safe_disp.Dispose();
            }
        }

        /**
         *  盤面表示をクリアし、標準状態にする。
         */
        public void clear()
        {
            // 画面に表示するオブジェクトの初期化
            m_is_kyoku_start = false;
            // Destroys the contents of all three combiner groups and resets the started flag. The
            // cursor, reach-stick and safe-mark objects are left as they are.
            clearFixedParts();

            clearSemiFlexibleParts();
            clearFlexibleParts();

            m_disp_rest_pai = false;

            // リーチ棒やツモ残りの飾りはゲーム開始前は表示しない
            m_rest_blink_obj.SetActive(false);
        }

        /// <summary>
        /// Only resets state. Nothing is redrawn until createInitialParts runs. Forcing DEFAULT
        /// here can play the panel sound if SCORE_DIFF was showing and a touch area exists.
        /// </summary>
        public void initKyokuStart(MahjongDefine.Kaze in_ba_kaze, int in_kyoku, int in_honba, int in_kyoutaku)
        {
            m_disp_rest_pai = false;
            dispMode = DispMode.DEFAULT;

            // リーチ棒やツモ残りの飾りはゲーム開始前は表示しない
            m_rest_blink_obj.SetActive(false);

            // センターコンソールに表示するデータ類の初期化
            m_front_param.initKyokuStart(in_ba_kaze, in_kyoku, in_honba, in_kyoutaku);
        }

        public void setPlayerKaze(int in_seat, MahjongDefine.Kaze in_kaze)
        {
            // The rebuild happens on the next update(), not here.
            m_front_param.setPlayerKaze(in_seat, in_kaze);
            m_req_update_semi_flexible = true;
        }

        public void setPlayerScore(int in_seat, int in_score)
        {
            m_front_param.setPlayerScore(in_seat, in_score);
            m_req_update_semi_flexible = true;
        }

        /// <summary>
        /// Shows or hides the seat's reach-stick model. Its previous activeSelf serves as the old
        /// reach state, so only a false→true change for a seat other than 0 adds a per-seat touch
        /// area. Seat 0 never gets one.
        /// </summary>
        public void setPlayerReach(int in_seat, bool in_is_reached)
        {
            m_front_param.setPlayerReach(in_seat, in_is_reached);
            m_req_update_semi_flexible = true;
            if ( m_tenbou_gobj[in_seat] != null )
            {
                bool old_is_reached = m_tenbou_gobj[in_seat].activeSelf;
                m_tenbou_gobj[in_seat].SetActive(in_is_reached);
                if ( in_seat != 0 && !old_is_reached && in_is_reached )
                {
                    // 他家がリーチしたらフリックのタッチエリアを追加
                    addGenbutsuTouchArea(in_seat);
                }
            }
        }

        /// <summary>
        /// Marks the round as started and puts the cursor on the first non-empty seat whose wind is
        /// Ton, or on seat 0 if none is found. Example: seat 0 empty, seat 1 Nan, seat 2 Ton gives
        /// cursor seat 2. It then builds the cursor and all three groups immediately, without
        /// waiting for update().
        /// </summary>
        public void createInitialParts()
        {
            m_is_kyoku_start = true;
            // 万が一東家が一人もいない場合は0番の席をカーソルの位置にする
            m_front_param.m_cursor_seat = -1;
            for(int seat = 0; seat < GameDefine.c_PlayerNum; ++seat)
            {
                if (DispManager.isEmptySeat(seat))
                {
                    continue;
                }
                if (m_front_param.m_seat[seat].m_kaze == MahjongDefine.Kaze.Ton)
                {
                    m_front_param.m_cursor_seat = seat;
                    break;
                }
            }
            if(m_front_param.m_cursor_seat == -1)
            {
                m_front_param.m_cursor_seat = 0;
            }
            
            // カーソルのオブジェクトを初期化
            reqCursorObject();

            // 画面に表示するオブジェクトを初期化
            reqFixedParts();

            reqSemiFlexibleParts();
            reqFlexibleParts();
        }

        /// <summary>
        /// Shows or hides the cursor and the fixed and flexible groups. The semi-flexible groups
        /// follow the current mode through switchModeDispObjects. The blink object is not touched.
        /// </summary>
        public void setActiveIndicateParts(bool in_is_visible)
        {
            if (m_cursor_gobj != null) {
                m_cursor_gobj.SetActive(in_is_visible);
            }

            if (m_combiner_fixed != null
                && m_combiner_fixed.gameObject != null) {
                m_combiner_fixed.gameObject.SetActive(in_is_visible);
            }

            switchModeDispObjects(in_is_visible);

            if (m_combiner_flexible != null
                && m_combiner_flexible.gameObject != null) {
                m_combiner_flexible.gameObject.SetActive(in_is_visible);
            }
        }

        public void setRestPai(int in_num, bool is_by_tsumo)
        {
            // Read before the new value is stored, so the countdown sound can tell a decrease from
            // a repeat.
            int prev_rest_pai = m_front_param.getRestPai();

            // ツモ残りに何か表示されていたなら、表示フラグをONにする
            if (in_num >= 0 && in_num <= 99)
            {
                m_disp_rest_pai = true;
            }

            // 残りツモ10件以下が光り始める
            if(m_rest_blink_obj != null)
            {
                // The timer restarts only when the highlight goes from hidden to shown, so
                // repeated counts below 10 do not restart the pulse.
                if (in_num >= 10)
                {
                    if(m_rest_blink_obj.activeSelf)
                    {
                        m_rest_blink_obj.SetActive(false);
                    }
                }
                else
                {
                    if (!m_rest_blink_obj.activeSelf)
                    {
                        m_rest_blink_obj.SetActive(true);
                        m_rest_blink_timer = 0;
                    }
                }
            }
            
            // Plays only for a tsumo that lowers the count below 10. The count indexes the sound
            // table, so 9 plays GAME_SE_REST_09 and 0 plays GAME_SE_REST_00.
            if (is_by_tsumo && in_num < prev_rest_pai && in_num < 10)
            {
                string[] se_name_array = new string[]
                {
                    Sound.SoundDefines.GAME_SE_REST_00,
                    Sound.SoundDefines.GAME_SE_REST_01,
                    Sound.SoundDefines.GAME_SE_REST_02,
                    Sound.SoundDefines.GAME_SE_REST_03,
                    Sound.SoundDefines.GAME_SE_REST_04,
                    Sound.SoundDefines.GAME_SE_REST_05,
                    Sound.SoundDefines.GAME_SE_REST_06,
                    Sound.SoundDefines.GAME_SE_REST_07,
                    Sound.SoundDefines.GAME_SE_REST_08,
                    Sound.SoundDefines.GAME_SE_REST_09
                };
                SoundManager.requestSceneSE( se_name_array[in_num] );
            }
            m_front_param.setRestPai( in_num );
            // The digits are redrawn on the next update().
            m_req_update_flexible = true;
        }

        /// <summary>
        /// Ignored before the round starts. A seat of -1 destroys the cursor object, and any other
        /// seat reuses the object or creates it at that seat.
        /// </summary>
        public void moveCursor(int in_seat)
        {
            if(!m_is_kyoku_start) { return; }

            m_front_param.moveCursor(in_seat);

            if(in_seat == -1)
            {
                disposeCursorObject();
            }
            else
            {
                reqCursorObject();
            }
        }

        public bool isCurrentSeat(int in_seat)
        {
            if(!m_is_kyoku_start) { return false; }
            if(m_front_param.m_cursor_seat != in_seat){  return false; }
            return true;
        }

        /// <summary>
        /// An existing cursor is shown again and moved to the CURSOR pivot of m_cursor_seat.
        /// Otherwise a new one is spawned there on layer 11. In SAFE_DISP it is hidden again right
        /// away.
        /// </summary>
        public void reqCursorObject()
        {
            if (m_cursor_gobj != null)
            {
                m_cursor_gobj.SetActive(true);
                GameObject par = m_layout.getSeatPivot(m_front_param.m_cursor_seat, CenterConsoleLayout.SEAT_PIVOT.CURSOR);
                if(par != null)
                {
                    ObjDispUtil.attachToParent_Origin(m_cursor_gobj, par);
                }
            }
            else
            {
                m_cursor_gobj = spawnSeatParts("CURSOR", m_front_param.m_cursor_seat, CenterConsoleLayout.SEAT_PIVOT.CURSOR);
                if ( m_cursor_gobj != null )
                {
                    ObjDispUtil.setLayerNumRecrusively( m_cursor_gobj, 11 );
                }
            }
            if ( dispMode == DispMode.SAFE_DISP ) changeCursorDispFlag(false);
        }

        /**
         * @param seatDic[in] key:SeatType , value:アクティブフラグ
         */
        public void reqSafeMarkObject( Dictionary<MahjongDefine.SeatType, bool> seatDic )
        {
            // オプション設定：安全点表示OFFの場合は何もしない
            if(!Config.ConfigWatcher.Config.Device.SafeMarkEffectEnable){ return; }

            // 点数差分表示しかしないので何もしない
            if ( dispMode != DispMode.DEFAULT &&
                dispMode != DispMode.SCORE_DIFF &&
                dispMode != DispMode.SAFE_DISP )
            {
                return;
            }

            dispMode = DispMode.SAFE_DISP;

            if ( seatDic == null) return;
            foreach ( KeyValuePair<MahjongDefine.SeatType, bool> ele in seatDic )
            {
                // The SeatType key is cast to an int and used as an array index, so keys must map
                // to 0 to c_PlayerNum-1. Each listed seat gets its mark and its safe cursor set
                // together.
                m_safe_mark_gobj[(int)ele.Key].SetActive( ele.Value );
                m_safe_cursor_gobj[(int)ele.Key].SetActive( ele.Value );
            }
        }
        
        /// <summary>
        /// Returns to the mode saved before SAFE_DISP. Setting a mode other than SAFE_DISP hides
        /// every safe mark and safe cursor through switchModeDispObjects.
        /// </summary>
        public void endSafeModeDisp()
        {
            if ( dispMode != DispMode.DEFAULT &&
                dispMode != DispMode.SCORE_DIFF &&
                dispMode != DispMode.SAFE_DISP )
            {
                return;
            }
            if ( dispMode != m_save_mode ) dispMode = m_save_mode;
        }

        public void disposeCursorObject()
        {
            if (m_cursor_gobj != null)
            {
                // Destroys the object instead of hiding it, so the next reqCursorObject spawns a
                // new one.
                GameObject.Destroy(m_cursor_gobj);
                m_cursor_gobj = null;
            }
        }

        /**
        * @param[in] in_is_disp << カーソルマークを表示状態にするなら、true
        */
        public void changeCursorDispFlag(bool in_is_disp)
        {
            if (m_cursor_gobj != null)
            {
                m_cursor_gobj.SetActive(in_is_disp);
            }
        }
        
        /// <summary>
        /// Runs every frame. It rebuilds each flagged group by clear then req, then clears the
        /// flag, and animates the low-tile highlight.
        /// </summary>
        public void update()
        {
            if(!m_is_kyoku_start) { return; }

            if(m_req_update_semi_flexible)
            {
                clearSemiFlexibleParts();
                reqSemiFlexibleParts();
                m_req_update_semi_flexible = false;
            }

            if(m_req_update_flexible)
            {
                clearFlexibleParts();
                reqFlexibleParts();
                m_req_update_flexible = false;
            }

            // 残りツモ10件以下が光り始める
            if(m_rest_blink_obj.activeSelf)
            {
                // The timer loops over one second, and alpha rises and falls in a triangle wave.
                // Example: timer 0.25 gives value 0.5, timer 0.5 gives 1.0, and timer 0.75 gives
                // 1.5, which folds back to 0.5.
                float time = 1.0f;
                m_rest_blink_timer += Time.deltaTime;
                if(m_rest_blink_timer > time)
                {
                    m_rest_blink_timer = 0;
                }
                float value = m_rest_blink_timer * 2.0f;
                if(value > 1.0f)
                {
                    value = 2.0f - value;
                }
                Color color = new Color(1.0f, 1.0f, 1.0f, value);
                for(int i = 0, childCount = m_rest_blink_obj.transform.childCount; i < childCount; i++)
                {
                    // Applies the alpha to every direct child's mesh vertex colors.
                    m_rest_blink_obj.transform.GetChild(i).gameObject.overwriteMeshVertexColor(color);
                }
            }
        }

        /// <summary>
        /// Returns null when the layout has no such pivot. Otherwise the part is spawned under that
        /// pivot.
        /// </summary>
        private GameObject spawnCenterParts(string in_name, CenterConsoleLayout.CENTER_PIVOT in_pivot)
        {
            GameObject pivot = m_layout.getCenterPivot(in_pivot);
            if (pivot == null) { return null; }

            return m_parts_spawner.spawn(in_name, 23, pivot);
        }

        private GameObject spawnSeatParts(string in_name, int in_seat, CenterConsoleLayout.SEAT_PIVOT in_pivot)
        {
            GameObject pivot = m_layout.getSeatPivot(in_seat, in_pivot);
            if (pivot == null) { return null; }

            return m_parts_spawner.spawn(in_name, 23, pivot);
        }

        /// <summary>
        /// Also returns null when the second spawner was never created.
        /// </summary>
        private GameObject spawnSeatPartsWUP(string in_name, int in_seat, CenterConsoleLayout.SEAT_PIVOT in_pivot)
        {
            if (m_parts_spawner_wup == null) { return null; }
            
            GameObject pivot = m_layout.getSeatPivot(in_seat, in_pivot);
            if (pivot == null) { return null; }

            return m_parts_spawner_wup.spawn(in_name, 23, pivot);
        }

        /// <summary>
        /// Rebuilds the monitor, round wind, kyoku number and honba digits into the fixed combiner.
        /// combineMeshes then destroys the individual parts.
        /// </summary>
        private void reqFixedParts()
        {
            clearFixedParts();

            // モニター表示
            GameObject obiMesh = spawnCenterParts("MONITOR", CenterConsoleLayout.CENTER_PIVOT.CENTER);
            m_combiner_fixed.addList(obiMesh);

            // 場風
            string[] ba_wind_strs = new string[] { "TON", "NAN", "SHA", "PEI" };
            // The round wind is an index into TON/NAN/SHA/PEI, added after the prefix "KASE".
            GameObject ba_wind = spawnCenterParts("KASE" + ba_wind_strs[(int)m_front_param.m_ba_kaze], CenterConsoleLayout.CENTER_PIVOT.CENTER);
            m_combiner_fixed.addList(ba_wind);

            // 局数表示
            GameObject kyokuKanji = spawnCenterParts("KYOKU_" + (m_front_param.m_kyoku + 1), CenterConsoleLayout.CENTER_PIVOT.CENTER);
            m_combiner_fixed.addList(kyokuKanji);

            // 積み棒数表示
            int honba = m_front_param.m_honba;
            // Clamped to 0–99. Two digits are placed at x +0.3 for tens and -0.3 for ones.
            // Example: honba 12 gives TENSU_1 at +0.3 and TENSU_2 at -0.3.
            honba = Mathf.Clamp(honba, 0, 99);
            if (honba < 10)
            {
                GameObject tsumicount = spawnCenterParts("TENSU_" + honba, CenterConsoleLayout.CENTER_PIVOT.TSUMI_NUM);
                m_combiner_fixed.addList(tsumicount);
            }
            else
            {
                GameObject tsumicount10 = spawnCenterParts("TENSU_" + (honba / 10 % 10), CenterConsoleLayout.CENTER_PIVOT.TSUMI_NUM);
                tsumicount10.transform.localPosition = new Vector3(0.3f, 0.0f, 0.0f);
                m_combiner_fixed.addList(tsumicount10);
                GameObject tsumicount1 = spawnCenterParts("TENSU_" + (honba % 10), CenterConsoleLayout.CENTER_PIVOT.TSUMI_NUM);
                tsumicount1.transform.localPosition = new Vector3(-0.3f, 0.0f, 0.0f);
                m_combiner_fixed.addList(tsumicount1);
            }

            combineMeshes(m_combiner_fixed);
        }

        private void clearFixedParts()
        {
            clearMeshCombiner(m_combiner_fixed);
        }

        /// <summary>
        /// Builds all three mode variants every time, so a later mode switch only changes which one
        /// is active. SAFE_DISP gets no _wup combiner because it draws no score digits.
        /// </summary>
        private void reqSemiFlexibleParts()
        {
            clearSemiFlexibleParts();
            reqSemiFlexiblePartsInner(DispMode.DEFAULT, m_combiner_semi_flexible, m_combiner_semi_flexible_wup);
            reqSemiFlexiblePartsInner(DispMode.SCORE_DIFF, m_combiner_semi_flexible_diff, m_combiner_semi_flexible_diff_wup);
            reqSemiFlexiblePartsInner(DispMode.SAFE_DISP, m_combiner_safe_disp, null);
        }

        /// <summary>
        /// Returns true if any of the five semi-flexible combiners is active. dispMode's setter
        /// uses this to decide whether the newly selected variant should be visible.
        /// </summary>
        private bool isSemiFlexiblePartsActive()
        {
            if (m_combiner_semi_flexible != null &&
                m_combiner_semi_flexible.gameObject.activeSelf) {
                return true;
            }

            if (m_combiner_semi_flexible_wup != null &&
                m_combiner_semi_flexible_wup.gameObject.activeSelf) {
                return true;
            }

            if (m_combiner_semi_flexible_diff != null &&
                m_combiner_semi_flexible_diff.gameObject.activeSelf) {
                return true;
            }

            if (m_combiner_semi_flexible_diff_wup != null &&
                m_combiner_semi_flexible_diff_wup.gameObject.activeSelf) {
                return true;
            }
            
            if (m_combiner_safe_disp != null &&
                m_combiner_safe_disp.gameObject.activeSelf) {
                return true;
            }

            return false;
        }

        private void switchSemiFlexibleParts()
        {
            bool in_is_visible = isSemiFlexiblePartsActive();
            switchModeDispObjects(in_is_visible);
        }

        /// <summary>
        /// Fills one mode's combiners with the reach count and, for each occupied seat, its score
        /// digits and wind mark. Scores are coloured by game type, made relative in SCORE_DIFF and
        /// skipped in SAFE_DISP. RED and WHITE digits go to the _wup combiner when one is given.
        /// </summary>
        private void reqSemiFlexiblePartsInner(
            DispMode in_mode,
            MeshCombinerWrapper in_dst_combiner,
            MeshCombinerWrapper in_dst_combiner_wup)
        {

            // リーチ回数
            int reach_num = m_front_param.m_reach_num;
            // Clamped to 0–99 and laid out like the honba count, with tens at +0.3 and ones at
            // -0.3.
            reach_num = Mathf.Clamp(reach_num, 0, 99);
            if (reach_num < 10)
            {
                GameObject reach_num_count = spawnCenterParts("TENSU_" + reach_num, CenterConsoleLayout.CENTER_PIVOT.REACH_NUM);
                in_dst_combiner.addList(reach_num_count);
            }
            else
            {
                GameObject reach_num_count10 = spawnCenterParts("TENSU_" + (reach_num / 10 % 10), CenterConsoleLayout.CENTER_PIVOT.REACH_NUM);
                reach_num_count10.transform.localPosition = new Vector3(0.3f, 0.0f, 0.0f);
                in_dst_combiner.addList(reach_num_count10);

                GameObject reach_num_count1 = spawnCenterParts("TENSU_" + (reach_num % 10), CenterConsoleLayout.CENTER_PIVOT.REACH_NUM);
                reach_num_count1.transform.localPosition = new Vector3(-0.3f, 0.0f, 0.0f);
                in_dst_combiner.addList(reach_num_count1);
            }

            bool isDoubleUpGame = MJM.DispUtil.IsDoubleUpGame();
            bool isGentenKoubouGame = MJM.DispUtil.IsGentenKoubouGame();
            int start_point = Rule.GetStartPoint();

            // 各キャラのステータス面部分
            for (int i = 0; i < GameDefine.c_PlayerNum; ++i)
            {
                if (DispManager.isEmptySeat(i))
                {
                    continue;
                }
                // size is the x step between digits, 0.6 unless a zero difference enlarges it.
                ScoreColor score_color = ScoreColor.YELLOW;
                float size = 0.6f;
                int score = m_front_param.m_seat[i].m_score;
                bool blackout = false;
                // SAFE_DISP skips every score digit and draws only the wind mark.
                if ( in_mode == DispMode.SAFE_DISP )
                {
                    blackout = true;
                }
                // 点差表示モードの場合
                if (in_mode == DispMode.SCORE_DIFF )
                {
                    // ダブ東ゲームの場合は点数を開始点基準にして計算する
                    // それ以外の場合は、0番の席を基準に作成する
                    if (isDoubleUpGame)
                    {
                        // Double-up games measure each seat against the start score instead of
                        // against seat 0.
                        score -= start_point;
                    }
                    else if (i == 0)
                    {
                        // 0固定とし、黒塗りマークを乗せる
                        float start = size * 5.0f * 0.5f - size;
                        for (int k = 0; k < 3; k++)
                        {
                            GameObject ba_wind = spawnSeatParts("TENSU_MINUS", 0, CenterConsoleLayout.SEAT_PIVOT.SCORE);
                            ba_wind.transform.localPosition = new Vector3(start, 0.0f, 0.0f);
                            in_dst_combiner.addList(ba_wind);
                            start += size;
                        }
                        blackout = true;
                    }
                    else
                    {
                        // Every other seat shows its score minus seat 0's score. Example: 25000
                        // against 30000 gives -5000.
                        score -= m_front_param.m_seat[0].m_score;
                    }
                    
                    // 0点の時は小さいマークにする
                    if (!blackout && score == 0)
                    {
                        // The larger 0.7 is used only as the x step and centring width. The digit
                        // scale is not changed.
                        size = 0.7f;
                    }
                }

                bool should_overwrite_kaze = false;

                // 点数の色分け
                if ( ! blackout )
                {
                    if(isDoubleUpGame)
                    {
                        // In DEFAULT the border is the start score. In SCORE_DIFF the score is
                        // already relative to the start score, so the border is 0. Above the
                        // border is RED, equal is WHITE and below is BLUE. Example: start 30000
                        // and score 32000 gives RED.
                        int border = 0;
                        if (in_mode == DispMode.DEFAULT)
                        {
                            border = start_point;
                        }
                        if (score > border)
                        {
                            score_color = ScoreColor.RED;
                        }
                        else if (score == border)
                        {
                            score_color = ScoreColor.WHITE;
                        }
                        else
                        {
                            score_color = ScoreColor.BLUE;
                        }
                    }
                    else if (isGentenKoubouGame)
                    {
                        // Genten koubou never uses WHITE. In SCORE_DIFF only negative differences
                        // turn BLUE. In DEFAULT a score at or above the start score is RED and
                        // anything below is BLUE.
                        if (in_mode == DispMode.SCORE_DIFF)
                        {
                            if (score < 0)
                            {
                                score_color = ScoreColor.BLUE;
                            }
                        }
                        else
                        {
                            int border = start_point;
                            if (score >= border)
                            {
                                score_color = ScoreColor.RED;
                            }
                            else
                            {
                                score_color = ScoreColor.BLUE;
                            }
                        }
                    }
                    else
                    {
                        // Other games keep YELLOW and use BLUE only for negative values.
                        if (score < 0)
                        {
                            score_color = ScoreColor.BLUE;
                        }
                    }

                    // 点数表示
                    score = Mathf.Clamp(score, -999999, 9999999);
                    int digits = 0;
                    int[] nums = new int[7];
                    int score_abs = Mathf.Abs(score);
                    for (int j = 0; j < nums.Length - 1; j++)
                    {
                        nums[j] = score_abs % 10;
                        score_abs /= 10;
                        if (nums[j] != 0)
                        {
                            digits = j + 1;
                        }
                    }
                    if (digits == 0) { digits = 1; }
                    // The sign takes one more slot: -1 becomes MINUS for negatives, and -2 becomes
                    // PLUS for non-negatives in SCORE_DIFF. Example: -2500 gives nums 0,0,5,2 and
                    // then -1, so digits is 5.
                    if (score < 0)
                    {
                        nums[digits++] = -1;
                    }
                    else if (in_mode == DispMode.SCORE_DIFF)
                    {
                        nums[digits++] = -2;
                    }

                    float offset_x = 0.0f;
                    float scale_x = 1.0f;
                    // Seven parts, meaning six digits plus a sign, are squeezed by 6.25/7 ≈ 0.893,
                    // and the smaller "_S" wind mark is used. Fewer than six parts are shifted by
                    // half a step for each missing part. Example: 5 parts with size 0.6 start at
                    // offset 0.3.
                    if (digits > 6)
                    {
                        // 6よりおおきい場合は、2,333,333以上はプラス一位表示の関係上本当はありえないが、
                        // なぜか表示が出来てしまうため、その対策
                        scale_x = 6.25f / digits;
                        should_overwrite_kaze = true;
                    }
                    else if (digits < 6)
                    {
                        offset_x = size * scale_x * 0.5f * (6 - digits);
                    }
                    for (int j = 0; j < digits; j++)
                    {
                        string score_name = "TENSU_";
                        // Builds names such as "TENSU_7", "TENSU_RED_3" or "TENSU_BLUE_MINUS".
                        if (score_color != ScoreColor.YELLOW)
                        {
                            score_name += score_color.ToString() + "_";
                        }
                        if (nums[j] == -1)
                        {
                            score_name += "MINUS";
                        }
                        else if (nums[j] == -2)
                        {
                            score_name += "PLUS";
                        }
                        else
                        {
                            score_name += nums[j];
                        }

                        GameObject score_parts;
                        bool is_wup = false;

                        // RED and WHITE parts come from the second spawner and go to the _wup
                        // combiner. All other colours use the normal spawner and combiner.
                        if (score_color == ScoreColor.RED || score_color == ScoreColor.WHITE)
                        {
                            score_parts = spawnSeatPartsWUP(score_name, i, CenterConsoleLayout.SEAT_PIVOT.SCORE);
                            is_wup = true;
                        }
                        else
                        {
                            score_parts = spawnSeatParts(score_name, i, CenterConsoleLayout.SEAT_PIVOT.SCORE);
                        }

                        score_parts.transform.localPosition = new Vector3(offset_x, 0f, 0f);
                        score_parts.transform.localScale = new Vector3(scale_x, 1f, 1f);

                        if(is_wup)
                        {
                            if(in_dst_combiner_wup != null)
                            {
                                in_dst_combiner_wup.addList(score_parts);
                            }
                        }
                        else
                        {
                            in_dst_combiner.addList(score_parts);
                        }

                        // Each next part, moving toward more significant digits and then the sign,
                        // sits one scaled step further along +x.
                        offset_x += size * scale_x;
                    }
                }
                // Ton gets the red mark and the other winds the blue one. The wind's int value
                // indexes this table.
                string[] kaze_strs = new string[] { "TON_RED", "NAN_BLUE", "SHA_BLUE", "PEI_BLUE" };
                MahjongDefine.Kaze kaze = m_front_param.m_seat[i].m_kaze;
                string kaze_str = kaze_strs[(int)kaze];
                if (should_overwrite_kaze)
                {
                    kaze_str = kaze_str + "_S";
                }
                GameObject kaze_parts = spawnSeatParts(kaze_str, i, CenterConsoleLayout.SEAT_PIVOT.KAZE);
                in_dst_combiner.addList(kaze_parts);
            }

            combineMeshes(in_dst_combiner);
            // A null _wup combiner is ignored by combineMeshes.
            combineMeshes(in_dst_combiner_wup);
        }

        private void clearSemiFlexibleParts()
        {
            clearMeshCombiner(m_combiner_semi_flexible);
            clearMeshCombiner(m_combiner_semi_flexible_diff);
            clearMeshCombiner(m_combiner_semi_flexible_wup);
            clearMeshCombiner(m_combiner_semi_flexible_diff_wup);
            clearMeshCombiner(m_combiner_safe_disp);
        }

        /// <summary>
        /// Draws the remaining-tile count only once m_disp_rest_pai is set. The count is clamped to
        /// 0–99, a tens digit at +0.5 appears only from 10 up, and the ones digit always sits at
        /// -0.5. Example: 7 spawns only PAI_7.
        /// </summary>
        private void reqFlexibleParts()
        {
            // ツモ残り
            if (m_disp_rest_pai)
            {
                int rest_pai = m_front_param.m_rest_pai;
                rest_pai = Mathf.Clamp(rest_pai, 0, 99);
                if (rest_pai >= 10)
                {
                    GameObject restPaiMesh10 = spawnCenterParts("PAI_" + (rest_pai / 10 % 10), CenterConsoleLayout.CENTER_PIVOT.REST);
                    restPaiMesh10.transform.localPosition = new Vector3(0.5f, 0f, 0f);
                    m_combiner_flexible.addList(restPaiMesh10);
                }
                GameObject restPaiMesh1 = spawnCenterParts("PAI_" + (rest_pai % 10), CenterConsoleLayout.CENTER_PIVOT.REST);
                restPaiMesh1.transform.localPosition = new Vector3(-0.5f, 0f, 0f);
                m_combiner_flexible.addList(restPaiMesh1);
            }

            // Called even when nothing was added, so the combiner always ends in its combined
            // state.
            combineMeshes(m_combiner_flexible);
        }

        private void clearFlexibleParts()
        {
            clearMeshCombiner(m_combiner_flexible);
        }

        private MeshCombinerWrapper setupMeshCombiner(string in_object_name, int in_object_layer)
        {
            // Each combiner is parented under the base object and given the chosen layer, so they
            // all move and render with the console.
            MeshCombinerWrapper combiner = new MeshCombinerWrapper(in_object_name, 100);
            combiner.gameObject.transform.parent = m_base_gobj.transform;
            combiner.gameObject.layer = in_object_layer;
            return combiner;
        }

        /// <summary>
        /// Null-tolerant because the _wup combiners may not exist. It undoes the combine, destroys
        /// the listed source parts and empties the list, so the next req starts from nothing.
        /// </summary>
        private void clearMeshCombiner(MeshCombinerWrapper in_combiner)
        {
            if (in_combiner == null) { return; }
            in_combiner.divorce();
            in_combiner.destroyObjectsInList();
            in_combiner.clearList();
        }

        private void combineMeshes(MeshCombinerWrapper in_combiner)
        {
            if (in_combiner == null) { return; }
            // The source parts are destroyed right after combining, so only the merged mesh stays
            // in the scene.
            in_combiner.combine();
            in_combiner.destroyObjectsInList();
        }

        /// <summary>
        /// Each mode's combiners are active only when in_is_visible is true and that mode is
        /// current. SAFE_DISP also hides the main cursor, and every other mode hides all safe marks
        /// and safe cursors.
        /// </summary>
        private void switchModeDispObjects(bool in_is_visible)
        {
            bool is_semi_flexible_active = in_is_visible;
            if (m_mode != DispMode.DEFAULT) {
                is_semi_flexible_active = false;
            }

            if (m_combiner_semi_flexible != null) {
                m_combiner_semi_flexible.gameObject.SetActive(is_semi_flexible_active);
            }

            if (m_combiner_semi_flexible_wup != null) {
                m_combiner_semi_flexible_wup.gameObject.SetActive(is_semi_flexible_active);
            }

            bool is_semi_flexible_diff_active = in_is_visible;
            if (m_mode != DispMode.SCORE_DIFF) {
                is_semi_flexible_diff_active = false;
            }

            if (m_combiner_semi_flexible_diff != null) {
                m_combiner_semi_flexible_diff.gameObject.SetActive(is_semi_flexible_diff_active);
            }

            if (m_combiner_semi_flexible_diff_wup != null) {
                m_combiner_semi_flexible_diff_wup.gameObject.SetActive(is_semi_flexible_diff_active);
            }

            if ( m_mode == DispMode.SAFE_DISP )
            {
                changeCursorDispFlag( false );
            }
            else
            {
                foreach ( GameObject x in m_safe_mark_gobj )
                {
                    x.SetActive( false );
                }
                foreach ( GameObject x in m_safe_cursor_gobj )
                {
                    x.SetActive( false );
                }
            }
            bool is_safe_disp_active = in_is_visible;
            if ( m_mode != DispMode.SAFE_DISP )
            {
                is_safe_disp_active = false;
            }
            if ( m_combiner_safe_disp != null )
            {
                m_combiner_safe_disp.gameObject.SetActive( is_safe_disp_active );
            }
        }

        /// <summary>
        /// Set by createInitialParts and cleared by clear and the constructor. It gates update,
        /// moveCursor and isCurrentSeat.
        /// </summary>
        private bool m_is_kyoku_start;

        /// <summary>
        /// Central touch area. While it is null the mode-switch sound is not played and no per-seat
        /// touch areas can be added.
        /// </summary>
        private TouchArea m_touch_area;

        /// <summary>
        /// Does nothing if the area already exists. It takes a square three tile-widths from the
        /// origin on each side in the XZ plane, projects its four corners to the screen and uses
        /// their bounding rectangle as the hit area.
        /// </summary>
        public void addTouchArea()
        {
            if (m_touch_area != null) { return; }

            Vector3 pai_size = DispConfig.getPaiSize();

            float radius = pai_size.x * 3.0f;

            Vector3[] points = new Vector3[4];
            points[0] = new Vector3(radius, 0.0f, radius);
            points[1] = new Vector3(-radius, 0.0f, radius);
            points[2] = new Vector3(radius, 0.0f, -radius);
            points[3] = new Vector3(-radius, 0.0f, -radius);

            Rect rect = new Rect();
            for (int i = 0; i < 4; i++)
            {
                Vector3 point_sp = ObjDispUtil.DefaultWorldPosToScreenPoint(points[i]);
                if (i == 0)
                {
                    // The first corner sets up a zero-size rectangle at its own screen position.
                    // Each later corner only grows it.
                    rect.center = new Vector2(point_sp.x, point_sp.y);
                    rect.width = 0;
                    rect.height = 0;
                }
                else
                {
                    rect.xMax = Mathf.Max(rect.xMax, point_sp.x);
                    rect.xMin = Mathf.Min(rect.xMin, point_sp.x);
                    rect.yMax = Mathf.Max(rect.yMax, point_sp.y);
                    rect.yMin = Mathf.Min(rect.yMin, point_sp.y);
                }
            }

            ICollider2D rect2d = new RectCollider(rect);
            m_touch_area = new TouchArea("CenterConsole", rect2d, 0);
            // Only touch begin has an effect. End and exit go to an empty handler.
            m_touch_area.FingerTouchBeginEventHandler += OnTouch;
            m_touch_area.FingerTouchEndEventHandler += OnTouchEnd;
            m_touch_area.FingerTouchExitedEventHandler += OnTouchEnd;

            TouchManager.AddTouchArea(m_touch_area, TouchAreaGroupName.GameConsole);
        }

        /// <summary>
        /// Per-seat areas are removed even when the central area is already gone.
        /// </summary>
        public void removeTouchArea()
        {
            removeGenbutsuTouchArea();
            
            if (m_touch_area == null) { return; }
            m_touch_area.FingerTouchBeginEventHandler -= OnTouch;
            m_touch_area.FingerTouchEndEventHandler -= OnTouchEnd;
            m_touch_area.FingerTouchExitedEventHandler -= OnTouchEnd;
            TouchManager.RemoveTouchArea( m_touch_area );
            m_touch_area = null;
        }

        /// <summary>
        /// Flips between DEFAULT and SCORE_DIFF. A touch during SAFE_DISP changes nothing.
        /// </summary>
        private void OnTouch(object sender, ITouch touch)
        {
            if (dispMode == DispMode.SCORE_DIFF)
            {
                dispMode = DispMode.DEFAULT;
            }
            else if (dispMode == DispMode.DEFAULT)
            {
                dispMode = DispMode.SCORE_DIFF;
            }
        }

        private void OnTouchEnd(object sender, ITouch touch)
        {
        }

        /// <summary>
        /// One area per seat, indexed by seat. setPlayerReach never fills slot 0.
        /// </summary>
        TouchArea[] m_genbutsu_touch_area = new TouchArea[GameDefine.c_PlayerNum];
        
        /// <summary>
        /// Needs the central area, so a reach before addTouchArea adds nothing, and a second call
        /// for the same seat is ignored. It cuts a strip along the seat's edge of the central
        /// rectangle: the rectangle is trimmed across the edge and cut to 15% of its depth.
        /// Example: a 400-high rectangle for seat 0 loses 340 from the top, leaving a 60-high
        /// strip.
        /// </summary>
        private void addGenbutsuTouchArea(int in_seat)
        {
            if ( m_touch_area == null ) { return; }
            if ( m_genbutsu_touch_area[in_seat] != null ) { return; }
            // 中央コンソールタッチエリアを元に席側の端の領域を切り出す
            Rect tmp_rect = m_touch_area.Collider.ColliderRect;
            float rem_rate = 0.5f;
            float decrease_rate = 0.15f;
            float width_offset = (1.0f - rem_rate) * 0.5f;
            float height_offset = 1.0f - decrease_rate;
            switch (in_seat)
            {
            case 0:     // 下側
                tmp_rect.xMin += tmp_rect.width * width_offset;
                tmp_rect.xMax -= tmp_rect.width * width_offset;
                tmp_rect.yMax -= tmp_rect.height * height_offset;
                break;
            case 1:     // 左側
                tmp_rect.yMin += tmp_rect.height * width_offset;
                tmp_rect.yMax -= tmp_rect.height * width_offset;
                tmp_rect.xMin += tmp_rect.width * height_offset;
                break;
            case 2:     // 対面なので上
                tmp_rect.xMin += tmp_rect.width * width_offset;
                tmp_rect.xMax -= tmp_rect.width * width_offset;
                tmp_rect.yMin += tmp_rect.height * height_offset;
                break;
            case 3:     // 右側
                tmp_rect.yMin += tmp_rect.height * width_offset;
                tmp_rect.yMax -= tmp_rect.height * width_offset;
                tmp_rect.xMax -= tmp_rect.width * height_offset;
                break;
            }
            
            ICollider2D rect2d = new RectCollider(tmp_rect);
            m_genbutsu_touch_area[in_seat] = new TouchArea("Genbutsu" + in_seat, rect2d, 1);
            // Each handler captures its own in_seat. Begin starts a long-press timer, and end or
            // exit cancels it and erases the mark.
            m_genbutsu_touch_area[in_seat].FingerTouchBeginEventHandler += delegate(object sender, ITouch touch){
                beginGenbutsuTouch(in_seat);
            };
            m_genbutsu_touch_area[in_seat].FingerTouchEndEventHandler += delegate(object sender, ITouch touch){
                endGenbutsuTouch();
            };
            m_genbutsu_touch_area[in_seat].FingerTouchExitedEventHandler += delegate(object sender, ITouch touch){
                endGenbutsuTouch();
            };

            TouchManager.AddTouchArea(m_genbutsu_touch_area[in_seat], TouchAreaGroupName.GameConsole );
        }

        /// <summary>
        /// The single pending long-press coroutine, so only one seat's timer runs at a time.
        /// </summary>
        private Coroutine m_genbutsu_touch_task = null;

        private void beginGenbutsuTouch(int in_reached_seat)
        {
            // Cancels any earlier timer and erases any mark before starting a new one.
            endGenbutsuTouch();
            m_genbutsu_touch_task = CoroutineBeh.StartCoroutine(genbutsuTouchTask(in_reached_seat));
        }

        private IEnumerator genbutsuTouchTask(int in_reached_seat)
        {
            // The assist mark appears only if the finger stays down for LONG_TOUCH_BORDER seconds.
            // An earlier end or exit stops this coroutine before it reaches the request.
            yield return new WaitForSeconds(DispConfig.LONG_TOUCH_BORDER);
            DispManager.reqAssistMark_Genbutsu(in_reached_seat);
        }
        
        /// <summary>
        /// Always erases the assist mark, even when no timer is pending.
        /// </summary>
        private void endGenbutsuTouch()
        {
            if(m_genbutsu_touch_task != null)
            {
                CoroutineBeh.StopCoroutine(m_genbutsu_touch_task);
                m_genbutsu_touch_task = null;
            }
            DispManager.eraseAssistMark();
        }
        /// <summary>
        /// Clears every slot, so after a later reach the same seats can get new areas.
        /// </summary>
        private void removeGenbutsuTouchArea()
        {
            for ( int i = 0; i < m_genbutsu_touch_area.Length; ++i )
            {
                if ( m_genbutsu_touch_area[i] == null ) { continue; }
                TouchManager.RemoveTouchArea( m_genbutsu_touch_area[i] );
                m_genbutsu_touch_area[i] = null;
            }
        }
    }
}
