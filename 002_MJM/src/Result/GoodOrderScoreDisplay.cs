/*
 * Animates the reveal of a league score on a base AE player. The constructor fills in the game
 * number and score slots and the total from before this result, and it hides the slot of the
 * current game. ReqStart moves the step machine out of INIT, and each Update call then runs one
 * step. START creates the looping slot light, total highlight, arrow and moving light. MOVE_LIGHT
 * waits for the moving light to end. BLINK_SCORE reveals the new total and the hidden slot.
 * WAIT_BLINK counts down, then FINISH raises IsFinished. Skip shortens MOVE_LIGHT or WAIT_BLINK,
 * and Dispose releases the players created here.
 */
namespace Result
{
    using System;
    using AE;
    using AEU = DraveBex;
    using DraveBex;
    using FileSets = DraveBex.FileSets;
    using AEWidget;
    using UnityEngine;

    // [合格者の日]のAE演出処理

    public class GoodOrderScoreDisplay : IDisposable
    {
        // 演出ステップ
        private enum MoveStep
        {
            /// <summary>
            /// The constructor leaves the machine here, and Update does nothing until ReqStart
            /// moves it to START.
            /// </summary>
            INIT = 0,               // 初期化
            /// <summary>
            /// Lasts a single Update call: it creates the players and picks MOVE_LIGHT or
            /// BLINK_SCORE.
            /// </summary>
            START,                  // 演出開始（保留中）
            MOVE_LIGHT,             // ライトアニメ中
            /// <summary>
            /// Also lasts a single Update call: it reveals everything, sets m_timer and moves to
            /// WAIT_BLINK.
            /// </summary>
            BLINK_SCORE,            // 得点点滅開始（ちかちかちかちか）

            /// <summary>
            /// Counts m_timer down to zero before FINISH.
            /// </summary>
            WAIT_BLINK,             // 得点表示中
            FINISH,                 // 終了
        };
        // 演出待ち時間
        private struct WaitTime
        {
            /// <summary>
            /// Seconds spent in WAIT_BLINK when this result updated a game score.
            /// </summary>
            public static readonly float DISP_TOTAL_SCORE_UPDATED = 2.0f;   // 得点表示（得点更新中）
            /// <summary>
            /// Seconds spent in WAIT_BLINK when no game score was updated.
            /// </summary>
            public static readonly float DISP_TOTAL_SCORE = 1.0f;           // 得点表示（得点更新なし）
        };

        // ---- データ -----

        // 演出ステップ
        private MoveStep m_step = MoveStep.INIT;
        // 経過時間
        private float m_timer = 0.0f;
        // 演出完了フラグ
        private bool m_is_finished = false;

        // 演出参照用
        private AEAuthScreenManager m_screen_manager = null;    // AEスクリーン
        /// <summary>
        /// Read in the constructor and in Update, so it must stay set until FINISH, and Dispose
        /// clears it.
        /// </summary>
        private LeagueData.GoodOrderScoreData m_score_data = null;   // 得点データ
        /// <summary>
        /// Chooses between the light path and the direct path in START, the wait length, and
        /// whether the current slot is revealed.
        /// </summary>
        private bool m_is_score_updated = false;                // 得点更新の有無
        /// <summary>
        /// A 1-based game number, or 0 when nothing was updated; it is passed to the slot lookups.
        /// </summary>
        private int m_update_game_num = 1;              // 更新回数（合格者の日使用のみ）

        // 再生用
        private AEPlayer m_base_auth = null;               // BASE読込AE
        /// <summary>
        /// Created only on the updated path, so it stays null otherwise, and BLINK_SCORE and
        /// Dispose check for that.
        /// </summary>
        private AEPlayer m_hikari_auth = null;             // 更新得点ライト再生用
        private AEPlayer m_total_hikari_auth = null;       // 得点ライトAE読込用
        private AEPlayer m_total_arrow_auth = null;        // 得点矢印読込用
        /// <summary>
        /// Exists only on the updated path; Update polls it until it reports that it is done.
        /// </summary>
        private Result.ResultEffect.EffectMoveLight m_move_light = null; // ライト演出

