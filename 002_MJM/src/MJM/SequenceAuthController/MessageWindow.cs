/*
 * Wraps an AEWidget.MessageBox that uses a fixed font size of 40 and a margin of 40, with a
 * priority chosen by the caller. The box is attached to the middle-center safe-area pivot of the
 * System screen and raised by half its own height. Disposing the window disposes the box.
 */
using System;
using UnityEngine;

namespace MJM.SequenceAuthController
{
    public class MessageWindow : IDisposable
    {
        AEWidget.MessageBox messageBox;

        int fontSize = 40;
        int margin = 40;

        public MessageWindow(string text , int priority)
        {
            // Created with the User screen and then connected to a System screen pivot on the next
            // call.
            messageBox = new AEWidget.MessageBox(text, fontSize, null, DraveBex.AEScreens.User);
            messageBox.Priority = priority;
            messageBox.Margin = margin;
            DraveBex.AEFunctions.ConnectToLayoutPivot(
                messageBox.gameObject,
                DraveBex.AEScreens.System,
                DraveBex.LayoutBase.MIDDLE_CENTER, DraveBex.LayoutMode.SAFE_AREA);
            messageBox.transform.localPosition = new Vector3(0, messageBox.Height*0.5f);
        }
        /// <summary>
        /// Callers can change the box directly through this; the window keeps ownership and
        /// disposes it.
        /// </summary>
        public AEWidget.MessageBox getMessageBox()
        {
            return messageBox;
        }

        public void Dispose()
        {
            messageBox.Dispose();
        }
        
    }
}
