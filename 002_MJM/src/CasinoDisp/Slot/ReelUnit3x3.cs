/*
 * Drives the nine-reel grid used for the attract screen, the main game and free spins, drawn over
 * a looping base animation. The constructor picks the reel list by Usage and the background by
 * BgType, then writes the bet into the score texts. Play moves Ready → Spin → Stop → Ready:
 * RequestStart spins the reels, RequestStop launches waitStopTask, which stops the reels in a
 * fixed order and sets Stop only after all have halted, and RequestReadyForSpin returns to Ready.
 * After a result, RequestBlink loops a lit and unlit cycle over the winning reels and lines until
 * StopBlink or Dispose ends it. Two lookup tables map each list index to its position layer and to
 * the stop order.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;


using AEU = DraveBex;


namespace CasinoDisp.Slot
{
    /// <summary>
    /// 9マスのリール配置情報
    /// </summary>
    public class ReelUnit3x3 : IDisposable
    {
        /// <summary>
        /// Selects the reel list and whether spinning is allowed: Attract and MainMode share the
        /// main-game reels, FreeSpin uses its own, and RequestStart refuses in Attract.
        /// </summary>
        public enum Usage
        {
            Attract,
            MainMode,
            FreeSpin,
        }

        /// <summary>
        /// Chooses which of the SLOT_BLACK and SLOT_TIME layers are shown; it is set independently
        /// of Usage.
        /// </summary>
        public enum BgType
        {
            Attract,
            MainMode,
            FreeSpin,
        }

        public enum UnitStatus
        {
            Ready,
            Spin,
            Stop
        }

        public UnitStatus Status
        {
            get { return m_unit_status; }
        }

        public AEU.AEPlayer BaseAuth
        {
            get { return m_base_auth; }
        }

        public List<SingleReel> ReelList
        {
            get { return m_reel_list; }
        }

        private readonly Usage          m_usage         = Usage.Attract;
        private readonly BgType         m_bg_type       = BgType.Attract;
        private UnitStatus              m_unit_status   = UnitStatus.Ready;
        private AEU.AEPlayer            m_base_auth     = null;
        private List<SingleReel>        m_reel_list     = new List<SingleReel>();
        /// <summary>
        /// Handle of the running stop coroutine, or null when none runs.
        /// </summary>
        private IEnumerator             m_wait_stop_task= null;
        private IEnumerator             m_blink_task    = null;
        /// <summary>
        /// Effect players created by blinkTask, one for each lit reel; owned here and disposed in
        /// StopBlink and Dispose.
        /// </summary>
        private List<AEU.AEPlayer>      m_blink_waku_list = new List<AEU.AEPlayer>();

        /// <summary>
        /// Maps a list index to its position layer: index i snaps to "REEL" plus tbl[i]+1, so index
        /// 3 goes to REEL08__POS and index 4 to REEL09__POS.
        /// </summary>
        private readonly int[] reel_placement_tbl_base9 = { 0, 1, 2,
                                                            7, 8, 3,   
                                                            6, 5, 4 };

        /// <summary>
        /// List indexes in the order waitStopTask visits them. Passed through the placement table,
        /// 0,1,2,5,8,7,6,3,4 become layers REEL01 to REEL09 in turn, so the reels stop in
        /// layer-number order.
        /// </summary>
        private readonly int[] reel_stop_order_tbl_base9 = { 0, 1, 2,
                                                             5, 8, 7,   
                                                             6, 3, 4 };

        public ReelUnit3x3(Usage in_usage,BgType in_base_type, Slot_TimeToSpin.ReelDisp in_reel, int in_bet)
        {
            m_usage         = in_usage;
            m_bg_type       = in_base_type;
            m_unit_status   = UnitStatus.Ready;

            // ベース演出の再生
            AEU.AEPlayer new_auth = AEU.AEItemCreator.CreateAEPlayar(AEU.FileSets.CASINO.CASINO_SLOT.CompList.SLOT_9BASE, AEU.AEScreens.User);
            // Priority -40 keeps the base below the reels at -39 and the blink frames at -38.
            new_auth.priority = -40;
            new_auth.wrapMode = AEU.WrapMode.Loop;
            new_auth.Pause();

            m_base_auth = new_auth;
            
            //
            //  リール登録
            //
            switch (m_usage)
            {
                // The list reference from in_reel is taken as is, so this unit and in_reel share
                // the same list object.
                case Usage.Attract:  m_reel_list = in_reel.MainGameReelList; break;
                case Usage.MainMode: m_reel_list = in_reel.MainGameReelList; break;
                case Usage.FreeSpin: m_reel_list = in_reel.FreeSpinReelList; break;
            }

            // 背景
            switch (m_bg_type)
            {
                case BgType.Attract:
                    AEU.AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "SLOT_BLACK", true);
                    AEU.AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "SLOT_TIME", false);
                    break;
                case BgType.MainMode:
                    AEU.AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "SLOT_BLACK", false);
                    AEU.AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "SLOT_TIME", false);
                    break;
                case BgType.FreeSpin:
                    AEU.AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "SLOT_BLACK", false);
                    AEU.AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "SLOT_TIME", true);
                    break;
            }

            // ベット量
            for (int i = 1; i <= 8; i++)
            {
                System.String disp_name = string.Format("SLOT_SCORE{0:00}__TEXT", i);
                AEWidget.Footage.FontFootage text = m_base_auth.FindTextLayer(disp_name);
                if (text != null)
                {
                    text.Text = in_bet.ToString();
                }
            }
        }
        
        /// <summary>レールの初期位置合わせ</summary>
        public void StartupReel()
        {
            foreach (var param in m_reel_list.Select((reel, i) => new { reel = reel, i = i}))
            {
                // Unlike the double-up unit, the layer is looked up through
                // reel_placement_tbl_base9 rather than the plain index.
                int disp_id = reel_placement_tbl_base9[param.i];
                param.reel.SnapToAELayer(m_base_auth, string.Format("REEL{0:00}__POS", disp_id + 1));
                param.reel.Priority = -39;
                param.reel.IsSymbolsVisible = true;
            }
        }

        /// <summary>更新</summary>
        public void Update()
        {
            foreach (SingleReel reel in m_reel_list)
            {
                reel.Update();
            }
        }
        
        /// <summary>後始末</summary>
        public void Dispose()
        {
            // 停止処理中なら強制終了しておく
            if (m_wait_stop_task != null)
            {
                // Halting the stop coroutine leaves the status where it was.
                CoroutineBeh.StopCoroutine(m_wait_stop_task);
                m_wait_stop_task = null;
            }

            // ブリンク処理中なら強制終了しておく
            if (m_blink_task != null)
            {
                CoroutineBeh.StopCoroutine(m_blink_task);
                m_blink_task = null;
            }

            // ブリンク演出の破棄
            foreach (AEU.AEPlayer auth in m_blink_waku_list)
            {
                if (auth != null)
                {
                    auth.Dispose();
                }
            }
            m_blink_waku_list.Clear();

            // The reels belong to in_reel and are not disposed here.
            if (m_base_auth != null)
            {
                m_base_auth.Dispose();
                m_base_auth = null;
            }
        }

        /// <summary>
        /// シンボルの回転位置調整
        /// </summary>
        /// <param name="in_spin_result">設定する抽選結果</param>
        public void AdjustForResult(SpinResult3x3 in_spin_result)
        {
            // 図柄の位置調整

            foreach (var param in m_reel_list.Select((reel, i) => new { reel = reel, i = i }))
            {
                // The result is read by the same index as m_reel_list, so it needs at least one
                // entry per reel.
                param.reel.AdjustRotation(in_spin_result.ReelList[param.i].StopIndex);
            }
        }
        
        /// <summary>
        /// 指定したシンボルの停止目ランダム値を取得
        /// </summary>
        /// <param name="in_placement">リールをr配置情報</param>
        /// <param name="in_target_symbol">調べたいシンボル</param>
        /// <param name="stop_index">取得した停止目ランダム値</param>
        /// <returns>指定したシンボルの停止目ランダム値が取得できたらtrue、できなければfalseを戻します</returns>
        public bool TryGetStopIndexForSymbol(SlotDefines.ReelPlacement3x3 in_placement,
                                             SlotDefines.SymbolID in_target_symbol,
                                             out int stop_index)
        {
            // The placement value is cast straight to a list index into the grid.
            return m_reel_list[(int)in_placement].TryGetStopIndexForSymbol(in_target_symbol, out stop_index);
        }

        /// <summary>
        /// ゲームの開始が可能な状態か
        /// </summary>
        /// <returns>ゲームの開始が可能な状態であればtrueそうでなければfalseを戻します</returns>
        public bool IsReadyForStart()
        {
            if (m_unit_status != UnitStatus.Ready)
            {
                return false;
            }

            // リール単位で判定する
            bool is_ready = true;
            foreach (SingleReel reel in m_reel_list)
            {
                if (!reel.IsReadyForStart)
                {
                    is_ready = false;
                    break;
                }
            }

            return is_ready;
        }

        /// <summary>
        /// 回転処理の要求
        /// </summary>
        /// <returns>回転要求が出来たらtrue、できなければfalse</returns>
        public bool RequestStart()
        {
            // Attract is checked first, so an attract unit refuses even when every reel is idle.
            if (m_usage == Usage.Attract)
            {
                // アトラクトでは回転要求はできない
                return false;
            }

            if(m_unit_status != UnitStatus.Ready)
            {
                return false;
            }

            if(!IsReadyForStart())
            {
                return false;
            }

            // 回転要求
            foreach (var param in m_reel_list.Select((reel, i) => new { reel = reel, i = i }))
            {
                if (m_usage == Usage.FreeSpin && param.i == (int)SlotDefines.ReelPlacement3x3.MiddleCenter)
                {
                    // フリースピンの真ん中はジョーカー確定なのでそれ用にする。（通常は邪魔過ぎるので）
                    param.reel.StartSpinForCenterJoker();
                    continue;
                }

                // Every reel other than the free-spin centre takes the normal spin.
                param.reel.StartSpin();
            }

            // SEを鳴らす
            SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_SE_REEL_SPIN_START, SoundManager.SourceCategory.SE_2D);

            m_unit_status = UnitStatus.Spin;

            return true;
        }

        /// <summary>
        /// 停止指示がだせる状態か
        /// </summary>
        /// <returns>停止指示がだせる状態であればtrueそうでなければfalseを戻します</returns>
        public bool IsReadyForStop()
        {
            // A reel passes if it can take a stop or already reports IsReadyForStart, so reels
            // that are not turning do not block the request.
            if (m_unit_status != UnitStatus.Spin)
            {
                return false;
            }

            // リール単位で判定する
            bool is_ready = true;
            foreach (SingleReel reel in m_reel_list)
            {
                if (!reel.IsReadyForStop && !reel.IsReadyForStart)
                {
                    is_ready = false;
                    break;
                }
            }

            return is_ready;
        }

        /// <summary>
        /// 停止指示の要求
        /// </summary>
        /// <param name="result">停止させる結果</param>
        /// <returns>停止指示が出来たらtrue、できなければfalse</returns>
        public bool RequestStop(SpinResult3x3 result)
        {
            if (!IsReadyForStop())
            {
                return false;
            }

            // The result must have exactly one entry per reel; a mismatch rejects the request
            // before any coroutine starts.
            if (result.ReelList.Count != m_reel_list.Count)
            {
                return false;
            }

            // Reset before each stop sequence so a fast-stop request from an earlier game does not
            // carry over; setting it to true while the coroutine runs removes the waits that
            // remain.
            RequestFastStop = false;
            m_wait_stop_task = waitStopTask(result);
            CoroutineBeh.StartCoroutine(m_wait_stop_task);

            return true;
        }

        /// <summary>
        /// Only the class reads it, once for each reel that waitStopTask stops.
        /// </summary>
        public bool RequestFastStop{ private get; set;}

        /// <summary>
        /// 停止のタイミングを取る処理
        /// </summary>
        /// <param name="result">停止させる結果</param>
        /// <returns></returns>
        IEnumerator waitStopTask(SpinResult3x3 result)
        {
            yield return new WaitForSeconds(SlotInnerConfig.ReelStopDelay);

            bool is_skip_se = false;
            // Walks the nine entries of the stop-order table. A reel not ready for a stop is
            // skipped with continue, so the wait that would follow it is skipped too.
            for( int i = 0;i < 9;i ++)
            {
                int id  = this.reel_stop_order_tbl_base9[ i ];
                if (!m_reel_list[id].IsReadyForStop)
                {
                    continue;
                }

                m_reel_list[id].RequestStop(result.ReelList[id].StopIndex);

                // In fast mode there are no waits and only the first reel stopped keeps its stop
                // sound, since is_skip_se is false for that reel and true for every one after it.
                // In normal mode the wait is ReelStopInterval_First after the table's first entry
                // and ReelStopInterval after the others.
                if (RequestFastStop)
                {
                    // 高速停止が要求されている場合停止音の再生回数を減らす
                    m_reel_list[id].RequestSkip_StopSE = is_skip_se;
                    is_skip_se = true;
                }
                else
                {
                    // 順番に動かして行く
                    if (i == 0)
                    {
                        yield return new WaitForSeconds(SlotInnerConfig.ReelStopInterval_First);
                    }
                    else
                    {
                        yield return new WaitForSeconds(SlotInnerConfig.ReelStopInterval);
                    }
                }
            }

            // 全部が止まって行くことを判定する

            while (true)
            {
                // Polls once each frame until every reel reports IsReadyForStart, so Stop is set
                // only after the last reel has finished moving, not when its stop was requested.
                bool is_stopped = true;
                foreach( SingleReel reel in m_reel_list)
                {
                    if ( !reel.IsReadyForStart )
                    {
                        is_stopped = false;
                        break;
                    }
                }
                
                if( is_stopped == true )
                {
                    // 全部が止まって行くで確定

                    break;
                }

                yield return new WaitForEndOfFrame();
            }

            m_unit_status   = UnitStatus.Stop;
            // The fast-stop flag is cleared again, so the next sequence starts in normal mode
            // unless it is set anew.
            RequestFastStop = false;
            m_wait_stop_task= null;
        }

        /// <summary>
        /// 判定処理可能な状態か
        /// </summary>
        /// <returns>判定処理が可能であればtrueそうでなければfalseを戻します</returns>
        public bool IsReadyForJudge()
        {
            // ステータスが調べられないタイミング
            if (m_unit_status != UnitStatus.Stop)
            {
                return false;
            }

            // リール単位で判定する
            bool is_ready = true;
            // The status must be Stop and every reel must report IsReadyForStart.
            foreach (SingleReel reel in m_reel_list)
            {
                if (!reel.IsReadyForStart)
                {
                    is_ready = false;
                    break;
                }
            }

            return is_ready;
        }

        /// <summary>
        /// Always returns true. The coroutine's loop has no exit, so it runs until StopBlink or
        /// Dispose stops it.
        /// </summary>
        public bool RequestBlink(SpinResult3x3 in_result)
        {
            m_blink_task = blinkTask(in_result);
            CoroutineBeh.StartCoroutine(m_blink_task);

            return true;
        }

        /// <summary>
        /// ブリンク演出の終了
        /// </summary>
        public void StopBlink()
        {
            // Besides ending the cycle, this restores every symbol and line text, so the screen is
            // left in its shown state whichever half of the cycle was cut off.
            if (m_blink_task != null)
            {
                CoroutineBeh.StopCoroutine(m_blink_task);
                m_blink_task = null;
            }

            // ブリンク演出の破棄
            foreach (AEU.AEPlayer auth in m_blink_waku_list)
            {
                if (auth != null)
                {
                    auth.Dispose();
                }
            }
            m_blink_waku_list.Clear();

            foreach (SingleReel reel in m_reel_list)
            {
                reel.IsSymbolsVisible = true;
            }

            // Every UnitLine value is turned back on, not only the lines that were lit.
            foreach (SlotDefines.UnitLine line in System.Enum.GetValues(typeof(SlotDefines.UnitLine)))
            {
                SwitchUnitLineDispFlag(line, true);
            }
        }

        IEnumerator blinkTask(SpinResult3x3 in_result)
        {
            // ブリンク演出の再生
            foreach (var param in m_reel_list.Select((reel, i) => new { reel = reel, i = i }))
            {
                // Reels beyond the end of the result get no frame.
                if (param.i >= in_result.ReelList.Count)
                {
                    break;
                }
                if (in_result.ReelList[param.i].IsLit)
                {
                    AEU.AEPlayer auth = AEU.AEItemCreator.CreateAEPlayar(AEU.FileSets.CASINO.CASINO_SLOT.CompList.SLOT_DAI_EFFECT, AEU.AEScreens.User);
                    // Priority -38 puts the frame above the reels at -39.
                    auth.priority = -38;
                    auth.wrapMode = AEU.WrapMode.Loop;

                    int disp_id = reel_placement_tbl_base9[param.i];
                    // The frame snaps to the same position layer as its reel, and the anchor set
                    // below centres it on that point.
                    AEU.AEFunctions.SnapToAELayerPermanent(m_base_auth, string.Format("REEL{0:00}__POS", disp_id + 1), auth);
                    auth.anchorPoint = new Vector2(auth.contentSize.x * 0.5f, auth.contentSize.y * 0.5f);
                    auth.Play();

                    m_blink_waku_list.Add(auth);
                }
            }

            // 描画されるまで少し待つ
            yield return new WaitForEndOfFrame();

            // ライン演出タイミング
            float in_lit_time = SlotInnerConfig.YakuBlinkTime_On;
            float in_interval = SlotInnerConfig.YakuBlinkTime_Off;

            // ブリンク演出開始
            while (true)
            {
                // Each cycle keeps the lit state for YakuBlinkTime_On seconds, hides it for
                // YakuBlinkTime_Off seconds, then shows it again.
                yield return new WaitForSeconds(in_lit_time);

                switchDispForBlinkInner(in_result, false);

                yield return new WaitForSeconds(in_interval);

                switchDispForBlinkInner(in_result, true);
            }
        }


        void switchDispForBlinkInner(SpinResult3x3 in_result, bool in_flag)
        {

            // ブリンク演出の表示切り替え

            // 枠
            foreach (AEU.AEPlayer auth in m_blink_waku_list)
            {
                if (auth != null)
                {
                    // Frames, the symbols of lit reels and the texts of lit lines are hidden and
                    // shown together.
                    auth.videoActive = in_flag;
                }
            }

            // 絵柄
            foreach (var param in m_reel_list.Select((reel, i) => new { reel = reel, i = i }))
            {
                // Here the result is indexed for every reel without the bounds check used in
                // blinkTask, so it needs one entry per reel.
                if (in_result.ReelList[param.i].IsLit)
                {
                    param.reel.IsSymbolsVisible = in_flag;
                }
            }

            // ライン演出

            foreach (var param in in_result.LineList.Select((line, i) => new { line = line, i = i }))
            {
                if( param.line.IsLit )
                {
                    // A line's position in LineList is cast to UnitLine, so the line at index 2
                    // toggles the text SLOT_SCORE03.
                    SwitchUnitLineDispFlag((SlotDefines.UnitLine)param.i, in_flag);
                }
            }

        }

        /// <summary>
        /// 回転待ち状態への遷移要求
        /// </summary>
        /// <returns>遷移要求が出来たらtrue、できなければfalse</returns>
        public bool RequestReadyForSpin()
        {
            if (m_unit_status != UnitStatus.Stop)
            {
                return false;
            }
            
            // Only a unit in Stop may go back to Ready; any other status leaves it unchanged and
            // returns false.
            m_unit_status = UnitStatus.Ready;
            
            return true;
        }

        private void SwitchUnitLineDispFlag(SlotDefines.UnitLine in_line, bool in_flag)
        {
            // Does nothing once Dispose has cleared the base animation.
            if (m_base_auth == null)
            {
                return;
            }

            string disp_name = string.Format("SLOT_SCORE{0:00}__TEXT", (int)in_line + 1);
            AEWidget.Footage.FontFootage text = m_base_auth.FindTextLayer(disp_name);
            if (text != null)
            {
                // The layer is hidden rather than its text changed, so the bet written by the
                // constructor stays in place.
                text.Layer.videoActive = in_flag;
            }
        }
    }
}
