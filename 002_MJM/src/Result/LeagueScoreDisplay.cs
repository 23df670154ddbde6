/*
 * Runs the league part of a result screen. It loads a layout, shows the mode title and league
 * grade, and plays a score-change animation. When ranking data exists it also plays a rank-change
 * animation, drawn offscreen through ClippedScreenRenderer into a texture that a sprite shows over
 * the MASK__POS area. OnEntry starts the file load and avatar requests; OnUpdate advances a state
 * machine INIT → WAIT_START → SCORE_MOVE → RANK_MOVE → WAIT → FINISH and ticks the child displays
 * each frame; OnExit frees everything. INIT waits for the load that OnEntry starts, and RANK_MOVE
 * is passed over when no ranking display exists. Avatar textures fill a dictionary that the
 * ranking display reads back through getLoadedAvatarTexture.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using DraveBex;
using FileSets = DraveBex.FileSets;
using Sound;
using AEU = DraveBex;

namespace Result
{
    /// <summary>
    /// リーグ戦情報の表示
    /// </summary>
    public class LeagueScoreDisplay : IScoreDisplay
    {
        /// <summary>
        /// Argument
        /// </summary>
        public class Args
        {
            public LeagueData m_league_data;
            public uint m_my_user_id;
            /// <summary>
            /// Passed unchanged to each avatar request as the cache-overwrite flag.
            /// </summary>
            public bool m_is_overwrite_avatar_cache;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="in_league_data">リーグデータ</param>
            public Args(LeagueData in_league_data, uint in_my_user_id, bool in_is_overwrite_avatar_cache)
            {
                this.m_league_data = in_league_data;
                this.m_my_user_id = in_my_user_id;
                this.m_is_overwrite_avatar_cache = in_is_overwrite_avatar_cache;
            }
        }

        /// <summary>
        /// フェーズ
        /// </summary>
        private enum Step
        {
            // 初期化中
            INIT,
            //開始待ち
            WAIT_START,
            // スコア移動アニメ
            SCORE_MOVE,
            // 順位移動アニメ
            RANK_MOVE,
            // 待機
            WAIT,
            // 完了
            FINISH,
        };

        /// <summary>
        /// 待機時間
        /// </summary>
        struct WaitTime
        {
            /// <summary>
            /// Seconds, counted down with Time.deltaTime. WAIT_SCORE_MOVE delays the score
            /// animation after INIT, and WAIT_AFTER_RANK_MOVE holds the finished screen before
            /// FINISH unless Skip zeroes the timer.
            /// </summary>
            public static readonly float WAIT_SCORE_MOVE = 1f;
            public static readonly float WAIT_AFTER_RANK_MOVE = 15f;
        };

        /// <summary>
        /// オブジェクト描画優先順位
        /// </summary>
        enum Priority
        {
            /// <summary>
            /// Values 0, 1 and 2 go to the priority of the layout, the ranking sprite and the rank
            /// flash effect; the league sprite uses BASE + 1, the same value as RANKING_TEXTURE.
            /// </summary>
            BASE = 0,

            RANKING_TEXTURE,
            RANKING_FLASH,
        };

        /// <summary>
        /// アバター画像テクスチャ情報
        /// </summary>
        private class TextureInfo : IDisposable
        {
            /// <summary>
            /// in_can_destroy is false for the player's own avatar taken from user data, which
            /// stays owned there, and true for textures delivered by avatar requests, which this
            /// class destroys.
            /// </summary>
            public TextureInfo(Texture in_texture, bool in_can_destroy)
            {
                this.m_texture = in_texture;
                this.m_can_destroy = in_can_destroy;
            }

            public Texture Texture
            {
                get { return this.m_texture; }
            }

            /// <summary>
            /// The reference is cleared whether or not the texture was destroyed, so Texture
            /// returns null afterwards.
            /// </summary>
            public void Dispose()
            {
                // Texture は Object として破棄
                if (this.m_can_destroy)
                {
                    UnityEngine.Object.Destroy(this.m_texture);
                }
                this.m_texture = null;
            }
            private Texture m_texture;
            private readonly bool m_can_destroy;
        }

        //----------------------------------------------------------------------
        bool m_is_finish = false;
        /// <summary>
        /// Changed only in OnUpdate; Skip reads it to choose what to cut short.
        /// </summary>
        Step m_step = Step.INIT;

        AEPlayer m_base_auth = null;
        /// <summary>
        /// Created by the ranking display's move-end handler, so it is null until that event fires.
        /// </summary>
        AEPlayer m_flash_auth = null;

        AESprite m_league_sprite = null; // LEAGUE IMAGE

        // 待機時間
        float m_timer;

        // ランキングデータを用意できているかどうか
        bool m_is_ranking_ready = false;

        /// <summary>
        /// These three exist only after setupRankingWindow has run and are freed together by
        /// disposeRankingWindow.
        /// </summary>
        RenderTexture m_ranking_texture = null;
        AESprite m_ranking_sprite = null;
        ClippedScreenRenderer m_clipped_screen_renderer = null;

        /// <summary>
        /// Keyed by user ID; filled in OnEntry and by request callbacks, read through
        /// getLoadedAvatarTexture, and disposed in OnExit.
        /// </summary>
        Dictionary<int, TextureInfo> m_avatar_textures = new Dictionary<int, TextureInfo>();
        bool m_is_overrite_avatar_cache = false;

        // スコア移動演出
        private GoodOrderScoreDisplay m_good_order_score_display = null;

        // 順位移動演出
        private LeagueRankingDisplay m_ranking_display = null;

        // リーグデータ
        private LeagueData m_league_data = null;

        // 自分のユーザーID
        private uint m_my_user_id = 0;

        // ワーニングメッセージ
        MJM.Item.ItemDispUtil.DispMessage m_warning_mesage;

        //----------------------------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="in_args">引数</param>
        public LeagueScoreDisplay(Args in_args)
        {
            m_league_data = in_args.m_league_data;
            m_my_user_id = in_args.m_my_user_id;
            this.m_is_overrite_avatar_cache = in_args.m_is_overwrite_avatar_cache;

            // Readiness depends only on whether Ranking is null; without a ranking, no avatars are
            // requested and INIT shows NO_RANK instead of building the ranking window.
            if (m_league_data.Ranking == null)
            {
                this.m_is_ranking_ready = false;
            }
            else
            {
                this.m_is_ranking_ready = true;
            }
        }

        /// <summary>
        /// スコアの見方変換
        /// 変換後は小数第一位までで切り捨てする
        /// </summary>
        /// <returns>スコア文字列</returns>
        public static string getScoreString(int in_score_value, bool in_add_plus_code = false)
        {
            string ret = string.Empty;

            if (in_add_plus_code)
            {
                // The plus sign is added only for positive values: 125 gives "+12.5", while 0
                // gives "0.0" and -37 gives "-3.7".
                if (in_score_value > 0)
                {
                    ret += "+";
                }
            }

            // The integer counts tenths, so dividing by 10 and formatting to one decimal shows it
            // as is (125 → 12.5); the decimal separator follows the current culture.
            ret += string.Format("{0:F1}", in_score_value / 10.0f);
            return ret;
        }
        //----------------------------------------------------------------------
        #region IScoreDisplay パブリックインターフェース
        /// <summary>
        /// 終了しているかのフラグ
        /// </summary>
        public bool IsFinish
        {
            get
            {
                return this.m_is_finish;
            }
        }

        /// <summary>
        /// 対象ユーザーIDのアバター画像テクスチャを取得
        /// </summary>
        /// <param name="in_user_id">ユーザーID</param>
        public Texture getLoadedAvatarTexture(int in_user_id)
        {
            TextureInfo ret_tex_info = null;

            // Null is returned for users whose request has not called back yet or came back
            // without a texture, so callers must cope with a missing avatar.
            if (m_avatar_textures.TryGetValue(in_user_id, out ret_tex_info))
            {
                return ret_tex_info.Texture;
            }

            return null;
        }
        #endregion

        //----------------------------------------------------------------------
        #region パブリックインターフェース（AEC_EventManagerFromNative用)
        /// <summary>
        /// 特定のタイミングで呼ばれるエントリー関数
        /// </summary>
        public void OnEntry()
        {
            // ファイルロード
            FileSets.RESULT.SEISEKI.Load(true);

            // アバター画像のリクエスト
            if (this.m_is_ranking_ready)
            {
                // 自分のテクスチャ
                foreach (var member in this.m_league_data.Ranking.Members)
                {
                    // This loop handles only the player's own entry: ID 0 and other users are
                    // skipped, and the loop stops at the first match. The avatar from user data is
                    // used when the current session belongs to the same user; otherwise it is
                    // requested like the others.
                    if (member.UserID == 0 || member.UserID != this.m_my_user_id) { continue; }

                    Texture2D tex;
                    var session_data = MJM.Network.NetworkSessionManager.sessionData;
                    if (session_data != null && session_data.UserID == member.UserID
                        && MJM.UserDataManager.GetData(MJM.UserDataType.AvatarImage, out tex) && tex != null)
                    {
                        // Stored as not destroyable, because the texture belongs to user data.
                        this.m_avatar_textures.Add(member.UserID, new TextureInfo(tex, false));
                    }
                    else
                    {
                        this.requestLeagueAvatarImage(member.UserID);
                    }
                    break;
                }

                // リーグ参加者
                foreach (var member in this.m_league_data.Ranking.Members)
                {
                    if (member.UserID == 0) { continue; }
                    // Skipping the own ID here leaves that user to the first loop, so the player
                    // is not requested a second time.
                    if (member.UserID == this.m_my_user_id) { continue; }

                    this.requestLeagueAvatarImage(member.UserID);
                }
            }
        }

        /// <summary>
        /// 毎フレーム呼ばれるメソッド
        /// </summary>
        public void OnUpdate()
        {
            // Each case makes at most one transition per frame; a break inside a case only ends
            // the step work, and the child updates after the switch still run.
            switch (this.m_step)
            {
                case Step.INIT: // 初期化
                {
                    // ファイルロード中ならUpdateを抜ける
                    if (!FileSets.RESULT.SEISEKI.IsLoaded) { break; }

                    // ユーザー画面用リーグ戦レイアウト
                    this.m_base_auth = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.LEAGUE_SEISEKI,
                                                                    AEFunctions.GetAEManager(AEScreens.User));
                    this.m_base_auth.wrapMode = AEU.WrapMode.Loop;
                    this.m_base_auth.Pause();

                    this.m_base_auth.priority = (int)Priority.BASE;

                    var mask_pos_lyr = this.m_base_auth.composition.FindLayerByName("MASK__POS");
                    // MASK__POS marks where the ranking window goes: it is hidden here, briefly
                    // shown for measuring in setupRankingWindow, and used there to place the
                    // sprite.
                    if (mask_pos_lyr != null)
                    {
                        // マスクレイヤーは描画しない
                        mask_pos_lyr.videoActive = false;
                    }

                    // 段位設定
                    {
                        bool is_sanma = false;
                        MJM.GameMode game_mode;
                        // If no game mode is stored, is_sanma stays false and the TON title is the
                        // one shown.
                        if (MJM.UserDataManager.GetData(MJM.UserDataType.GameMode, out game_mode))
                        {
                            is_sanma = MJM.GameModeUtil.IsSanma(game_mode);
                        }

                        AEFunctions.SetVisibleLayerSwitch(this.m_base_auth.composition, "TITLE_LEAGUE_TON", !is_sanma);
                        AEFunctions.SetVisibleLayerSwitch(this.m_base_auth.composition, "TITLE_LEAGUE_3MA", is_sanma);

                        Texture league_tex = MJM.LeagueUtil.GetLeagueGradeTexture(this.m_league_data.Grade);
                        // No league sprite is made when the grade has no texture; OnExit handles
                        // the null.
                        if (league_tex != null)
                        {
                            this.m_league_sprite = AEItemCreator.CreateAESprite(league_tex.name,
                                                                                AEFunctions.GetAEManager(AEScreens.User),
                                                                                league_tex.width,
                                                                                league_tex.height);
                            this.m_league_sprite.material = ObjDisp.ObjDispUtil.createTextureMaterial(league_tex, "Custom/Transparent2D");
                            this.m_league_sprite.priority = this.m_base_auth.priority + 1;
                            AEFunctions.SnapToAELayer(this.m_base_auth, "LEAGUE__POS", this.m_league_sprite);
                        }
                    }


                    // スコア変動
                    this.m_good_order_score_display = new GoodOrderScoreDisplay(AEFunctions.GetAEManager(AEScreens.User), this.m_league_data, this.m_my_user_id, this.m_base_auth);

                    // 順位変動
                    if (this.m_is_ranking_ready)
                    {
                        // setupRankingWindow returns without a ranking display when MASK__POS is
                        // missing; SCORE_MOVE then goes straight to WAIT.
                        this.setupRankingWindow();
                    }
                    else
                    {
                        // ランキングデータがない場合は NO_RANK を表示
                        var no_rank_lyr = AEFunctions.FindLayer(this.m_base_auth, "NO_RANK");
                        if (no_rank_lyr != null)
                        {
                            no_rank_lyr.videoActive = true;
                        }
                    }

                    // Skip requests are routed to Skip, which acts on the step current at that
                    // moment; OnExit calls SkipEnd as the counterpart.
                    MJM.SequenceAuthController.SkipManager.SetSkip(
                        delegate(object sender)
                        {
                            Skip();
                        }
                    );

                    m_timer = WaitTime.WAIT_SCORE_MOVE;
                    this.m_step = Step.WAIT_START;
                }
                break;

                case Step.WAIT_START: // 開始まで待機
                {
                    // Skip has no case for this step, so only elapsed time ends this wait.
                    this.m_timer -= Time.deltaTime;
                    if (this.m_timer > 0f)
                    {
                        break;
                    }

                    this.m_good_order_score_display.ReqStart();

                    this.m_step = Step.SCORE_MOVE;
                }
                break;

                case Step.SCORE_MOVE: // スコア変動
                {
                    // 再生終了チェック
                    if (!this.m_good_order_score_display.IsFinished) { break; }

                    // A null ranking display means either no ranking data or an early return in
                    // setupRankingWindow; the score result alone is then held for the final wait.
                    if (this.m_ranking_display == null)
                    {
                        // ランキングが無い場合はスコア変動後待機
                        this.m_timer = WaitTime.WAIT_AFTER_RANK_MOVE;
                        this.m_step = Step.WAIT;
                    }
                    else
                    {
                        this.m_ranking_display.ReqStart();
                        this.m_step = Step.RANK_MOVE;
                    }
                    break;
                }

                case Step.RANK_MOVE: // 順位変動
                {
                    // 再生終了チェック
                    if (!this.m_ranking_display.IsFinished) { break; }

                    // A rise is a smaller rank number after the move: before 8 and after 5 shows a
                    // message naming both. An equal or larger number shows nothing and plays no
                    // sound.
                    if (this.m_ranking_display.PlayerAfterRank < this.m_ranking_display.PlayerBeforeRank)
                    {
                        // An earlier message is disposed before the new one takes its place.
                        if (m_warning_mesage != null)
                        {
                            m_warning_mesage.Dispose();
                            m_warning_mesage = null;
                        }

                        m_warning_mesage = new MJM.Item.ItemDispUtil.DispMessage(
                            string.Format("{0}位から{1}位にアップしました！", this.m_ranking_display.PlayerBeforeRank, this.m_ranking_display.PlayerAfterRank), 3);

                        AEWidget.MessageBox box = m_warning_mesage.Box;
                        box.Margin = 32;

                        var p = box.transform.localPosition;
                        // Sets the box's local y to half its own height, e.g. 60 for a box 120
                        // high, after the margin is applied.
                        p.y = box.Height * 0.5f;
                        box.transform.localPosition = p;

                        SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BINGO_PERFECT);
                    }

                    // The final wait starts whether or not the rank rose.
                    this.m_timer = WaitTime.WAIT_AFTER_RANK_MOVE;
                    this.m_step = Step.WAIT;
                }
                break;

                case Step.WAIT: // 終了待ち
                {
                    this.m_timer -= Time.deltaTime;
                    if (this.m_timer > 0f)
                    {
                        break;
                    }
                    this.m_step = Step.FINISH;
                }
                break;

                case Step.FINISH: // 終了
                {
                    // Set on the frame after the wait ends and again on every later frame, since
                    // FINISH has no outgoing transition.
                    this.m_is_finish = true;
                }
                break;
            }


            // Children are ticked every frame from the end of INIT on, including during waits and
            // before their ReqStart.
            if (this.m_good_order_score_display != null)
            {
                this.m_good_order_score_display.Update();
            }

            if (this.m_ranking_display != null)
            {
                this.m_ranking_display.Update();
            }


            if (this.m_warning_mesage != null)
            {
                this.m_warning_mesage.Update();
            }
        }

        /// <summary>
        /// 破棄前呼ばれる関数
        /// </summary>
        public void OnExit()
        {
            if (m_warning_mesage != null)
            {
                m_warning_mesage.Dispose();
                m_warning_mesage = null;
            }

            // Counterpart of SetSkip in INIT.
            MJM.SequenceAuthController.SkipManager.SkipEnd();
            // 順位変動演出は最初に破棄しておく(テクスチャを使用しているかどうか待つ)
            this.disposeRankingWindow();

            // The null checks let OnExit run even when INIT never finished and left some of these
            // unset.
            if (this.m_league_sprite != null)
            {
                UnityEngine.Object.Destroy(this.m_league_sprite);
                this.m_league_sprite = null;
            }

            if (this.m_flash_auth != null)
            {
                this.m_flash_auth.Dispose();
                this.m_flash_auth = null;
            }

            if (this.m_good_order_score_display != null)
            {
                this.m_good_order_score_display.Dispose();
                this.m_good_order_score_display = null;
            }

            if (this.m_base_auth != null)
            {
                this.m_base_auth.Dispose();
                this.m_base_auth = null;
            }

            // Textures are freed last, after the ranking display that reads them through
            // getLoadedAvatarTexture is gone; only request-delivered textures are destroyed.
            foreach (var tex_info in this.m_avatar_textures.Values)
            {
                tex_info.Dispose();
            }

            this.m_avatar_textures.Clear();
        }

        /// <summary>
        /// GUIの描画メソッド
        /// </summary>
        public void OnGUI()
        {
        }
        #endregion

        //----------------------------------------------------------------------
        #region プライベートメソッド
        /// <summary>
        /// リーグ参加者のアバター画像をリクエスト
        /// </summary>
        /// <param name="in_user_id">ユーザーID</param>
        private void requestLeagueAvatarImage(int in_user_id)
        {
            // The callback drops results for ID 0 or without a texture and stores the rest as
            // destroyable, owned here until OnExit; the stored overwrite flag is passed along with
            // the request.
            MJM.Item.LocalItemDB.RequestLeagueAvatarImage(in_user_id,
                delegate (int user_id, Texture2D texture)
                {
                    if (user_id == 0) { return; }
                    if (texture == null) { return; }

                    m_avatar_textures.Add(user_id, new TextureInfo(texture, true));
                },
                m_is_overrite_avatar_cache);
        }

        /// <summary>
        /// リクエストスキップ処理
        /// </summary>
        private void Skip()
        {
            // Only SCORE_MOVE, RANK_MOVE and WAIT react; in other steps the request is ignored. In
            // WAIT, zeroing the timer lets the next OnUpdate move to FINISH.
            switch (this.m_step)
            {
                case Step.SCORE_MOVE: // スコア変動
                    this.m_good_order_score_display.Skip();
                    break;

                case Step.RANK_MOVE: // 順位変動
                    this.m_ranking_display.Skip();
                    break;

                case Step.WAIT: // 終了待ち
                    this.m_timer = 0;
                    break;
            }
        }

        private void setupRankingWindow()
        {
            // Without MASK__POS nothing is created and every ranking field stays null.
            var mask_pos_layer = this.m_base_auth.composition.FindLayerByName("MASK__POS");
            if (mask_pos_layer == null) { return; }

            // マスク位置を取得
            mask_pos_layer.videoActive = true;
            // The layer is shown only for the measurement and hidden again, the same state INIT
            // left it in.
            Rect view_rect = Conversion.AELayerToRect(this.m_base_auth, mask_pos_layer);
            // Flips the rect's vertical origin against Screen.height: with a 1080-pixel screen and
            // yMax 800, y becomes 280.
            view_rect.y = Screen.height - view_rect.yMax;
            mask_pos_layer.videoActive = false;

            // サイズ計算
            int tex_width = Mathf.CeilToInt(view_rect.width);
            int tex_height = Mathf.CeilToInt(view_rect.height);
            // The texture rounds the rect up to whole pixels, and the sprite divides that by the
            // resolution scale: a width of 600.4 gives 601 texels, and with a scale of 1.5 a
            // sprite 401 wide.
            int spr_width = Mathf.CeilToInt(tex_width / (float)MJM.ScreenUtil.getResolutionScale());
            int spr_height = Mathf.CeilToInt(tex_height / (float)MJM.ScreenUtil.getResolutionScale());


            this.m_ranking_texture = ObjDisp.ObjDispUtil.createRenderTexture("Rendered Ranking Texture", tex_width, tex_height);
            // Point filtering keeps texels from being blended with their neighbours when sampled.
            this.m_ranking_texture.filterMode = FilterMode.Point;

            // Used as the offscreen camera's depth; false leaves its field of view without the
            // resolution-scale factor.
            int ranking_depth = -10;
            this.m_clipped_screen_renderer = new ClippedScreenRenderer("RankingRender",
                                                                       this.m_ranking_texture, AEScreens.User,
                                                                       ranking_depth, false);

            // The ranking display draws into the offscreen screen and receives this instance, the
            // IScoreDisplay that serves loaded avatars.
            this.m_ranking_display = new LeagueRankingDisplay(this.m_clipped_screen_renderer.ScreenManager,
                                                              this.m_league_data.Ranking,
                                                              this.m_my_user_id,
                                                              this);

            // ランキング移動完了ハンドラ
            this.m_ranking_display.OnRankingMoveEnd +=
                delegate(Vector3 pos)
                {
                    // 順位背景
                    this.m_flash_auth = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.RANK_BAR_EFF,
                                                                     AEFunctions.GetAEManager(AEScreens.User));
                    this.m_flash_auth.wrapMode = AEU.WrapMode.ClampForever;
                    this.m_flash_auth.Play();
                    this.m_flash_auth.priority = (int)Priority.RANKING_FLASH;

                    // エフェクトの表示位置
                    Vector3 base_pos = new Vector3(@view_rect.center.x - MJM.ScreenUtil.TARGET_WIDTH * 0.5f, -(@view_rect.center.y - MJM.ScreenUtil.TARGET_HEIGHT * 0.5f));

                    // The view rect centre is taken relative to the midpoint of the target size
                    // with y negated, then divided by the resolution scale. A centre offset by
                    // (200, 100) from that midpoint gives (200, -100), or (100, -50) at scale 2,
                    // before the event's pos is added.
                    base_pos.x /= MJM.ScreenUtil.getResolutionScale();
                    base_pos.y /= MJM.ScreenUtil.getResolutionScale();

                    Vector3 spos = new Vector3(base_pos.x + pos.x, base_pos.y + pos.y);

                    m_flash_auth.transform.localPosition = spos;
                };


            // 順位変動結果を表示対象スプライトに設定
            this.m_ranking_sprite = AEItemCreator.CreateAESprite("ranking_sprite",
                                                                 spr_width,
                                                                 spr_height,
                                                                 AEScreens.User);
            // The sprite uses the render texture in its material, so whatever the offscreen camera
            // draws appears on it.
            this.m_ranking_sprite.material = ObjDisp.ObjDispUtil.createTextureMaterial(this.m_ranking_texture,
                                                                                       "Custom/Transparent2D");
            this.m_ranking_sprite.priority = (int)Priority.RANKING_TEXTURE;

            // Anchored to the content centre within the safe area, then snapped onto MASK__POS so
            // it sits where the rect was measured.
            AEFunctions.ConnectToLayoutPivot(this.m_ranking_sprite.gameObject,
                                             AEScreens.User,
                                             LayoutBase.CONTENT_CENTER,
                                             LayoutMode.SAFE_AREA);

            // 設置
            AEFunctions.SnapToAELayer(this.m_base_auth,
                                      mask_pos_layer,
                                      this.m_ranking_sprite);
        }

        private void disposeRankingWindow()
        {
            // Sprite first, then the display and renderer that draw into the texture, and the
            // texture last, so nothing still uses it when it is released.
            if (this.m_ranking_sprite != null)
            {
                UnityEngine.Object.Destroy(this.m_ranking_sprite);
                this.m_ranking_sprite = null;
                // The texture is set before the sprite in setupRankingWindow, so it is non-null
                // whenever the sprite is.
                this.m_ranking_texture.DiscardContents();
            }

            if (this.m_ranking_display != null)
            {
                this.m_ranking_display.Dispose();
                this.m_ranking_display = null;
            }

            if (this.m_clipped_screen_renderer != null)
            {
                this.m_clipped_screen_renderer.Dispose();
                this.m_clipped_screen_renderer = null;
            }

            if (this.m_ranking_texture != null)
            {
                // Release frees the texture's GPU memory before the object itself is destroyed.
                this.m_ranking_texture.Release();
                UnityEngine.Object.Destroy(this.m_ranking_texture);
                this.m_ranking_texture = null;
            }
        }
        #endregion
    }
}
