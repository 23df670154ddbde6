/*
 * Runs one round of the poker main game as a state machine: it resets the table, either recovers
 * an in-progress deal or result or plays the first draw, lets the player toggle held cards, sends
 * the hold flags and waits for the result, then plays a win or lose demo. All states reach shared
 * data through the machine's m_general_status (display, deal, hold info, result, player status)
 * and report progress only by raising events through ProcessEvent, which the transition table maps
 * to the next state. Several states run a coroutine that polls the poker API each frame and stops
 * it in OnExit if the state is left early. A DisposeEvent from any state ends in DisposedState,
 * which, like FinishState, puts the normal card pack back.
 */
using Prj.StateMachine;
using AEU = DraveBex;

namespace Casino
{
    using CasinoDisp;
    using CasinoDisp.Card;
    using CasinoDisp.Card.Poker;
    using static CasinoDisp.Defines;
    using MJM.Casino;
    using MJM.Device;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Event = Prj.StateMachine.Event;

    partial class MainGameStateMachine : StateMachineBase<MainGameStateMachine>, System.IDisposable
    {
        /// <summary>
        /// Seconds to wait after the dealt cards are placed face down before the first one starts
        /// opening.
        /// </summary>
        private readonly float CARD_OPEN_DELAY = .5f;

        /// <summary>
        /// Gap between successive card-open animations, about 0.233 seconds, so three gaps add up
        /// to 0.7 seconds.
        /// </summary>
        private readonly float CARD_OPEN_INTERVAL = (0.7f / 3f);

        /// <summary>
        /// Shared status that every state reads and writes through the machine: display, current
        /// deal, hold flags, result and player status.
        /// </summary>
        private PokerGeneralStatus m_general_status = null;

        
        

        /// <summary>
        /// Sound id of the jingle currently playing, or 0 when none is tracked; requestJingle sets
        /// it and both the sound's completion callback and cancelJingle reset it to 0.
        /// </summary>
        private int m_jingle_se_id = 0;

        

        
        /// <summary>
        /// Source of the game rule (checked in InitState) and receiver of UpdateMySpSessionData
        /// whenever the player status changes.
        /// </summary>
        private readonly PokerSequenceManager m_parent = null;

        /// <summary>
        /// Used only to open the timeout dialog while a poll for server data keeps failing.
        /// </summary>
        private readonly CasinoPlaySequenceBase m_sequence = null;

        /// <summary>
        /// Only stores the three references; the machine begins in the state named by
        /// InitialStateType.
        /// </summary>
        public MainGameStateMachine(PokerGeneralStatus generalStatus,
                                              PokerSequenceManager parent,
                                              CasinoPlaySequenceBase sequence
        )
        {
            m_general_status = generalStatus;
            m_parent = parent;
            m_sequence = sequence;
            
        }

        

        /// <summary>
        /// Starts a 2D sound effect and keeps its id so cancelJingle can stop it; the callback
        /// clears the id when the sound ends, so a finished jingle is never stopped twice. Only the
        /// most recent id is kept.
        /// </summary>
        protected void requestJingle(string soundName)
        {
            // The returned id is stored before the sound can finish, and the callback later sets
            // it back to 0.
            m_jingle_se_id = SoundManager
                .requestSceneAddonSound(soundName,
                                        SoundManager.SourceCategory.SE_2D,
                                        0.0f,
                                        ()=> { m_jingle_se_id = 0; }
                                       );
        }
        /// <summary>
        /// Stops the tracked jingle if one is playing; calling it with no jingle (id 0) does
        /// nothing, so holding a card or pressing Draw can call it freely.
        /// </summary>
        protected void cancelJingle()
        {
            // An id of 0 means nothing to stop.
            if(m_jingle_se_id != 0)
            {
                SoundManager.stopSE(m_jingle_se_id);
                m_jingle_se_id = 0;
            }
        }

