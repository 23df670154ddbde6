/*
 * Vertical page scroll bar made of a base touch rectangle with a nob rectangle as its child.
 * OnDown on the base goes to OnTouched, which grabs the nob or steps a page toward the touch.
 * Finger moves reach OnMoved, which drags a held nob. Touch end or exit reach OnReleased. Every
 * position change ends in OnMovedInner, which clamps, snaps and stores nobLocationY and the
 * slideRatio read through getSlideRatio. ReacalcScrollBarNobStat sets the page count.
 */
using System;
using AEU = DraveBex;

/// <summary>
/// 複数ページをスライドするためのスクロールバー
/// </summary>
public class PageScrollBar : IDisposable
{
	public PageScrollBar(DraveBex.AEScreens in_touch_screen, int baseHeight, int nobHeight, int basePriority, int nobPriority,
		string in_base_texture, string in_nob_texture)
	{
		this.baseWidget = new TouchRectExtend(in_base_texture, PageScrollBar.BASE_WIDTH, baseHeight, basePriority, in_touch_screen);
		this.nobWidget = new TouchRectExtend(in_nob_texture, PageScrollBar.BASE_WIDTH, nobHeight, nobPriority, in_touch_screen);

		if (this.baseWidget == null || this.nobWidget == null) {
			this.Dispose();
			return;
		}

		this.baseWidget.aeItem.priority = basePriority;

		// How far the nob's top can travel; for example, base 400 and nob 100 give 300.
		this.movableArea = baseHeight - nobHeight;

		// As a child of the base, the nob's localPosition is an offset from the base, which
		// OnMovedInner later sets to (0, -nobLocationY).
		this.nobWidget.transform.parent = this.baseWidget.transform;
		this.nobWidget.transform.localPosition = UnityEngine.Vector3.zero;
		this.nobWidget.aeItem.priority = nobPriority;
		this.nobWidget.IsPassThrough = true;

		// The base's touch area is widened by offsets that are scaled by the resolution and
		// rounded up; at scale 1.5 they become left 23, right 45, top 75 and bottom 30.
		float scale = MJM.ScreenUtil.getResolutionScale();
		var touchOffset = new UnityEngine.RectOffset(
			UnityEngine.Mathf.CeilToInt(PageScrollBar.TOUCH_LEFT_OFFSET * scale),
			UnityEngine.Mathf.CeilToInt(PageScrollBar.TOUCH_RIGHT_OFFSET * scale),
			UnityEngine.Mathf.CeilToInt(PageScrollBar.TOUCH_TOP_OFFSET * scale),
			UnityEngine.Mathf.CeilToInt(PageScrollBar.TOUCH_BOTTOM_OFFSET * scale)
			);
		this.baseWidget.changeExpandTouchArea(touchOffset);


		this.slideRatio = 0f;
		this.nobLocationY = 0f;
		this.numOfSnapPoint = 0;

		// Listeners get the touch as sender, because TouchRectExtend passes it that way; any other
		// sender is ignored.
		this.baseWidget.Released.AddEventListener((object sender) => {
			var touch = sender as TouchWrapper.ITouch;
			if (touch != null) {
				this.OnReleased(touch);
			}
		});
		this.baseWidget.OnDown.AddEventListener((object sender) => {
			var touch = sender as TouchWrapper.ITouch;
			if (touch != null) {
				this.OnTouched(touch);
			}
		});
		this.baseWidget.Down.AddEventListener((object sender) => {
			var touch = sender as TouchWrapper.ITouch;
			if (touch != null) {
				this.OnMoved(touch);
			}
		});

		var baseSkin = UnityEngine.Resources.Load(in_base_texture) as UnityEngine.Texture;
		if (baseSkin == null) {
		} else {
			this.BaseSkin = baseSkin;
		}

		var nobSkin = UnityEngine.Resources.Load(in_nob_texture) as UnityEngine.Texture;
		if (nobSkin == null) {
		} else {
			this.NobSkin = nobSkin;
		}


	}

