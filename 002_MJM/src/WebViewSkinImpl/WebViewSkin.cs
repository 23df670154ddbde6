/*
 * Builds the parts a skinned web view is made of: a textured frame with a close button, a
 * full-screen tinted sprite, a full-screen touch area, and a type that pairs the last two.
 * WebViewSkinDisp loads both textures from Resources and sizes the frame from the requested
 * rectangle, the padding and the resolution scale. It then reports the inner rectangle back for
 * the native view. The close button raises OnDown both when touched and from the Android back
 * button manager it registers with. Each type can be disposed more than once; later calls do
 * nothing.
 */
using UnityEngine;
using System;
using DraveBex;

namespace WebViewSkinImpl
{
    internal class CloseButton : AEWidget.AEWidgetSpriteTouchableBase, MJM.SystemUI.Android.IAndroidBackButton
    {
        /// <summary>
        /// Created per button from the skin texture and destroyed in Dispose.
        /// </summary>
        Material material;

        public AEWidget.EventHandlerObject OnDown = new AEWidget.EventHandlerObject();

        public CloseButton(Texture skin, int priority, AEAuthScreenManager aeManager)
            : base("closeButton", priority, aeManager)
        {
            // The sprite takes the texture's pixel size.
            aeSprite.width = skin.width;
            aeSprite.height = skin.height;

            material = new Material(Shader.Find("AEWidget/Transparent2D"));
            material.mainTexture = skin;
            aeSprite.material = material;

            var normalState = new AEWidget.State.VisibleSpriteState(aeSprite, true);
            // Both states show the same sprite, so pressing changes nothing visible; the
            // transition serves to fire OnDown.
            AEWidget.State.VisibleSpriteState pushState = new AEWidget.State.VisibleSpriteState(aeSprite, true);

            this.AddTransition(normalState, AEWidget.Command.MouseOnDown, pushState, (obj) => OnDown.Exec(this));

            SetState(normalState);
            //  Device の Back ボタンと等価であるべきなのでイベントを登録する

            MJM.SystemUI.Android.BackButtonEventManager.getInstance().pushButton(this);
        }

        public void onAndroidBackButtonPush()
        {
            this.OnDown.Exec(this);
        }

        private bool isDisposed = false;

        public override void Dispose()
        {
            // Keeps the base dispose, the unregister and the material destroy from running twice.
            if (isDisposed) return;

            base.Dispose();
            MJM.SystemUI.Android.BackButtonEventManager.getInstance().popMatchButton(this);
            UnityEngine.Object.Destroy(material);
            
            isDisposed = true;
        }
    }

    internal class WebViewSkinDisp : AEWidget.IAEWidget, IDisposable
    {
        /// <summary>
        /// Skin border around the web view area in unscaled units: 80 left and right, 30 top and
        /// bottom.
        /// </summary>
        private RectOffset skinOffset = new RectOffset(80, 80, 30, 30);

        public WebViewSkinDisp(Rect rect, RectOffset padding, int priority, AEAuthScreenManager aeManager)
        {
            var skinBody = Resources.Load("webviewSkinBody", typeof(Texture)) as Texture;

            // A missing texture throws before any widget is created, so nothing needs disposing on
            // that path.
            if (skinBody == null)
            {
                throw new NullReferenceException("webview webviewSkinBody texture not found.");
            }

            var closeButtonTexture = Resources.Load("webviewSkinCloseButton", typeof(Texture)) as Texture;

            if (closeButtonTexture == null)
            {
                throw new NullReferenceException("webview webviewSkinCloseButton texture not found.");
            }

            /* rect と padding をユーザー要望サイズに変換したもの */
            Rect dimension = calcRectDimension(rect, padding);

            /* 表示幅,高さ */
            Rect bodySize = getBodyRect(dimension);

            // Example: a 640 by 1136 request with 40 top and bottom padding at scale 1 gives 640
            // by 1056, then 800 by 1116 once the skin border is added.
            body = new AEWidget.TexturedRect((int)bodySize.width, (int)bodySize.height, aeManager);
            body.Skin = skinBody;

            //  常に SafeAreaScale に従う表示
            AEFunctions.ConnectToLayoutPivot(body.gameObject, aeManager, LayoutBase.MIDDLE_CENTER, LayoutMode.SAFE_AREA);

            //  MiddleCenter が原点であることに注意
            //  スキン上の原点が,プログラム上の矩形座標の左上になる
            body.transform.localPosition = new Vector3(-(body.Width * 0.5f), body.Height * 0.5f, 0.0f);
            body.transform.localScale = Vector3.one;

            // The button's priority is one above the body, and the Priority setter keeps that gap.
            closeButton = new CloseButton(closeButtonTexture, priority + 1, aeManager);

            //  ボタンをスキンの子にする
            closeButton.transform.parent = body.transform;
            // Placed at x = body width - 80 and y = -16 relative to the body origin.
            closeButton.transform.localPosition = new Vector3(bodySize.width - 80f, -16f, 0.0f);
            closeButton.transform.localScale = Vector3.one;

            // Setting Priority here also applies it to the body and the button.
            Priority = priority;
        }

