/*
 * Plays the double-up result animation as a step machine that OnUpdate advances once per frame.
 * The sign of m_args.AddChipByDoubleup chooses win, draw or lose. INIT builds the base AE player,
 * fills its text layers and registers a skip handler. A win then waits for the logo, counts the
 * gold figure up, plays a jingle and may add a bet-limit overlay, while a draw or loss waits on
 * the player's own clock; both paths then wait END_WAIT_TIME before setting IsFinish. The skip
 * handler changes the same step, timer, gold and sound-id fields as OnUpdate, and OnExit releases
 * the sounds and both players.
 */
using AE;
using AEU = DraveBex;
using DraveBex;
using FileSets = DraveBex.FileSets;
using DraveBex.FileManage;
using MJM.SequenceAuthController;
using AEWidget.Footage;
using MJM;


namespace Result
{
	// ダブルアップカウント演出
	public class ResultDoubleUpDisplay : IScoreDisplay
	{
		/// <summary>
		/// Set to true in the FINISH step and never cleared within this class.
		/// </summary>
		private bool m_is_finish;
		/// <summary>
		/// AddChipByDoubleup picks the outcome (above zero win, zero draw, below zero lose) and is
		/// the count-up target; Score is the value the score text layers show.
		/// </summary>
		private DoubleupData m_args;
		private AEPlayer m_base_auth;						// ベース演出
		private AEPlayer m_completed_auth;					// コンプリート演出
		/// <summary>
		/// Seconds summed from each frame's deltaTime; reset to zero at each step change, so each
		/// wait is measured from the start of its own step.
		/// </summary>
		private float m_timer;
		private Step m_step;
		/// <summary>
		/// Gold figure shown in GET_G__TEXT; INIT sets it to 0 and WIN_COUNTUP raises it to
		/// AddChipByDoubleup.
		/// </summary>
		private int currentGold;

		/// <summary>
		/// Id of the win logo sound; zero means none, and both the sound's end callback and the
		/// skip handler set it back to zero.
		/// </summary>
		private int logoSEID;
		/// <summary>
		/// Id of the looping count sound, kept between CountSeStart and CountSeStop; zero means
		/// none.
		/// </summary>
		private int countSEID;

		readonly float LOGO_DEMO_TIME = 3.0f;				// ロゴ表示時間
		readonly float END_WAIT_TIME  = 5.0f;				// 演出終了後、画面の切替タイミングをつかむための時間
		

#region Step

		/// <summary>
		/// Only stores the data; the AE players are created later, in the INIT step.
		/// </summary>
		public ResultDoubleUpDisplay( DoubleupData in_args )
		{
			this.m_args = in_args;
			this.m_step = Step.INIT;
		}

		/// <summary>
		/// A win goes INIT, WIN_WAIT_FADEIN, WIN_COUNTUP, WAIT_FINISH, FINISH; a draw or loss goes
		/// INIT, DRAW_LOSE_WAIT_LOGO, WAIT_FINISH, FINISH.
		/// </summary>
		enum Step
		{
			INIT = 0,
			WIN_WAIT_FADEIN,
			WIN_COUNTUP,
			DRAW_LOSE_WAIT_LOGO,
			WAIT_FINISH,
			FINISH,
		};
#endregion

#region interfaces


		public bool IsFinish
		{
			get { return m_is_finish; } 
		}

