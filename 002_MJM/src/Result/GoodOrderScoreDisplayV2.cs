/*
 * Shows a player's per-game scores and their total on an existing result composition, then
 * animates the change to the total. The constructor fills the text layers at once, with the total
 * still at its value before the latest game, and leaves the state machine at INIT. After ReqStart,
 * each Update call advances one step: START creates the highlight, total light and arrow players,
 * and BLINK_SCORE reveals them, writes the new total and shows the newest game's score. WAIT_BLINK
 * then counts down, and FINISH raises IsFinished. Skip only shortens the countdown, and Dispose
 * releases the players this class created.
 */
using AE;
using AEU = DraveBex;
using DraveBex;
using FileSets = DraveBex.FileSets;
using AEWidget;
using Sound;
using System;

using UnityEngine;

namespace Result
{
    public class GoodOrderScoreDisplayV2 : IDisposable
    {
	    /// <summary>
	    /// Steps of the reveal sequence. Update handles one step per call, so START, BLINK_SCORE
	    /// and the first WAIT_BLINK tick each take a separate frame.
	    /// </summary>
	    private enum MoveStep {
		    INIT = 0,
		    START,
		    BLINK_SCORE,
            WAIT_BLINK,
            FINISH,
        }

        /// <summary>
        /// Countdown lengths in seconds for WAIT_BLINK. The longer one is used when a game score
        /// was just updated.
        /// </summary>
        private struct WaitTime
        {
            public static readonly float DISP_TOTAL_SCORE_UPDATED = 2.0f;
            public static readonly float DISP_TOTAL_SCORE = 1.0f;
        }

        private MoveStep m_step;
        /// <summary>
        /// Seconds left in WAIT_BLINK. BLINK_SCORE sets it, each Update lowers it by
        /// Time.deltaTime, and Skip sets it to zero.
        /// </summary>
        private float m_timer;
        private bool m_is_finished = false;

        private AEAuthScreenManager m_screen_manager;
        private TournamentV2Data.V2GoodOrderScoreData m_score_data;

        /// <summary>
        /// True when CurrentScoreIndex points inside Scores. That game's score starts hidden and is
        /// revealed with a highlight during the animation.
        /// </summary>
        private bool m_is_score_updated = false;
        /// <summary>
        /// 1-based number of the updated game, or 0 when there is none. GoodOrderScoreDisplay_Inner
        /// overwrites it before any use.
        /// </summary>
        private int m_update_game_num = 1;
        /// <summary>
        /// Replaced at setup with the total text layer's own color, so positive totals keep the
        /// composition's color.
        /// </summary>
        private UnityEngine.Color m_total_default_color = UnityEngine.Color.magenta;

        /// <summary>
        /// Composition that every text layer and snap position is looked up in. Dispose only drops
        /// this reference and does not dispose it.
        /// </summary>
        private AEPlayer m_base_auth = null;
        /// <summary>
        /// Created in START only when a score was updated. Its currentTime is copied to the total
        /// light so both loops run in step.
        /// </summary>
        private AEPlayer m_hikari_auth = null; // ハイライト

        private AEPlayer m_total_hikari_auth = null; // トータル側のハイライト
        private AEPlayer m_total_arrow_auth = null; // トータル側の矢印

        public GoodOrderScoreDisplayV2( AEAuthScreenManager in_screen_manager, TournamentV2Data in_tournament_v2_data, uint in_my_user_id, AEPlayer in_base_auth )
        {
            // Makes this layer of the base composition visible before the score layers are filled.
            DraveBex.AEFunctions.SetVisibleLayerSwitch( in_base_auth.composition, "TOUR_SCORE10__POS", true );

            int use_light_id = 16;

            GoodOrderScoreDisplay_Inner( in_screen_manager, use_light_id, in_tournament_v2_data.GoodOrderScore, in_my_user_id, in_base_auth );
        }

        public bool IsFinished { get { return this.m_is_finished; } }

        /// <summary>
        /// Maps a 1-based game number to the number used in layer names, so shorter regulations use
        /// higher-numbered layers. With 6 games, game 1 maps to 3 and game 6 to 8. With 4 games,
        /// game 1 maps to 5. With 8 or 10 games the number is unchanged, and any other count yields
        /// 1 for every game.
        /// </summary>
        private int getGameLayerNumber( int in_game_number )
        {
            int game_num = in_game_number;

            switch ( m_score_data.RegulationGameNum )
            {
            case 8:
            case 10:
                break;

            case 6:
                game_num += 2;
                break;

            case 4:
                game_num += 4;
                break;

            default:
                game_num = 1;
                break;
            }

            Mathf.Clamp( game_num, 1, 10 );

            return game_num;
        }