        public bool IsHidden
        {
            // Derived from visible, which changes only through Visible.
            get { return !Visible; }
            set { Visible = !value; }
        }

        public string name
        {
            get { return body.name; }
            set { body.name = value; }
        }

        private bool isDisposed = false;

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        private bool visible;

        /// <summary>
        /// Applies to the frame and the button together.
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                body.Visible = value;
                closeButton.Visible = value;
            }
        }

        private int priority;

        public int Priority
        {
            get { return priority; }
            set
            {
                priority = value;
                body.Priority = value;
                closeButton.Priority = value + 1;
            }
        }

        public GameObject gameObject { get { return body.gameObject; } }
        public Transform transform { get { return body.transform; } }
        public SpriteBase aeItem { get { return body.aeItem; } }

        private AEWidget.TexturedRect body;

        private CloseButton closeButton;

        /// <summary>
        /// Exposes the button's own handler, so listeners added here fire on touch and on the
        /// Android back button.
        /// </summary>
        public AEWidget.EventHandlerObject OnDown
        {
            get
            {
                return closeButton.OnDown;
            }
        }

        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            // Parts are nulled after disposal, and isDisposed makes later calls return at once.
            if (closeButton != null)
            {
                closeButton.Dispose();
                closeButton = null;
            }

            if (body != null)
            {
                body.Dispose();
                body = null;
            }

            isDisposed = true;
        }

        public Rect GetWebViewRect()
        {
            float scale = MJM.ScreenUtil.getResolutionScale();
            // Example at scale 1 with a body rect of (100, 20, 800, 1116) on a 1156-pixel-high
            // screen: x = 180, y = 1156 - 1136 + 30 = 50, width = 640, height = 1056.
            Rect rect = Conversion.AEItemToRect(this.body.aeItem);

            //  スキンのオフセット分を追加
            rect.x += skinOffset.left * scale;

            // Screen.height - yMax measures the body's top edge from the top of the screen; the
            // scaled top border is then skipped.
            rect.y = Screen.height - rect.yMax + skinOffset.top * scale;

            //  スキンのオフセット分を減らす
            rect.width -= (skinOffset.left + skinOffset.right) * scale;
            rect.height -= (skinOffset.bottom + skinOffset.top) * scale;

            return rect;
        }

        private Rect calcRectDimension(Rect rect, RectOffset padding)
        {
            float scale = MJM.ScreenUtil.getResolutionScale();

            // The padding is multiplied by the scale while the height is divided by it, and the
            // width is kept as given. Example: height 1136, padding 40 + 40, scale 2 gives 568 -
            // 160 = 408.
            float f = padding.vertical * scale;
            float h = rect.height * (1.0f / scale);

            Rect dim = new Rect(0.0f, 0.0f, rect.width, h - f);

            return dim;
        }

        private Rect getBodyRect(Rect rect)
        {
            // The constructor uses only the width and height of this result; x and y shift the
            // origin by the border.
            float x = rect.x - skinOffset.left;
            float y = -rect.y + skinOffset.top;
            float w = rect.width + (skinOffset.left + skinOffset.right);
            float h = rect.height + (skinOffset.top + skinOffset.bottom);

            return new Rect(x, y, w, h);
        }
    }

    internal class BlackScreen : IDisposable
    {
        DraveBex.AESprite sprite;
        Color color;

        public BlackScreen(Color color, int priority, AEAuthScreenManager aeManager)
        {
            // A screen-size sprite anchored bottom-left, sized once from the screen at
            // construction.
            sprite = AEItemCreator.CreateAESprite("BLACK_SCREEN", aeManager, Screen.width, Screen.height);
            sprite.priority = priority;
            sprite.gameObject.SetAnchorPoint(LayoutPivot.BottomLeft);

            this.color = color;
            sprite.color = color;
        }

        public void Dispose()
        {
            if (sprite == null)
            {
                return;
            }

            UnityEngine.Object.Destroy(sprite.gameObject);
            sprite = null;
        }

        /// <summary>
        /// Hiding sets the color to clear instead of removing the sprite; showing restores the
        /// color given at construction.
        /// </summary>
        public void SetActive(bool active)
        {
            if (active)
            {
                sprite.color = color;
            }
            else
            {
                sprite.color = Color.clear;
            }
        }
    }

    internal class TouchMask : IDisposable
    {
        TouchWrapper.TouchArea touch_area;
        TouchWrapper.TouchAreaGroupName touchGroupName;
        bool isRegistered = false;

        public TouchMask(TouchWrapper.TouchAreaGroupName touchGroupName, int priority = 0, bool is_pass_through = false, TouchWrapper.TouchAreaEventHandler touch_event = null)
        {
            this.touchGroupName = touchGroupName;

            Rect rect = new Rect(0, 0, Screen.width, Screen.height);
            // The touch area covers the whole screen, expanded by
            // FullScreenMaskSprite.TouchExpandOffest.
            MJM.Collider2D.ICollider2D collider2d = new MJM.Collider2D.RectCollider(rect);
            collider2d.Expand(MJM.SystemUI.FullScreenMaskSprite.TouchExpandOffest);
            touch_area = new TouchWrapper.TouchArea("ItemMenuPage_TouchMask", collider2d, priority);

            if(is_pass_through)
            {
                touch_area.IsPassThrough = true;
            }
            if (touch_event != null)
            {
                // The same handler receives both began and entered events.
                touch_area.FingerTouchBeginEventHandler += touch_event;
                touch_area.FingerTouchEnteredEventHandler += touch_event;
            }

            // Registers at once; because TouchManager queues additions, the area takes part from
            // its next Update.
            SetActive(true);
        }

        public void Dispose()
        {
            if (touch_area != null)
            {
                // Unregisters before dropping the area, so a second Dispose finds it null and does
                // nothing.
                SetActive(false);
                touch_area = null;
            }
        }

        public void SetActive(bool active)
        {
            if (active)
            {
                // isRegistered keeps additions and removals paired, so repeated calls queue no
                // duplicates.
                if (isRegistered)
                {
                    return;
                }

                TouchWrapper.TouchManager.AddTouchArea(touch_area, touchGroupName);
                isRegistered = true;
            }
            else
            {
                if (!isRegistered)
                {
                    return;
                }

                TouchWrapper.TouchManager.RemoveTouchArea(touch_area);
                isRegistered = false;
            }
        }
    }

	internal class ColoredTouchMask : System.IDisposable {
		BlackScreen screen;
		TouchMask mask;

		public ColoredTouchMask(Color color, int priority, TouchWrapper.TouchAreaGroupName touchGroupName, AEAuthScreenManager aeManager){
			screen = new BlackScreen (color, priority, aeManager);
            // Tint and touch area share one priority, and the touch area is created without
            // pass-through.
            mask = new TouchMask (touchGroupName, priority, false);
		}

		public bool IsHidden {
			// Write-only: hiding removes the touch area from TouchManager and clears the tint, and
			// showing re-adds the area and restores the tint.
			set {
				mask.SetActive (!value);
				screen.SetActive (!value);
			}
		}

		public void Dispose(){
			if (screen != null) {
				screen.Dispose ();
				screen = null;
			}

			if (mask != null) {
				mask.Dispose ();
				mask = null;
			}
		}
	}
}
