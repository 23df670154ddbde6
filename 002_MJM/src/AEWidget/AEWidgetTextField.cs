/*
 * Wraps a composition loaded from a file set as a touchable text field whose state machine idles
 * in a looping animation and, when a push marker is given, switches to a push animation on touch.
 * That touch attaches the keyboard wrapper with OnKeyboardDetach as its callback and then raises
 * OnFocus. When the keyboard detaches, the callback issues KeyboadDetach to return to the loop
 * state and raises OnDetach. Text written to WriteTargetText is masked when Secure is set, trimmed
 * from the front to fit MaxTextDispLength in SJIS bytes, and squeezed horizontally to fit
 * LabelWidthMax before OnTextChange fires.
 */
using AE;
using AEU = DraveBex;
using DraveBex;
using MJM;
using System;
using TouchWrapper;
using UnityEngine;

namespace AEWidget
{
    /// <summary>
    /// 文字入力に対応し、タッチすると、アプリがフォーカスを奪ったことを知らせるイベントを発生させる
    /// </summary>
	internal class AEWidgetTextField : TouchableBase, KeyboardWrapperLib.IRewritable
	{

        /// <summary>
        /// Resolves the file set from the name and the screen manager from the screen enum, then
        /// delegates to the main constructor.
        /// </summary>
        [System.Obsolete("New TextField(AEAuthFileSet fileAsset, string compName, int priority, AEAuthScreenManager screen, string textLayerName=null, string loopMarkerName=null, string pushMarkerName=null) Please")]
        public AEWidgetTextField( string authName, string compName, int priority, AEScreens screen = AEScreens.User, string textLayerName = null, string loopMarkerName = null, string pushMarkerName = null)
            :this( FileManager.LoadFileAssets( authName ), compName, priority, AEFunctions.GetAEManager( screen ) ,textLayerName, loopMarkerName, pushMarkerName ){

        }



        /// <summary>
        /// 現在のテキスト文字列が更新された
        /// </summary>
        public EventHandlerObject OnTextChange = new EventHandlerObject();
        /// <summary>
        ///　入力フォーカスを奪われた
        /// </summary>		
        public EventHandlerObject OnFocus = new EventHandlerObject();
        /// <summary>
        /// フォーカスを返却した
        /// </summary>		
        public EventHandlerObject OnDetach = new EventHandlerObject();
        /// <summary>
        /// The base always receives the fixed name "LoginTextField". Without a push marker no
        /// transitions are registered, so touches never attach the keyboard and the field stays in
        /// the loop state.
        /// </summary>
        public AEWidgetTextField(AEAuthFileSet fileAsset, string compName, int priority, AEAuthScreenManager screen, string textLayerName = null, string loopMarkerName = null, string pushMarkerName = null)
            : base("LoginTextField", priority, screen)
        {
            comp = FileManager.LoadComposition(fileAsset, compName);

            // For example, a composition 300 wide gives a LabelWidthMax of 270.
            LabelWidthMax = comp.width - LABEL_WIDTH_MAX_MARGINE; //Compの大きさ-少しの余剰幅

            aeItem.priority = priority;

            AEWidget.StateMachine.IState loopState = null;
            AEWidget.StateMachine.IState pushState = null;

            if (!string.IsNullOrEmpty(loopMarkerName))
            {
                loopState = new AEWidget.State.MarkerAuthState(aePlayer, comp, loopMarkerName,true, true, AEU.WrapMode.Loop, PlayState.Playing, 1f);
            }
            else
            {
                loopState = new AEWidget.State.CompAuthState(aePlayer, comp, true, true, AEU.WrapMode.Loop, PlayState.Playing, 1f);
            }

            if (!string.IsNullOrEmpty(pushMarkerName))
            {
                pushState = new AEWidget.State.MarkerAuthState(aePlayer, comp, pushMarkerName, true, true, AEU.WrapMode.Loop, PlayState.Playing, 1f);
                // Attach runs before OnFocus fires, so handlers see the keyboard already bound to
                // this field.
                AddTransition(loopState, Command.MouseOnDown, pushState, (sender) =>   //KeyboardのAttach、Detachを明示的に結びつける
                {
                    KeyboardWrapper.Attach(this, OnKeyboardDetach);
                    OnFocus.Exec(this);
                });
                // Taken only when OnKeyboardDetach issues the command, which brings the field back
                // to the loop animation.
                AddTransition(pushState, Command.KeyboadDetach, loopState);
            }
            SetState(loopState);
            // The anchor is moved to the centre of the content size, and the touch area is
            // refreshed after the state and anchor are set.
            aeItem.anchorPoint = new Vector3( aeItem.contentSize.x * 0.5f, aeItem.contentSize.y *0.5f );
            touchArea.AreaUpdate();
            if (!string.IsNullOrEmpty(textLayerName))
            {
                // Without a text layer name, label stays null.
                label = aePlayer.FindTextLayer(textLayerName);
            }

            TargetKeyboardType = KeyboardWrapperLib.KeyboardType.Default;
        }

        public float LabelWidthMax { get; private set; } //この幅以内におさまるようにラベルが左右にゆれる
        const float LABEL_WIDTH_MAX_MARGINE = 30;        //compサイズからLabelWidthMax に指定する際の余剰マージン幅

        public override void Dispose()
        {
            // The keyboard is detached only when it is attached to this field, so a keyboard held
            // by another object is left in place.
            if (KeyboardWrapper.IsAttach(this))
            {
                KeyboardWrapper.Detach();
            }
            if (label != null)
            {
                label.Dispose();
            }
            base.Dispose();
        }

        /// <summary>
        /// 表示するテキストの最大長(SJISのバイト数)
        /// </summary>
        public int MaxTextDispLength { get; set; }

        public string WriteTargetText
        {
            get { return _text; }
            set
            {
                // Null is stored as an empty string. The label updates and OnTextChange fires only
                // when the new value differs from the stored one.
                if (value == null)
                {
                    value = string.Empty;
                }
                if (_text != value)
                {
                    _text = value;
                    // _text keeps the full input; only the displayed copy is masked and trimmed.
                    string text = Secure ? new string('●', _text.Length) : _text;
                    if (MaxTextDispLength > 0)
                    {
                        // For example, with MaxTextDispLength 4 and "abcdef" (one byte per
                        // character), leading characters are dropped until "cdef" remains, so the
                        // end of the input stays visible.
                        while (MJM.SJISEncoder.Encode(text).Length > MaxTextDispLength)
                        {
                            text = text.Substring(1);//一文字削る
                        }
                    }
                    label.Text = text;
                    // For example, a label width of 540 against a LabelWidthMax of 270 gives
                    // scaleX 0.5. Narrower text resets the scale to 1.
                    if (label.Width > LabelWidthMax)
                    {
                        label.Layer.scaleX = LabelWidthMax / label.Width; //幅が超える場合は文字縮小
                    }
                    else
                    {
                        label.Layer.scaleX = 1;
                    }
                    OnTextChange.Exec(this);
                }
            }
        }


        /// <summary>
        /// セキュアモード。trueであれば、●で文字列を表示する
        /// </summary>
        public bool Secure { get; set; }


        /// <summary>
        /// テキストフィールドの種類。数値入力を行うのか、全言語入力できるのか
        /// </summary>
        public KeyboardWrapperLib.KeyboardType TargetKeyboardType { get; set; }

        private void OnKeyboardDetach()
        {
            Transition(Command.KeyboadDetach);
            OnDetach.Exec(this);
        }

        //Widget構成物
        AE.IComposition comp;
        Footage.FontFootage label;
        //保有データ
        string _text;
    }
}
