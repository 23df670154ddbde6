/*
 * Final state of the mail-notification update cycle. On entry it passes the received count to
 * machine.Notify, then runs a global coroutine that waits ten minutes and sends a RequestEvent to
 * start the next cycle. Entering with any event other than a RequestCompleteEvent sends a
 * ResetEvent instead. Leaving through a ResetEvent, or a FinishEvent, which derives from it, sets
 * a flag that the coroutine checks every frame and stops on.
 */
using System;
using System.Collections;
using UnityEngine;

using Prj.StateMachine.State;

namespace MJM.SystemUI.MailNotification.Impl
{
    class CompleteState : StateBase<UpdateStateMachine>
    {
        /// <summary>
        /// Set only by OnExit on a reset; nothing in this class clears it, so it stays set for this
        /// instance.
        /// </summary>
        bool isResetRequested;

        public CompleteState() { }

        public override void OnEntry(Prj.StateMachine.Event.IEvent e, UpdateStateMachine machine)
        {
            Logger.WriteLine("CompleteState");
            RequestCompleteEvent ev = e as RequestCompleteEvent;
            if (ev == null)
            {
                machine.ProcessEvent(new ResetEvent());
                return;
            }

            machine.Notify(ev.Count);

            // mainを抜けるとgosの動作が停止するので
            GlobalSceneManager.StartGlobalCoroutine(waitForNextRequest(machine, new TimeSpan(0, 10, 0)));
        }

        public override void OnExit(Prj.StateMachine.Event.IEvent e, UpdateStateMachine machine)
        {
            if (e is ResetEvent)
            {
                isResetRequested = true;
            }
        }

        private IEnumerator waitForNextRequest(UpdateStateMachine machine, TimeSpan waitSpan)
        {
            DateTime entryTime = DateTime.Now;
            // Wall-clock time is compared once per frame, so the RequestEvent goes out on the
            // first frame after ten minutes have passed.
            while (DateTime.Now - entryTime < waitSpan)
            {
                if (isResetRequested)
                {
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }

            if (!isResetRequested && machine != null)
            {
                machine.ProcessEvent(new RequestEvent());
            }
        }
    }
}
