/*
 * Sprites that tint a screen rectangle and register a touch area over the same rectangle at the
 * given priority, so the mask takes touches in that area. MaskSprite takes any rectangle and
 * colour. FullScreenMaskSprite covers the whole screen in half-transparent black and widens its
 * touch area past the edges.
 */
using UnityEngine;
using TouchWrapper;
using MJM.Collider2D;
using DraveBex;

namespace MJM.SystemUI {
	internal class MaskSprite : AEWidget.AEWidgetSpriteBase {
		TouchArea touchArea;

		public MaskSprite(Rect rect, Color col, int priority, AEScreens screen) : this(rect, null, col, priority, screen) { }
		protected MaskSprite(Rect rect, RectOffset touchExpand, Color col, int priority, AEScreens screen) : base("MaskSprite", AEFunctions.GetAEManager(screen)) {
			aeSprite.width = (int)rect.width;
			aeSprite.height = (int)rect.height;
			// Rect y is negated for the local position, which places the sprite rect.y units below
			// the origin.
			transform.localPosition = new Vector3(rect.x, -rect.y);
			aeSprite.color = col;
			Priority = priority;
			RectCollider collider = new RectCollider(rect);
			if(touchExpand != null) {
				collider.Expand(touchExpand);
			}
			touchArea = new TouchWrapper.TouchArea("MaskSprite", collider, priority);
			TouchManager.AddTouchArea(touchArea, AEWidget.TouchArea.AEScreensToTouchAreaGroupName(screen));
		}
		/// <summary>
		/// Guarded by touchArea, so a second call does nothing.
		/// </summary>
		public override void Dispose() {
			if(touchArea != null) {
				base.Dispose();
				TouchManager.RemoveTouchArea(touchArea);
				touchArea = null;
			}
		}
		public bool Visible {
			get {
				return base.Visible;
			}
			set {
				base.Visible = value;
				// A hidden mask makes its touch area pass-through instead of catching touches.
				this.touchArea.IsPassThrough = !value;
			}
		}
	}

	internal class FullScreenMaskSprite : MaskSprite {
		/// <summary>
		/// Widens the touch area by 15 units beyond the screen edge on every side.
		/// </summary>
		static readonly int EXPAND_OFFSET = 15;
		public static readonly RectOffset TouchExpandOffest = new RectOffset(EXPAND_OFFSET, EXPAND_OFFSET, EXPAND_OFFSET, EXPAND_OFFSET);
		public FullScreenMaskSprite(int priority, AEScreens screen) : base(new Rect(0, 0, Screen.width, Screen.height), TouchExpandOffest, new Color(0, 0, 0, 0.5f), priority, screen) { }
	}
}