        /// <summary>
        /// A deal counts as a hit if it already forms a hand better than high card, or if any dealt
        /// card is flagged IsHit. For example, a HI_CARD deal with no flagged cards returns false;
        /// the same deal with one flagged card returns true.
        /// </summary>
        protected bool isDealHit(MainGameDeal deal)
        {
            // Either condition alone is enough; both false means no hit.
            if ((deal.HandName != BribeVex.PokerAPI.PokerHandName.HI_CARD) ||
                deal.PlayerCardInfoList.Exists(x => x.IsHit))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A result is a win exactly when the player's WinNum is above zero; 0 or a negative value
        /// counts as a loss.
        /// </summary>
        protected bool isWin(MainGameResult result)
        {
            if (0 < result.PlayerStatus.WinNum)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        

        /// <summary>
        /// Sends DisposeEvent only if the machine is not already disposed, so a second Dispose call
        /// does nothing. The any-state row routes the event to DisposedState from wherever the
        /// machine is.
        /// </summary>
        public void Dispose()
        {
            // Checking first avoids re-entering DisposedState and reloading the card pack again.
            if (CurrentState is DisposedState == false)
            {
                ProcessEvent(new DisposeEvent());
            }
        }

        /// <summary>
        /// Every round starts in InitState, which picks the recovery or normal path.
        /// </summary>
        protected override System.Type InitialStateType
        {
            get
            {
                return typeof(InitState);
            }
        }

        /// <summary>
        /// Each row reads: in this state, on this event, move to this target state. Events not
        /// listed for the current state have no row here, apart from DisposeEvent, which the last
        /// row accepts from any state.
        /// </summary>
        protected override TransitionTable<MainGameStateMachine> transitionTable
        {
            get
            {
                // Two paths lead to the hold screen: Init to FirstDraw on a fresh round, or Init
                // to Recovery when resuming a deal. A resumed result goes straight from Recovery
                // to the win or lose demo. Both demos end in FinishState.
                return new TransitionTable<MainGameStateMachine>
                {
                    new TransitionRow<MainGameStateMachine,
                                      InitState,
                                      StartRecoveryEvent,
                                      RecoveryState>(),
                    new TransitionRow<MainGameStateMachine,
                                      InitState,
                                      NoRecoveryEvent,
                                      FirstDrawState>(),
                    new TransitionRow<MainGameStateMachine,
                                      RecoveryState,
                                      DealHitEvent,
                                      RequestDealHitEffectState>(),
                    new TransitionRow<MainGameStateMachine,
                                      RecoveryState,
                                      DealNoHitEvent,
                                      WaitHoldAndDrawState>(),
                    new TransitionRow<MainGameStateMachine,
                                      RecoveryState,
                                      WinEvent,
                                      WinDemoState>(),
                    new TransitionRow<MainGameStateMachine,
                                      RecoveryState,
                                      LoseEvent,
                                      LoseDemoState>(),
                    new TransitionRow<MainGameStateMachine,
                                      FirstDrawState,
                                      DealHitEvent,
                                      RequestDealHitEffectState>(),
                    new TransitionRow<MainGameStateMachine,
                                      FirstDrawState,
                                      DealNoHitEvent,
                                      WaitHoldAndDrawState>(),
                    new TransitionRow<MainGameStateMachine,
                                      RequestDealHitEffectState,
                                      DoneEvent,
                                      WaitHoldAndDrawState>(),
                    new TransitionRow<MainGameStateMachine,
                                      WaitHoldAndDrawState,
                                      DrawButtonPushedEvent,
                                      GetResultState>(),
                    new TransitionRow<MainGameStateMachine,
                                      GetResultState,
                                      GetResultDoneEvent,
                                      ClearDealHitEffectState>(),
                    new TransitionRow<MainGameStateMachine,
                                      ClearDealHitEffectState,
                                      DoneEvent,
                                      ChangeMyHandState>(),
                    new TransitionRow<MainGameStateMachine,
                                      ChangeMyHandState,
                                      WinEvent,
                                      WinDemoState>(),
                    new TransitionRow<MainGameStateMachine,
                                      ChangeMyHandState,
                                      LoseEvent,
                                      LoseDemoState>(),
                    new TransitionRow<MainGameStateMachine,
                                      WinDemoState,
                                      DoneEvent,
                                      FinishState>(),
                    new TransitionRow<MainGameStateMachine,
                                      LoseDemoState,
                                      DoneEvent,
                                      FinishState>(),
                    new TransitionRowAnyState<MainGameStateMachine,
                                              DisposeEvent,
                                              DisposedState>(),
                };
            }
        }

        #region Event

        /// <summary>
        /// Accepted from any state by the last table row; raised only by Dispose.
        /// </summary>
        public class DisposeEvent : Event.IEvent
        {
            public DisposeEvent()
            {
            }
        }

        /// <summary>
        /// Generic completion signal used by RequestDealHitEffect, ClearDealHitEffect and both demo
        /// states; what it leads to depends on the current state.
        /// </summary>
        public class DoneEvent : Event.IEvent
        {
            public DoneEvent()
            {
            }
        }

        /// <summary>
        /// Raised by InitState when the recovery mode is anything other than None.
        /// </summary>
        public class StartRecoveryEvent : Event.IEvent
        {
            public StartRecoveryEvent()
            {
            }
        }

        public class NoRecoveryEvent : Event.IEvent
        {
            public NoRecoveryEvent()
            {
            }
        }

        /// <summary>
        /// Raised after a fresh or recovered deal when isDealHit is true, so the hit cards blink
        /// before the player holds.
        /// </summary>
        public class DealHitEvent : Event.IEvent
        {
            public DealHitEvent()
            {
            }
        }

        public class DealNoHitEvent : Event.IEvent
        {
            public DealNoHitEvent()
            {
            }
        }

        /// <summary>
        /// Raised from the Draw button callback after the hold flags have been stored in
        /// MainGameHoldInfo.
        /// </summary>
        public class DrawButtonPushedEvent : Event.IEvent
        {
            public DrawButtonPushedEvent()
            {
            }
        }

        /// <summary>
        /// Raised once MainGameResult has been filled from the server result.
        /// </summary>
        public class GetResultDoneEvent : Event.IEvent
        {
            public GetResultDoneEvent()
            {
            }
        }

        /// <summary>
        /// Raised by the recovery result path when isWin is true; ChangeMyHandState also has table
        /// rows for this and LoseEvent.
        /// </summary>
        public class WinEvent : Event.IEvent
        {
            public WinEvent()
            {
            }
        }

        public class LoseEvent : Event.IEvent
        {
            public LoseEvent()
            {
            }
        }

        #endregion

        /// <summary>
        /// Entry state that clears what the previous round left on the display and then chooses a
        /// path.
        /// </summary>
        public class InitState : Prj.StateMachine.State.IState<MainGameStateMachine>
        {

            public InitState()
            {

            }

            /// <summary>
            /// Everything here runs synchronously, and the last step raises the event that leaves
            /// this state.
            /// </summary>
            public void OnEntry(Event.IEvent e, MainGameStateMachine machine)
            {
                PokerDispBase pokerDisp = machine.m_general_status.DispBase;

                // Removes the per-card effect at every hand index, so no held mark from a previous
                // round survives.
                for (int i = 0; i < pokerDisp.PlayerHand.Count; i++)
                {
                    pokerDisp.DisposePlayerCardEffect(i);
                }
                // Also stops any win jingle still playing from the previous round.
                pokerDisp.ErasePaidNumDisp();

                Functions.StopWinJingle();

                // The DOUBLE pack loaded here stays until FinishState or DisposedState reload the
                // NORMAL pack.
                if ((PokerRule)machine.m_parent.GameRule.Rule == PokerRule.JokersDouble)
                {
                    machine.m_general_status.DispBase
                           .ReloadCardPack(CardForDisp.CardPack.DOUBLE);
                }

                // Any recovery mode other than None goes to RecoveryState; RecoveryState only
                // starts work for MainDeal and MainResult.
                if (PokerUtil.GetRecoveryMode() != BribeVex.CasinoAPI.PokerRecoveryMode.None)
                {
                    machine.ProcessEvent(new StartRecoveryEvent());
                }
                else
                {
                    machine.ProcessEvent(new NoRecoveryEvent());
                }
                
            }

            public void OnExit(Event.IEvent e, MainGameStateMachine machine)
            {
                
            }
        }

        /// <summary>
        /// Rebuilds the screen for a round that was interrupted, either at the deal or at the
        /// result, and then joins the normal flow.
        /// </summary>
        public class RecoveryState : Prj.StateMachine.State.IState<MainGameStateMachine>
        {
            /// <summary>
            /// Saved in OnEntry because the coroutines and OnExit read it through this field.
            /// </summary>
            private MainGameStateMachine machine;

            /// <summary>
            /// Handle of the running setup coroutine; null when none was started or it has
            /// finished.
            /// </summary>
            private Coroutine m_main_task = null;

            public RecoveryState()
            {

            }

            /// <summary>
            /// Reserves the display busy state for as long as this state is active; OnExit cancels
            /// it, so the two always come in pairs.
            /// </summary>
            public void OnEntry(Event.IEvent e, MainGameStateMachine machine)
            {
                this.machine = machine;

                var disp_base = this.machine.m_general_status.DispBase;
                // Must be matched by CancelDispBusyAuth in OnExit.
                disp_base.ReserveDispBusyAuth();

                PokerGeneralStatus general_status = machine.m_general_status;
                // The common and main-game backgrounds are set up before any data arrives, so the
                // screen is ready while the poll waits.
                disp_base.setupBgDispCommon(general_status.Config);
                disp_base.setupBgDispMainGame(general_status.Config,
                                              general_status.PlayerStatus);

                
                // MainDeal resumes before the hold step and MainResult resumes after the draw; the
                // task chosen decides which events can follow.
                switch (PokerUtil.GetRecoveryMode())
                {
                    case BribeVex.CasinoAPI.PokerRecoveryMode.MainDeal:
                        m_main_task
                            = CoroutineBeh
                                  .StartCoroutine(mainDealSetupTask());
                        break;
                    case BribeVex.CasinoAPI.PokerRecoveryMode.MainResult:
                        m_main_task
                            = CoroutineBeh
                                  .StartCoroutine(mainResultSetupTask());
                        break;
                    // For any other mode no task starts and m_main_task stays null, so OnExit has
                    // nothing to stop.
                    default:
                        break;
                }
            }

            /// <summary>
            /// Shared by both recovery tasks: shows the fundage and casino level from the recovered
            /// status and lays out the hand from each card's Info, in list order.
            /// </summary>
            private void setupDispCommon(PokerDispBase disp_base,
                                         CasinoPlayerStatus player_status,
                                         List<PlayerCardInfo> card_list)
            {
                disp_base.CommonDisp
                         .OverwriteFundage(player_status.CurrentFundage);
                disp_base.CommonDisp.AvatarPlate.CasinoLevel
                    = player_status.CasinoLevel;
                // Only the Info of each card is passed; hit flags stay in the deal or result
                // object.
                disp_base.SetMyHand(card_list.Select(x => x.Info).ToList());
            }

            /// <summary>
            /// Polls the poker API once per frame until a main-game deal arrives, then stores it as
            /// the current deal and player status, redraws the display, and raises a hit or no-hit
            /// event just as FirstDrawState does.
            /// </summary>
            private IEnumerator mainDealSetupTask()
            {
                BribeVex.PokerAPI poker_api = GlobalSceneManager.GetPokerAPI();
                PokerGeneralStatus general_status = machine.m_general_status;
                PokerDispBase disp_base = general_status.DispBase;
                BribeVex.CasinoAPI.CheckTimeout checkTimeout = new BribeVex.CasinoAPI.CheckTimeout();

                BribeVex.PokerAPI.spPokerMainGameDeal sp_deal = null;
                // A null return means the deal is not available yet. While IsTimeout reports true,
                // the sequence is asked to create its timeout dialog.
                while ((sp_deal = poker_api.GetSpPokerMainDeal()) == null)
                {
                    if (checkTimeout.IsTimeout())
                    {
                        machine.m_sequence.CreateTimeoutDialog();
                    }
                    yield return new WaitForEndOfFrame();
                }

                // Storing the deal here is what RequestDealHitEffectState and the hold touch
                // callbacks later read through MainGameDeal.
                MainGameDeal deal = new MainGameDeal(sp_deal);

                general_status.MainGameDeal = deal;
                general_status.PlayerStatus = deal.PlayerStatus;

                setupDispCommon(disp_base,
                                deal.PlayerStatus,
                                deal.PlayerCardInfoList);

                // Keeps the parent's session data in line with the recovered status.
                machine.m_parent.UpdateMySpSessionData(deal.PlayerStatus);

                // The same rule as the normal path decides whether the hit effect is shown before
                // holding.
                if (machine.isDealHit(deal))
                {
                    machine.ProcessEvent(new DealHitEvent());
                }
                else
                {
                    machine.ProcessEvent(new DealNoHitEvent());
                }

                // Recovery is marked finished after the event is raised and before the handle is
                // cleared.
                PokerUtil.OnRecoveryEnd();

                m_main_task = null;
            }

            /// <summary>
            /// Same polling pattern as mainDealSetupTask, but for a finished round: it waits for
            /// the main-game result, stores it, and goes straight to the win or lose demo, skipping
            /// the hold step.
            /// </summary>
            private IEnumerator mainResultSetupTask()
            {
                var poker_api = GlobalSceneManager.GetPokerAPI();
                var general_status = this.machine.m_general_status;
                var disp_base = general_status.DispBase;
                BribeVex.CasinoAPI.CheckTimeout checkTimeout
                    = new BribeVex.CasinoAPI.CheckTimeout();
                
                BribeVex.PokerAPI.spPokerMainGameResult sp_result = null;
                // Each frame without a result re-checks the timeout before yielding.
                while ((sp_result = poker_api.GetSpPokerMainResult()) == null)
                {
                    if (checkTimeout.IsTimeout())
                    {
                        machine.m_sequence.CreateTimeoutDialog();
                    }
                    yield return new WaitForEndOfFrame();
                }

                // WinDemoState and LoseDemoState read this stored result, including its
                // PlayerStatus and card hit flags.
                MainGameResult result = new MainGameResult(sp_result);

                general_status.MainGameResult = result;
                general_status.PlayerStatus = result.PlayerStatus;

                setupDispCommon(disp_base,
                                result.PlayerStatus,
                                result.PlayerCardInfoList);

                machine.m_parent.UpdateMySpSessionData(result.PlayerStatus);

                // WinNum above zero selects the win demo.
                if (machine.isWin(result))
                {
                    machine.ProcessEvent(new WinEvent());
                }
                else
                {
                    machine.ProcessEvent(new LoseEvent());
                }

                PokerUtil.OnRecoveryEnd();

                m_main_task = null;
            }

            /// <summary>
            /// Stops a setup task that is still polling if the state is left early, for example by
            /// DisposeEvent, then releases the busy state reserved in OnEntry.
            /// </summary>
            public void OnExit(Event.IEvent e, MainGameStateMachine machine)
            {
                // A null handle means the task already finished or was never started.
                if (m_main_task != null)
                {
                    CoroutineBeh.StopCoroutine(m_main_task);
                    m_main_task = null;
                }

                // Uses the machine saved in OnEntry, not the parameter.
                var disp_base
                    = this.machine.m_general_status.DispBase;
                disp_base.CancelDispBusyAuth();
            }

        }

        /// <summary>
        /// Plays the fresh deal: updates the player status from the deal, turns the old cards face
        /// down, lays out the new hand and opens it card by card, then decides whether to show the
        /// hit effect.
        /// </summary>
        public class FirstDrawState : Prj.StateMachine.State.IState<MainGameStateMachine>
        {
            private MainGameStateMachine machine;

            private Coroutine m_main_task = null;

            public FirstDrawState()
            {

            }

            /// <summary>
            /// The coroutine does all the work; OnExit stops it if the state is left before it
            /// finishes.
            /// </summary>
            public void OnEntry(Event.IEvent e, MainGameStateMachine machine)
            {
                this.machine = machine;
                m_main_task = CoroutineBeh.StartCoroutine(mainTask());
            }

            /// <summary>
            /// Expects MainGameDeal to be set on entry, because deal.PlayerStatus and the card list
            /// are read without a null check.
            /// </summary>
            private IEnumerator mainTask()
            {
                PokerDispBase disp_base
                    = machine.m_general_status.DispBase;
                MainGameDeal deal = machine.m_general_status.MainGameDeal;

                // The good-luck message plays once and holds its last frame (ClampForever).
                disp_base
                    .ReplaceMainMessage(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_POKER.CompList.TEXT_GOOD_LUCK,
                                                                            DraveBex.AEScreens.User),
                                        AEU.WrapMode.ClampForever);

                {
                    PokerGeneralStatus general_status
                        = machine.m_general_status;

                    // The old status is captured before it is replaced, so the level and fundage
                    // changes can be compared.
                    var prevPlayerStatus
                        = general_status.PlayerStatus;
                    
                    general_status.PlayerStatus = deal.PlayerStatus;

                    // The level-up demo plays only when the casino level changed; for example,
                    // level 4 before and 5 after requests the demo for 5.
                    if (prevPlayerStatus.CasinoLevel !=
                        general_status.PlayerStatus.CasinoLevel)
                    {
                        disp_base
                            .CommonDisp
                            .RequestLevelUpDemo(general_status.PlayerStatus.CasinoLevel
                                               );
                    }
                
                    // Animates the fundage from the old value to the new one; with equal values
                    // the request still runs.
                    disp_base
                        .CommonDisp
                        .UpdateAndRequestFundageEffect(prevPlayerStatus.CurrentFundage,
                                                      general_status.PlayerStatus.CurrentFundage
                                                     );
                    machine.m_parent.UpdateMySpSessionData(general_status.PlayerStatus);
                }

                // Closes each card and removes its black mask, one card per frame.
                foreach (PokerDispBase.PlayerCard player_card in disp_base.PlayerHand)
                {
                    player_card.Close();
                    player_card.RemoveBlackMask();

                    yield return new WaitForEndOfFrame();
                }

                // A single close sound plays after all cards are closed, not one per card.
                SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_SE_CARD_CLOSE,
                                                    SoundManager.SourceCategory.SE_2D,
                                                    0.0f,
                                                    null
                                                   );

                // The new hand is placed while the cards are face down, so the open animation
                // below shows the dealt cards.
                disp_base.SetMyHand((from x in deal.PlayerCardInfoList
                                     select x.Info
                                    ).ToList()
                                   );

                // The first card starts opening CARD_OPEN_DELAY (0.5 s) after the hand is placed.
                yield return new WaitForSeconds(machine.CARD_OPEN_DELAY);

                // Each card gets its own open sound. With the 0.233 s interval, card n starts
                // about n × 0.233 s after the first, so the fourth card (n = 3) starts about 0.7 s
                // later.
                foreach(PokerDispBase.PlayerCard card in disp_base.PlayerHand)
                {
                    card.AnimationOpenWithoutBlink();
                    SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_SE_CARD_OPEN,
                                                        SoundManager.SourceCategory.SE_2D,
                                                        0.0f,
                                                        null
                                                       );

                    yield return new WaitForSeconds(machine.CARD_OPEN_INTERVAL);
                }

                // The open animations finish after the loop ends, so this waits until no card is
                // still in CLOSED_TO_OPEN before judging the deal.
                while (0 < disp_base.PlayerHand
                                    .FindAll(x => x.CardStatus == CardForDisp.Status.CLOSED_TO_OPEN
                                            )
                                    .Count
                      )
                {
                    yield return new WaitForEndOfFrame();
                }

                // Raising the event here means the hit effect or the hold screen starts only after
                // every card has finished opening.
                if (machine.isDealHit(deal))
                {
                    machine.ProcessEvent(new DealHitEvent());
                }
                else
                {
                    machine.ProcessEvent(new DealNoHitEvent());
                }

                m_main_task = null;
            }

