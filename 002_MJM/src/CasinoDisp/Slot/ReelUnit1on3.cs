/*
 * Drives the four reels of the double-up screen: one dealer reel followed by the player reels, all
 * pinned to a looping base animation that is created paused. The unit moves Ready → Spin → Stop →
 * Ready. RequestStart or RequestStart_DoubleUpPlayers sets Spin, RequestStop_DoubleUpPlayer runs a
 * coroutine that stops the player reels one by one and then sets Stop, and RequestReadyForSpin
 * returns to Ready. The dealer reel is stopped by its own delayed coroutine, which never touches
 * the status. Both coroutine handles are kept so Dispose can halt them before the base animation
 * is released, while Update forwards the per-frame tick to each reel.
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
	/// ダブルアップ用リール配置情報
	/// </summary>
	public class ReelUnit1on3 : IDisposable
    {
        /// <summary>
        /// Ready is set at construction and by RequestReadyForSpin, Spin by the two start requests,
        /// and Stop by playerStopTask or by disposePlayerStopTask when it cuts that task short.
        /// </summary>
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

        /// <summary>
        /// The returned list is the live internal list, so a caller that changes it changes which
        /// reels this unit drives.
        /// </summary>
        public List<SingleReel> ReelList
        {
            get { return m_reel_list; }
        }

        private UnitStatus m_unit_status = UnitStatus.Ready;
        private AEU.AEPlayer m_base_auth = null;
        private List<SingleReel> m_reel_list = new List<SingleReel>();
        /// <summary>
        /// Handle of the running dealer-stop coroutine, or null when none runs; kept so
        /// disposeDealerStopTask can halt it.
        /// </summary>
        private IEnumerator m_dealer_stop_task = null;
        /// <summary>
        /// Handle of the running player-stop coroutine, or null when none runs.
        /// </summary>
        private IEnumerator m_player_stop_task = null;

        /// <summary>
        /// Index 0 of m_reel_list is always the dealer reel, and indexes 1 and up are the player
        /// reels in the order DoubleUpPlayerReelList gives them; the other methods rely on that
        /// layout.
        /// </summary>
        public ReelUnit1on3(Slot_TimeToSpin.ReelDisp in_reel, int in_bet)
        {
            m_unit_status = UnitStatus.Ready;

            // ベース演出の再生
            AEU.AEPlayer new_auth = AEU.AEItemCreator.CreateAEPlayar(AEU.FileSets.CASINO.CASINO_SLOT.CompList.SLOT_4BASE, AEU.AEScreens.User);
            // Priority -40 keeps the base animation below the reels, which StartupReel sets to
            // -39.
            new_auth.priority = -40;
            new_auth.wrapMode = AEU.WrapMode.Loop;
            new_auth.Pause();

            m_base_auth = new_auth;

            // ダブルアップのリール情報の登録
            m_reel_list.Add(in_reel.DoubleUpDealerReel);
            m_reel_list.AddRange(in_reel.DoubleUpPlayerReelList);
        }

        /// <summary>レールの初期位置合わせ</summary>
		public void StartupReel()
        {
            foreach (var param in m_reel_list.Select((reel, i) => new {reel = reel, i = i}))
            {
                // The layer number is the list index plus one, padded to two digits, so the dealer
                // at index 0 snaps to "DU_REEL01__POS" and index 3 to "DU_REEL04__POS".
                int disp_id = param.i + 1;
                param.reel.SnapToAELayer(m_base_auth, string.Format("DU_REEL{0:00}__POS", disp_id));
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
            disposeDealerStopTask();
            // Besides halting the coroutine, this sets the status to Stop if the stop sequence was
            // still running.
            disposePlayerStopTask();

            if (m_base_auth != null)
            {
                // The reels belong to the ReelDisp passed to the constructor and are not disposed
                // here.
                m_base_auth.Dispose();
                m_base_auth = null;
            }
        }

        /// <summary>
        /// シンボルの回転位置調整
        /// </summary>
        /// <param name="reelList">設定する抽選結果</param>
        public void AdjustForResult(List<ReelResult> reelList)
        {
            // 図柄の位置調整

            foreach (var param in m_reel_list.Select((reel, i) => new { reel = reel, i = i }))
            {
                // reelList is read by the same index as m_reel_list, so it needs at least as many
                // entries, with the dealer result first.
                param.reel.AdjustRotation(reelList[param.i].StopIndex);
            }
        }

        /// <summary>
        /// 指定したシンボルの停止目ランダム値を取得
        /// </summary>
        /// <param name="in_placement">リールをr配置情報</param>
        /// <param name="in_target_symbol">調べたいシンボル</param>
        /// <param name="stop_index">取得した停止目ランダム値</param>
        /// <returns>指定したシンボルの停止目ランダム値が取得できたらtrue、できなければfalseを戻します</returns>
        public bool TryGetStopIndexForSymbol(SlotDefines.ReelPlacement1on3 in_placement,
                                             SlotDefines.SymbolID in_target_symbol,
                                             out int stop_index)
        {
            // The placement value is cast straight to a list index, so its numeric value picks the
            // reel.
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
                // The loop stops at the first reel that is not ready.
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
            if (m_unit_status != UnitStatus.Ready)
            {
                return false;
            }

            if (!IsReadyForStart())
            {
                return false;
            }

            // 回転要求
            foreach (SingleReel reel in m_reel_list)
            {
                reel.StartSpin();
            }

            // SEを鳴らす
            SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_SE_REEL_SPIN_START, SoundManager.SourceCategory.SE_2D);

            m_unit_status = UnitStatus.Spin;

            return true;
        }

        /// <summary>
        /// 回転処理の要求(ダブルアッププレイヤーリール用)
        /// </summary>
        /// <returns>回転要求が出来たらtrue、できなければfalse</returns>
        public bool RequestStart_DoubleUpPlayers()
        {
            if (m_unit_status != UnitStatus.Ready)
            {
                return false;
            }

            if (!IsReadyForStart())
            {
                return false;
            }

            // 回転要求
            m_reel_list[1].StartSpin();
            m_reel_list[2].StartSpin();
            m_reel_list[3].StartSpin();

            // SEを鳴らす
            SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_SE_REEL_SPIN_START, SoundManager.SourceCategory.SE_2D);

            m_unit_status = UnitStatus.Spin;

            return true;
        }

        /// <summary>
        /// ダブルアップの親の停止指示
        /// </summary>
        public void RequestStop_DoubleUpDealer(int in_stop_index)
        {
            // The dealer stop waits SlotInnerConfig.DealerReelStopDelay seconds inside the
            // coroutine before being requested; no status check is made here.
            m_dealer_stop_task = dealerStopTask(in_stop_index);
            CoroutineBeh.StartCoroutine(m_dealer_stop_task);
        }

        IEnumerator dealerStopTask(int in_stop_index)
        {
            yield return new WaitForSeconds(SlotInnerConfig.DealerReelStopDelay);

            m_reel_list[0].RequestStop(in_stop_index);

            // Cleared once the stop is requested, so disposeDealerStopTask does not try to stop a
            // coroutine that has finished.
            m_dealer_stop_task = null;

            yield break;
        }

        void disposeDealerStopTask()
        {
            if (m_dealer_stop_task != null)
            {
                CoroutineBeh.StopCoroutine(m_dealer_stop_task);
                m_dealer_stop_task = null;
            }
        }

        /// <summary>
        /// ダブアルアップ用親リールの停止確認
        /// </summary>
        public bool IsDoubleUpDealerReelStopped()
        {
            return m_reel_list[0].IsStopped;
        }

        /// <summary>
        /// ダブルアップの子の停止指示
        /// </summary>
        /// <param name="in_result">ダブルアップ結果</param>
        /// <param name="in_selection">プレイヤーの選択</param>
        public void RequestStop_DoubleUpPlayer(SpinResult_DoubleUp in_result, int in_selection)
        {
            m_player_stop_task = playerStopTask(in_result, in_selection);
            CoroutineBeh.StartCoroutine(m_player_stop_task);
        }

        IEnumerator playerStopTask(SpinResult_DoubleUp in_result, int in_selection)
        {
            // まずはともダブルアップ演出の停止順番を決めておく
            List<int> stop_order = new List<int>() { 1, 2, 3 };
            // The reel the player chose is moved to the end so it stops last. in_selection indexes
            // the list {1,2,3}: selection 0 gives the order 2,3,1, and selection 2 leaves 1,2,3.
            // Values outside 0 to 2 make ElementAt throw.
            int last_id = stop_order.ElementAt(in_selection);
            stop_order.RemoveAt(in_selection);
            // in_result.ReelList is read by reel index 1 to 3, so it must hold at least four
            // entries, with the dealer entry at 0.
            stop_order.Add(last_id);

            // 1つ目を止める
            m_reel_list[stop_order.ElementAt(0)].RequestStop(in_result.ReelList[stop_order.ElementAt(0)].StopIndex);

            // The stops are only requested, not awaited, so the reels may still be turning when
            // Stop is set below; IsDoubleUpPlayerReelStopped reports when they have actually
            // halted.
            yield return new WaitForSeconds(SlotInnerConfig.DoubleUpReelStopInterval_First);

            // 2つ目を止める
            m_reel_list[stop_order.ElementAt(1)].RequestStop(in_result.ReelList[stop_order.ElementAt(1)].StopIndex);

            yield return new WaitForSeconds(SlotInnerConfig.DoubleUpReelStopInterval);

            // 3つ目を止める
            m_reel_list[stop_order.ElementAt(2)].RequestStop(in_result.ReelList[stop_order.ElementAt(2)].StopIndex);

            m_unit_status = UnitStatus.Stop;
            m_player_stop_task = null;

            yield break;
        }

        void disposePlayerStopTask()
        {
            if (m_player_stop_task != null)
            {
                CoroutineBeh.StopCoroutine(m_player_stop_task);
                m_player_stop_task = null;
                // Cutting the sequence short still leaves the unit in Stop, so RequestReadyForSpin
                // can bring it back to Ready.
                m_unit_status = UnitStatus.Stop;
            }
        }

        /// <summary>
        /// ダブアルアップ用子リールの停止確認
        /// </summary>
        public bool IsDoubleUpPlayerReelStopped()
        {
            // リールの停止状態を監視
            if (!m_reel_list[(int)SlotDefines.ReelPlacement1on3.Player1].IsStopped) return false;
            if (!m_reel_list[(int)SlotDefines.ReelPlacement1on3.Player2].IsStopped) return false;
            if (!m_reel_list[(int)SlotDefines.ReelPlacement1on3.Player3].IsStopped) return false;

            return true;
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
                // The status must be Stop and every reel must report IsReadyForStart, the same
                // per-reel test used before a spin.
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
    }
}