	public UnityEngine.Transform Transform {
		get {
			if (this.baseWidget == null) {
				return null;
			}
			return this.baseWidget.transform;
		}
	}

	public AEU.SpriteBase aeItem {
		get {
			if (this.baseWidget == null) {
				return null;
			}
			return this.baseWidget.aeItem;
		}
	}

	public UnityEngine.Texture BaseSkin {
		set {
			if (this.baseWidget != null) {
				this.baseWidget.Skin = value;
			}
		}
	}

	public UnityEngine.Texture NobSkin {
		set {
			if (this.nobWidget != null) {
				this.nobWidget.Skin = value;
			}
		}
	}

	public int NobHeight {
		get {
			return UnityEngine.Mathf.CeilToInt(this.nobWidget.Height);
		}
		// Setting the height recomputes movableArea from the base height but does not move the
		// nob; setNobHeightByRatio does that afterwards.
		set {
			if (this.nobWidget != null) {
				this.nobWidget.Height = value;
			}
			if (this.baseWidget != null) {
				this.movableArea = (int)this.baseWidget.Height - value;
			}
		}
	}

	public void ReacalcScrollBarNobStat(int in_max_page)
	{
		// Nob height follows at most five pages, while snap points follow the full count. For
		// example, 8 pages give a nob one fifth of the base and 8 snap points, and 0 or fewer
		// pages give a full-height nob with no travel. The nob is re-placed before the new count
		// is stored, so that placement uses the previous count.
		in_max_page = UnityEngine.Mathf.Max(1, in_max_page);

		var page_count = UnityEngine.Mathf.Clamp(in_max_page, 1, 5);

		var ratio = 1f / page_count;
		this.setNobHeightByRatio(ratio);
		this.setNumOfSnapPoint(in_max_page);
	}

	public void Dispose()
	{
		if (this.isDisposed == false) {
			if (this.baseWidget != null) {
				this.baseWidget.Dispose();
				this.baseWidget = null;
			}
			if (this.nobWidget != null) {
				this.nobWidget.Dispose();
				this.nobWidget = null;
			}
			this.isDisposed = true;
		}
	}

	/// <summary> background widgetに関数を登録する </summary>
	public void AddMoveEventListener(AEWidget.EventHandler in_delegate)
	{
		if (this.baseWidget != null) {
			this.baseWidget.Down.AddEventListener(in_delegate);
		}
	}

	/// <summary>
	/// Released fires on touch end and also when the finger leaves the touch area.
	/// </summary>
	public void AddReleaseEventListener(AEWidget.EventHandler in_delegate)
	{
		if (this.baseWidget != null) {
			this.baseWidget.Released.AddEventListener(in_delegate);
		}
	}


	public float getSlideRatio()
	{
		return this.slideRatio;
	}

	public void remoteMoveNob(int in_page)
	{
		var nob_pos = 0f;
		// Aims midway between the snap points for page-1 and page, which OnMovedInner then snaps
		// to. With movableArea 300 and 4 points the spacing is 100, so page 3 gives 250, which
		// snaps to 200. With one point or none, the nob goes to the top.
		if (this.numOfSnapPoint > 1) {
			in_page = UnityEngine.Mathf.Clamp(in_page, 1, this.numOfSnapPoint);
			var height = (float)this.movableArea / (float)(this.numOfSnapPoint - 1);
			nob_pos = height * (in_page - 1 + 0.5f);
		}
		this.OnMovedInner(nob_pos);
	}