            /// <summary>
            /// Only the coroutine needs stopping; this state reserves no busy state.
            /// </summary>
            public void OnExit(Event.IEvent e, MainGameStateMachine machine)
            {
                if (m_main_task != null)
                {
                    CoroutineBeh.StopCoroutine(m_main_task);
                    m_main_task = null;
                }
            }
        }

        /// <summary>
        /// Shows which cards contributed to the deal, and if the deal already forms a made hand,
        /// also plays a jingle, lights the odds row and vibrates. It finishes at once with
        /// DoneEvent.
        /// </summary>
        public class RequestDealHitEffectState : Prj.StateMachine.State.IState<MainGameStateMachine>
        {
            public RequestDealHitEffectState()
            {

            }

            public void OnEntry(Event.IEvent e, MainGameStateMachine machine)
            {
                PokerDispBase disp_base
                    = machine.m_general_status.DispBase;
                MainGameDeal deal = machine.m_general_status.MainGameDeal;
                // Pairs each displayed card with its index so the same index can be looked up in
                // the deal's card list; the two lists are read as aligned, position for position.
                foreach (var v in disp_base.PlayerHand.Select((v, i) => new { v, i}))
                {
                    if (deal.PlayerCardInfoList[v.i].IsHit)
                    {
                        v.v.OpenWithBlink();
                    }
                }

                // A HI_CARD deal with flagged cards gets only the blinking; the jingle, odds
                // highlight and vibration need a made hand.
                if(deal.HandName != BribeVex.PokerAPI.PokerHandName.HI_CARD)
                {
                    // Started through requestJingle so that holding a card or pressing Draw can
                    // cut it off with cancelJingle.
                    machine.requestJingle(CasinoSound.Defines.CASINO_SE_CARD_DEAL_WIN);

                    machine.m_general_status
                           .DispBase.BeginLitOdds(deal.HandName);

                    
                    // Vibration is requested at its LOW level.
                    VibrateUtil.RequestVibration(VibrateUtil.Level.LOW);
                }

                // Leads to WaitHoldAndDrawState with the blinks and odds highlight still active;
                // ClearDealHitEffectState ends them later.
                machine.ProcessEvent(new DoneEvent());
            }

