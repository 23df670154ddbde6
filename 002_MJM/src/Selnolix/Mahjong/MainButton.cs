/*
 * Wraps a touch button whose input events are all forwarded to a GameManager. Awake subscribes the
 * five handlers to the base class events. Init must then be called with the manager before any
 * event arrives, because every handler and both hit-test overrides use mGameManager. Init returns
 * the button's BoxCollider2D disabled, so the caller decides when the button starts accepting
 * touches.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Selnolix.Mahjong
{
    public class MainButton : ButtonBase
    {
        /// <summary>
        /// タッチ判定エリアの座標点
        /// </summary>
        public Vector2 mTouchOffset = new Vector2( 0.0f, 70.0f );
        /// <summary>
        /// タッチ判定エリアのサイズ
        /// </summary>
        public Vector2 mTouchSize = new Vector2( 140.0f, 144.0f );
        /// <summary>
        /// GameManager参照
        /// </summary>
        GameManager mGameManager = null;

        #region Unity標準系関数

        private void Awake()
        {
            onClick .AddListener( OnButtonClick );
            onEnter .AddListener( OnButtonEnter );
            onExit  .AddListener( OnButtonExit );
            onDown  .AddListener( OnButtonDown );
            onUp    .AddListener( OnButtonUp );
        }

        void Start()
        {

        }

        void Update()
        {

        }
        
        #endregion

        #region ScriptからのCall系

        public BoxCollider2D Init( GameManager manager )
        {
            mGameManager = manager;
            BoxCollider2D collider = this.gameObject.GetComponent<BoxCollider2D>();
            if ( collider == null ) {
                collider            = this.gameObject.AddComponent<BoxCollider2D>();
                // Offset and size are applied only to a collider created here; a BoxCollider2D
                // already on the object keeps its own shape.
                collider.offset     = mTouchOffset;
                collider.size       = mTouchSize;
            }

            // The collider is disabled in both cases, so the button ignores touches until the
            // caller enables the returned collider.
            collider.enabled        = false;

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
            // A release outside the button never counts as a click, whatever GameManager would
            // report.
            if ( isOut ) {
                return false;
            }

            return mGameManager.IsPointClick(pointerId);
        }

        public void OnButtonEnter( PointerEventData eventData )
        {
            // Entering shows the pressed state without checking the pointer id, and exiting clears
            // it.
            mGameManager.MainButtonDown( true );
        }

        public void OnButtonExit( PointerEventData eventData )
        {
            mGameManager.MainButtonDown( false );
        }

        public void OnButtonDown( PointerEventData eventData )
        {
            // The pressed state is shown only when GameManager accepts this pointer id; a rejected
            // pointer leaves the state untouched.
            if ( mGameManager.SetPointerId( eventData.pointerId ) ) {
                mGameManager.MainButtonDown( true );
            }
        }

        public void OnButtonUp( PointerEventData eventData )
        {
            // MainButtonDown(false) runs after the reset whatever ResetPointerId does with the id,
            // so release always drops the pressed state.
            mGameManager.ResetPointerId( eventData.pointerId );
            mGameManager.MainButtonDown( false );
        }

        public void OnButtonClick( PointerEventData eventData )
        {
            mGameManager.MainButtonClick();
        }

        #endregion
    }
}
