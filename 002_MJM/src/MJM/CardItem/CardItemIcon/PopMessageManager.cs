/*
 * Holds one pending pop message, the scene it was requested for and a display deadline.
 * RequestMessage stores or overwrites that pair. PopMessage releases the message only for the
 * matching scene and opens a five-second window measured with Time.time. IsPopBox reports whether
 * the window is still open and clears all state once the window has passed. CancelPopBox, also
 * called from Dispose, resets all three fields.
 */
using System;
using UnityEngine;
using CardItemHeaderClass = MJM.CardItem.CardItemHeader;


namespace MJM.CardItem.CardItemIcon
{
    /// <summary>
    /// ポップメッセージの一時/遅延呼出し管理
    /// </summary>
    public class PopMessageManager : IDisposable
    {
        /// <summary>メッセージを表示する時間</summary>
        private const float dispSec = 5.0f;

        /// <summary>メッセージの呼出し予約シーン</summary>
        private PopScene requestScene = PopScene.None;

        /// <summary>メッセージ</summary>
        private string requestMessage = string.Empty;

        /// <summary>メッセージ呼出し時の管理タイマー</summary>
        private float timer = 0.0f;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PopMessageManager()
        {

        }

        /// <summary>
        /// 破棄前処理
        /// </summary>
        public void Dispose()
        {
            // Dispose only resets the pending request and the timer.
            this.CancelPopBox();
        }

        /// <summary>
        /// ポップメッセージの呼出し予約
        /// </summary>
        /// <param name="scene">表示に使われる演出</param>
        /// <param name="message">メッセージ</param>
        public void RequestMessage(PopScene scene, string message)
        {
            // A later request replaces one that has not yet been popped; only one request is held
            // at a time.
            this.requestScene = scene;
            this.requestMessage = message;
        }

        /// <summary>
        /// ポップメッセージの呼出し開始
        /// </summary>
        /// <param name="scene">表示に使われる演出</param>
        /// <returns>表示するメッセージ</returns>
        public string PopMessage(PopScene scene)
        {
            // For any other scene this returns empty without clearing the request, so the request
            // waits for its own scene.
            if (scene != this.requestScene)
            {
                return string.Empty;
            }

            if (this.requestMessage == string.Empty)
            {
                return string.Empty;
            }

            // For example, Time.time 12.0 sets the deadline to 17.0. The request is not cleared
            // here, so calling again re-extends the deadline and returns the same message.
            this.timer = Time.time + dispSec;
            return this.requestMessage;
        }

        /// <summary>
        /// ポップメッセージ表示中か
        /// </summary>
        /// <returns>表示中ならばtrue</returns>
        public bool IsPopBox()
        {
            // Before the first pop the timer is 0, so a call made while a request is pending but
            // not yet popped returns false, and CancelPopBox discards that request.
            if (Time.time < this.timer)
            {
                return true;
            }

            CancelPopBox();
            return false;
        }

        /// <summary>
        /// ポップメッセージを強制停止
        /// </summary>
        public void CancelPopBox()
        {
            // Resetting requestScene to None and requestMessage to empty makes PopMessage return
            // empty until a new request arrives.
            this.requestScene = PopScene.None;
            this.requestMessage = string.Empty;
            this.timer = 0.0f;
        }
    }
}