            public void OnExit(Event.IEvent e, MainGameStateMachine machine)
            {
            }
        }

        /// <summary>
        /// The hold screen: each card gets a touch area that toggles its held mark, and the Draw
        /// button turns the current marks into the hold flags.
        /// </summary>
        public class WaitHoldAndDrawState : Prj.StateMachine.State.IState<MainGameStateMachine>
        {
            public WaitHoldAndDrawState()
            {

            }

            /// <summary>
            /// Sets up the blink plate, the looping message, the Draw button and one touch area per
            /// card; OnExit removes the plate and the button.
            /// </summary>
            public void OnEntry(Event.IEvent e, MainGameStateMachine machine)
            {
                PokerDispBase disp_base
                    = machine.m_general_status.DispBase;

                // The blink plate is shown while no card is held; the touch callback removes and
                // restores it as holds change.
                disp_base.CreateMyHandBlinkPlate();

                disp_base
                    .ReplaceMainMessage(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_POKER.CompList.TEXT_HOLD_AND_DRAW,
                                                                            DraveBex.AEScreens.User),
                                        AEU.WrapMode.Loop);
                // The callback first removes every touch area so holds cannot change after Draw,
                // then reads the held state of each index into MainGameHoldInfo, stops the deal
                // jingle and raises DrawButtonPushedEvent.
                disp_base.CreateDrawButton(
                    () =>
                    {
                        // Touch areas are removed here rather than in OnExit.
                        foreach(PokerDispBase.PlayerCard card in disp_base.PlayerHand)
                        {
                            card.DisposeTouchArea();
                        }
                        // One flag per hand index, true where a held mark is active. For example,
                        // if only indices 1 and 3 are marked, a five-card hand yields false, true,
                        // false, true, false.
                        List<bool> held_list = new List<bool>();
                        for (int i = 0; i < disp_base.PlayerHand.Count; i++)
                        {
                            held_list.Add(disp_base.IsPlayerCardEffectActive(i));
                        }
                        // GetResultState sends these flags to the server.
                        machine.m_general_status.MainGameHoldInfo
                            = new MainGameHoldInfo(held_list.ToArray());
                        // The jingle is stopped before the state change.
                        machine.cancelJingle();

                        machine.ProcessEvent(new DrawButtonPushedEvent());
                    }
                   );

