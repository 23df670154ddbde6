/*
 * Defines the widget layer over the DraveBex sprite base. AEWidgetCore pairs one sprite item with
 * a state machine: commands go through Transition, and a state's Apply runs only when the current
 * state differs from the last one applied. SpriteBase adds a video on/off switch, shared pre-draw
 * checks, a camera-based touch rectangle, and a transform-change event from a watcher polled in
 * LateUpdate. The other sprites premultiply color by alpha, zero alpha for blendAdd, refresh the
 * inner matrix and add geometry.
 */
using UnityEngine;
using DraveBex;
using AEU = DraveBex;

namespace AEWidget.Impl
{
    public partial class AEWidgetCore<AEItem, Command> : System.IDisposable
        where AEItem : AEU.SpriteBase, IAEWidgetable
    {
        /// <summary>
        /// Set once Dispose has destroyed the item and behaviour. Later Dispose calls do nothing.
        /// </summary>
        public bool IsDisposed = false;

        public string name;
        public AEItem aeItem;
        /// <summary>
        /// Disposed and cleared by OnDestroy, not by Dispose.
        /// </summary>
        IAEWidget _aeWidget;
        AEWidgetBeh aeWidgetBeh;

        /// <summary>
        /// ClearTransitions swaps in a new machine, so transitions added to the old one no longer
        /// apply.
        /// </summary>
        public AEWidget.StateMachine.IStateMachine<Command> stateMachine;

        public IAEWidget aeWidget { set { _aeWidget = value; } }

        /// <summary>
        /// Destroys the sprite component and behaviour through Unity and nulls them. The widget
        /// reference and the state machine are left untouched here.
        /// </summary>
        public virtual void Dispose()
        {
            if (!IsDisposed)
            {
                if (aeItem != null)
                {
                    UnityEngine.Object.Destroy(aeItem);
                    aeItem = null;
                }

                if (aeWidgetBeh != null)
                {
                    UnityEngine.Object.Destroy(aeWidgetBeh);
                    aeWidgetBeh = null;
                }

                IsDisposed = true;
            }

            return;
        }
        public void OnDestroy()
        {
            if (_aeWidget != null)
            {
                _aeWidget.Dispose();
                _aeWidget = null;
            }
        }

        /// <summary>
        /// The state last applied. Transition compares against it so that Apply runs only on a real
        /// change, and SetState sets it directly.
        /// </summary>
        AEWidget.StateMachine.IState recentState;
        public AEWidget.StateMachine.IState CurrentState
        {
            get
            {
                return stateMachine.CurrentState;
            }
        }

        public void AddTransition(AEWidget.StateMachine.IState state, Command command, AEWidget.StateMachine.IState next)
        {
            stateMachine.AddTransition(state, command, next);
        }
        public void AddTransition(AEWidget.StateMachine.IState state, Command command, AEWidget.StateMachine.IState next, System.Action<object> action)
        {
            stateMachine.AddTransition(state, command, next, action);
        }

        /// <summary>
        /// The command always reaches the state machine, even with no item. The resulting state is
        /// applied only while an item exists. Example: if the machine is in state A and a command
        /// leaves it in A, nothing is applied. If the command moves it to B, B is applied once.
        /// </summary>
        public void Transition(Command command)
        {
            stateMachine.Transition(command);
            if (aeItem == null)
                return;

            // On the first call nothing has been applied yet, so the current state is applied even
            // if the command did not change it.
            if (recentState == null)
            {
                stateMachine.CurrentState.Apply();
                recentState = stateMachine.CurrentState;
            }
            else
            {
                if (!recentState.Equals(stateMachine.CurrentState))
                {
                    stateMachine.CurrentState.Apply();
                    recentState = stateMachine.CurrentState;
                }
            }
        }
        /// <summary>
        /// Unlike Transition, this applies the state every time, even when it equals the one
        /// already applied. It does nothing at all while there is no item.
        /// </summary>
        public void SetState(AEWidget.StateMachine.IState newState)
        {
            if (aeItem == null)
                return;

            if (newState == null)
            {
                UnityEngine.Debug.LogWarning("invalid state setted.");
                return;
            }

            stateMachine.ForceChange(newState);

            newState.Apply();
            recentState = newState;
        }
        public void ClearTransitions()
        {
            stateMachine = new AEWidget.StateMachine.StateMachine<Command>();
        }
    }

