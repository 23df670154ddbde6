/*
 * Manages one shared skip button and one current callback through static fields. SetSkip creates
 * the button the first time, replaces the callback each time, and shows the button. Pushes go
 * through onSkipInternal to whichever callback is current. SkipEnd disposes the button and clears
 * the callback, so the next SetSkip builds a new button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using MJM.Sequence;

namespace MJM.SequenceAuthController
{
    /// <summary>
    /// スキップボタンの表示とスキップ時の処理を管理するクラス
    /// </summary>
    public class SkipManager
    {
        public delegate void OnSkipFunc(object sender);

        static SkipButton skipButton = null;
        static OnSkipFunc onSkip;

        #region publics
        public static void SetSkip(OnSkipFunc onSkip)
        {
            if (skipButton == null)
            {
                skipButton = new SkipButton();
                // The listener is added only when a button is created, so repeated SetSkip calls
                // do not stack listeners.
                skipButton.OnPush.AddEventListener(onSkipInternal);
            }

            // Replaces any earlier callback; only the most recent one is called.
            SkipManager.onSkip = onSkip;

            SetVisible(true);
        }

        public static void SkipEnd()
        {
            if (skipButton == null)
            {
                return;
            }
            skipButton.Dispose();
            skipButton = null;
            onSkip = null;
        }

        public static void SetVisible(bool visible)
        {
            if (skipButton == null)
            {
                return;
            }
            skipButton.Visible = visible;
        }
        #endregion

        #region static methods
        static void onSkipInternal(object sender)
        {
            if (onSkip == null)
            {
                return;
            }

            // The button's sender is not passed on; callbacks always receive null.
            onSkip(null);
        }
        #endregion
    }
}