		/// <summary>
		/// Restarts from INIT, so the next OnUpdate builds the player and registers the skip
		/// handler again.
		/// </summary>
		public void OnEntry()
		{
			this.m_timer = 0.0f;
			this.m_step = Step.INIT;
		}

		
		public void OnUpdate()
		{
			// The args do not change, so exactly one of these three flags is true on every frame.
			bool is_reault_win   = m_args.AddChipByDoubleup > 0;
			bool is_reault_draw  = m_args.AddChipByDoubleup == 0;
			bool is_reault_lose  = m_args.AddChipByDoubleup < 0;

			// The delta is added before the switch, but each step change then resets the timer, so
			// the frame that changes step adds nothing to the next wait.
			m_timer += UnityEngine.Time.deltaTime;

			switch( this.m_step )
			{
			case Step.INIT:
				this.m_base_auth = AEItemCreator.CreateAEPlayar( FileSets.RESULT.WUPRESULT.CompList.BASE, AEFunctions.GetAEManager(AEScreens.ItemMenu));

				m_base_auth.wrapMode = AEU.WrapMode.ClampForever;
				m_base_auth.Play();

				m_base_auth.priority = 0;										// クレジットカウント演出より下に表示したいので下げておく

				// スコア：獲得
				var pScroeTextLayer = m_base_auth.FindTextLayer("SCORE_PLUS__TEXT");
				// Each of the three score layers shows Score only for its own outcome and is
				// blanked otherwise, so only one score appears.
				if(pScroeTextLayer != null)
				{
					if( is_reault_win )
					{
						pScroeTextLayer.Text = string.Format("{0:D}", m_args.Score);
					}
					else
					{
						pScroeTextLayer.Text = string.Empty;
					}
				}

				// スコア：引き分け
				var pScroeTextLayerDraw = m_base_auth.FindTextLayer("SCORE_DRAW__TEXT");
				if(pScroeTextLayerDraw != null)	
				{
					if( is_reault_draw )
					{
						pScroeTextLayerDraw.Text = string.Format("{0:D}", m_args.Score);
					}
					else
					{
						pScroeTextLayerDraw.Text = string.Empty;
					}
				}

				// スコア：減らす
				var pScroeTextLayermInus = m_base_auth.FindTextLayer("SCORE_MINUS__TEXT");
				if(pScroeTextLayermInus != null)
				{
					if( is_reault_lose )
					{
						pScroeTextLayermInus.Text = string.Format("{0:D}", m_args.Score);
					}
					else
					{
						pScroeTextLayermInus.Text = string.Empty;
					}
				}

				// パターン変更
				AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "SUCCESS", is_reault_win);	// 勝ち
				AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "DRAW", is_reault_draw);		// 引き分け
				AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "FAILE", is_reault_lose);	// 負け

				// 連勝数
				var renshoLayer = AEFunctions.FindLayerByPath( m_base_auth.composition, "RENSHO" );
				if( renshoLayer != null)
				{ 
					// The streak counter shows only on a win with a streak of at least two; a win
					// with a streak of 1 keeps it hidden.
					renshoLayer.videoActive = (is_reault_win) && (m_args.StraightVictories >= 2);

					if( renshoLayer.videoActive )
					{
						var numLayer0 = renshoLayer.FindLayerByName("NUM0");
						var numLayer00 = renshoLayer.FindLayerByName("NUM00");
						if( numLayer0 != null &&  numLayer00 != null)
						{
							var komps = 
								new AE.IComposition[]
								{
									numLayer0.sourceItem as AE.IComposition,
									numLayer00.sourceItem as AE.IComposition,
								};
							AEFunctions.SetNumberLayer( m_args.StraightVictories, false, komps);
						}
					}
				}
					
				// The count starts from zero, so on a win the text first reads 0G before counting
				// up.
				this.currentGold = 0;

				// 獲得ポイントと、複数行で多言語対応のため
				var getLayer = AEFunctions.FindLayerByPath( m_base_auth.composition, "GET_WIN" );
				if( getLayer != null)
				{ 

					// GET_WIN is shown only if one of its children has content: NO_EXCHANGE on a
					// draw, or the gold text on a win. On a loss it stays hidden.
					bool is_active_target = false;

					// 獲得テーブル使用しない
					var noexLayer = getLayer.FindLayerByName("NO_EXCHANGE");
					if( noexLayer != null )
					{
						if( is_reault_draw )
						{
							noexLayer.videoActive = true;
							is_active_target = true;
						}
						else
						{
							noexLayer.videoActive = false;
						}
					}

					// 獲得ポイント
					var tPointTextLayer = m_base_auth.FindTextLayer("GET_G__TEXT");
					if(tPointTextLayer != null)
					{
						if( is_reault_win )
						{
							//  この時点の獲得ポイントは、本来の値が来ないので演出用の数値とする
							tPointTextLayer.Text = string.Format("{0:#,0}G 獲得", this.currentGold);
							is_active_target = true;
						}
						else
						{
							tPointTextLayer.Text = string.Empty;
						}
					}

					// 親に出力フラグを設定
               		getLayer.videoActive = is_active_target;
				}

