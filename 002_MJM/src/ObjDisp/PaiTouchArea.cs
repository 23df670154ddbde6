/*
 * Wraps one TouchArea registered with TouchManager in the GameConsole group, covering a single
 * tile. A 3D object is measured as a fixed-size box around its projected screen position, and a
 * sprite by its own rectangle. While a finger is down, the begin handler has fired and pushedTime
 * runs, provided OnUpdate_WithAssist is called each frame; once the timer reaches 0.4 seconds the
 * assist marks are requested once. Lifting the finger or calling disableTouchArea clears the press
 * and erases any marks shown, and an area can be enabled only once until it is disabled.
 */
using UnityEngine;
using TouchWrapper;
using MJM;

namespace ObjDisp {
	/// <summary>
	/// 牌のタッチ領域: a touch area laid over one tile (a 3D tile object or a 2D sprite). It calls
	/// the given handlers with the tile's identifier, and a long press shows the assist marks.
	/// </summary>
	public class PaiTouchArea {
		/// <summary>アシストの種類</summary>
		public enum AssistType {
			SAME_PAI,		// 同じ牌
			DORA_PAI,		// ドラ
		}

		/// <summary>タッチされた牌の識別子</summary>
		public class Identifier {
			public PaiNum m_painum;
			public int m_group;
			public int m_id;

			public Identifier(PaiNum in_painum, int in_group, int in_id) {
				m_painum = in_painum;
				m_group = in_group;
				m_id = in_id;
			}
		}

		public delegate void OnTouchFunc(Identifier in_identifier);

		/// <summary>長押しと判定する秒数</summary>
		private const float LONG_PRESS_SEC = 0.4f;
		/// <summary>3D牌のタッチ領域の大きさ（画面上）</summary>
		private static readonly Vector2 PAI_3D_SIZE = new Vector2(40f, 56f);

		private string m_name;
		private TouchArea m_touch_area;
		private OnTouchFunc m_touch_begin_func;
		private OnTouchFunc m_touch_move_func;
		private OnTouchFunc m_touch_end_func;
		private Identifier m_identifier;
		/// <summary>
		/// Set by onBegin and cleared by release; the press timer advances only while it is set.
		/// </summary>
		private bool m_is_pushed;
		/// <summary>
		/// Keeps marks to one request per press, and tells release whether marks need erasing.
		/// </summary>
		private bool m_is_assisting;

		/// <summary>押されている時間（押されていなければ0）</summary>
		public float pushedTime { get; private set; }

		public PaiTouchArea() : this("pai") {
		}

		public PaiTouchArea(string in_name) {
			m_name = in_name;
		}

		public bool isTouchAreaEnable() {
			return m_touch_area != null;
		}

		public bool enableTouchArea(GameObject in_gobj, RectOffset in_rect_ofs,
			OnTouchFunc in_touch_begin_func, OnTouchFunc in_touch_move_func, OnTouchFunc in_touch_end_func,
			Identifier in_identifier) {
			return enable(rectOf(in_gobj, in_rect_ofs), in_touch_begin_func, in_touch_move_func, in_touch_end_func, in_identifier);
		}

		public bool enableTouchArea(Component in_sprite, RectOffset in_rect_ofs,
			OnTouchFunc in_touch_begin_func, OnTouchFunc in_touch_move_func, OnTouchFunc in_touch_end_func,
			Identifier in_identifier) {
			return enable(rectOf(in_sprite, in_rect_ofs), in_touch_begin_func, in_touch_move_func, in_touch_end_func, in_identifier);
		}

		public void resizeTouchArea(GameObject in_gobj, RectOffset in_rect_ofs) {
			if (m_touch_area == null) {
				return;
			}
			// Only the collider rectangle changes; handlers and identifier are kept. Does nothing
			// when no area is enabled.
			m_touch_area.Collider.ColliderRect = rectOf(in_gobj, in_rect_ofs);
		}

		public void resizeTouchArea(Component in_sprite, RectOffset in_rect_ofs) {
			if (m_touch_area == null) {
				return;
			}
			m_touch_area.Collider.ColliderRect = rectOf(in_sprite, in_rect_ofs);
		}

		public void disableTouchArea() {
			if (m_touch_area == null) {
				return;
			}
			// Also resets the press, so marks shown by a long press are erased even when no end
			// event arrives.
			TouchManager.RemoveTouchArea(m_touch_area);
			m_touch_area = null;
			release();
		}

