/*
 * One component serves three resign-related buttons, told apart by the EntryId passed to Init.
 * Every event is forwarded to GameManager together with that type, so the manager can tell which
 * button acted. When Init creates a collider it picks the touch area for that type, and it always
 * returns the collider disabled. As with the other buttons, Init must run before any event, and a
 * press shows the pressed state only for a pointer that GameManager accepts.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Selnolix.Mahjong
{
    public class ResignButton : ButtonBase
    {
        /// <summary>
        /// タッチ判定エリアの座標点
        /// </summary>
        public Vector2 mTouchOffset   = new Vector2( 1215.0f, -75.0f );
        /// <summary>
        /// タッチ判定エリアのサイズ
        /// </summary>
        public Vector2 mTouchSize     = new Vector2( 120.0f, 60.0f );
        /// <summary>
        /// OKボタンのタッチ判定エリアの座標点
        /// </summary>
        public Vector2 mTouchOffsetOk = new Vector2( 0.0f, 0.0f );
        /// <summary>
        /// OKボタンのタッチ判定エリアのサイズ
        /// </summary>
        public Vector2 mTouchSizeOk = new Vector2( 110.0f, 70.0f );
        /// <summary>
        /// NGボタンのタッチ判定エリアの座標点
        /// </summary>
        public Vector2 mTouchOffsetNg = new Vector2( 0.0f, 0.0f );
        /// <summary>
        /// NGボタンのタッチ判定エリアのサイズ
        /// </summary>
        public Vector2 mTouchSizeNg = new Vector2( 110.0f, 70.0f );
        /// <summary>
        /// GameManager参照
        /// </summary>
        GameManager mGameManager = null;
        /// <summary>
        /// ボタンのタイプ
        /// </summary>
        EntryId mButtonType;

        #region Unity標準系関数

        private void Awake()
        {
            onClick.AddListener(   OnButtonClick );
            onEnter.AddListener(   OnButtonEnter );
            onExit .AddListener(   OnButtonExit  );
            onDown .AddListener(   OnButtonDown  );
            onUp   .AddListener(   OnButtonUp    );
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

        public BoxCollider2D Init( GameManager manager, EntryId buttontype )
        {
            mGameManager = manager;
            // The type is stored for every later event, and all handlers pass it to GameManager.
            mButtonType = buttontype;
            BoxCollider2D collider = this.gameObject.GetComponent<BoxCollider2D>();
            if ( collider == null ) {
                collider = this.gameObject.AddComponent<BoxCollider2D>();
                // BT_end, Resign_Ok and Resign_Ng each get their own offset and size; any other
                // type leaves the new collider with the shape AddComponent gave it.
                if ( buttontype == EntryId.BT_end ) {
                    collider.offset = mTouchOffset;
                    collider.size   = mTouchSize;
                }
                else if ( buttontype == EntryId.Resign_Ok ) {
                    // With the default values the OK and NG areas are the same, 110 by 70 at zero
                    // offset, while BT_end sits at 1215,-75 with a size of 120 by 60.
                    collider.offset = mTouchOffsetOk;
                    collider.size   = mTouchSizeOk;
                }
                else if ( buttontype == EntryId.Resign_Ng ) {
                    collider.offset = mTouchOffsetNg;
                    collider.size   = mTouchSizeNg;
                }
            }
            // The collider is disabled whatever the type, and enabling it is left to the caller.
            collider.enabled = false;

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
            // Releasing outside the area never counts as a click.
            if ( isOut ) {
                return false;
            }

            return mGameManager.IsPointClick(pointerId);
        }

        /// <summary>
        /// Entering sets nothing; the pressed state comes only from OnButtonDown.
        /// </summary>
        public void OnButtonEnter( PointerEventData eventData )
        {
        }

        public void OnButtonExit( PointerEventData eventData )
        {
            mGameManager.ResignButtonDown( mButtonType, false );
        }

        public void OnButtonDown( PointerEventData eventData )
        {
            // ResignButtonDown(type, true) runs only for a pointer that GameManager accepts.
            if ( mGameManager.SetPointerId( eventData.pointerId ) ) {
                mGameManager.ResignButtonDown( mButtonType, true );
            }
        }

        public void OnButtonUp( PointerEventData eventData )
        {
            // After the pointer is reset, the pressed state for this type is always cleared.
            mGameManager.ResetPointerId( eventData.pointerId );
            mGameManager.ResignButtonDown( mButtonType, false );
        }

        public void OnButtonClick( PointerEventData eventData )
        {
            // The click reports only the stored type, and GameManager decides what each type does.
            mGameManager.ResignButtonClick( mButtonType );
        }

        #endregion
    }
}