    // BitmapFont
    public class BitmapFontText : SpriteBase
    {
        string m_contentText;
        TextAlignment m_textAlign;
        /// <summary>
        /// Created lazily by _init the first time Font, Alignment or contentText is set. Until
        /// then, Generate draws nothing, and the Font getter and contentSize dereference null.
        /// </summary>
        BitmapFontSprite m_sprite;

        public BitmapFontText()
        {
        }
        public BitmapFont Font
        {
            get { return m_sprite.font; }
            set
            {
                if (m_sprite == null)
                {
                    _init();
                }
                m_sprite.font = value;
            }
        }
        public TextAlignment Alignment
        {
            get { return m_textAlign; }
            // Setting the value the property already holds returns at once, without creating the
            // sprite.
            set
            {
                if (m_textAlign != value)
                {
                    m_textAlign = value;
                    _init();
                    m_sprite.alignment = value;
                }
            }
        }
        public string contentText
        {
            get { return m_contentText; }
            set
            {
                if (m_contentText != value)
                {
                    m_contentText = value;
                    _init();
                    m_sprite.text = value;
                }
            }
        }
        public override Vector2 contentSize
        {
            get
            {
                return new Vector2(m_sprite.width, m_sprite.height);
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        /// <summary>
        /// Copies the alignment and text set so far into the new sprite, and the font starts null
        /// until Font assigns one. After the first call this does nothing, and the setters push
        /// later changes themselves.
        /// </summary>
        void _init()
        {
            if (m_sprite == null)
            {
                m_sprite = new BitmapFontSprite();
                m_sprite.alignment = m_textAlign;
                m_sprite.font = null;
                m_sprite.text = m_contentText;
            }
        }

        public override void Generate(AE.MeshGenerator gen)
        {
            if (!videoActive)
                return;

            if (m_sprite == null)
            {
                return;
            }

            var c = color;
            // Alpha below 1/255 rounds to zero in an 8-bit color, so such text is skipped.
            if (c.a < 1.0f / 255.0f)
            {
                return;
            }

            c.r *= c.a;
            c.g *= c.a;
            c.b *= c.a;

            //Generation
            if (blendAdd)
            {
                c.a = 0.0f;
            }
            UpdateInnerMatrix();
            m_sprite.Generate(gen, ref m_innerMatrix, ref c);
        }
    }

    // SpriteBase
    public class SpriteBase : AEU.SpriteBase, IAEWidgetable
    {
        /// <summary>
        /// Looked up on the first TouchRect read and cached afterwards.
        /// </summary>
        UnityEngine.Camera projectionCamera;
        /// <summary>
        /// Created in Awake and used by LateUpdate, so subclasses that override Awake must call
        /// base.Awake.
        /// </summary>
        TransformValueWatch transformValue;
        /// <summary>
        /// When false, every Generate in this file returns before drawing.
        /// </summary>
        public bool videoActive = true;

        public SpriteBase()
        {

        }

        public override UnityEngine.Vector2 contentSize { get { return UnityEngine.Vector2.zero; } }
        /// <summary>
        /// Runs only the shared checks and the inner-matrix refresh and emits no geometry. With the
        /// zero contentSize defined here, it returns at the size check. Its early returns end only
        /// this method, not a caller that continues after base.Generate.
        /// </summary>
        public override void Generate(AE.MeshGenerator gen)
        {
            if (!videoActive)
                return;

            if (manager == null)
                return;

            //check valid
            if (contentSize.x == 0.0f || contentSize.y == 0.0f)
            {
                return;
            }
            var c = color;
            if (c.a < 1.0f / 255.0f)
            {
                return;
            }

            UpdateInnerMatrix();
        }
        public event TransformCallBack OnTransformChanged;
        public Rect TouchRect
        {
            get
            {
                if (projectionCamera == null)
                {
                    projectionCamera = DraveBex.Misc.GetMyCamera(this.gameObject);
                }

                // Each read converts the item's current placement to a screen rectangle, so it
                // tracks movement without caching.
                return DraveBex.Conversion.AEItemToRect(projectionCamera, this);
            }
        }
        void onTransformChanged(UnityEngine.Transform transform)
        {
            if (OnTransformChanged != null)
            {
                OnTransformChanged(transform);
            }
        }

        protected override void Awake()
        {
            base.Awake();

            transformValue = new TransformValueWatch(base.transform);
            transformValue.OnTransformChanged += onTransformChanged;
        }
        /// <summary>
        /// LateUpdate runs after every Update in the frame, so transform changes made during Update
        /// are reported in that same frame.
        /// </summary>
        protected virtual void LateUpdate()
        {
            transformValue.Update();
        }
        /// <summary>
        /// Destroying this component destroys its whole GameObject too.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (this.gameObject != null)
                UnityEngine.Object.Destroy(this.gameObject);
        }

        /// <summary>
        /// These explicit interface members expose the Unity object's own name, GameObject and
        /// Transform to IAEWidgetable users.
        /// </summary>
        string IAEWidgetable.name
        {
            get
            {
                return base.name;
            }
        }
        UnityEngine.GameObject IAEWidgetable.gameObject
        {
            get
            {
                return base.gameObject;
            }
        }
        UnityEngine.Transform IAEWidgetable.transform
        {
            get
            {
                return base.transform;
            }
        }
    }
    public class AEWidgetSprite : SpriteBase
    {
        /// <summary>
        /// Destroyed together with this component in OnDestroy.
        /// </summary>
        public UnityEngine.Material material;
        public int width;
        public int height;
        /// <summary>
        /// uv0 to uv3 go to the generator in this order. The defaults are the top-left, top-right,
        /// bottom-left and bottom-right corners of the full texture.
        /// </summary>
        public UnityEngine.Vector2 uv0;
        public UnityEngine.Vector2 uv1;

