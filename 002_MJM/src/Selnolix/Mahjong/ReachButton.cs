/*
 * Forwards the reach button's pointer events to GameManager, the same way the other single buttons
 * do. Awake hooks the handlers, and Init stores the manager and returns the button's collider
 * disabled. Init must precede any event, because the handlers and hit-test overrides use
 * mGameManager. Only a press on a pointer that GameManager accepts turns ReachButtonDown on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Selnolix.Mahjong
{
    public class ReachButton : ButtonBase
    {
        /// <summary>
        /// タッチ判定エリアの座標点
        /// </summary>
        public Vector2 mTouchOffset = new Vector2( 0.0f, 0.0f);
        /// <summary>
        /// タッチ判定エリアのサイズ
        /// </summary>
        public Vector2 mTouchSize = new Vector2( 132.0f, 72.0f);
        /// <summary>
        /// GameManager参照
        /// </summary>
        GameManager mGameManager = null;

        #region Unity標準系関数

        private void Awake()
        {
            onClick.AddListener( OnButtonClick );
            onEnter.AddListener( OnButtonEnter );
            onExit .AddListener( OnButtonExit );
            onDown .AddListener( OnButtonDown );
            onUp   .AddListener( OnButtonUp );
        }

        // Use this for initialization
        void Start ()
        {

        }

        // Update is called once per frame
        void Update ()
        {

        }

        #endregion

        #region スクリプトからのcall系

        public BoxCollider2D Init(GameManager manager)
        {
            mGameManager = manager;
            BoxCollider2D collider = this.gameObject.GetComponent<BoxCollider2D>();
            if ( collider == null ) {
                // The default touch area is applied only when the collider is created here; an
                // existing collider keeps its shape.
                collider        = this.gameObject.AddComponent<BoxCollider2D>();
                collider.offset = mTouchOffset;
                collider.size   = mTouchSize;
            }
            // The collider is left disabled, and the caller enables the returned collider when the
            // button should respond.
            collider.enabled    = false;

            return collider;
        }

        #endregion

        #region EVENT TRIGGER

        public override bool IsPointEnter( int pointerId )
        {
            return mGameManager.IsPointerEnter( pointerId );
        }

        public override bool IsPointClick( int pointerId, bool isOut )
        {
            // A release outside the area is never treated as a click.
            if ( isOut ) {
                return false;
            }

            return mGameManager.IsPointClick( pointerId );
        }
        
        /// <summary>
        /// Entering sets no pressed state, unlike MainButton; only OnButtonDown turns it on.
        /// </summary>
        public void OnButtonEnter( PointerEventData eventData )
        {
        }

        public void OnButtonExit( PointerEventData eventData )
        {
            mGameManager.ReachButtonDown( false );
        }

        public void OnButtonDown( PointerEventData eventData )
        {
            // ReachButtonDown(true) runs only when GameManager takes this pointer id.
            if ( mGameManager.SetPointerId( eventData.pointerId ) ) {
                mGameManager.ReachButtonDown( true );
            }
        }

        public void OnButtonUp( PointerEventData eventData )
        {
            // Release always clears the pressed state after the pointer is reset.
            mGameManager.ResetPointerId( eventData.pointerId );
            mGameManager.ReachButtonDown( false );
        }

        public void OnButtonClick( PointerEventData eventData )
        {
            mGameManager.ReachButtonClick();
        }

        #endregion
    }
}
