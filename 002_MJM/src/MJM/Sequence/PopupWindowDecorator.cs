/*
 * Shows a message with no buttons for a fixed time before starting the wrapped sequence. OnEntry
 * starts a coroutine on the manager that keeps the dialog open until popupTime has passed, then
 * disposes it. It then sets isDone and calls the wrapped OnEntry once. Until that happens,
 * IsFinish is false and OnUpdate and OnGUI return early, so the wrapped sequence sees no calls
 * before its entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraveBex.FileManage;
using System.Collections;
using MJM.SystemUI;

namespace MJM.Sequence
{
    /// <summary>
    /// シーケンスを開始する前にメッセージを表示し、その後にシーケンスを実行するデコレーター
    /// </summary>
    class PopupWindowDecorator<T> : SequenceDecorator<T> where T : SequenceManager<T>
    {
        private readonly TimeSpan popupTime;
        private readonly string message;
        /// <summary>
        /// メッセージ表示が終了したかどうか
        /// </summary>
        bool isDone;

        /// <summary>
        /// 基底シーケンスを開始したかどうか
        /// </summary>
        bool isTargetBegin;

        public PopupWindowDecorator(SequenceBase<T> target, string message, TimeSpan popupTime, T parent)
            : base(target, parent)
        {
            this.popupTime = popupTime;
            this.message = message;
        }
        IEnumerator popupTask()
        {
            // An empty button array means the user cannot close the dialog; only the timer ends
            // it.
            using (var dialog = new MessageDialog(message, new MessageDialog.ButtonType[0]))
            {
                dialog.UseMask = false;
                var entryTime = DateTime.Now;
                // Measured with wall-clock DateTime.Now, not game time. For a zero or negative
                // popupTime the loop never yields: StartCoroutine then runs the whole task at
                // once, and the wrapped OnEntry has run before OnEntry's own check.
                while (DateTime.Now - entryTime < popupTime)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            isDone = true;

            // Guards against a second wrapped OnEntry when OnEntry's check below has already
            // started it.
            if (!isTargetBegin)
            {
                base.OnEntry();
                isTargetBegin = true;
            }
        }
        public override void OnEntry()
        {
            parent.StartCoroutine(popupTask());
            //表示が終了済か
            if (isDone)
            {
                //未開始か
                if (!isTargetBegin)
                {
                    base.OnEntry();
                    isTargetBegin = true;
                }
            }
        }
        /// <summary>
        /// Without the first two checks, an already finished wrapped sequence would end this one
        /// before the message was shown.
        /// </summary>
        public override bool IsFinish()
        {
            //表示が終了していなければ
            if (!isDone)
            {
                return false;
            }
            //一回もシーケンスが開始していなければ
            if (!isTargetBegin)
            {
                return false;
            }

            return base.IsFinish();
        }
        public override void OnUpdate()
        {
            //一回もシーケンスが開始していなければ実行しない
            if (!isTargetBegin)
            {
                return;
            }

            base.OnUpdate();
        }
        public override void OnGUI()
        {
            //一回もシーケンスが開始していなければ実行しない
            if (!isTargetBegin)
            {
                return;
            }

            base.OnGUI();
        }

    }
}