        private string getGameLayerNumberStr( int in_game_number )
        {
            return getGameLayerNumber( in_game_number ).ToString();
        }

        /// <summary>
        /// Zero-pads to two digits, so game 2 of a 6-game regulation becomes "04" and the lookups
        /// below ask for names like SCORE04__TEXT.
        /// </summary>
        private string getGameLayerNumberStrD2( int in_game_number )
        {
            return string.Format( "{0:D2}", getGameLayerNumber( in_game_number ) );
        }

        private AEWidget.Footage.FontFootage getSiaiFontFootage( int in_game_number )
        {
            return this.m_base_auth.FindTextLayer( "SIAI" + getGameLayerNumberStrD2( in_game_number ) + "__TEXT" );
        }

        private AEWidget.Footage.FontFootage getScoreFontFootage( int in_game_number )
        {
            return this.m_base_auth.FindTextLayer( "SCORE" + getGameLayerNumberStrD2( in_game_number ) + "__TEXT" );
        }

        /// <summary>
        /// Gives the snap target for the game highlight created in START.
        /// </summary>
        private AE.ILayer getSiaiLightLayer( int in_game_number )
        {
            return this.m_base_auth.composition.FindLayerByName( "SIAI_LIGHT" + getGameLayerNumberStrD2( in_game_number ) + "__POS");
        }

        /// <summary>
        /// Creates the looping glow for the total. A positive variation picks the NEW variant, and
        /// zero or negative picks the plain one. It gets priority base + 3, one above the arrow and
        /// the game highlight, snaps to GOKEI_LIGHT__POS and stays hidden until BLINK_SCORE.
        /// </summary>
        private AEPlayer setTotalLight( int in_variation )
        {
            AEPlayer _auth;
            if ( in_variation > 0 )
            {
                _auth = AEItemCreator.CreateAEPlayar( FileSets.RESULT.SEISEKI.CompList.GOKEI_LIGHT_NEW, this.m_screen_manager );
            }
            else
            {
                _auth = AEItemCreator.CreateAEPlayar( FileSets.RESULT.SEISEKI.CompList.GOKEI_LIGHT, this.m_screen_manager );
            }

            _auth.wrapMode = AEU.WrapMode.Loop;
            _auth.priority = this.m_base_auth.priority + 3;
            DraveBex.AEFunctions.SnapToAELayer( this.m_base_auth, "GOKEI_LIGHT__POS", _auth );
            _auth.videoActive = false;	// 最初は非表示に

            return _auth;
        }

        /// <summary>
        /// Picks the arrow by the sign of the variation: +5 gives ARROW_UP, -3 gives ARROW_DOWN and
        /// 0 gives ARROW_EVEN. Like the light, it loops, snaps to its position layer and stays
        /// hidden until BLINK_SCORE.
        /// </summary>
        private AEPlayer setTotalArrow( int in_variation )
        {
            AEPlayer _auth;
            if ( in_variation > 0 )
            {
                _auth = AEItemCreator.CreateAEPlayar( FileSets.RESULT.SEISEKI.CompList.ARROW_UP, this.m_screen_manager );
            }
            else if ( in_variation < 0 )
            {
                _auth = AEItemCreator.CreateAEPlayar( FileSets.RESULT.SEISEKI.CompList.ARROW_DOWN, this.m_screen_manager );
            }
            else
            {
                _auth = AEItemCreator.CreateAEPlayar( FileSets.RESULT.SEISEKI.CompList.ARROW_EVEN, this.m_screen_manager );
            }

            _auth.wrapMode = AEU.WrapMode.Loop;
            _auth.priority = this.m_base_auth.priority + 2;
            DraveBex.AEFunctions.SnapToAELayer( this.m_base_auth, "ARROW__POS", _auth );
            _auth.videoActive = false;	// 最初は非表示に

            return _auth;
        }