	/// <summary> event method called when nob is released </summary>
	// If user slide nob, scrollbar is updated by OnMoved function.
	// If user push scrollbar area without nob, scrollbar is updated by this function.
	private void OnReleased(TouchWrapper.ITouch touch)
	{
		if (this.baseWidget == null || this.nobWidget == null) {
			return;
		}
		// A tap on the nob without dragging steps a page only if it lands within half a nob height
		// of either end of the base; with base 400 and nob 100, that means below 50 or above 350.
		// Adding half the nob height undoes the shift made in ToAELocalPosition.
		if (this.isHoldingNob && this.isDragged == false) {
			var localPosY = -this.ToAELocalPosition(touch.Position).y;
			localPosY += this.nobWidget.Height * 0.5f;

			if (localPosY < this.nobWidget.Height * 0.5f || localPosY > this.baseWidget.Height - this.nobWidget.Height * 0.5f) {
				this.MoveNobOnTouch(touch);
			}
		}
		this.isHoldingNob = false;
		this.isDragged = false;
	}

	/// <summary> event method called when user touch widget or nob </summary>
	private void OnTouched(TouchWrapper.ITouch touch)
	{
		if (this.baseWidget == null || this.nobWidget == null) {
			return;
		}
		var localPosY = -this.ToAELocalPosition(touch.Position).y;
		// ToAELocalPosition shifts the touch by half the nob height, so this is the distance from
		// the nob's centre; a touch within half the nob's height grabs it.
		var diffY = UnityEngine.Mathf.Abs(localPosY - this.nobLocationY);
		if (diffY <= this.nobWidget.Height * 0.5f) {
			this.isHoldingNob = true;
			SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
		}
		else {
			this.MoveNobOnTouch(touch);
			this.isHoldingNob = false;
		}
		this.isDragged = false;
	}

	/// <summary> event method called when user moves the touch on widget or nob </summary>
	private void OnMoved(TouchWrapper.ITouch touch)
	{
		if (this.baseWidget == null || this.nobWidget == null) {
			return;
		}

		if (this.isHoldingNob == false) {
			return;
		}

		var localPosY = -this.ToAELocalPosition(touch.Position).y;
		this.OnMovedInner(localPosY);
		// Marks a drag so that OnReleased does not also step a page.
		this.isDragged = true;
	}


	private void MoveNobOnTouch(TouchWrapper.ITouch touch)
	{
		if (this.baseWidget == null || this.nobWidget == null) {
			return;
		}

		float local_pos = -this.ToAELocalPosition(touch.Position).y;

		// With snap points, the nob moves one page toward the touch rather than to it: spacing
		// 100, nob at 100 and touch at 300 give 200. Without snap points it jumps to the touch.
		if (this.numOfSnapPoint > 1) {
			var height = (float)this.movableArea / (float)(this.numOfSnapPoint - 1);
			if (local_pos < this.nobLocationY) {
				local_pos = this.nobLocationY - height;
				SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
			}
			else {
				local_pos = this.nobLocationY + height;
				SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
			}
		}
		this.OnMovedInner(local_pos);
	}

	private void OnMovedInner(float localPosY)
	{
		if (this.baseWidget == null || this.nobWidget == null) {
			return;
		}

		if (localPosY > this.movableArea) {
			localPosY = this.movableArea;
		}
		else if (localPosY < 0f) {
			localPosY = 0f;
		}

		// Rounds to the nearest multiple of the spacing, with halves rounding down; with spacing
		// 100, 160 becomes 200 and 150 becomes 100.
		if (this.numOfSnapPoint > 1) {
			var height = (float)this.movableArea / (float)(this.numOfSnapPoint - 1);
			var pos = height * 0.5f;
			while (pos < localPosY) {
				pos += height;
			}
			localPosY = pos - height * 0.5f;
		}

		this.nobLocationY = localPosY;

		// A full-height nob leaves no travel, so the ratio is fixed at 0 instead of dividing by
		// zero.
		if (this.movableArea == 0) {
			this.slideRatio = 0;
		}
		else {
			this.slideRatio = localPosY / this.movableArea;
		}

		var vec = new UnityEngine.Vector3(0f, -localPosY, 0f);
		this.nobWidget.transform.localPosition = vec;
	}