        public UnityEngine.Vector2 uv2;
        public UnityEngine.Vector2 uv3;

        public AEWidgetSprite() : base() { __reset_internal(); }

        public override UnityEngine.Vector2 contentSize { get { return new UnityEngine.Vector2(width, height); } }

        /// <summary>
        /// Defaults to a 64 x 64 quad with no material and the full texture. Reset restores these
        /// values after the base reset.
        /// </summary>
        void __reset_internal()
        {
            material = null;
            width = 64;
            height = 64;
            uv0 = new UnityEngine.Vector2(0, 1);
            uv1 = new UnityEngine.Vector2(1, 1);
            uv2 = new UnityEngine.Vector2(0, 0);
            uv3 = new UnityEngine.Vector2(1, 0);
        }
        public override void Reset()
        {
            base.Reset();
            __reset_internal();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (material != null)
                UnityEngine.Object.Destroy(material);
        }

        public override void Generate(AE.MeshGenerator gen)
        {
            if (!videoActive)
                return;

            if (manager == null)
                return;

            //check valid
            if (contentSize.x == 0.0f || contentSize.y == 0.0f)
            {
                return;
            }
            var c = color;
            if (c.a < 1.0f / 255.0f)
            {
                return;
            }

            //Modifer
            c.r *= c.a;
            c.g *= c.a;
            c.b *= c.a;

            //Generation
            if (blendAdd)
            {
                c.a = 0.0f;
            }

            UpdateInnerMatrix();

            gen.AddSprite(ref m_innerMatrix,
                          0, 0, width, height,
                          c, new UnityEngine.Vector2[] { uv0, uv1, uv2, uv3 },
                          material);
        }
    }
    /// <summary>
    /// Plain data for a sub-sprite drawn inside another item. Its own TRS matrix is applied after
    /// the parent matrix given to Generate, and its color is multiplied by the given color.
    /// </summary>
    public class Sprite
    {
        public UnityEngine.Vector2 anchor;
        public UnityEngine.Vector3 position;
        public UnityEngine.Vector3 rotation;
        public UnityEngine.Vector3 scale;
        public float width = 1;
        public float height = 1;
        public UnityEngine.Vector2 uv0 = UnityEngine.Vector2.zero;
        public UnityEngine.Vector2 uv1 = UnityEngine.Vector2.one;
        public UnityEngine.Color color = UnityEngine.Color.white;