        /// <summary>
        /// Stores the shared references first, because every lookup helper reads m_base_auth and
        /// m_score_data.
        /// </summary>
        private void GoodOrderScoreDisplay_Inner( AEAuthScreenManager in_screen_manager, int in_use_light_id, TournamentV2Data.V2GoodOrderScoreData in_good_order_score, uint in_my_user_id, AEPlayer in_base_auth )
        {
            this.m_screen_manager = in_screen_manager;
            this.m_score_data = in_good_order_score;
            this.m_base_auth = in_base_auth;

            // 更新前か後のScoreを表示させる
            if ( m_score_data.CurrentScoreIndex < m_score_data.Scores.Length )
            {
                // For example, CurrentScoreIndex 2 with five scores marks game 3 as updated. An
                // index at or past the end means no game is highlighted.
                m_update_game_num = m_score_data.CurrentScoreIndex + 1; 
                m_is_score_updated = true;
            }
            else
            {
                m_update_game_num  = 0;
                m_is_score_updated = false;
            }

            // Loops over the regulation count rather than Scores.Length, so games that have no
            // score yet show 0.
            for ( int i = 0; i < m_score_data.RegulationGameNum; i++ )
            {
                int _game_num = i + 1; 

                // 試合番号を表示させる
                AEWidget.Footage.FontFootage _siai_footage = getSiaiFontFootage( _game_num );
                if (_siai_footage != null) {
                    _siai_footage.Layer.videoActive = true;
                    _siai_footage.FontColor         = UnityEngine.Color.white;
                    _siai_footage.Text              = _game_num.ToString(); 
                }

                // 試合スコアを表示させる
                int _score = 0;
                if ( i < m_score_data.Scores.Length )
                {
                    _score = m_score_data.Scores[ i ];
                }

                AEWidget.Footage.FontFootage _score_footage = getScoreFontFootage( _game_num );
                if (_score_footage != null) {
                    // Negative scores turn cyan and zero turns white. A positive score keeps
                    // whatever color the layer already has.
                    if ( _score < 0 )
                    { 
				        _score_footage.FontColor = UnityEngine.Color.cyan;
                    } 
                    else if ( _score == 0 )
                    { 
				        _score_footage.FontColor = UnityEngine.Color.white;
                    }

                    _score_footage.Text = LeagueScoreDisplay.getScoreString( _score, true );

				    // The updated game's score stays hidden here and is switched on in
				    // BLINK_SCORE.
				    if ( i == m_score_data.CurrentScoreIndex && m_is_score_updated ) 
                    {
    					_score_footage.Layer.videoActive = false;
                    }
				    else
                    {
    					_score_footage.Layer.videoActive = true;
                    }

                }

            }

				// トータルスコアを表示
			AEWidget.Footage.FontFootage _gokei_score_footage = this.m_base_auth.FindTextLayer("SCORE_GOKEI__TEXT");
			if (_gokei_score_footage != null)
            {
                // Saved before recoloring so that BLINK_SCORE can restore it for a positive total.
                m_total_default_color = _gokei_score_footage.FontColor;

                // Shows the total as it was before the latest change. For example, BestScore 30
                // with BestScoreVariation 5 shows 25 now, and BLINK_SCORE later replaces it with
                // 30.
                int _score = m_score_data.BestScore - m_score_data.BestScoreVariation;
                if ( _score < 0 )
                { 
				    _gokei_score_footage.FontColor = UnityEngine.Color.cyan;
                }
                else if ( _score == 0 )
                { 
				    _gokei_score_footage.FontColor = UnityEngine.Color.white;
                }
                else
                { 
				    _gokei_score_footage.FontColor = m_total_default_color;
                }

				_gokei_score_footage.Text = LeagueScoreDisplay.getScoreString( _score, true );
				_gokei_score_footage.Layer.videoActive = true;
            }
			
			// Stays at INIT, and Update does nothing, until ReqStart is called.
			this.m_step = GoodOrderScoreDisplayV2.MoveStep.INIT;
        }