				// スキップを押した時の挙動
				SkipManager.SetSkip( (object sender)=>
					{
						switch(m_step)
						{
						case Step.INIT:
							break;
						case Step.WIN_WAIT_FADEIN:
						case Step.DRAW_LOSE_WAIT_LOGO:
							// ロゴ表示時間を短縮する
							m_timer	= this.LOGO_DEMO_TIME;
							if(m_base_auth != null)
							{
								m_base_auth.currentTime = this.LOGO_DEMO_TIME;
							}

							// DOUBLEUPジングル停止
							if(this.logoSEID != 0) { SoundManager.stopSE(this.logoSEID); this.logoSEID = 0; }

							break;
						case Step.WIN_COUNTUP:
							// 獲得ポイント増加をスキップ
							this.currentGold = m_args.AddChipByDoubleup;
							break;
						case Step.WAIT_FINISH:
							// 画面の切替を見送る時間を短縮
							if(m_completed_auth != null)
							{
								m_completed_auth.currentTime = m_completed_auth.endTime;
							}
							m_timer	= this.END_WAIT_TIME;
							break;
						}
					} );

				// Reset after setup so the INIT frame's time does not count toward the logo wait.
				this.m_timer = 0.0f;


				if( is_reault_win )
				{
					// 勝ち
					this.logoSEID = SoundManager.requestSceneSE(Sound.SoundDefines.RESUTL_SE_DOUBLE_UP_SUCCESS, 
																SoundManager.SourceCategory.SE_2D, false, 1.0f,
					delegate()
					{
						// SEコールバック
						this.logoSEID = 0;
					} );
					m_step = Step.WIN_WAIT_FADEIN;
				}
				else
				{
					// 引き分け負け
					m_step = Step.DRAW_LOSE_WAIT_LOGO;
				}

				break;

			case Step.WIN_WAIT_FADEIN:
				// フェードイン待ち
				if( m_timer < LOGO_DEMO_TIME )
				{
					break;
				}

				this.m_timer = 0.0f;
				this.m_step  = Step.WIN_COUNTUP;
				// Starts the count sound only if there is still gold to count.
				if( this.currentGold < m_args.AddChipByDoubleup )
				{
					CountSeStart();
				}

				break;

			case Step.WIN_COUNTUP:
				// カウントアップ
				int up = (int)(UnityEngine.Time.deltaTime * 1000.0f);
				float pitch = 1.0f;
				if	( this.currentGold >= 10000) { up *= 100; pitch = 2.2f; }
				else if	( this.currentGold >=  1000) { up *=  10; pitch = 1.6f; }

				this.currentGold += up;
				// Keeps the figure from passing the target; 4,950 plus 160 against a target of
				// 5,000 shows 5,000.
				this.currentGold = UnityEngine.Mathf.Min(this.currentGold, m_args.AddChipByDoubleup);

				if(pitch > 1.0f && this.countSEID != 0)
				{
					SoundManager.changePitch_SystemSE(this.countSEID, pitch);
				}

				// 獲得ポイントの文言を更新
				var tPointTextLayerCD = m_base_auth.FindTextLayer("GET_G__TEXT");
				if(tPointTextLayerCD != null)
				{
					if( is_reault_win )
					{
						tPointTextLayerCD.Text = string.Format("{0:#,0}G 獲得", this.currentGold);
					}
					else
					{
						tPointTextLayerCD.Text = string.Empty;
					}
				}

