/*
 * Runs the poker draw step as a coroutine over the shared general status: the on-screen hand, the
 * result and the hold flags. The card objects play the flip animations, and this coroutine only
 * orders them, using frame waits and the machine's timing constants. It finishes by sending one
 * event to the machine and then setting m_main_task to null.
 */
using System.Collections;
using UnityEngine;
using CasinoDisp.Card;
using CasinoDisp.Card.Poker;
using Event = Prj.StateMachine.Event;

namespace Casino
{
    partial class MainGameStateMachine
    {
        public partial class ChangeMyHandState
        {
            /// <summary>
            /// The cards the player did not hold are turned face down, take the faces of the
            /// drawn cards of the result and are turned up one after another; once the whole hand
            /// is face up, the result decides between the win and the lose demo.
            /// </summary>
            private IEnumerator mainTask()
            {
                PokerDispBase disp_base = machine.m_general_status.DispBase;
                MainGameResult result = machine.m_general_status.MainGameResult;
                // A null flag array counts as no card held, so every position is replaced;
                // otherwise the flags are read by hand position.
                bool[] held = machine.m_general_status.MainGameHoldInfo.Flags;

                for (int i = 0; i < disp_base.PlayerHand.Count; i++)
                {
                    if (held != null && held[i])
                    {
                        continue;
                    }
                    disp_base.PlayerHand[i].Close();

                    // Closes one card per frame rather than all at once.
                    yield return new WaitForEndOfFrame();
                }

                // Plays the close sound once for the whole batch, after every replaced card has
                // been closed.
                SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_SE_CARD_CLOSE,
                                                    SoundManager.SourceCategory.SE_2D,
                                                    0.0f,
                                                    null
                                                   );

                yield return new WaitForSeconds(machine.CARD_OPEN_DELAY);

                for (int i = 0; i < disp_base.PlayerHand.Count; i++)
                {
                    if (held != null && held[i])
                    {
                        continue;
                    }
                    // Result cards are read at the same index as the hand, so held positions keep
                    // their current face.
                    disp_base.PlayerHand[i].ChangeFace(result.PlayerCardInfoList[i].Info);
                    disp_base.PlayerHand[i].AnimationOpenWithoutBlink();
                    SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_SE_CARD_OPEN,
                                                        SoundManager.SourceCategory.SE_2D,
                                                        0.0f,
                                                        null
                                                       );

                    // Waits after each open, including the last; two replaced cards mean two opens
                    // and two waits.
                    yield return new WaitForSeconds(machine.CARD_OPEN_INTERVAL);
                }

                // Wait until no card is still flipping, as FirstDrawState does.
                while (0 < disp_base.PlayerHand
                                    .FindAll(x => x.CardStatus == CardForDisp.Status.CLOSED_TO_OPEN)
                                    .Count)
                {
                    // Checks the hand again each frame until no card is still in CLOSED_TO_OPEN.
                    yield return new WaitForEndOfFrame();
                }

                if (machine.isWin(result))
                {
                    machine.ProcessEvent(new WinEvent());
                }
                else
                {
                    machine.ProcessEvent(new LoseEvent());
                }

                // Cleared after the event is sent.
                m_main_task = null;
            }
        }
    }
}