	private void setNobHeightByRatio(float in_ratio)
	{
		if (this.baseWidget == null || this.nobWidget == null) {
			return;
		}
		this.NobHeight = (int)(this.baseWidget.Height * in_ratio);

		// Keeps slideRatio across the height change by placing the nob at the same fraction of the
		// new travel.
		this.nobLocationY = this.movableArea * this.slideRatio;
		this.OnMovedInner(this.nobLocationY);
	}

	private void setNumOfSnapPoint(int in_num_of_point)
	{
		this.numOfSnapPoint = in_num_of_point;
	}

	/// <summary>
	/// Callers negate the returned y to get the touch's downward offset from the base top less half
	/// the nob height. That value equals nobLocationY when the touch is on the nob's centre.
	/// </summary>
	private UnityEngine.Vector3 ToAELocalPosition(UnityEngine.Vector3 touchPos)
	{
		if (this.baseWidget == null || this.nobWidget == null) {
			return UnityEngine.Vector3.zero;
		}

		var localTouchPosition = DraveBex.Math.Invert.ScreenSpace.Y(UnityEngine.Camera.main, touchPos);

		// convert by hand

		// this widget is not rotated
		// translate it to the pivot of this widget
		localTouchPosition += this.baseWidget.transform.localPosition;
		// translate vertical center for convinient calc
		localTouchPosition.y -= this.nobWidget.Height * 0.5f * MJM.ScreenUtil.getResolutionScale();
		// invert y as right as left
		var localPosition = DraveBex.Math.Invert.Vec3.Y(localTouchPosition);
		// now parent has larger scale than child
		localPosition /= MJM.ScreenUtil.getResolutionScale();

		return localPosition;
	}

	private const int BASE_WIDTH = 32;
	private const float TOUCH_LEFT_OFFSET = 15f;
	private const float TOUCH_RIGHT_OFFSET = 30f;
	private const float TOUCH_TOP_OFFSET = 50f;
	private const float TOUCH_BOTTOM_OFFSET = 20f;

	private TouchRectExtend baseWidget;
	private TouchRectExtend nobWidget;
	private float slideRatio;
	private float nobLocationY;
	/// <summary>
	/// A page count of 0 or 1 turns off snapping and page steps.
	/// </summary>
	private int numOfSnapPoint;
	private int movableArea;
	private bool isDisposed;
	/// <summary>
	/// Set when a touch begins on the nob; together with isDragged it lets OnReleased tell a tap on
	/// the nob from a drag.
	/// </summary>
	private bool isHoldingNob;
	private bool isDragged;

	#region clasess
	/// <summary>
	/// Routes finger moves to its own Down, and both touch end and touch exit to Released, passing
	/// the touch as sender; this Down hides the base class member of that name.
	/// </summary>
	private class TouchRectExtend : AEWidget.TexturedTouchableRect
	{
		public TouchRectExtend(string name, int width, int height, int priority, DraveBex.AEScreens aeScreen = DraveBex.AEScreens.User, UnityEngine.Texture skin = null)
			: base(name, width, height, priority, DraveBex.AEFunctions.GetAEManager(aeScreen), skin) {
			this.touchArea.FingerTouchMoveEventHandler += delegate(object sender, TouchWrapper.ITouch touch) {
				this.Down.Exec(touch);
			};
			this.touchArea.FingerTouchEndEventHandler += delegate(object sender, TouchWrapper.ITouch touch) {
				this.Released.Exec(touch);
			};
			this.touchArea.FingerTouchExitedEventHandler += delegate(object sender, TouchWrapper.ITouch touch) {
				this.Released.Exec(touch);
			};
		}
		public void changeExpandTouchArea(UnityEngine.RectOffset offset)
		{
			this.touchArea.ExpandOffset = offset;
		}

		public new AEWidget.EventHandlerObject Down = new AEWidget.EventHandlerObject();
		public AEWidget.EventHandlerObject Released = new AEWidget.EventHandlerObject();
	}
	#endregion
}