		/// <summary>押されている間の時間を数え、長押しになったらアシストマークを出す</summary>
		public void OnUpdate_WithAssist(AssistType[] in_types, PaiNum in_painum) {
			if (!m_is_pushed) {
				return;
			}
			// Time.deltaTime accumulates only while pressed; at 60 fps the 0.4 second threshold is
			// crossed after about 24 frames.
			pushedTime += Time.deltaTime;
			// After the first crossing m_is_assisting stays true until release, so marks are
			// requested once per press.
			if (m_is_assisting || pushedTime < LONG_PRESS_SEC) {
				return;
			}
			m_is_assisting = true;
			foreach (AssistType type in in_types) {
				switch (type) {
				case AssistType.SAME_PAI:
					DispManager.reqAssistMark_SamePai(in_painum);
					break;
				case AssistType.DORA_PAI:
					DispManager.reqAssistMark_Dora(in_painum);
					break;
				}
			}
		}

		private bool enable(Rect in_rect, OnTouchFunc in_begin, OnTouchFunc in_move, OnTouchFunc in_end, Identifier in_identifier) {
			if (m_touch_area != null) {
				// A second enable while an area exists is refused with false, and the first
				// handlers stay in place.
				return false;
			}
			m_touch_begin_func = in_begin;
			m_touch_move_func = in_move;
			m_touch_end_func = in_end;
			m_identifier = in_identifier;
			m_touch_area = new TouchArea(m_name, new MJM.Collider2D.RectCollider(in_rect), 0);
			m_touch_area.FingerTouchBeginEventHandler += onBegin;
			m_touch_area.FingerTouchMoveEventHandler += onMove;
			m_touch_area.FingerTouchEndEventHandler += onEnd;
			TouchManager.AddTouchArea(m_touch_area, TouchAreaGroupName.GameConsole);
			return true;
		}

		private void onBegin(object sender, ITouch touch) {
			m_is_pushed = true;
			// The timer restarts with each new touch.
			pushedTime = 0f;
			if (m_touch_begin_func != null) { m_touch_begin_func(m_identifier); }
		}

		private void onMove(object sender, ITouch touch) {
			if (m_touch_move_func != null) { m_touch_move_func(m_identifier); }
		}

		private void onEnd(object sender, ITouch touch) {
			// release runs before the end handler, so the handler sees the press already cleared
			// and any marks erased.
			release();
			if (m_touch_end_func != null) { m_touch_end_func(m_identifier); }
		}

		private void release() {
			if (m_is_assisting) {
				DispManager.eraseAssistMark();
			}
			m_is_pushed = false;
			m_is_assisting = false;
			pushedTime = 0f;
		}

		/// <summary>2D牌（スプライト）の画面上の矩形: through the camera that draws it (a 3D object's: see below)</summary>
		private static Rect rectOf(Component in_sprite, RectOffset in_rect_ofs) {
			DraveBex.SpriteBase sprite = in_sprite as DraveBex.SpriteBase;
			if (sprite == null) {
				// Components that are not sprites fall back to the 3D measure of their GameObject;
				// a null component gives a box around the screen origin.
				return rectOf(in_sprite != null ? in_sprite.gameObject : null, in_rect_ofs);
			}
			Rect rect = DraveBex.Conversion.AEItemToRect(sprite);
			if (in_rect_ofs != null) {
				rect = in_rect_ofs.Add(rect);
			}
			return rect;
		}

		/// <summary>オブジェクトの画面上の矩形（オフセットで広げる）</summary>
		private static Rect rectOf(GameObject in_gobj, RectOffset in_rect_ofs) {
			Vector2 center = Vector2.zero;
			if (in_gobj != null) {
				// Without an object the box is centred on the screen origin.
				center = ObjDispUtil.DefaultWorldPosToScreenPoint(in_gobj.transform.position);
			}
			// A fixed 40 by 56 box centred on the projected point, e.g. centre (100, 200) gives x
			// 80 to 120 and y 172 to 228; the offset then grows or shrinks it.
			Rect rect = new Rect(center.x - PAI_3D_SIZE.x * 0.5f, center.y - PAI_3D_SIZE.y * 0.5f, PAI_3D_SIZE.x, PAI_3D_SIZE.y);
			if (in_rect_ofs != null) {
				rect = in_rect_ofs.Add(rect);
			}
			return rect;
		}
	}
}
