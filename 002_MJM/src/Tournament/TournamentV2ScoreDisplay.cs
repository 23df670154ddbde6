/*
 * Runs the tournament result screen as a per-frame state machine. OnEntry starts loading the
 * result layouts and requests avatar images. Once loading finishes, OnUpdate builds the base
 * plate, score and ranking displays, then moves through the score animation, the ranking scroll,
 * an optional pro-table presentation and a final wait before IsFinish turns true. The constructor
 * turns the tournament ranking into before and after lists; these lists, the avatar loader and the
 * clipped screen renderer are shared by the ranking and pro-table displays. Each sub-display is
 * updated every frame whatever the step is, and a registered skip handler shortens the current
 * step.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ObjDisp;
using AEU = DraveBex;
using DraveBex;
using Result;
using Result.Ranking;
using MJM;
using MJM.Item;
using Sound;
using FileSets = DraveBex.FileSets;

namespace Tournament{

    public class TournamentV2ScoreDisplay : IScoreDisplay {

        /// <summary>
        /// Draw priorities for the players and sprites created here. The values run from 0 to 6 in
        /// declaration order, so the ranking texture (1) draws above the base plate (0) and the
        /// rank-bar flash (6) draws above every other entry.
        /// </summary>
        public enum Priority : int {
            BASE = 0,
            RANKING_TEXTURE = BASE + 1,
            BASE_PARTS = RANKING_TEXTURE + 1,
            BASE_PARTS_PLUS1 = BASE_PARTS + 1,
            BASE_PARTS_PLUS2 = BASE_PARTS_PLUS1 + 1,
            BASE_PARTS_EFFECT = BASE_PARTS_PLUS2 + 1,
            RANKING_FLASH = BASE_PARTS_EFFECT + 1,
        }

        /// <summary>
        /// Durations in seconds that m_timer counts down with Time.deltaTime; WAIT_PRO_VS is passed
        /// straight to the pro-table display.
        /// </summary>
        private struct WaitTime {
            public static readonly float WAIT_SCORE_MOVE = 1.0f;                                    //スコア移動演出後の待ち時間
            public static readonly float WAIT_AFTER_RANK_MOVE = 15.0f;                              //ランギン引き上げ表示後の待ち時間
            public static readonly float RANKUP_TELOP_FORCE_TIME = 1.0f;                            //ランクアップテロップ強制演出待ち時間
            public static readonly float WAIT_LAST = 15.0f;                                         //最終結果表示後の待ち時間
            public static readonly float WAIT_PRO_VS = 0.0f;                                        //プロ同卓表示後の待ち時間
        }

        /// <summary>
        /// Steps of OnUpdate in order. PRO_VS is set only by the PlayEnd handler of the pro-table
        /// opening animation, not by OnUpdate itself.
        /// </summary>
        private enum Step {
            INIT,                                                                                   //初期化
            WAIT_START,                                                                             //開始待ち
            SCORE_MOVE,                                                                             //スコア移動演出
            RANK_MOVE,                                                                              //ランキング引き上げ表示
            WAIT_AFTER_RANK_MOVE,                                                                   //ランキング引き上げ表示後待ち
            PRO_VS_APPEAR,                                                                          //プロ同卓表示登場
            WAIT_PRO_VS_APPEAR,                                                                     //プロ同卓表示の登場待ち
            PRO_VS,                                                                                 //プロ同卓表示
            WAIT_PRO_VS,                                                                            //プロ同卓表示後待ち
            WAIT,                                                                                   //演出後待ち
            FINISH,                                                                                 //完了
        }

        /// <summary>
        /// Added to the x position of the flash effect placed on the player's rank bar, in the
        /// units left after dividing by the resolution scale.
        /// </summary>
        private readonly int                            RANKING_SPRITE_OFFSET_X = -10;             //ランキング画像移動位置オフセット(X座標)

        private bool                                    m_is_finish;                            //終了しているか
        private Step                                    m_step;                                 //現在の演出ステップ
        private AEPlayer                                m_base_auth;                            //ベースレイアウトAuthコンポジション
        private AEPlayer                                m_flash_auth;                           //フラッシュレイアウトAuthコンポジション
        private float                                   m_timer;                                //演出タイマー
        private AEPlayer                                m_pro_vs_title_auth;                    //プロ同卓タイトルAuthコンポジション
        private AEPlayer                                m_pro_vs_appear_auth;                   //プロ同卓タイトル登場Authコンポジション
        /// <summary>
        /// Set once in the constructor and true only when the tournament data carried a ranking; it
        /// gates the avatar request in OnEntry.
        /// </summary>
        private readonly bool                           m_is_ranking_ready;                     //ランキングができているか
        private RenderTexture                           m_ranking_texture;                      //"RankingUI"画像描画先レンダーテクスチャ
        private AESprite                                m_ranking_sprite;                       //"RankingUI"描画用AEスプライト
        private ClippedScreenRenderer                   m_clipped_screen_renderer;              //"RankingUI"描画用スクリーンレンダラー
        private RankingAvatarTextureLoader              m_avatar_loader;                        //アバター情報画像ローダ
        private GoodOrderScoreDisplayV2                 m_good_order_score_display;             //スコア演出処理
        private TournamentV2RankingDisplay              m_ranking_display;                      //ランキング画像描画処理
        private TournamentV2ProVsDisplay                m_pro_vs_display;                       //プロ同卓表示処理
        private TournamentV2Data                        m_tournament_data;                      //トーナメントの情報
        private RankingData_TournamentV2                m_ranking_data;                         //ランキング用情報
        private uint                                    m_my_user_id;                           //自分のユーザーID
        private bool                                    m_is_sanma;                             //三麻か
        private ItemDispUtil.DispMessage                m_warning_mesage;                       //警告メッセージ

        /// <summary>
        /// Only reads the tournament data and creates no display objects. When Ranking is null,
        /// m_ranking_data stays null; setupRankingDisp then builds no ranking display, so the
        /// ranking and pro-table steps are never reached.
        /// </summary>
        public TournamentV2ScoreDisplay(TournamentV2Data in_tournament_data, uint in_my_user_id, bool in_is_sanma) {
            m_tournament_data = in_tournament_data;
            m_my_user_id = in_my_user_id;
            m_is_sanma = in_is_sanma;
            // Created even when there is no ranking, so OnExit always has a loader to dispose.
            m_avatar_loader = new RankingAvatarTextureLoader(LocalItemDB.RequestTournamentAvatarImage, false);
            // 公式戦のランキング情報がない場合、nullになっている
            if (m_tournament_data.Ranking == null) {
                m_is_ranking_ready = false;
            } else {
                m_is_ranking_ready = true;
                // データの整形
                List<RankingMember_TournamentV2> members = new List<RankingMember_TournamentV2>();
                List<RankingElement_TournamentV2> ranking_before = new List<RankingElement_TournamentV2>();
                List<RankingElement_TournamentV2> ranking_after = new List<RankingElement_TournamentV2>();
                // The player's score is BestScore minus BestScoreVariation in the Before list and
                // BestScore in the After list; for example, BestScore 350 with variation 50 gives
                // 300 before and 350 after.
                int my_score_before = in_tournament_data.GoodOrderScore.BestScore;
                int my_score_after = my_score_before - in_tournament_data.GoodOrderScore.BestScoreVariation;
                List<int> reward_num_list = in_tournament_data.Ranking.RankRewardList;
                // Each member is copied with its own BestScore, and both lists look up the other
                // players' scores from these copies by user ID.
                foreach (var member_data in in_tournament_data.Ranking.Members) {
                    members.Add(new RankingMember_TournamentV2(member_data.UserID, 0, member_data.Nickname, member_data.Dani, member_data.StagePlayCount, member_data.BestScore));
                }
                // 参加前ランキング情報作成
                foreach (var elem in in_tournament_data.Ranking.Before.Select((v, i) => new { v = v, i = i }) ) {
                    int score = 0;
                    if (elem.v.UserID == in_my_user_id) {
                        score = my_score_after;
                    } else {
                        // A user ID that is not in Members keeps score 0.
                        var member = members.Find(x => x.Info.UserID == elem.v.UserID);
                        if (member != null) {
                            score = member.BestScore;
                        }
                    }
                    // The reward is taken by list position: entry i gets RankRewardList[i], and
                    // any position past the end of that list gets 0, so with three rewards the
                    // fourth entry gets 0.
                    ranking_before.Add(new RankingElement_TournamentV2(elem.v.UserID, 0, score, elem.v.IsCurrentRankWin, (elem.i < reward_num_list.Count) ? reward_num_list[elem.i] : 0));
                }
                // 参加後ランキング情報作成
                foreach (var elem in in_tournament_data.Ranking.After.Select((v, i) => new { v = v, i = i }) ) {
                    int score = 0;
                    if (elem.v.UserID == in_my_user_id) {
                        score = my_score_before;
                    } else {
                        var member = members.Find(x => x.Info.UserID == elem.v.UserID);
                        if (member != null) {
                            score = member.BestScore;
                        }
                    }
                    ranking_after.Add(new RankingElement_TournamentV2(elem.v.UserID, 0, score, elem.v.IsCurrentRankWin, (elem.i < reward_num_list.Count) ? reward_num_list[elem.i] : 0));
                }
                m_ranking_data = new RankingData_TournamentV2(members, ranking_before, ranking_after, in_tournament_data.Ranking.RankRewardList);
            }
        }

        /// <summary>
        /// スコアを表示用の文字列にして返す
        /// </summary>
        /// <returns>スコアのエンコード文字列</returns>
        /// <param name="in_score_value">換算前スコア</param>
        /// <param name="in_add_plus_code">"+"を付けるかどうかのフラグ</param>
        public static string getScoreString(int in_score_value, bool in_add_plus_code=false) {
            // Scores are kept in tenths: 125 gives "12.5", or "+12.5" with the flag. The plus sign
            // is added only for positive values, so 0 gives "0.0" and -30 gives "-3.0".
            string result = string.Empty;
            if (in_add_plus_code && in_score_value > 0) {
                result += "+";
            }
            return result + string.Format("{0:F1}", in_score_value / 10.0f);
        }

        #region IScoreDisplay

        /// 終了待ち
        public bool IsFinish { get { return m_is_finish; } }

        public void OnEntry() {
            // OnUpdate stays in INIT until this file set reports IsLoaded.
            FileSets.RESULT.SEISEKI.Load(true);
            //ランキング画像の取得
            if (m_is_ranking_ready) {
                List<int> user_ids = new List<int>();
                foreach (var member_data in m_tournament_data.Ranking.Members) {
                    //AIはIDが0になっているので取得できない
                    if (member_data.UserID == 0) {
                        continue;
                    }
                    user_ids.Add(member_data.UserID);
                }
                // Only human members are requested, and the player's own ID is passed separately.
                m_avatar_loader.requestAvatarTexture((int)m_my_user_id, user_ids.ToArray(), m_tournament_data.Schedule.TournamentID);
            }
        }

        /// <summary>
        /// Each call advances the state machine by at most one step, then updates every sub-display
        /// that currently exists. This keeps animations running while a step only waits for them to
        /// finish.
        /// </summary>
        public void OnUpdate() {
            switch (m_step) {
            case Step.INIT: {
                    if (!FileSets.RESULT.SEISEKI.IsLoaded) {
                        break;
                    }

                    // The score and ranking displays attach to m_base_auth, so the base plate must
                    // be created first.
                    setupBasePlate();
                    setupScoreDisp();
                    setupRankingDisp();
                    // Registered once here. Skip then acts on whichever step is current when the
                    // skip input arrives, until OnExit ends the registration.
                    MJM.SequenceAuthController.SkipManager.SetSkip((object sender) => {
                        Skip();
                    });
                    // WAIT_SCORE_MOVE is used here as the delay before the score animation starts.
                    m_timer = WaitTime.WAIT_SCORE_MOVE;
                    m_step = Step.WAIT_START;
                }
                break;
            case Step.WAIT_START:
                m_timer -= Time.deltaTime;
                if (m_timer <= 0.0f) {
                    startScoreDisp();
                    m_step = Step.SCORE_MOVE;
                }
                break;
            case Step.SCORE_MOVE:
                // waitScoreDisp returns true while the animation is still running.
                if (waitScoreDisp()) {
                    break;
                }
                // No ranking display exists when the ranking was absent or empty, or when the mask
                // layer was not found; in those cases the screen goes straight to the final wait.
                if (isRankingDispEnable()) {
                    startRankingDisp();
                    m_step = Step.RANK_MOVE;
                } else {
                    m_timer = WaitTime.WAIT_LAST;
                    m_step = Step.WAIT;
                }
                break;
            case Step.RANK_MOVE:
                if (waitRankingDisp()) {
                    break;
                }
                requestRankUpMessage();
                // The pro-table step can only be reached from here, so it always follows a ranking
                // display and can use the clipped screen renderer created for it.
                if (isProVsDispEnable()) {
                    m_timer = WaitTime.WAIT_AFTER_RANK_MOVE;
                    m_step = Step.WAIT_AFTER_RANK_MOVE;
                } else {
                    m_timer = WaitTime.WAIT_LAST;
                    m_step = Step.WAIT;
                }
                break;
            case Step.WAIT_AFTER_RANK_MOVE:
                m_timer -= Time.deltaTime;
                if (m_timer <= 0.0f) {
                    m_step = Step.PRO_VS_APPEAR;
                }
                break;
            case Step.PRO_VS_APPEAR:
                // Only the ranking display and the message are disposed. The ranking window's
                // renderer stays alive because startProVsDisp draws through its ScreenManager.
                disposeRankingDisp();
                disposeRankUpMessage();
                startProVsDispOpening();
                m_step = Step.WAIT_PRO_VS_APPEAR;
                break;
            // Nothing happens here; the PlayEnd handler of the opening animation moves the step to
            // PRO_VS.
            case Step.WAIT_PRO_VS_APPEAR: 
                break;
            case Step.PRO_VS:
                startProVsDisp();
                m_step = Step.WAIT_PRO_VS;
                break;
            case Step.WAIT_PRO_VS:
                if (waitProVsDisp()) {
                    break;
                }
                m_timer = WaitTime.WAIT_LAST;
                m_step = Step.WAIT;
                break;
            case Step.WAIT:
                m_timer -= Time.deltaTime;
                if (m_timer <= 0.0f) {
                    m_step = Step.FINISH;
                }
                break;
            // The step never leaves FINISH, so IsFinish stays true from then on.
            case Step.FINISH:
                m_is_finish = true;
                break;
            }
            // These updates run on every call, including during INIT, and each one does nothing
            // while its object is null.
            updateScoreDisp();
            updateRankingDisp();
            updateProVsDisp();
            updateRankUpMessage();
        }

        /// <summary>
        /// Every release is null-checked, so this works at any step, even before INIT finishes. The
        /// avatar loader is released last because the ranking and pro-table displays disposed
        /// before it were given it.
        /// </summary>
        public void OnExit() {
            if (m_warning_mesage != null) {
                m_warning_mesage.Dispose();
                m_warning_mesage = null;
            }
            MJM.SequenceAuthController.SkipManager.SkipEnd();
            disposeRankingWindow();
            if (m_flash_auth != null) {
                m_flash_auth.Dispose();
                m_flash_auth = null;
            }
            disposeScoreDisp();
            disposeProVsDisp();
            disposeBasePlate();
            //アバタ画像情報クラスの廃棄
            if (m_avatar_loader != null) {
                m_avatar_loader.Dispose();
                m_avatar_loader = null;
            }
        }

        public void OnGUI() {
        }

        #endregion //IScoreDisplay

        /// <summary>
        /// Disposes any message still showing, then shows the new one for 3.0 seconds with a margin
        /// of 32 and its vertical position set to half the box height.
        /// </summary>
        private void requestWarningMessage(string in_message) {
            if (m_warning_mesage != null) {
                m_warning_mesage.Dispose();
                m_warning_mesage = null;
            }
            m_warning_mesage = new ItemDispUtil.DispMessage(in_message, 3.0f);
            AEWidget.MessageBox message = m_warning_mesage.Box;
            message.Margin = 32;
            var pos = message.transform.localPosition;
            pos.y = message.Height * 0.5f;
            message.transform.localPosition = pos;
        }

        /// <summary>
        /// Steps that are not listed ignore the skip input.
        /// </summary>
        private void Skip(){
            switch (m_step) {
            case Step.SCORE_MOVE:
                skipScoreDisp();
                break;
            case Step.RANK_MOVE:
                skipRankingDisp();
                break;
            case Step.WAIT_AFTER_RANK_MOVE:
                // The timer starts at 15 and the force time is 1, so a skip is ignored while the
                // timer is above 14, which is the first second after a rank-up message. For
                // example, a skip at 14.5 is ignored and a skip at 13.9 ends the wait at once;
                // with no message, the wait can be cut at any time.
                if (m_warning_mesage != null && m_timer > (WaitTime.WAIT_AFTER_RANK_MOVE - WaitTime.RANKUP_TELOP_FORCE_TIME)) {   //引き上げ警告文章表示中は強制スキップさせない
                    break;
                }
                m_timer = 0.0f;
                break;
            // PRO_VS_APPEAR and PRO_VS each last one call, so a skip does nothing there.
            case Step.PRO_VS_APPEAR:
                break;
            case Step.WAIT_PRO_VS_APPEAR:
                // Moves the opening animation to its end time; the step itself changes only
                // through the PlayEnd handler.
                skipProVsDispOpening();
                break;
            case Step.PRO_VS:
                break;
            case Step.WAIT_PRO_VS:
                skipProVsDisp();
                break;
            // Ends the final wait at once, so the next update moves to FINISH.
            case Step.WAIT:
                m_timer = 0.0f;
                break;
            }
        }

        #region BasePlate

        /// <summary>
        /// The base plate is a looping player that is left paused and serves as a static layout
        /// that the other parts snap to.
        /// </summary>
        private void setupBasePlate(){
            const bool true_value = true;
            m_base_auth = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.TOUR_SEISEKI, AEFunctions.GetAEManager(AEScreens.User));
            m_base_auth.wrapMode = AEU.WrapMode.Loop;
            m_base_auth.Pause();
            m_base_auth.priority = (int)Priority.BASE;
            //マスクを隠す
            AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "tour_base_win/MASK__POS", false);
            // The pro-table title anchor is hidden; startProVsDispOpening only snaps the title to
            // its position.
            AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "PROVS_TITLE__POS", false);
            //4麻の時は4麻の背景にする.
            AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "4MA", !m_is_sanma);
            //3麻の時は3麻の背景にする.
            AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "3MA", (m_is_sanma == true_value));
            //ステージ表示.
            StageID stage = m_tournament_data.Schedule.CurrentStageID;
            // At most one stage layer becomes visible, and a stage ID other than these four shows
            // none.
            AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "STG1", stage == StageID.Stage1);
            AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "STG2", stage == StageID.Stage2);
            AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "STG3", stage == StageID.Stage3);
            AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "STG4", stage == StageID.Final);
            //開催残日数の設定.
            m_base_auth.FindTextLayer("NOKORI_DAY__TEXT").Text = m_tournament_data.Schedule.RemainDay;
        }

        private void disposeBasePlate() {
            if (m_base_auth != null) {
                m_base_auth.Dispose();
                m_base_auth = null;
            }
        }

        #endregion //BasePlate

        #region Score

        private void setupScoreDisp() {
            // The score display is given the base plate to draw onto, which is why setupBasePlate
            // runs first.
            m_good_order_score_display = new GoodOrderScoreDisplayV2(AEFunctions.GetAEManager(AEScreens.User), m_tournament_data, m_my_user_id, m_base_auth);
        }

        private void startScoreDisp() {
            m_good_order_score_display.ReqStart();
        }

        private void updateScoreDisp() {
            if (m_good_order_score_display != null) {
                m_good_order_score_display.Update();
            }
        }

        private bool waitScoreDisp() {
            // Returns true while the score animation is still running; OnUpdate stays in
            // SCORE_MOVE until this returns false.
            return !m_good_order_score_display.IsFinished;
        }

        private void skipScoreDisp() {
            m_good_order_score_display.Skip();
        }

        private void disposeScoreDisp() {
            if (m_good_order_score_display != null) {
                m_good_order_score_display.Dispose();
                m_good_order_score_display = null;
            }
        }

        #endregion

        #region Ranking

        /// <summary>
        /// The ranking window is built only for a non-empty ranking; otherwise the base plate's
        /// NO_RANK layer is shown instead.
        /// </summary>
        private void setupRankingDisp() {
            bool do_display_ranking = false;
            if (m_tournament_data.Ranking != null && !m_tournament_data.Ranking.IsRankingEmpty) {
                do_display_ranking = true;
            }

            if (do_display_ranking) {
                setupRankingWindow();
            }
            AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "NO_RANK", !do_display_ranking);
        }

        private bool isRankingDispEnable() {
            // m_ranking_display is set only in setupRankingWindow and is cleared at PRO_VS_APPEAR
            // or on exit.
            return m_ranking_display != null;
        }

        private void startRankingDisp() {
            m_ranking_display.ReqStart();
        }

        private void updateRankingDisp() {
            if (m_ranking_display != null) {
                m_ranking_display.Update();
            }
        }

        private bool waitRankingDisp() {
            return !m_ranking_display.IsFinished;
        }

        private void skipRankingDisp() {
            m_ranking_display.Skip();
        }

        private void disposeRankingDisp() {
            if (m_ranking_display != null) {
                m_ranking_display.Dispose();
                m_ranking_display = null;
            }
        }

        /// <summary>
        /// 引き上げメッセージ表示のリクエスト
        /// </summary>
        private void requestRankUpMessage() {
            // Returns early when there is no ranking display to read ranks from.
            if (m_ranking_display == null) {
                return;
            }
            //順位が上がった場合
            if (m_ranking_display.PlayerAfterRank < m_ranking_display.PlayerBeforeRank) {
                requestWarningMessage(string.Format("{0}位から{1}位にアップしました！", m_ranking_display.PlayerBeforeRank, m_ranking_display.PlayerAfterRank));
                SoundManager.requestSystemSE(SoundDefines.SYS_SE_BINGO_PERFECT, SoundManager.SourceCategory.SE_2D);
            }
        }

        private void updateRankUpMessage() {
            if (m_warning_mesage != null) {
                m_warning_mesage.Update();
            }
        }

        private void disposeRankUpMessage() {
            if (m_warning_mesage != null) {
                m_warning_mesage.Dispose();
                m_warning_mesage = null;
            }
        }

        #endregion //Ranking

        #region ProVs

        private bool isProVsDispEnable() {
            // The pro-table presentation needs ProVsInfo with a nonzero ProUserID; a ProUserID of
            // 0 is treated as having no pro.
            if (m_tournament_data.ProVsInfo == null || m_tournament_data.ProVsInfo.ProUserID == 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates the paused title with its text layer hidden and snaps it to the base plate's
        /// anchor, then plays the one-shot opening animation one priority above it. The opening's
        /// PlayEnd handler is what moves the state machine to PRO_VS.
        /// </summary>
        private void startProVsDispOpening() {
            m_pro_vs_title_auth = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.PROVS_TITLE, AEFunctions.GetAEManager(AEScreens.User));
            m_pro_vs_title_auth.wrapMode = AEU.WrapMode.Loop;
            m_pro_vs_title_auth.Pause();
            m_pro_vs_title_auth.priority = (int)Priority.BASE_PARTS_EFFECT;
            AEFunctions.SetVisibleLayerSwitch(m_pro_vs_title_auth.composition, "PROVS_MOJI", false);
            AEFunctions.SnapToAELayer(m_base_auth, "PROVS_TITLE__POS", m_pro_vs_title_auth);

            m_pro_vs_appear_auth = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.PROVS_TITLE_OP, AEFunctions.GetAEManager(AEScreens.User));
            m_pro_vs_appear_auth.wrapMode = AEU.WrapMode.Once;
            m_pro_vs_appear_auth.Play();
            // BASE_PARTS_EFFECT + 1 gives 6, the same value as RANKING_FLASH.
            m_pro_vs_appear_auth.priority = m_pro_vs_title_auth.priority + 1;
            m_pro_vs_appear_auth.PlayEnd += (System.Object sender) => {
                m_step = Step.PRO_VS;
            };

            SoundManager.requestSystemSE(SoundDefines.SYS_SE_CMN_MOVE, SoundManager.SourceCategory.SE_2D);
            SoundManager.requestSystemSE(SoundDefines.SYS_SE_SELECT_OK, SoundManager.SourceCategory.SE_2D, false, 0.75f);
        }

        private void skipProVsDispOpening() {
            if (m_pro_vs_appear_auth != null) {
                m_pro_vs_appear_auth.currentTime = m_pro_vs_appear_auth.endTime;
            }
        }

        private void startProVsDisp() {
            // Reveals the title text that was hidden during the opening, then builds the pro-table
            // display on the same renderer the ranking window used.
            AEFunctions.SetVisibleLayerSwitch(m_pro_vs_title_auth.composition, "PROVS_MOJI", true);
            m_pro_vs_display = new TournamentV2ProVsDisplay(m_tournament_data, m_ranking_data, m_my_user_id, m_avatar_loader, m_clipped_screen_renderer.ScreenManager, WaitTime.WAIT_PRO_VS);
            SoundManager.requestSystemSE(SoundDefines.SYS_SE_CMN_STOP, SoundManager.SourceCategory.SE_2D);
        }

        private void updateProVsDisp() {
            if (m_pro_vs_display!= null) {
                m_pro_vs_display.Update();
            }
        }

        private bool waitProVsDisp() {
            // Returns true while the pro-table display is still running, which keeps OnUpdate in
            // WAIT_PRO_VS.
            return !m_pro_vs_display.IsFinished;
        }

        private void skipProVsDisp() {
            m_pro_vs_display.Skip();
        }

        /// <summary>
        /// Called only from OnExit, so the title and opening players stay on screen through the
        /// final wait.
        /// </summary>
        private void disposeProVsDisp() {
            if (m_pro_vs_display != null) {
                m_pro_vs_display.Dispose();
                m_pro_vs_display = null;
            }
            if (m_pro_vs_title_auth != null) {
                m_pro_vs_title_auth.Dispose();
                m_pro_vs_title_auth = null;
            }
            if (m_pro_vs_appear_auth != null) {
                m_pro_vs_appear_auth.Dispose();
                m_pro_vs_appear_auth = null;
            }
        }

        #endregion //ProVs

        /// <summary>
        /// Measures the base plate's mask layer to size an offscreen texture, renders the ranking
        /// into that texture through a clipped screen renderer, and shows it on a sprite snapped
        /// over the mask. If the layer is missing, nothing is built and the ranking step is
        /// skipped.
        /// </summary>
        private void setupRankingWindow() {
            AE.ILayer mask_layer = m_base_auth.composition.FindLayerByName("MASK__POS");
            if (mask_layer == null) {
                return;
            }
            // The layer is made active only long enough to read its rect, then hidden again.
            mask_layer.videoActive = true;
            Rect view_rect = Conversion.AELayerToRect(m_base_auth, mask_layer);
            // Mirrors the rect vertically within the screen height; for example, a rect spanning y
            // 100 to 400 on a 1080-high screen becomes 680 to 980.
            view_rect.y = Screen.height - view_rect.yMax;
            mask_layer.videoActive = false;
            int w = Mathf.CeilToInt(view_rect.width);
            int h = Mathf.CeilToInt(view_rect.height);
            // The texture uses the measured pixel size, while the sprite uses that size divided by
            // the resolution scale; for example, 600 pixels at scale 1.5 gives a sprite 400 wide.
            int wsize = Mathf.CeilToInt(w / ScreenUtil.getResolutionScale());
            int hsize = Mathf.CeilToInt(h / ScreenUtil.getResolutionScale());

            m_ranking_texture = ObjDispUtil.createRenderTexture("Rendered Ranking Texture", w, h);
            m_ranking_texture.filterMode = FilterMode.Point;
            int anti_aliasing_val = -10;
            m_clipped_screen_renderer = new ClippedScreenRenderer("RankingRender", m_ranking_texture, AEScreens.User, anti_aliasing_val, false);
            m_ranking_display = new TournamentV2RankingDisplay(m_tournament_data.Schedule, m_ranking_data, m_my_user_id, m_avatar_loader, m_clipped_screen_renderer.ScreenManager);
            // Each time the scroll ends, a clamped flash effect is created on the player's bar.
            // Its position is the offset of the view rect's center from the target screen center,
            // with y negated and both axes divided by the resolution scale, plus the scroll
            // position and RANKING_SPRITE_OFFSET_X.
            m_ranking_display.OnRankingScrollEnd += (pos) => {
                m_flash_auth = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.RANK_BAR_EFF, AEFunctions.GetAEManager(AEScreens.User));
                m_flash_auth.wrapMode = AEU.WrapMode.ClampForever;
                m_flash_auth.Play();
                m_flash_auth.priority = (int)Priority.RANKING_FLASH;
                Vector3 offset_pos = new Vector3(view_rect.center.x - ScreenUtil.TARGET_WIDTH * 0.5f, -(view_rect.center.y - ScreenUtil.TARGET_HEIGHT * 0.5f));
                offset_pos.x /= ScreenUtil.getResolutionScale();
                offset_pos.y /= ScreenUtil.getResolutionScale();
                Vector3 rank_pos = new Vector3(offset_pos.x + pos.x, offset_pos.y + pos.y);
                rank_pos.x += RANKING_SPRITE_OFFSET_X;
                m_flash_auth.transform.localPosition = rank_pos;
            };

            m_ranking_sprite = AEItemCreator.CreateAESprite("ranking_sprite", wsize, hsize, AEScreens.User);
            m_ranking_sprite.material = ObjDispUtil.createTextureMaterial(m_ranking_texture, "Custom/Transparent2D");
            m_ranking_sprite.priority = (int)Priority.RANKING_TEXTURE;
            AEFunctions.ConnectToLayoutPivot(m_ranking_sprite.gameObject, AEScreens.User, LayoutBase.CONTENT_CENTER, LayoutMode.SAFE_AREA);
            // The sprite is placed over the same mask layer that was measured, so the rendered
            // ranking appears where the mask was.
            AEFunctions.SnapToAELayer(m_base_auth, mask_layer, m_ranking_sprite);
            m_ranking_sprite.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Releases the sprite, the display, the renderer and the texture in that order, so the
        /// texture is released and destroyed only after the renderer drawing into it has been
        /// disposed. DiscardContents runs only when the sprite existed, and the sprite is created
        /// only after the texture.
        /// </summary>
        private void disposeRankingWindow() {
            if (m_ranking_sprite != null) {
                UnityEngine.Object.Destroy(m_ranking_sprite);
                m_ranking_sprite = null;
                m_ranking_texture.DiscardContents();
            }
            if (m_ranking_display != null) {
                m_ranking_display.Dispose();
                m_ranking_display = null;
            }
            if (m_clipped_screen_renderer != null) {
                m_clipped_screen_renderer.Dispose();
                m_clipped_screen_renderer = null;
            }
            if (m_ranking_texture != null) {
                m_ranking_texture.Release();
                UnityEngine.Object.Destroy(m_ranking_texture);
                m_ranking_texture = null;
            }
        }

    }
}
