/*
 * Animates a ranking list: the player's plate pops forward, the other plates scroll until the new
 * rank lines up, plates between the old and new rank slide one slot to close the gap, and the list
 * is rebuilt from the new order. Update, called once per frame, walks a MoveStep state machine and
 * turns elapsed time into a 0–1 ratio through m_timer and m_effect_time. Plates are created and
 * refreshed through caller callbacks; this class only sets their Y position, scale and visibility.
 * ReqStart lets the animation leave WAIT_START, Skip jumps toward the end, and Dispose releases
 * plates and the sound coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Result.Ranking {
    /// <summary>
    /// T1 is the member type searched by user and CPU ID for each plate, and T2 the element type of
    /// the Before and After lists; both lists come from the RankingDataBase given to the
    /// constructor.
    /// </summary>
    internal class RankingDisplayBase<T1, T2> : IDisposable
        where T1 : RankingMemberBase
        where T2 : RankingElementBase
    {
        /// <summary>
        /// アニメーションのシーケンス定義
        /// </summary>
        private enum MoveStep {
            /// <summary>
            /// Steps are compared with &gt; (scrollSoundTask stops once m_step passes SCROLL), so
            /// the members must stay in this order.
            /// </summary>
            INIT,       // 初期化開始
            WAIT_START, // タイミングを待つ
            START,      // 初期化終了、表示開始

            POPUP,      // 高さ調整
            SCROLL,     // スクロール
            INSERT,     // 出現・消失

            MOVE_FIX,   // 移動終了後の余韻用

            FINISH      // 終了
        }

        private enum Priority {
            OTHER_BASE = 0,
            OTHER_DANI = 1,
            MY_BASE = 2,
            MY_DANI = 3
        }

        /// <summary>
        /// Durations in seconds, loaded into m_effect_time; SCROLL_BASE applies per rank crossed,
        /// so a scroll over three ranks takes 0.3 s.
        /// </summary>
        private struct WaitTime {
            public static readonly float PLATE_POP = 0.25f;         // プレートが浮上
            public static readonly float SCROLL_BASE = 0.1f;        // プレートがスクロールするときのスクロール速度
            public static readonly float DISP_NEXT_SCORE = 1.5f;    // スクロール終了後に次スコアを表示するまでの時間
        }

        /// <summary>
        /// Bundles the four callbacks for the second constructor; every call site checks for null,
        /// so any of them may be left out, though without OnCreatePlate no plates are made.
        /// </summary>
        public class FuncArgs {
            public readonly CreatePlateFunc OnCreatePlate;
            public readonly UpdatePlateFunc OnUpdatePlate;
            public readonly PlateTriggerFunc<T1, T2> OnPlateMoveStart;
            public readonly PlateTriggerFunc<T1, T2> OnPlateMoveEnd;

            public FuncArgs(
                CreatePlateFunc in_on_create_plate_func,
                UpdatePlateFunc in_on_update_plate_func,
                PlateTriggerFunc<T1, T2> in_on_plate_move_start_func,
                PlateTriggerFunc<T1, T2> in_on_plate_move_end_func) {

                this.OnCreatePlate = in_on_create_plate_func;
                this.OnUpdatePlate = in_on_update_plate_func;
                this.OnPlateMoveStart = in_on_plate_move_start_func;
                this.OnPlateMoveEnd = in_on_plate_move_end_func;
            }
        }

        // 情報

        /// <summary>
        /// アニメーションシーケンス
        /// </summary>
        private MoveStep m_step = MoveStep.INIT;
        /// <summary>
        /// Set by ReqStart; INIT still builds the plates beforehand, so plates can be shown while
        /// WAIT_START holds the animation.
        /// </summary>
        private bool m_req_start = false;

        /// <summary>
        /// 元になるランキングデータ
        /// </summary>
        private RankingDataBase<T1, T2> m_ranking_data;
        /// <summary>
        /// Matched against list entries to find the player's 1-based rank before and after.
        /// </summary>
        private uint m_my_user_id;
        /// <summary>
        /// Set only in the FINISH step and never reset, so IsFinished stays true once reached.
        /// </summary>
        private bool m_is_finished;

        // 移動に必要なデータ
        /// <summary>
        /// プレートクラスリスト
        /// </summary>
        private List<RankingPlateSimple> m_plates = new List<RankingPlateSimple>();

        /// <summary>
        /// 操作対象のプレートの高さ
        /// </summary>
        private float m_plate_height;

        /// <summary>
        /// 操作対象のプレートの間隔
        /// </summary>
        private float m_plate_distance;

        /// <summary>
        /// スクロール終了時のプレートの移動量
        /// </summary>
        private float m_plate_offset_dst;

        /// <summary>
        /// 移動開始時のプレードのインデックス
        /// </summary>
        private int m_before_rank = 1;

        /// <summary>
        /// 移動終了時のプレードのインデックス
        /// </summary>
        private int m_after_rank = 1;

        /// <summary>
        /// ランキングの順位数
        /// </summary>
        private int m_nb_ranking = 1;

        /// <summary>
        /// 移動イベント
        /// </summary>
        private CreatePlateFunc m_on_create_plate_func;
        private UpdatePlateFunc m_on_update_plate_func;
        private PlateTriggerFunc<T1, T2> m_on_plate_move_start_func;
        private PlateTriggerFunc<T1, T2> m_on_plate_move_end_func;

        // スクロール音の管理をするタスク
        private IEnumerator m_scroll_sound_task;

        // 移動時間用タイマー
        private float m_effect_time = 0;
        /// <summary>
        /// Elapsed time in the current step, clamped to m_effect_time; while m_effect_time is 0 no
        /// ratio is computed and ratio stays 0.
        /// </summary>
        private float m_timer;

        /// <summary>
        /// Ranks are the player's 1-based positions in the Before and After lists; m_nb_ranking is
        /// the member count that calcRankingEdgeOffset uses.
        /// </summary>
        public RankingDisplayBase(RankingDataBase<T1, T2> in_ranking_data, uint in_my_user_id) {
            this.m_ranking_data = in_ranking_data;
            this.m_my_user_id = in_my_user_id;

            this.m_nb_ranking = in_ranking_data.Members.Count;

            // 自分の前後の順位を取得
            m_before_rank = 1;
            // Counts the entries ahead of the player; if the player is absent, the rank ends at
            // list count + 1, e.g. 4 for a list of 3.
            foreach (var data in in_ranking_data.Before) {
                if (data.UserID == m_my_user_id) {
                    break;
                }

                m_before_rank += 1;
            }

            m_after_rank = 1;
            foreach (var data in in_ranking_data.After) {
                if (data.UserID == m_my_user_id) {
                    break;
                }

                m_after_rank += 1;
            }
        }

        /// <summary>
        /// Runs the rank lookup first, then copies the callbacks; with the other constructor all
        /// callbacks stay null and no plates are created.
        /// </summary>
        public RankingDisplayBase(RankingDataBase<T1, T2> in_ranking_data, uint in_my_user_id, FuncArgs in_func_args)
            : this(in_ranking_data, in_my_user_id) {

            this.m_on_create_plate_func = in_func_args.OnCreatePlate;
            this.m_on_update_plate_func = in_func_args.OnUpdatePlate;
            this.m_on_plate_move_start_func = in_func_args.OnPlateMoveStart;
            this.m_on_plate_move_end_func = in_func_args.OnPlateMoveEnd;
        }

        public uint MyUserID {
            get { return this.m_my_user_id; }
        }

        public int PlayerBeforeRank {
            get { return this.m_before_rank; }
        }

        public int PlayerAfterRank {
            get { return this.m_after_rank; }
        }

        /// <summary>
        /// アニメーションが終了しているかどうかの確認
        /// </summary>
        public bool IsFinished {
            get { return this.m_is_finished; }
        }

        /// <summary>
        /// Plays the count sound nb_se times, 0.1 s apart after a 0.03 s delay, as the global
        /// coroutine started at the end of POPUP.
        /// </summary>
        private IEnumerator scrollSoundTask(int nb_se) {
            yield return new WaitForSeconds(0.03f);

            var interval = new WaitForSeconds(0.1f);

            for (int i = 0; i < nb_se; ++i) {
                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_SCORE_COUNT, SoundManager.SourceCategory.SE_2D, false);
                yield return interval;

                // Ends early once the state machine moves past SCROLL, e.g. after Skip, so the
                // ticks don't outlast the scroll.
                if (m_step > MoveStep.SCROLL) {
                    break;
                }
            }

            // Clearing the field tells Dispose there is no running coroutine to stop.
            m_scroll_sound_task = null;
        }

        /// <summary>
        /// データを更新
        /// </summary>
        public void Update() {
            // 時間管理
            var ratio = 0.0f;
            // Timed steps set m_effect_time and zero m_timer; the clamp lets ratio reach exactly
            // 1.0, which each step's ratio >= 1 check needs. Example: effect 0.25 s with 0.1 s
            // elapsed gives ratio 0.4.
            if (m_effect_time > 0) {
                m_timer = Mathf.Clamp(m_timer + Time.deltaTime, 0, m_effect_time);
                ratio = m_timer / m_effect_time;
            }

            switch (m_step) {
            // Plates are built from the Before list around the old rank, covering every rank the
            // scroll will pass.
            case MoveStep.INIT: {
                    // プレートを作り直す
                    this.createRankingPlates(m_before_rank, m_after_rank, m_ranking_data.Before, false);

                    // スタート待ち状態へ移行
                    this.m_step = MoveStep.WAIT_START;
                }
                break;
            case MoveStep.WAIT_START: {
                    // スタート要求が来たら動作を開始
                    if (m_req_start) {
                        this.m_step = MoveStep.START;
                    }
                }
                break;
            case MoveStep.START: {
                    // With the same rank before and after, the end callback still fires, but no
                    // plates move and the MOVE_FIX wait is skipped.
                    if (m_before_rank == m_after_rank) {
                        // 位置が動かない場合はもろもろ動かさないでおわる
                        this.onMoveEnd();
                        this.m_step = MoveStep.FINISH;
                    } else {
                        this.onMoveStart();

                        // 移動開始。移動対象のプレートを浮き上がらせる
                        m_effect_time = WaitTime.PLATE_POP;
                        // The ratio for POPUP is computed from the next frame on, because this
                        // frame's ratio was taken before the step changed.
                        m_timer = 0;

                        // 何かしらの音
                        SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_TREASURE_APPEAR, SoundManager.SourceCategory.SE_2D, false);

                        this.m_step = MoveStep.POPUP;
                    }
                }
                break;
            case MoveStep.POPUP: {
                    // 移動対象のプレートの高さを調整する
                    foreach (var plate in m_plates) {
                        // Only the player's plate pops: its scale eases from 1.0 to 1.2 and it
                        // glides from its edge-adjusted slot to y 0, the centre.
                        if (plate.Rank == m_before_rank) {
                            plate.localScaleXY = CosLerp(1.0f, 1.2f, ratio);

                            float offset0 = this.calcRankingEdgeOffset(m_plate_distance, m_before_rank);
                            float offset1 = 0.0f;

                            plate.localPositionY = Mathf.Lerp(offset0, offset1, ratio);
                        }
                    }

                    // 時間経過で終了
                    if (ratio >= 1.0f) {
                        // スクロールするデータの設定
                        m_plate_offset_dst = this.calcPlateMoveDistance(m_plate_distance, m_before_rank, m_after_rank);
                        // This is the distance the rest of the list must travel so that the new
                        // rank lands at the centre. Example: 10 members, distance 120, before 5,
                        // after 2 gives (2−5)×120 = −360, and both edge offsets are 0, so the
                        // plates move down 360 and rank 2, which sat at +360, reaches 0.
                        m_plate_offset_dst += this.calcRankingEdgeOffset(m_plate_distance, m_after_rank) - this.calcRankingEdgeOffset(m_plate_distance, m_before_rank);

                        // Scroll time grows with the number of ranks crossed, at 0.1 s per rank.
                        m_effect_time = WaitTime.SCROLL_BASE * Mathf.Abs(m_after_rank - m_before_rank);

                        // スクロール中の音再生
                        var nb_scroll = Mathf.CeilToInt(m_effect_time / 0.1f);
                        // One tick per 0.1 s of scroll, rounded up; a three-rank move gives 0.3 s
                        // and about three ticks.
                        if (nb_scroll > 0) {
                            m_scroll_sound_task = this.scrollSoundTask(nb_scroll);
                            GlobalSceneManager.StartGlobalCoroutine(m_scroll_sound_task);
                        }

                        // タイマーのリセット
                        m_timer = 0;

                        // 次はスクロールの状態
                        this.m_step = MoveStep.SCROLL;
                    }
                }
                break;
            case MoveStep.SCROLL: {
                    // ランク外のプレートをスクロール
                    var move_dst = CosLerp(0.0f, m_plate_offset_dst, ratio);

                    // Every plate but the player's sits at its Before-layout slot plus the eased
                    // share of m_plate_offset_dst; the player's plate stays at the centre where
                    // POPUP left it.
                    foreach (var plate in m_plates) {
                        if (plate.Rank == m_before_rank) {
                            continue;
                        }

                        float offset_dst = this.calcPlateRankOffset(m_plate_distance, m_before_rank, plate.Rank);   // 基準位置からの差
                        offset_dst += this.calcRankingEdgeOffset(m_plate_distance, m_before_rank);                  // 基準プレートの位置調整

                        offset_dst += move_dst;                                                                     // 移動距離

                        plate.localPositionY = offset_dst;
                    }

                    // 時間経過で終了
                    if (ratio >= 1.0f) {
                        // The next step reuses the pop duration for the slide-in and the shrink.
                        m_effect_time = WaitTime.PLATE_POP;
                        m_timer = 0;

                        this.m_step = MoveStep.INSERT;
                    }
                }
                break;
            case MoveStep.INSERT: {
                    // ランク外のプレートをスクロールさせる
                    var insert_base = m_plate_offset_dst;
                    // Plates between the two ranks move by one slot (m_plate_distance) to open the
                    // player's new slot.
                    var move_dst = Mathf.Lerp(0.0f, m_plate_distance, ratio);

                    foreach (var plate in m_plates) {
                        // The player's plate shrinks back to 1.0 and moves from the centre to the
                        // new rank's edge offset, which is non-zero only at the first or last rank
                        // with 3 or more members.
                        if (plate.Rank == m_before_rank) {
                            plate.localScaleXY = CosLerp(1.2f, 1.0f, ratio);

                            float offset0 = 0.0f;
                            float offset1 = this.calcRankingEdgeOffset(m_plate_distance, m_after_rank);

                            plate.localPositionY = Mathf.Lerp(offset0, offset1, ratio);
                        } else {
                            float offset_dst = this.calcPlateRankOffset(m_plate_distance, m_before_rank, plate.Rank);   // 基準位置からの差
                            offset_dst += this.calcRankingEdgeOffset(m_plate_distance, m_before_rank);                  // 基準プレートの位置調整

                            offset_dst += insert_base;                                                                  // 挿入開始位置

                            // Moving up, e.g. before 5 and after 2: ranks 2 to 4 each drop one
                            // slot by move_dst, and ranks outside that range keep their SCROLL end
                            // position. Moving down mirrors this, with ranks after the old rank up
                            // to the new rank each rising one slot.
                            if (m_after_rank < m_before_rank) {
                                // デクリメント
                                if (plate.Rank < m_after_rank) {
                                    // 何もしない
                                } else if (plate.Rank > m_before_rank) {
                                    // 何もしない
                                } else {
                                    // 移動後の位置にスクロールさせる
                                    plate.localPositionY = offset_dst - move_dst;
                                }
                            } else if (m_after_rank > m_before_rank) {
                                // インクリメント
                                if (plate.Rank > m_after_rank) {
                                    // 何もしない
                                } else if (plate.Rank < m_before_rank) {
                                    // 何もしない
                                } else {
                                    // 移動後の位置にスクロールさせる
                                    plate.localPositionY = offset_dst + move_dst;
                                }
                            } else {
                                plate.localPositionY = offset_dst;
                            }
                        }
                    }

                    // 時間経過で終了
                    if (ratio >= 1.0f) {
                        // プレートの再作成
                        this.createRankingPlates(m_before_rank, m_after_rank, m_ranking_data.After, true);
                        // Plates are rebuilt from the After list before the end callback, so the
                        // callback receives the new plates.
                        onMoveEnd();

                        // 所定の時間が終わったら終了
                        m_effect_time = WaitTime.DISP_NEXT_SCORE;
                        m_timer = 0;

                        this.m_step = MoveStep.MOVE_FIX;
                    }
                }
                break;

            case MoveStep.MOVE_FIX: {
                    // Holds the final layout for DISP_NEXT_SCORE (1.5 s) before finishing.
                    if (ratio >= 1.0f) {
                        this.m_step = MoveStep.FINISH;
                    }
                }
                break;


            case MoveStep.FINISH: {
                    this.m_is_finished = true;
                }
                break;
            default: {
                }
                break;
            }

            // プレートの表示非表示の判定
            foreach (var plate in m_plates) {
                // Plates more than two plate heights above or below the centre are hidden, and
                // shown again once they are back in range.
                var in_base = plate.PlateBase;
                if (in_base == null) {
                    continue;
                }

                if (in_base.transform.localPosition.y > m_plate_height * 2.0f) {
                    in_base.gameObject.SetActive(false);

                    // A plate leaving on the side the list scrolls toward is disposed: when the
                    // player drops (before < after) the others move up, so plates leaving above
                    // are disposed; plates leaving the other way are only hidden.
                    if (m_before_rank < m_after_rank) {
                        // プレートを破棄
                        in_base.Dispose();
                    }
                } else if (in_base.transform.localPosition.y < -m_plate_height * 2.0f) {
                    in_base.gameObject.SetActive(false);

                    if (m_before_rank > m_after_rank) {
                        // プレートを破棄
                        in_base.Dispose();
                    }
                } else {
                    in_base.gameObject.SetActive(true);
                }
            }

            // プレート表示の更新コールバックの呼び出し
            if (m_on_update_plate_func != null) {
                // Called every frame, in every step, with the current plate list.
                m_on_update_plate_func(m_plates);
            }
        }

        /// <summary>
        /// ビュー全体を破棄
        /// </summary>
        public void Dispose() {
            // Stops the sound coroutine if it is still running, disposes all plates and drops the
            // callbacks; an Update after this finds an empty plate list.
            if (m_scroll_sound_task != null) {
                GlobalSceneManager.StopGlobalCoroutine(m_scroll_sound_task);
            }

            foreach (var plate in m_plates) {
                if (plate == null) {
                    continue;
                }

                plate.Dispose();
            }
            m_plates.Clear();

            m_on_create_plate_func = null;
            m_on_update_plate_func = null;
            m_on_plate_move_start_func = null;
            m_on_plate_move_end_func = null;
        }

        /// <summary>
        /// 演出開始要請を受ける
        /// </summary>
        public void ReqStart() {
            this.m_req_start = true;
        }

        /// <summary>
        /// 演出をスキップする
        /// </summary>
        public void Skip() {
            // Before POPUP nothing is skipped. During POPUP, SCROLL or INSERT the step becomes
            // INSERT with a full timer, so the next Update runs INSERT at ratio 1: plates snap to
            // their final slots, the list is rebuilt from After and the end callback fires. In
            // MOVE_FIX the wait simply ends on the next Update.
            switch (m_step) {
            case MoveStep.INIT: {
                }
                break;
            case MoveStep.WAIT_START: {
                }
                break;
            case MoveStep.START: {
                }
                break;
            case MoveStep.POPUP:
            case MoveStep.SCROLL:
            case MoveStep.INSERT: {
                    // Any positive duration works here: with m_timer equal to it, the clamp in
                    // Update keeps ratio at 1.
                    this.m_effect_time = 1.0f;
                    this.m_timer = this.m_effect_time;
                    this.m_step = MoveStep.INSERT;
                }
                break;
            case MoveStep.MOVE_FIX: {
                    this.m_effect_time = 1.0f;
                    this.m_timer = this.m_effect_time;
                }
                break;
            case MoveStep.FINISH: {
                }
                break;
            default: {
                }
                break;
            }
        }

        /// <summary>
        /// プレートの移動アニメーション開始通知
        /// </summary>
        private void onMoveStart() {
            if (m_on_plate_move_start_func != null) {
                m_on_plate_move_start_func(m_plates, m_ranking_data);
            }
        }

        /// <summary>
        /// プレートの移動アニメーション終了通知
        /// </summary>
        private void onMoveEnd() {
            if (m_on_plate_move_end_func != null) {
                m_on_plate_move_end_func(m_plates, m_ranking_data);
            }
        }

        /// <summary>
        /// Cosine easing: the weight 0.5 − cos(πr)/2 is 0 at r 0, 0.5 at r 0.5 and 1 at r 1, so
        /// motion starts and ends slowly; r is clamped to 0–1 first.
        /// </summary>
        private float CosLerp(float in_from, float in_to, float in_ratio) {
            var ratio = Mathf.Clamp01(in_ratio);

            float cos = 0.5f - Mathf.Cos(ratio * Mathf.PI) * 0.5f;

            return Mathf.Lerp(in_from, in_to, cos);
        }

        /// <summary>
        /// プレートのランク増減による移動量を計算
        /// </summary>
        private float calcPlateRankOffset(float in_plate_distance, int in_base_rank, int in_plate_rank) {
            // Higher rank numbers sit lower: base 5, plate 7 and distance 120 give −240, while
            // plate 3 gives +240.
            return -((in_plate_rank - in_base_rank) * in_plate_distance);
        }

        /// <summary>
        /// プレート
        /// </summary>
        private float calcPlateMoveDistance(float in_plate_distance, int in_before_rank, int in_after_rank) {
            // Signed travel from the old rank to the new one, e.g. before 5, after 2 and distance
            // 120 give −360.
            return (in_after_rank - in_before_rank) * in_plate_distance;
        }

        /// <summary>
        /// ランキング端にいる場合のプレートの移動を要求
        /// </summary>
        private float calcRankingEdgeOffset(float in_plate_distance, int in_player_rank) {
            // With 3 or more members, the first rank is shifted up one slot and the last rank down
            // one, e.g. rank 1 of 10 with distance 120 gives +120; with fewer members no shift is
            // made.
            var result = 0.0f;

            // 1人って事はないけど、2人だった場合は判定しない
            if (m_nb_ranking >= 3) {
                if (in_player_rank == 1) {
                    result += in_plate_distance;
                } else if (in_player_rank == m_nb_ranking) {
                    result -= in_plate_distance;
                }
            }

            return result;
        }

        /// <summary>
        /// ランキング用のプレートを作成
        /// NOTE: 用途的に実質インスタンスごとに２回実行
        /// </summary>
        /// <param name="in_before_rank"></param>
        /// <param name="in_after_rank"></param>
        private void createRankingPlates(int in_before_rank, int in_after_rank, List<T2> in_elements, bool in_is_for_after) {
            // 作成するプレートを決定
            int base_rank;
            // The After layout centres on the new rank, and the Before layout on the old one.
            if (in_is_for_after) {
                base_rank = in_after_rank;
            } else {
                base_rank = in_before_rank;
            }

            // プレートを破棄
            foreach (var plate in m_plates) {
                if (plate == null) {
                    continue;
                }

                // Existing plates are disposed and the list is cleared first, so each call starts
                // from an empty list.
                plate.Dispose();
            }
            m_plates.Clear();

            // ランキングプレートの向きだけ分かってればいいのでリストだけ持つ
            int i = 1;

            // i is the 1-based rank of each element in list order; skipped elements still advance
            // i, so ranks stay aligned with the list.
            foreach (var element in in_elements) {
                T1 member = null;
                foreach (var m in m_ranking_data.Members) {
                    // Members match on both user ID and CPU ID; an element with no matching member
                    // gets no plate.
                    if (m.Info.UserID == element.UserID && m.Info.CPUID == element.CPUID) {
                        member = m;
                        break;
                    }
                }

                var is_skip = false;
                if (member == null) {
                    // 見つからなかった時は飛ばす
                    is_skip = true;
                }

                // 描画範囲指定
                if (in_is_for_after) {
                    // The After layout keeps ranks within two of the new rank, e.g. after 2 gives
                    // ranks 1 to 4.
                    if (i < base_rank - 2) {
                        is_skip = true;
                    }

                    if (i > base_rank + 2) {
                        is_skip = true;
                    }
                } else {
                    // The Before layout spans both ranks plus two on each side, so plates exist
                    // for the whole scroll: before 5 and after 2 give ranks 1 to 7.
                    if (i < Mathf.Min(in_before_rank, in_after_rank) - 2) {
                        is_skip = true;
                    }

                    if (i > Mathf.Max(in_before_rank, in_after_rank) + 2) {
                        is_skip = true;
                    }
                }

                if (is_skip) {
                    i += 1;
                    continue;
                }

                // 作成したインスタンスをBaseクラスでキャストできる形でヒープに乗せる
                if (m_on_create_plate_func != null) {
                    // The callback receives the member, the element, the rank and the player ID,
                    // and its plate is added in list order.
                    var ranking_plate = m_on_create_plate_func(member, element, i, m_my_user_id);
                    m_plates.Add(ranking_plate);

                    i += 1;
                }
            }

            // 位置の調整
            var is_set_base_data = false;

            foreach (var plate in m_plates) {
                if (plate.PlateBase == null) {
                    continue;
                }

                // Plate height is read from the first plate that has a player; spacing is 1.2×
                // that height, e.g. height 100 gives distance 120.
                if (is_set_base_data == false) {
                    // 間隔計算用の数値取得
                    m_plate_height = plate.PlateBase.contentSize.y;

                    m_plate_distance = m_plate_height * 1.2f;
                    is_set_base_data = true;
                }

                // オフセットの計算
                float offset_dst = this.calcPlateRankOffset(m_plate_distance, base_rank, plate.Rank);
                offset_dst += this.calcRankingEdgeOffset(m_plate_distance, base_rank);

                // Each plate sits at its rank offset from the base rank plus the base rank's edge
                // offset, so the base rank's own plate lands at 0 or at that edge offset.
                plate.localPositionY = offset_dst;
            }
        }
    }
}
