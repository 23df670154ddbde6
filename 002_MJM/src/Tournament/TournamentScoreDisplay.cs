/*
 * Plays the tournament result sequence: a score map animation, then either a ranking scroll when
 * ranking data exists or a border check when it does not, then a timed hold before IsFinish turns
 * true. The constructor turns the tournament ranking into before and after lists, and OnEntry
 * starts the asset load and the avatar requests. OnUpdate drives a Step state machine that builds
 * every display once the assets are loaded, then ticks each sub-display every frame. Skip input is
 * registered during INIT and shortens whichever step is running. OnExit stops the border coroutine
 * and disposes all displays, textures and players.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DraveBex;
using AEWidget;
using System;
using AEU = DraveBex;
namespace Tournament
{
    public class TournamentScoreDisplay : Result.IScoreDisplay
    {
        /// <summary>
        /// Delays in seconds read by OnUpdate: WAIT_SCORE_MOVE counts down in WAIT_START and
        /// WAIT_AFTER_RANK_MOVE counts down in WAIT, and Skip can zero the latter.
        /// </summary>
        private struct WaitTime
        {   //ここでの指定はめう消化完了から
            public static readonly float WAIT_SCORE_MOVE = 1f;  //スコア移動開始までの待ち
            public static readonly float WAIT_AFTER_RANK_MOVE = 15f;    //ランキング移動終了後の待ち時間
        }
        /// <summary>
        /// Steps advance in order INIT, WAIT_START, SCORE_MOVE, then RANK_MOVE only when a ranking
        /// display exists, then WAIT and FINISH; Skip switches on the same value.
        /// </summary>
        private enum Step
        {
            INIT,
            WAIT_START,
            SCORE_MOVE,
            RANK_MOVE,
            WAIT,
            FINISH,
        }

        /// <summary>
        /// Cast to int for the AE draw priority, so declaration order is draw order: BASE is 0 and
        /// RANKING_FLASH is 6, which puts the flash above the ranking texture.
        /// </summary>
        public enum Priority
        {
            BASE,               //背景
            RANKING_TEXTURE,    //ランキング描画用画像
            BASE_PARTS,         //基本パーツ(ボーダー、ランキングタイトルバー)
            BASE_PARTS_PLUS1,       //基本パーツ+1
            BASE_PARTS_PLUS2,       //基本パーツ+2
            BASE_PARTS_EFFECT,   //基本パーツ演出
            RANKING_FLASH,      //ランキング光演出
        }

        /// <summary>
        /// Added to both the ranking sprite and the flash effect, so the flash stays aligned with
        /// the shifted ranking.
        /// </summary>
        readonly int RANKING_SPRITE_OFFSET_X = -10; //月の海のマスク表示と表示関係が干渉して逆マスクとして表示されてしまうため、相対位置を移動させて対処する

        bool m_is_finish = false;
        Step m_step = Step.INIT;
        AEPlayer m_base_auth = null;
        AEPlayer m_flash_auth = null;
        AESprite m_league_sprite = null;
        /// <summary>
        /// Shared countdown for WAIT_START and WAIT, reduced by frame time; Skip sets it to zero
        /// during WAIT.
        /// </summary>
        float m_timer = 0f;
        /// <summary>
        /// Set once in the constructor from whether ranking data exists; it gates the avatar
        /// request in OnEntry and the visibility of the ranking title bar.
        /// </summary>
        bool m_is_ranking_ready;
        RenderTexture m_ranking_texture = null;
        AESprite m_ranking_sprite = null;
        ClippedScreenRenderer m_clipped_screen_renderer = null;
        Result.RankingAvatarTextureLoader m_avatar_loader = null;

        ScoreMapDisplay m_score_map_display = null;
        BorderDisplay m_border_display = null;
        Result.Ranking.TournamentRankingDisplay m_ranking_display = null;

        private Result.TournamentData m_tournament_data;
        private Result.Ranking.RankingData_Tournament m_ranking_data;
        private uint m_my_user_id;
        bool m_is_sanma;
        private MJM.Item.ItemDispUtil.DispMessage m_warning_mesage = null;
        public bool IsFinish { get { return m_is_finish; } }

        /// <summary>
        /// Handle of the border coroutine, non-null only while it runs, so OnExit can stop it and
        /// Skip can shorten its wait instead of skipping the score map.
        /// </summary>
        IEnumerator m_zantei_border_update_task = null;
        /// <summary>
        /// Once set, it stays set for the life of this object, so any later run of the task also
        /// skips its wait.
        /// </summary>
        bool m_is_skip_zantei_border_update_task_requested = false;

        public TournamentScoreDisplay(Result.TournamentData in_tournament_data, uint in_my_user_id, bool in_is_sanma)
        {
            m_tournament_data = in_tournament_data;
            m_my_user_id = in_my_user_id;
            m_is_sanma = in_is_sanma;
            // Clears cached avatar images that do not belong to this round before the loader is
            // created, using the same round id that OnEntry passes to the request.
            MJM.Item.LocalItemDB.DeleteUnusedTournamentAvatarImage(Util.GetCacheRoundID_ForRankingAvatar(in_tournament_data));
            m_avatar_loader = new Result.RankingAvatarTextureLoader(MJM.Item.LocalItemDB.RequestTournamentAvatarImage, false);

            // Without ranking data, m_ranking_data stays null and INIT builds a BorderDisplay
            // instead of the ranking window.
            if (m_tournament_data.Ranking == null)
            {
                m_is_ranking_ready = false;
            }
            else
            {
                m_is_ranking_ready = true;

                List<Result.Ranking.RankingMember_Tournament> member_list = new List<Result.Ranking.RankingMember_Tournament>();
                List<Result.Ranking.RankingElement_Tournament> before_list = new List<Result.Ranking.RankingElement_Tournament>();
                List<Result.Ranking.RankingElement_Tournament> after_list = new List<Result.Ranking.RankingElement_Tournament>();
                // Scores are in tenths (see getScoreString), and a missing previous total counts
                // as 0; with no previous total and a last game of 125, after_score is 125.
                int before_score = in_tournament_data.Score.TotalScoreBefore.HasValue ? in_tournament_data.Score.TotalScoreBefore.Value : 0;
                int after_score = before_score + in_tournament_data.Score.LastGameScore;

                foreach (var member_data in in_tournament_data.Ranking.Members)
                {
                    member_list.Add
                    (
                        new Result.Ranking.RankingMember_Tournament
                        (
                            member_data.UserID,
                            0, //順位はあとで入れる
                            member_data.Nickname,
                            member_data.Dani,
                            member_data.StagePlayCount
                        )
                    );
                }

                // Only the local user's entry carries a score, before_score here and after_score
                // in the after list; every other entry gets 0.
                foreach (var ranking_elem in in_tournament_data.Ranking.Before)
                {
                    before_list.Add
                    (
                        new Result.Ranking.RankingElement_Tournament
                        (
                            ranking_elem.UserID,
                            0, //順位はあとで入れる
                            ranking_elem.UserID == in_my_user_id ? before_score : 0,
                            ranking_elem.IsCurrentRankWin
                        )
                    );
                }

                foreach (var ranking_elem in in_tournament_data.Ranking.After)
                {
                    after_list.Add
                    (
                        new Result.Ranking.RankingElement_Tournament
                        (
                            ranking_elem.UserID,
                            0, //順位はあとで入れる
                            ranking_elem.UserID == in_my_user_id ? after_score : 0,
                            ranking_elem.IsCurrentRankWin
                        )
                    );
                }


                m_ranking_data = new Result.Ranking.RankingData_Tournament(member_list, before_list, after_list);
            }
        }

        /// <summary>
        /// Formats a score stored in tenths with one decimal, so 125 gives 12.5 and -30 gives -3.0.
        /// The plus sign is added only for values above zero, so 0 stays 0.0 even when a sign is
        /// requested.
        /// </summary>
        public static string getScoreString(int in_score_value, bool in_add_plus_code = false)
        {
            string ret = string.Empty;
            if(in_add_plus_code && in_score_value > 0)
            {
                ret += "+";
            }
            return ret + string.Format("{0:F1}", in_score_value / 10.0f);
        }

        public void OnEntry()
        {
            // Starts loading the result file set; INIT polls IsLoaded before it builds anything
            // from it.
            FileSets.RESULT.SEISEKI.Load(true);

            if (m_is_ranking_ready)
            {
                List<int> ranking_members = new List<int>();
                foreach (var player in m_tournament_data.Ranking.Members)
                {
                    // Entries with user id 0 are left out of the avatar request.
                    if (player.UserID == 0)
                    {
                        continue;
                    }
                    ranking_members.Add(player.UserID);
                }

                m_avatar_loader.requestAvatarTexture((int)m_my_user_id, ranking_members.ToArray(), Util.GetCacheRoundID_ForRankingAvatar(m_tournament_data));
            }
        }

        public void OnUpdate()
        {
            switch (m_step)
            {
            case Step.INIT:
                if (!FileSets.RESULT.SEISEKI.IsLoaded)
                {   //プレイ中に読むにするため、演出開始時点でロードチェック
                    break;
                }

                // The base composition is created looping and paused; the layer switches below
                // show exactly one of 4MA and 3MA, chosen by m_is_sanma.
                m_base_auth = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.TOUR_SEISEKI, AEFunctions.GetAEManager(AEScreens.User));
                m_base_auth.wrapMode = AEU.WrapMode.Loop;
                m_base_auth.Pause();
                m_base_auth.priority = (int)Priority.BASE;
                AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "tour_base_win/MASK__POS", false);    //マスクを非表示(背景)
                AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "4MA", !m_is_sanma);    //ゲーム数表示
                AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "3MA", m_is_sanma == true);    //ゲーム数表示

                // The score map is given m_base_auth, so the base player has to be created first.
                m_score_map_display = new ScoreMapDisplay
                                        (
                                            AEFunctions.GetAEManager(AEScreens.User),
                                            m_tournament_data.Schedule,
                                            m_tournament_data.Score,
                                            m_my_user_id,
                                            m_base_auth
                                        );
                // With ranking data, the ranking window takes the place of the border display, so
                // m_border_display stays null and ZanteiBorderUpdateTask never starts.
                if (m_tournament_data.Ranking != null)
                {
                    // If no MASK__POS layer is found, setupRankingWindow returns without creating
                    // a ranking display, and SCORE_MOVE then goes straight to WAIT.
                    setupRankingWindow();
                    var border = AEFunctions.FindLayer(m_base_auth, "TOUR_BORDER");
                    if (border != null)
                    {
                        border.videoActive = false; //チームではボーダー表示をしないので表示オフ(シーン遷移をはさんでいるので表示オフ)
                    }
                }
                else
                {
                    //チームでは参加人数が8名に満たないこともあるが、順位とスコアの表示は8名固定
                    m_border_display = new BorderDisplay(m_tournament_data.Score, m_tournament_data.Border, m_base_auth);
                    // Each score update starts the border task on the global coroutine runner and
                    // stores its handle for Skip and OnExit; a later update overwrites the handle.
                    m_score_map_display.OnScoreUpdated += ()
                        => 
                        {
                            m_zantei_border_update_task = ZanteiBorderUpdateTask();
                            GlobalSceneManager.StartGlobalCoroutine(m_zantei_border_update_task);
                        }
                    ;
                }
                AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "RANK_TITLE_BAR", m_is_ranking_ready);    //ランキング用タイトルバー(対抗戦はランキングを表示しないので非表示)

                // Skip handling is registered only here, so skip input before the assets load does
                // nothing; OnExit calls SkipEnd.
                MJM.SequenceAuthController.SkipManager.SetSkip((object sender)=>
                {
                    Skip();
                });

                m_timer = WaitTime.WAIT_SCORE_MOVE;
                m_step = Step.WAIT_START;
                break;

            case Step.WAIT_START:
                m_timer -= Time.deltaTime;
                if(m_timer > 0.0f)
                {
                    break;
                }

                m_step = Step.SCORE_MOVE;
                break;

            case Step.SCORE_MOVE:
                if(!m_score_map_display.IsFinished)
                {
                    break;
                }

                // With no ranking display (border mode, or no window layer found), RANK_MOVE is
                // skipped entirely.
                if(m_ranking_display == null)
                {
                    m_timer = WaitTime.WAIT_AFTER_RANK_MOVE;
                    m_step = Step.WAIT;
                }
                else
                {
                    m_ranking_display.ReqStart();
                    m_step = Step.RANK_MOVE;
                }
                break;

            case Step.RANK_MOVE:
                if(!m_ranking_display.IsFinished)
                {
                    break;
                }

                // A lower number is a better rank, so a move from 5 to 3 shows the rise message;
                // an unchanged or worse rank only starts the final wait.
                if (m_ranking_display.PlayerAfterRank < m_ranking_display.PlayerBeforeRank)
                {
                    requestWarningMessage(string.Format("{0}位から{1}位にアップしました！", m_ranking_display.PlayerBeforeRank, m_ranking_display.PlayerAfterRank));
                    SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BINGO_PERFECT, SoundManager.SourceCategory.SE_2D, false, 0f, null);
                }
                m_timer = WaitTime.WAIT_AFTER_RANK_MOVE;
                m_step = Step.WAIT;
                break;

            case Step.WAIT:
                m_timer -= Time.deltaTime;
                if(m_timer > 0.0f)
                {
                    break;
                }

                m_step = Step.FINISH;
                break;

            case Step.FINISH:
                // The step stays in FINISH and sets the flag each frame until the owner calls
                // OnExit.
                m_is_finish = true; //スタートアップ表示側で終了待ちをしている
                break;
            }

            // Every sub-display that exists is ticked each frame in every step, FINISH included.
            if (m_score_map_display != null)
            {
                m_score_map_display.Update();
            }
            if (m_ranking_display != null)
            {
                m_ranking_display.Update();
            }
            if(m_warning_mesage != null)
            {
                m_warning_mesage.Update();
            }
        }

        /// <summary>
        /// Waits 1.5 seconds of frame time, or less once Skip sets the flag. It then refreshes the
        /// remaining-score display and shows the border message if the last game crossed the
        /// border.
        /// </summary>
        IEnumerator ZanteiBorderUpdateTask()
        {
            float timer = 1.5f; //スコアの増減や必要点数、暫定ボーダーの増減関係を校正テストで概ね4秒ほどで見えるようにしているが、多人数ウィンドウがフレームレートに影響を受けやすいため、安全をとって1.5秒
            do{
                yield return new WaitForEndOfFrame();
                timer -= Time.deltaTime;
            }while(timer > 0.0f && !m_is_skip_zantei_border_update_task_requested);

            // The do/while(false) lets each break jump straight to the line that clears the
            // handle.
            do
            {
                if(m_border_display == null)
                {   //チーム戦
                    break;
                }

                m_border_display.updateRestScoreDisp();
                if(m_tournament_data.Border == null)
                {
                    break;
                }

                var user_score = m_tournament_data.Score;
                int before_score = user_score.TotalScoreBefore.HasValue ? user_score.TotalScoreBefore.Value : 0;
                int after_score = before_score + user_score.LastGameScore;
                // The message fires only on an upward crossing: with a border of 300, going from
                // 250 to 400 shows it, while 300 to 300 or 320 to 400 does not.
                if(before_score <= m_tournament_data.Border.BorderScore && after_score > m_tournament_data.Border.BorderScore)
                {
                        requestWarningMessage("現在、暫定ボーダーを超えています");
                        SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BINGO_PERFECT, SoundManager.SourceCategory.SE_2D, false, 0f, null);
                }
            }while(false);


            // Cleared on normal completion, so Skip goes back to skipping the score map.
            m_zantei_border_update_task = null;
        }

        /// <summary>
        /// Tears down in a fixed order: the coroutine and message first, then skip handling, then
        /// the ranking window (whose display was given m_avatar_loader), then the other displays
        /// and the base player, and the avatar loader last.
        /// </summary>
        public void OnExit()
        {
            if(m_zantei_border_update_task != null)
            {
                GlobalSceneManager.StopGlobalCoroutine(m_zantei_border_update_task);
                m_zantei_border_update_task = null;
            }

            if(m_warning_mesage != null)
            {
                m_warning_mesage.Dispose();
                m_warning_mesage = null;
            }

            MJM.SequenceAuthController.SkipManager.SkipEnd();
            disposeRankingWindow();

            if (m_league_sprite != null)
            {
                UnityEngine.Object.Destroy(m_league_sprite);
                m_league_sprite = null;
            }

            if (m_flash_auth != null)
            {
                m_flash_auth.Dispose();
                m_flash_auth = null;
            }

            if (m_score_map_display != null)
            {
                m_score_map_display.Dispose();
                m_score_map_display = null;
            }

            if (m_border_display != null)
            {
                m_border_display.Dispose();
                m_border_display = null;
            }

            if (m_base_auth != null)
            {
                m_base_auth.Dispose();
                m_base_auth = null;
            }

            if (m_avatar_loader != null)
            {
                m_avatar_loader.Dispose();
                m_avatar_loader = null;
            }
        }

        public void OnGUI() { }

        /// <summary>
        /// Only one message exists at a time; a new request disposes the previous one before it
        /// creates the next.
        /// </summary>
        private void requestWarningMessage(string in_message)
        {
            if(m_warning_mesage != null)
            {
                m_warning_mesage.Dispose();
                m_warning_mesage = null;
            }

            m_warning_mesage = new MJM.Item.ItemDispUtil.DispMessage(in_message, 3f);
            var message_box = m_warning_mesage.Box;
            message_box.Margin = 32;
            // Sets the box's local y to half its height, so a box 80 high sits at y 40.
            Vector3 pos = message_box.transform.localPosition;
            pos.y = message_box.Height * 0.5f;
            message_box.transform.localPosition = pos;
        }

        /// <summary>
        /// During SCORE_MOVE, a running border task is cut short first, and only otherwise is the
        /// score map finished. RANK_MOVE finishes the scroll. WAIT zeroes the timer so the next
        /// update enters FINISH. INIT, WAIT_START and FINISH ignore skip input.
        /// </summary>
        private void Skip()
        {
            switch (m_step)
            {
            case Step.SCORE_MOVE:
                if(m_zantei_border_update_task != null)
                {
                    m_is_skip_zantei_border_update_task_requested = true;
                }
                else
                {
                    m_score_map_display.Skip();
                }
                break;

            case Step.RANK_MOVE:
                m_ranking_display.Skip();
                break;

            case Step.WAIT:
                m_timer = 0.0f;
                break;

            default:
                break;
            }
        }

        /// <summary>
        /// Builds the off-screen ranking view. It measures the MASK__POS layer and creates a render
        /// texture of that size. The ranking display draws into that texture through a
        /// ClippedScreenRenderer, and the texture is shown on a sprite snapped to the layer.
        /// </summary>
        private void setupRankingWindow()
        {
            var window_layer = m_base_auth.composition.FindLayerByName("MASK__POS");
            if (window_layer == null)
            {   //とりあえず念のためのチェック
                return;
            }
            // The layer is made visible only while its rect is measured.
            window_layer.videoActive = true;
            Rect view_rect = Conversion.AELayerToRect(m_base_auth, window_layer);
            // With Screen.height 720 and a yMax of 500, y becomes 220.
            view_rect.y = Screen.height - view_rect.yMax;//Y座標系を座標系に合わせて再構成
            window_layer.videoActive = false;   //レイヤのマスクを表示で利用しているのでこのメソッド中はオフに戻しておく


            // The texture size rounds the rect up, and the sprite size is that divided by the
            // resolution scale. A width of 401.2 gives a 402-pixel texture and, at scale 2, a
            // sprite 201 wide.
            int render_texture_w = Mathf.CeilToInt(view_rect.width);
            int render_texture_h = Mathf.CeilToInt(view_rect.height);
            int rendered_tex_w = Mathf.CeilToInt((float)render_texture_w / MJM.ScreenUtil.getResolutionScale());
            int rendered_tex_h = Mathf.CeilToInt((float)render_texture_h / MJM.ScreenUtil.getResolutionScale());
            m_ranking_texture = ObjDisp.ObjDispUtil.createRenderTexture("Rendered Ranking Texture", render_texture_w, render_texture_h);
            m_ranking_texture.filterMode = FilterMode.Point;    //ノイズが目立つため画素を保護

            int priority = -10;
            m_clipped_screen_renderer = new ClippedScreenRenderer("RankingRender", m_ranking_texture, AEScreens.User, priority, false);
            m_ranking_display = new Result.Ranking.TournamentRankingDisplay(m_tournament_data.Schedule, m_ranking_data, m_my_user_id, m_avatar_loader, m_clipped_screen_renderer.ScreenManager);
            // The callback captures view_rect, so the flash is placed against the window measured
            // here, plus the position the ranking display passes at scroll end.
            m_ranking_display.OnRankingScrollEnd += (Vector3 pos) => //光演出用のコールバックをセットしておき、スクロール終了時に光演出を生成する
            {
                m_flash_auth = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.RANK_BAR_EFF, AEFunctions.GetAEManager(AEScreens.User));
                m_flash_auth.wrapMode = AEU.WrapMode.ClampForever;    //繰り返し表示ではないので、最後のフレームを出して永続
                m_flash_auth.Play();
                m_flash_auth.priority = (int)Priority.RANKING_FLASH;

                //何かの光演出っぽいバー状の演出を表示
                //位置指定を行うとき、局所座標系の基準がスクリーンの中央なのか、横方向解像度の中央なのかで検討が分かれる
                //(SnapToAELayerの処理やウィンドウ生成の座標に影響を及ぼす)
                // 現在建ての設計をもとに座標系の設定解除やピボットの変換を行うと以下の通り
                //1.スクリーンの中央を0として指定画面の中央を0とした座標系(AE座標系から指定画面座標系へ座標変換)
                Vector3 flash_center_pos;
                {
                    // Gives the rect center relative to the target screen center, with y negated;
                    // a rect centered on the target screen gives (0,0).
                    var tmp = view_rect.center;    
                    flash_center_pos = new Vector3(tmp.x - MJM.ScreenUtil.TARGET_WIDTH * 0.5f, -(view_rect.center.y - MJM.ScreenUtil.TARGET_HEIGHT * 0.5f)); 
                }
                //2.指定画面の中央を0として実機クライアントでの解像度に合わせて拡大した座標系
                {
                    float zoom_rate = MJM.ScreenUtil.getResolutionScale();
                    flash_center_pos.x = flash_center_pos.x / zoom_rate;
                    flash_center_pos.y = flash_center_pos.y / zoom_rate;  
                }
                // 3.コールバックで渡された位置を加えて表示位置を指定
                Vector3 flash_drow_pos = new Vector3(
                    flash_center_pos.x + pos.x,
                    flash_center_pos.y + pos.y
                );
                // The same shift the ranking sprite receives below.
                flash_drow_pos.x += RANKING_SPRITE_OFFSET_X;

                m_flash_auth.transform.localPosition = flash_drow_pos;
            };

            // The sprite uses the size divided by the resolution scale, while the texture keeps
            // the full measured size.
            m_ranking_sprite = AEItemCreator.CreateAESprite("ranking_sprite", rendered_tex_w, rendered_tex_h, AEScreens.User);
            m_ranking_sprite.material = ObjDisp.ObjDispUtil.createTextureMaterial(m_ranking_texture, "Custom/Transparent2D");
            m_ranking_sprite.priority = (int)Priority.RANKING_TEXTURE;
            AEFunctions.ConnectToLayoutPivot(m_ranking_sprite.gameObject, AEScreens.User, LayoutBase.CONTENT_CENTER);

            AEFunctions.SnapToAELayer(m_base_auth, window_layer, m_ranking_sprite);

            // The offset is added to the position set by the snap.
            Vector3 pos0 = m_ranking_sprite.transform.localPosition;
            pos0.x += RANKING_SPRITE_OFFSET_X;
            m_ranking_sprite.transform.localPosition = pos0;

            // The scale is reset to one after snapping.
            m_ranking_sprite.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Releases in dependency order: the sprite, the ranking display, the renderer that draws
        /// into the texture, then the texture itself.
        /// </summary>
        private void disposeRankingWindow()
        {
            if (m_ranking_sprite != null)
            {
                UnityEngine.Object.Destroy(m_ranking_sprite);
                m_ranking_sprite = null;
                m_ranking_texture.DiscardContents();
            }
            if (m_ranking_display != null)
            {
                m_ranking_display.Dispose();
                m_ranking_display = null;
            }
            if (m_clipped_screen_renderer != null)
            {
                m_clipped_screen_renderer.Dispose();
                m_clipped_screen_renderer = null;
            }
            if (m_ranking_texture != null)
            {
                m_ranking_texture.Release();
                UnityEngine.Object.Destroy(m_ranking_texture);
                m_ranking_texture = null;
            }
        }
    }
}