				// カウントアップ中
				if( this.currentGold < m_args.AddChipByDoubleup )
				{
					break;
				}

				// ここまで来たら終了処理を行う

				CountSeStop();

				// The jingle is picked from the final gain: below 1,000 JINGLE1, 1,000 to 9,999
				// JINGLE2, 10,000 and above JINGLE3.
				string jingle = Sound.SoundDefines.RESUTL_SE_DOUBLE_UP_JINGLE1;
				if		( m_args.AddChipByDoubleup >= 10000) { jingle = Sound.SoundDefines.RESUTL_SE_DOUBLE_UP_JINGLE3; }
				else if	( m_args.AddChipByDoubleup >=  1000) { jingle = Sound.SoundDefines.RESUTL_SE_DOUBLE_UP_JINGLE2; }
				SoundManager.requestSceneSE(jingle, SoundManager.SourceCategory.SE_2D, false, 0.0f);

				// ベットリミットに達したことを伝えるための演出を出すかチェック
				if(m_args.IsReachBetLimit)
				{
					// Created only when IsReachBetLimit is set; otherwise m_completed_auth stays
					// null, which is why the skip handler checks it for null.
					this.m_completed_auth = AEItemCreator.CreateAEPlayar( FileSets.RESULT.WUPRESULT.CompList.COMP, AEFunctions.GetAEManager(AEScreens.ItemMenu));
					if( this.m_completed_auth != null )
					{
						this.m_completed_auth.wrapMode  = AEU.WrapMode.ClampForever;
						this.m_completed_auth.Play();

						this.m_completed_auth.priority = 1;		// 獲得ポイント演出より上に表示したいので明示的に優先度を最大にしておく
					}
				}

				this.m_timer = 0.0f;
				m_step        = Step.WAIT_FINISH;
				break;
			case Step.DRAW_LOSE_WAIT_LOGO:
				// 引き分け、負けのロゴ表示時間待ち
				if(this.m_base_auth != null)
				{
					// A draw or loss waits on the base player's own time rather than m_timer; if
					// the player is null the step moves on at once.
					if(this.m_base_auth.currentTime < LOGO_DEMO_TIME) { break; }
				}

				this.m_timer = 0.0f;
				m_step        = Step.WAIT_FINISH;

				break;
			case Step.WAIT_FINISH:
				// 終了時間待ち
				if( m_timer < END_WAIT_TIME )
				{
					break;
				}

				this.m_timer = 0.0f;
				m_step        = Step.FINISH;

				break;
			case Step.FINISH:
				// Stays in this step and sets the flag on every later frame until the caller stops
				// calling OnUpdate.
				m_is_finish = true;
				break;
			}

		}

		public void OnExit()
		{
			SkipManager.SkipEnd();

			CountSeStop();

			// SEを止める
			SoundManager.stopAllSE( false );

			// mute解除
			SoundManager.endMuteSceneBGM();

			// 作った演出を破棄しておく
			if(m_base_auth != null)
			{
				// Each player is disposed and then set to null, so calling OnExit a second time
				// skips the disposal.
				m_base_auth.Dispose();
				m_base_auth = null;
			}
			
			if(m_completed_auth != null)
			{
				m_completed_auth.Dispose();
				m_completed_auth = null;
			}
		}


		public void OnGUI()
		{
		}


		private void CountSeStart()
		{
			// A new looping sound is requested only if the stored id is not playing, so loops do
			// not stack.
			if(!SoundManager.isPlayingSE(this.countSEID))
			{
				this.countSEID = SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_SCORE_COUNT, 
															  SoundManager.SourceCategory.SE_2D, true, 0.0f);
			}
		}

		private void CountSeStop()
		{
			// Setting the id to zero lets both the end of WIN_COUNTUP and OnExit call this without
			// harm.
			if(this.countSEID != 0) { SoundManager.stopSE(this.countSEID); this.countSEID = 0; }
		}
#endregion
	}
}