        public Sprite()
        {
            anchor = UnityEngine.Vector2.zero;
            position = UnityEngine.Vector3.zero;
            rotation = UnityEngine.Vector3.zero;
            scale = UnityEngine.Vector3.one;
        }
        public Sprite(float width, float height)
        {
            this.width = width;
            this.height = height;

            anchor = UnityEngine.Vector2.zero;
            position = UnityEngine.Vector3.zero;
            rotation = UnityEngine.Vector3.zero;
            scale = UnityEngine.Vector3.one;
        }
        public Sprite(float width, float height, UnityEngine.Vector2 uv0, UnityEngine.Vector2 uv1)
        {
            this.width = width;
            this.height = height;

            this.uv0 = uv0;
            this.uv1 = uv1;

            anchor = UnityEngine.Vector2.zero;
            position = UnityEngine.Vector3.zero;
            rotation = UnityEngine.Vector3.zero;
            scale = UnityEngine.Vector3.one;
        }

        /// <summary>
        /// Rebuilt on every read from position, Euler rotation in degrees, and scale.
        /// </summary>
        UnityEngine.Matrix4x4 matrix { get { return UnityEngine.Matrix4x4.TRS(position, UnityEngine.Quaternion.Euler(rotation), scale); } }
        /// <summary>
        /// The v values are swapped in the call. For example, uv0 (0,0) and uv1 (1,1) are passed as
        /// 0, 1, 1, 0.
        /// </summary>
        public void Generate(UnityEngine.Matrix4x4 matrix, UnityEngine.Color color, AE.MeshGenerator gen, UnityEngine.Material mat = null)
        {
            var m = matrix * this.matrix;
            gen.AddSprite(ref m,
                          anchor.x, anchor.y, width, height,
                          this.color * color,
                          uv0.x, uv1.y, uv1.x, uv0.y,
                          mat);
        }
        /// <summary>
        /// Same as the material overload, but hands a texture to the generator.
        /// </summary>
        public void Generate(UnityEngine.Matrix4x4 matrix, UnityEngine.Color color, AE.MeshGenerator gen, UnityEngine.Texture tex = null)
        {
            var m = matrix * this.matrix;
            var c = this.color * color;

            gen.AddSprite(ref m,
                          anchor.x, anchor.y, width, height,
                          ref c,
                          uv0.x, uv1.y, uv1.x, uv0.y,
                          tex);
        }
    }

    /// <summary>
    /// AEWidgetのプラグインで使う、描画が主体となるSpriteのコンテナ
    /// </summary>
    public abstract class SpriteRenderer : SpriteBase
    {
        public override UnityEngine.Vector2 contentSize { get { return UnityEngine.Vector2.zero; } }
        /// <summary>
        /// Only videoActive stops this method. The early returns inside base.Generate do not end
        /// it, so the color work, matrix refresh and RenderSprite still run.
        /// </summary>
        public override void Generate(AE.MeshGenerator gen)
        {
            if (!videoActive)
                return;

            base.Generate(gen);

            var c = color;
            c.r *= c.a;
            c.g *= c.a;
            c.b *= c.a;

            //Generation
            if (blendAdd)
            {
                c.a = 0.0f;
            }

            UpdateInnerMatrix();

            //Renderer
            RenderSprite(m_innerMatrix, c, gen);
        }


        /// <summary>
        /// Receives the refreshed inner matrix and the prepared color. Subclasses emit their
        /// geometry here.
        /// </summary>
        protected abstract void RenderSprite(UnityEngine.Matrix4x4 matrix, UnityEngine.Color color, AE.MeshGenerator gen);
    }
}
