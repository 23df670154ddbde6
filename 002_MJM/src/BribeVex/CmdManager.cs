/*
 * Wraps one parameterless event in a SeqEvent owned by CmdManager; Recv fires it, and does nothing
 * while no handler is subscribed.
 */
using UnityEngine;

namespace BribeVex
{
    public class CmdManager
    {
        public SeqEvent evInitKyoku;

        public CmdManager()
        {
            init_event();
        }

        public void init_event()
        {
            // Running this again swaps in a fresh SeqEvent, so handlers attached to the earlier
            // one are no longer reached.
            evInitKyoku = new SeqEvent();
        }
    }

    public class SeqEvent
    {
        /* コンストラクタ */
        public SeqEvent()
        {
            evHandler = null;
        }

        public event GameSequenceManager.CmdRecv evHandler;

        /* コマンド受信 */
        public void Recv()
        {
            if (evHandler != null)
            {
                evHandler();
            }
        }
    }
}
