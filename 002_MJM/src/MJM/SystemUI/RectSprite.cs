/*
 * Simple rectangle widgets and a full-screen touch blocker. RectSprite draws a coloured rectangle
 * on a given screen manager, or on the System screen when none is given. TouchableRectSprite does
 * the same, but also owns a touch area at a priority and starts in a visible state. TouchMask has
 * no sprite: it registers a screen-sized touch area, widened by FullScreenMaskSprite's offset, and
 * can route touch-begin and touch-enter events to a handler until disposed.
 */
using UnityEngine;
using DraveBex;

using AEWidget.State;

namespace MJM.SystemUI {
	internal class RectSprite : AEWidget.AEWidgetSpriteBase {
		public RectSprite(string name = "RectSprite", Rect rect = new Rect(), Color color = new Color(), global::AEAuthScreenManager manager = null) : base(name, manager != null ? manager : AEFunctions.GetAEManager(AEScreens.System)) {
			aeSprite.width = (int)rect.width;
			aeSprite.height = (int)rect.height;
			// y is negated, so rect.y measures downward from the origin.
			transform.localPosition = new Vector3(rect.x, -rect.y);
			aeItem.color = color;
		}
		public RectSprite(string name = "RectSprite", Rect rect = new Rect(), Color color = new Color(), AEScreens screen = AEScreens.System) : this(name, rect, color, AEFunctions.GetAEManager(screen)) { }
	}

	internal class TouchableRectSprite : AEWidget.AEWidgetSpriteTouchableBase {
		public TouchableRectSprite(string name, Rect rect, int priority, Color color, global::AEAuthScreenManager manager) : base(name, priority, manager) {
			aeSprite.width = (int)rect.width;
			aeSprite.height = (int)rect.height;
			transform.localPosition = new Vector3(rect.x, -rect.y);
			aeSprite.color = color;
			// Called once size and position are set, so the touch area is refreshed from the final
			// rectangle.
			touchArea.AreaUpdate();
			VisibleSpriteState visibleState = new VisibleSpriteState(aeSprite, true);
			SetState(visibleState);
		}
		public TouchableRectSprite(string name = "RectSprite", Rect rect = new Rect(), int priority = 0, Color color = new Color(), AEScreens screen = AEScreens.System) : this(name, rect, priority, color, AEFunctions.GetAEManager(screen)) { }
	}

	public class TouchMask: System.IDisposable {

		TouchWrapper.TouchArea m_mask_touch_area;
		
		//　タッチマスクの作成
		public TouchMask(
			string in_name,
			TouchWrapper.TouchAreaGroupName in_group_name,
			int in_priority = 0,
			bool is_pass_through = false,
			bool is_look_enter = true,
			TouchWrapper.TouchAreaEventHandler in_touch_event = null)
		{
			// フルサイズマスク作成
			UnityEngine.Rect free_rect = new UnityEngine.Rect ( 0.0f, 0.0f, UnityEngine.Screen.width, UnityEngine.Screen.height );
			MJM.Collider2D.ICollider2D collider = new MJM.Collider2D.RectCollider( free_rect );
			collider.Expand(FullScreenMaskSprite.TouchExpandOffest);
			m_mask_touch_area = new TouchWrapper.TouchArea(
				in_name,
				collider,
				in_priority );

			// Only raises the flag; false leaves the TouchArea's own default in place.
			if(is_pass_through) {
				m_mask_touch_area.IsPassThrough = true;
			}

			// Touch_Areaを追加
			if( in_touch_event != null )
			{
				m_mask_touch_area.FingerTouchBeginEventHandler += in_touch_event;
				// With is_look_enter the handler also receives FingerTouchEntered events, not only
				// touch begins.
				if(is_look_enter) {
					m_mask_touch_area.FingerTouchEnteredEventHandler += in_touch_event;
				}
			}
			TouchWrapper.TouchManager.AddTouchArea( m_mask_touch_area, in_group_name );
		}
		// TouchMaskを終了させて、SystemTouchListの要素から削除してやる
		public void Dispose()
		{
			// Null after the first call, so repeated Dispose calls do nothing.
			if( m_mask_touch_area != null ) {
				TouchWrapper.TouchManager.RemoveTouchArea( m_mask_touch_area );
				m_mask_touch_area	=	null;
			}
		}
	}
}
