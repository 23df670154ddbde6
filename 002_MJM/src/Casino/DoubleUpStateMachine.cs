/*
 * Runs the poker double-up round as a state machine: nested event classes trigger transitions,
 * nested state classes do their work in OnEntry and OnExit, and the transition table near the end
 * links them, starting from InitState. The states share the machine's general status. Each state
 * reads or replaces its player status and double-up result as server replies arrive, and the
 * states also share the score info used by the display. States that talk to the poker API send a
 * request, then poll once per frame in a coroutine, which they stop in OnExit. A recovery path
 * rebuilds the screen from a pending deal or result instead of starting fresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Event = Prj.StateMachine.Event;
using State = Prj.StateMachine.State;
using StateMachine = Prj.StateMachine;
using Prj.StateMachine;

using BribeVex;
using MJM.Casino;
using CasinoDisp;
using CasinoDisp.Card;
using CasinoDisp.Card.Poker;
using static CasinoDisp.Defines;
using Defines = CasinoSound.Defines;
using CasinoSound;
using DraveBex;

using CDPoker = CasinoDisp.Card.Poker;

using MJM.Device;
using AEU = DraveBex;
using FileSets = DraveBex.FileSets;

namespace Casino
{
	/// <summary>
	/// Implements IDisposable so that Dispose can move the machine into DisposedState.
	/// </summary>
	class DoubleUpStateMachine : StateMachine.StateMachineBase<DoubleUpStateMachine>, System.IDisposable
	{
		#region EVENTS
		/// <summary>
		/// Accepted in any state through the table's last row; Dispose sends it.
		/// </summary>
		public class DisposeEvent : StateMachine.Event.IEvent		 { }

		/// <summary>
		/// InitState fires one of these two, depending on whether the poker API reports a recovery
		/// mode.
		/// </summary>
		public class StartRecoveryEvent	: StateMachine.Event.IEvent	{}
		public class NoRecoveryEvent    : StateMachine.Event.IEvent {}

		public class CollectButtonPushedEvent : StateMachine.Event.IEvent {}
		public class DoubleUpButtonPushedEvent : StateMachine.Event.IEvent {}

		/// <summary>
		/// Carries the deal parsed by GetDealersDrawState into DealersDrawState, which reads it by
		/// casting its entry event.
		/// </summary>
		public class GetDealDoneEvent : StateMachine.Event.IEvent
		{
			public readonly DoubleUpDeal DoubleUpDeal;

			public GetDealDoneEvent(DoubleUpDeal doubleUpDeal)
			{
				DoubleUpDeal = doubleUpDeal;
			}
		}
		public class DealDoneEvent : StateMachine.Event.IEvent {}

		/// <summary>
		/// Selection is the index of the touched card in the player's hand; GetResultState reads it
		/// from its entry event and sends it to the server.
		/// </summary>
		public class GetPlayersSelectionDoneEvent : StateMachine.Event.IEvent
		{
			public readonly int Selection;

			public GetPlayersSelectionDoneEvent(int selection)
			{
				Selection = selection;
			}
		}

		public class GetResultDoneEvent	: StateMachine.Event.IEvent {}

		/// <summary>
		/// Raised by PlayersDrawState and by the result recovery task, after isWagerRemains decides
		/// whether the round goes on.
		/// </summary>
		public class WagerRemainsEvent	    : StateMachine.Event.IEvent {}
		public class WagerLostEvent			: StateMachine.Event.IEvent {}

		/// <summary>
		/// ResultDemoState picks one of these: next try for an ordinary outcome, collect for a
		/// jackpot.
		/// </summary>
		public class TurnIntoNextTryEvent		: StateMachine.Event.IEvent	{}
		public class TurnIntoCollectEvent	: StateMachine.Event.IEvent	{}

		public class GetCollectResultDoneEvent : StateMachine.Event.IEvent {}
		#endregion
	
		#region STATES
		/// <summary>
		/// Sets up the double-up screen, then either hands over to recovery or starts a normal
		/// round.
		/// </summary>
		public class InitState : StateMachine.State.IState<DoubleUpStateMachine>
		{
			public void OnEntry(Event.IEvent e, DoubleUpStateMachine machine)  
			{
				PokerGeneralStatus general_status = machine.m_general_status;
				CDPoker.PokerDispBase disp_base = general_status.DispBase;
				// The background starts with a zero double-up wager; the real wager is shown once
				// a score or result is known.
				disp_base.setupBgDispDoubleUp(
					general_status.Config,
					general_status.PlayerStatus,
					doubleUpWager: 0);

				// Any recovery mode other than None leads to RecoveryState, which rebuilds the
				// screen, and the normal setup below is skipped.
				if (PokerUtil.GetRecoveryMode() != BribeVex.CasinoAPI.PokerRecoveryMode.None)
				{
					machine.ProcessEvent(new StartRecoveryEvent());
				}
				else
				{
					MainGameResult main_game_result = general_status.MainGameResult;
					DoubleUpResult double_up_result = general_status.DoubleUpResult;

					// Coming straight from the main game, the player's cards come from its result
					// and the dealer's card is set as unknown and closed. When neither result
					// exists, no hands are set here.
					if (main_game_result != null)
					{
						// For the JokersDouble rule, the DOUBLE pack is loaded before the player's
						// hand is built and the NORMAL pack is restored before the dealer card, so
						// only the player's cards use the double pack.
						if ((PokerRule)machine.m_parent.GameRule.Rule == PokerRule.JokersDouble)
						{
							general_status.DispBase.ReloadCardPack(
								CasinoDisp.Card.CardForDisp.CardPack.DOUBLE);
						}
						
						disp_base.SetMyHand(
							main_game_result.PlayerCardInfoList.Select(x => x.Info).ToList());
						general_status.DispBase.ReloadCardPack(
							CasinoDisp.Card.CardForDisp.CardPack.NORMAL);
						disp_base.SetDealerHand(
							new CasinoDisp.Card.CardInfo(
								CasinoDisp.Card.CardDefines.Suit.Unknown,
								CasinoDisp.Card.CardDefines.Symbol.Unknown));
						disp_base.DealerHand.Close();
					}
					else if (double_up_result != null)
					{
						disp_base.SetMyHand(
							double_up_result.PlayerCardInfoList.Select(x => x.Info).ToList());
						disp_base.SetDealerHand(double_up_result.DealerHand);
					}

					SoundManager.requestSceneAddonSound(
						Defines.CASINO_SE_DOUBLEUP_START,
						SoundManager.SourceCategory.SE_2D);

					// Fired last, so SelectDoubleUpState is entered with the hands already set.
					machine.ProcessEvent(new NoRecoveryEvent());
				}				
			}

			public void OnExit(Event.IEvent e, DoubleUpStateMachine machine) {}
		}

		/// <summary>
		/// Keeps the machine in a field because its coroutines run after OnEntry returns. Display
		/// busy auth is reserved on entry and cancelled on exit, so the display stays reserved
		/// while server data is awaited.
		/// </summary>
		public class RecoveryState : StateMachine.State.IState<DoubleUpStateMachine>
		{
			DoubleUpStateMachine machine;
			Coroutine m_main_task = null;

			public void OnEntry(Event.IEvent e, DoubleUpStateMachine machine)  
			{
				this.machine = machine;
				PokerGeneralStatus general_status = this.machine.m_general_status;
				PokerDispBase disp_base = general_status.DispBase;

				disp_base.ReserveDispBusyAuth();

				disp_base.setupBgDispCommon(general_status.Config);

				// Only these two recovery modes start a task; that task fires the event that
				// leaves this state.
				switch (PokerUtil.GetRecoveryMode())
				{
				case BribeVex.CasinoAPI.PokerRecoveryMode.DoubleDeal:
					m_main_task = CoroutineBeh.StartCoroutine(doubleUpDealSetupTask());
					break;

				case BribeVex.CasinoAPI.PokerRecoveryMode.DoubleResult:
					m_main_task	= CoroutineBeh.StartCoroutine(doubleUpResultSetupTask());
					break;
				}
			}

			/// <summary>
			/// Shared by both recovery tasks. It writes the restored fundage and casino level
			/// straight to the common display, then redraws the background and result window with
			/// the given wager.
			/// </summary>
			void setupDispCommon(
				CasinoDisp.Card.Poker.PokerDispBase disp_base,
				CasinoDisp.Card.Poker.PokerGeneralStatus general_status,
				CasinoDisp.Defines.CasinoPlayerStatus player_status,
				CasinoDisp.Card.Poker.DoubleUpScoreInfo score_info,
				int doubleup_wager)
			{
				disp_base.CommonDisp.OverwriteFundage(player_status.CurrentFundage);
				disp_base.CommonDisp.AvatarPlate.CasinoLevel = player_status.CasinoLevel;

				disp_base.setupBgDispDoubleUp(
					general_status.Config,
					general_status.PlayerStatus,
					doubleup_wager);
				
				disp_base.UpdateDoubleUpResultWindow(score_info, doubleup_wager);
			}
			
			/// <summary>
			/// Restores a round whose dealer card was dealt but no card was picked yet, then goes
			/// on to SelectPlayerState. The collectable win from the restored score info is used as
			/// the wager shown.
			/// </summary>
			IEnumerator doubleUpDealSetupTask()
			{
				PokerAPI poker_api = GlobalSceneManager.GetPokerAPI();
				PokerGeneralStatus general_status = machine.m_general_status;
				PokerDispBase disp_base = general_status.DispBase;

				var checkTimeout = new BribeVex.CasinoAPI.CheckTimeout();

				PokerAPI.spPokerDoubleGameDeal sp_deal;
				// Polls once per frame until the deal arrives. On timeout the sequence shows its
				// timeout dialog while the loop keeps polling.
				while ((sp_deal = poker_api.GetSpPokerDoubleDeal()) == null)
				{
					if (checkTimeout.IsTimeout())
					{
						machine.m_sequence.CreateTimeoutDialog();
					}

					yield return new WaitForEndOfFrame();
				}

				DoubleUpDeal deal = new DoubleUpDeal(sp_deal);
                general_status.PlayerStatus = deal.PlayerStatus;
                disp_base.SetWinNum( general_status.PlayerStatus.WinNum );
                machine.m_double_up_score_info = deal.ScoreInfo;

				setupDispCommon(
					disp_base,
					general_status,
					deal.PlayerStatus,
					deal.ScoreInfo,
					deal.ScoreInfo.CollectableWin);

				machine.m_parent.UpdateMySpSessionData(deal.PlayerStatus);

				// ディーラーのカードをセット
				disp_base.SetDealerHand(deal.DealerHand);

				// The player's cards are not part of the deal, so five unknown cards are shown
				// face down for the selection state to touch.
				List<CasinoDisp.Card.CardInfo> dummy_hand = new List<CasinoDisp.Card.CardInfo>();
				for (int i = 0; i < 5; i++)
				{
					dummy_hand.Add(new CasinoDisp.Card.CardInfo(
						CasinoDisp.Card.CardDefines.Suit.Unknown,
						CasinoDisp.Card.CardDefines.Symbol.Unknown
					));
				}

				disp_base.SetMyHand(dummy_hand);

				foreach (CDPoker.PokerDispBase.PlayerCard playerCard in disp_base.PlayerHand)
				{
					playerCard.Close();
				}

				// OnRecoveryEnd runs only after the transition to SelectPlayerState has been
				// processed.
				machine.ProcessEvent(new DealDoneEvent());
				PokerUtil.OnRecoveryEnd();
                m_main_task = null;
			}

			/// <summary>
			/// Restores a round whose result was already decided. It stores the result in the
			/// general status, shows both hands with the mark on the chosen card, and then leaves
			/// the way PlayersDrawState would, to ResultDemoState or FinishState.
			/// </summary>
			IEnumerator doubleUpResultSetupTask()
			{
				PokerAPI poker_api = GlobalSceneManager.GetPokerAPI();
				PokerGeneralStatus general_status = machine.m_general_status;
				PokerDispBase disp_base = general_status.DispBase;

				var checkTimeout = new BribeVex.CasinoAPI.CheckTimeout();

				PokerAPI.spPokerDoubleGameResult sp_result;
				while ((sp_result = poker_api.GetSpPokerDoubleResult()) == null)
				{
					if (checkTimeout.IsTimeout())
					{
						machine.m_sequence.CreateTimeoutDialog();
					}

					yield return new WaitForEndOfFrame();
				}

				CasinoDisp.Card.Poker.DoubleUpResult result = 
					new CasinoDisp.Card.Poker.DoubleUpResult(sp_result);

				general_status.DoubleUpResult = result;
                general_status.PlayerStatus = result.PlayerStatus;
                machine.m_double_up_score_info = result.ScoreInfo;

				setupDispCommon(
					disp_base,
					general_status,
					result.PlayerStatus,
					result.ScoreInfo,
					result.DoubleUpWager);

				machine.m_parent.UpdateMySpSessionData(result.PlayerStatus);

				// Unlike the deal path, the win number shown here is the result's double-up wager.
				disp_base.SetWinNum(result.DoubleUpWager);

				// ディーラーのカードをセット
				disp_base.SetDealerHand(result.DealerHand);
				disp_base.SetMyHand(
					general_status.DoubleUpResult.PlayerCardInfoList.Select(x => x.Info).ToList());

				// 選択状態を示すエフェクトをセット
				disp_base.CreatePlayerCardEffect_EndTime(
					PokerDispBase.PlayerCardEffectType.PLAYER_MARK,
					result.Selection);

				if (machine.isWagerRemains(result))
				{
					machine.ProcessEvent(new WagerRemainsEvent());
				}
				else
				{
					machine.ProcessEvent(new WagerLostEvent());
				}
				
				PokerUtil.OnRecoveryEnd();
                m_main_task = null;
			}

			/// <summary>
			/// Stops a task that is still polling when the state is left early, such as by
			/// DisposeEvent, and releases the busy reservation taken in OnEntry.
			/// </summary>
			public void OnExit(Event.IEvent e, DoubleUpStateMachine machine)
			{
				if (m_main_task != null)
				{
					CoroutineBeh.StopCoroutine(m_main_task);
					m_main_task = null;
				}

				PokerGeneralStatus general_status = this.machine.m_general_status;
				PokerDispBase disp_base = general_status.DispBase;

				disp_base.CancelDispBusyAuth();
			}
		}

		/// <summary>
		/// Offers the choice between doubling and collecting. Both buttons only post events,
		/// leading to GetDealersDrawState or GetCollectResultState, and OnExit removes both buttons
		/// either way.
		/// </summary>
		public class SelectDoubleUpState : StateMachine.State.IState<DoubleUpStateMachine>
		{
			DoubleUpStateMachine machine;
			Coroutine m_main_task = null;

			public void OnEntry(Event.IEvent e, DoubleUpStateMachine machine)  
			{
				this.machine = machine;

                // Stops any win jingle still playing, such as the one ResultDemoState starts
                // before a next try.
                Functions.StopWinJingle();

                CasinoDisp.Card.Poker.PokerDispBase disp_base = machine.m_general_status.DispBase;
				CasinoPlayerStatus player_status = machine.m_general_status.PlayerStatus;

                disp_base.SetWinNum( player_status.WinNum );

				// Defaults for a first try are try number 1, no wager, and an original win equal
				// to the current win. A stored double-up result replaces all three.
				int next_try_num = 1;
				int doubleup_wager = 0;
				int original_win = player_status.WinNum;

				if (machine.m_general_status.DoubleUpResult != null)
				{
					DoubleUpResult double_up_result = machine.m_general_status.DoubleUpResult;
					
					next_try_num = double_up_result.ScoreInfo.NextTryNum;
					doubleup_wager = double_up_result.DoubleUpWager;
					original_win = double_up_result.OriginalWin;
				}

				// The third value is twice the current win: for a WinNum of 10, the score info
				// gets 10 and 20. The collectable win it reports sizes both buttons and the odds
				// plate.
				machine.m_double_up_score_info =
					new DoubleUpScoreInfo(original_win, player_status.WinNum, 
                        player_status.WinNum * 2, next_try_num);

				disp_base.UpdateDoubleUpResultWindow(
					machine.m_double_up_score_info, doubleup_wager);

				// コインを幾つ賭けたかを更新
				disp_base.SetupOddsPlate(
					machine.m_general_status.Config.Bet.WinLimit,
					machine.m_double_up_score_info.CollectableWin);

				disp_base.ReplaceMainMessage(AEItemCreator.CreateAEPlayar(
						FileSets.CASINO.CASINO_POKER.CompList.TEXT_DOUBLE_UP,
						AEScreens.User), AEU.WrapMode.Loop);

				disp_base.ChangeSubMessageMode(
					PokerDispBase.SubMessageMode.WIN_UPTO_X_CHIPS,
					machine.m_general_status.Config.Bet.WinLimit);

				disp_base.CreatePokerDoubleUpButton(
					machine.m_double_up_score_info.CollectableWin,
					() =>
					{
						machine.ProcessEvent(new DoubleUpButtonPushedEvent());
					});

				disp_base.CreatePokerCollectButton(
					machine.m_double_up_score_info.CollectableWin,
					() =>
					{
						machine.ProcessEvent(new CollectButtonPushedEvent());
					});

				m_main_task = CoroutineBeh.StartCoroutine(mainTask());
			}

			/// <summary>
			/// Blinks the next-win-to-try display, hidden for 0.5 s and shown for 0.5 s, a
			/// one-second cycle that loops until OnExit stops it.
			/// </summary>
			private IEnumerator mainTask()
			{
				PokerDispBase disp_base = machine.m_general_status.DispBase;
				const float half_freq = 0.5f;
				
				while (true)
				{
					yield return new WaitForSeconds(half_freq);
					disp_base.SetNextWinToTryVisibleFlag(false);
					yield return new WaitForSeconds(half_freq);
					disp_base.SetNextWinToTryVisibleFlag(true);
				}
			}

			public void OnExit(Event.IEvent e, DoubleUpStateMachine machine)  
			{
				if (m_main_task != null)
				{
					CoroutineBeh.StopCoroutine(m_main_task);
					m_main_task = null;
				}

				CasinoDisp.Card.Poker.PokerDispBase disp_base = machine.m_general_status.DispBase;

				// Forced visible on exit, because the blink may have been stopped during its
				// hidden half.
				disp_base.SetNextWinToTryVisibleFlag(true);
				disp_base.DisposeDoubleUpButton();
				disp_base.DisposeCollectButton();
			}
		}

		/// <summary>
		/// Sends the double bet and waits for the server's deal, with the display reserved as busy
		/// in the meantime.
		/// </summary>
		public class GetDealersDrawState : StateMachine.State.IState<DoubleUpStateMachine>
		{
			DoubleUpStateMachine machine;
			Coroutine m_main_task = null;

			public void OnEntry(Event.IEvent e, DoubleUpStateMachine machine)  
			{
				this.machine = machine;

				CDPoker.PokerDispBase disp_base = this.machine.m_general_status.DispBase;

				disp_base.ReserveDispBusyAuth();

				m_main_task = CoroutineBeh.StartCoroutine(mainTask());
			}

			private IEnumerator mainTask()
			{
				PokerAPI poker_api = GlobalSceneManager.GetPokerAPI();

				// The wager sent is the whole current win number.
				poker_api.sendActionDoubleBet(machine.m_general_status.PlayerStatus.WinNum);

				var checkTimeout = new BribeVex.CasinoAPI.CheckTimeout();
				PokerAPI.spPokerDoubleGameDeal result;
				while ((result = poker_api.GetSpPokerDoubleDeal()) == null)
				{
					if (checkTimeout.IsTimeout())
					{
						machine.m_sequence.CreateTimeoutDialog();
					}

					yield return new WaitForEndOfFrame();
				}

				DoubleUpDeal deal = new DoubleUpDeal(result);
				
				// The deal is passed on inside the event rather than stored on the machine.
				machine.ProcessEvent(new GetDealDoneEvent(deal));
			}

			public void OnExit(Event.IEvent e, DoubleUpStateMachine machine)
			{
				if (m_main_task != null)
				{
					CoroutineBeh.StopCoroutine(m_main_task);
					m_main_task = null;
				}

				CDPoker.PokerDispBase disp_base = this.machine.m_general_status.DispBase;

				disp_base.CancelDispBusyAuth();
			}
		}

		/// <summary>
		/// Plays the dealer's draw: it applies the new player status from the deal, closes all
		/// cards, then turns the dealer's card over.
		/// </summary>
		public class DealersDrawState : StateMachine.State.IState<DoubleUpStateMachine>
		{
			DoubleUpStateMachine machine;
			DoubleUpDeal deal;
			Coroutine m_main_task = null;

			public void OnEntry(Event.IEvent e, DoubleUpStateMachine machine)  
			{
				this.machine = machine;
				// Only GetDealersDrawState leads here, through GetDealDoneEvent, so the cast finds
				// the deal.
				this.deal = (e as GetDealDoneEvent).DoubleUpDeal;
				
				m_main_task = CoroutineBeh.StartCoroutine(mainTask());
			}
			
			private IEnumerator mainTask()
			{
				PokerDispBase disp_base = machine.m_general_status.DispBase;
				PokerGeneralStatus general_status = machine.m_general_status;
				// Reads the score info set by SelectDoubleUpState, so that state must run before
				// this one.
				DoubleUpScoreInfo double_up_score_info = machine.m_double_up_score_info;

				disp_base.ReplaceMainMessage(AEItemCreator.CreateAEPlayar(
					FileSets.CASINO.CASINO_POKER.CompList.TEXT_GOOD_LUCK,
					AEScreens.User), AEU.WrapMode.ClampForever);

				// Clears marks left on the player's cards by a previous try.
				for (int i = 0; i < disp_base.PlayerHand.Count; i++)
				{
					disp_base.DisposePlayerCardEffect(i);
				}

				#region API電文データが更新となるため、差分を確認して演出を行う処理
				{
					// The old status is kept only to compare its level and fundage with the status
					// from the deal.
					CasinoPlayerStatus player_status_org = general_status.PlayerStatus;
					general_status.PlayerStatus = deal.PlayerStatus;
					// みてるちゃん更新
					if( player_status_org.CasinoLevel != general_status.PlayerStatus.CasinoLevel )
					{
						disp_base.CommonDisp.RequestLevelUpDemo(general_status.PlayerStatus.CasinoLevel);
					}

					// 所持金
					disp_base.CommonDisp.UpdateAndRequestFundageEffect(player_status_org.CurrentFundage, general_status.PlayerStatus.CurrentFundage);
				}
				#endregion

				machine.m_parent.UpdateMySpSessionData(general_status.PlayerStatus);

				// The wager shown is the collectable win from the score info.
				int doubleup_wager = double_up_score_info.CollectableWin;
				
				disp_base.UpdateDoubleUpResultWindow(double_up_score_info, doubleup_wager);

				// コインを幾つ賭けたかを更新
				disp_base.SetupOddsPlate(general_status.Config.Bet.WinLimit, doubleup_wager);
				// 余裕をもってディーラーのカードを閉じる
				if( disp_base.DealerHand.CardStatus != CardForDisp.Status.CLOSED )
				{
					// Only a card that is not yet closed gets the close sound and the
					// PLAYER_CLOSE_DELAY wait; the unknown card from InitState is already closed.
					disp_base.DealerHand.Close();
					SoundManager.requestSceneAddonSound(
						Defines.CASINO_SE_CARD_CLOSE,
						SoundManager.SourceCategory.SE_2D);
					yield return new WaitForSeconds(PLAYER_CLOSE_DELAY);
				}

				// 閉じる
				foreach (CDPoker.PokerDispBase.PlayerCard playerCard in disp_base.PlayerHand)
				{
					playerCard.Close();
					SoundManager.requestSceneAddonSound(
						Defines.CASINO_SE_CARD_CLOSE,
						SoundManager.SourceCategory.SE_2D);
					yield return new WaitForSeconds(PLAYER_CLOSE_INTERVAL);
				}

				// ディーラーのカードを開く
				yield return new WaitForSeconds(DEALER_OPEN_DELAY);

				// The new face is set while the card is closed, and only then is the card opened
				// without blinking.
				disp_base.DealerHand.ChangeFace(deal.DealerHand);
				disp_base.DealerHand.AnimationOpenWithoutBlink();

				SoundManager.requestSceneAddonSound(
					Defines.CASINO_SE_CARD_OPEN,
					SoundManager.SourceCategory.SE_2D);
				
				// Waits for the open animation to leave CLOSED_TO_OPEN before the player may pick
				// a card.
				while (disp_base.DealerHand.CardStatus == CardForDisp.Status.CLOSED_TO_OPEN)
				{
					yield return new WaitForEndOfFrame();
				}
				machine.ProcessEvent(new DealDoneEvent());
			}

			public void OnExit(Event.IEvent e, DoubleUpStateMachine machine)
			{
				if (m_main_task != null)
				{
					CoroutineBeh.StopCoroutine(m_main_task);
					m_main_task = null;
				}
			}
		}
		
		/// <summary>
		/// Lets the player touch one card as the pick. Each card gets a touch area, and its
		/// callback receives that card's index.
		/// </summary>
		public class SelectPlayerState : StateMachine.State.IState<DoubleUpStateMachine>
		{
			public void OnEntry(Event.IEvent e, DoubleUpStateMachine machine)  
			{
				CasinoDisp.Card.Poker.PokerDispBase disp_base = machine.m_general_status.DispBase;

				disp_base.CreateMyHandBlinkPlate();
				disp_base.ReplaceMainMessage(AEItemCreator.CreateAEPlayar(
						FileSets.CASINO.CASINO_POKER.CompList.TEXT_SELECT_A_CARD,
						AEScreens.User), AEU.WrapMode.ClampForever);

				foreach (CasinoDisp.Card.Poker.PokerDispBase.PlayerCard playerCard in disp_base.PlayerHand)
				{
					playerCard.CreateTouchArea(TouchWrapper.TouchAreaGroupName.User, 0, (int index) =>
					{
						SoundManager.requestSceneAddonSound(
							Defines.CASINO_SE_CARD_HOLD,
							SoundManager.SourceCategory.SE_2D);

						// The effect check and the removal of every touch area after the first
						// pick keep a second touch from sending another selection.
						if (disp_base.IsPlayerCardEffectActive(index) == false)
						{
							disp_base.CreatePlayerCardEffect(
								PokerDispBase.PlayerCardEffectType.PLAYER_MARK,
								index);

							disp_base.DisposeMyHandBlinkPlate();

							foreach (CasinoDisp.Card.Poker.PokerDispBase.PlayerCard playerCard1 in disp_base.PlayerHand)
							{
								playerCard1.DisposeTouchArea();
							}

							machine.ProcessEvent(new GetPlayersSelectionDoneEvent(index));
						}
					});
				}
			}

			public void OnExit(Event.IEvent e, DoubleUpStateMachine machine) {}
		}

		public class GetResultState : StateMachine.State.IState<DoubleUpStateMachine>
		{
			DoubleUpStateMachine machine;

			Coroutine m_main_task = null;

			int selection;

			public void OnEntry(Event.IEvent e, DoubleUpStateMachine machine)  
			{
				this.machine = machine;

				// Only SelectPlayerState leads here, so the entry event is the selection event.
				selection = (e as GetPlayersSelectionDoneEvent).Selection;

				CasinoDisp.Card.Poker.PokerDispBase disp_base = machine.m_general_status.DispBase;

				disp_base.ReserveDispBusyAuth();

				m_main_task = CoroutineBeh.StartCoroutine(mainTask());
			}

			private IEnumerator mainTask()
			{
				PokerAPI poker_api = GlobalSceneManager.GetPokerAPI();

				poker_api.sendSelectDoubleUP(selection);
				
				var checkTimeout = new BribeVex.CasinoAPI.CheckTimeout();
				PokerAPI.spPokerDoubleGameResult result;
				while ((result = poker_api.GetSpPokerDoubleResult()) == null)
				{
					if (checkTimeout.IsTimeout())
					{
						machine.m_sequence.CreateTimeoutDialog();
					}

					yield return new WaitForEndOfFrame();
				}

				// Waits a lag adjustment computed from the result's result field before storing
				// the result.
				float waitTime = Functions.LagAdjustmentTime(result.result);
				yield return new WaitForSeconds(waitTime);

				// Stored before the event, because PlayersDrawState and the later states read it
				// from the general status.
				machine.m_general_status.DoubleUpResult = new DoubleUpResult(result);

				machine.ProcessEvent(new GetResultDoneEvent());
			}

			public void OnExit(Event.IEvent e, DoubleUpStateMachine machine)
			{
				if (m_main_task != null)
				{
					CoroutineBeh.StopCoroutine(m_main_task);
					m_main_task = null;
				}

				CDPoker.PokerDispBase disp_base = this.machine.m_general_status.DispBase;

				disp_base.CancelDispBusyAuth();
			}
		}

		/// <summary>
		/// Reveals the player's cards from the stored result, with the picked card last, then
		/// decides whether the round goes on.
		/// </summary>
		public class PlayersDrawState : StateMachine.State.IState<DoubleUpStateMachine>
		{
			DoubleUpStateMachine machine;

			Coroutine m_main_task = null;

			public void OnEntry(Event.IEvent e, DoubleUpStateMachine machine)  
			{
				this.machine = machine;

				m_main_task = CoroutineBeh.StartCoroutine(mainTask());
			}
			
			/// <summary>
			/// Only whether a chance effect was drawn is used; the drawn type and parameter are
			/// discarded.
			/// </summary>
			bool checkChanceEffect()
			{
				DoubleUpResult result = machine.m_general_status.DoubleUpResult;
				PokerUtil.ChanceEffectLotType type;
				float param;
				bool found = PokerUtil.LotDoubleUpChanceEffect(
					result.HandName,
					result.PlayerCardInfoList.Select(x => x.Info).ToList(),
					out type,
					out param);

				return found;
			}

			private IEnumerator mainTask()
			{
				PokerDispBase disp_base = machine.m_general_status.DispBase;
				DoubleUpResult result = machine.m_general_status.DoubleUpResult;

				disp_base.ReplaceMainMessage(AEItemCreator.CreateAEPlayar(
					FileSets.CASINO.CASINO_POKER.CompList.TEXT_GOOD_LUCK,
					AEScreens.User), AEU.WrapMode.ClampForever);
				
				{
					// プレイヤーの５枚
					disp_base.SetMyHand(
						result.PlayerCardInfoList.Select(x => x.Info).ToList());
				}

				#region Check Chance Effect
				// With a chance effect, the reveal waits for the sound's completion callback
				// before any card opens.
				bool is_chance_effect = checkChanceEffect();
				// エフェクトがあれば再生を待つ
				if (is_chance_effect)
				{
					bool is_se_busy = true;
					SoundManager.requestSceneAddonSound(
						Defines.CASINO_SE_DOUBLE_JOKER, 
						SoundManager.SourceCategory.SE_2D, 0f, () => 
					{
						is_se_busy = false;
					});

					VibrateUtil.RequestVibration(VibrateUtil.Level.LOW);
					while (is_se_busy)
					{
						yield return new WaitForEndOfFrame();
					}
				}
				#endregion

				// Opens every card but the selection. With a chance effect, each opens with
				// argument 0.5 and sound delay 0.2, spaced by PLAYER_OPEN_INTERVAL_IN_CHANCE
				// (about 0.47 s). Otherwise each opens with defaults, spaced by
				// PLAYER_OPEN_INTERVAL (0.3 s).
				for (int i = 0; i < result.PlayerCardInfoList.Count; i++)
				{
					if (i == result.Selection)
					{
						continue;
					}
					// エフェクトがある場合は小刻みに公開
					if( is_chance_effect )
					{
						disp_base.PlayerHand[i].AnimationOpenWithoutBlink(0.5f);
						SoundManager.requestSceneAddonSound(
							Defines.CASINO_SE_CARD_OPEN,
							SoundManager.SourceCategory.SE_2D, 0.2f);

						yield return new WaitForSeconds(PLAYER_OPEN_INTERVAL_IN_CHANCE);
					}
					else
					{
						
						disp_base.PlayerHand[i].AnimationOpenWithoutBlink();
						SoundManager.requestSceneAddonSound(
							Defines.CASINO_SE_CARD_OPEN,
							SoundManager.SourceCategory.SE_2D);

						yield return new WaitForSeconds(PLAYER_OPEN_INTERVAL);
					}
				}

				// The short pause before the picked card applies only without a chance effect,
				// whose longer spacing already includes it.
				if (is_chance_effect == false)
				{
					yield return new WaitForSeconds(PLAYER_SELECTION_OPEN_DELAY);
				}

				// 選択したカードを公開
				disp_base.PlayerHand[result.Selection].AnimationOpenWithoutBlink(0.5f);
				SoundManager.requestSceneAddonSound(
					Defines.CASINO_SE_CARD_OPEN,
					SoundManager.SourceCategory.SE_2D, 0.2f);
				
				while (disp_base.PlayerHand[result.Selection].CardStatus == CardForDisp.Status.CLOSED_TO_OPEN)
				{
					yield return new WaitForEndOfFrame();
				}

				// On a loss the player status is taken from the result here, because FinishState
				// does not update it. On the other path, ResultDemoState does this in its OnEntry.
				if (machine.isWagerRemains(result))
				{
					machine.ProcessEvent(new WagerRemainsEvent());
				}
				else
				{
					machine.m_general_status.PlayerStatus = machine.m_general_status.DoubleUpResult.PlayerStatus;
					machine.ProcessEvent(new WagerLostEvent());
				}
			}

			public void OnExit(Event.IEvent e, DoubleUpStateMachine machine)
			{
				if (m_main_task != null)
				{
					CoroutineBeh.StopCoroutine(m_main_task);
					m_main_task = null;
				}
			}
		}
		
		/// <summary>
		/// Shows the outcome message, blinks the hit cards and plays the win jingle, then waits for
		/// the jingle or a skip touch.
		/// </summary>
		public class ResultDemoState : StateMachine.State.IState<DoubleUpStateMachine>
		{
			DoubleUpStateMachine machine;

			bool m_is_demo_skipped = false;
			bool m_is_jackpot = false;

			Coroutine m_main_task = null;
			
			private static readonly float DEMO_MIN_TIME = 1.5f;

			public void OnEntry(Event.IEvent e, DoubleUpStateMachine machine)  
			{
				this.machine = machine;

				PokerDispBase disp_base = this.machine.m_general_status.DispBase;
				DoubleUpResult result = this.machine.m_general_status.DoubleUpResult;
				PokerGeneralStatus general_status = this.machine.m_general_status;

				// The result's player status becomes current before the win number is read for the
				// jingle.
				general_status.PlayerStatus = 
					this.machine.m_general_status.DoubleUpResult.PlayerStatus;

				int win = general_status.PlayerStatus.WinNum;

				// The jingle is skipped only for a draw without a bonus. A loss without a bonus
				// that still reaches this state shows no new message but still requests the
				// jingle.
				bool playJingle = true;

				if (result.IsJackpot)
				{
					m_is_jackpot = true;

					disp_base.ReplaceMainMessage(
						AEItemCreator.CreateAEPlayar(
							FileSets.CASINO.CASINO_POKER.CompList.TEXT_JACKPOT,
							AEScreens.User), AEU.WrapMode.Loop);
				}
				else if (result.VsResult == BribeVex.CasinoAPI.VsResult.VS_RSLT_WIN)
				{
					if (result.BonusWin > 0)
					{
						disp_base.ReplaceMainMessage(
							AEItemCreator.CreateAEPlayar(
								FileSets.CASINO.CASINO_POKER.CompList.TEXT_WIN_WITH_BONUS,
								AEScreens.User), AEU.WrapMode.Loop);
					}
					else
					{
						disp_base.ReplaceMainMessage(
							AEItemCreator.CreateAEPlayar(
								FileSets.CASINO.CASINO_POKER.CompList.TEXT_PLAYER_WINS,
								AEScreens.User), AEU.WrapMode.Loop);
					}
				}
				else if (result.VsResult == BribeVex.CasinoAPI.VsResult.VS_RSLT_DRAW)
				{
					if (result.BonusWin > 0)
					{
						disp_base.ReplaceMainMessage(
							AEItemCreator.CreateAEPlayar(
								FileSets.CASINO.CASINO_POKER.CompList.TEXT_PUSH_WITH_BONUS,
								AEScreens.User), AEU.WrapMode.Loop);
					}
					else
					{
						disp_base.ReplaceMainMessage(
							AEItemCreator.CreateAEPlayar(
								FileSets.CASINO.CASINO_POKER.CompList.TEXT_PUSH,
								AEScreens.User), AEU.WrapMode.Loop);
						playJingle = false;
					}
				}
				// 負けとボーナス
				else if (result.BonusWin > 0)
				{
					disp_base.ReplaceMainMessage(
						AEItemCreator.CreateAEPlayar(
							FileSets.CASINO.CASINO_POKER.CompList.TEXT_BONUS_WIN,
							AEScreens.User), AEU.WrapMode.Loop);
				}

				// Pairs each displayed card with its index, so that the matching result entry's
				// IsHit decides which cards blink.
				foreach (var iter in disp_base.PlayerHand.Select((v, i) => new {v, i}))
				{
					if (result.PlayerCardInfoList[iter.i].IsHit)
					{
						iter.v.OpenWithBlink();
					}
				}

				if (playJingle)
				{
					Functions.RequestWinJingle(win, result.IsJackpot);
				}

				disp_base.BeginLitOdds(result.HandName);
				
				m_main_task = CoroutineBeh.StartCoroutine(mainTask());
			}

			/// <summary>
			/// The skip mask appears only after DEMO_MIN_TIME (1.5 s), so the demo cannot be
			/// skipped sooner. The wait then ends on a touch or when the jingle finishes.
			/// </summary>
			private IEnumerator mainTask()
			{
				yield return new WaitForSeconds(DEMO_MIN_TIME);

				Functions.CreateSkipTouchMask(() =>
				{
					m_is_demo_skipped = true;
				});
				
				while (m_is_demo_skipped == false && Functions.IsWinJingleBusy)
				{
					yield return new WaitForEndOfFrame();
				}
				
				CasinoDisp.Card.Poker.PokerDispBase disp_base = machine.m_general_status.DispBase;

				// Cards still blinking are set open, so the hand is static before the state is
				// left.
				foreach (var playerCard in disp_base.PlayerHand)
				{
					if (playerCard.CardStatus == CardForDisp.Status.BLINK)
					{
						playerCard.Open();
					}
				}

				// A jackpot ends the round through FinishState and stops the jingle first; any
				// other result returns to SelectDoubleUpState for another try.
				if (m_is_jackpot)
				{
					Functions.StopWinJingle();
					machine.ProcessEvent(new TurnIntoCollectEvent());
				}
				else
				{
					machine.ProcessEvent(new TurnIntoNextTryEvent());
				}
				
				m_main_task = null;
			}

			public void OnExit(Event.IEvent e, DoubleUpStateMachine machine)  
			{
				if (m_main_task != null)
				{
					CoroutineBeh.StopCoroutine(m_main_task);
					m_main_task = null;
				}

				// Removes the skip mask even when the state is left before the task finished.
				Functions.DisposeSkipTouchMask();
			}
		}

		/// <summary>
		/// Sends the collect request and waits for the reply. Only the reply's arrival is checked
		/// before moving to FinishState; its content is not read here.
		/// </summary>
		public class GetCollectResultState : StateMachine.State.IState<DoubleUpStateMachine>
		{
			DoubleUpStateMachine machine;

			Coroutine m_main_task = null;

			public void OnEntry(Event.IEvent e, DoubleUpStateMachine machine)  
			{
				this.machine = machine;

				CasinoDisp.Card.Poker.PokerDispBase disp_base = machine.m_general_status.DispBase;

				disp_base.ReserveDispBusyAuth();

				m_main_task = CoroutineBeh.StartCoroutine(mainTask());
			}

			private IEnumerator mainTask()
			{
				PokerAPI poker_api = GlobalSceneManager.GetPokerAPI();
				
				poker_api.sendCollectWin();

				var checkTimeout = new BribeVex.CasinoAPI.CheckTimeout();
				while (poker_api.GetSpCollectResult() == null)
				{
					if (checkTimeout.IsTimeout())
					{
						machine.m_sequence.CreateTimeoutDialog();
					}

					yield return new WaitForEndOfFrame();
				}

				machine.ProcessEvent(new GetCollectResultDoneEvent());
			}

			public void OnExit(Event.IEvent e, DoubleUpStateMachine machine)  
			{
				if (m_main_task != null)
				{
					CoroutineBeh.StopCoroutine(m_main_task);
					m_main_task = null;
				}

				CasinoDisp.Card.Poker.PokerDispBase disp_base = this.machine.m_general_status.DispBase;

				disp_base.CancelDispBusyAuth();
			}
		}
		
		/// <summary>
		/// Has no outgoing rows except the any-state DisposeEvent row.
		/// </summary>
		public class FinishState : StateMachine.State.IState<DoubleUpStateMachine>
		{
			public void OnEntry(Event.IEvent e, DoubleUpStateMachine machine)  {}
			public void OnExit(Event.IEvent e, DoubleUpStateMachine machine)   {}
		}
		
		public class DisposedState : StateMachine.State.IState<DoubleUpStateMachine>
		{
			public void OnEntry(Event.IEvent e, DoubleUpStateMachine machine) {}
			public void OnExit(Event.IEvent e, DoubleUpStateMachine machine) {}
		}
		#endregion

		#region RECORDS
		/// <summary>
		/// Shared by every state: it holds the display, config, player status and latest double-up
		/// result, and is updated piece by piece as replies arrive.
		/// </summary>
		CasinoDisp.Card.Poker.PokerGeneralStatus m_general_status;
		readonly PokerSequenceManager m_parent;
		/// <summary>
		/// Provides the timeout dialog for every polling loop, while m_parent receives each new
		/// player status for the session data.
		/// </summary>
		readonly CasinoPlaySequenceBase m_sequence;

		/// <summary>
		/// Written by SelectDoubleUpState and the recovery tasks, and read by DealersDrawState for
		/// the wager it shows.
		/// </summary>
		CasinoDisp.Card.Poker.DoubleUpScoreInfo m_double_up_score_info;
		#endregion

		/// <summary>
		/// Animation timings in seconds, used by DealersDrawState and PlayersDrawState.
		/// </summary>
		private static readonly float PLAYER_CLOSE_DELAY = 0.5f;
		private static readonly float PLAYER_CLOSE_INTERVAL = 0.083333336f;
		private static readonly float DEALER_OPEN_DELAY = 0.5f;
		private static readonly float PLAYER_OPEN_INTERVAL = 0.3f;
		private static readonly float PLAYER_SELECTION_OPEN_DELAY = 0.06666667f;
		/// <summary>
		/// Adds up to about 0.4667 s: the normal interval, the pre-selection pause, and 0.1 s more.
		/// </summary>
		private static readonly float PLAYER_OPEN_INTERVAL_IN_CHANCE = PLAYER_OPEN_INTERVAL + PLAYER_SELECTION_OPEN_DELAY + 0.1f;

		public DoubleUpStateMachine(
			CasinoDisp.Card.Poker.PokerGeneralStatus generalStatus,
			PokerSequenceManager parent,
			CasinoPlaySequenceBase sequence)
		{
			m_general_status = generalStatus;
			m_parent = parent;
			m_sequence = sequence;
		}

		/// <summary>
		/// Returns false only when all three conditions hold: a loss, a high-card hand and no
		/// bonus. A loss with a pair, or a high-card loss with a bonus of 5, still returns true and
		/// leads to ResultDemoState.
		/// </summary>
		protected bool isWagerRemains(CasinoDisp.Card.Poker.DoubleUpResult result)
		{
			if ( result.VsResult == BribeVex.CasinoAPI.VsResult.VS_RSLT_LOSE &&
				result.HandName == BribeVex.PokerAPI.PokerHandName.HI_CARD && 
				result.BonusWin == 0)
			{
				return false;
			}

			return true;
		}

		protected override System.Type InitialStateType
		{
			get { return typeof(InitState); }
		}

		/// <summary>
		/// Builds a new table on each access. Rows are keyed by current state and event type, and
		/// the last row lets DisposeEvent leave any state.
		/// </summary>
		protected override StateMachine.TransitionTable<DoubleUpStateMachine> transitionTable
		{
			get
			{
				return new StateMachine.TransitionTable<DoubleUpStateMachine>
				{
					new StateMachine.TransitionRow<DoubleUpStateMachine, InitState, StartRecoveryEvent, RecoveryState>(),
					new StateMachine.TransitionRow<DoubleUpStateMachine, InitState, NoRecoveryEvent, SelectDoubleUpState>(),

					new StateMachine.TransitionRow<DoubleUpStateMachine, RecoveryState, DealDoneEvent, SelectPlayerState>(),
					new StateMachine.TransitionRow<DoubleUpStateMachine, RecoveryState, WagerRemainsEvent, ResultDemoState>(),
					new StateMachine.TransitionRow<DoubleUpStateMachine, RecoveryState, WagerLostEvent, FinishState>(),

					new StateMachine.TransitionRow<DoubleUpStateMachine, SelectDoubleUpState, CollectButtonPushedEvent, GetCollectResultState>(),
					new StateMachine.TransitionRow<DoubleUpStateMachine, SelectDoubleUpState, DoubleUpButtonPushedEvent, GetDealersDrawState>(),

					new StateMachine.TransitionRow<DoubleUpStateMachine, GetDealersDrawState, GetDealDoneEvent, DealersDrawState>(),
					new StateMachine.TransitionRow<DoubleUpStateMachine, DealersDrawState, DealDoneEvent, SelectPlayerState>(),
					
					new StateMachine.TransitionRow<DoubleUpStateMachine, SelectPlayerState, GetPlayersSelectionDoneEvent, GetResultState>(),
					new StateMachine.TransitionRow<DoubleUpStateMachine, GetResultState, GetResultDoneEvent, PlayersDrawState>(),
					new StateMachine.TransitionRow<DoubleUpStateMachine, PlayersDrawState, WagerRemainsEvent, ResultDemoState>(),
					new StateMachine.TransitionRow<DoubleUpStateMachine, PlayersDrawState, WagerLostEvent, FinishState>(),

					new StateMachine.TransitionRow<DoubleUpStateMachine, ResultDemoState, TurnIntoNextTryEvent, SelectDoubleUpState>(),
					new StateMachine.TransitionRow<DoubleUpStateMachine, ResultDemoState, TurnIntoCollectEvent, FinishState>(),
					
					new StateMachine.TransitionRow<DoubleUpStateMachine, GetCollectResultState, GetCollectResultDoneEvent, FinishState>(),

					new StateMachine.TransitionRowAnyState<DoubleUpStateMachine, DisposeEvent, DisposedState>(),
				};
			}
		}

		/// <summary>
		/// A second call finds DisposedState current and sends nothing.
		/// </summary>
		public void Dispose()
		{
			if (CurrentState is DisposedState == false)
			{
				ProcessEvent(new DisposeEvent());
			}
		}
	}
}
