/*
 * Runs the double-up bonus round of a slot screen as a state machine that Update advances once per
 * frame according to SubMode. OnEntry either rebuilds the round from a server recovery record or
 * starts fresh, then Update offers double-up or collect. After a bet it polls for the dealer reel,
 * spins and stops it, lets the player pick one of three player reels, polls for the outcome and
 * plays a win, lose, draw or jackpot demo coroutine. Each demo ends in decideNextSequence, which
 * either loops back to INIT_SELECT or hands over to another sequence through m_next_seq.
 * m_general_status carries player status, the latest double-up result and the next sequence
 * between these steps. Coroutine handles are kept so Dispose can stop whatever is still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using DraveBex;
using AEWidget;
using AEWidget.Footage;
using Casino;
using BribeVex;
using AEU = DraveBex;

namespace CasinoDisp.Slot
{
	public class TTS_DoubleUp : SlotSubSequenceBase
	{
        #region constant defines

        /// <summary>
        /// Seconds to pause on a plain lose (WaitForSeconds) and the countdown used by waitTimeTask
        /// for a plain draw.
        /// </summary>
        private readonly float LOSE_WAIT_TIME = 1.0f;
		
		#endregion // constant defines		
		
		#region private member variables		

		/// <summary>
		/// Created in OnEntry and set to null in Dispose, which is why Update and the double-up
		/// button callback check it for null.
		/// </summary>
		private MainCompo1on3 m_main_compo;

		private SubMode _subMode;
		/// <summary>
		/// Every state change goes through this property, and the switch in Update reads it each
		/// frame.
		/// </summary>
		private SubMode m_sub_mode
		{
			set{_subMode = value;}
			get{return _subMode;}
		}
		
		/// <summary>
		/// Amount currently at stake. It starts as the main mode's AfterWinNum, is sent as the bet
		/// on double-up, is replaced by the server's win after each player result, and becomes
		/// PlayerStatus.WinNum on collect or jackpot.
		/// </summary>
		private int m_correctable_win;
		/// <summary>
		/// Starts at 0 on a fresh entry, so the first INIT_SELECT shows 1. Recovery sets it from
		/// the server's try number instead.
		/// </summary>
		private int m_try_count;		
		private int m_original_win;
		/// <summary>
		/// Zero until the first dealer result arrives, then equal to the amount that was bet.
		/// </summary>
		private int m_doubleup_wager;		
		/// <summary>
		/// Doubled stake shown as the next target, e.g. a win of 50 gives 100. It is still 0 when
		/// createInitialResult reads it in OnEntry.
		/// </summary>
		private int m_next_win_num;
        /// <summary>
        /// Reel the player picked, kept so WaitPlayerResult stops the matching player reel.
        /// </summary>
        private SpinResult_DoubleUp.ReelSelection m_selection = SpinResult_DoubleUp.ReelSelection.None;

		/// <summary>
		/// Set by the skip touch mask that JUDGE creates; the demo loops poll it to end early.
		/// </summary>
		private bool m_is_skip_demo;

		private TTS_GeneralStatus m_general_status;
		/// <summary>
		/// Replaced each time a request is sent (bet, selection, collect), so the timeout always
		/// counts from the latest send.
		/// </summary>
		private CasinoAPI.CheckTimeout checkTimeout;

		/// <summary>
		/// Non-null while WaitPlayerResult runs. This keeps Update from starting a second copy
		/// while it keeps seeing the same result.
		/// </summary>
		private Coroutine m_result_task;
        private Coroutine m_blink_try_num_task;
		private Coroutine m_receive_collect_task;
		/// <summary>
		/// Held as an IEnumerator so the same object can be passed to both StartCoroutine and
		/// StopCoroutine. Each demo clears it when it finishes.
		/// </summary>
		private IEnumerator m_demo_task;	
		
		#endregion // private member variables	
		
		#region constructor
		
		public TTS_DoubleUp(SlotDispBase in_parent, TTS_GeneralStatus in_general_status) : base(in_parent)
		{
			m_general_status = in_general_status;	
		}
		
		#endregion // constructor
		
		#region public override functions
		
    	/// <summary>
    	/// The dummy double-up result is stored before MainCompo1on3 is built, so the status it
    	/// receives already holds one. Recovery is tried first, and defaultSetup runs only when no
    	/// recovery record exists.
    	/// </summary>
    	public override void OnEntry()
		{
			// Pushed doubleup bonus, dispose 
			m_parent.CommonDisp.DisposeTitle();
			m_parent.CommonDisp.CreateTitle( "BOUNS_DOUBLE" );			
			
			// create dummy result for entry slot
			m_general_status.LatestResult_DoubleUp = createInitialResult();
			m_main_compo = new MainCompo1on3(m_parent.BaseAuth, m_general_status);
			
			if(!setupForRecovery())
			{
				defaultSetup();
			}	
		}
		
		/// <summary>
		/// Fresh start: shows the original win, a zero wager and double the main-mode win as the
		/// next target, then sets INIT_SELECT so the first Update builds the buttons.
		/// </summary>
		private void defaultSetup()
		{
			m_general_status.BonusPlateOddsMultiplier = 0;			
			m_original_win = m_general_status.PlayerStatus.WinNum;
			changeOriginaWinNumText(m_original_win.ToString());
			m_doubleup_wager = 0;
			changeDoubleUpWagerNumText(m_doubleup_wager.ToString());
			m_correctable_win = m_general_status.LatestResult_MainMode.AfterWinNum;
			m_next_win_num = m_correctable_win * 2;
			changeNextWinToTryNumText(m_next_win_num.ToString());
			
			// Also pushes the stake to the parent's win display so it matches the double-up panel.
			m_parent.SetWinNum(m_correctable_win);
			
			SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_SE_DOUBLEUP_START, SoundManager.SourceCategory.SE_2D);
			
			m_sub_mode = SubMode.INIT_SELECT;
		}
		
		/// <summary>
		/// A non-null recovery record returns true whatever its mode, so defaultSetup is skipped.
		/// Mode 3 resumes after the dealer reel and mode 4 after the player result; in both cases
		/// fundage, level and session data are refreshed from the rebuilt PlayerStatus.
		/// </summary>
		private bool setupForRecovery()
		{
			var casino = GlobalSceneManager.GetCasinoAPI();
			var recovery_mode = casino.GetSpRecoveryMode();
			if(recovery_mode != null)
			{
				if(recovery_mode.mode == 3)
				{
					CasinoAPI.spDoubleUpDealer dealer_result = casino.GetSpDoubleUpDealer();
					createGameResult_Dealer(dealer_result);
					recoverToDealerResult(m_general_status.LatestResult_DoubleUp);
				}
                else if (recovery_mode.mode == 4)
				{
					CasinoAPI.spDoubleUpResult player_result = casino.GetSpDoubleUpResult();
					createGameResult_DealerPlayer(player_result);
					recoverToPlayerResult(m_general_status.LatestResult_DoubleUp);
				}

				m_parent.CommonDisp.OverwriteFundage(m_general_status.PlayerStatus.CurrentFundage);
				m_parent.CommonDisp.AvatarPlate.CasinoLevel = m_general_status.PlayerStatus.CasinoLevel;
				m_parent.ExecSessionDataUpdateAction(m_general_status.PlayerStatus);

				m_parent.SetupUntouchableAutoSpinButton(false);                

				// recovery succeeded, so current RecoveryMode remove from Sphingo side.
				casino.DeleteSpRecoveryMode();	
				
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Resumes with the dealer reel already stopped: the dealer reel is snapped to its stop,
		/// the player reels start spinning and the select buttons wait for a touch.
		/// </summary>
		private void recoverToDealerResult(SpinResult_DoubleUp in_result)
		{
			recoverCommonDisp(in_result);
			
			m_try_count = in_result.NextTryNum;
			changeTryCountText(m_try_count.ToString());
			
			// Index 0 is the dealer reel, because createGameResult_Dealer puts the dealer entry
			// first.
			m_main_compo.ReelUnit.ReelList[0].AdjustRotation(in_result.ReelList[0].StopIndex);
			m_main_compo.ReelUnit.RequestStart_DoubleUpPlayers();
			SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_BGM_REEL_SPINNING, SoundManager.SourceCategory.BGM, 0.5f);

			m_parent.ReplaceMainMessage(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_SLOT.CompList.TEXT_SELECT_A_REEL, DraveBex.AEScreens.User), AEU.WrapMode.Loop);
			createPlayerSelectButtons();
			
			m_sub_mode = SubMode.WAIT_TOUCH;
		}
		
		/// <summary>
		/// Resumes with the outcome already known and goes straight to JUDGE so the next Update
		/// plays the demo.
		/// </summary>
		private void recoverToPlayerResult(SpinResult_DoubleUp in_result)
		{
			recoverCommonDisp(in_result);
			
			// The count is one below the server's try number and never drops below 1: a try number
			// of 3 shows 2, and 1 shows 1 rather than 0.
			m_try_count = in_result.NextTryNum - 1;
			if(m_try_count < 1){
				m_try_count = 1;
			}
			changeTryCountText(m_try_count.ToString());
			
			// Indexes 0 to 3 are the dealer reel followed by the three player reels that
			// createGameResult_Player appends.
			m_main_compo.ReelUnit.ReelList[0].AdjustRotation(in_result.ReelList[0].StopIndex);
			m_main_compo.ReelUnit.ReelList[1].AdjustRotation(in_result.ReelList[1].StopIndex);
            m_main_compo.ReelUnit.ReelList[2].AdjustRotation(in_result.ReelList[2].StopIndex);
            m_main_compo.ReelUnit.ReelList[3].AdjustRotation(in_result.ReelList[3].StopIndex);
            SetPlayerSelectionPlate(in_result.SelectedPlayerID);
			
			m_sub_mode = SubMode.JUDGE;			
		}
		
		/// <summary>
		/// Copies stake, wager, original win and next win from the recovered result into the fields
		/// and text layers, and syncs the bonus plate to the wager.
		/// </summary>
		private void recoverCommonDisp(SpinResult_DoubleUp in_result)
		{
			// make gold text. gold = win + bonus win		
			m_correctable_win = in_result.AfterWinNum;
			m_parent.SetWinNum(m_correctable_win);			
			
			// make moritwo
			m_doubleup_wager = in_result.DoubleUpWager;
			changeDoubleUpWagerNumText(m_doubleup_wager.ToString());
			
			// update BonusPlateOddsMultiplier
			m_general_status.BonusPlateOddsMultiplier = m_doubleup_wager;
			m_main_compo.UpdateBonusPlateNumbers(m_general_status);
			
			m_original_win = in_result.OriginalWin;
			changeOriginaWinNumText(m_original_win.ToString());

			m_next_win_num = in_result.NextWin;
			changeNextWinToTryNumText(m_next_win_num.ToString());
			
			// make dummy result for judge jingle
			SpinResult3x3 dummy_joker_result = Functions.CreateDefaultReelResult(m_general_status.Config.Reel.GetReelSymbolList_MainMode());
			m_general_status.LatestResult_MainMode = new SpinResult_MainMode(dummy_joker_result, SlotDefines.JokerResult.NONE, m_general_status.PlayerStatus.CurrentFundage, m_general_status.PlayerStatus.WinNum, false, 0);
		}
		
		/// <summary>
		/// This and the other text helpers look up a layer by name and do nothing if it is not
		/// found.
		/// </summary>
		private void changeOriginaWinNumText(string in_text)
		{
			var fontFootage =  m_parent.BaseAuth.FindTextLayer("GAME_RESULT01__TEXT");
			if( fontFootage != null)
			{
				fontFootage.Text = in_text;
			}
		}
		
		private void changeDoubleUpWagerNumText(string in_text)
		{
			var fontFootage =  m_parent.BaseAuth.FindTextLayer("GAME_RESULT02__TEXT");
			if( fontFootage != null)
			{
				fontFootage.Text = in_text;
			}			
		}
		
		private FontFootage getNextWinToTryNumTextFootage()
		{
		    return m_parent.BaseAuth.FindTextLayer("GAME_RESULT03__TEXT");	
		}
		
		private void changeNextWinToTryNumText(string in_text)
		{
			var fontFootage = getNextWinToTryNumTextFootage();
			if( fontFootage != null)
			{				
				fontFootage.Text = in_text;		  
			}					
		}
		
		/// <summary>
		/// Toggling videoActive hides or shows the layer without changing its text; the blink
		/// coroutine relies on this.
		/// </summary>
		private void setNextWinToTryNumTextVisibleFlag(bool in_flag)
		{
		    var fontFootage = getNextWinToTryNumTextFootage();
			if( fontFootage != null)
			{				
				fontFootage.Layer.videoActive = in_flag;		  
			}							
		}
		
		private FontFootage getTryCountTextFootage()
		{
		    return m_parent.BaseAuth.FindTextLayer("NEXT_WIN_TO_TRY__TEXT");	
		}
		
		private void changeTryCountText(string in_text)
		{			
			var fontFootage = getTryCountTextFootage();
			if( fontFootage != null)
			{				
				fontFootage.Text = in_text;		  
			}					
		}
		
		private void setTryCountTextVisibleFlag(bool in_flag)
		{
			var fontFootage = getTryCountTextFootage();
			if( fontFootage != null)
			{				
				fontFootage.Layer.videoActive = in_flag;		  
			}							
		}
		
		/// <summary>
		/// Any running blink is stopped first, so at most one blink coroutine exists.
		/// </summary>
		private void startBlinkTryNumTask()
		{
		    stopBlinkTryNumTask();
		    m_blink_try_num_task = CoroutineBeh.StartCoroutine(blinkTryNumTask());
		}
		
		/// <summary>
		/// Both texts are forced visible, so stopping mid-blink never leaves them hidden.
		/// </summary>
		private void stopBlinkTryNumTask()
		{
		    if(m_blink_try_num_task != null)
			{
                CoroutineBeh.StopCoroutine(m_blink_try_num_task);
				m_blink_try_num_task = null;				
				
			}
			setNextWinToTryNumTextVisibleFlag(true);
            setTryCountTextVisibleFlag(true);
		}
		
		/// <summary>
		/// Loops until stopped: visible for 0.5 s, then hidden for 0.5 s, a 1 s cycle that begins
		/// with a visible phase.
		/// </summary>
		private IEnumerator blinkTryNumTask()
		{	
 			const float half_freq = 0.5f;
			while(true)
			{
			    yield return new WaitForSeconds(half_freq);

    		    setNextWinToTryNumTextVisibleFlag(false);
                setTryCountTextVisibleFlag(false);

                yield return new WaitForSeconds(half_freq);

                setNextWinToTryNumTextVisibleFlag(true);
                setTryCountTextVisibleFlag(true);				
			}
		}

    	/// <summary>
    	/// Handles one state step per frame, then always lets the composition update.
    	/// </summary>
    	public override void Update()
		{
			switch(m_sub_mode)
			{
				// Runs once per round. It shows the doubled stake, counts the try, starts
				// blinking, then either collects at once under auto-spin or offers the double-up
				// and collect buttons.
				case SubMode.INIT_SELECT:
				    
					// Only the text is doubled here, e.g. a stake of 100 shows 200; m_next_win_num
					// keeps its old value.
					changeNextWinToTryNumText((m_correctable_win*2).ToString());
					m_try_count++;		
					changeTryCountText((m_try_count).ToString());
					
					startBlinkTryNumTask();
					
					m_parent.SetWinNum(m_correctable_win);
					
					if(m_parent.IsAutoSpin)
					{
						onCollectButtonPushed();
					}
					else
					{
						setupBetButtons();
					}		
											
					m_parent.ReplaceMainMessage(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_SLOT.CompList.TEXT_DOUBLE_UP, DraveBex.AEScreens.User), AEU.WrapMode.Loop);
					m_main_compo.ReelUnit.RequestReadyForSpin();
					// Removes the skip mask that JUDGE created for the previous round's demo.
					Casino.Functions.DisposeSkipTouchMask();

					// WAIT_SELECT does nothing per frame. Only the double-up button (to
					// WAIT_DEALER_RESULT) or collect (to the next sequence) moves things on.
					m_sub_mode = SubMode.WAIT_SELECT;
					break;
					
				case SubMode.WAIT_SELECT:
					break;
									
				// Entered from the double-up button. The server is polled every frame until the
				// dealer result arrives.
				case SubMode.WAIT_DEALER_RESULT:                    
                    m_parent.DisposeCollectButton();
                    m_parent.DisposeDoubleUpButton();

					if( checkTimeout.IsTimeout() )
					{
						m_parent.ExecTimeoutAction();
					}
					
					var casino = GlobalSceneManager.GetCasinoAPI();
					var dealerResult = casino.GetSpDoubleUpDealer();
					// The stake just bet becomes the wager and the bonus plate multiplier before
					// the reel spins toward the dealer's stop index.
					if(dealerResult != null){
						m_parent.CancelDispBusyAuth();
							
						// make moritwo.
						m_doubleup_wager = m_correctable_win;
						changeDoubleUpWagerNumText(m_doubleup_wager.ToString());
						
						// update BonusPlateOddsMultiplier
						m_general_status.BonusPlateOddsMultiplier = m_correctable_win;
						m_main_compo.UpdateBonusPlateNumbers(m_general_status);
							
						m_main_compo.ReelUnit.RequestStart();
						SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_BGM_REEL_SPINNING, SoundManager.SourceCategory.BGM, 0.5f);
						m_parent.ReplaceMainMessage(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_SLOT.CompList.TEXT_GOOD_LUCK, DraveBex.AEScreens.User), AEU.WrapMode.ClampForever);
							
						// Captured before createGameResult_Dealer replaces PlayerStatus, so the
						// level-up check and fundage effect compare the old values with the new
						// ones.
						Defines.CasinoPlayerStatus before_fundage = m_general_status.PlayerStatus;
						createGameResult_Dealer(dealerResult);
						m_main_compo.ReelUnit.RequestStop_DoubleUpDealer(m_general_status.LatestResult_DoubleUp.ReelList[0].StopIndex);
						if(before_fundage.CasinoLevel != m_general_status.PlayerStatus.CasinoLevel)
						{
							m_parent.CommonDisp.RequestLevelUpDemo(m_general_status.PlayerStatus.CasinoLevel);
						}
						m_parent.CommonDisp.UpdateAndRequestFundageEffect(before_fundage.CurrentFundage, m_general_status.PlayerStatus.CurrentFundage);

						m_parent.ExecSessionDataUpdateAction(m_general_status.PlayerStatus);
						
						m_sub_mode = SubMode.WAIT_DEALER_STOP;
					}
					
					break;
				
				// Waits for the dealer reel animation, then offers the three player reels for
				// selection.
				case SubMode.WAIT_DEALER_STOP:
					if(m_main_compo.ReelUnit.IsDoubleUpDealerReelStopped())
					{
						m_parent.ReplaceMainMessage(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_SLOT.CompList.TEXT_SELECT_A_REEL, DraveBex.AEScreens.User), AEU.WrapMode.Loop);		
						m_parent.CommonDisp.StopFundageLitEffect();
						createPlayerSelectButtons();
						m_sub_mode = SubMode.WAIT_TOUCH;
					}
					break;
					
				// Left only by the selection callback built in createPlayerSelectButtons.
				case SubMode.WAIT_TOUCH:
					break;
					
				case SubMode.WAIT_PLAYER_RESULT:
					
					if( checkTimeout.IsTimeout() )
					{
						m_parent.ExecTimeoutAction();
					}
					
					var casino_p1 = GlobalSceneManager.GetCasinoAPI();
					var player_result = casino_p1.GetSpDoubleUpResult();
					if(player_result != null)
					{
						// The result stays available on later frames while WaitPlayerResult is
						// waiting, so the null check prevents a second coroutine.
						if( m_result_task == null )
						{
							m_result_task = CoroutineBeh.StartCoroutine( WaitPlayerResult(player_result) );
						}
					}					
					break;
					
				case SubMode.WAIT_PLAYER_STOP:
				
					// Stopping the BGM ends the reel-spinning loop started with the spin.
					if(m_main_compo.ReelUnit.IsDoubleUpPlayerReelStopped())
					{						
                        SoundManager.stopBGM();				
                        m_parent.CommonDisp.StopFundageLitEffect();
						m_sub_mode = SubMode.JUDGE;
					}					
					break;
					
				// Picks a demo from VsDealerResult. Jackpot takes priority over bonus, and bonus
				// over the plain outcome. An UNKNOWN result picks no demo, so the state stays
				// JUDGE and is checked again next frame.
				case SubMode.JUDGE:	
				    
					m_demo_task = null;
					switch(m_general_status.LatestResult_DoubleUp.VsDealerResult)
					{
						case SlotDefines.VsResult.DRAW:
						    
							if(m_general_status.LatestResult_DoubleUp.IsJackpot)
							{
								m_demo_task = jackpotDemoTask();
							}
							else if(m_general_status.LatestResult_DoubleUp.BonusID == SlotDefines.DoubleUpBonusID.NONE)
							{
								m_demo_task = drawDemoTask();
							}
							else
							{
								m_demo_task = drawWithBonusDemoTask();
							}
							break;

						case SlotDefines.VsResult.WIN:
						
							if(m_general_status.LatestResult_DoubleUp.IsJackpot)
							{
								m_demo_task = jackpotDemoTask();
							}
							else
							if(m_general_status.LatestResult_DoubleUp.BonusID == SlotDefines.DoubleUpBonusID.NONE)
							{
								m_demo_task = winDemoTask();
							}
							else
							{
								m_demo_task = winWithBonusDemoTask();
							}
							break;
							
						case SlotDefines.VsResult.LOSE:
						
							if(m_general_status.LatestResult_DoubleUp.IsJackpot)
							{
								m_demo_task = jackpotDemoTask();
							}
							else 
							if(m_general_status.LatestResult_DoubleUp.BonusID == SlotDefines.DoubleUpBonusID.NONE)
							{
								// loseWinはWinNumを0にして表示する.
								Defines.CasinoPlayerStatus c_fun = m_general_status.PlayerStatus;
								m_general_status.PlayerStatus = new Defines.CasinoPlayerStatus(c_fun.CurrentFundage, c_fun.CasinoLevel, m_correctable_win);	
								m_demo_task = loseDemoTask();
							}
							else
							{
								m_demo_task = loseWithBonusDemoTask();
							}
							break;
					}
					
					// A touch on the mask only sets m_is_skip_demo, and each demo polls it.
					// WAIT_DEMO lasts until the demo calls decideNextSequence.
					if(m_demo_task != null)
					{
						m_is_skip_demo = false;
						Casino.Functions.CreateSkipTouchMask(() => {
							m_is_skip_demo = true;
						});
						CoroutineBeh.StartCoroutine(m_demo_task);
						m_sub_mode = SubMode.WAIT_DEMO;
					}
					break;
					
				case SubMode.WAIT_DEMO:
				    break;
			}
			
			if(m_main_compo != null)
			{
				m_main_compo.Update();
			}
		}

    	/// <summary>
    	/// Tears down everything the round may have started: skip mask, blink (which also restores
    	/// text visibility), any running coroutines, sound, effects, the reel, the composition and
    	/// the buttons.
    	/// </summary>
    	public override void Dispose()
		{
			Casino.Functions.DisposeSkipTouchMask();
			
			stopBlinkTryNumTask();

			if(m_demo_task != null)
			{
				CoroutineBeh.StopCoroutine(m_demo_task);
				m_demo_task = null;
			}
			if(m_receive_collect_task != null)
			{
				CoroutineBeh.StopCoroutine(m_receive_collect_task);
				m_receive_collect_task = null;
			}
			if(m_result_task != null)
			{
				CoroutineBeh.StopCoroutine(m_result_task);
				m_result_task = null;
			}

			SoundManager.stopBGM();
			
			m_parent.CommonDisp.StopFundageLitEffect();			
			Casino.Functions.StopWinJingle();
			
			m_general_status.Reel.TurnOff();
			
			if(m_main_compo != null)
			{
				m_main_compo.Dispose();
				m_main_compo = null;				
			}
				
            m_parent.DisposeCollectButton();
			m_parent.DisposeDoubleUpButton();

            DraveBex.AEFunctions.SetVisibleLayerSwitch(m_parent.BaseAuth.composition, "GAME_RESULT_WIN", false);
		}

		#endregion // public override functions	

		#region private api functions

		/// <summary>
		/// Gives the reels random resting positions before any server result: dealer reel first,
		/// then each player reel in list order. Unity's integer Random.Range excludes its maximum,
		/// so every index is inside the symbol list.
		/// </summary>
		private SpinResult_DoubleUp createInitialResult()                
        {
            List<ReelResult> results = new List<ReelResult>();
            
            var dealerReelInfo = m_general_status.Reel.DoubleUpDealerReel.ReelInfo;
            int first_r = UnityEngine.Random.Range(0, dealerReelInfo.SymbolList.Count);
            results.Add(new ReelResult(first_r, dealerReelInfo.SymbolList[first_r], false));
            
            var player_reel_combined = m_general_status.Reel.DoubleUpPlayerReelList.Select((reel, i) => new { reel, i });
            foreach (var player_reel in player_reel_combined)
            {
                int r = UnityEngine.Random.Range(0, player_reel.reel.ReelInfo.SymbolList.Count);
                results.Add(new ReelResult(r, player_reel.reel.ReelInfo.SymbolList[r], false));
            }

            return new SpinResult_DoubleUp(results,
                                           m_general_status.PlayerStatus.CurrentFundage,
                                           m_general_status.PlayerStatus.WinNum,
                                           SlotDefines.VsResult.UNKNOWN,
                                           SlotDefines.DoubleUpBonusID.NONE,
                                           0,
                                           m_next_win_num,
                                           1,
                                           0,
                                           0,
                                           SpinResult_DoubleUp.ReelSelection.None,
                                           false);
        }
		
		/// <summary>
		/// Existing buttons are disposed first so repeated rounds never stack duplicates.
		/// </summary>
		private void setupBetButtons()
		{			
			m_parent.DisposeCollectButton();
			m_parent.DisposeDoubleUpButton();
			
			m_parent.CreateSlotDoubleUpButton(m_correctable_win, () => {				
					// Presses are ignored until the reel unit reports it is ready to start, so an
					// early tap does nothing.
					if(m_main_compo != null && m_main_compo.ReelUnit.IsReadyForStart())
					{
                        DraveBex.AEFunctions.SetVisibleLayerSwitch(m_main_compo.ReelUnit.BaseAuth.composition, "PLAYER01", false);
                        DraveBex.AEFunctions.SetVisibleLayerSwitch(m_main_compo.ReelUnit.BaseAuth.composition, "PLAYER02", false);
                        DraveBex.AEFunctions.SetVisibleLayerSwitch(m_main_compo.ReelUnit.BaseAuth.composition, "PLAYER03", false);
					    
						stopBlinkTryNumTask();
							
						CasinoAPI casino = GlobalSceneManager.GetCasinoAPI();
						// The whole current stake is bet. The busy state reserved here is
						// cancelled when the dealer result arrives.
						casino.sendActionBet(m_correctable_win);
						checkTimeout = new CasinoAPI.CheckTimeout();		
							
						m_parent.ReserveDispBusyAuth();
							
						Casino.Functions.StopWinJingle();
						SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_SE_DOUBLEUP_PUSH, SoundManager.SourceCategory.SE_2D);	
					    m_sub_mode = SubMode.WAIT_DEALER_RESULT;
					}
				});
			
			m_parent.CreateSlotCollectButton(m_correctable_win, () => {            
				onCollectButtonPushed();
			});
		}

		/// <summary>
		/// Both buttons are removed before the request is sent, so collect cannot be pressed twice.
		/// </summary>
		private void onCollectButtonPushed()
		{
			m_parent.DisposeCollectButton();
			m_parent.DisposeDoubleUpButton();
			
			m_receive_collect_task = CoroutineBeh.StartCoroutine( receiveCollectTask() ); 
		}
		
		/// <summary>
		/// Polls once per frame until a collect result arrives; only its arrival matters, not its
		/// contents. On timeout the parent's timeout action runs and the coroutine ends without
		/// choosing a next sequence.
		/// </summary>
		private IEnumerator receiveCollectTask()
		{
            CasinoAPI casino = GlobalSceneManager.GetCasinoAPI();
            casino.sendCollectWin();
            checkTimeout = new CasinoAPI.CheckTimeout();

            m_parent.ReserveDispBusyAuth();

            while (true)
            {
                CasinoAPI.spCollectResult result = casino.GetSpCollectResult();
                if (result != null)
                {
                    break;
                }
                if (checkTimeout.IsTimeout())
                {
                    m_parent.ExecTimeoutAction();
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }
			
			m_parent.CancelDispBusyAuth();
			
		    Casino.Functions.StopWinJingle();
            stopBlinkTryNumTask();
			
			var old_player_status = m_general_status.PlayerStatus;
			// PlayerStatus keeps fundage and level but takes the stake as its win, which the
			// collect sequence then receives.
			m_general_status.PlayerStatus = new Defines.CasinoPlayerStatus(old_player_status.CurrentFundage, old_player_status.CasinoLevel, m_correctable_win);

			// collect
			m_next_seq = new TTS_Collect1on3(m_parent, m_general_status);
			m_receive_collect_task = null;
		}

		/// <summary>
		/// inner_func ignores presses outside WAIT_TOUCH and the None selection. Otherwise it shows
		/// the chosen plate, sends the matching reel id and waits for the result; the outer
		/// callback disposes the buttons before forwarding the press.
		/// </summary>
		private void createPlayerSelectButtons()
		{
			Action<SpinResult_DoubleUp.ReelSelection> inner_func = (selection) => {
				if(m_sub_mode != SubMode.WAIT_TOUCH){
					return;
				}
				if(selection == SpinResult_DoubleUp.ReelSelection.None){
					return;
				}
				
				foreach(LoopPushMarkerButton button in m_parent.PlayerSelectButtons)
				{
					button.IsTouchable = false;
				}

				SetPlayerSelectionPlate(selection);   
				
				m_parent.ReplaceMainMessage(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_SLOT.CompList.TEXT_GOOD_LUCK, DraveBex.AEScreens.User), AEU.WrapMode.ClampForever);
				
				m_selection = selection;
				
				CasinoAPI casino = GlobalSceneManager.GetCasinoAPI();	
				int header = SpinResult_DoubleUp.ReelSelectionToPlayerReelID(m_selection);
				casino.sendSelectDoubleUP(header);
				checkTimeout = new CasinoAPI.CheckTimeout();
				m_parent.ReserveDispBusyAuth();
				m_sub_mode = SubMode.WAIT_PLAYER_RESULT;
			};
			
			m_parent.CreatePlayerSelectButtons((selection) => {
				m_parent.DisposePlayerSelectButtons();
				inner_func(selection);
			});
				
            // Expects at least three buttons and three reel frames. Each button first takes its
            // height from the safe-area bottom-right layout and records that world y. It is then
            // parented to its reel frame and given back that y, so x follows the reel and y
            // follows the screen layout.
            for(int i = 0; i < 3; i++)
            {
                LoopPushMarkerButton button = m_parent.PlayerSelectButtons[i];
				DraveBex.AEFunctions.ConnectToLayoutPivot(button.gameObject, DraveBex.AEScreens.User, DraveBex.LayoutBase.BOTTOM_RIGHT, DraveBex.LayoutMode.SAFE_AREA);
				button.transform.localPosition = new Vector3(0, button.aeItem.contentSize.y * 0.5f, 0);
				float yPos = button.transform.position.y;
                DraveBex.AEPlayer player = m_main_compo.PlayerReelWaku[i];
                UnityEngine.Component component = player;
                button.transform.parent = component.transform;
				button.transform.localPosition = Vector3.zero;
				button.transform.localScale = Vector3.one;
				Vector3 pos = button.transform.position;
				button.transform.position = new Vector3(pos.x, yPos, pos.z);
			}
		}
		
		/// <summary>
		/// Only the plate matching the selection is shown; None hides all three.
		/// </summary>
		private void SetPlayerSelectionPlate(SpinResult_DoubleUp.ReelSelection selection)
		{
            AE.IComposition composition = m_main_compo.ReelUnit.BaseAuth.composition;

            DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "PLAYER01", (selection == SpinResult_DoubleUp.ReelSelection.Player1));
			DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "PLAYER02", (selection == SpinResult_DoubleUp.ReelSelection.Player2));
			DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "PLAYER03", (selection == SpinResult_DoubleUp.ReelSelection.Player3));			
		}
		
		/// <summary>
		/// NextNextSequence is written by createGameResult_Player. DOUBLE_UP reuses this object for
		/// another round, COLLECT_DOUBLE_UP and ATTRACT_DOUBLE_UP hand over through m_next_seq, and
		/// any other value changes nothing, leaving the state at WAIT_DEMO.
		/// </summary>
		private void decideNextSequence()
		{
			switch(m_general_status.NextNextSequence)
			{
				case TTS_GeneralStatus.SlotSequence.DOUBLE_UP:
					m_sub_mode = SubMode.INIT_SELECT;
					break;
				case TTS_GeneralStatus.SlotSequence.COLLECT_DOUBLE_UP:
					m_next_seq = new TTS_Collect1on3(m_parent, m_general_status);
					break;
				case TTS_GeneralStatus.SlotSequence.ATTRACT_DOUBLE_UP:
					m_next_seq = new TTS_Attract(m_parent, m_general_status);
					break;
			}	
		}
		
		/// <summary>
		/// Counts down LOSE_WAIT_TIME by frame delta and ends early on skip. The do-while always
		/// waits at least one frame.
		/// </summary>
		private IEnumerator waitTimeTask(float in_time)
		{
			float time = LOSE_WAIT_TIME;
			
			do
			{
				yield return new WaitForEndOfFrame();
				time -= Time.deltaTime;
			}
			while(!m_is_skip_demo && time > 0);
		}

		/// <summary>
		/// Plain draw: shows the push message, pauses up to LOSE_WAIT_TIME and then moves on.
		/// </summary>
		private IEnumerator drawDemoTask()
		{
			m_parent.ReplaceMainMessage(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_SLOT.CompList.TEXT_PUSH, DraveBex.AEScreens.User), AEU.WrapMode.Loop);	
			yield return waitTimeTask(LOSE_WAIT_TIME);
			decideNextSequence();
			m_demo_task = null;
		}
		
		/// <summary>
		/// Plays the win jingle for the stake while the bonus plate is lit, and waits until the
		/// jingle ends or the player skips.
		/// </summary>
		private IEnumerator drawWithBonusDemoTask()
		{
			m_parent.ReplaceMainMessage(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_SLOT.CompList.TEXT_PUSH_WITH_BONUS, DraveBex.AEScreens.User), AEU.WrapMode.Loop);	
			
			Casino.Functions.RequestWinJingle(m_correctable_win, m_general_status.LatestResult_DoubleUp.IsJackpot);
			if(m_general_status.LatestResult_DoubleUp.BonusID != SlotDefines.DoubleUpBonusID.NONE)
			{
				m_main_compo.RequestBonusPlateLit(m_general_status.LatestResult_DoubleUp.BonusID);
			}			
			while( !m_is_skip_demo && Casino.Functions.IsWinJingleBusy)
			{
				yield return new WaitForEndOfFrame();			
			}			
			
			m_main_compo.ClearBonusPlateLit();	
			
			decideNextSequence();
			m_demo_task = null;
		}
		
		/// <summary>
		/// Waits one frame before starting. After the jackpot jingle the stake is written into
		/// PlayerStatus as the win, as collect does.
		/// </summary>
		private IEnumerator jackpotDemoTask()
		{
			yield return new WaitForEndOfFrame();
			
			m_parent.ReplaceMainMessage(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_SLOT.CompList.TEXT_JACKPOT, DraveBex.AEScreens.User), AEU.WrapMode.Loop);			
			
			Casino.Functions.RequestJackpotJingle();
			
			if(m_general_status.LatestResult_DoubleUp.BonusID != SlotDefines.DoubleUpBonusID.NONE)
			{
				m_main_compo.RequestBonusPlateLit(m_general_status.LatestResult_DoubleUp.BonusID);
			}			
			
			while( !m_is_skip_demo && Casino.Functions.IsWinJingleBusy )
			{
				yield return new WaitForEndOfFrame();			
			}			
			
			var old_player_status = m_general_status.PlayerStatus;
			m_general_status.PlayerStatus = new Defines.CasinoPlayerStatus(old_player_status.CurrentFundage, old_player_status.CasinoLevel, m_correctable_win);
						
			m_main_compo.ClearBonusPlateLit();
			
			decideNextSequence();
			m_demo_task = null;
		}
		
		/// <summary>
		/// Plain win: the jingle is sized by the new stake, which WaitPlayerResult already set from
		/// the server's win.
		/// </summary>
		private IEnumerator winDemoTask()
		{
			m_parent.ReplaceMainMessage(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_SLOT.CompList.TEXT_PLAYER_WINS, DraveBex.AEScreens.User), AEU.WrapMode.Loop);	

			Casino.Functions.RequestWinJingle(m_correctable_win, m_general_status.LatestResult_DoubleUp.IsJackpot);
			while( !m_is_skip_demo && Casino.Functions.IsWinJingleBusy)
			{
				yield return new WaitForEndOfFrame();			
			}			
			
			decideNextSequence();
			m_demo_task = null;
		}	
		
		private IEnumerator winWithBonusDemoTask()
		{
			m_parent.ReplaceMainMessage(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_SLOT.CompList.TEXT_WIN_WITH_BONUS, DraveBex.AEScreens.User), AEU.WrapMode.Loop);	
			
			Casino.Functions.RequestWinJingle(m_correctable_win, m_general_status.LatestResult_DoubleUp.IsJackpot);
			if(m_general_status.LatestResult_DoubleUp.BonusID != SlotDefines.DoubleUpBonusID.NONE)
			{
				m_main_compo.RequestBonusPlateLit(m_general_status.LatestResult_DoubleUp.BonusID);
			}			
			while( !m_is_skip_demo && Casino.Functions.IsWinJingleBusy)
			{
				yield return new WaitForEndOfFrame();			
			}			
			
			m_main_compo.ClearBonusPlateLit();
			
			decideNextSequence();
			m_demo_task = null;
		}
			
    	/// <summary>
    	/// Waits the full LOSE_WAIT_TIME; this demo does not read the skip flag.
    	/// </summary>
    	private IEnumerator loseDemoTask()
		{
			yield return new WaitForSeconds(LOSE_WAIT_TIME);			
			decideNextSequence();
			m_demo_task = null;
		}
		
		/// <summary>
		/// A lose that still earned a bonus shows the bonus message, lights the plate and plays the
		/// win jingle.
		/// </summary>
		private IEnumerator loseWithBonusDemoTask()
		{
			m_parent.ReplaceMainMessage(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_SLOT.CompList.TEXT_BONUS_WIN, DraveBex.AEScreens.User), AEU.WrapMode.Loop);	

			if(m_general_status.LatestResult_DoubleUp.BonusID != SlotDefines.DoubleUpBonusID.NONE)
			{
				m_main_compo.RequestBonusPlateLit(m_general_status.LatestResult_DoubleUp.BonusID);
			}
			
			Casino.Functions.RequestWinJingle(m_correctable_win, m_general_status.LatestResult_DoubleUp.IsJackpot);
			while( !m_is_skip_demo && Casino.Functions.IsWinJingleBusy)
			{
				yield return new WaitForEndOfFrame();			
			}			
			
			m_main_compo.ClearBonusPlateLit();
			
			decideNextSequence();
			m_demo_task = null;
		}
		
		#region about create spin result
		
		/// <summary>
		/// Builds a result holding only the dealer reel, at index 0, and replaces PlayerStatus with
		/// the fundage, level and win the server sent.
		/// </summary>
		private void createGameResult_Dealer(CasinoAPI.spDoubleUpDealer in_dealer_result)
		{
			List<ReelResult> result = new List<ReelResult>();	

			result.Add(new ReelResult(in_dealer_result.index, ConvertFunctions.SlotSymbolToSymbolID(in_dealer_result.symbol), false));
			
			Defines.Fundage new_fundage = new Defines.Fundage(in_dealer_result.mjchip, in_dealer_result.gold, in_dealer_result.cchip);
			m_general_status.PlayerStatus = new Defines.CasinoPlayerStatus(new_fundage, in_dealer_result.level, in_dealer_result.win);

			int accumulated_win_num = in_dealer_result.win;
			m_general_status.LatestResult_DoubleUp = new SpinResult_DoubleUp(
								result,
								m_general_status.PlayerStatus.CurrentFundage,
								accumulated_win_num,
								SlotDefines.VsResult.UNKNOWN,
								SlotDefines.DoubleUpBonusID.NONE,
								0,
								in_dealer_result.next_win,
								in_dealer_result.dup_count,
								in_dealer_result.orig_win,
								accumulated_win_num,
								SpinResult_DoubleUp.ReelSelection.None,
								false);
				
			// Chance-zone skin and ZoneLevel change only under the TimeToSpinRush rule.
			if(m_general_status.Config.Rule == MJM.Casino.SlotRule.TimeToSpinRush)
			{
			 	m_parent.changeChanceZoneSkin( in_dealer_result.chance );
				m_general_status.ZoneLevel = in_dealer_result.chance;
			}
		}
		
		/// <summary>
		/// Used only on recovery. It rebuilds the dealer entry into a placeholder result, which
		/// createGameResult_Player then extends with the player reels and replaces.
		/// </summary>
		private void createGameResult_DealerPlayer(CasinoAPI.spDoubleUpResult in_result)
		{
			List<ReelResult> result = new List<ReelResult>();
			result.Add(new ReelResult(in_result.dealer_idx, ConvertFunctions.SlotSymbolToSymbolID(in_result.dealer_sym), false));
			
			m_general_status.LatestResult_DoubleUp = new SpinResult_DoubleUp(
								result,
								m_general_status.PlayerStatus.CurrentFundage,
								m_general_status.PlayerStatus.WinNum,
								SlotDefines.VsResult.UNKNOWN,
								SlotDefines.DoubleUpBonusID.NONE,
								0,
								0,
								0,
								0,
								0,
								SpinResult_DoubleUp.ReelSelection.None,
								false);
			
			if(m_general_status.Config.Rule == MJM.Casino.SlotRule.TimeToSpinRush)
			{
			 	m_parent.changeChanceZoneSkin( in_result.chance );
				m_general_status.ZoneLevel = in_result.chance;
			}
			
			createGameResult_Player(in_result);
		}
		
		/// <summary>
		/// Copies the existing reel list, so the dealer entry stays first, and appends one entry
		/// per player stop. symbols must have at least as many entries as stop.
		/// </summary>
		private void createGameResult_Player(CasinoAPI.spDoubleUpResult in_result)
		{
			List<ReelResult> result = new List<ReelResult>(m_general_status.LatestResult_DoubleUp.ReelList);
			for(int i=0; i<in_result.stop.Count; i++){
				result.Add(new ReelResult(in_result.stop[i], ConvertFunctions.SlotSymbolToSymbolID(in_result.symbols[i]), false));
			}
			
			SlotDefines.VsResult double_up_result = SlotDefines.VsResult.UNKNOWN;
			// Any server result outside win, lose or draw stays UNKNOWN.
			switch((CasinoAPI.VsResult)in_result.result)
			{
				case CasinoAPI.VsResult.VS_RSLT_WIN:	double_up_result = SlotDefines.VsResult.WIN;	break;
				case CasinoAPI.VsResult.VS_RSLT_LOSE:	double_up_result = SlotDefines.VsResult.LOSE;	break;
				case CasinoAPI.VsResult.VS_RSLT_DRAW:	double_up_result = SlotDefines.VsResult.DRAW;	break;
			}

			
			SlotDefines.DoubleUpBonusID bonusID = ConvertFunctions.SlotComboNameToDoubleUpBonusID((CasinoAPI.SlotComboName)in_result.yaku);
			
			Defines.Fundage new_fundage = new Defines.Fundage(in_result.mjchip, in_result.gold, in_result.cchip);
			m_general_status.PlayerStatus = new Defines.CasinoPlayerStatus(new_fundage, in_result.level, in_result.win);

            // キャッチャーズ３専用：プレイヤーがｽﾛｯﾄのどれを選択したか
            var playerSelection = SpinResult_DoubleUp.ReelSelection.None;
            // 0, 1 and 2 map to Player1 to Player3; any other value gives None.
            switch (in_result.player_sel)
            {
                case 0: playerSelection = SpinResult_DoubleUp.ReelSelection.Player1; break;
                case 1: playerSelection = SpinResult_DoubleUp.ReelSelection.Player2; break;
                case 2: playerSelection = SpinResult_DoubleUp.ReelSelection.Player3; break;
            }

            m_general_status.LatestResult_DoubleUp = new SpinResult_DoubleUp(
								result,
								m_general_status.PlayerStatus.CurrentFundage,
								in_result.win,
								double_up_result,
								bonusID,
								in_result.bonus_win,
								in_result.next_win,
								in_result.dup_count,
								in_result.orig_win,
								in_result.bet,
                                playerSelection,
								in_result.jackpot);

			if(in_result.next_mode != CasinoAPI.SlotMode.DOUBLE &&
				 in_result.next_mode != CasinoAPI.SlotMode.COLLECT &&
				 in_result.next_mode != CasinoAPI.SlotMode.ATTRACT)
			{
				// ダブルアップ終了、次はスロット
			}
			
			// This is the value decideNextSequence later reads to choose the next step.
			m_general_status.NextNextSequence = ConvertFunctions.GetHeadSequence(in_result.next_mode, true);
		}

		#endregion // about create spin result		
		
		/// <summary>
		/// Waits a delay chosen from the outcome, then builds the full result and stops the chosen
		/// player reel.
		/// </summary>
		private IEnumerator WaitPlayerResult(CasinoAPI.spDoubleUpResult in_result)
		{
			float waitTime = Casino.Functions.LagAdjustmentTime((CasinoAPI.VsResult) in_result.result);
			
			yield return new WaitForSeconds( waitTime );
			
			m_parent.CancelDispBusyAuth();
					
			Defines.CasinoPlayerStatus old_status = m_general_status.PlayerStatus;		
			
			createGameResult_Player(in_result);	
			int player_reel_id = SpinResult_DoubleUp.ReelSelectionToPlayerReelID(m_selection);
			m_main_compo.ReelUnit.RequestStop_DoubleUpPlayer(m_general_status.LatestResult_DoubleUp, player_reel_id);
			
			// The state changes before m_result_task is cleared, so Update has already stopped
			// polling and cannot start a second copy.
			m_sub_mode = SubMode.WAIT_PLAYER_STOP;				
			
			// The server's win becomes the new stake, so a following INIT_SELECT offers double
			// this amount.
			m_correctable_win = in_result.win;
						
			if(old_status.CasinoLevel != m_general_status.PlayerStatus.CasinoLevel)
			{
				m_parent.CommonDisp.RequestLevelUpDemo(m_general_status.PlayerStatus.CasinoLevel);
			}
			
			m_parent.CommonDisp.UpdateAndRequestFundageEffect(old_status.CurrentFundage, m_general_status.PlayerStatus.CurrentFundage);
			
			m_parent.ExecSessionDataUpdateAction(m_general_status.PlayerStatus);

			m_result_task = null;			
		}
		
		#endregion // private api functions	

		/// <summary>
		/// Values follow the order of one round. WAIT_SELECT, WAIT_TOUCH and WAIT_DEMO do nothing
		/// per frame; only button callbacks or coroutines leave them.
		/// </summary>
		private enum SubMode
		{
			INIT_SELECT = 0,
			WAIT_SELECT = 1,
			WAIT_DEALER_RESULT = 2,
			WAIT_DEALER_STOP = 3,
			WAIT_TOUCH = 4,
			WAIT_PLAYER_RESULT = 5,
			WAIT_PLAYER_STOP = 6,
			JUDGE = 7,
			WAIT_DEMO = 8,
		}
	}
}