        // 得点テキストデフォルト色
        Color m_total_default_color = Color.magenta;

        // ---- メソッド -----

        // コンストラクタ
        public GoodOrderScoreDisplay(AEAuthScreenManager in_screen_manager
            , LeagueData in_league_data
            , uint in_my_user_id
            , AEPlayer in_base_auth
        )
        {

            // in_league_data and in_base_auth are dereferenced at once, so neither may be null.
            m_screen_manager = in_screen_manager;
            // スコアデータを保持
            m_score_data = in_league_data.GoodOrderScore;

            //記録用
            m_base_auth = in_base_auth;

            // 更新したのは何回戦目か？（本日の更新回数が格納されている）
            if (m_score_data.CurrentScoreIndex < m_score_data.Scores.Length)
            {
                // Example: CurrentScoreIndex 2 with 6 stored scores gives game 3 as the updated
                // one.
                m_update_game_num = m_score_data.CurrentScoreIndex + 1; // 1始まり
                m_is_score_updated = true;
            }
            else
            {
                // An index at or past the end of Scores means this result brought no new game
                // score.
                m_update_game_num = 0;
                m_is_score_updated = false;
            }

            // 規定戦数に応じてレイアウトを切り替え（レイヤ表示and位置調整）
            AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "LEAGUE_SCORE4__POS", m_score_data.RegulationGameNum == 4);
            AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "LEAGUE_SCORE6__POS", m_score_data.RegulationGameNum == 6);
            AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "LEAGUE_SCORE8__POS", m_score_data.RegulationGameNum == 8);

            // 終了時刻表示
            var end_time = m_base_auth.FindTextLayerByPath("LEAGUE_SCORE" + m_score_data.RegulationGameNum + "__POS/NOKORI__TEXT");
            if (end_time != null)
            {
                end_time.Text   = in_league_data.TimeLimitMessage;  //"（2020.00.00 00:00)終了"
                // Set in code because the composition's own font size is not exposed.
                end_time.FontSize = 17; //コンポジションのFONT_SIZE:を公開しないため
                end_time.Layer.videoActive = true;
            }

            // 得点を格納
            for (int i = 0; i < m_score_data.RegulationGameNum; i++)
            {
                // siai_number is 1-based, and the lookups map it to a slot layer through
                // getGameLayerNumber.
                int siai_number = i + 1;  // タグは間隔が開いているおでzero+1

                // ---- 試合数文字を表示 -----
                AEWidget.Footage.FontFootage siai_number_tag =
                    this.getSiaiFontFootage(siai_number);

                if (siai_number_tag != null)
                {
                    siai_number_tag.Layer.videoActive = true;
                    siai_number_tag.FontColor = Color.white;
                    siai_number_tag.Text = siai_number.ToString();
                }

                // ---- 試合数得点を表示 -----
                // 配列から得点を取得
                int score = 0;
                // If Scores is shorter than the regulation count, the later games show 0.
                if (i < m_score_data.Scores.Length)
                {
                    score = m_score_data.Scores[i];
                }
                AEWidget.Footage.FontFootage score_tag =
                    this.getScoreFontFootage(siai_number);

                // Colour rule: negative is cyan, zero is white, and positive keeps the layer's own
                // colour.
                if (score_tag != null)
                {

                    // 得点色を指定
                    if (score < 0)
                    {
                        score_tag.FontColor = Color.cyan;
                    }
                    else if(score == 0)
                    {
                        score_tag.FontColor = Color.white;
                    }
                    // 得点得点文字列を表示
                    score_tag.Text = LeagueScoreDisplay.getScoreString(score, true);

					// 今回獲得したスコアの場合
					if (i == m_score_data.CurrentScoreIndex) {
						// 獲得したスコアは不可視
						score_tag.Layer.videoActive = false;
					}
					else
					{
                        // 過去に獲得したスコアは可視
                        score_tag.Layer.videoActive = true;
					}
                }
            }

            // 獲得得点を表示（は進行演出に合わせて点滅を開始させる）
            AEWidget.Footage.FontFootage total_tag =
                 m_base_auth.FindTextLayer("SCORE_GOKEI__TEXT");
            if (total_tag != null)
            {
                // Saves the designer's colour before any overwrite, so that positive totals here
                // and in BLINK_SCORE can restore it.
                m_total_default_color = total_tag.FontColor;

                // Shows the total from before this result. Example: BestScore 30 with a variation
                // of 10 shows 20 now, and BLINK_SCORE later shows 30.
                int total_score = m_score_data.BestScore - m_score_data.BestScoreVariation; // 0.変化前

                // 得点色を指定
                if (total_score < 0)
                {
                    total_tag.FontColor = Color.cyan;
                }
                else if(total_score == 0)
                {
                    total_tag.FontColor = Color.white;
                }
                else
                {
                    total_tag.FontColor = m_total_default_color;
                }

                total_tag.Text = LeagueScoreDisplay.getScoreString(total_score, true);
                total_tag.Layer.videoActive = true;
            }

            // ステップ初期化
            m_step = MoveStep.INIT;
        }

        // 終了フラグチェック
        public bool IsFinished
        {
            get { return m_is_finished; }
        }

        #region utility function

        /// <summary>
        /// Slot layers are numbered for the 8-game layout, and shorter leagues use the last slots.
        /// With 6 games, game 1 maps to layer 3. With 4 games, game 1 maps to layer 5. Any other
        /// regulation count gives 1.
        /// </summary>
        private int getGameLayerNumber(int in_game_number)
        {
            int layer_number = in_game_number;
            if (m_score_data.RegulationGameNum == 8)
            {
                // OKで
            }
            else if (m_score_data.RegulationGameNum == 6)
            {
                layer_number += 2;
            }
            else if (m_score_data.RegulationGameNum == 4)
            {
                // 奥に4回
                layer_number += 4;
            }
            else
            {
                layer_number = 1;
            }
            Mathf.Clamp(layer_number, 1, 8);
            return layer_number;
        }

        private string getGameLayerNumberStr(int in_game_number)
        {
            return this.getGameLayerNumber(in_game_number).ToString();
        }

        private string getGameLayerNumberStrD2(int in_game_number)
        {
            // Pads to two digits. Example: game 3 of a 6-game league gives "05", and the lookup
            // becomes "SIAI05__TEXT".
            return String.Format("{0:D2}", this.getGameLayerNumber(in_game_number));
        }

        private AEWidget.Footage.FontFootage getSiaiFontFootage(int in_game_number)
        {
            return m_base_auth.FindTextLayer( 
                "SIAI" + this.getGameLayerNumberStrD2(in_game_number) + "__TEXT"
            );
        }
        private AEWidget.Footage.FontFootage getScoreFontFootage(int in_game_number)
        {
            return m_base_auth.FindTextLayer(
                "SCORE" + this.getGameLayerNumberStrD2(in_game_number) + "__TEXT"
            );
        }
        private AE.ILayer getSiaiLightLayer(int in_game_number)
        {
            return m_base_auth.composition.FindLayerByName(
                "SIAI_LIGHT" + this.getGameLayerNumberStrD2(in_game_number) + "__POS"
            );
        }

        private string getMoveLightLayerName(int in_game_number)
        {
            // Unlike the text and slot-light names, this one uses the number without padding, for
            // example "LIGHT_8_MOVE_5".
            return "LIGHT_8_MOVE_" + this.getGameLayerNumberStr(in_game_number);
        }

        /**
        * 反復表示ハイライトを追加する
        */
        private AEPlayer setTotalLight(int in_variation)
        {
            // A positive variation picks the GOKEI_LIGHT_NEW composition; zero or negative picks
            // GOKEI_LIGHT.
            AEPlayer highlight;
            if (in_variation > 0)
            {
                highlight = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.GOKEI_LIGHT_NEW, m_screen_manager);
            }
            else
            {
                highlight = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.GOKEI_LIGHT, m_screen_manager);
            }

            highlight.wrapMode = AEU.WrapMode.Loop;
            // Sits one priority level above the arrow, which uses base + 2.
            highlight.priority = m_base_auth.priority + 3;

            AEFunctions.SnapToAELayer(m_base_auth, "GOKEI_LIGHT__POS", highlight);
            // Created hidden; BLINK_SCORE turns it on.
            highlight.videoActive = false;

            return highlight;
        }

        /**
        * 獲得得点矢印を追加する
        */
        private AEPlayer setTotalArrow(int in_variation)
        {
            // The sign of the variation picks the up, down or even arrow composition.
            AEPlayer arrow;
            if (in_variation > 0)
            {
                arrow = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.ARROW_UP, m_screen_manager);
            }
            else if (in_variation < 0)
            {
                arrow = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.ARROW_DOWN, m_screen_manager);
            }
            else
            {
                arrow = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.ARROW_EVEN, m_screen_manager);
            }

            arrow.wrapMode = AEU.WrapMode.Loop;
            arrow.priority = m_base_auth.priority + 2;

            AEFunctions.SnapToAELayer(m_base_auth, "ARROW__POS", arrow);
            // Created hidden; BLINK_SCORE turns it on and rewinds it.
            arrow.videoActive = false;

            return arrow;
        }
        #endregion utility function

        /**
        * 演出の更新
        */
        public void Update()
        {
            // Runs one step per call and is meant to be called every frame. A step change made
            // here takes effect on the next call.
            switch (m_step)
            {
                case MoveStep.INIT:
                    // 初期化時は何もしない
                    break;

                case MoveStep.START:
                    // 演出開始時
                    if (m_is_score_updated)
                    {
                        // 更新した得点数を点滅表示
                        m_hikari_auth = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.SIAI_LIGHT, m_screen_manager);

                        m_hikari_auth.wrapMode = AEU.WrapMode.Loop;
                        m_hikari_auth.priority = m_base_auth.priority + 2;

                        // Places the looping slot light on the SIAI_LIGHT position layer of the
                        // updated game.
                        AEFunctions.SnapToAELayer(m_base_auth, this.getSiaiLightLayer(m_update_game_num), m_hikari_auth);

                        // 反復表示ハイライトを追加する
                        m_total_hikari_auth = this.setTotalLight(m_score_data.BestScoreVariation);
                        //  拡張用の獲得得点矢印を追加
                        m_total_arrow_auth = this.setTotalArrow(m_score_data.BestScoreVariation);

                        // 得点ライト演出用
                        m_move_light = new Result.ResultEffect.EffectMoveLight(8);
                        // Gets the same mapped layer number as the slot light, so the moving light
                        // heads for the same slot.
                        m_move_light.Prepare(this.getGameLayerNumber(m_update_game_num),3,AEScreens.User);
                        m_move_light.Start();

                        // The path without an update skips MOVE_LIGHT, and m_hikari_auth and
                        // m_move_light stay null.
                        m_step = MoveStep.MOVE_LIGHT;
                    }
                    else
                    {
                        // 反復表示ハイライトを追加する
                        m_total_hikari_auth = this.setTotalLight(m_score_data.BestScoreVariation);
                        //  拡張用の獲得得点矢印を追加
                        m_total_arrow_auth = this.setTotalArrow(m_score_data.BestScoreVariation);

                        // ライトアニメもなく点滅も開始しない場合
                        m_step = MoveStep.BLINK_SCORE;
                    }
                    // Both branches create the total highlight and the arrow, so BLINK_SCORE finds
                    // them on either path.
                    break;
                // Reached only on the updated path, where m_move_light was created in START.
                case MoveStep.MOVE_LIGHT:
                    // ライトアニメ中
                    if(m_move_light.Update())
                    {
                        // ライトアニメ終了時
                        m_step = MoveStep.BLINK_SCORE;
                    }
                    break;

                case MoveStep.BLINK_SCORE:
                    // 得点を表示(ちかちか光）
                    if (m_total_hikari_auth != null)
                    {
                        m_total_hikari_auth.videoActive = true;

                        // （現在獲得）得点反復ライトをディスプレイする
                        if (m_hikari_auth != null)
                        {
                            // 位置を合わせる
                            m_total_hikari_auth.currentTime = m_hikari_auth.currentTime;
                        }
                    }
                    // 反復矢印を表示
                    if (m_total_arrow_auth != null)
                    {
                        m_total_arrow_auth.videoActive = true;
                        // Rewinds the arrow, so its loop starts at the moment it appears.
                        m_total_arrow_auth.currentTime = 0;
                    }

                    // 得点表示も同時に開始
                    AEWidget.Footage.FontFootage total_tag =
                        m_base_auth.FindTextLayer("SCORE_GOKEI__TEXT");

                    if(total_tag != null)
                    {
                        // 得点色を指定
                        if (m_score_data.BestScore < 0)
                        {
                            total_tag.FontColor = Color.cyan;
                        }
                        else if(m_score_data.BestScore == 0)
                        {
                            total_tag.FontColor = Color.white;
                        }
                        else
                        {
                            total_tag.FontColor = m_total_default_color;
                        }
                        total_tag.Text = LeagueScoreDisplay.getScoreString(m_score_data.BestScore, true);

                        total_tag.Layer.videoActive = true;
                    }

                    if (m_is_score_updated)
                    {
                        // 当日の更新戦面は表示
                        AEWidget.Footage.FontFootage score_tag =
                             this.getScoreFontFootage(m_update_game_num);
                        // Reveals the slot the constructor hid for the current game.
                        score_tag.Layer.videoActive = true;
                    }

                    // 得点待機時間を設定
                    if (m_is_score_updated)
                    {
                        // 得点更新
                        m_timer = WaitTime.DISP_TOTAL_SCORE_UPDATED;
                    }
                    else
                    {
                        // The shorter wait applies because only the total is shown.
                        m_timer = WaitTime.DISP_TOTAL_SCORE;
                    }
                    m_step = MoveStep.WAIT_BLINK;
                    break;

                case MoveStep.WAIT_BLINK:
                    // ちかちか中
                    m_timer -= Time.deltaTime;
                    if (m_timer <= 0.0f)
                    {
                        // IsFinished turns true on the following Update call, when the FINISH case
                        // runs.
                        m_step = MoveStep.FINISH;
                    }
                    break;

                case MoveStep.FINISH:
                    // 終了
                    m_is_finished = true;
                    break;

            }
        }

        /**
        * 演出の破棄（任意）
        */
        public void Dispose()
        {
            // The base player and the screen manager are only dereferenced here, not disposed;
            // only the players this class created are disposed.
            m_base_auth = null;
            m_score_data = null;
            m_screen_manager = null;
            // Each created player is checked for null, because which ones exist depends on the
            // step reached and on the path taken.
            if (m_total_hikari_auth != null)
            {
                m_total_hikari_auth.Dispose();
                m_total_hikari_auth = null;
            }
            if (m_hikari_auth != null)
            {
                m_hikari_auth.Dispose();
                m_hikari_auth = null;
            }
            if (m_move_light != null)
            {
                m_move_light.Dispose();
                m_move_light = null;
            }
            if (m_total_arrow_auth != null)
            {
                m_total_arrow_auth.Dispose();
                m_total_arrow_auth = null;
            }
        }

        /**
        * 演出開始処理
        */
        public void ReqStart()
        {
            // Ignored unless the machine is in INIT, so repeated calls, or calls after the start,
            // have no effect.
            if (MoveStep.INIT != m_step)
            {
                return;
            }
            // 実行一回のみ
            m_step = MoveStep.START;
        }

        /// <summary>
        /// START and BLINK_SCORE have no case, so a skip during those single-call steps does
        /// nothing.
        /// </summary>
        public void Skip()
        {
            switch (m_step)
            {
                case MoveStep.INIT:
                case MoveStep.FINISH:
                    //　スキップ無効
                    break;

                // Stops the moving light at once and goes straight to the reveal on the next
                // Update.
                case MoveStep.MOVE_LIGHT:
                    // ライトアニメ中
                    m_move_light.Dispose();
                    //スキップ処理
                    m_step = MoveStep.BLINK_SCORE;
                    break;

                case MoveStep.WAIT_BLINK:
                    // 待ち時間が０秒
                    m_timer = 0.0f;
                    break;
            }
        }
    }
}