        public void Update() {
            switch (this.m_step) {
            case MoveStep.INIT: break;
            case MoveStep.START:
                // The per-game highlight and sound exist only when a game score was updated. The
                // total light and arrow are created in every case.
                if ( m_is_score_updated )
                {
				    this.m_hikari_auth = AEItemCreator.CreateAEPlayar( FileSets.RESULT.SEISEKI.CompList.SIAI_LIGHT, this.m_screen_manager );
				    this.m_hikari_auth.wrapMode = AEU.WrapMode.Loop;
				    this.m_hikari_auth.priority = this.m_base_auth.priority + 2;

				    // Snaps the highlight onto the SIAI_LIGHT layer of the updated game, using the
				    // same number mapping as the text layers.
				    AEFunctions.SnapToAELayer( this.m_base_auth, getSiaiLightLayer( this.m_update_game_num ), this.m_hikari_auth );

				    // Requests the touch sound three times within the same frame.
				    for ( int n = 0; n < 3; ++n ) 
                    {
                        SoundManager.requestSystemSE( SoundDefines.SYS_SE_PANEL_TOUCH, SoundManager.SourceCategory.SE_2D, false, 1f, null );
				    }
                }

				// 光のレイヤー取得
				this.m_total_hikari_auth = setTotalLight( m_score_data.BestScoreVariation );

				// 矢印取得
				this.m_total_arrow_auth = setTotalArrow( m_score_data.BestScoreVariation );

				this.m_step = GoodOrderScoreDisplayV2.MoveStep.BLINK_SCORE;
				break;

            case MoveStep.BLINK_SCORE:
                // When both players exist, the total light's loop time is copied from the game
                // highlight so the two glows line up.
                if (this.m_total_hikari_auth != null)
                {
				    this.m_total_hikari_auth.videoActive = true;

                    // AEPlayarの場合同期する
                    if ( m_hikari_auth != null )
                    {
					    this.m_total_hikari_auth.currentTime = m_hikari_auth.currentTime;
                    }
                }

				if (m_total_arrow_auth != null)
                {
				    m_total_arrow_auth.videoActive = true;
				    // The arrow restarts from its first frame when it is shown.
				    m_total_arrow_auth.currentTime = 0;
				}

				// スコア変更(色も戻す)
				AEWidget.Footage.FontFootage _gokei_score_footage = this.m_base_auth.FindTextLayer("SCORE_GOKEI__TEXT");
                if ( _gokei_score_footage != null )
                {
                    // Applies the same coloring as at setup, now to the final BestScore.
                    if ( m_score_data.BestScore < 0 )
                    { 
				        _gokei_score_footage.FontColor = UnityEngine.Color.cyan;
                    } 
                    else if ( m_score_data.BestScore == 0 )
                    { 
				        _gokei_score_footage.FontColor = UnityEngine.Color.white;
                    }
                    else
                    {
				        _gokei_score_footage.FontColor = this.m_total_default_color;
                    }

				    _gokei_score_footage.Text              = LeagueScoreDisplay.getScoreString( m_score_data.BestScore, true );
				    _gokei_score_footage.Layer.videoActive = true;
                }

                // 更新があればそれにも色を戻す
                if ( m_is_score_updated )
                {
					AEWidget.Footage.FontFootage score_footage = getScoreFontFootage( m_update_game_num );
					score_footage.Layer.videoActive            = true;
				}

				// 待機時間セット
				if ( m_is_score_updated ) 
                {
					m_timer = GoodOrderScoreDisplayV2.WaitTime.DISP_TOTAL_SCORE_UPDATED;
				} 
                else
                {
					m_timer = GoodOrderScoreDisplayV2.WaitTime.DISP_TOTAL_SCORE;
				}

				this.m_step = GoodOrderScoreDisplayV2.MoveStep.WAIT_BLINK;
				break;

            case MoveStep.WAIT_BLINK:
				{
					// Because Skip sets the timer to zero, the next Update moves on to FINISH.
					this.m_timer -= Time.deltaTime;
					if ( m_timer <= 0 ) 
                    {
						this.m_step = GoodOrderScoreDisplayV2.MoveStep.FINISH;
					}
				}
				break;

            case MoveStep.FINISH:
                // IsFinished becomes true one Update after the countdown ends, and the step stays
                // at FINISH on later calls.
                m_is_finished = true;
                break;
            }
        }

        /// <summary>
        /// Each created player is disposed once and its field set to null, so repeated calls do
        /// nothing further.
        /// </summary>
        public void Dispose() {

            m_base_auth  = null;
            m_score_data = null;
            m_screen_manager = null;

            if (m_total_hikari_auth != null)
            {
				this.m_total_hikari_auth.Dispose();
                m_total_hikari_auth = null;
            }

            if ( m_hikari_auth != null )
            {
				this.m_hikari_auth.Dispose();
                m_hikari_auth = null;
            }

			if ( m_total_arrow_auth != null )
            {
				this.m_total_arrow_auth.Dispose();
                m_total_arrow_auth = null;
            }
        }

        /// <summary>
        /// Ignored unless the step is INIT, so calling it again after the sequence has started has
        /// no effect.
        /// </summary>
        public void ReqStart()
        {
            if (this.m_step != GoodOrderScoreDisplayV2.MoveStep.INIT)
            {
                return;
            }
            this.m_step = GoodOrderScoreDisplayV2.MoveStep.START;
        }

        /// <summary>
        /// Has no effect outside WAIT_BLINK, so it cannot skip the START or BLINK_SCORE steps.
        /// </summary>
        public void Skip()
        {
            switch (this.m_step)
            {
            case GoodOrderScoreDisplayV2.MoveStep.WAIT_BLINK:
                m_timer = 0f;
                break;

            default:
                break;
            }
        }
    }
}
