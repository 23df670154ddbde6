/*
 * Connects an exit button's pointer events to GameManager, which tracks the active pointer id and
 * performs the exit. Awake subscribes the four handlers. Init must then store the manager before
 * any event arrives, because every handler calls through mGameManager. Init also returns a
 * disabled BoxCollider2D for the caller to enable. A press shows as pressed only when the manager
 * accepts the pointer id, and a release frees that id and clears the pressed state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Selnolix.Mahjong
{
    public class ExitButton : ButtonBase
    {
        GameManager mGameManager;
        /// <summary>
        /// Offset and size are applied only when Init adds a new collider; an existing
        /// BoxCollider2D keeps its own values.
        /// </summary>
        Vector2 mTouchOffset = new Vector2(64.0f, -75f);
        Vector2 mTouchSize = new Vector2(120f, 60f);

        void Awake()
        {
            this.onClick.AddListener(OnButtonClick);
            this.onExit.AddListener(OnButtonExit);
            this.onDown.AddListener(OnButtonDown);
            this.onUp.AddListener(OnButtonUp);
        }

        public BoxCollider2D Init(GameManager manager)
        {
            this.mGameManager = manager;

            BoxCollider2D boxCollider2D = this.gameObject.GetComponent<BoxCollider2D>();
            if (boxCollider2D == null)
            {
                boxCollider2D = this.gameObject.AddComponent<BoxCollider2D>();

                boxCollider2D.offset = mTouchOffset;
                boxCollider2D.size = mTouchSize;
            }
            // The collider is disabled on every Init, including when it was already present, so
            // touches are ignored until the caller enables it.
            boxCollider2D.enabled = false;

            return boxCollider2D;
        }

        public override bool IsPointEnter(int pointerId)
        {
            return this.mGameManager.IsPointerEnter(pointerId);
        }

        /// <summary>
        /// A release that ends outside the button never counts as a click, whatever the manager
        /// would report.
        /// </summary>
        public override bool IsPointClick(int pointerId, bool isOut)
        {
            if (isOut)
            {
                return false;
            }

            return this.mGameManager.IsPointClick(pointerId);
        }
        
        public void OnButtonExit(PointerEventData eventData)
        {
            this.mGameManager.ExitButtonDown(false);
        }

        public void OnButtonDown(PointerEventData eventData)
        {
            // The pressed state is set only when SetPointerId returns true for this event's
            // pointer.
            if (this.mGameManager.SetPointerId(eventData.pointerId))
            {
                this.mGameManager.ExitButtonDown(true);
            }
        }

        public void OnButtonUp(PointerEventData eventData)
        {
            this.mGameManager.ResetPointerId(eventData.pointerId);
            this.mGameManager.ExitButtonDown(false);
        }

        public void OnButtonClick(PointerEventData eventData)
        {
            //終了する
            this.mGameManager.ExitButtonClick();
        }
    }
}