                // Each touch toggles the touched card between held and not held, then plays the
                // matching sound and restores the card's display.
                foreach (PokerDispBase.PlayerCard player_card in disp_base.PlayerHand)
                {
                    player_card.CreateTouchArea(TouchWrapper.TouchAreaGroupName.User,
                                                0,
                                                (index)=>
                                                {
                                                    // Already held: the mark is removed, and the blink
                                                    // plate comes back only if no other card is still
                                                    // held.
                                                    if (disp_base.IsPlayerCardEffectActive(index))
                                                    {
                                                        disp_base.DisposePlayerCardEffect(index);
                                                        // The other cards only need checking if the plate is
                                                        // currently gone.
                                                        if (!disp_base.IsMyHandBlinkPlateActive())
                                                        {
                                                            // Despite its name, this becomes true as soon as any
                                                            // card still has an active mark; the plate is
                                                            // recreated only when it stays false.
                                                            bool all_hold = false;
                                                            for (int i = 0; i < disp_base.PlayerHand.Count; i++)
                                                            {
                                                                if (disp_base.IsPlayerCardEffectActive(i))
                                                                {
                                                                    all_hold = true;
                                                                    break;
                                                                }
                                                            }
                                                            // No card is held any more, so the blink plate
                                                            // returns.
                                                            if (!all_hold)
                                                            {
                                                                disp_base.CreateMyHandBlinkPlate();
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Not held: the mark is added and the blink plate
                                                        // removed, because at least one card is now held.
                                                        disp_base.CreatePlayerCardEffect(PokerDispBase.PlayerCardEffectType.HELD_MARK,
                                                                                         index
                                                                                        );
                                                        disp_base.DisposeMyHandBlinkPlate();
                                                    }

                                                    // Checked again after the toggle, so this branch
                                                    // sees the card's new state.
                                                    if (disp_base.IsPlayerCardEffectActive(index))
                                                    {
                                                        SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_SE_CARD_HOLD,
                                                                                            SoundManager.SourceCategory.SE_2D,
                                                                                            0.0f,
                                                                                            null
                                                                                           );
                                                        // A newly held card is shown plainly opened, which
                                                        // ends any blink, and the deal jingle is stopped.
                                                        disp_base.PlayerHand[index].Open();
                                                        machine.cancelJingle();
                                                    }
                                                    else
                                                    {
                                                        SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_SE_CARD_HOLD_CANCEL,
                                                                                            SoundManager.SourceCategory.SE_2D,
                                                                                            0.0f,
                                                                                            null
                                                                                           );

                                                        // Un-holding a card that was a hit in the deal makes
                                                        // it blink again; cards that were not hits stay
                                                        // plainly open.
                                                        if (machine.m_general_status.MainGameDeal.PlayerCardInfoList[index].IsHit)
                                                        {
                                                            disp_base.PlayerHand[index].OpenWithBlink();
                                                            // Searches the other cards for one still blinking
                                                            // and aligns this card's blink timing with the first
                                                            // one found, so the blinks stay in step. If none is
                                                            // blinking, no sync is done.
                                                            for (int i = 0; i < disp_base.PlayerHand.Count; i++)
                                                            {
                                                                if ((i != index) &&
                                                                    disp_base.PlayerHand[i].CardStatus == CardForDisp.Status.BLINK
                                                                   )
                                                                {
                                                                    // Only the first match is used, because the loop
                                                                    // breaks right after it.
                                                                    disp_base.PlayerHand[index].SyncAuthTime(disp_base.PlayerHand[i]);
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                               );
                }
            }

            /// <summary>
            /// Runs on any exit, including disposal, so the plate and button do not stay on screen.
            /// </summary>
            public void OnExit(Event.IEvent e, MainGameStateMachine machine)
            {
                PokerDispBase disp_base
                    = machine.m_general_status.DispBase;
                
                disp_base.DisposeMyHandBlinkPlate();

                disp_base.DisposeDrawButton();
            }
        }

        /// <summary>
        /// Sends the hold flags once, then polls until the result arrives and stores it; the
        /// display busy state stays reserved until the state is left.
        /// </summary>
        public class GetResultState : Prj.StateMachine.State.IState<MainGameStateMachine>
        {
            private MainGameStateMachine machine;

            private Coroutine m_main_task = null;

            public GetResultState()
            {

            }

            /// <summary>
            /// The busy state reserved here is released in OnExit.
            /// </summary>
            public void OnEntry(Event.IEvent e, MainGameStateMachine machine)
            {
                this.machine = machine;
                PokerDispBase disp_base
                    = this.machine.m_general_status.DispBase;
                disp_base.ReserveDispBusyAuth();


                m_main_task = CoroutineBeh.StartCoroutine(mainTask());
            }

            /// <summary>
            /// The send happens once, before the poll loop, so hold flags are not resent while
            /// waiting.
            /// </summary>
            private IEnumerator mainTask()
            {
                BribeVex.PokerAPI poker_api = GlobalSceneManager.GetPokerAPI();

                // Reads MainGameHoldInfo, which the Draw button callback filled just before this
                // state was entered.
                poker_api.sendActionHold(machine.m_general_status.MainGameHoldInfo.Flags);

                BribeVex.CasinoAPI.CheckTimeout checkTimeout
                    = new BribeVex.CasinoAPI.CheckTimeout();

                BribeVex.PokerAPI.spPokerMainGameResult result = null;
                // Each frame with no result checks the timeout and then yields, the same pattern
                // the recovery tasks use.
                while ((result = poker_api.GetSpPokerMainResult()) == null)
                {
                    if (checkTimeout.IsTimeout())
                    {
                        machine.m_sequence.CreateTimeoutDialog();
                    }
                    yield return new WaitForEndOfFrame();
                }

                // ChangeMyHandState and the demo states read this stored result.
                machine.m_general_status.MainGameResult = new MainGameResult(result);

                machine.ProcessEvent(new GetResultDoneEvent());

                m_main_task = null;
            }

            /// <summary>
            /// Stops a poll still running, for example on disposal, and releases the busy state
            /// reserved in OnEntry, using the machine saved there.
            /// </summary>
            public void OnExit(Event.IEvent e, MainGameStateMachine machine)
            {
                if(m_main_task != null)
                {
                    CoroutineBeh.StopCoroutine(m_main_task);
                    m_main_task = null;
                }

                PokerDispBase disp_base = this.machine.m_general_status.DispBase;
                disp_base.CancelDispBusyAuth();
            }
        }

        /// <summary>
        /// Ends the deal's hit presentation before the hand is changed: odds highlights go off and
        /// blinking cards are turned into plainly opened ones.
        /// </summary>
        public class ClearDealHitEffectState : Prj.StateMachine.State.IState<MainGameStateMachine>
        {
            public ClearDealHitEffectState()
            {

            }

            public void OnEntry(Event.IEvent e, MainGameStateMachine machine)
            {
                PokerDispBase disp_base
                    = machine.m_general_status.DispBase;
                machine.m_general_status.DispBase.EndLitOddsAll();
                // Only cards in BLINK are reopened; held cards were already opened plainly by the
                // touch callback.
                foreach (PokerDispBase.PlayerCard player_card in disp_base.PlayerHand)
                {
                    if (player_card.CardStatus == CardForDisp.Status.BLINK)
                    {
                        player_card.Open();
                    }
                }

                // Leads to ChangeMyHandState.
                machine.ProcessEvent(new DoneEvent());
            }

            public void OnExit(Event.IEvent e, MainGameStateMachine machine)
            {
            }
        }

        public partial class ChangeMyHandState : Prj.StateMachine.State.IState<MainGameStateMachine>
        {
            /// <summary>
            /// Saved in OnEntry for use by mainTask.
            /// </summary>
            private MainGameStateMachine machine;

            private Coroutine m_main_task = null;

            public ChangeMyHandState()
            {

            }

            /// <summary>
            /// Starts mainTask as a coroutine; according to the table, the state is left on
            /// WinEvent or LoseEvent, or on disposal.
            /// </summary>
            public void OnEntry(Event.IEvent e, MainGameStateMachine machine)
            {
                this.machine = machine;

                m_main_task = CoroutineBeh.StartCoroutine(mainTask());
            }

            /// <summary>
            /// Stops mainTask if the state is left while it is still running.
            /// </summary>
            public void OnExit(Event.IEvent e, MainGameStateMachine machine)
            {
                if (m_main_task != null)
                {
                    CoroutineBeh.StopCoroutine(m_main_task);
                    m_main_task = null;
                }
            }

        }

        /// <summary>
        /// Shows the win: fixes the final player status and win count, shows the jackpot or win
        /// message, blinks the winning cards, plays the win jingle and lights the odds, then waits
        /// for the jingle to end or for a skip.
        /// </summary>
        public class WinDemoState : Prj.StateMachine.State.IState<MainGameStateMachine>
        {
            private MainGameStateMachine machine;
            /// <summary>
            /// Set by the skip mask callback; ends the wait loop early.
            /// </summary>
            private bool m_is_demo_skipped = false;
            private Coroutine m_main_task = null;
            /// <summary>
            /// Seconds that must pass before the skip mask appears, so the demo cannot be skipped
            /// sooner.
            /// </summary>
            private readonly float DEMO_MIN_TIME = 1.5f;

            public WinDemoState()
            {

            }

            /// <summary>
            /// All display work is done synchronously on entry; only the timing runs in mainTask.
            /// </summary>
            public void OnEntry(Event.IEvent e, MainGameStateMachine machine)
            {
                this.machine = machine;

                // The result's status becomes the current one before WinNum is read from it.
                machine.m_general_status.PlayerStatus
                    = machine.m_general_status.MainGameResult.PlayerStatus;

                PokerGeneralStatus general_status
                    = machine.m_general_status;
                int win_num = general_status.PlayerStatus.WinNum;

                machine.m_general_status.DispBase.SetWinNum(win_num);

                MainGameResult general_result
                    = machine.m_general_status.MainGameResult;
                // A jackpot gets its own message; otherwise the normal win message loops.
                if (general_result.IsJackpot)
                {
                    machine.m_general_status.DispBase
                           .ReplaceMainMessage(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_POKER.CompList.TEXT_JACKPOT,
                                                                                   DraveBex.AEScreens.User),
                                               AEU.WrapMode.Loop
                                              );
                }
                else
                {
                    machine.m_general_status.DispBase
                           .ReplaceMainMessage(DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_POKER.CompList.TEXT_WIN,
                                                                                   DraveBex.AEScreens.User),
                                               AEU.WrapMode.Loop
                                              );
                }

                

                PokerDispBase disp_base
                    = machine.m_general_status.DispBase;
                // Hit flags come from the result, not the deal, so the blinking cards are the ones
                // in the final hand.
                foreach(var v in disp_base.PlayerHand.Select((v,i)=>new {v,i}))
                {
                    if (general_result.PlayerCardInfoList[v.i].IsHit)
                    {
                        v.v.OpenWithBlink();
                    }
                }

                // The jingle depends on the win count and the jackpot flag; mainTask watches
                // IsWinJingleBusy to decide when the demo ends.
                Functions.RequestWinJingle(win_num, general_result.IsJackpot);

                machine.m_general_status
                       .DispBase.BeginLitOdds(general_result.HandName);

                m_main_task = CoroutineBeh.StartCoroutine(mainTask());
            }

            /// <summary>
            /// Waits the minimum time, adds the skip mask, then waits until either the player skips
            /// or the jingle stops, and raises DoneEvent to reach FinishState.
            /// </summary>
            private IEnumerator mainTask()
            {
                // No skip is possible during the first 1.5 seconds, because the mask does not
                // exist yet.
                yield return new WaitForSeconds(DEMO_MIN_TIME);
                
                // The mask's callback only sets a flag; the loop below notices it on its next
                // frame.
                Functions.CreateSkipTouchMask(
                    () => {
                        m_is_demo_skipped = true;
                    }
                );

                // Ends on whichever comes first. If the jingle has already stopped by now, the
                // loop does not run at all.
                while (!m_is_demo_skipped &&
                       Functions.IsWinJingleBusy)
                {
                    yield return new WaitForEndOfFrame();
                }

                machine.ProcessEvent(new DoneEvent());

                m_main_task = null;
            }

            /// <summary>
            /// Removes the skip mask and stops the win jingle, so a skipped demo also cuts the
            /// jingle short.
            /// </summary>
            public void OnExit(Event.IEvent e, MainGameStateMachine machine)
            {
                if(m_main_task != null)
                {
                    CoroutineBeh.StopCoroutine(m_main_task);
                    m_main_task = null;
                }

                // Runs even if mainTask never created the mask.
                Functions.DisposeSkipTouchMask();
                Functions.StopWinJingle();
            }
        }

        /// <summary>
        /// Records the final status and win count and finishes at once, with no demo timing.
        /// </summary>
        public class LoseDemoState : Prj.StateMachine.State.IState<MainGameStateMachine>
        {
            public LoseDemoState()
            {

            }

            /// <summary>
            /// Same status handover as WinDemoState, then DoneEvent leads to FinishState.
            /// </summary>
            public void OnEntry(Event.IEvent e, MainGameStateMachine machine)
            {
                machine.m_general_status.PlayerStatus
                    = machine.m_general_status.MainGameResult.PlayerStatus;
                
                // Whatever WinNum the result holds is shown.
                machine.m_general_status.DispBase.SetWinNum(machine.m_general_status.PlayerStatus.WinNum);

                machine.ProcessEvent(new DoneEvent());
            }

            public void OnExit(Event.IEvent e, MainGameStateMachine machine)
            {
            }
        }

        /// <summary>
        /// End of the round. The table has no row out of this state except the any-state
        /// DisposeEvent row.
        /// </summary>
        public class FinishState : Prj.StateMachine.State.IState<MainGameStateMachine>
        {
            public FinishState()
            {

            }

            /// <summary>
            /// Puts back the normal card pack, undoing the DOUBLE pack that InitState loads for the
            /// jokers-double rule.
            /// </summary>
            public void OnEntry(Event.IEvent e, MainGameStateMachine machine)
            {
                machine.m_general_status.DispBase.ReloadCardPack(CardForDisp.CardPack.NORMAL);
            }

            public void OnExit(Event.IEvent e, MainGameStateMachine machine)
            {
            }
        }

        /// <summary>
        /// Reached from any state on DisposeEvent; Dispose will not send it again once the machine
        /// is here.
        /// </summary>
        public class DisposedState : Prj.StateMachine.State.IState<MainGameStateMachine>
        {
            public DisposedState()
            {

            }

            /// <summary>
            /// Restores the normal card pack here too, so a round disposed partway through does not
            /// leave the DOUBLE pack loaded.
            /// </summary>
            public void OnEntry(Event.IEvent e, MainGameStateMachine machine)
            {
                machine.m_general_status.DispBase.ReloadCardPack(CardForDisp.CardPack.NORMAL);
            }

            public void OnExit(Event.IEvent e, MainGameStateMachine machine)
            {
            }
        }
    }
}
