/*
 * Builds text label widgets. TextLabelDisp is a SpriteRenderer that owns a font sprite generator
 * and draws through it. TextLabelBase wraps a TextLabelDisp in an AEWidgetCore so the label can
 * take state-machine commands. Setting the text, the alignment or the whole style copies the
 * generator's anchor into anchorPoint, so the label's placement follows the new text bounds.
 */
using UnityEngine;
using AE;
using AE.Impl;
using AEFont = AEWidget.Footage.FontSpriteGenerator;

namespace AEWidget.Impl
{
    public class TextLabelDisp : SpriteRenderer
    {
        //Font
        AEWidget.Footage.FontSpriteGenerator _fontRender;

        public TextLabelDisp()
        {
        }

        /// <summary>
        /// The generator is created in Awake, so this and the properties below only work after
        /// Awake has run.
        /// </summary>
        public override Vector2 contentSize { get { return _fontRender.FontBounds; } }

        public int fontSize { get { return _fontRender.FontRenderStyle.FontSize; } set { _fontRender.FontRenderStyle.FontSize = value; } }
        public string Text
        {
            get { return _fontRender.Text; }
            set { updateText(value); }
        }
        public float LetterSpace
        {
            // Unlike Alignment and FontRenderStyle, this and fontSize leave anchorPoint as it was.
            set { _fontRender.FontRenderStyle.LetterSpace = value; }
        }
        public TextAlignment Alignment
        {
            get { return _fontRender.FontRenderStyle.Alignment; }
            set
            {
                _fontRender.FontRenderStyle.Alignment = value;
                anchorPoint = _fontRender.Anchor;
            }
        }
        public FontRender.FontRenderStyle FontRenderStyle
        {
            get { return _fontRender.FontRenderStyle; }
            set
            {
                _fontRender.FontRenderStyle = value;
                anchorPoint = _fontRender.Anchor;
            }
        }

        protected override void RenderSprite(Matrix4x4 inMatrix, Color inColor, MeshGenerator inGen)
        {
            // A disposed generator draws nothing.
            if (_fontRender.IsDisposed) return;
            // Passes inColor, the premultiplied or additive color prepared by the base.
            _fontRender.Generate(ref inMatrix, inColor, inGen);
        }
        void updateText(string inText)
        {
            // Renames the GameObject on every text change.
            this.gameObject.name = "textlabel";
            _fontRender.Text = inText;
            anchorPoint = _fontRender.Anchor;
        }

        protected override void Awake()
        {
            // Created before base.Awake runs, and every property of this class reads it.
            _fontRender = new AEFont();
            base.Awake();
        }
        protected override void OnDestroy()
        {
            // Base teardown runs first. Then the generator is disposed and cleared.
            base.OnDestroy();
            if (_fontRender != null)
            {
                _fontRender.Dispose();
                _fontRender = null;
            }
        }
    }

    /// <summary>
    /// Owns one AEWidgetCore holding a TextLabelDisp and forwards name, style, transitions and
    /// state changes to it. Dispose disposes the core.
    /// </summary>
    public abstract class TextLabelBase : System.IDisposable
    {
        protected AEWidgetCore<TextLabelDisp, Command> aeWdigetCore;
        public TextLabelBase(string text, AEAuthScreenManager aeManager)
        {
            aeWdigetCore = new AEWidgetCore<TextLabelDisp, Command>(text, aeManager);
        }

        public string name { get { return aeWdigetCore.name; } set { aeWdigetCore.name = value; } }
        public FontRender.FontRenderStyle Style { get { return aeItem.FontRenderStyle; } set { aeItem.FontRenderStyle = value; } }

        public GameObject gameObject { get { return aeWdigetCore.gameObject; } }
        public Transform transform { get { return aeWdigetCore.transform; } }

        public TextLabelDisp aeItem { get { return aeWdigetCore.aeItem; } }

        /// <summary>
        /// Empty hooks for subclasses to override. Nothing in this class calls them.
        /// </summary>
        public virtual void Update() { }
        public virtual void Dispose()
        {
            aeWdigetCore.Dispose();
        }

        protected virtual void StateInit()
        {
        }
        public void AddTransition(AEWidget.StateMachine.IState state, Command command, AEWidget.StateMachine.IState next)
        {
            aeWdigetCore.AddTransition(state, command, next);
        }
        public void AddTransition(AEWidget.StateMachine.IState state, Command command, AEWidget.StateMachine.IState next, System.Action<object> action)
        {
            aeWdigetCore.AddTransition(state, command, next, action);
        }
        /// <summary>
        /// Protected, so only subclasses can send commands, while transitions and states can be set
        /// from outside.
        /// </summary>
        protected void Transition(Command command)
        {
            aeWdigetCore.Transition(command);
        }
        public void SetState(AEWidget.StateMachine.IState newState)
        {
            aeWdigetCore.SetState(newState);
        }
    }
}
