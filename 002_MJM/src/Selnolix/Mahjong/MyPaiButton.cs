/*
 * Drives one tile of the player's hand by turning pointer events on the tile into GameManager
 * calls that carry its own index and animator, so the manager knows which tile acted. It also
 * exposes setters the manager uses to fire animator triggers, show or hide the zoom view, tint the
 * tile and toggle its collider. InitButton must run before any event or setter, because it fills
 * the manager, index, animator, image and collider fields they all use. Entry, click and upward
 * flick are each checked with GameManager by pointer id before they fire.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Selnolix.Mahjong
{
    public class MyPaiButton : ButtonBase
    {
        /// <summary>
        /// zoom用のアニメータ
        /// </summary>
        Animator mZoomAnimater = null;
        /// <summary>
        /// 牌表示用アニメータ
        /// </summary>
        public Animator mAnimater = null;
        /// <summary>
        /// zoom用のGameObject
        /// </summary>
        public GameObject mZoomObject = null;
        /// <summary>
        /// InitButton overwrites this with the Image on this object, replacing any inspector
        /// assignment.
        /// </summary>
        public UnityEngine.UI.Image mUIImage = null;
        /// <summary>
        /// color
        /// </summary>
        Color mBaseColor;
        /// <summary>
        /// タッチ判定エリアの座標点
        /// </summary>
        public Vector2 mTouchOffset = new Vector2( 0.0f, -10.0f );
        /// <summary>
        /// タッチ判定エリアのサイズ
        /// </summary>
        public Vector2 mTouchSize = new Vector2( 56.0f, 140.0f );
        /// <summary>
        /// タッチ判定用のCollider
        /// </summary>
        BoxCollider2D   mCollider;
        /// <summary>
        /// GameManager参照
        /// </summary>
        GameManager mGameManager;
        /// <summary>
        /// 自らのIndex
        /// </summary>
        int mIndex;

        #region Unity系関数

        private void Awake()
        {
            onClick.AddListener( OnPaiClick );
            onEnter.AddListener( OnPaiEnter );
            onExit .AddListener( OnPaiExit );
            onDown.AddListener( OnPaiDown );
            onUp.AddListener( OnPaiUp );
            onFlick.AddListener( OnPaiFlick );
        }

        // Use this for initialization
        void Start ()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        #endregion

        #region スクリプトからのcall系

        public override bool IsPointEnter( int pointerId )
        {
            return mGameManager.IsPaiPointerEnter( pointerId, mIndex );
        }

        public override bool IsPointClick( int pointerId, bool isOut )
        {
            return mGameManager.IsPointClick( pointerId );
        }

        public override bool IsFlickDirection( FlickEventData eventData )
        {
            // Only an upward flick can fire onFlick; other directions are rejected before
            // GameManager is asked.
            if ( eventData.flickDirection != SelnolixInput.FlickDirection.Up ) {
                return false;
            }

            return mGameManager.IsPointFlick( eventData.pointerId );
        }

        public void InitButton( GameManager manager, int index )
        {
            mGameManager    = manager;
            mIndex          = index;
            // mAnimater and mZoomAnimater both come from the parent's Animator, so tile and zoom
            // triggers go to the same component; inspector values are replaced here.
            mAnimater       = this.transform.parent.GetComponent<Animator>();
            mUIImage        = this.gameObject.GetComponent<UnityEngine.UI.Image>();
            // The current colour is saved so SetDoraColor(false) can restore it; calling
            // InitButton again after a tint would save the tinted colour instead.
            mBaseColor      = mUIImage.color;
            // The parent must have a child at this path, otherwise Find returns null and reading
            // gameObject throws.
            mZoomObject     = this.transform.parent.Find("Zoom/Zugara_XX").gameObject;
            mZoomAnimater   = this.transform.parent.GetComponent<Animator>();
            mCollider       = this.gameObject.GetComponent<BoxCollider2D>();
            if ( mCollider == null ) {
                mCollider           = this.gameObject.AddComponent<BoxCollider2D>();
                mCollider.offset    = mTouchOffset;
                mCollider.size      = mTouchSize;
            }

            // SetCollider later turns hit-testing on and off; until then the tile ignores touches.
            mCollider.enabled   = false;
        }

        public void SetGuide( bool enable )
        {
            if ( enable ) {
				// Enable and disable set different trigger ids, and neither resets the other's
				// trigger.
				mAnimater.SetTrigger( 1729890542 );
            } else {
				mAnimater.SetTrigger( -102796641 );
            }
        }

        public void SetCollider( bool enable )
        {
            mCollider.enabled = enable;
        }

        public void SetZoomWindow( bool enable )
        {
            if ( enable ) {
				// Resetting the opposite trigger first keeps a still-pending show or hide from
				// firing after this call.
				mZoomAnimater.ResetTrigger( -571090437 );
				mZoomAnimater.SetTrigger( -116078051 );
            } else {
				mZoomAnimater.ResetTrigger( -116078051 );
				mZoomAnimater.SetTrigger( -571090437 );
            }
        }

        public void SetAnime( int state, int hash, int layer = 0 )
        {
            if ( mAnimater.isActiveAndEnabled ) {
                mAnimater.ResetTriggerAll();
                // The trigger is set only when the layer's current state short-name hash differs
                // from state, so asking for the state already playing adds no trigger; an inactive
                // or disabled animator gets nothing.
                if ( mAnimater.GetCurrentAnimatorStateInfo( layer ).shortNameHash != state ) {
                    mAnimater.SetTrigger( hash );
                }
            }
        }

        #endregion

        #region EVENTTRIGGER

        public void OnPaiEnter( PointerEventData eventData )
        {
            // Entry is acted on only if GameManager accepts the pointer id; the manager then
            // receives this tile's animator and index, and this button as the zoom source.
            if ( mGameManager.IsPointerEnter( eventData.pointerId ) ) {
                mGameManager.OnPaiEnter( mAnimater, mIndex );
                mGameManager.SetPaiZoomObject( this, mIndex );
            }
        }

        public void OnPaiExit( PointerEventData eventData )
        {
            // Leaving the tile always hides the zoom and clears the manager's zoom target, with no
            // pointer check.
            SetZoomWindow( false );
            mGameManager.ResetPaiZoomObject();
        }

        public void OnPaiDown( PointerEventData eventData )
        {
            // The result of SetPointerId is ignored here, unlike the single buttons, which show a
            // pressed state only on acceptance.
            mGameManager.SetPointerId( eventData.pointerId );
        }

        public void OnPaiUp( PointerEventData eventData )
        {
            // Release goes through ResetPaiPointerId rather than ResetPointerId.
            mGameManager.ResetPaiPointerId( eventData.pointerId );
        }

        public void OnPaiClick( PointerEventData eventData )
        {
            // The zoom is closed before the manager handles the click, and the same order is used
            // for the flick.
            SetZoomWindow( false );
            mGameManager.OnPaiClick( mAnimater, mIndex );
        }

        public void OnPaiFlick( FlickEventData eventData )
        {
            SetZoomWindow( false );
            mGameManager.OnPaiFlick( mAnimater, mIndex );
        }
        #endregion

        /// <summary>
        /// マイ色強調
        /// </summary>
        /// <param name="flag"></param>
        public void SetDoraColor( bool flag )
        {
            if ( flag ) {
                // A fixed tint replaces the image colour; false restores the colour saved in
                // InitButton.
                mUIImage.color = new Color( 1.0f, 1.0f, 0.25f, 1.0f );
            } else {
                mUIImage.color = mBaseColor;
            }
        }
    }
}
