/*
 * Wraps another sequence and shows the official-info button while that sequence is active. The
 * button is created in OnEntry and disposed in OnExit. In window mode a back-sequence factory is
 * supplied and the button starts enabled. If WebView is supported, the first press sets isOpen.
 * That ends this sequence, and CreateNextSequence returns an info window page whose return
 * sequence is built only at that moment. Without WebView, every press opens the announce page in
 * the external browser instead. The two-argument constructor has no factory and starts the button
 * disabled.
 */
using System;
using AEWidget;
using Global;
using MJM.Sequence;

namespace MJM.OfficialInfo
{
    /// <summary>
    /// シーケンス用の装飾クラス
    /// </summary>
    /// <typeparam name="T">親シーケンスの型</typeparam>
    public class OfficialInfoButtonDecorator<T> : SequenceDecorator<T>, IInfoButtonEnableSwitch
        where T : SequenceManager<T>
    {
        private OfficialInfoButton button;
        private readonly bool isWindowOpenEnable;
        private readonly Func<SequenceBase<T>> backCreator;
        private bool isOpen = false;

        /// <summary>
        /// ウィンドウ開閉式のシーケンスコンストラクタ
        /// </summary>
        /// <param name="target">装飾したいシーケンス</param>
        /// <param name="backSequenceCreator">お知らせ終了時に戻ってくるシーケンスのデリゲート
        /// （遷移の時点で戻るシーケンスのインスタンスを作成したくないため）</param>
        /// <param name="parent">親シーケンス</param>
        public OfficialInfoButtonDecorator(SequenceBase<T> target, Func<SequenceBase<T>> backSequenceCreator, T parent)
            : base(target, parent)
        {
            // Window mode: the button starts enabled.
            isWindowOpenEnable = true;
            backCreator = backSequenceCreator;
        }

        /// <summary>
        /// 外部ブラウザを開くシーケンスコンストラクタ
        /// </summary>
        /// <param name="target">装飾したいシーケンス</param>
        /// <param name="parent">親シーケンス</param>
        public OfficialInfoButtonDecorator(SequenceBase<T> target, T parent) : this(target, null, parent)
        {
            // The chained constructor runs first and sets true, then this body overrides it, so
            // this form builds the button disabled and with no back factory.
            isWindowOpenEnable = false;
        }

        /// <summary>
        /// 有効かどうか
        /// </summary>
        public bool IsEnable
        {
            // Reads as false before OnEntry and after OnExit, when no button exists; setting it
            // then is ignored.
            get { return (button != null) ? button.IsEnable : false; }
            set
            {
                if (button != null)
                    button.IsEnable = value;
            }
        }

        public override void OnEntry()
        {
            base.OnEntry();

            button = new OfficialInfoButton(isWindowOpenEnable);
            if (WebView.IsWebViewSupported)
            {
                // Listens once, because the first press already ends the sequence.
                button.OnPushed.AddOnceEventListener
                    (_ =>
                    {
                        isOpen = true;
                    }
                );
            }
            else
            {
                button.OnPushed.AddEventListener
                    (_ =>
                    {
                        OfficialInfoWindow.OpenBrowser(OfficialInfoWindow.PageType.Announce);
                    }
                );
            }
        }

        public override void OnExit()
        {
            // The button is disposed even if the wrapped sequence's OnExit throws, and the
            // exception still propagates.
            try
            {
                base.OnExit();
            }
            catch
            {
                throw;
            }
            finally
            {
                if (button != null)
                {
                    button.Dispose();
                    button = null;
                }
            }
        }

        public override SequenceBase<T> CreateNextSequence()
        {
            // Without a back factory, a press cannot open the window page and the wrapped
            // sequence's own successor is used. Create also wraps the page in this decorator's
            // disabled form.
            return isOpen && (backCreator != null) ? OfficialInfoWindowPage<T>.Create(backCreator(), parent) : base.CreateNextSequence();
        }

        public override bool IsFinish()
        {
            // A press ends this sequence at once, even if the wrapped sequence has not finished.
            return isOpen || base.IsFinish();
        }
    }
}
